/*
 * Wraps a SerialPort as a protocol channel. The constructor sets up the port, and Open attaches
 * the DataReceived handler. Incoming data goes either wholly to an external raw handler or is
 * read, converted to text, passed to the ReceivedText and ReceivedBytes callbacks and audited.
 * Send overloads open the port on demand, optionally discard buffers, then write and audit. Read
 * pulls bytes synchronously, and Connect, Disconnect and Flush map onto Open, Close and buffer
 * discards.
 */
using System;
using System.IO.Ports;
using System.Runtime.ExceptionServices;

namespace brimeLio.Utilities.Protocol
{
    public class RS232Base : IProtocol, IDisposable
    {
        #region Properties

        /// <summary>
        /// Set to null by Dispose. Open, Close and Flush check for that and return early.
        /// </summary>
        private SerialPort myPort;

        public SerialPort Port
        {
            get { return myPort; }
        }

        public DelegateBase.GenericArgumentDelegate<string> ReceivedText { get; set; }

        public DelegateBase.GenericArgumentDelegate<byte[]> ReceivedBytes { get; set; }

        /// <summary>
        /// When false, failures in Open and in the byte Send are swallowed. The string Send has no
        /// catch of its own.
        /// </summary>
        public bool ThrowExceptionOnCommunicationError { get; set; }

        public Audit Audit { get; set; }
        
        public delegate void ReadComBufferExternal(object sender, SerialDataReceivedEventArgs e);
        
        /// <summary>
        /// When set, it replaces the built-in receive handling entirely, and the port must then be
        /// read by this delegate.
        /// </summary>
        public ReadComBufferExternal RedComBufferDelegate;
        
        #endregion

        #region Construct Methods

        /// <summary>
        /// Leaves RTS, DTR, DiscardNull and handshake at their SerialPort defaults, with a 1000 ms
        /// read and write timeout and no external reader.
        /// </summary>
        public RS232Base(int comPort, int baudRate, int dataBits, StopBits stopBits, Parity parity)
            : this(comPort, baudRate, dataBits, stopBits, parity, null, null, null, null, 1000, null)
        {
        }

        public RS232Base(int comPort, int baudRate, int dataBits, StopBits stopBits, Parity parity, bool? rtsEnabled, bool? dtrEnabled, bool? discardNull, Handshake? handshake, int timeout, ReadComBufferExternal readDelegate)
        {
            // The port number becomes the name, so 3 gives "COM3". The one timeout value covers
            // both reads and writes.
            myPort = new SerialPort
                         {
                             PortName = string.Format("COM{0}", comPort),
                             BaudRate = baudRate,
                             DataBits = dataBits,
                             StopBits = stopBits,
                             Parity =  parity,
                             ReadTimeout = timeout,
                             WriteTimeout = timeout
                         };

            // Each null optional keeps the SerialPort default rather than forcing false.
            if (rtsEnabled.HasValue) 
                myPort.RtsEnable = rtsEnabled.Value;
            if (dtrEnabled.HasValue) 
                myPort.DtrEnable = dtrEnabled.Value;
            if (discardNull.HasValue)
                myPort.DiscardNull = discardNull.Value;
            if (handshake.HasValue)
                myPort.Handshake = handshake.Value;
            
            RedComBufferDelegate = readDelegate;
        }
        #endregion

        #region Internal Methods
        
        /// <summary>
        /// SerialPort raises this on a secondary thread, so the callbacks and Audit run off the
        /// caller's thread.
        /// </summary>
        private void myPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (RedComBufferDelegate != null)
            {
                RedComBufferDelegate.Invoke(sender, e);
                return;
            }

            // Reads only what is buffered at this moment, so one message may arrive split across
            // several events.
            int bufferLength = myPort.BytesToRead;
            byte[] buffer = new byte[bufferLength];
            myPort.Read(buffer, 0, bufferLength);

            string buf = Tools.ConvertByteArrayToText(buffer);

