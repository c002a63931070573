/*
 * A request for an electronic journal report. It sets the report, period and output types, the
 * optional document, Z-number and date bounds, and file and text fields. Clone gives a separate
 * instance that can be changed without affecting the source.
 */
using System;

namespace brimelio.FiscalPOS.Model.Request {
    public class ElectronicJournalReportArgument: IPeriodArgument, ICloneable {
        public ElectronicJournalReportType ReportType { get; set; }
        public ElectronicJournalPeriodType PeriodType { get; set; }
        public ElectronicJournalOutputType OutputType { get; set; }
        public Nullable<int> DocumentStartNumber { get; set; }
        public Nullable<int> DocumentEndNumber { get; set; }
        public Nullable<int> StartZ { get; set; }
        public Nullable<int> EndZ { get; set; }
        public Nullable<DateTime> StartDate { get; set; }
        public Nullable<DateTime> EndDate { get; set; }
        public string DestinationFolder { get; set; }
        public string SourceFile { get; set; }
        public string OutputText { get; set; }

        /// <summary>
        /// Copies every property one by one. All of them are enums, nullables or strings, so the
        /// copy shares nothing mutable. A new property must also be added here, or clones will
        /// silently drop it.
        /// </summary>
        public object Clone() {
            return new ElectronicJournalReportArgument() {
                ReportType = this.ReportType,
                PeriodType = this.PeriodType,
                OutputType = this.OutputType,
                DocumentStartNumber = this.DocumentStartNumber,
                DocumentEndNumber = this.DocumentEndNumber,
                StartZ = this.StartZ,
                EndZ= this.EndZ,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                DestinationFolder = this.DestinationFolder,
                SourceFile = this.SourceFile,
                OutputText = this.OutputText
            };
        }
    }
}
