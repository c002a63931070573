/*
 * Pairs local and foreign currency names with an optional, nullable exchange rate.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Currency {
        public string Local { get; set; }
        public string Foreign { get; set; }
        public Nullable<decimal> ExchangeRate { get; set; }
    }
}
