/*
 * A receipt extended with a key and a process type.
 */
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.Model.Request {
    public class FiscalReceiptArgument : Receipt {
        public string Key { get; set; }
        public FiscalReceiptProcessType ProcessType { get; set; }

    }
}
