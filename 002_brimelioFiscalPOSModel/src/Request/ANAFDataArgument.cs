/*
 * A request for ANAF data output: output type, period type, optional Z-number and date bounds, and
 * a destination folder.
 */
using System;

namespace brimelio.FiscalPOS.Model.Request {
    public class ANAFDataArgument: IPeriodArgument {
		public ANAFDataOutputType OutputType { get; set; }
        public ANAFDataPeriodType PeriodType { get; set; }
        public Nullable<int> EndZ { get; set; }
        public Nullable<int> StartZ { get; set; }
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        public string DestinationFolder { get; set; }
    }
}
