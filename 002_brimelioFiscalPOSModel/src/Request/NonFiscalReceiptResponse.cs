/*
 * Returns the slip number of a non-fiscal receipt.
 */
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.Model.Request {
    public class NonFiscalReceiptResponse {
        public int SlipNumber { get; set; }
    }
}
