/*
 * Reports the cash amount together with the cash-in and cash-out totals.
 */
using System;

namespace brimelio.FiscalPOS.Model.Request {
    public class CashInCashOutResponse {
        public Decimal CashAmount { get; set; }
        public Decimal CashIn { get; set; }
        public Decimal CashOut { get; set; }
    }
}
