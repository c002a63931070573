/*
 * The amount of a cash-in or cash-out operation.
 */
using System;

namespace brimelio.FiscalPOS.Model.Request {
    public class CashInCashOutArgument {
        public Decimal Amount { get; set; }
    }
}
