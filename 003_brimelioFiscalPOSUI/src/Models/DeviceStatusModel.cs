/*
 * Holds a checked flag and a description as a ModelBase-derived model.
 */
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.UI.Models
{
    public class DeviceStatusModel : ModelBase
    {

        public bool IsChecked { get; set; }

        public string Description { get; set; }
    }
}
