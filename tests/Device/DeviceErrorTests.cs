/*
 * Tests the service's error handling against the in-process Printer, with each fault injected
 * through that Printer. The faults are a shifted device clock, changed VAT rates, dropped replies,
 * an unknown serial number and a refused cash-out. Each test sends commands through the shared
 * ServiceWithPrinter and inspects the raw ResponseBase for errors, warnings and JsonValue. Because
 * xUnit shares one ServiceWithPrinter across the class, injected faults persist into later tests
 * unless a test undoes them. Tests therefore reset the clock, rewrite the rates or compare against
 * values read at their start.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Driver.License.Data;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Tests.Common;
using DatecsPrinter;
using Newtonsoft.Json;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Device
{
    /// <summary>
    /// The error paths the jobs rest on, against the running service and the printer stand-in: the
    /// clock and VAT conflicts, lost replies, the licence check and the notification of peers.
    /// </summary>
    public class DeviceErrorTests : IClassFixture<ServiceWithPrinter>
    {
        /// <summary>
        /// One instance is shared by every test in this class, so Printer counters such as CashIn
        /// and Slip carry over from earlier tests.
        /// </summary>
        private readonly ServiceWithPrinter _service;
        private readonly Printer _printer;

        public DeviceErrorTests(ServiceWithPrinter service)
        {
            _service = service;
            _printer = service.Printer;
        }

        /// <summary>
        /// Returns the untyped ResponseBase, so a refused command can be asserted on through its
        /// Errors instead of only its parsed result.
        /// </summary>
        private ResponseBase Config(SystemConfigArgumentType type)
        {
            return _service.CommandExec(DriverCommandType.SystemConfig, new SystemConfigArgument { ArgumentType = type });
        }

        private ResponseBase CashIn(decimal amount)
        {
            return _service.CommandExec(DriverCommandType.CashInCashOut, new CashInCashOutArgument { Amount = amount });
        }

        [Fact]
        public void DeviceClockFarFromThisMachineIsADateConflictUntilTheClockIsSet()
        {
            // Two hours is 7200 seconds, so the asserted range of 7195 to 7205 allows five seconds
            // of drift either way.
            _printer.ClockOffset = TimeSpan.FromHours(2);

            ResponseBase info = Config(SystemConfigArgumentType.GetSysInfo);
            // While the clock conflict stands, the cash-in is refused with a single
            // CRDateTimeFault error rather than reaching the device.
            ResponseBase refused = CashIn(1m);
            // Setting the device clock to now clears the conflict; the later range check on
            // ClockOffset of ±5 s proves the reset reached the Printer.
            Assert.False(Config(SystemConfigArgumentType.SetCRDateTimeNow).HaveErros());
            ResponseBase accepted = CashIn(1m);

            Assert.Contains(info.Warnings, w => w.Code == ResponseCodeType.CRDateTimeFault);
            Assert.InRange(JsonConvert.DeserializeObject<SystemConfigResponse>(info.JsonValue).CRDateTimeSecondsAheadSystem.Value, 7195, 7205);
            Assert.Equal(ResponseCodeType.CRDateTimeFault, Assert.Single(refused.Errors).Code);
            Assert.InRange(_printer.ClockOffset.TotalSeconds, -5, 5);
            Assert.False(accepted.HaveErros());
        }

        [Fact]
        public void ServiceStartedWithTheDeviceClockFarAnswersTheSysInfoWithTheDateConflictAsAWarning()
        {
            // As after a summer-time change while the till was off.
            Core.Instance.Stop();
            _printer.ClockOffset = TimeSpan.FromHours(2);
            Core.Instance.Start();

            ResponseBase info = Config(SystemConfigArgumentType.GetSysInfo);
            // Puts the clock back, so later tests sharing the Printer do not hit the conflict.
            Assert.False(Config(SystemConfigArgumentType.SetCRDateTimeNow).HaveErros());

            // Unlike the refused cash-in in the test above, the system-info query carries the
            // conflict only as a warning, with no errors.
            Assert.Empty(info.Errors);
            Assert.Contains(info.Warnings, w => w.Code == ResponseCodeType.CRDateTimeFault);
            var sysInfo = JsonConvert.DeserializeObject<SystemConfigResponse>(info.JsonValue);
            Assert.InRange(sysInfo.CRDateTimeSecondsAheadSystem.Value, 7195, 7205);
            Assert.Equal("FP-700MX", sysInfo.ModelName);
        }

        [Fact]
        public void VATRatesDifferingFromTheConfigAreAVATConflictUntilTheConfigRatesAreWritten()
        {
            // Index 1 holds 9% in the configured rates 19, 9, 5, 0, 0, so 11 makes the device
            // disagree with the config.
            _printer.VatRates[1] = 11m;

            ResponseBase info = Config(SystemConfigArgumentType.GetSysInfo);
            ResponseBase refused = CashIn(1m);
            // A Z report closes the business day before the config rates are written, which is the
            // order this test keeps.
            _service.Run<CurrentBusinessDayReportResponse>(DriverCommandType.CurrentBusinessDayReport, new CurrentBusinessDayReportArgument { ReportType = CurrentBusinessDayReportType.Z });
            ResponseBase written = Config(SystemConfigArgumentType.SetCRVATRates);
            ResponseBase accepted = CashIn(1m);

            Assert.Contains(info.Warnings, w => w.Code == ResponseCodeType.CRVATFault);
            Assert.Equal(ResponseCodeType.CRVATFault, Assert.Single(refused.Errors).Code);
            Assert.False(written.HaveErros());
            Assert.Equal(new[] { 19m, 9m, 5m, 0m, 0m }, _printer.VatRates.Take(5));
            // The remaining VAT-change count in the reply must match the Printer's own counter
            // after the write.
            Assert.Equal(_printer.VatChangesLeft, JsonConvert.DeserializeObject<SystemConfigResponse>(written.JsonValue).RemainingVATChanges);
            Assert.False(accepted.HaveErros());
        }

        [Fact]
        public void LostReplyIsRetransmittedAndAnsweredWithoutRunningTwiceThreeLostRepliesAreOffline()
        {
            // The baseline is read first, because cash-in totals left by earlier tests remain on
            // the shared Printer.
            decimal cashIn = _printer.CashIn;

            // With one reply dropped, the service retransmits and gets an answer; the total rising
            // by exactly 10 shows the cash-in ran once.
            _printer.DropReplies = 1;
            ResponseBase retransmitted = CashIn(10m);
            // Three dropped replies make the 5 unanswered, and the service reports CROffline.
            _printer.DropReplies = 3;
            ResponseBase unanswered = CashIn(5m);
            ResponseBase next = CashIn(1m);

            Assert.False(retransmitted.HaveErros());
            Assert.Equal(cashIn + 10m, JsonConvert.DeserializeObject<CashInCashOutResponse>(retransmitted.JsonValue).CashIn);
            Assert.Equal(ResponseCodeType.CROffline, Assert.Single(unanswered.Errors).Code);
            // The expected total is 10 + 5 + 1 = 16, so the unanswered cash-in of 5 was still
            // applied by the device.
            Assert.Equal(cashIn + 16m, JsonConvert.DeserializeObject<CashInCashOutResponse>(next.JsonValue).CashIn);
        }

        /// <summary>
        /// A device the licence service does not know gets its first receipt, printed by the
        /// stand-in; its registration is refused, and its next receipts are refused before the device.
        /// </summary>
        [Fact]
        public void SecondBulkReceiptIsRefusedAfterTheRefusedRegistration()
        {
            // A fresh six-hex-digit suffix gives a serial number the licence service has not seen
            // before.
            _printer.SerialNumber = "DT" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Cleared so the next receipt starts with no active device number in the fiscal
            // module.
            Core.Instance.FiscalModule.ActiveFiscalDeviceNumber = null;
            int slip = _printer.Slip;

            FiscalReceiptResponse first = _service.Run<FiscalReceiptResponse>(DriverCommandType.FiscalReceipt, RunningService.Sale("Paine", 5m, 1));
            FiscalDeviceCredential credential = Driver.License.Core.Instance.FiscalDeviceCredential(_printer.SerialNumber);
            // Both the bulk receipt and the opening receipt fail with the credential's
            // LastMessage, and the Slip check below shows neither reached the device.
            ResponseBase second = _service.CommandExec(DriverCommandType.FiscalReceipt, RunningService.Sale("Paine", 5m, 1));
            ResponseBase open = _service.CommandExec(DriverCommandType.FiscalReceipt, RunningService.Sale("Paine", 5m, 1, FiscalReceiptProcessType.Open));

            Assert.Equal((uint)slip + 1, first.SlipNumber);
            Assert.Equal(FiscalDeviceRegistrationStateType.Unregistered, credential.RegistrationStateType);
            Assert.Equal(credential.LastMessage, Assert.Single(second.Errors).Message);
            Assert.Equal(credential.LastMessage, Assert.Single(open.Errors).Message);
            Assert.Equal(slip + 1, _printer.Slip);
        }

        /// <summary>
        /// Notifications is static because the host is given only the type, so the test reads
        /// whatever any instance of it records.
        /// </summary>
        public class NotifiedClient : IClient
        {
            public static readonly BlockingCollection<string> Notifications = new BlockingCollection<string>();

            public ResponseBase CommandExec(ClientCommandType commandType, string arg)
            {
                Notifications.Add(arg);
                return new ResponseBase();
            }
        }

        [Fact]
        public void RegisteredPeerIsNotifiedOfTheDevicesError()
        {
            int port = RunningService.FreePort();
            var client = new SelfHostWCF(SelfHostWCF.UrlAddressBuilder("localhost", port, "brimelio/ECRUI"), typeof(NotifiedClient), typeof(IClient));
            client.Connect();
            try
            {
                _service.CommandExec(DriverCommandType.SystemConfig, new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.RegisterPeer, Peer = new Peer { NetAddress = "localhost", Port = port, ServiceAddress = "brimelio/ECRUI" } });

                // Withdrawing 100 more than the drawer holds makes the device refuse, which is the
                // error the peer should hear about.
                ResponseBase refused = _service.CommandExec(DriverCommandType.CashInCashOut, new CashInCashOutArgument { Amount = -(_printer.Cash + 100m) });

                string notification;
                // Waits up to 10 000 ms for the notification, which arrives apart from the
                // command's reply.
                Assert.True(NotifiedClient.Notifications.TryTake(out notification, 10000));
                ResponseCode error = Assert.Single(JsonConvert.DeserializeObject<ServiceNotificationArgument>(notification).Errors);
                Assert.Equal(new object[] { ResponseCodeType.CRError, -111017 }, new object[] { Assert.Single(refused.Errors).Code, error.Value });
            }
            finally
            {
                // Runs in finally so the peer is unregistered even on failure and later commands
                // do not try to notify a closed host.
                _service.CommandExec(DriverCommandType.SystemConfig, new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.UnregisterPeer, Peer = new Peer { NetAddress = "localhost" } });
                client.Disconnect();
            }
        }
    }
}
