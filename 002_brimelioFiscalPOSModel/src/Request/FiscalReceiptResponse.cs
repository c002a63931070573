/*
 * Returns the slip number, the Z number and the Z fiscal receipts count for a receipt.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class FiscalReceiptResponse {
        public uint SlipNumber { get; set; }
        public uint ZNumber { get; set; }
        public uint ZFiscalReceiptsCount { get; set; }
    }
}
