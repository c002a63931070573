/*
 * Abstract base for a fiscal cash-register driver: callers pass a command type and a JSON string
 * to CommandExec or CommandExecAsync, which run one command at a time and send it to
 * device-specific operations that subclasses implement. Each result is turned into JSON inside a
 * ResponseBase. Exceptions from validation, licensing or the device become errors or warnings on
 * that same response. After every command the device flags are set and the device is disconnected.
 * Any response with errors or warnings is also pushed in the background to the registered peers
 * over WCF. Fiscal receipts are handled in stages (Bulk, Open, Item, PayAndClose), and only Bulk
 * and Open check the device license first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using brimeLio.Utilities;
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Driver.Common;
using brimelio.FiscalPOS.Driver.Exceptions;
using brimelio.FiscalPOS.Driver.License;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using Newtonsoft.Json;

namespace brimelio.FiscalPOS.Driver.CR
{
    public abstract class FiscalModule : IDisposable, IDriver
    {
        private const int JobProcessedCountUntilCleanupArchive = 100;
        private const int ArchiveRetentionDays = 14;

        private readonly object _lastBatchLocker = new object();
        /// <summary>
        /// A semaphore with one slot, so only one command runs at a time across all callers;
        /// ActiveResponse is shared state that each command rebuilds, so two commands must not
        /// overlap.
        /// </summary>
        private readonly SemaphoreSlim _commandLock = new SemaphoreSlim(1);
        /// <summary>
        /// Peers are keyed by NetAddress, so registering a second peer with the same address
        /// replaces the first.
        /// </summary>
        private readonly ConcurrentDictionary<string, Peer> _peers = new ConcurrentDictionary<string, Peer>();
        /// <summary>
        /// Rebuilt at the start of every command; validation helpers and subclass code add errors
        /// and warnings to it while the command runs.
        /// </summary>
        public ResponseBase ActiveResponse { get; private set; }
        public Driver ActiveDriver { get; set; }
        public List<ResponseCode> Conflicts { get; private set; }

        public FiscalModule()
        {
            this.Conflicts = new List<ResponseCode>();
        }

        public VATCategory[] VATCategory { get; private set; }

        public string ActiveFiscalDeviceNumber { get; set; }

        public abstract void OnLoad();

        public abstract void OnUnload();

        public abstract void Disconnect();
        public abstract void SetDeviceFlags();

        public Config Config { get; set; }

        /// <summary>
        /// Only clears Config; subclasses that hold device resources override this.
        /// </summary>
        public virtual void Dispose()
        {
            this.Config = null;
        }

        public string DriverVersion()
        {
            Core.Instance.ToLogVerbose(() => $" 3PC -> XFPS: get driver version");
            return Definition.DriverVersion;
        }

        /// <summary>
        /// Blocking wrapper: running the async method on the thread pool keeps its continuation off
        /// the caller's synchronization context, so blocking on GetResult here does not wait on
        /// itself.
        /// </summary>
        public ResponseBase CommandExec(DriverCommandType commandType, string arg)
        {
            return Task.Run(() => CommandExecAsync(commandType, arg)).GetAwaiter().GetResult();
        }

        public async Task<ResponseBase> CommandExecAsync(DriverCommandType commandType, string arg)
        {
            // The wait comes before the try so that the finally only releases a slot that was
            // actually taken.
            await this._commandLock.WaitAsync();
            try
            {
                Core.Instance.VerboseClean();
                Core.Instance.ToLogVerbose(() =>
                    $" 3PC -> XFPS: {commandType.ToString()}{Environment.NewLine}{arg}");

                // Validation helpers write errors into ActiveResponse, so it must be reset before
                // dispatch. An unknown command type leaves result null and returns an empty response.
                ActiveResponse = new ResponseBase();
                // Declared dynamic because each dispatch target returns a different response type.
                dynamic result = null;

                try
                {
                    switch (commandType)
                    {
                        case DriverCommandType.SystemConfig:
                            result = this.SystemConfig(arg);
                            break;
                        case DriverCommandType.NonFiscalReceipt:
                            result = this.NonFiscalReceipt(arg);
                            break;
                        case DriverCommandType.CurrentBusinessDayReport:
                            result = this.CurrentBusinessDayReport(arg);
                            break;
                        case DriverCommandType.CustomerDisplay:
                            result = this.InfoSetCustomerDisplay(arg);
                            break;
                        case DriverCommandType.Fiscalization:
                            result = this.Fiscalization(arg);
                            break;
                        case DriverCommandType.CashInCashOut:
                            result = this.ReceiptCashInCashOut(arg);
                            break;
                        case DriverCommandType.FiscalMemoryReport:
                            result = this.FiscalMemoryReport(arg);
                            break;
                        case DriverCommandType.ElectronicJournalReport:
                            result = this.ElectronicJournalReport(arg);
                            break;
                        case DriverCommandType.ANAFData:
                            result = this.ANAFGetData(arg);
                            break;
                        case DriverCommandType.FiscalReceipt:
                            result = this.FiscalReceipt(arg);
                            break;
                        case DriverCommandType.PLUReport:
                            result = this.PLUReport(arg);
                            break;
                        case DriverCommandType.UserReport:
                            result = this.UserReport(arg);
                            break;
                    }

                    // Result stays null for a command type with no case or for a method that
                    // returns null, and then JsonValue is left unset.
                    if (result != null)
                    {
                        this.ActiveResponse.JsonValue = Routines.JsonText(result);
                    }
                }
                catch (CRStackAbort)
                {
                }
                catch (ArgumentNullException)
                {
                    // Argument<T> throws this for an empty argument or for JSON that deserializes
                    // to null; it is caught before ArgumentException because it derives from it.
                    ActiveResponse.NewError(ResponseCodeType.ServiceArgumentFault, "metoda apelata fara argument");
                }
                catch (ArgumentException)
                {
                    ActiveResponse.NewError(ResponseCodeType.ServiceArgumentFault, "argument de tip necunoscut");
                }
                catch (CRWarningException warningException)
                {
                    // Replaces the whole warnings list with the exception's list; result was never
                    // assigned, so no JSON value is returned.
                    this.ActiveResponse.Warnings = warningException.Warnings;
                }
                catch (CRErrorException errorException)
                {
                    // Replaces the whole errors list with the conflicts carried by the exception.
                    this.ActiveResponse.Errors = errorException.Conflicts;
                }
                catch (Exception ex)
                {
                    Core.Instance.ToLog(AuditMode.Error, "Comanda: tip '{0}', eroare: {1}", commandType.ToString(),
                        ex.ToString());
                    // A fresh response drops any partial JSON, warnings or errors from this
                    // command, so the caller sees only the internal error.
                    ActiveResponse = new ResponseBase();
                    ActiveResponse.NewError(ResponseCodeType.ServiceInternalError, ex.Message);
                }
                finally
                {
                    try
                    {
                        // Has its own try so a failure here is only logged and Disconnect still
                        // runs.
                        this.SetDeviceFlags();
                    }
                    catch (Exception exSetDeviceError)
                    {
                        Core.Instance.ToLog(AuditMode.Error, $"Set devince flags error: {exSetDeviceError.Message}");
                    }

                    // Runs after every command, whether it succeeded or failed; an exception from
                    // Disconnect is not caught here, but the outer finally still releases the
                    // lock.
                    this.Disconnect();
                }

                // A new response that carries only these four fields goes back to the caller,
                // separate from ActiveResponse, which the next command replaces.
                var output = new ResponseBase
                {
                    Errors = this.ActiveResponse.Errors,
                    Warnings = this.ActiveResponse.Warnings,
                    JsonValue = this.ActiveResponse.JsonValue,
                    DeviceStatus = this.ActiveResponse.DeviceStatus
                };

                Core.Instance.ToLogVerbose(() =>
                    $" 3PC <- XFPS: {commandType.ToString()}{Environment.NewLine}{Routines.JsonText(output)}");
                // The verbose log is dumped only when the response holds at least one error.
                if ((output != null) && (output.Errors != null) && (output.Errors.Count() > 0))
                {
                    Core.Instance.VerboseDump();
                }

                // Registered peers are told of every command that ends with errors or warnings.
                if (output.HaveErros() || output.HaveWarnings())
                {
                    string notification = Routines.JsonText(new ServiceNotificationArgument { Errors = output.Errors, Warnings = output.Warnings });
                    // Not awaited, so the caller gets its response without waiting on peers;
                    // PeerCall logs peer failures and does not rethrow them.
                    Task.Run(() => this.PeersCall(ClientCommandType.Notification, notification));
                }

                return output;
            }
            finally
            {
                this._commandLock.Release();
            }
        }

        private void PeersCall(ClientCommandType commandType, string commandArgument)
        {
            // Calls every registered peer in parallel and returns once all calls finish; it runs
            // on the background task started above.
            Parallel.ForEach(this._peers, (peer) => { PeerCall(peer.Value, commandType, commandArgument); });
        }

        private void PeerCall(Peer peer, ClientCommandType commandType, string commandArgument)
        {
            try
            {
                // WCFChannelCall returns an exception instead of throwing it; rethrowing sends it
                // through the catches below, which log either the peer address or the full
                // exception.
                Exception exception = SelfHostWCF.WCFChannelCall<IClient>(
                    SelfHostWCF.UrlAddressBuilder(peer.NetAddress, peer.Port, peer.ServiceAddress),
                    (c) => c.CommandExec(commandType, commandArgument));
                if (exception != null)
                {
                    throw exception;
                }
            }
            catch (EndpointNotFoundException)
            {
                Core.Instance.ToLog(AuditMode.Error, @"Nu se poate comunica cu clientul: {0}:{1}", peer.NetAddress,
                    peer.Port.ToString());
            }
            catch (Exception exc)
            {
                Core.Instance.ToLog(AuditMode.Error, exc);
            }
        }

        public void RegisterPeer(Peer peer)
        {
            // A peer with no address is ignored without notice.
            if (String.IsNullOrEmpty(peer.NetAddress))
            {
                return;
            }

            this.UnregisterPeer(peer);

            // The update delegate returns the new peer, so any entry still present under this
            // address is overwritten.
            _peers.AddOrUpdate(peer.NetAddress, peer, (existKey, existsValue) =>
            {
                return peer;
            });
        }

        public bool UnregisterPeer(Peer peer)
        {
            if (String.IsNullOrEmpty(peer.NetAddress))
            {
                return false;
            }

            Peer peerRmv = null;

            // Returns false when no peer is registered under that address.
            return _peers.TryRemove(peer.NetAddress, out peerRmv);
        }

        #region CR

        /// <summary>
        /// Checks a text field and records any problem as an error; it needs a command in progress,
        /// because ActiveResponse is only created by CommandExecAsync.
        /// </summary>
        public bool TextFieldError(string fieldName, string fieldValue, ushort minLength, ushort maxLength,
            bool abortStack)
        {
            if (ActiveResponse == null)
            {
                throw new Exception("ActiveResponse null");
            }

            return TextFieldValidation(false, fieldName, fieldValue, minLength, maxLength, abortStack);
        }

        private bool TextFieldValidation(bool asWarning, string fieldName, string fieldValue, ushort minLength,
            ushort maxLength, bool abortStack)
        {
            // An empty value passes only when minLength is 0. With min 0 and max 10, "" passes;
            // with min 2, "a" fails; with max 10, an 11-character value fails.
            if (string.IsNullOrEmpty(fieldValue) && minLength == 0)
            {
                return true;
            }

            if (string.IsNullOrEmpty(fieldValue) || (fieldValue.Length < minLength) || (fieldValue.Length > maxLength))
            {
                string conflictMessage =
                    $"campul '{fieldName}', conflict dimensiune: min [{minLength}] / max [{maxLength}]";
                if (asWarning)
                {
                    this.ActiveResponse.NewWarning(ResponseCodeType.ServiceArgumentFault, conflictMessage);
                }
                else
                {
                    this.ActiveResponse.NewError(ResponseCodeType.ServiceArgumentFault, conflictMessage);
                }

                if (abortStack)
                {
                    // CommandExecAsync catches this without adding anything, so the error already
                    // recorded above is what the caller receives.
                    throw new CRStackAbort();
                }

                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Empty text or the JSON literal null raises ArgumentNullException; malformed JSON makes
        /// Newtonsoft throw a JsonException, which is not an ArgumentException and so reaches the
        /// generic catch as an internal error.
        /// </summary>
        public T Argument<T>(string arg)
        {
            if (string.IsNullOrEmpty(arg))
            {
                throw new ArgumentNullException();
            }

            T argument = JsonConvert.DeserializeObject<T>(arg);
            if (argument == null)
            {
                throw new ArgumentNullException();
            }

            return argument;
        }

        /// <summary>
        /// Ensures the device number is known, reading it through Fiscalization Read when
        /// empty, then checks the license for that device. If the number is still empty, the check
        /// is skipped.
        /// </summary>
        private void FiscalDeviceRegisteredValidation()
        {
            if (string.IsNullOrEmpty(this.ActiveFiscalDeviceNumber))
            {
                this.Fiscalization(
                    JsonConvert.SerializeObject(
                        new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.Read }));
            }

            if (string.IsNullOrEmpty(this.ActiveFiscalDeviceNumber))
            {
                return;
            }

            License.Data.FiscalDeviceCredential fdLicense =
                License.Core.Instance.FiscalDeviceCredential(this.ActiveFiscalDeviceNumber);
            // With no credential for this device, registration is attempted and the command
            // continues without error.
            if (fdLicense == null)
            {
                License.Core.Instance.TryRegister(true);
                return;
            }

            if (fdLicense.RegistrationStateType == License.Data.FiscalDeviceRegistrationStateType.Unregistered)
            {
                // After this registration attempt, the state is read again from the same
                // credential object; if it is still Unregistered, the command fails.
                License.Core.Instance.TryRegister(false);

                if (fdLicense.RegistrationStateType == License.Data.FiscalDeviceRegistrationStateType.Unregistered)
                {
                    string message = fdLicense.LastMessage;

                    if (String.IsNullOrEmpty(message))
                    {
                        message = $"Aplicatia nu poate functiona cu seria de aparat fiscal {this.ActiveFiscalDeviceNumber}";
                    }

                    // CommandExecAsync turns this into response errors, which stops the receipt
                    // before it is validated or printed.
                    throw new CRErrorException(ResponseCodeType.InvalidOperation, 0, message);
                }
            }
        }

        /// <summary>
        /// Bulk and Open check the device license before validation; Item and PayAndClose only
        /// validate. The balance check runs for Bulk and PayAndClose. Item returns an empty
        /// response, and any other ProcessType returns null, so no JSON is produced.
        /// </summary>
        public FiscalReceiptResponse FiscalReceipt(string arg)
        {
            FiscalReceiptArgument argument = this.Argument<FiscalReceiptArgument>(arg);
            FiscalReceiptResponse output = null;

            switch (argument.ProcessType)
            {
                case FiscalReceiptProcessType.Bulk:
                    this.FiscalDeviceRegisteredValidation();
                    this.FiscalReceiptValidation(argument, withReceiptBalanceValidation: true);
                    output = this.FiscalReceiptBulk(argument);
                    break;

                case FiscalReceiptProcessType.Open:
                    this.FiscalDeviceRegisteredValidation();
                    this.FiscalReceiptValidation(argument, withReceiptBalanceValidation: false);
                    output = this.FiscalReceiptOpen(argument);
                    break;

                case FiscalReceiptProcessType.Item:
                    this.FiscalReceiptValidation(argument, withReceiptBalanceValidation: false);
                    this.FiscalReceiptItem(argument);
                    output = new FiscalReceiptResponse();
                    break;

                case FiscalReceiptProcessType.PayAndClose:
                    this.FiscalReceiptValidation(argument, withReceiptBalanceValidation: true);
                    output = this.FiscalReceiptPay(argument);
                    break;
            }

            return output;
        }

        #region Abstract

        /// <summary>
        /// Device-specific operations supplied by each subclass; each string argument is the raw
        /// JSON sent with the command.
        /// </summary>
        public abstract NonFiscalReceiptResponse NonFiscalReceipt(string arg);
        public abstract CurrentBusinessDayReportResponse CurrentBusinessDayReport(string arg);
        public abstract CustomerDisplayResponse InfoSetCustomerDisplay(string arg);
        public abstract FiscalizationResponse Fiscalization(string arg);
        public abstract CashInCashOutResponse ReceiptCashInCashOut(string arg);
        public abstract FiscalMemoryReportResponse FiscalMemoryReport(string arg);
        public abstract ElectronicJournalReportResponse ElectronicJournalReport(string arg);
        public abstract ANAFDataResponse ANAFGetData(string arg);
        public abstract void ANAFSetCertificate(string certificatePath);
        public abstract void ANAFSetProfile(string profilePath);
        public abstract SystemConfigResponse SystemConfig(string arg);
        public abstract void FiscalReceiptValidation(FiscalReceiptArgument argument, bool withReceiptBalanceValidation);
        public abstract FiscalReceiptResponse FiscalReceiptBulk(FiscalReceiptArgument argument);
        public abstract FiscalReceiptResponse FiscalReceiptOpen(FiscalReceiptArgument argument);
        public abstract void FiscalReceiptItem(FiscalReceiptArgument argument);
        public abstract FiscalReceiptResponse FiscalReceiptPay(FiscalReceiptArgument argument);
        
        public abstract PLUReportResponse PLUReport(string arg);
        public abstract UserReportReponse UserReport(string arg);

        #endregion
    }
}
