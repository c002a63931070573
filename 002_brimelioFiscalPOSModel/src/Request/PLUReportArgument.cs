/*
 * A PLU report type with start and end PLU numbers.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class PLUReportArgument {
        public PLUReportType ReportType { get; set; }
        public int StartPLU { get; set; }
        public int EndPLU { get; set; }
    }
}
