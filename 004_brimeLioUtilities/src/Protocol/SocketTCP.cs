/*
 * Runs the SocketBase transport over TCP, as a server that accepts connections or as a client that
 * connects out. In server mode LocalListen binds on all IPv4 interfaces and starts an asynchronous
 * accept loop. Each accepted connection becomes the base class's Socket, so sends and receives go
 * to the newest client only. In client mode it connects to RemoteAddress, or to loopback, on
 * ListenPort and starts receiving. Sends go through Socket with BeginSend and finish in the base
 * OnSendCallback.
 */
using System;
using System.Net;
using System.Net.Sockets;
using brimeLio.Utilities;

namespace brimeLio.Utilities.Protocol
{
    public class SocketTCP : SocketBase
    {
        /// <summary>
        /// Every constructor sets Server; change it before LocalListen runs, since it is read only
        /// there.
        /// </summary>
        public SocketTCPConnectionMode ConnectionMode { get; set; }

        public SocketTCP()
        {
            ConnectionMode = SocketTCPConnectionMode.Server;
        }

        public SocketTCP(int listenPort)
            :
            base(listenPort)
        {
            ConnectionMode = SocketTCPConnectionMode.Server;
        }

        public SocketTCP(int listenPort, int buferSize)
            :
            base(listenPort, buferSize)
        {
            ConnectionMode = SocketTCPConnectionMode.Server;
        }

        internal override void LocalListen()
        {
            // Open a TCP/IP Socket
            Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            IPEndPoint localEndPoint = null;

            switch (ConnectionMode)
            {
                case SocketTCPConnectionMode.Server:
                    localEndPoint = new IPEndPoint(IPAddress.Any, ListenPort);
                    Socket.Bind(localEndPoint);
                    // A backlog of Int32.MaxValue asks for the largest queue, and the operating
                    // system lowers it to its own limit.
                    Socket.Listen(Int32.MaxValue);
                    // The listener is also kept in _listenSocket, because Socket is replaced by
                    // each accepted connection.
                    _listenSocket = Socket;
                    Socket.BeginAccept(OnAcceptCallback, Socket);
                    break;

                case SocketTCPConnectionMode.Client:
                    // In client mode ListenPort is the remote port to connect to. IPAddress.Parse
                    // accepts only an IP literal and throws on any other text, so host names are
                    // not resolved here.
                    if (String.IsNullOrEmpty(RemoteAddress))
                    {
                        localEndPoint = new IPEndPoint(IPAddress.Loopback, ListenPort);
                    }
                    else
                    {
                        var remoteAddress = IPAddress.Parse(RemoteAddress);
                        localEndPoint = new IPEndPoint(remoteAddress, ListenPort);
                    }

                    // Connect is synchronous: it blocks until the connection is made or throws.
                    Socket.Connect(localEndPoint);

                    // BeginReceiveFrom needs a ref EndPoint to fill in, and Any:0 is the
                    // placeholder for it.
                    var remoteEndPointT = new IPEndPoint(IPAddress.Any, 0);
                    EndPoint localSendEndPointT = remoteEndPointT;
                    Socket.BeginReceiveFrom(byteIn, 0, byteIn.Length, SocketFlags.None, ref localSendEndPointT, OnReceiveClientCallback, Socket);
                    break;
            }
        }

        internal override void LocalSendText(string message)
        {
            // Convert the string message to byte data.
            byte[] byteData = Tools.ConvertTextToByteArray(message);
            LocalSendData(byteData);
        }

        internal override void LocalSendData(byte[] data)
        {
            // Before listening, or while an accept is being handled, Socket is null and the data
            // is dropped without an error.
            if (Socket == null)
            {
                return;
            }

            Socket.BeginSend(data, 0, data.Length, SocketFlags.None, OnSendCallback, Socket);
        }

        private void OnAcceptCallback(IAsyncResult ar)
        {
            // While the new connection is being set up, Socket is null, so LocalSendData drops
            // anything sent in the meantime.
            var previous = Socket;
            Socket = null;

            try
            {
                // Flush all previous message
                Flush();

                //Get the LestenSocket handle and accept the client connection.
                var socket = (Socket)ar.AsyncState;
                
                // Only the latest accepted connection is kept in Socket, so one more client
                // replaces the one before, which is closed.
                Socket = socket.EndAccept(ar);
                // On the first accept, previous is the listener that LocalListen stored in Socket,
                // which is the same object as socket, so it stays open. On later accepts, previous
                // is the last client, and it is closed.
                if (previous != null && previous != socket)
                    previous.Close();
                // Leaves Nagle's algorithm on, so small sends may be merged before they go out.
                Socket.NoDelay = false;
                // Server-side connections receive through OnReceiveServerCallback, while client
                // mode uses OnReceiveClientCallback.
                Socket.BeginReceive(byteIn, 0, byteIn.Length, SocketFlags.None, OnReceiveServerCallback, Socket);

                // Accept New COnnections for other Clients
                socket.BeginAccept(OnAcceptCallback, socket);
            }
            catch (ObjectDisposedException)
            {
                //nothing to do
            }
            catch (Exception exception)
            {
                if (Audit != null)
                {
                    Audit.ToLog("SocketTCP: OnAcceptCallbackException[{0}]", exception.Message);
                }

                // A connection that fails does not stop the server: it goes on accepting. A
                // listener that is closed or cannot accept ends it.
                try
                {
                    ((Socket)ar.AsyncState).BeginAccept(OnAcceptCallback, ar.AsyncState);
                }
                catch (Exception)
                {
                    //nothing to do
                }
            }
        }
    }
}