            // Both callbacks get the same chunk, one as converted text and one as the raw bytes.
            if (ReceivedText != null)
            {
                ReceivedText.Invoke(buf);
            }
            if (ReceivedBytes != null)
            {
                ReceivedBytes.Invoke(buffer);
            }

            // Blank or whitespace-only text is not logged.
            if(Audit != null && !string.IsNullOrWhiteSpace(buf))
                Audit.ToLog("COMIn: Data[{0}]", buf);
        }
        
        #endregion

        #region External Methods
        
        public void Open()
        {
            if (myPort == null)
                return;

            if (!myPort.IsOpen)
            {
                try
                {
                    myPort.Open();
                    // Subscribed only after a successful open, and only when the port was closed.
                    // This keeps repeated Open calls from attaching the handler twice.
                    myPort.DataReceived += myPort_DataReceived;
                }
                catch (Exception error)
                {
                    // Rethrows with the original stack trace kept.
                    if(ThrowExceptionOnCommunicationError)
                        ExceptionDispatchInfo.Capture(error).Throw();
                }
            }
        }

        public void Close()
        {
            if (myPort == null)
                return;

            if (myPort.IsOpen)
            {
                // Detached before closing so the next Open can attach it again without doubling
                // up.
                myPort.DataReceived -= myPort_DataReceived;
                myPort.Close();
            }
        }

        public void Send(string text)
        {
            Send(text, false, false);
        }
        
        public void Send(string text, bool discardOutBuffer, bool discardInBuffer)
        {
            // With exceptions suppressed, a failed open is silent here, and the following Write
            // then throws to the caller.
            Open();

            if (discardOutBuffer)
            {
                myPort.DiscardOutBuffer();
            }
            // Dropping unread input first keeps the reply to this write from mixing with earlier
            // received data.
            if (discardInBuffer)
            {
                myPort.DiscardInBuffer();
            }

            myPort.Write(text);

            if(Audit != null && !string.IsNullOrWhiteSpace(text))
                Audit.ToLog("COMOut: Data[{0}]", text);
        }

        public void Send(byte[] data)
        {
            Send(data, false, false);
        }
        
        public void Send(byte[] data, bool discardOutBuffer, bool discardInBuffer)
        {
            try
            {
                Open();

                if (discardOutBuffer)
                {
                    myPort.DiscardOutBuffer();
                }
                if (discardInBuffer)
                {
                    myPort.DiscardInBuffer();
                }

                myPort.Write(data, 0, data.Length);

                // The audit logs the converted text of the bytes.
                string buf = Tools.ConvertByteArrayToText(data);
                if (Audit != null && !string.IsNullOrWhiteSpace(buf))
                    Audit.ToLog("COMOut: Data[{0}]", buf);
            }
            catch (Exception error)
            {
                if(ThrowExceptionOnCommunicationError)
                    ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Returns null when the port is closed or the read fails, including a timeout. The buffer
        /// has length from plus the bytes read (at most lenght) and data starts at offset from.
        /// </summary>
        public byte[] Read(int from, int lenght)
        {
            if (!myPort.IsOpen) 
                return null;
            byte[] buffer = new byte[from + lenght];
            try
            {
                // Read returns the count actually read, and the buffer is trimmed to that. With
                // from=2 and lenght=8, a read of 5 bytes gives a 7-byte array whose first 2 bytes
                // are zero.
                Array.Resize(ref buffer, from + myPort.Read(buffer, from, lenght));
                return buffer;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region IProtocol Members

        public void Connect()
        {
            Open();
        }

        public void Disconnect()
        {
            Close();
        }

        /// <summary>
        /// Drops pending bytes in both directions without closing the port.
        /// </summary>
        public void Flush()
        {
            if (myPort == null)
                return;

            myPort.DiscardOutBuffer();
            myPort.DiscardInBuffer();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closes first so the event handler is detached, then releases the port. Later Open, Close
        /// and Flush calls return early.
        /// </summary>
        public void Dispose()
        {
            Close();
            if(myPort != null)
            {
                myPort.Dispose();
                myPort = null;
            }
        }

        #endregion
    }
}
