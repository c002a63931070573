/*
 * Runs the command exchange over TCP. Connect opens a client socket to the configured address, and
 * CommandExec sends a frame and polls while the socket's ReceivedBytes callback collects the
 * reply. The callback and the poller share _dataReceived, _timeOutMiliseconds and
 * CommandExecStatus under _jobLocker. The callback ends a reply at a trailing ETX, and the poller
 * stops on Ok or Nak or when the budget runs out. Nak and timeout are retried against a counter,
 * and send failures reconnect before retrying.
 */
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Model.Request;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers.LowLevel
{
    public class RJ45Protocol : Protocol
    {
        /// <summary>
        /// Guards connect, disconnect, callback swaps and reply handling. A C# lock is reentrant,
        /// so the callback can call EnableEvents while it already holds the lock.
        /// </summary>
        private object _jobLocker = new object();
        //
        private SocketTCP _tcp;
        /// <summary>
        /// Reply bytes gathered across callbacks; recreated at the start of every send.
        /// </summary>
        private List<byte> _dataReceived;
        private bool _dataReceiveEnabled;
        /// <summary>
        /// Countdown in milliseconds for the current wait: seeded from TimeOutMilliseconds, lowered
        /// by the poller and raised by SYN handling.
        /// </summary>
        private int _timeOutMiliseconds;
        private const int _sleepBatch = 25;
        //
        private Model.Model.Communication _communicationConfig;
        //
        public override void Connect(Model.Model.Communication communicationConfig)
        {
            // Stored even when already connected, so the retry paths in CommandExec can reconnect
            // with it.
            _communicationConfig = communicationConfig;
            //
            lock (_jobLocker)
            {
                if (IsConnected)
                {
                    return;
                }
                //
                var RJ45Data = communicationConfig as Model.Model.RJ45Communication;
                // Expects an RJ45Communication. The socket runs in client mode and throws on
                // communication errors, so a failed send surfaces as an exception in CommandExec's
                // catch.
                _tcp = new SocketTCP(RJ45Data.Port)
                {
                    RemoteAddress = RJ45Data.IPAddress,
                    ConnectionMode = SocketTCPConnectionMode.Client,
                    ThrowExceptionOnCommunicationError = true
                };
                try
                {
                    _tcp.Connect();
                    // Connect returns only after this one-second pause, so every reconnect in
                    // CommandExec costs at least a second.
                    Thread.Sleep(1000);
                }
                catch (Exception ex)
                {
                    throw new brimeLio.Utilities.Exceptions.ManagedException(ex.Message);
                }
            }
        }
        public override bool IsConnected
        {
            get
            {
                // Counts as connected once the socket object exists and is bound locally; the
                // remote end is not checked.
                return
                    _tcp != null &&
                    _tcp.Socket.IsBound;
            }
        }
        public override void Disconnect()
        {
            lock (_jobLocker)
            {
                if (_tcp == null)
                {
                    return;
                }
                // Nulling _tcp makes IsConnected false, so the next Connect builds a new socket.
                _tcp.Dispose();
                _tcp = null;
            }
        }
        //
        private void OnTcpDataReceived(byte[] data)
        {
            // Strips leading SYN bytes, which report the device as busy, and adds 50 ms to the
            // wait for each one; NAK stops collection at once.
            lock (_jobLocker)
            {
                while (_dataReceiveEnabled)
                {
                    if (data.Length == 0)
                    {
                        break;
                    }
                    if (data[0] == NAK)
                    {
                        CommandExecStatus = CommandExecStatusType.Nak;
                        return;
                    }
                    else if (data[0] == SYN)
                    {
                        CommandExecStatus = CommandExecStatusType.Syn;
                        Interlocked.Add(ref _timeOutMiliseconds, 50);
                        data = Helper.OneByteHeadOff(data);
                    }
                    else
                    {
                        break;
                    }
                }
                //
                if (data.Length == 0)
                {
                    return;
                }
                // A reply may arrive in several chunks; each chunk is appended until the collected
                // bytes end with ETX.
                _dataReceived.AddRange(data);
                //
                if (_dataReceived.Last() == ETX)
                {
                    CommandExecStatus = CommandExecStatusType.Ok;
                    // Swapping the callback out here keeps later chunks from being appended after
                    // Ok is set.
                    EnableEvents(false);
                }
            }
        }
        private void EnableEvents(bool enabled)
        {
            lock (_jobLocker)
            {
                if (_tcp == null)
                {
                    return;
                }
                //
                _dataReceiveEnabled = enabled;
                if (enabled)
                {
                    _tcp.ReceivedBytes = OnTcpDataReceived;
                }
                else
                {
                    // Bytes arriving between commands go to this no-op callback and are dropped.
                    _tcp.ReceivedBytes = data => { };
                }
            }
        }
        public override byte[] CommandExec(byte[] data, short commandRetry = 3)
        {
            // Per-call state is reset before sending, and each recursive retry below resets it
            // again.
            _dataReceived = new List<byte>();
            _timeOutMiliseconds = this.TimeOutMilliseconds;
            CommandExecStatus = CommandExecStatusType.Default;
            //
            try
            {
                EnableEvents(true);
                //
                try
                {
                    _dataReceived.Clear();
                    _tcp.SendData(data, "");
                }
                catch
                {
                    // On a send failure the socket is rebuilt before the counter drops, even
                    // before the final rethrow. Starting from 3, this allows three sends, and the
                    // third failure rethrows.
                    if (_communicationConfig != null)
                    {
                        Disconnect();
                        Connect(_communicationConfig);
                        commandRetry--;
                        if (commandRetry == 0)
                        {
                            throw;
                        }
                        return CommandExec(data, commandRetry);
                    }
                    else
                    {
                        throw;
                    }
                }
                //
                do
                {
                    // Polls every 25 ms; the budget starts at TimeOutMilliseconds and grows by 50
                    // ms for each SYN, so 500 ms with two SYN bytes allows about 600 ms.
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
                    CommandExecStatus = CommandExecStatusType.TimeOut;
                }
            }
            finally
            {
                // Detaches the reply callback also when the send path throws or returns from a
                // retry inside the try.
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
                    // With the default of 3, a Nak or timeout goes from 3 to 2 and from 2 to 1
                    // with a resend each time. Going from 1 to 0 returns null, which the base
                    // class turns into a CROffline error.
                    commandRetry--;
                    if (commandRetry <= 0)
                    {
                        return null;
                    }
                    else
                    {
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
