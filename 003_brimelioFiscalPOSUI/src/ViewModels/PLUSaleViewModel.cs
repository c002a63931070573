using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.UI.Models;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// View model of the sale screen (not written yet: only what the dashboard uses).
    /// </summary>
    public class PLUSaleViewModel : ModelBase
    {
        /// <summary>
        /// The receipt a sale goes on; null when no sale may start.
        /// </summary>
        public static ReceiptInfo LiveReceiptInfo()
        {
            return null;
        }
    }
}
