using System;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The reports screen over ReportsViewModel (its screen is not written yet: only what MainView uses).
    /// </summary>
    public class ReportsView : UserControl
    {
        public Action OnCloseAction { get; set; }
    }
}
