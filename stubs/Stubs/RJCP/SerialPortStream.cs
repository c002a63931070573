// Stand-in for RJCP.IO.Ports (NuGet "SerialPortStream"), which no registry serves here: only the
// members RS232Protocol calls, handing the work on to System.IO.Ports.SerialPort.
using System;

namespace RJCP.IO.Ports
{
    public enum Parity
    {
        None
    }

    public enum Handshake
    {
        None,
        DtrRts
    }

    public class SerialDataReceivedEventArgs : EventArgs
    {
    }

    public class SerialPortStream : IDisposable
    {
        private readonly System.IO.Ports.SerialPort _port = new System.IO.Ports.SerialPort();

        public SerialPortStream()
        {
            _port.DataReceived += (sender, e) => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
        }

        public event EventHandler<SerialDataReceivedEventArgs> DataReceived;

        public string PortName { get { return _port.PortName; } set { _port.PortName = value; } }
        public int BaudRate { get { return _port.BaudRate; } set { _port.BaudRate = value; } }
        public int ReadTimeout { get { return _port.ReadTimeout; } set { _port.ReadTimeout = value; } }
        public int WriteTimeout { get { return _port.WriteTimeout; } set { _port.WriteTimeout = value; } }
        /// <summary>
        /// Parity always reads as None, and the setter ignores the value it is given and sets the
        /// port to no parity. RJCP.IO.Ports itself also supports odd, even, mark and space parity.
        /// </summary>
        public Parity Parity { get { return Parity.None; } set { _port.Parity = System.IO.Ports.Parity.None; } }

        /// <summary>
        /// SerialPort has no DTR/DSR flow control: DtrRts becomes RTS/CTS flow control with DTR raised.
        /// </summary>
        public Handshake Handshake
        {
            get { return _port.Handshake == System.IO.Ports.Handshake.None ? Handshake.None : Handshake.DtrRts; }
            set
            {
                _port.Handshake = value == Handshake.DtrRts ? System.IO.Ports.Handshake.RequestToSend : System.IO.Ports.Handshake.None;
                _port.DtrEnable = value == Handshake.DtrRts;
            }
        }

        public bool IsOpen { get { return _port.IsOpen; } }
        public int BytesToRead { get { return _port.BytesToRead; } }

        public void Open() { _port.Open(); }
        public void Close() { _port.Close(); }
        public void Dispose() { _port.Dispose(); }
        public int Read(byte[] buffer, int offset, int count) { return _port.Read(buffer, offset, count); }
        public void Write(byte[] buffer, int offset, int count) { _port.Write(buffer, offset, count); }
        public void DiscardInBuffer() { _port.DiscardInBuffer(); }
        public void DiscardOutBuffer() { _port.DiscardOutBuffer(); }
    }
}
