/*
 * A payment line with a code, an amount and a name; the code string decides which kind of payment
 * it is.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Payment {
        public String Code { get; set; }
        public Decimal Amount { get; set; }
        public String Name { get; set; }
        public Boolean IsForbidden { get; set; }
        public Boolean IsProgramable { get; set; }

        /// <summary>
        /// The codes "0" and "7" are matched as exact strings, with no trimming or parsing.
        /// </summary>
        public bool IsCash() {
            return (this.Code == "0");
        }

        public bool IsCardAndCashAdvancePay() {
            return (this.Code == "7");
        }
    }
}
