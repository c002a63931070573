/*
 * Fiscalization state: company name and addresses, serial, fiscal and tax numbers, a VAT flag,
 * whether the device is fiscalized, whether the serial number is programmed, and optional
 * diagnostic information.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class FiscalizationResponse {
        public string CompanyName { get; set; }
        public string CompanyAddress1 { get; set; }
        public string CompanyAddress2 { get; set; }
        public string CompanyAddress3 { get; set; }
        public string SerialNumber { get; set; }
        public string FiscalNumber { get; set; }
        public string TaxNumber { get; set; }
        public bool VATRegistered { get; set; }
        public bool IsFiscalized { get; set; }
        public bool IsSerialNumberProgrammed { get; set; }
        public DiagnosticInformation DiagnosticInformation { get; set; }
    }
}
