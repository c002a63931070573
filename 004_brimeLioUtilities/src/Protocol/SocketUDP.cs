/*
 * Runs the SocketBase transport over UDP. LocalListen binds a datagram socket on ListenPort, on
 * every interface or only on the one whose address text equals LocalPreferredAddress, and starts
 * receiving through the base callback. Each send opens a new datagram socket to RemoteAddress and
 * _remotePort and passes it to OnSendCallback as state.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using brimeLio.Utilities;

namespace brimeLio.Utilities.Protocol
{
	public class SocketUDP : SocketBase
	{
	    public SocketUDP()
	    {
	    }

        public SocketUDP(int listenPort)
            :
            base(listenPort)
        {
        }

		public SocketUDP(int listenPort, int buferSize)
			:
            base(listenPort, buferSize)
		{
		}

		internal override void LocalSendText(string message)
		{
			// Convert the string message to byte data.
			byte[] byteData = Tools.ConvertTextToByteArray(message);
			LocalSendData(byteData);
		}

		internal override void LocalSendData(byte[] data)
		{
			// Create a socket to transmit data to specifed remote computer.
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

			// Address of the host.
			IPAddress remoteAddress = IPAddress.Parse(RemoteAddress);
			var remoteEndPoint = new IPEndPoint(remoteAddress, _remotePort);

			// send it to the specified host and port.
			socket.BeginSendTo(data, 0, data.Length, SocketFlags.None, remoteEndPoint, OnSendCallback, socket);
		}

		internal override void LocalListen()
		{
			Socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            IPEndPoint localEndPoint;

			if (string.IsNullOrEmpty(LocalPreferredAddress))
            {
                localEndPoint = new IPEndPoint(IPAddress.Any, ListenPort);
            }
            else
            {
                var addressList = Dns.GetHostAddresses(Dns.GetHostName());
                // Matches on the address's string form; with no match, localAddress is null and
                // the IPEndPoint constructor throws ArgumentNullException.
                var localAddress = addressList.FirstOrDefault(p => p.ToString() == LocalPreferredAddress);
                
                localEndPoint = new IPEndPoint(localAddress, ListenPort);
            }

           
			Socket.Bind(localEndPoint);

            var remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
            EndPoint localSendEndPoint = remoteEndPoint;

            Socket.BeginReceiveFrom(byteIn, 0, byteIn.Length, SocketFlags.None, ref localSendEndPoint, OnReceiveClientCallback, Socket);
		}
    }
}
