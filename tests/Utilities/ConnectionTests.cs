/*
 * Exercises the utility library's connection helpers. Mail goes through a local SMTP debugging
 * server run by python3, and Connect and GenericDriver transactions run over hand-made
 * IDbConnection fakes. SocketTCP and SocketUDP are tested over loopback, and SelfHostWCF serves a
 * small echo contract. Each network test takes a free port from RunningService.FreePort and polls
 * with JobsTests.Until; fixed sleeps appear only where a test checks what follows a delay.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using brimeLio.Utilities.Connection;
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Tests.Common;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Utilities
{
    /// <summary>
    /// A minimal contract, so SelfHostWCF can be hosted and called without the service's own
    /// contract.
    /// </summary>
    [ServiceContract]
    public interface IEcho
    {
        [OperationContract]
        string Echo(string text);
    }

    public class EchoService : IEcho
    {
        /// <summary>
        /// The prefix lets the test tell the service's answer from the text it sent.
        /// </summary>
        public string Echo(string text) { return "ecou: " + text; }
    }

    public class ConnectionTests
    {
        [Fact]
        public void Mail_with_an_attachment_reaches_the_local_smtp_server()
        {
            var port = RunningService.FreePort();
            var output = new StringBuilder();
            // -u keeps Python's output unbuffered so lines reach OutputDataReceived as printed; -n
            // skips the setuid step, and DebuggingServer prints each message instead of delivering
            // it.
            using (var server = Process.Start(new ProcessStartInfo("python3", "-u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:" + port) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output arrives on another thread, so the builder is locked both here and where
                // it is read below.
                server.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                server.BeginOutputReadLine();
                try
                {
                    using (var mail = new brimeLio.Utilities.Mail.Mail { From = "casa@brimelio.test", FromName = "Casa 1", Subject = "Raport Z", Message = "Raportul zilei" })
                    {
                        mail.To.Add("contabil@brimelio.test");
                        mail.Credentials.Host = "127.0.0.1";
                        mail.Credentials.Port = port;
                        // Without a user Mail asks for the Windows default credentials, which Mono does not have.
                        mail.Credentials.User = "casa";
                        mail.Credentials.Password = "parola";
                        mail.Attach.Add(new brimeLio.Utilities.Mail.Attach("z.txt", Encoding.ASCII.GetBytes("TOTAL 123.45")));
                        // Starting the process does not mean it listens yet, so sending waits
                        // until a TCP connection to the port succeeds.
                        JobsTests.Until(() => { try { using (new TcpClient("127.0.0.1", port)) return true; } catch { return false; } });
                        mail.Send();
                        // Sent twice on the same Mail object; the checks below expect two messages
                        // and two copies of the attachment.
                        mail.Send();
                    }
                    Func<string> text = () => { lock (output) return output.ToString(); };
                    // Splitting on the part yields one more piece than there are matches, hence
                    // the minus one.
                    Func<string, int> count = part => text().Split(new[] { part }, StringSplitOptions.None).Length - 1;
                    JobsTests.Until(() => count("END MESSAGE") == 2);
                    Assert.Contains("Subject: Raport Z", text());
                    Assert.Contains("contabil@brimelio.test", text());
                    Assert.Contains("z.txt", text());
                    // The attachment travels base64 encoded, so its encoded content is counted,
                    // once per send.
                    Assert.Equal(2, count(Convert.ToBase64String(Encoding.ASCII.GetBytes("TOTAL 123.45"))));
                }
                finally
                {
                    // Killed in finally so a failing assert does not leave the server process
                    // holding the port.
                    server.Kill();
                }
            }
        }

        private class FailingConnection : IDbConnection
        {
            /// <summary>
            /// Handed out once by BeginTransaction and then cleared, so the next call throws
            /// NotSupportedException unless a new transaction is set.
            /// </summary>
            public IDbTransaction Transaction;
            public string ConnectionString { get; set; }
            public int ConnectionTimeout { get { return 5; } }
            public string Database { get { return ""; } }
            public ConnectionState State { get { return ConnectionState.Closed; } }
            public IDbTransaction BeginTransaction() { var transaction = Transaction; Transaction = null; return transaction ?? throw new NotSupportedException(); }
            public IDbTransaction BeginTransaction(IsolationLevel il) { throw new NotSupportedException(); }
            public void ChangeDatabase(string databaseName) { }
            public void Close() { }
            public IDbCommand CreateCommand() { throw new NotSupportedException(); }
            /// <summary>
            /// Every Open fails with this message, which the tests expect to reach them unchanged.
            /// </summary>
            public void Open() { throw new InvalidOperationException("serverul nu raspunde"); }
            public void Dispose() { }
        }

        // Opens after its timeout of 0 seconds; re-implements only these members of IDbConnection.
        private class SlowConnection : FailingConnection, IDbConnection
        {
            /// <summary>
            /// Zero seconds, so Connect's timeout passes before the 300 ms Open ends.
            /// </summary>
            public new int ConnectionTimeout { get { return 0; } }
            public new ConnectionState State { get; private set; }
            /// <summary>
            /// Returns only after 300 ms and then marks the connection open; Close puts the state
            /// back, which is what the test checks afterwards.
            /// </summary>
            public new void Open() { Thread.Sleep(300); State = ConnectionState.Open; }
            public new void Close() { State = ConnectionState.Closed; }
        }

        private class FakeTransaction : IDbTransaction
        {
            private bool disposed;
            public IDbConnection Connection { get { return null; } }
            public IsolationLevel IsolationLevel { get { return IsolationLevel.ReadCommitted; } }
            public void Commit() { }
            // As a SqlTransaction, a disposed one can no longer roll back.
            public void Rollback() { if (disposed) throw new InvalidOperationException("tranzactia s-a incheiat"); }
            /// <summary>
            /// Marks the transaction as ended, so a later Rollback throws.
            /// </summary>
            public void Dispose() { disposed = true; }
        }

        [Fact]
        public void Connect_rethrows_the_error_of_a_failed_open()
        {
            // The exception from Open reaches the caller as itself, with its type and message
            // kept.
            var error = Assert.Throws<InvalidOperationException>(() => new FailingConnection().Connect());
            Assert.Equal("serverul nu raspunde", error.Message);
        }

        [Fact]
        public void Connect_closes_a_connection_whose_open_ends_after_the_timeout()
        {
            var connection = new SlowConnection();
            Assert.Throws<ConnectorTimeOutException>(() => connection.Connect());
            // Leaves time for the late Open to end; the connection must then have been closed
            // again.
            Thread.Sleep(1000);
            Assert.Equal(ConnectionState.Closed, connection.State);
        }

        [Fact]
        public void BeginTransaction_with_the_server_down_rethrows_the_reconnect_error_and_drops_the_old_transaction()
        {
            // The fake holds one transaction: the first BeginTransaction gets it, the second
            // throws the driver's third type argument, and the test expects the Open error of the
            // reconnect that follows.
            using (var driver = new GenericDriver<FailingConnection, IDbTransaction, NotSupportedException> { ActiveConnection = new FailingConnection { Transaction = new FakeTransaction() } })
            {
                driver.BeginTransaction();
                var error = Assert.Throws<InvalidOperationException>(() => driver.BeginTransaction());
                Assert.Equal("serverul nu raspunde", error.Message);
                // Passes only if the driver does not roll back the first transaction after it has
                // been disposed.
                driver.RollbackTransaction();
            }
        }

        [Fact]
        public void SocketTCP_carries_messages_both_ways_and_stops_when_the_server_closes()
        {
            var port = RunningService.FreePort();
            string atServer = null, atClient = null;
            int clientReceives = 0;
            var server = new SocketTCP(port, 9000) { ReceivedText = text => atServer = text };
            var client = new SocketTCP(port) { RemoteAddress = "127.0.0.1", ConnectionMode = SocketTCPConnectionMode.Client, ThrowExceptionOnCommunicationError = true };
            // Incremented atomically because the callback runs off the test thread; the range
            // check below allows one call beyond the ACK.
            client.ReceivedBytes = data => { Interlocked.Increment(ref clientReceives); atClient = Encoding.Default.GetString(data); };
            try
            {
                server.Connect();
                client.Connect();
                client.Send("bon 1");
                JobsTests.Until(() => atServer != null);
                Assert.Equal("bon 1", atServer);
                atServer = null;
                // An 8500-character message must still reach ReceivedText as a single text of that
                // length.
                client.Send(new string('9', 8500));
                JobsTests.Until(() => atServer != null);
                Assert.Equal(8500, atServer.Length);
                server.SendData(Encoding.Default.GetBytes("ACK"), "");
                JobsTests.Until(() => atClient != null);
                Assert.Equal("ACK", atClient);
            }
            finally
            {
                server.Dispose();
            }
            // Gives the client time to see the server close before its receive count is checked.
            Thread.Sleep(300);
            Assert.InRange(clientReceives, 1, 2);
            client.Dispose();
            // With both ends disposed nothing listens on the port, so a new connection is refused.
            Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", port));
        }

        [Fact]
        public void SocketTCP_server_closes_the_first_client_when_a_second_one_connects()
        {
            var port = RunningService.FreePort();
            string atServer = null;
            using (var server = new SocketTCP(port) { ReceivedText = text => atServer = text })
            using (var first = new TcpClient())
            {
                server.Connect();
                first.Connect("127.0.0.1", port);
                using (var second = new TcpClient("127.0.0.1", port))
                {
                    first.GetStream().ReadTimeout = 3000;
                    // A read of 0 bytes means the server closed the first client's connection; the
                    // 3 s timeout stops the test from hanging if it never does.
                    Assert.Equal(0, first.GetStream().Read(new byte[1], 0, 1));
                    // The second client is the live one, so its text reaches ReceivedText.
                    second.GetStream().Write(Encoding.Default.GetBytes("bon 2"), 0, 5);
                    JobsTests.Until(() => atServer != null);
                    Assert.Equal("bon 2", atServer);
                }
            }
        }

        [Fact]
        public void SocketUDP_sends_a_datagram_to_the_listening_end()
        {
            var port = RunningService.FreePort();
            string received = null;
            using (var listener = new SocketUDP(port) { ReceivedText = text => received = text })
            using (var sender = new SocketUDP(0))
            {
                // Only the listener calls Connect; the sender sends without it.
                listener.Connect();
                sender.Send("127.0.0.1", port, "sertar deschis");
                JobsTests.Until(() => received != null);
                Assert.Equal("sertar deschis", received);
            }
        }

        [Fact]
        public void SelfHostWCF_serves_a_contract_that_WCFChannelCall_reaches()
        {
            var port = RunningService.FreePort();
            var url = SelfHostWCF.UrlAddressBuilder("127.0.0.1", port, "brimelio/Echo");
            using (var host = new SelfHostWCF(url, typeof(EchoService), typeof(IEcho)))
            {
                // A listener already on the port makes the first Connect fail, and the host must
                // still connect once the port is free again.
                var busy = new TcpListener(System.Net.IPAddress.Loopback, port);
                busy.Start();
                Assert.ThrowsAny<Exception>(() => host.Connect());
                busy.Stop();
                host.Connect();
                string answer = null;
                // The URL form returns null on success, and the answer is read from the variable
                // the callback sets.
                Assert.Null(SelfHostWCF.WCFChannelCall<IEcho>(url, channel => answer = channel.Echo("Z")));
                Assert.Equal("ecou: Z", answer);

                // The RemoteCall form builds the address from its parts and reports any failure
                // through the Exception of its result.
                var call = SelfHostWCF.WCFChannelCall<IEcho>(new RemoteCall { RemoteAddress = "127.0.0.1", RemotePort = port, Url = "brimelio/Echo" }, channel => answer = channel.Echo("X"));
                Assert.Null(call.Exception);
                Assert.Equal("ecou: X", answer);
                host.Disconnect();
            }
            // With the host disposed the call fails, and the URL form hands that failure back as a
            // non-null value instead of throwing it.
            Assert.NotNull(SelfHostWCF.WCFChannelCall<IEcho>(url, channel => channel.Echo("Y")));
        }
    }
}
