/*
 * Holds the state of the current receipt: whether it is open, the receipt and Z numbers, the items
 * count, and the sale and paid amounts.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class ReceiptInfo {
        public Boolean IsOpen { get; set; }
        public UInt32 ReceiptNumber { get; set; }
        public UInt32 ZNumber { get; set; }
        public UInt32 ItemsCount { get; set; }
        public Decimal SaleAmount { get; set; }
        public Decimal PaidAmount { get; set; }
    }
}
