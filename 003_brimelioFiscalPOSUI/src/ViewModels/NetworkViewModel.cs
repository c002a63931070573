using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.Services;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// View model of NetworkView: reads the printer's network settings on creation and saves them
    /// once the service password is activated.
    /// </summary>
    public class NetworkViewModel : ModelBase
    {
        public Network NetworkItem { get; private set; }

        public NetworkViewModel()
        {
            // Not awaited: the view subscribes after the constructor returns, and binds when
            // "NetworkItem" is raised.
            LoadData();
        }

        private async void LoadData()
        {
            var result = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetNetworkConfig }));
            if (result != null && result.Network != null)
            {
                NetworkItem = result.Network;
                NotifyPropertyChanged("NetworkItem");
            }
        }

        public async Task OnSave()
        {
            if (NetworkItem == null || !await Static.ActivateServicePassword())
                return;
            var result = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetNetworkConfig, Network = NetworkItem }));
            if (result != null)
                XMessage.Show("Salvare efectuata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
