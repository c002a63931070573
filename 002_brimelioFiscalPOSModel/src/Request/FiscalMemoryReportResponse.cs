/*
 * The fiscal memory report result: a no-data flag, an output file and output text.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class FiscalMemoryReportResponse {
        public bool NoData { get; set; }
        public string OutputFile { get; set; }
        public string OutputText { get; set; }
    }
}
