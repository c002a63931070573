/*
 * Runs the service's commands end to end and checks each result against the Printer's counters,
 * parameters, documents and paper output. Most commands go over WCF through ServiceWithPrinter.Run
 * or CommandExec, and the service drives the Printer over its RJ45 port. Config and Report wrap
 * Run for the system-config and business-day commands, and TempFile and TempFolder supply paths
 * the service reads from or writes to. All tests share one Printer through IClassFixture, so slip
 * numbers, Z numbers, cash and parameters accumulate across tests. Assertions are therefore made
 * against values captured at the start of a test, and tests that switch a mode switch it back.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using brimelio.FiscalPOS.Driver;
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
    /// Every service command sent over WCF to the service as it is started, which drives the Datecs
    /// printer stand-in over RJ45; each asserts what the stand-in computed from what it was sent.
    /// Receipts that open a receipt begin behind the licence check, at the Datecs module's receipt steps.
    /// </summary>
    public class DeviceTests : IClassFixture<ServiceWithPrinter>
    {
        private readonly ServiceWithPrinter _service;
        private readonly Printer _printer;

        public DeviceTests(ServiceWithPrinter service)
        {
            _service = service;
            _printer = service.Printer;
        }

        /// <summary>
        /// set fills the argument's fields for the chosen config type before it is sent; a null set
        /// sends the bare type, as the Get queries do.
        /// </summary>
        private SystemConfigResponse Config(SystemConfigArgumentType type, Action<SystemConfigArgument> set = null)
        {
            var argument = new SystemConfigArgument { ArgumentType = type };
            set?.Invoke(argument);
            return _service.Run<SystemConfigResponse>(DriverCommandType.SystemConfig, argument);
        }

        /// <summary>A receipt begun behind the licence check, at the module's receipt step.</summary>
        private static FiscalReceiptResponse Receipt(string product, decimal price, ushort vatIndex = 1)
        {
            // Sells one unit of the product at price under vatIndex, whose default of 1 is the
            // category printed as group "A" at 19% in later assertions.
            return Core.Instance.FiscalModule.FiscalReceiptBulk(RunningService.Sale(product, price, vatIndex));
        }

        private CurrentBusinessDayReportResponse Report(CurrentBusinessDayReportType type)
        {
            return _service.Run<CurrentBusinessDayReportResponse>(DriverCommandType.CurrentBusinessDayReport, new CurrentBusinessDayReportArgument { ReportType = type });
        }

        /// <summary>
        /// A GUID in "N" format (32 hex digits) names the file, so repeated or concurrent runs do
        /// not overwrite each other's inputs.
        /// </summary>
        private static string TempFile(string extension, byte[] content)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>
        /// Only a path is built and no folder is created; the service receives it as a destination
        /// folder.
        /// </summary>
        private static string TempFolder()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void ReadFiscalDeviceInfo()
        {
            SystemConfigResponse info = Config(SystemConfigArgumentType.GetSysInfo);

            Assert.Equal(48, info.PaperColumnsCount);
            Assert.Equal("FP-700MX", info.ModelName);
            // The device clock should agree with this machine to within two seconds.
            Assert.InRange(info.CRDateTimeSecondsAheadSystem.Value, -2, 2);
            Assert.Equal(new[] { 19m, 9m, 5m, 0m, 0m }, info.CRVATCategories.Take(5).Select(v => v.Rate));
        }

        [Fact]
        public void HeaderIsWrittenToFiscalMemoryAndReadBack()
        {
            // Header changes accumulate in fiscal memory, so the count is compared against its
            // value before this write.
            int changes = _printer.HeaderChanges;

            // Header line IDs count from 1 while the read-back array counts from 0, which is why
            // ID 4 is checked at index 3.
            SystemConfigResponse written = Config(SystemConfigArgumentType.SetHeader, a => a.HeaderText = new[] { new HeaderFooterText { ID = 4, Text = "TEL 021 000 00 00" } });
            SystemConfigResponse read = Config(SystemConfigArgumentType.GetHeader);

            Assert.Equal((uint)changes + 1, written.HeaderChangesCount);
            Assert.Equal("TEL 021 000 00 00", read.HeaderText[3].Text);
            Assert.Equal(_printer.Params["Header|0"], read.HeaderText[0].Text);
        }

        [Fact]
        public void FooterIsWrittenAndReadBack()
        {
            Config(SystemConfigArgumentType.SetFooter, a => a.FooterText = new[] { new HeaderFooterText { ID = 2, Text = "Va multumim" } });

            // Footer ID 2 is read back at index 1, following the same one-based-ID,
            // zero-based-array rule as the header.
            Assert.Equal("Va multumim", Config(SystemConfigArgumentType.GetFooter).FooterText[1].Text);
        }

        [Fact]
        public void DepartmentsUnitsAndPLUCategoriesAreWrittenAndReadBack()
        {
            Config(SystemConfigArgumentType.SetDepartments, a => a.Departments = new[] { new Department { ID = 5, Name = "Panificatie" } });
            Config(SystemConfigArgumentType.SetUnitMeasure, a => a.UnitMeasures = new[] { new UnitMeasure { ID = 3, Name = "pachete" } });
            Config(SystemConfigArgumentType.SetPLUCategory, a => a.PLUCategories = new[] { new PLUCategory { ID = 2, Name = "Bauturi" } });

            Assert.Equal("Panificatie", Config(SystemConfigArgumentType.GetDepartments).Departments.Single(d => d.ID == 5).Name);
            // The unit name is written as "pachete" and read back as "pachet", its first six
            // characters.
            Assert.Equal("pachet", Config(SystemConfigArgumentType.GetUnitMeasure).UnitMeasures.Single(u => u.ID == 3).Name);
            Assert.Equal("Bauturi", Config(SystemConfigArgumentType.GetPLUCategory).PLUCategories.Single(c => c.ID == 2).Name);
        }

        [Fact]
        public void PLUIsWrittenSoldReadBackAndDeleted()
        {
            // The stock starts at 10, which the read-back below checks after two units are sold.
            var plu = new PLUItem { ID = 101, VATCategoryID = 2, DepartmentID = 1, PLUCategoryID = 2, Price = 3.50m, StockQuantity = 10m, Name = "Lapte", UnitMeasureID = 0, BarCode1 = "", BarCode2 = "", BarCode3 = "", BarCode4 = "" };
            Config(SystemConfigArgumentType.SetPLU, a => a.PLUItems = new[] { plu });
            var receipt = new FiscalReceiptArgument { ProcessType = FiscalReceiptProcessType.Bulk };
            // Two units at 3.50 total 7, which matches the cash payment on the next line.
            receipt.NewDetailItem(Item.NewItem(ItemType.Order, new Order { PLUId = 101, Quantity = 2m, SalePriceWithVAT = 3.50m, VATCategoryIndex = 2 }));
            receipt.NewPayment(new Payment { Code = "0", Amount = 7m });
            Core.Instance.FiscalModule.FiscalReceiptBulk(receipt);

            PLUItem read = Assert.Single(Config(SystemConfigArgumentType.GetPLU, a => a.PLUItems = new[] { new PLUItem { ID = 101 } }).PLUItems);
            Assert.Equal((uint)_printer.Plus.Count, Config(SystemConfigArgumentType.GetPLUInfos).PLUInfos.ProgrammedItemsCount);
            // Traced from the sale: turnover 2 × 3.50 = 7, sold quantity 2, and stock 10 − 2 = 8.
            Assert.Equal(new object[] { 101, "Lapte", 3.50m, 7m, 2m, 8m, (ushort)2 }, new object[] { read.ID, read.Name, read.Price, read.Turnover, read.SoldQuantity, read.StockQuantity, read.VATCategoryID });

            Config(SystemConfigArgumentType.DelPLU, a => a.PLUItems = new[] { plu });
            // After DelPLU the same lookup returns an empty list rather than the old item.
            Assert.Empty(Config(SystemConfigArgumentType.GetPLU, a => a.PLUItems = new[] { new PLUItem { ID = 101 } }).PLUItems);
        }

        [Fact]
        public void OptionsPaymentsCurrencyAndNetInterfaceAreWrittenAndReadBack()
        {
            Config(SystemConfigArgumentType.SetOptions, a => a.Options = new Option { PrintLogo = true, PrintAmountInAlternativeCurrency = true, PrintExchangeRate = false });
            Config(SystemConfigArgumentType.SetPayments, a => a.Payments = new[] { new Payment { Code = "3", IsForbidden = true }, new Payment { Code = "8", Name = "Tichet cadou" } });
            Config(SystemConfigArgumentType.SetCurrency, a => a.Currency = new Currency { Foreign = "USD", ExchangeRate = 4.61234m });
            Config(SystemConfigArgumentType.SetNetInterfaceToUse, a => a.NetInterfaceToUse = 2);

            Option options = Config(SystemConfigArgumentType.GetOptions).Options;
            Payment[] payments = Config(SystemConfigArgumentType.GetPayments).Payments;
            Currency currency = Config(SystemConfigArgumentType.GetCurrency).Currency;
            // The options are nullable bools; all three are compared, so the false for
            // PrintExchangeRate must come back too.
            Assert.Equal(new bool?[] { true, true, false }, new[] { options.PrintLogo, options.PrintAmountInAlternativeCurrency, options.PrintExchangeRate });
            Assert.True(payments.Single(p => p.Code == "3").IsForbidden);
            Assert.Equal("Tichet cadou", payments.Single(p => p.Code == "8").Name);
            // Only the foreign currency is written, so the local "RON" comes from the device
            // itself.
            Assert.Equal(new object[] { "RON", "USD", 4.61234m }, new object[] { currency.Local, currency.Foreign, currency.ExchangeRate });
            Assert.Equal(2u, Config(SystemConfigArgumentType.GetNetInterfaceToUse).NetInterfaceToUse);
        }

        [Fact]
        public void NetworkConfigIsWrittenAndReadBack()
        {
            var network = new Network { LANIP = "10.0.0.5", LANMask = "255.255.255.0", LANGateway = "10.0.0.1", LANPort = 4998, LANDNS1 = "10.0.0.1", LANDNS2 = "10.0.0.2", LANMAC = "00:16:3E:00:00:02", LANDHCP = true, ModemAPN1 = "net", ModemAPN2 = "net2", ModemUser1 = "u", ModemUser2 = "u2", ModemPassword1 = "p", ModemPassword2 = "p2" };

            Config(SystemConfigArgumentType.SetNetworkConfig, a => a.Network = network);

            // The whole object is compared as JSON, so every field must survive the round trip,
            // modem passwords and the DHCP flag included.
            Assert.Equal(JsonConvert.SerializeObject(network), JsonConvert.SerializeObject(Config(SystemConfigArgumentType.GetNetworkConfig).Network));
        }

        [Fact]
        public void UsersAreRenamedAndTheirPasswordsChangedAndChecked()
        {
            Config(SystemConfigArgumentType.SetUserName, a => a.Users = new[] { new User { ID = 2, Name = "Ana" } });
            User changed = Config(SystemConfigArgumentType.SetUserPassword, a => a.Users = new[] { new User { ID = 3, OldPassword = "0000", NewPassword = "4321" } }).Users.Single();
            // An old password that does not match leaves IsValidPassword false for user 4.
            User wrongOld = Config(SystemConfigArgumentType.SetUserPassword, a => a.Users = new[] { new User { ID = 4, OldPassword = "9999", NewPassword = "4321" } }).Users.Single();
            // Checking the new password of user 3 confirms the change made two lines above.
            User check = Config(SystemConfigArgumentType.GetUserValidPassword, a => a.Users = new[] { new User { ID = 3, Password = "4321" } }).Users.Single();

            // User ID 2 is read back at index 1 of the Users array.
            Assert.Equal("Ana", Config(SystemConfigArgumentType.GetUserName).Users[1].Name);
            Assert.True(changed.IsValidPassword);
            Assert.False(wrongOld.IsValidPassword);
            Assert.True(check.IsValidPassword);
            // The Printer stores user ID 3's password under parameter index 2, one below the ID.
            Assert.Equal("4321", _printer.Params["OperPasw|2"]);
        }

        [Fact]
        public void ServicePasswordIsActivatedThenChanged()
        {
            // The password must be activated as "1234" first, because the change below gives that
            // value as the old password.
            Config(SystemConfigArgumentType.ServiceActivatePassword, a => a.Service = new Model.Model.Service { ActivateServicePassword = true, ServicePassword = "1234" });
            Config(SystemConfigArgumentType.ServiceChangePassword, a => a.Service = new Model.Model.Service { OldServicePassword = "1234", NewServicePassword = "5678" });

            Assert.Equal("5678", _printer.ServicePasswordValue);
        }

        [Fact]
        public void ServiceDateAndMessageAreWrittenAndReadBack()
        {
            // Seconds are included so the read-back must keep the full time, not only the date.
            var date = new DateTime(2027, 3, 1, 10, 30, 15);

            Config(SystemConfigArgumentType.ServiceSetServiceDate, a => a.Service = new Model.Model.Service { ServiceDate = date, ServiceMessage = "Revizie anuala\r\nTel 0211234567" });
            Model.Model.Service read = Config(SystemConfigArgumentType.ServiceGetServiceDate).Service;

            Assert.Equal(date, read.ServiceDate);
            // The message's "\r\n" comes back as Environment.NewLine with a trailing line break,
            // and only the start is checked, so anything the device appends after it is allowed.
            Assert.StartsWith("Revizie anuala" + Environment.NewLine + "Tel 0211234567" + Environment.NewLine, read.ServiceMessage);
        }

        [Fact]
        public void ECRModeIsSetAndRead()
        {
            Assert.Equal(ECRMode.Training, Config(SystemConfigArgumentType.SetECRMode, a => a.ECRMode = ECRMode.Training).ECRMode);
            Assert.Equal(ECRMode.Training, Config(SystemConfigArgumentType.GetECRMode).ECRMode);
            // Resets the mode to Normal so later tests sharing the Printer do not run in training
            // mode.
            Config(SystemConfigArgumentType.SetECRMode, a => a.ECRMode = ECRMode.Normal);
        }

        [Fact]
        public void ProfileAndBusinessDayBlockAreReadFromTheDevice()
        {
            // An empty Block24h parameter reads back as a null block date.
            _printer.Params["Block24h|0"] = "";
            Assert.Null(Config(SystemConfigArgumentType.GetBusinessDayBlockOn).BusinessDayBlockOn);
            _printer.Params["ProfileType|0"] = "2";
            _printer.Params["Profile_startDate|0"] = "01-02-27 08:00:00";
            // These values use a day-month-two-digit-year format with a time, which the DateTime
            // assertions below show being parsed.
            _printer.Params["Block24h|0"] = "15-12-26 07:45:30";

            Assert.Equal(new DateTime(2026, 12, 15, 7, 45, 30), Config(SystemConfigArgumentType.GetBusinessDayBlockOn).BusinessDayBlockOn);
            ProfileInfo profile = Config(SystemConfigArgumentType.GetProfileInfo).ProfileInfo;
            // No end-date parameter is set, so EndDate is expected to be null.
            Assert.Equal(new object[] { 2, new DateTime(2027, 2, 1, 8, 0, 0), null }, new object[] { profile.ProfileType, profile.StartDate, profile.EndDate });
        }

        [Fact]
        public void LogoCertificateAndProfileAreUploaded()
        {
            // The logo holds 200 bytes with values 0 to 199; the other two uploads are short ASCII
            // strings.
            byte[] logo = Enumerable.Range(0, 200).Select(i => (byte)i).ToArray(), certificate = Encoding.ASCII.GetBytes("certificat"), profile = Encoding.ASCII.GetBytes("profil");

            Config(SystemConfigArgumentType.SetOptions, a => a.Options = new Option { LogoPath = TempFile(".bmp", logo) });
            Config(SystemConfigArgumentType.SetCertificate, a => a.AnafCertificatePath = TempFile(".crt", certificate));
            Config(SystemConfigArgumentType.SetProfile, a => a.AnafProfilePath = TempFile(".p7b", profile));

            // The arrays are compared byte for byte against what the Printer received, keyed by
            // the numbers it stores them under.
            Assert.Equal(new[] { logo, certificate, profile }, new[] { _printer.Uploaded[202], _printer.Uploaded[204], _printer.Uploaded[205] });
        }

        [Fact]
        public void DiagnosticIsPrintedAndRestartIsAccepted()
        {
            int slip = _printer.Slip;

            // The diagnostic printout must take slip + 1, and the later Last() checks require that
            // RestartDevice leaves no newer document.
            Config(SystemConfigArgumentType.PrintFiscalDiagnostic);
            Config(SystemConfigArgumentType.RestartDevice);

            Assert.Equal(slip + 1, _printer.Docs.Last().Slip);
            Assert.Contains(_printer.Docs.Last().Lines, l => l.StartsWith("DIAGNOSTIC FP-700MX"));
        }

        [Fact]
        public void OpenReceiptIsReportedThenCancelled()
        {
            FiscalReceiptArgument open = RunningService.Sale("Apa", 2m, 1, FiscalReceiptProcessType.Open);
            // The receipt is opened in-process and left open, so the WCF query below sees it
            // mid-way.
            Core.Instance.FiscalModule.FiscalReceiptOpen(open);

            // CommandExec is used instead of Config because the DeviceStatus list lives on
            // ResponseBase, not on the typed response.
            ResponseBase info = _service.CommandExec(DriverCommandType.SystemConfig, new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetLastReceiptInfo });
            Config(SystemConfigArgumentType.CloseCurrentReceipt);

            Assert.True(JsonConvert.DeserializeObject<SystemConfigResponse>(info.JsonValue).ReceiptInfo.IsOpen);
            // The statuses are compared in order: the open receipt first, then the fiscalized
            // state.
            Assert.Equal(new[] { DeviceStatusCodeType.FiscalReceiptIsOpen, DeviceStatusCodeType.DeviceIsFiscalized }, info.DeviceStatus);
            // CloseCurrentReceipt leaves the Printer with no receipt in progress.
            Assert.Null(_printer.Receipt);
            Assert.False(Config(SystemConfigArgumentType.GetLastReceiptInfo).ReceiptInfo.IsOpen);
        }

        [Fact]
        public void BulkReceiptSlipNumberFollowsThePreviousOne()
        {
            FiscalReceiptResponse first = Receipt("Paine", 2.50m);
            FiscalReceiptResponse second = Receipt("Corn", 1.20m);

            // Each bulk receipt advances both the slip number and the receipt count within the
            // current Z by one.
            Assert.Equal(first.SlipNumber + 1, second.SlipNumber);
            Assert.Equal(first.ZFiscalReceiptsCount + 1, second.ZFiscalReceiptsCount);
            // Receipts are numbered within the open day, which is one past the Printer's last
            // closed Z.
            Assert.Equal((uint)_printer.ZNumber + 1, second.ZNumber);
            Assert.Contains("Corn 1.20 A", _printer.Docs.Last().Lines);
        }

        [Fact]
        public void ReceiptOpenedThenItemsThenPaidAndClosed()
        {
            // The receipt is opened with a placeholder sale of "-" at 0, and the items follow over
            // WCF.
            Core.Instance.FiscalModule.FiscalReceiptOpen(RunningService.Sale("-", 0m, 1, FiscalReceiptProcessType.Open));
            _service.Run<FiscalReceiptResponse>(DriverCommandType.FiscalReceipt, RunningService.Sale("Suc", 4m, 2, FiscalReceiptProcessType.Item));
            FiscalReceiptResponse closed = _service.Run<FiscalReceiptResponse>(DriverCommandType.FiscalReceipt, RunningService.Sale("Suc", 4m, 2, FiscalReceiptProcessType.PayAndClose));

            Doc receipt = _printer.Docs.Last();
            Assert.Equal((uint)receipt.Slip, closed.SlipNumber);
            // The item was sold under VAT index 2, and the Printer's Vat array keeps it at
            // position 1 with a total of 4.
            Assert.Equal(new object[] { 4m, 4m, 4m }, new object[] { receipt.Sale, receipt.Paid, receipt.Vat[1] });
        }

        [Fact]
        public void ReceiptPaidWithoutAPaymentListIsPaidInCashAndClosed()
        {
            Core.Instance.FiscalModule.FiscalReceiptOpen(RunningService.Sale("-", 0m, 1, FiscalReceiptProcessType.Open));
            _service.Run<FiscalReceiptResponse>(DriverCommandType.FiscalReceipt, RunningService.Sale("Suc", 4m, 2, FiscalReceiptProcessType.Item));
            FiscalReceiptArgument pay = RunningService.Sale("Suc", 4m, 2, FiscalReceiptProcessType.PayAndClose);
            // With no payment list, the closing step must still pay the full 4 in cash, and the
            // Printer must be left with no open receipt.
            pay.Payment = null;
            FiscalReceiptResponse closed = _service.Run<FiscalReceiptResponse>(DriverCommandType.FiscalReceipt, pay);

            Assert.Null(_printer.Receipt);
            Assert.Equal(new object[] { (uint)_printer.Docs.Last().Slip, 4m }, new object[] { closed.SlipNumber, _printer.Docs.Last().Paid });
        }

        [Fact]
        public void XReportTotalsAreTheDaysSalesAndZReportClearsThem()
        {
            // A Z report first clears totals left by earlier tests, so the X report sees only the
            // two sales below.
            Report(CurrentBusinessDayReportType.Z);
            Receipt("Paine", 10m, 1);
            Receipt("Carte", 5m, 2);

            CurrentBusinessDayReportResponse x = Report(CurrentBusinessDayReportType.X);
            CurrentBusinessDayReportResponse z = Report(CurrentBusinessDayReportType.Z);

            // Seven VAT groups are reported; sorted by index, 10 falls in group 1 and 5 in group
            // 2, with the rest zero.
            Assert.Equal(new[] { 10m, 5m, 0m, 0m, 0m, 0m, 0m }, x.VATAmounts.OrderBy(v => v.Index).Select(v => v.Amount));
            Assert.Equal(new ushort[] { 1, 2, 3, 4, 5, 6, 7 }, x.VATAmounts.Select(v => v.Index).OrderBy(i => i));
            Assert.Equal(19m, x.VATAmounts.Single(v => v.Amount == 10m).Rate);
            // Total VAT is 10 × 19/119 ≈ 1.60 plus 5 × 9/109 ≈ 0.41, giving 2.01. The X report's
            // closure number is the Printer's last Z, not the open day.
            Assert.Equal(new object[] { 15m, 2.01m, (uint)_printer.ZNumber }, new object[] { x.TotalSaleAmount, x.TotalVATAmount, x.DailyClosureNumber });
            Assert.Equal(15m, z.TotalSaleAmount);
            // Once the Z report has run, a fresh X report shows no sales.
            Assert.Equal(0m, Report(CurrentBusinessDayReportType.X).TotalSaleAmount);
        }

        [Fact]
        public void OtherBusinessDayReportsArePrinted()
        {
            // Z and X are covered above; every other report type must print exactly one document
            // with the next slip number.
            foreach (CurrentBusinessDayReportType type in Enum.GetValues(typeof(CurrentBusinessDayReportType)).Cast<CurrentBusinessDayReportType>().Where(t => t != CurrentBusinessDayReportType.Z && t != CurrentBusinessDayReportType.X))
            {
                int slip = _printer.Slip;
                Report(type);
                Assert.Equal(slip + 1, _printer.Docs.Last().Slip);
            }
        }

        [Fact]
        public void NonFiscalReceiptIsPrintedWithTheNextSlipNumber()
        {
            // The third line is 48 asterisks followed by "Masa 4", 54 characters in all, one more
            // than the 48-column paper holds.
            var receipt = new NonFiscalReceiptArgument { Lines = new[] { Item.NewItem(ItemType.FreeText, new FreeText { Text = "Comanda 17" }), Item.NewItem(ItemType.Delimitator, new Delimitator { DelimitatorType = DelimitatorType.Dash }), Item.NewItem(ItemType.FreeText, new FreeText { Text = new string('*', 48) + "Masa 4" }) } };

            int first = _service.Run<NonFiscalReceiptResponse>(DriverCommandType.NonFiscalReceipt, receipt).SlipNumber;
            int second = _service.Run<NonFiscalReceiptResponse>(DriverCommandType.NonFiscalReceipt, receipt).SlipNumber;

            Assert.Equal(first + 1, second);
            Assert.Contains("Comanda 17", _printer.Docs.Last().Lines);
            // The 54-character line is printed as two lines: the 48 asterisks, then "Masa 4".
            Assert.Equal(new[] { new string('*', 48), "Masa 4" }, _printer.Docs.Last().Lines.SkipWhile(l => !l.StartsWith("*")).Take(2));
        }

        [Fact]
        public void CustomerDisplayShowsBothLines()
        {
            _service.Run<CustomerDisplayResponse>(DriverCommandType.CustomerDisplay, new CustomerDisplayArgument { Line1 = "Total", Line2 = "12.50 RON" });

            // The display keeps two lines, each padded with spaces to 20 characters.
            Assert.Equal(new[] { "Total".PadRight(20), "12.50 RON".PadRight(20) }, _printer.Display);
        }

        [Fact]
        public void CashInThenCashOut()
        {
            decimal cash = _printer.Cash, cashOut = _printer.CashOut;

            _service.Run<CashInCashOutResponse>(DriverCommandType.CashInCashOut, new CashInCashOutArgument { Amount = 10m });
            CashInCashOutResponse result = _service.Run<CashInCashOutResponse>(DriverCommandType.CashInCashOut, new CashInCashOutArgument { Amount = -4m });

            // Cash in 10 and out 4 leaves the drawer 6 higher. CashIn and CashOut are checked
            // against the Printer's totals, which include earlier tests.
            Assert.Equal(new[] { cash + 6m, _printer.CashIn, _printer.CashOut }, new[] { result.CashAmount, result.CashIn, result.CashOut });
            Assert.Equal(cashOut + 4m, _printer.CashOut);
        }

        [Fact]
        public void FiscalizationReadsTheDeviceAndPrintsTheTestReceipt()
        {
            FiscalizationResponse read = _service.Run<FiscalizationResponse>(DriverCommandType.Fiscalization, new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.Read, ReadDiagnosticInformation = true });
            _service.Run<FiscalizationResponse>(DriverCommandType.Fiscalization, new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.Test, CompanyName = "SC NOU SRL", CompanyAddress1 = "STR. NOUA 2", FiscalNumber = "4400000002", TaxNumber = "RO7654321" });

            // The firmware version is read only because ReadDiagnosticInformation is set on the
            // Read request.
            Assert.Equal(new object[] { true, _printer.SerialNumber, _printer.FiscalNumber, _printer.TaxNumber, "1.00RO" }, new object[] { read.IsFiscalized, read.SerialNumber, read.FiscalNumber, read.TaxNumber, read.DiagnosticInformation.FirmwareVersion });
            // The Test request prints a test receipt carrying the given company name without
            // changing the device's fiscal data.
            Assert.Contains("SC NOU SRL", _printer.Docs.Last().Lines);
        }

        [Fact]
        public void FiscalizationSetsTheSerialThenClosesTheDayAndFiscalizes()
        {
            // The device is marked unfiscalized, and the sale below leaves the day open.
            _printer.Fiscalized = false;
            Receipt("Paine", 3m);
            int z = _printer.ZNumber;

            _service.Run<FiscalizationResponse>(DriverCommandType.Fiscalization, new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.SetSerialNumber, SerialNumber = "DT700002" });
            FiscalizationResponse written = _service.Run<FiscalizationResponse>(DriverCommandType.Fiscalization, new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.Write, CompanyName = "SC NOU SRL", CompanyAddress1 = "STR. NOUA 2", FiscalNumber = "4400000002", TaxNumber = "RO7654321", VATRegistered = true });

            Assert.True(written.IsFiscalized);
            Assert.Equal(new object[] { "DT700002", "4400000002", "RO7654321", z + 1, "SC NOU SRL" }, new object[] { _printer.SerialNumber, _printer.FiscalNumber, _printer.TaxNumber, _printer.ZNumber, _printer.Params["Header|0"] });
        }

        [Fact]
        public void FiscalMemoryReportByZAsTextByDateToFileAndOnPaper()
        {
            // The Z before the sale empties the day, so the next Z closes with a total of exactly
            // 7.
            Report(CurrentBusinessDayReportType.Z);
            Receipt("Paine", 7m);
            Report(CurrentBusinessDayReportType.Z);
            int z = _printer.ZNumber;
            string folder = TempFolder();

            FiscalMemoryReportResponse text = _service.Run<FiscalMemoryReportResponse>(DriverCommandType.FiscalMemoryReport, new FiscalMemoryReportArgument { PeriodType = FiscalMemoryReportPeriodType.Z, StartZ = z, EndZ = z, OutputType = FiscalMemoryReportOutputType.Text, DetailType = FiscalMemoryReportDetailType.Large });
            FiscalMemoryReportResponse file = _service.Run<FiscalMemoryReportResponse>(DriverCommandType.FiscalMemoryReport, new FiscalMemoryReportArgument { PeriodType = FiscalMemoryReportPeriodType.Date, StartDate = DateTime.Today, EndDate = DateTime.Today, OutputType = FiscalMemoryReportOutputType.File, DestinationFolder = folder });
            int paper = _printer.Paper.Count;
            _service.Run<FiscalMemoryReportResponse>(DriverCommandType.FiscalMemoryReport, new FiscalMemoryReportArgument { PeriodType = FiscalMemoryReportPeriodType.Z, StartZ = z, EndZ = z, OutputType = FiscalMemoryReportOutputType.Paper });

            // The Z number is printed with four digits and the date as dd-MM-yy.
            Assert.Contains(string.Format("Z {0:0000} {1:dd-MM-yy} TOTAL 7.00", z, DateTime.Today), text.OutputText);
            // VAT on 7 at 19% included is 7 × 19/119 ≈ 1.1176, which rounds to 1.12.
            Assert.Contains("TOTAL A 19.00% 7.00 TVA 1.12", text.OutputText);
            Assert.Contains(string.Format("Z {0:0000}", z), File.ReadAllText(file.OutputFile));
            // Only paper printed after the count taken above is considered, and its final line is
            // the Z summary.
            Assert.Equal(string.Format("Z {0:0000} {1:dd-MM-yy} TOTAL 7.00", z, DateTime.Today), _printer.Paper.Skip(paper).Last());
        }

        [Fact]
        public void ElectronicJournalReturnsThePrintedDocuments()
        {
            FiscalReceiptResponse receipt = Receipt("Cozonac", 12m);
            // n is the receipt's position within Z z, which is what a fiscal-receipt query by
            // document number takes alongside StartZ and EndZ.
            int slip = _printer.Slip, z = (int)receipt.ZNumber, n = (int)receipt.ZFiscalReceiptsCount;
            Func<ElectronicJournalReportArgument, ElectronicJournalReportResponse> ej = a => _service.Run<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, a);

            string byNumber = ej(new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.FiscalReceipts, PeriodType = ElectronicJournalPeriodType.DocumentNo, OutputType = ElectronicJournalOutputType.Text, StartZ = z, EndZ = z, DocumentStartNumber = n, DocumentEndNumber = n }).OutputText;
            string byDate = File.ReadAllText(ej(new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.FiscalReceipts, PeriodType = ElectronicJournalPeriodType.Date, OutputType = ElectronicJournalOutputType.File, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1), DestinationFolder = TempFolder() }).OutputFile);
            // AllDocuments and EJDetailedReport are queried by the global slip number, with no Z
            // range given.
            string allDocuments = ej(new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.AllDocuments, PeriodType = ElectronicJournalPeriodType.DocumentNo, OutputType = ElectronicJournalOutputType.Text, DocumentStartNumber = slip, DocumentEndNumber = slip }).OutputText;
            string files = ej(new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.EJDetailedReport, PeriodType = ElectronicJournalPeriodType.DocumentNo, OutputType = ElectronicJournalOutputType.Text, DocumentStartNumber = slip, DocumentEndNumber = slip }).OutputText;
            int paper = _printer.Paper.Count;
            ej(new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.FiscalReceipts, PeriodType = ElectronicJournalPeriodType.DocumentNo, OutputType = ElectronicJournalOutputType.Paper, StartZ = z, EndZ = z, DocumentStartNumber = n, DocumentEndNumber = n });

            Assert.All(new[] { byNumber, byDate, allDocuments, files }, text => Assert.Contains("Cozonac 12.00 A", text));
            // The report's heading line is exactly 48 columns wide; the file is split on '\n', so
            // a trailing '\r' is trimmed first.
            Assert.Equal(48, byDate.Split('\n').First(l => l.Contains("RAPORT JE")).TrimEnd('\r').Length);
            Assert.Contains("Cozonac 12.00 A", _printer.Paper.Skip(paper));
        }

        [Fact]
        public void ElectronicJournalOfFiscalReceiptsByDateTakesEachZWhole()
        {
            Receipt("Biscuiti", 1m);
            Receipt("Chifla", 2m);
            // Two receipts fall in a closed Z and one in the still-open day, so the by-date query
            // must return both days in full.
            Report(CurrentBusinessDayReportType.Z);
            Receipt("Gogoasa", 3m);

            Func<ElectronicJournalOutputType, string> ej = output => _service.Run<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.FiscalReceipts, PeriodType = ElectronicJournalPeriodType.Date, OutputType = output, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1) }).OutputText;
            string text = ej(ElectronicJournalOutputType.Text);
            int paper = _printer.Paper.Count;
            ej(ElectronicJournalOutputType.Paper);

            Assert.All(new[] { "Biscuiti 1.00 A", "Chifla 2.00 A", "Gogoasa 3.00 A" }, line => { Assert.Contains(line, text); Assert.Contains(line, _printer.Paper.Skip(paper)); });
        }

        [Fact]
        public void ElectronicJournalReturnsEachDocumentTypeByNumber()
        {
            FiscalReceiptArgument invoice = RunningService.Sale("Factura", 3m, 1);
            invoice.ClientTAXNumber = "RO111";
            Core.Instance.FiscalModule.FiscalReceiptBulk(invoice);
            int invoiceSlip = _printer.Slip;
            int nonFiscal = _service.Run<NonFiscalReceiptResponse>(DriverCommandType.NonFiscalReceipt, new NonFiscalReceiptArgument { Lines = new[] { Item.NewItem(ItemType.FreeText, new FreeText { Text = "Nota 5" }) } }).SlipNumber;
            _service.Run<CashInCashOutResponse>(DriverCommandType.CashInCashOut, new CashInCashOutArgument { Amount = 2m });
            int cash = _printer.Slip;
            _service.Run<CashInCashOutResponse>(DriverCommandType.CashInCashOut, new CashInCashOutArgument { Amount = -1m });
            // The range runs from the cash-in document to the current slip, the cash-out; the date
            // query uses the day instead.
            Func<ElectronicJournalPeriodType, string> cashDrawer = period => _service.Run<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.CashDrawerIO, PeriodType = period, OutputType = ElectronicJournalOutputType.Text, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1), DocumentStartNumber = cash, DocumentEndNumber = _printer.Slip }).OutputText;
            string cashByNumber = cashDrawer(ElectronicJournalPeriodType.DocumentNo);
            Assert.Contains("SCOS NUMERAR 1.00", cashByNumber);
            // By date the day's cash documents come back, these two among them.
            Assert.Contains(cashByNumber, cashDrawer(ElectronicJournalPeriodType.Date));
            // The Z closes the day holding the invoice, which the FullEJContentPerZReport check
            // then looks up by this number.
            int z = (int)Report(CurrentBusinessDayReportType.Z).DailyClosureNumber;

            // Each tuple pairs a report type with the document number to query and a line that
            // document must contain.
            foreach (var expected in new[] { Tuple.Create(ElectronicJournalReportType.InvoiceReceipts, invoiceSlip, "CIF CLIENT: RO111"), Tuple.Create(ElectronicJournalReportType.NonFiscalReceipts, nonFiscal, "Nota 5"), Tuple.Create(ElectronicJournalReportType.CashDrawerIO, cash, "INTRODUS NUMERAR 2.00"), Tuple.Create(ElectronicJournalReportType.ZReports, z, "RAPORT Z"), Tuple.Create(ElectronicJournalReportType.FullEJContentPerZReport, z, "Factura 3.00 A") })
            {
                ElectronicJournalReportResponse report = _service.Run<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, new ElectronicJournalReportArgument { ReportType = expected.Item1, PeriodType = ElectronicJournalPeriodType.DocumentNo, OutputType = ElectronicJournalOutputType.Text, DocumentStartNumber = expected.Item2, DocumentEndNumber = expected.Item2 });
                Assert.Contains(expected.Item3, report.OutputText);
            }
        }

        [Fact]
        public void ZReportFromTheElectronicJournalIsValidAndSoIsItsFile()
        {
            Receipt("Paine", 4m);
            Report(CurrentBusinessDayReportType.Z);

            // Only StartZ is given, for the Z just closed by the report above.
            ElectronicJournalReportResponse z = _service.Run<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.ZReportECRValidation, OutputType = ElectronicJournalOutputType.Text, StartZ = _printer.ZNumber });
            string file = _service.Run<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.ZReportECRValidation, OutputType = ElectronicJournalOutputType.File, StartZ = _printer.ZNumber, DestinationFolder = TempFolder() }).OutputFile;
            // The file written by the previous call is fed back in and must also validate.
            ElectronicJournalReportResponse fromFile = _service.Run<ElectronicJournalReportResponse>(DriverCommandType.ElectronicJournalReport, new ElectronicJournalReportArgument { ReportType = ElectronicJournalReportType.ZReportFileValidation, OutputType = ElectronicJournalOutputType.Text, SourceFile = file });

            Assert.True(z.IsValid);
            Assert.Contains("Paine 4.00 A", z.OutputText);
            Assert.True(fromFile.IsValid);
        }

        [Fact]
        public void QueueCommunicationAndAuditModeAreAnsweredByTheService()
        {
            // Each call returns the state it set, first false and then true, leaving the queue
            // enabled.
            Assert.False(Config(SystemConfigArgumentType.SetEnableQueue, a => a.QueueEnabled = false).QueueEnabled);
            Assert.True(Config(SystemConfigArgumentType.SetEnableQueue, a => a.QueueEnabled = true).QueueEnabled);
            // The communication settings must point at the Printer's listening port.
            Assert.Equal(_printer.Port, Config(SystemConfigArgumentType.GetCommunication).CommunicationRJ45.Port);
            Assert.Equal(Driver.Common.Config.AuditMode, Config(SystemConfigArgumentType.GetAuditMode).AuditMode);
        }

        [Fact]
        public void ANAFDataByZAsBase64AndByDateToFolder()
        {
            Report(CurrentBusinessDayReportType.Z);
            Receipt("Paine", 6m);
            Report(CurrentBusinessDayReportType.Z);
            int z = _printer.ZNumber;
            string folder = TempFolder();

            // Z number z holds only the sale of 6, because the day was cleared by the Z before it.
            ANAFDataResponse base64 = _service.Run<ANAFDataResponse>(DriverCommandType.ANAFData, new ANAFDataArgument { PeriodType = ANAFDataPeriodType.Z, StartZ = z, EndZ = z, OutputType = ANAFDataOutputType.Base64Text, DestinationFolder = folder });
            _service.Run<ANAFDataResponse>(DriverCommandType.ANAFData, new ANAFDataArgument { PeriodType = ANAFDataPeriodType.Date, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1), OutputType = ANAFDataOutputType.File, DestinationFolder = folder });

            ANAFBase64Data data = Assert.Single(base64.Base64Data);
            // The XML entry is named by fiscal number and four-digit Z, for example
            // 4400000002_Z0007.xml.
            Assert.Equal(string.Format("{0}_Z{1:0000}.xml", _printer.FiscalNumber, z), data.Name);
            Assert.Contains("total=\"6.00\"", Encoding.UTF8.GetString(Convert.FromBase64String(data.Content)));
            // The folder was given to both calls, and a file with the Base64 entry's name must be
            // there with the same total.
            Assert.Contains("total=\"6.00\"", File.ReadAllText(Path.Combine(folder, data.Name)));
        }

        [Fact]
        public void PLUAndUserReportsArePrinted()
        {
            Config(SystemConfigArgumentType.SetPLU, a => a.PLUItems = new[] { new PLUItem { ID = 7, VATCategoryID = 1, DepartmentID = 1, PLUCategoryID = 1, Price = 1m, Name = "Covrig", BarCode1 = "", BarCode2 = "", BarCode3 = "", BarCode4 = "" } });

            _service.Run<PLUReportResponse>(DriverCommandType.PLUReport, new PLUReportArgument { StartPLU = 1, EndPLU = 10 });
            // PLU 7 was programmed but never sold, so its line shows quantity 0.000 and turnover
            // 0.00.
            Assert.Contains("PLU 7 Covrig 0.000 0.00", _printer.Docs.Last().Lines);
            _service.Run<UserReportReponse>(DriverCommandType.UserReport, new UserReportArgument { StartUser = 1, EndUser = 2 });
            // The user report's line for operator 1 carries the name stored under parameter index
            // 0.
            Assert.Contains("OPERATOR 1 " + _printer.Params["OperName|0"], _printer.Docs.Last().Lines);
        }
    }
}
