/*
 * Fiscalization request data: argument type, company name and three address lines, serial, fiscal
 * and tax numbers, a VAT registration flag, and whether diagnostic information is also read.
 */
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.Model.Request {
    public class FiscalizationArgument {
        public FiscalizationArgumentType ArgumentType { get; set; }
        public string CompanyName { get; set; }
        public string CompanyAddress1 { get; set; }
        public string CompanyAddress2 { get; set; }
        public string CompanyAddress3 { get; set; }
        public string SerialNumber { get; set; }
        public string FiscalNumber { get; set; }
        public string TaxNumber { get; set; }
        public bool VATRegistered { get; set; }
        public bool ReadDiagnosticInformation { get; set; }
    }
}
