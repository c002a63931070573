/*
 * Holds the two text lines for the customer-facing display.
 */
namespace brimelio.FiscalPOS.Model.Model {
    public class CustomerDisplay {
        public string Line1 { get; set; }
        public string Line2 { get; set; }
    }
}
