/*
 * Sends driver commands to the cash-register service over a WCF channel and turns each reply into
 * a typed result, user messages and a refreshed Static.DeviceStatus. ServiceCall and
 * ServiceCallAsync run the same steps: a check for a day open over 24 hours, CommandExec with
 * retries, reporting of errors and warnings, then deserializing JsonValue into T. The shared
 * Instance holds the closingDay flag, which keeps the day-closing prompt from triggering itself
 * when it issues its own ServiceCall. Register and Unregister announce this UI as a localhost peer
 * on the local communication port.
 */
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Services
{
    public class RemoteService
    {

        /// <summary>
        /// Created once when the type initializes; callers, including this class's own methods, go
        /// through Instance, so closingDay is shared.
        /// </summary>
        private static readonly RemoteService instance = new RemoteService();
        /// <summary>
        /// True only while the day-closing prompt runs, so the nested ServiceCall made by that
        /// prompt skips the prompt.
        /// </summary>
        private bool closingDay = false;

        public static RemoteService Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns default(T) when no reply arrives after the retries, when the reply has no
        /// JsonValue, or when an exception is reported; Unregister reads that null as failure.
        /// Error and warning codes are shown and passed to callbackOnError even when a JsonValue
        /// also arrives, so a caller can get both a result and callbacks.
        /// </summary>
        public async Task<T> ServiceCallAsync<T>(
            DriverCommandType commandType,
            string commandArgument,
            Action<ResponseCodeType> callbackOnError = null,
            ResponseCodeType? noMessageForResponseCode = null,
            bool forcecallbackOnError = false)
        {
            Static.Audit.ToLog("RemoteService.ServiceCallAsync:" + commandType.ToString());
            // Reads the status saved from the previous reply, so the prompt comes before the
            // command that follows a reply reporting a day open over 24 hours; it runs on the
            // calling thread before the task starts.
            if (UI.Helpers.Static.DeviceStatus != null && UI.Helpers.Static.DeviceStatus.Contains(DeviceStatusCodeType.MoreThan24HoursAfterDayOpening) && !closingDay)
            {
                Static.Audit.ToLog("RemoteService.ServiceCallAsync => MoreThan24HoursAfterDayOpening: true" + Environment.NewLine +
                    "closingDay:" + closingDay.ToString()
                    );
                // Set before the prompt and cleared after it, so the Z report call made inside the
                // prompt passes this check without prompting again.
                closingDay = true;
                OnMoreThan24HoursAfterDayOpening();
                closingDay = false;
                Static.Audit.ToLog("OnMoreThan24HoursAfterDayOpening completed");
            }

            // The whole exchange, including any message boxes it shows, runs inside a task started
            // by Task.Factory.StartNew; the awaited value is the result built there.
            return await Task<T>.Factory.StartNew(() => {
                T result = default(T);
                try
                {
                    // The address comes from the configured host, port and cash-register relative
                    // URL; the lambda runs with the opened channel, and a non-null returned value
                    // is handled as the failure below.
                    var exception = SelfHostWCF.WCFChannelCall<brimelio.FiscalPOS.Model.Contract.IDriver>(
                        SelfHostWCF.UrlAddressBuilder(Settings.ServiceCommunicationHost, Settings.ServiceCommunicationPort, Model.Definition.CashRegisterServiceRelativeURL),
                        channel =>
                        {
                            // CommandExec repeats while it returns null, up to 10 calls in all;
                            // any non-null reply ends the loop at once, even one holding errors.
                            var overloadCounter = 10;
                            var responseStatus = default(ResponseBase);
                            do
                            {
                                responseStatus = channel.CommandExec(commandType, commandArgument);
                                overloadCounter--;
                            }
                            while (responseStatus == null && overloadCounter > 0);

                            // Still null after 10 calls: the user gets the connection message
                            // naming this machine, and the result stays default.
                            if (responseStatus == null)
                            {
                                XMessage.Show(string.Format("Nu s-a reusit comunicarea cu serviciul brimelio.FiscalPOS.Service! ({0})", Environment.MachineName), "Conectare");
                            }
                            else
                            {
                                // A reply without a status keeps the last known
                                // Static.DeviceStatus, which the 24-hour check reads on the next
                                // call.
                                if (responseStatus.DeviceStatus != null)
                                {
                                    UI.Helpers.Static.DeviceStatus = responseStatus.DeviceStatus;
                                }

                                if (responseStatus.Errors.Length > 0)
                                {
                                    responseStatus.Errors.ToList().ForEach(responseCode =>
                                    {
                                        // A null noMessageForResponseCode never equals a code, so
                                        // every code is then shown. The matching code is silenced
                                        // and reaches callbackOnError only when
                                        // forcecallbackOnError is set; each other code calls the
                                        // callback first, then shows its message.
                                        if (noMessageForResponseCode == responseCode.Code)
                                        {
                                            if (forcecallbackOnError && callbackOnError != null)
                                            {
                                                callbackOnError(responseCode.Code);
                                            }
                                        }
                                        else
                                        {
                                            if (callbackOnError != null)
                                            {
                                                callbackOnError(responseCode.Code);
                                            }
                                            ShowMessage(true, responseCode, commandType, commandArgument);
                                        }
                                    });
                                }
                                // Warnings follow the same silencing and callback rules as errors;
                                // only the icon chosen in ShowMessage differs.
                                if (responseStatus.Warnings.Length > 0)
                                {
                                    responseStatus.Warnings.ToList().ForEach(responseCode =>
                                    {
                                        if (noMessageForResponseCode == responseCode.Code)
                                        {
                                            if (forcecallbackOnError && callbackOnError != null)
                                            {
                                                callbackOnError(responseCode.Code);
                                            }
                                        }
                                        else
                                        {
                                            if (callbackOnError != null)
                                            {
                                                callbackOnError(responseCode.Code);
                                            }
                                            ShowMessage(false, responseCode, commandType, commandArgument);
                                        }
                                    });
                                }

                                if (!string.IsNullOrEmpty(responseStatus.JsonValue))
                                {
                                    // A JsonValue that deserializes to null, such as the literal
                                    // null, throws, so result stays at default(T).
                                    var json = JsonConvert.DeserializeObject<T>(responseStatus.JsonValue);
                                    if (json == null)
                                    {
                                        throw new Exception(string.Format("invalid response, expected type '{0}'", typeof(T).Name));
                                    }
                                    result = json;
                                }
                            }
                        }
                    );
                    // EndpointNotFoundException gets the same connection message as a missing
                    // reply; any other exception goes to Static.ShowErrorMessage.
                    if (exception != null)
                    {
                        if (exception is EndpointNotFoundException)
                        {
                            XMessage.Show(string.Format("Nu s-a reusit comunicarea cu serviciul brimelio.FiscalPOS.Service! ({0})", Environment.MachineName), "Conectare");
                        }
                        else
                        {
                            Static.ShowErrorMessage(exception);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions escaping the channel call are shown rather than rethrown, and
                    // result keeps whatever was set before.
                    Static.ShowErrorMessage(ex);
                }
                return result;
            });
        }

        /// <summary>
        /// Blocking twin of ServiceCallAsync with the same parameters and steps, run on the calling
        /// thread; the day-closing prompt uses this form.
        /// </summary>
        public T ServiceCall<T>(
            DriverCommandType commandType,
            string commandArgument,
            Action<ResponseCodeType> callbackOnError = null,
            ResponseCodeType? noMessageForResponseCode = null,
            bool forcecallbackOnError = false)
        {
            T serviceCallResult = default(T);
            Static.Audit.ToLog("RemoteService.ServiceCall:" + commandType.ToString());
            if (UI.Helpers.Static.DeviceStatus != null && UI.Helpers.Static.DeviceStatus.Contains(DeviceStatusCodeType.MoreThan24HoursAfterDayOpening) && !closingDay)
            {
                Static.Audit.ToLog("RemoteService.ServiceCall => MoreThan24HoursAfterDayOpening: true" + Environment.NewLine +
                    "closingDay:" + closingDay.ToString()
                    );
                closingDay = true;
                OnMoreThan24HoursAfterDayOpening();
                closingDay = false;
                Static.Audit.ToLog("OnMoreThan24HoursAfterDayOpening completed");
            }
            try
            {
                var exception = SelfHostWCF.WCFChannelCall<brimelio.FiscalPOS.Model.Contract.IDriver>(
                    SelfHostWCF.UrlAddressBuilder(Settings.ServiceCommunicationHost, Settings.ServiceCommunicationPort, Model.Definition.CashRegisterServiceRelativeURL),
                    channel =>
                    {
                        // Same retry rule as the async path: at most 10 CommandExec calls while
                        // the reply is null.
                        var overloadCounter = 10;
                        var responseStatus = default(ResponseBase);
                        do
                        {
                            responseStatus = channel.CommandExec(commandType, commandArgument);
                            overloadCounter--;
                        }
                        while (responseStatus == null && overloadCounter > 0);

                        if (responseStatus == null)
                        {
                            XMessage.Show(string.Format("Nu s-a reusit comunicarea cu serviciul brimelio.FiscalPOS.Service! ({0})", Environment.MachineName), "Conectare");
                        }
                        else
                        {
                            if (responseStatus.DeviceStatus != null)
                            {
                                UI.Helpers.Static.DeviceStatus = responseStatus.DeviceStatus;
                            }

                            // Each error code may call callbackOnError and show a blocking message
                            // box before the next code is handled.
                            if (responseStatus.Errors.Length > 0)
                            {
                                responseStatus.Errors.ToList().ForEach(responseCode =>
                                {
                                    if (noMessageForResponseCode == responseCode.Code)
                                    {
                                        if (forcecallbackOnError && callbackOnError != null)
                                        {
                                            callbackOnError(responseCode.Code);
                                        }
                                    }
                                    else
                                    {
                                        if (callbackOnError != null)
                                        {
                                            callbackOnError(responseCode.Code);
                                        }
                                        ShowMessage(true, responseCode, commandType, commandArgument);
                                    }
                                });
                            }

                            if (responseStatus.Warnings.Length > 0)
                            {
                                responseStatus.Warnings.ToList().ForEach(responseCode =>
                                {
                                    if (noMessageForResponseCode == responseCode.Code)
                                    {
                                        if (forcecallbackOnError && callbackOnError != null)
                                        {
                                            callbackOnError(responseCode.Code);
                                        }
                                    }
                                    else
                                    {
                                        if (callbackOnError != null)
                                        {
                                            callbackOnError(responseCode.Code);
                                        }
                                        ShowMessage(false, responseCode, commandType, commandArgument);
                                    }
                                });
                            }

                            // Only a non-empty JsonValue sets the result; a reply with just errors
                            // or warnings returns default(T).
                            if (!string.IsNullOrEmpty(responseStatus.JsonValue))
                            {
                                var json = JsonConvert.DeserializeObject<T>(responseStatus.JsonValue);
                                if (json == null)
                                {
                                    throw new Exception(string.Format("invalid response, expected type '{0}'", typeof(T).Name));
                                }
                                serviceCallResult = json;
                            }
                        }
                    }
                );
                if (exception != null)
                {
                    if (exception is EndpointNotFoundException)
                    {
                        XMessage.Show(string.Format("Nu s-a reusit comunicarea cu serviciul brimelio.FiscalPOS.Service! ({0})", Environment.MachineName), "Conectare");
                    }
                    else
                    {
                        Static.ShowErrorMessage(exception);
                    }
                }
            }
            catch (Exception ex)
            {
                Static.ShowErrorMessage(ex);
            }
            return serviceCallResult;
        }

        /// <summary>
        /// Afiseaza mesaj o eroare sau de atentionare primita
        /// </summary>
        private static void ShowMessage(bool isError, ResponseCode responseCode, DriverCommandType commandType, string commandArgument)
        {
            // The audit entry records the command, its argument and the message, while the user
            // sees only the message followed by code:value in brackets.
            string userMessage = Static.GetServiceReponseMessage(responseCode);
            Static.Audit.ToLog(string.Format("commandType: {0}{3}argument: {1}{3}response: {2} ({4}:{5})", commandType.ToString(), commandArgument, userMessage, Environment.NewLine, responseCode.Code, responseCode.Value));
            // The title and the OK button are fixed; only the icon switches between error and
            // warning.
            XMessage.Show(string.Format("{0} ({1}:{2})", userMessage, responseCode.Code, responseCode.Value), "Atentie", MessageBoxButtons.OK, isError ? MessageBoxIcon.Error : MessageBoxIcon.Warning);
        }

        private DateTime lastClosingDay = DateTime.Now;

        /// <summary>
        /// A No answer returns false without calling the service. A Yes sends a Z report through
        /// ServiceCall, which skips this prompt because closingDay is set, and returns true only
        /// when a report response comes back.
        /// </summary>
        private bool OnMoreThan24HoursAfterDayOpening()
        {
            if (XMessage.Show("Au trecut mai mult de 24 ore de la deschidere Z" + Environment.NewLine +
                "Doriti sa inchideti Z-ul?",
                "Inchidere Z", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Null is the default(T) that ServiceCall returns on failure or on a reply without
                // JsonValue, so either one counts as not closed.
                if (RemoteService.Instance.ServiceCall<CurrentBusinessDayReportResponse>(
                        DriverCommandType.CurrentBusinessDayReport,
                        UI.Helpers.Static.SerializeObject(new CurrentBusinessDayReportArgument()
                        {
                            ReportType = CurrentBusinessDayReportType.Z
                        })
                    ) == null)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registers a peer built from the local communication port, the UI relative URL and
        /// localhost. The reply is not examined; ServiceCallAsync reports failures itself, and an
        /// exception that still escapes is only logged here.
        /// </summary>
        public async Task Register()
        {
            var peer = new Peer()
            {
                Port = Settings.LocalCommunicationPort,
                ServiceAddress = Model.Definition.CashRegisterUIServiceRelativeURL,
                NetAddress = "localhost"
            };
            try
            {
                await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(
                    DriverCommandType.SystemConfig,
                    (UI.Helpers.Static.SerializeObject(new SystemConfigArgument()
                    {
                        Peer = peer,
                        ArgumentType = SystemConfigArgumentType.RegisterPeer
                    })));
            }
            catch (Exception ex)
            {
                Static.Audit.ToLog(ex.ToString());
            }
        }

        /// <summary>
        /// Sends UnregisterPeer with the same peer fields as Register and returns true only when a
        /// SystemConfigResponse comes back; a null reply or an exception that reaches here gives
        /// false.
        /// </summary>
        public async Task<bool> Unregister()
        {
            bool result = false;

            var peer = new Peer()
            {
                Port = Settings.LocalCommunicationPort,
                ServiceAddress = Model.Definition.CashRegisterUIServiceRelativeURL,
                NetAddress = "localhost",
            };
            try
            {
                if (await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(
                    DriverCommandType.SystemConfig,
                    (UI.Helpers.Static.SerializeObject(new SystemConfigArgument()
                    {
                        Peer = peer,
                        ArgumentType = SystemConfigArgumentType.UnregisterPeer
                    }))) != null)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Static.Audit.ToLog(ex.ToString());
            }

            return result;
        }

    }
}
