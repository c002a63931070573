/*
 * Runs the command exchange over a serial port through RJCP's SerialPortStream. Connect opens the
 * COM port, and CommandExec clears the port buffers, writes a frame and polls while the
 * DataReceived handler collects the reply. The handler and the poller share _dataReceived,
 * _timeOutMiliseconds and CommandExecStatus under _jobLocker. A trailing ETX marks the reply
 * complete, a NAK ends it at once, and SYN extends the wait. A failed open falls back once to
 * DTR/RTS handshake, and failed writes or timeouts reopen the port before retrying.
 */
using brimeLio.Utilities;
using brimelio.FiscalPOS.Model.Request;
using RJCP.IO.Ports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers.LowLevel
{
    public class RS232Protocol : Protocol
    {
        private object _jobLocker = new object();
        //
        private static bool? _withHandshake;
        //
        private SerialPortStream _port;
        /// <summary>
        /// Kept from the last Connect call so that write failures and timeouts can reopen the port.
        /// </summary>
        private Model.Model.Communication _communicationConfig;
        //
        private bool _dataReceiveEnabled;
        private List<byte> _dataReceived;
        /// <summary>
        /// Wait budget in milliseconds, lowered by 25 per poll and raised by 50 per SYN byte.
        /// </summary>
        private int _timeOutMiliseconds;
        private const int _sleepBatch = 25;
        //
        public override void Connect(Model.Model.Communication communicationConfig)
        {
            _communicationConfig = communicationConfig;
            //
            lock (_jobLocker)
            {
                if (IsConnected)
                {
                    return;
                }
                //
                var RS232Data = communicationConfig as Model.Model.RS232Communication;
                // Expects an RS232Communication. The configured number is prefixed with COM, so
                // Port 4 opens "COM4".
                _port = new SerialPortStream
                {
                    PortName = $"COM{RS232Data.Port}",
                    BaudRate = RS232Data.BaudRate,
                    ReadTimeout = 60,
                    WriteTimeout = 500,
                    Parity = RJCP.IO.Ports.Parity.None,
                    Handshake = RJCP.IO.Ports.Handshake.None
                };
                // _withHandshake is static. It stays null until an open fails three times, then
                // stays true for this connect and every later connect of any instance, and it is
                // never reset.
                if (_withHandshake == true)
                {
                    _port.Handshake = RJCP.IO.Ports.Handshake.DtrRts;
                }
                try
                {
                    // Up to three opens with 100 ms pauses between them; the third failure
                    // rethrows to the outer catch.
                    int attemptsLeft = 3;
                    while (true)
                    {
                        try
                        {
                            _port.Open();
                            break;
                        }
                        catch
                        {
                            Thread.Sleep(100);
                            attemptsLeft--;
                            if (attemptsLeft <= 0)
                            {
                                throw;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The unopened port is released. The first full failure switches on handshake
                    // and tries once more; later failures are wrapped and thrown.
                    _port.Dispose();
                    _port = null;
                    if (!_withHandshake.HasValue)
                    {
                        _withHandshake = true;
                        // The retry runs while the lock is still held, which reentrant locking
                        // allows. Because _withHandshake is now set, a second full failure throws
                        // instead of recursing again.
                        Connect(communicationConfig);
                    }
                    else
                    {
                        throw new brimeLio.Utilities.Exceptions.ManagedException(ex.Message);
                    }
                }
            }
        }
        public override bool IsConnected
        {
            get
            {
                // Requires the port object to exist and to be open, not merely created.
                return
                    _port != null &&
                    _port.IsOpen;
            }
        }
        public override void Disconnect()
        {
            lock (_jobLocker)
            {
                if (_port == null)
                {
                    return;
                }
                // Closes the port only when it is open, then always disposes it and drops the
                // reference, so IsConnected turns false.
                if (_port.IsOpen)
                {
                    _port.Close();
                }
                _port.Dispose();
                _port = null;
            }
        }
        //
        private void EnableEvents(bool enabled)
        {
            lock (_jobLocker)
            {
                if (_port == null)
                {
                    return;
                }
                //
                _dataReceiveEnabled = enabled;
                if (enabled)
                {
                    // Subscribing with += means each enable must be matched by a disable, which
                    // CommandExec's finally provides.
                    _port.DataReceived += _port_DataReceived;
                }
                else
                {
                    _port.DataReceived -= _port_DataReceived;
                }
            }
        }
        private void _port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var port = sender as SerialPortStream;
            // Reads every byte buffered at the moment of the event, before taking the lock.
            int bytesCount = port.BytesToRead;
            byte[] bytesReceived = new byte[bytesCount];
            //
            port.Read(bytesReceived, 0, bytesCount);
            //
            lock (_jobLocker)
            {
                // Strips leading SYN bytes as busy signals and extends the wait by 50 ms for each;
                // a NAK ends the call at once.
                while (_dataReceiveEnabled)
                {
                    if (bytesReceived.Length == 0)
                    {
                        break;
                    }
                    if (bytesReceived[0] == NAK)
                    {
                        CommandExecStatus = CommandExecStatusType.Nak;
                        return;
                    }
                    else if (bytesReceived[0] == SYN)
                    {
                        CommandExecStatus = CommandExecStatusType.Syn;
                        Interlocked.Add(ref _timeOutMiliseconds, 50);
                        bytesReceived = Helper.OneByteHeadOff(bytesReceived);
                    }
                    else
                    {
                        break;
                    }
                }
                //
                if (bytesReceived.Length == 0)
                {
                    return;
                }
                // Partial chunks accumulate, and the reply counts as complete only when the
                // collected bytes end with ETX.
                _dataReceived.AddRange(bytesReceived);
                //
                if (_dataReceived.Last() == ETX)
                {
                    CommandExecStatus = CommandExecStatusType.Ok;
                    // Unsubscribing here keeps bytes that arrive after ETX out of this reply.
                    EnableEvents(false);
                }
            }
        }
        public override byte[] CommandExec(byte[] data, short commandRetry = 3)
        {
            _dataReceived = new List<byte>();
            _timeOutMiliseconds = this.TimeOutMilliseconds;
            CommandExecStatus = CommandExecStatusType.Default;
            //
            try
            {
                // Stale bytes from an earlier exchange are discarded so they cannot join or end
                // this reply.
                _port.DiscardInBuffer();
                _port.DiscardOutBuffer();
                EnableEvents(true);
                //
                try
                {
                    _dataReceived.Clear();
                    _port.Write(data, 0, data.Length);
                }
                catch
                {
                    // Here the counter drops before reconnecting. Starting from 3, two failed
                    // writes reopen the port and the third rethrows; without a stored config the
                    // first failure rethrows.
                    commandRetry--;
                    if (commandRetry == 0 || _communicationConfig == null)
                    {
                        throw;
                    }
                    else
                    {
                        Disconnect();
                        Connect(_communicationConfig);
                        return CommandExec(data, commandRetry);
                    }
                }
                //
                do
                {
                    Thread.Sleep(_sleepBatch);
                    Interlocked.Add(ref _timeOutMiliseconds, -_sleepBatch);
                    if (CommandExecStatus == CommandExecStatusType.Ok || CommandExecStatus == CommandExecStatusType.Nak)
                    {
                        break;
                    }
                } while (_timeOutMiliseconds > 0);
                //
                if (CommandExecStatus != CommandExecStatusType.Ok && CommandExecStatus != CommandExecStatusType.Nak)
                {
                    // A status left at Syn or Default means the budget ran out, so both become
                    // TimeOut.
                    CommandExecStatus = CommandExecStatusType.TimeOut;
                }
            }
            finally
            {
                // Runs even when a retry returns from inside the try.
                EnableEvents(false);
            }
            //
            switch (CommandExecStatus)
            {
                case CommandExecStatusType.Ok:
                    return _dataReceived.ToArray();
                //
                case CommandExecStatusType.Nak:
                case CommandExecStatusType.TimeOut:
                    // From the default of 3, a Nak or timeout resends at 2 and at 1 and returns
                    // null at 0; the base class then throws CROffline.
                    commandRetry--;
                    if (commandRetry <= 0)
                    {
                        return null;
                    }
                    else
                    {
                        // Only a timeout reopens the port before resending; a Nak resends on the
                        // port that is already open.
                        if (CommandExecStatus == CommandExecStatusType.TimeOut && _communicationConfig != null)
                        {
                            Disconnect();
                            Connect(_communicationConfig);
                        }
                        return CommandExec(data, commandRetry);
                    }
                //
                case CommandExecStatusType.Syn:
                // Resends without lowering the counter.
                default:
                    return CommandExec(data, commandRetry);
            }
        }
    }
}
