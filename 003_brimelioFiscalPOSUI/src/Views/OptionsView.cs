using System;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The options screen (its screen is not written yet: only what MainView uses).
    /// </summary>
    public class OptionsView : UserControl
    {
        public Action OnCloseAction { get; set; }

        public void SelectVatOnError(ResponseCodeType? noMessageForResponseCode)
        {
        }
    }
}
