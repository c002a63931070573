using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The sale screen (not written yet: only what the dashboard uses).
    /// </summary>
    public class PLUSaleView : Form
    {
        public PLUSaleView(User user, ReceiptInfo receipt)
        {
        }
    }
}
