/*
 * Hosts a WCF service over basic HTTP and offers static client helpers that call a remote WCF
 * service. Connect builds a ServiceHost for the service type and URL, adds one endpoint for the
 * contract plus HTTP GET metadata, and opens it. Disconnect closes the host, and Dispose calls
 * Disconnect. Failures in either are logged to Audit when one is set, and rethrown only if
 * ThrowExceptionOnCommunicationError is set. On the client side, WCFChannelCall tries each address
 * until one call succeeds, using opened channel factories cached in one static dictionary that all
 * instances and threads share, and it returns errors instead of throwing them.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using brimeLio.Utilities;
using brimeLio.Utilities.Extensions;

namespace brimeLio.Utilities.Protocol
{
    public class SelfHostWCF : System.ServiceProcess.ServiceBase, IProtocol
    {
        /// <summary>
        /// Keyed by Tools.GetHash of the contract type name and the URL; factories are stored
        /// already open and nothing in this class removes them.
        /// </summary>
        private static readonly ConcurrentDictionary<int,ChannelFactory> _channelFactories = new ConcurrentDictionary<int, ChannelFactory>();
        private string _urlAddress;
        private Type _serviceType;
        private Type _implementedContract;
        private ServiceHost _host;

        #region Properties

        public Audit Audit { get; set; }
        public DelegateBase.GenericArgumentDelegate<string> ReceivedText { get; set; }
        public DelegateBase.GenericArgumentDelegate<byte[]> ReceivedBytes { get; set; }
        public bool ThrowExceptionOnCommunicationError { get; set; }

        #endregion
        #region Constructor

        public SelfHostWCF(string urlAddress, Type serviceType, Type implementedContract)
        {
            _urlAddress = urlAddress;
            _serviceType = serviceType;
            _implementedContract = implementedContract;

            // Defaults to rethrowing; set it to false so that Connect and Disconnect only log
            // their failures.
            ThrowExceptionOnCommunicationError = true;
        }

        #endregion
        
        #region Public Method

        public static string UrlAddressBuilder(string hostName, int port, string hostUrl)
        {
            return String.Format("http://{0}:{1}/{2}", hostName, port, hostUrl);
        }

        public void Connect()
        {
            try
            {
                if (_host == null)
                {
                    // The host is built once and kept until Disconnect, or a failed attempt, clears
                    // it.
                    _host = new ServiceHost(_serviceType, new Uri(_urlAddress));
                }
                
                if (_host.State != CommunicationState.Opened)
                {
                    // Adds the endpoint and metadata behavior on every open attempt, so a host whose
                    // attempt fails is aborted below and the next attempt builds a new one.
                    _host.AddServiceEndpoint(_implementedContract, NewBasicHttpBinding(), "");

                    var serviceMetadataBehavior = new ServiceMetadataBehavior { HttpGetEnabled = true };
                    _host.Description.Behaviors.Add(serviceMetadataBehavior);

                    // Open blocks until the host is open or throws, and a throw lands in the catch
                    // below, which aborts the host.
                    _host.Open();

                    if (Audit != null)
                    {
                        Audit.ToLog("Address[{0}] service connected", _urlAddress);
                    }
                }
            }
            catch (Exception exception)
            {
                if (Audit != null)
                {
                    Audit.ToLog("Address[{0}] service connect exception[{1}]", 
                        _urlAddress, exception.ToString());
                }

                // Abort discards a host left in the Created or Faulted state without a graceful
                // close, and clearing the field makes the next Connect build a fresh host.
                if (_host != null && _host.State != CommunicationState.Opened)
                {
                    _host.Abort();
                    _host = null;
                }

                if (ThrowExceptionOnCommunicationError)
                {
                   // ExceptionDispatchInfo rethrows with the original stack trace, which a plain
                   // "throw exception" would reset.
                   ExceptionDispatchInfo.Capture(exception).Throw();
                }
            }
        }

        public void Disconnect()
        {
            try
            {
                if (_host != null &&
                    _host.State == CommunicationState.Opened)
                {
                    _host.Close();
                    if (Audit != null)
                    {
                        Audit.ToLog("Address[{0}] service disconnected", _urlAddress);
                    }
                }

                // The field is cleared even when the host never opened, so the next Connect starts
                // with a new host; if Close throws, the field keeps the old host.
                _host = null;
            }
            catch (Exception exception)
            {
                if (Audit != null)
                {
                    Audit.ToLog("Address[{0}] service disconnect exception[{1}]", 
                        _urlAddress, exception.ToString());
                }

                if (ThrowExceptionOnCommunicationError)
                {
                    ExceptionDispatchInfo.Capture(exception).Throw();
                }

            }
        }

        public void Flush()
        {
            //n.d.a.
        }

        protected override void Dispose(bool disposing)
        {
            // Closes the host before the service base releases its own resources.
            Disconnect();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both the hosted endpoint and the client factories use this binding, so both sides share
        /// its limits: sizes and reader quotas at Int32.MaxValue, one-hour send and receive
        /// timeouts, and a two-second open timeout.
        /// </summary>
        public static BasicHttpBinding NewBasicHttpBinding()
        {
            var result =
                new BasicHttpBinding()
                {
                    MaxBufferPoolSize = Int32.MaxValue,
                    MaxReceivedMessageSize = Int32.MaxValue,
                    SendTimeout = new TimeSpan(1, 0, 0),
                    ReceiveTimeout = new TimeSpan(1, 0, 0),
                    OpenTimeout = new TimeSpan(0, 0, 2),
                };

            result.ReaderQuotas.MaxDepth = Int32.MaxValue;
            result.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            result.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            result.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            result.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            return result;
        }

        /// <summary>
        /// Tries each address that SocketBase.ToLocalAddress yields and stops at the first call
        /// that returns no exception. Example: if the first address fails and the second succeeds,
        /// the result holds the second address and a null Exception. If every address fails, the
        /// result holds the last address and its exception. If the sequence is empty, no call is
        /// made and both fields stay null.
        /// </summary>
        public static RemoteCall WCFChannelCall<T>(RemoteCall call, Action<T> callbackChannel)
        {
            var result = new RemoteCall
            {
                RemotePort = call.RemotePort, 
                Url = call.Url
            };
            
            foreach (var localAddress in SocketBase.ToLocalAddress(call.RemoteAddress))
            {
                result.RemoteAddress = localAddress;
                result.Exception = WCFChannelCall(UrlAddressBuilder(result.RemoteAddress, result.RemotePort, result.Url), callbackChannel);
                if (result.Exception == null)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the exception from building the channel or from the callback, or null on
        /// success; it never throws these to the caller.
        /// </summary>
        public static Exception WCFChannelCall<T>(string urlAddress, Action<T> callbackChannel)
        {
            Exception exception = null;
            ChannelFactory<T> factory = null;
            var channel = default(T);
            // Under Mono the HTTP channel may finish the call through the calling thread's context (a
            // window's, whose thread this synchronous call blocks): the call runs without it.
            var context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                factory = TryGetChannelFactory<T>(urlAddress);
                
                channel = factory.CreateChannel();

                callbackChannel(channel);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                // If CreateChannel threw, channel is still default and the cast gives null, so no
                // close is attempted.
                var clientChannel = channel as IClientChannel;

                if (clientChannel != null)
                {
                    clientChannel.CloseWCFChannel();
                }

                // The factory itself is not closed; it stays cached and open for the next call to
                // the same contract and URL.
                factory = null;
                // Restoring in finally gives the caller back its context even when the callback
                // throws.
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }

            return exception;
        }

        #endregion
        #region Auxiliar Methods

        private static ChannelFactory<T> TryGetChannelFactory<T>(string urlAddress)
        {
            var hashKey = Tools.GetHash(typeof (T).Name, urlAddress);
            ChannelFactory result;
            if (!_channelFactories.TryGetValue(hashKey, out result))
            {
                var basicHttpBinding = NewBasicHttpBinding();
                var endpointAddress = new EndpointAddress(urlAddress);

                result = new ChannelFactory<T>(basicHttpBinding, endpointAddress);
                // Opened before it is shared: threads creating channels on a factory that is still
                // opening fail (under Mono, "not at created state but at Opening state").
                result.Open();
                // If two threads miss the cache at once, both create and open a factory; only one
                // is stored, and the other still serves its own call.
                _channelFactories.TryAdd(hashKey, result);
            }

            return result as ChannelFactory<T>;
        }

        #endregion
    }

    /// <summary>
    /// Carries the target of a multi-address call in, and the address last tried and its exception
    /// out.
    /// </summary>
    public class RemoteCall
    {
        public string RemoteAddress { get; set; }
        public int RemotePort { get; set; }
        public string Url { get; set; }
        public Exception Exception { get; set; }
    }
}
