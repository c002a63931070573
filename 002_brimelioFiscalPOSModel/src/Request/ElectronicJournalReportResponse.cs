/*
 * The journal report result: a no-data flag, an output file, output text and an optional validity
 * flag.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class ElectronicJournalReportResponse {
		public bool NoData { get; set; }
		public string OutputFile { set; get; }
		public string OutputText { get; set; }
        public bool? IsValid { get; set; }
    }
}
