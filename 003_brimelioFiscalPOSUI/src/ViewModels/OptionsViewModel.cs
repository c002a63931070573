using brimelio.FiscalPOS.UI.Models;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// View model of the options screen (not written yet: only the pages' enum its callers use).
    /// </summary>
    public class OptionsViewModel : ModelBase
    {
        public enum OptionEnum
        {
            None,
            VAT,
            Options
        }
    }
}
