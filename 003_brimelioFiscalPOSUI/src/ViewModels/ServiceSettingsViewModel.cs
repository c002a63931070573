/*
 * Reads and changes the fiscal device's service settings through SystemConfig calls to the remote
 * driver service; the ArgumentType of each SystemConfigArgument picks the operation. The
 * constructor starts LoadData without awaiting it, so ServiceSettings and AuditTypeList fill in
 * later and property-change notifications update the view. Every operation except saving the audit
 * modes shares the main page's IsBusy flag. Each returns at once when the flag is set, raises it
 * around its awaited call and clears it in finally. Most treat a non-null response as success and
 * confirm it with a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.Services;
using ResponseCodeType = brimelio.FiscalPOS.Model.Request.ResponseCodeType;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    public class ServiceSettingsViewModel : ModelBase
    {
        #region Public Properties

        /// <summary>
        /// Null until the load's first request returns a Service; nothing else here assigns it.
        /// </summary>
        public Service ServiceSettings { get; private set; }
        public XCommand SetECRModeCommand { get; private set; }
        public XCommand FactoryResetCommand { get; private set; }
        public XCommand CloseCurrentJECommand { get; private set; }
        public XCommand SaveAuditCommand { get; private set; }
        /// <summary>
        /// Audit modes shown to the user; SaveAuditCommand sends its current contents back as an
        /// array.
        /// </summary>
        public List<AuditMode> AuditTypeList { get; private set; }


        #endregion Public Properties

        #region Constructs

        public ServiceSettingsViewModel()
        {
            // Assigned before LoadData so the view binds to an empty list rather than null while
            // the load is pending.
            AuditTypeList = new List<AuditMode>();
            // Not awaited, so the constructor returns while the requests run; if the page is
            // already busy, nothing loads and this class does not retry.
            LoadData();
        }

        /// <summary>
        /// Makes two SystemConfig requests in turn: first the service data, then the audit modes. A
        /// null first response does not stop the second request, but an exception from either call
        /// skips the rest, and finally still clears IsBusy.
        /// </summary>
        private async void LoadData()
        {
            if (Program.MainPage.IsBusy)
            {
                return;
            }
            Program.MainPage.IsBusy = true;
            try
            {
                var result = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.ServiceGetServiceDate }));
                if (result != null && result.Service != null)
                {
                    ServiceSettings = result.Service;
                    NotifyPropertyChanged("ServiceSettings");
                }

                result = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetAuditMode }));
                if (result != null && result.AuditMode != null)
                {
                    // A new list is built from the returned array, and the property is then
                    // announced by name, because the auto-property setter raises no notification.
                    AuditTypeList = new List<AuditMode>(result.AuditMode);
                    NotifyPropertyChanged("AuditTypeList");
                }

            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }

        }

        protected override void InitializeCommand()
        {
            SetECRModeCommand = new XCommand(OnSetECRModeCommandExecute);
            FactoryResetCommand = new XCommand(OnFactoryResetCommandExecute);
            CloseCurrentJECommand = new XCommand(OnCloseCurrentJECommandExecute);
            SaveAuditCommand = new XCommand(OnSaveAuditCommandExecute);
        }

        #endregion Constructs

        #region Public Methods

        /// <summary>
        /// Sends both passwords in a fresh Service under the change-password type; they are passed
        /// through unchecked.
        /// </summary>
        public async void SetServicePassword(string oldPass, string newPass)
        {
            if (Program.MainPage.IsBusy)
            {
                return;
            }
            Program.MainPage.IsBusy = true;
            try
            {
                var service = new Service();
                service.OldServicePassword = oldPass;
                service.NewServicePassword = newPass;

                var retval = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.ServiceChangePassword, Service = service }));
                if (retval != null)
                {
                    XMessage.Show("Parola salvata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }

        }

        /// <summary>
        /// Sends the date and message in a fresh Service under the set-service-date type;
        /// ServiceSettings is not reloaded afterwards.
        /// </summary>
        public async void SetServiceDate(DateTime serviceDate, string serviceText)
        {
            if (Program.MainPage.IsBusy)
            {
                return;
            }
            Program.MainPage.IsBusy = true;
            try
            {
                var service = new Service();
                service.ServiceDate = serviceDate;
                service.ServiceMessage = serviceText;

                var retval = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.ServiceSetServiceDate, Service = service }));
                if (retval != null)
                {
                    XMessage.Show("Salvare efectuata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }

        }

        /// <summary>
        /// The parameter is unboxed to ECRMode only after the busy check, so a busy page drops even
        /// a wrong-typed parameter without an exception. This operation shows no message on
        /// success.
        /// </summary>
        private async void OnSetECRModeCommandExecute(object parameter)
        {
            if (Program.MainPage.IsBusy)
            {
                return;
            }

            var mode = (ECRMode)parameter;

            Program.MainPage.IsBusy = true;
            try
            {
                var retval = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetECRMode, ECRMode = mode }));
                if (retval != null)
                {
                    var service = retval.Service;
                }
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }

        }

        /// <summary>
        /// A factory reset is requested through the ServiceActivatePassword type with only the
        /// FactoryReset flag set on the Service.
        /// </summary>
        private async void OnFactoryResetCommandExecute()
        {
            if (Program.MainPage.IsBusy)
            {
                return;
            }


            Program.MainPage.IsBusy = true;
            try
            {
                var service = new Service();
                service.FactoryReset = true;

                var retval = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.ServiceActivatePassword, Service = service }));
                if (retval != null)
                {
                    XMessage.Show("Resetare efectuata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }
        }

        private async void OnCloseCurrentJECommandExecute()
        {
            if (Program.MainPage.IsBusy)
            {
                return;
            }


            Program.MainPage.IsBusy = true;
            try
            {
                var service = new Service();
                service.CloseCurrentEJ = true;

                // Sent with the factory reset's argument type; only the CloseCurrentEJ flag on the
                // Service tells this request apart from a factory reset.
                var retval = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.ServiceActivatePassword, Service = service }));
                if (retval != null)
                {
                    XMessage.Show("Inchidere jurnal electronic efectuata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            finally
            {
                Program.MainPage.IsBusy = false;
            }
        }

        /// <summary>
        /// Unlike the other operations, this neither checks nor sets IsBusy, and its response is
        /// awaited but ignored, so no message is shown.
        /// </summary>
        private async void OnSaveAuditCommandExecute()
        {
            if (AuditTypeList == null)
                return;
            await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Static.SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.SetAuditMode, AuditMode = AuditTypeList.ToArray() }));
        }

        #endregion Public Methods
    }
}
