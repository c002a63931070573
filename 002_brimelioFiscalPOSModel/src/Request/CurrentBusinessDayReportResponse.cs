/*
 * Current business day totals: the daily closure number, per-VAT-category amounts, the total sale
 * amount and the total VAT amount.
 */
using brimelio.FiscalPOS.Model.Model;
using System;

namespace brimelio.FiscalPOS.Model.Request {
    public class CurrentBusinessDayReportResponse {
        public UInt32 DailyClosureNumber { get; set; }
        public VATCategory[] VATAmounts { get; set; }
        public Decimal TotalSaleAmount { get; set; }
        public Decimal TotalVATAmount { get; set; }
    }
}
