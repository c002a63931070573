/*
 * The lines of a non-fiscal receipt, as JSON-backed items.
 */
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.Model.Request {
    public class NonFiscalReceiptArgument {
        public Item[] Lines { get; set; }
    }
}
