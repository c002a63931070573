/*
 * Shared base for socket transports. Subclasses supply listening and the actual sends, while this
 * class keeps the receive buffer, re-arms asynchronous receives, raises the received-data
 * callbacks and writes audit lines. Each receive callback ends the pending receive and passes
 * control to OnReceivedData. OnReceivedData copies the bytes up to the last nonzero one and clears
 * the buffer. It then starts the next receive through the release action, and only after that
 * raises ReceivedBytes and ReceivedText. Connect disconnects first, and Disconnect disposes the
 * sockets, which stops the receive loops.
 */
using brimeLio.Utilities.Formaters;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;

namespace brimeLio.Utilities.Protocol
{
    public enum StatusCommunication
    {
        Online,
        Offline,
        Connecting
    }

    public abstract class SocketBase : IProtocol, IDisposable
    {
        /// <summary>
        /// Separator between addresses, both in the lists LocalAddress builds and in the text
        /// ToLocalAddress splits.
        /// </summary>
        const string addressDelimitator = ";";
        internal abstract void LocalListen();
        internal abstract void LocalSendText(string text);
        internal abstract void LocalSendData(byte[] data);

        /// <summary>
        /// ReceivedBytes Data
        /// </summary>
        protected internal byte[] byteIn;
        protected internal int _remotePort;
        // A TCP server's listening socket, once Socket holds the accepted connection.
        protected internal Socket _listenSocket;
        /// <summary>
        /// Set only in constructors; the parameterless constructor leaves it at 0.
        /// </summary>
        public readonly int ListenPort;

        public string LocalPreferredAddress { get; set; }
        public Socket Socket { get; internal set; }
        public string RemoteAddress { get; set; }
        /// <summary>
        /// When false, send failures are only audited and then swallowed.
        /// </summary>
        public bool ThrowExceptionOnCommunicationError { get; set; }
        public int BufferSize { get; private set; }

        public static string LocalSingleAddress()
        {
            string result = "";
            var address = ToLocalAddress(LocalAddress(SocketBase.addressDelimitator));

            if (address != null)
                result = address.FirstOrDefault();

            if (string.IsNullOrWhiteSpace(result))
                result = "127.0.0.1";

            return result;
        }

        public static string LocalAddress(string delimitator = ";")
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                return "";

            IPAddress[] ips = Dns.GetHostAddresses(Dns.GetHostName());

            return Text.JoinString(delimitator, ips.Where(P => !IPAddress.IsLoopback(P) && P.AddressFamily == AddressFamily.InterNetwork).Select(P => P.ToString()).ToArray());
        }

