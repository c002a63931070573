namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Members carry implicit values 0 to 12 in the order listed. Add new members only at the end.
    /// </summary>
    public enum CurrentBusinessDayReportType
    {
        /// <summary>
        /// Raport Z
        /// </summary>
        Z,

        /// <summary>
        /// Raport X
        /// </summary>
        X,

        /// <summary>
        /// Raport X sumar
        /// </summary>
        XSummary,

        /// <summary>
        /// Raport pe Department
        /// </summary>
        Department,

        /// <summary>
        /// Raport pe PLUCategory
        /// </summary>
        PLUCategory,

        /// <summary>
        /// Header Changes
        /// </summary>
        HeaderChanges,

        /// <summary>
        /// These three members have implicit values 6, 7 and 8.
        /// </summary>
        EJHistory,

        ActiveProfile,

        VATChanges,

        /// <summary>
        /// Raport ECR
        /// </summary>
        ECRReport,

        /// <summary>
        /// Raport orar
        /// </summary>
        HourlyReport,

        /// <summary>
        /// Raport jurnal
        /// </summary>
        JournalReport,

        /// <summary>
        /// Raport TVA
        /// </summary>
        VATReport,
    }
}
