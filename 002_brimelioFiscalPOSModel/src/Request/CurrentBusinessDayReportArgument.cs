/*
 * Selects which current business day report to produce.
 */
namespace brimelio.FiscalPOS.Model.Request {
    public class CurrentBusinessDayReportArgument {
        public CurrentBusinessDayReportType ReportType { get; set; }
    }
}
