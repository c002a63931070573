using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.UI.Models;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// View model of NetworkView (not written yet: only the members the view uses).
    /// </summary>
    public class NetworkViewModel : ModelBase
    {
        public Network NetworkItem { get; private set; }

        public void OnSave()
        {
        }
    }
}
