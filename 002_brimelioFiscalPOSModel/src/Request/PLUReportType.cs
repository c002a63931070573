using System.ComponentModel;

namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// The "with clearing" kinds empty the PLU totals after printing. The summary kinds give the
    /// same totals without per-item detail.
    /// </summary>
    public enum PLUReportType
    {
        /// <summary>
        /// Incasari detaliate pe PLU
        /// </summary>
        [Description("Incasari detaliate pe PLU")]
        PLUTurnoversDetailed,

        /// <summary>
        /// Incasari sumare pe PLU
        /// </summary>
        [Description("Incasari sumare pe PLU")]
        PLUTurnoversSummary,

        /// <summary>
        /// Incasari detaliate pe PLU cu golire 
        /// </summary>
        [Description("Incasari detaliate pe PLU cu golire")]
        PLUTurnoversWithClearingDetailed,

        /// <summary>
        /// Incasari sumare pe PLU cu golire
        /// </summary>
        [Description("Incasari sumare pe PLU cu gollire")]
        PLUTurnoversWithClearingSummary,

        /// <summary>
        /// Raport parametri PLU
        /// </summary>
        [Description("Parametrii PLU")]
        PLUParameters,
    }
}
