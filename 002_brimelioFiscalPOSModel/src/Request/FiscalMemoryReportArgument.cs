/*
 * A request for a fiscal memory report: detail, period and output types, optional Z-number and
 * date bounds, and a destination folder. It uses the same period fields as the other
 * IPeriodArgument requests.
 */
using System;

namespace brimelio.FiscalPOS.Model.Request {
    public class FiscalMemoryReportArgument: IPeriodArgument {
        public FiscalMemoryReportDetailType DetailType { get; set; }
        public FiscalMemoryReportPeriodType PeriodType { get; set; }
        public FiscalMemoryReportOutputType OutputType { get; set; }
        public Nullable<int> EndZ { get; set; }
        public Nullable<int> StartZ { get; set; }
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        public string DestinationFolder { get; set; }
    }
}
