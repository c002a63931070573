using System;
using System.ServiceModel;
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using Newtonsoft.Json;

namespace brimelio.FiscalPOS.UI.Services
{
    /// <summary>
    /// Hosts IClient at http://localhost:LOCALPORT/brimelio/ECRUI, where the driver service sends its
    /// notifications.
    /// </summary>
    public class LocalService
    {
        private static readonly LocalService instance = new LocalService();
        private SelfHostWCF host;

        public static LocalService Instance
        {
            get
            {
                return instance;
            }
        }

        public void OnStart()
        {
            try
            {
                if (host == null)
                    host = new SelfHostWCF(
                        SelfHostWCF.UrlAddressBuilder(Settings.LocalCommunicationHost, Settings.LocalCommunicationPort, Definition.CashRegisterUIServiceRelativeURL),
                        typeof(ClientGateway), typeof(IClient)) { Audit = Static.Audit };
                host.Connect();
            }
            catch (Exception ex)
            {
                Static.ShowErrorNotification(ex);
            }
        }
    }

    /// <summary>
    /// The calls of the driver service. They arrive on WCF threads, not through the UI thread, which
    /// may itself be waiting on the service.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false)]
    public class ClientGateway : IClient
    {
        /// <summary>
        /// Notification: each error and warning of the ServiceNotificationArgument goes to the main
        /// window's notifications (tray balloon and log).
        /// </summary>
        public ResponseBase CommandExec(ClientCommandType commandType, string arg)
        {
            var response = new ResponseBase();
            try
            {
                switch (commandType)
                {
                    case ClientCommandType.Notification:
                        var notification = JsonConvert.DeserializeObject<ServiceNotificationArgument>(arg);
                        if (notification == null)
                            break;
                        foreach (var error in notification.Errors ?? new ResponseCode[0])
                            Show(true, error);
                        foreach (var warning in notification.Warnings ?? new ResponseCode[0])
                            Show(false, warning);
                        break;
                }
            }
            catch (Exception ex)
            {
                Static.Audit.ToLog(ex);
                response.NewError(ResponseCodeType.ServiceArgumentFault, ex.Message);
            }
            return response;
        }

        /// <summary>
        /// Posted to the UI thread without waiting for it, so the service's call never waits on a busy
        /// (or closed) window.
        /// </summary>
        private static void Show(bool isError, ResponseCode responseCode)
        {
            var message = Static.GetServiceReponseMessage(responseCode);
            var mainPage = Program.MainPage;
            if (mainPage != null)
                mainPage.BeginInvoke(new Action(() => mainPage.ShowNotification(isError, message)));
        }
    }
}
