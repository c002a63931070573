/*
 * Holds the device print and Z-report options. Each flag is a nullable bool, so an unset option
 * stays distinct from false. The flags cover drawer opening, barcode, logo, item count, total
 * styling, alternative currency and the exchange rate.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Option {
        public Nullable<bool> OpenDrawerOnEachTotal { get; set; }
        /// <summary>
        /// Sets whether PLU turnovers are cleared automatically on a Z report.
        /// </summary>
        public Nullable<bool> OnZReportAutoClearPLUTurnovers { get; set; }
        public Nullable<bool> PrintBarCode { get; set; }
        public Nullable<bool> PrintLogo { get; set; }
        public Nullable<bool> PrintItemsCount { get; set; }
        public Nullable<bool> EmptyLineAfterTotal { get; set; }
        public Nullable<bool> DoubleHeightForTotal { get; set; }
        public Nullable<bool> BoldPayments { get; set; }
        public Nullable<bool> PrintAmountInAlternativeCurrency { get; set; }
        public Nullable<bool> PrintExchangeRate { get; set; }
        /// <summary>
        /// These OnZReport flags choose which related reports print together with a Z report: ECR,
        /// operators, PLUs, departments, stock group and log.
        /// </summary>
        public Nullable<bool> OnZReportPrintRelatedECRreport { get; set; }
        public Nullable<bool> OnZReportPrintRelatedReportOnOperators { get; set; }
        public Nullable<bool> OnZReportPrintRelatedReportOnPLUs { get; set; }
        public Nullable<bool> OnZReportPrintRelatedReportOnDepartments { get; set; }
        public Nullable<bool> OnZReportPrintRelatedReportOnStockGroup { get; set; }
        public Nullable<bool> OnZReportPrintRelatedLogReport { get; set; }
        /// <summary>
        /// Unlike the other members, this is a plain string rather than a nullable flag.
        /// </summary>
        public string LogoPath { get; set; }
        public Nullable<bool> AlteTaxePlus { get; set; }
    }
}
