/*
 * Backs the dashboard view. Each command or load sends a serialized argument to the driver service
 * through RemoteService and copies the answer into bound properties, which raise PropertyChanged
 * for the view. LoadData reads the system info first, then the fiscalization data. The clocks come
 * from the system info, with the printer's time derived from its offset to the system clock. The
 * service's state is checked through WMI, and the service can be started when it is stopped.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.Services;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// View model of the dashboard: the printer's model, clocks, profile and fiscal data, the queue
    /// switch, the daily reports and the technical report.
    /// </summary>
    public class DashboardViewModel : ModelBase
    {
        /// <summary>
        /// Same name the driver service registers under as Core.ServiceName; WMI and the service
        /// manager look it up by this string.
        /// </summary>
        private const string ServiceName = "brimelio.FiscalPOS.Service";

        private ClockModel clockValues;
        private bool serviceQueueEnabled;
        private FiscalizationInfoModel fiscalizationInfo;
        private ProfileInfo profile;

        public XCommand GetSystemInfoCommand { get; private set; }
        public XCommand SetClockValuesCommand { get; private set; }
        public XCommand DailyReportCommand { get; private set; }
        public XCommand FiscalDiagnosticCommand { get; private set; }
        public XCommand EnableQueueCommand { get; private set; }

        public bool IsServiceRunning { get; private set; }

        /// <summary>
        /// A new object on every reading of the clocks, so the view binds its labels again.
        /// </summary>
        public ClockModel ClockValues
        {
            get { return clockValues; }
            private set { SetProperty(ref clockValues, value); }
        }

        /// <summary>
        /// Raised on every reading, so the footer shows the state read last.
        /// </summary>
        public bool ServiceQueueEnabled
        {
            get { return serviceQueueEnabled; }
            private set
            {
                serviceQueueEnabled = value;
                NotifyPropertyChanged("ServiceQueueEnabled");
            }
        }

        public FiscalizationInfoModel FiscalizationInfo
        {
            get { return fiscalizationInfo; }
            private set { SetProperty(ref fiscalizationInfo, value); }
        }

        public ProfileInfo Profile
        {
            get { return profile; }
            private set { SetProperty(ref profile, value); }
        }

        /// <summary>
        /// ModelBase's constructor has already run InitializeCommand by the time this body runs.
        /// The first clock is written to the field directly, so no PropertyChanged is raised before
        /// a view subscribes, and only the system clock is set until the first reading.
        /// </summary>
        public DashboardViewModel()
        {
            var clock = new ClockModel { SystemClockColor = Color.Black };
            clock.UpdateSystemClock(DateTime.Now);
            clockValues = clock;
        }

        protected override void InitializeCommand()
        {
            // Refreshes only the clocks from a fresh system-info read; the model, profile and
            // queue state stay as they were.
            GetSystemInfoCommand = new XCommand(async () => await ReadClocks());
            SetClockValuesCommand = new XCommand(OnSetClockValuesCommandExecute);
            DailyReportCommand = new XCommand(OnDailyReportCommandExecute);
            FiscalDiagnosticCommand = new XCommand(OnFiscalDiagnosticCommandExecute);
            EnableQueueCommand = new XCommand(OnEnableQueueCommandExecute);
        }

        /// <summary>
        /// Reads the printer's system info (model, paper, queue, profile, clocks), then its fiscal data;
        /// onLoadComplete gets whether both answered.
        /// </summary>
        public async Task LoadData(Action<bool> onLoadComplete)
        {
            // A failed system-info call leaves the previous values in place, but the fiscalization
            // read still runs.
            var sysInfo = await GetSysInfo();
            if (sysInfo != null)
            {
                Static.ECRModel = sysInfo.ModelName;
                Static.PaperColumnsCount = sysInfo.PaperColumnsCount;
                ServiceQueueEnabled = sysInfo.QueueEnabled;
                Profile = sysInfo.ProfileInfo;
                UpdateClocks(sysInfo);
            }

            // No conflict handler is passed here, unlike GetSysInfo; a null answer keeps the last
            // FiscalizationInfo.
            var fiscalization = await RemoteService.Instance.ServiceCallAsync<FiscalizationResponse>(DriverCommandType.Fiscalization,
                Static.SerializeObject(new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.Read }));
            if (fiscalization != null)
                FiscalizationInfo = new FiscalizationInfoModel(fiscalization);

            // True only when both calls returned a response.
            if (onLoadComplete != null)
                onLoadComplete(sysInfo != null && fiscalization != null);
        }

        public WmiHelper.ServiceStateResult GetServiceStatus()
        {
            var result = WmiHelper.GetServiceState(ServiceName);
            // Without WMI the service counts as running when it answers.
            if (result == WmiHelper.ServiceStateResult.WmiNotAvailable)
                IsServiceRunning = SelfHostWCF.WCFChannelCall<IDriver>(
                    SelfHostWCF.UrlAddressBuilder(Settings.ServiceCommunicationHost, Settings.ServiceCommunicationPort, Definition.CashRegisterServiceRelativeURL),
                    channel => channel.DriverVersion()) == null;
            else
                IsServiceRunning = result == WmiHelper.ServiceStateResult.Running;
            // The raw WMI result is returned, so the caller can tell NotInstalled from NotRunning;
            // IsServiceRunning holds only the yes or no.
            return result;
        }

        public void StartService()
        {
            WmiHelper.StartService(ServiceName);
        }

        private Task<SystemConfigResponse> GetSysInfo()
        {
            // OnConflict is handed to the call, so every system-info read, from LoadData and from
            // ReadClocks, goes through it.
            return RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig,
                Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetSysInfo }),
                OnConflict);
        }

        /// <summary>
        /// The system's VAT rates differ from the printer's: the options open on the VAT page. A clock
        /// conflict only shows its message; the dashboard's clock command sets the printer's clock.
        /// </summary>
        private void OnConflict(ResponseCodeType code)
        {
            // Any other code is ignored here.
            if (code == ResponseCodeType.CRVATFault)
                Program.MainPage.InvokeSafe(mainPage => mainPage.ShowOption(OptionsViewModel.OptionEnum.VAT, code));
        }

        private async Task ReadClocks()
        {
            var sysInfo = await GetSysInfo();
            if (sysInfo != null)
                UpdateClocks(sysInfo);
        }

        private void UpdateClocks(SystemConfigResponse sysInfo)
        {
            // Both clocks use one timestamp, so their difference is exactly the printer's reported
            // offset. With 90 seconds ahead and now at 10:00:00 the printer shows 10:01:30, and a
            // null offset counts as 0.
            var now = DateTime.Now;
            var clock = new ClockModel();
            clock.UpdateSystemClock(now);
            clock.UpdatePrinterClock(now.AddSeconds(sysInfo.CRDateTimeSecondsAheadSystem.GetValueOrDefault()));
            // Red marks the system clock when the gap passes ClockModel's threshold; the same
            // check decides whether OnSetClockValuesCommandExecute asks for the code.
            clock.SystemClockColor = clock.IsToBigDelayBetweenSystemAndPrinter() ? Color.Red : Color.Black;
            ClockValues = clock;
        }

        /// <summary>
        /// Sets the printer's clock to the system's; when the two are too far apart the validation code
        /// of the date must be given first.
        /// </summary>
        private async void OnSetClockValuesCommandExecute()
        {
            // Within the threshold no code is asked for; past it, a validation that returns false
            // stops before any call.
            if (ClockValues.IsToBigDelayBetweenSystemAndPrinter() && !ClockValues.ValidateSetClockPassword())
                return;

            await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig,
                Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetCRDateTimeNow }));
            // Read again so the displayed offset and colour reflect the printer's new time.
            await ReadClocks();
        }

        private async void OnDailyReportCommandExecute(object parameter)
        {
            // The parameter must be a boxed CurrentBusinessDayReportType; Execute() without one
            // passes null, and the unboxing cast throws.
            var reportType = (CurrentBusinessDayReportType)parameter;

            await RemoteService.Instance.ServiceCallAsync<CurrentBusinessDayReportResponse>(DriverCommandType.CurrentBusinessDayReport,
                Static.SerializeObject(new CurrentBusinessDayReportArgument { ReportType = reportType }));
        }

        private async void OnFiscalDiagnosticCommandExecute()
        {
            // The answer is awaited but not read.
            await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig,
                Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.PrintFiscalDiagnostic }));
        }

        private async void OnEnableQueueCommandExecute()
        {
            // Always asks to enable the queue. The switch then shows what the service answers
            // rather than what was asked, and a null response leaves it unchanged.
            var response = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig,
                Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetEnableQueue, QueueEnabled = true }));
            if (response != null)
                ServiceQueueEnabled = response.QueueEnabled;
        }
    }
}