        public static string[] ToLocalAddress(string text)
        {
            // Empty entries are dropped, so "a;;b;" gives two addresses and "" gives none. A null
            // text throws.
            return text.Split(new string[] { addressDelimitator }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Flush allocates the receive buffer of BufferSize bytes.
        /// </summary>
        public SocketBase()
        {
            // Default receive buffer size. Flush depends on this value being set before it runs.
            BufferSize = 2048;
            Flush();
        }

        public SocketBase(int listenPort) : this()
        {
            ListenPort = listenPort;
        }

        public SocketBase(int listenPort, int buferSize) : this()
        {
            // this() has already allocated a 2048-byte buffer, and the Flush below replaces it
            // with one of the requested size.
            BufferSize = buferSize;
            ListenPort = listenPort;
            Flush();
        }

        /// <summary>
        /// Recive - Client
        /// </summary>
        /// <param name="ar"></param>
        internal void OnReceiveClientCallback(IAsyncResult ar)
        {
            // Placeholder endpoint that EndReceiveFrom overwrites with the actual sender, which
            // the audit line then reports.
            IPEndPoint originalEndPoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint epSender = originalEndPoint;

            // Stays null until a receive has ended normally. If a later step throws after
            // OnReceivedData has re-armed the receive, the catch block can see that and avoid
            // arming it a second time.
            Action releaseCallback = null;

            try
            {
                Socket socket = ar.AsyncState as System.Net.Sockets.Socket;
                if (socket == null)
                    return;

                // Zero bytes on a TCP connection means the remote side closed it, as in the server
                // callback: returning without re-arming ends the loop.
                if (socket.EndReceiveFrom(ar, ref epSender) == 0 && socket.SocketType == SocketType.Stream)
                    return;

                // The next receive is wrapped in an action instead of started here. OnReceivedData
                // can then start it only after byteIn has been copied and cleared, so new data
                // cannot overwrite bytes not yet read.
                releaseCallback += () =>
                {
                    socket.BeginReceiveFrom(this.byteIn, 0, this.byteIn.Length, SocketFlags.None, ref epSender, this.OnReceiveClientCallback, socket);
                };

                string messageIn = OnReceivedData(releaseCallback);

                if (Audit != null && !string.IsNullOrWhiteSpace(messageIn))
                    Audit.ToLog("SocketIn: Sender[{0}] Data[{1}]", epSender.ToString(), messageIn);
            }
            catch (ObjectDisposedException)
            {
                //exception is raised when socket.EndReceiveFrom(ar, ref epSender); is called
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);

                // A datagram socket outlives an error ending one receive (a reset, a datagram longer
                // than the buffer), so the receive is armed again on a cleared buffer; a closed
                // socket ends it.
                Socket socket = ar.AsyncState as Socket;
                if (releaseCallback == null && socket != null && socket.SocketType == SocketType.Dgram)
                {
                    try
                    {
                        Flush();
                        socket.BeginReceiveFrom(this.byteIn, 0, this.byteIn.Length, SocketFlags.None, ref epSender, this.OnReceiveClientCallback, socket);
                    }
                    catch (Exception)
                    {
                        //nothing to do
                    }
                }
            }
        }

        /// <summary>
        /// Receive - Server
        /// </summary>
        /// <param name="ar"></param>
        internal void OnReceiveServerCallback(IAsyncResult ar)
        {
            Action releaseCallback = null;

            try
            {
                Socket socket = ar.AsyncState as Socket;
                if (socket == null)
                    return;

                // Zero bytes means the client closed the connection. Returning without re-arming
                // ends this connection's receive loop.
                if (socket.EndReceive(ar) == 0)
                    return;

                releaseCallback += () =>
                {
                    socket.BeginReceive(this.byteIn, 0, this.byteIn.Length, SocketFlags.None, this.OnReceiveServerCallback, socket);
                };

                string messageIn = OnReceivedData(releaseCallback);

                if (Audit != null && !string.IsNullOrWhiteSpace(messageIn))
                    Audit.ToLog("SocketIn: Data[{0}]", messageIn);
            }
            catch (Exception ex)
            {
                // Any error is only audited, including the ObjectDisposedException after
                // Disconnect, and no new receive is started.
                if (Audit != null)
                    this.Audit.ToLog("SocketTCP: OnAcceptCallbackException[{0}]", ex.Message);
            }
        }

        public void Send(string remoteAddress, int remotePort, string message)
        {
            try
            {
                // LocalSendText takes only the text, so the destination reaches it through
                // _remotePort and RemoteAddress.
                this._remotePort = remotePort;

                // remoteAddress may list several addresses separated by ";", and each one gets the
                // same message. The catch is outside the loop, so a failure on one address skips
                // the rest.
                foreach (var item in ToLocalAddress(remoteAddress))
                {
                    this.RemoteAddress = item;
                    LocalSendText(message);

                    if (Audit != null)
                        Audit.ToLog("SocketOut: remoteAddress[{0}] remotePort[{1}] data[{2}]", RemoteAddress, remotePort, message);
                }
            }
            catch (Exception e)
            {
                if (Audit != null)
                    Audit.ToLog("SocketOut: remoteAddress[{0}] remotePort[{1}] data[{2}] exception[{3}]", RemoteAddress, remotePort, message, e.Message);
                if (ThrowExceptionOnCommunicationError)
                    ExceptionDispatchInfo.Capture(e).Throw();
            }
        }

        public void Send(string message)
        {
            try
            {
                LocalSendText(message);

                if (Audit != null)
                    Audit.ToLog("SocketOut: Data[{0}]", message);
            }
            catch (Exception e)
            {
                if (Audit != null)
                    Audit.ToLog("SocketOut: Data[{0}] Exception[{1}]", message, e.Message);
                if (ThrowExceptionOnCommunicationError)
                    ExceptionDispatchInfo.Capture(e).Throw();
            }
        }

        /// <summary>
        /// auditText stands in for the raw bytes in the log. When it is empty, neither the send nor
        /// a failure is audited.
        /// </summary>
        public void SendData(byte[] data, string auditText)
        {
            try
            {
                LocalSendData(data);

                if (Audit != null && !string.IsNullOrEmpty(auditText))
                    Audit.ToLog("SocketOut: Data[{0}]", auditText);
            }
            catch (Exception e)
            {
                if (Audit != null && !string.IsNullOrEmpty(auditText))
                    Audit.ToLog("SocketOut: Data[{0}] Exception[{1}]", auditText, e.Message);
                if (ThrowExceptionOnCommunicationError)
                    ExceptionDispatchInfo.Capture(e).Throw();
            }
        }

        protected internal void OnSendCallback(IAsyncResult ar)
        {
            try
            {
                Socket connection = ar.AsyncState as Socket;
                if (connection != null)
                {
                    connection.EndSend(ar);

                    // A sending socket other than the current Socket is closed once its send
                    // completes. The current Socket stays open.
                    if (Socket == null || (Socket != null && !connection.Equals(Socket)))
                    {
                        connection.Close();
                        connection = null;
                    }
                }
            }
            catch (Exception e)
            {
                if (Audit != null)
                    Audit.ToLog("SocketOutAsync: Exception[{0}]", e.Message);
            }
        }

        protected internal string OnReceivedData(Action releaseCallback)
        {
            // Trailing zero bytes count as unused buffer, since Flush zeroes it before each
            // receive. A 2048-byte buffer holding "OK" followed by zeros copies to 2 bytes. Data
            // that really ends in zero bytes loses them the same way, and an all-zero buffer gives
            // an empty array.
            int index = byteIn.Length - 1;
            for (; index >= 0 && byteIn[index] == 0; index--) { }

            byte[] arrayByte = new byte[index + 1];
            Array.Copy(byteIn, arrayByte, index + 1);

            // Clearing the buffer before releaseCallback runs means the next receive writes into a
            // zeroed buffer.
            Flush();

            string text = Tools.ConvertByteArrayToText(arrayByte);

            // The next receive is started before the handlers run on the copy, so handlers don't
            // delay it.
            if (releaseCallback != null)
                releaseCallback();

            // ReceivedBytes is raised even for an empty array, while ReceivedText fires only for
            // non-blank text.
            if (ReceivedBytes != null)
                ReceivedBytes(arrayByte);

            if (ReceivedText != null && !string.IsNullOrWhiteSpace(text))
                ReceivedText(text);

            arrayByte = null;
            return text;
        }

        ~SocketBase()
        {
            Dispose();
        }

        #region IProtocol implements

        public DelegateBase.GenericArgumentDelegate<Exception> ExceptionCallback { get; set; }
        public DelegateBase.GenericArgumentDelegate<string> ReceivedText { get; set; }
        public DelegateBase.GenericArgumentDelegate<byte[]> ReceivedBytes { get; set; }
        public Audit Audit { get; set; }

        public void Connect()
        {
            // Disconnecting first makes a repeated Connect release the previous sockets before
            // LocalListen opens new ones.
            Disconnect();

            try
            {
                LocalListen();

                if (Audit != null)
                    this.Audit.ToLog("Socket: Listen[{0}]", ListenPort);
            }
            catch (Exception ex)
            {
                if (Audit != null)
                    this.Audit.ToLog("Socket: Listen[{0}] Exception[{1}]", ListenPort, ex.Message);

                // Listen failures are always rethrown, whatever ThrowExceptionOnCommunicationError
                // says.
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }

        /// <summary>
        /// Disposing the socket makes pending receive callbacks end with ObjectDisposedException.
        /// A TCP server's listening socket is disposed too.
        /// </summary>
        public void Disconnect()
        {
            Flush();

            if (Socket != null)
            {
                Socket.Dispose();
                Socket = null;
            }

            if (_listenSocket != null)
            {
                _listenSocket.Dispose();
                _listenSocket = null;
            }
        }

        /// <summary>
        /// Later calls clear the existing array in place, so a receive already started on it keeps
        /// a valid buffer; only a changed BufferSize allocates a new one.
        /// </summary>
        public void Flush()
        {
            if (byteIn == null || byteIn.Length != BufferSize)
                byteIn = new byte[BufferSize];
            else
                Array.Clear(byteIn, 0, byteIn.Length);
        }

        public void Dispose()
        {
            Disconnect();
            // Connect after Dispose still works: Disconnect's Flush allocates a new buffer when
            // byteIn is null.
            byteIn = null;
            ExceptionCallback = null;
            // Stops the finalizer from running the same teardown again.
            GC.SuppressFinalize(this);
        }
        #endregion implements
    }
}
