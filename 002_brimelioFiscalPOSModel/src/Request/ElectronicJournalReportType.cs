using System.ComponentModel;

namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Description texts are the labels shown to users. The Dxxx notes name the document type each
    /// member covers.
    /// </summary>
    public enum ElectronicJournalReportType
    {
        /// <summary>
        /// Bonuri nefiscale + fiscale + rapoarte Z
        /// </summary>
        [Description("Toate documentele")]
        AllDocuments,

        /// <summary>
        /// Bonuri fiscale (D499)
        /// </summary>
        [Description("Bonuri fiscale")]
        FiscalReceipts,

        /// <summary>
        /// Rapoarte Z (D406)
        /// </summary>
        [Description("Rapoarte Z")]
        ZReports,

        /// <summary>
        ///  Bonuri fiscale cu CIF client (Factura simplificata) (D498)
        /// </summary>
        [Description("Bonuri fiscale CIF client")]
        InvoiceReceipts,

        /// <summary>
        /// Bonuri nefiscale (D400)
        /// </summary>
        [Description("Bonuri nefiscale")]
        NonFiscalReceipts,

        /// <summary>
        /// Jurnal complet pe Z (sortare rapoarte Z si documentele aferente) (D419)
        /// </summary>
        [Description("Jurnal electronic complet pe Z")]
        FullEJContentPerZReport,

        /// <summary>
        ///  Sertar intrari / iesiri (D2)
        /// </summary>
        [Description("Sertar Intrari / Iesiri")]
        CashDrawerIO,
        /// <summary>
        /// These two sit between CashDrawerIO and EJDetailedReport, so they take the implicit
        /// values 7 and 8, and EJDetailedReport is 9.
        /// </summary>
        ZReportECRValidation,
        ZReportFileValidation,

        /// <summary>
        /// Export fisiere Jurnal electronic detaliat
        /// </summary>
        [Description("Fisiere Jurnal electronic")]
        EJDetailedReport
    }
}
