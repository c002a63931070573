using System.Linq;
using System.Threading.Tasks;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.Services;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// View model of the options screen: each page loads its values with its SystemConfig Get... (the
    /// fiscalization with Read) and saves them with its Set...; a save answers null when it failed.
    /// </summary>
    public class OptionsViewModel : ModelBase
    {
        public enum OptionEnum
        {
            None,
            VAT,
            Options
        }

        /// <summary>
        /// The code whose message led to the options (a VAT conflict): it is not shown again.
        /// </summary>
        public ResponseCodeType? NoMessageForResponseCode { get; set; }

        public VATCategory[] CRVATCategories { get; private set; }
        public VATCategory[] SYSVATCategories { get; private set; }
        public Option Options { get; private set; }
        public RS232Communication CommunicationRS232 { get; private set; }
        public RJ45Communication CommunicationRJ45 { get; private set; }
        public PortModel[] Ports { get; private set; }
        public UserModel[] Users { get; private set; }
        public FiscalizationInfoModel FiscalizationInfo { get; private set; }

        private Task<SystemConfigResponse> SystemConfig(SystemConfigArgument argument)
        {
            return RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig,
                Static.SerializeObject(argument), null, NoMessageForResponseCode);
        }

        public async Task LoadVAT()
        {
            var result = await SystemConfig(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetSysInfo });
            if (result == null)
                return;
            CRVATCategories = result.CRVATCategories;
            SYSVATCategories = result.SYSVATCategories;
            NotifyPropertyChanged("VAT");
        }

        /// <summary>
        /// The printer's rates (systemRates false, SetCRVATRates) or the service's (SetSYSVATRates).
        /// </summary>
        public async Task<SystemConfigResponse> SaveVAT(bool systemRates)
        {
            var result = await SystemConfig(systemRates
                ? new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetSYSVATRates, SYSVATCategories = SYSVATCategories }
                : new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetCRVATRates, CRVATCategories = CRVATCategories });
            await LoadVAT();
            return result;
        }

        public async Task LoadOptions()
        {
            var result = await SystemConfig(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetOptions });
            if (result == null)
                return;
            Options = result.Options;
            NotifyPropertyChanged("Options");
        }

        public Task<SystemConfigResponse> SaveOptions()
        {
            return SystemConfig(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetOptions, Options = Options });
        }

        /// <summary>
        /// The serial ports are those named COM and a number (PortModel), the configured one among them.
        /// </summary>
        public async Task LoadCommunication()
        {
            var result = await SystemConfig(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetCommunication });
            if (result == null)
                return;
            CommunicationRS232 = result.CommunicationRS232 ?? new RS232Communication();
            CommunicationRJ45 = result.CommunicationRJ45 ?? new RJ45Communication();
            Ports = (CommunicationRS232.Ports ?? new string[0]).Where(name => name.StartsWith("COM"))
                .Union(CommunicationRS232.IsActive ? new[] { "COM" + CommunicationRS232.Port } : new string[0]).Select(name => new PortModel(name)).ToArray();
            NotifyPropertyChanged("Communication");
        }

        /// <summary>
        /// Only the active link is sent; the service keeps it in its config file.
        /// </summary>
        public Task<SystemConfigResponse> SaveCommunication(bool rs232)
        {
            CommunicationRS232.IsActive = rs232;
            CommunicationRJ45.IsActive = !rs232;
            return SystemConfig(rs232
                ? new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetCommunication, CommunicationRS232 = CommunicationRS232 }
                : new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetCommunication, CommunicationRJ45 = CommunicationRJ45 });
        }

        public async Task LoadUsers()
        {
            var result = await SystemConfig(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetUserName });
            if (result == null || result.Users == null)
                return;
            Users = result.Users.Select(user => new UserModel(user)).ToArray();
            NotifyPropertyChanged("Users");
        }

        public Task<SystemConfigResponse> SaveUserNames()
        {
            return SystemConfig(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetUserName, Users = Users.Select(user => (User)user).ToArray() });
        }

        /// <summary>
        /// True when the printer took the new password (the old one was right).
        /// </summary>
        public async Task<bool> SaveUserPassword(UserModel user)
        {
            var result = await SystemConfig(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetUserPassword, Users = new[] { (User)user } });
            return result != null && result.Users != null && result.Users.All(u => u.IsValidPassword);
        }

        public async Task LoadFiscalization()
        {
            var result = await RemoteService.Instance.ServiceCallAsync<FiscalizationResponse>(DriverCommandType.Fiscalization,
                Static.SerializeObject(new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.Read }));
            if (result == null)
                return;
            FiscalizationInfo = new FiscalizationInfoModel(result);
            NotifyPropertyChanged("FiscalizationInfo");
        }

        /// <summary>
        /// Write, Test or SetSerialNumber with the page's values; Write and Test only when Validate
        /// passes, else its message is returned and nothing is sent. The page is read again after.
        /// </summary>
        public async Task<string> Fiscalization(FiscalizationArgumentType argumentType)
        {
            var info = FiscalizationInfo;
            var message = argumentType == FiscalizationArgumentType.SetSerialNumber ? null : info.Validate();
            if (message != null)
                return message;
            await RemoteService.Instance.ServiceCallAsync<FiscalizationResponse>(DriverCommandType.Fiscalization,
                Static.SerializeObject(new FiscalizationArgument
                {
                    ArgumentType = argumentType,
                    CompanyName = info.CompanyName,
                    CompanyAddress1 = info.CompanyAddress1,
                    CompanyAddress2 = info.CompanyAddress2,
                    CompanyAddress3 = info.CompanyAddress3,
                    FiscalNumber = info.FiscalNumber,
                    TaxNumber = info.TaxNumber,
                    SerialNumber = info.SerialNumber,
                    VATRegistered = info.VatRegistered
                }));
            await LoadFiscalization();
            return null;
        }
    }
}
