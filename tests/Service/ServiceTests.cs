/*
 * Drives the service hosted by the ServiceWithoutDevice fixture over WCF, with no fiscal printer
 * answering. The tests cover argument refusals, the offline answer, reloading of a changed config
 * file and a few driver helpers. xunit builds the fixture once for the class, so every test here
 * shares one running service and the static Core.Instance. The reload test writes a new printer
 * port into the service's config file.
 */
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Driver.Common;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Tests.Common;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Service
{
    /// <summary>
    /// The service started as OnStart starts it, called over WCF, with no printer listening.
    /// </summary>
    public class ServiceTests : IClassFixture<ServiceWithoutDevice>
    {
        private readonly ServiceWithoutDevice _service;

        public ServiceTests(ServiceWithoutDevice service)
        {
            _service = service;
        }

        [Fact]
        public void DriverVersionOverWCF()
        {
            Assert.Equal("23.02.28.0", _service.Call(driver => driver.DriverVersion()));
        }

        [Fact]
        public void CommandWithoutArgumentIsRefused()
        {
            // An empty string counts as no argument, and the answer carries exactly one error, a
            // ServiceArgumentFault with the message checked below.
            ResponseBase response = _service.CommandExec(DriverCommandType.SystemConfig, "");

            ResponseCode error = Assert.Single(response.Errors);
            Assert.Equal(ResponseCodeType.ServiceArgumentFault, error.Code);
            Assert.Equal("metoda apelata fara argument", error.Message);
        }

        [Fact]
        public void CommandWithoutDeviceAnswersOfflineAndServiceGoesOn()
        {
            // A valid argument for a command that needs the printer; with nothing listening the
            // answer is CROffline, and the DriverVersion call after it shows the service still
            // answers.
            ResponseBase response = _service.CommandExec(DriverCommandType.CashInCashOut, new CashInCashOutArgument { Amount = 10m });

            Assert.Equal(ResponseCodeType.CROffline, Assert.Single(response.Errors).Code);
            Assert.Equal("23.02.28.0", _service.Call(driver => driver.DriverVersion()));
        }

        [Fact]
        public void ChangedConfigFileIsReloadedIntoTheModule()
        {
            string file = Path.Combine(Core.ApplicationPath(), Definition.CashRegisterServiceConfigFileName);
            int printerPort = RunningService.FreePort();
            XElement config = XElement.Load(file);
            config.Element("CR").Element("Connection").SetAttributeValue("Port", printerPort);
            // Saved as editors and sed -i save it: a new file renamed over the old one.
            config.Save(file + ".new");
            // File.Replace swaps in a different file rather than writing into the old one, so the
            // test covers a reload triggered by a rename, not only by in-place writes.
            File.Replace(file + ".new", file, null);

            Stopwatch wait = Stopwatch.StartNew();
            // Polled every 100 ms for at most 10 s; if no reload comes, the assert after the loop
            // reports the last port read.
            while (Core.Instance.FiscalModule.Config.Communication.Port != printerPort && wait.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(printerPort, Core.Instance.FiscalModule.Config.Communication.Port);
        }

        [Fact]
        public void ReceiptPaidLessThanItsSalesIsRefusedBeforeTheDevice()
        {
            FiscalReceiptArgument receipt = RunningService.Sale("Paine", 10m, 1, FiscalReceiptProcessType.PayAndClose);
            // A payment of 5 against one item at 10 leaves 5 unpaid, so the service refuses the
            // receipt with ServiceArgumentFault and a message starting with the paid amount.
            receipt.Payment[0].Amount = 5m;
            ResponseBase response = _service.CommandExec(DriverCommandType.FiscalReceipt, receipt);

            ResponseCode error = Assert.Single(response.Errors);
            Assert.Equal(ResponseCodeType.ServiceArgumentFault, error.Code);
            Assert.StartsWith("plata 5", error.Message);
        }

        [Fact]
        public void QueueListingSkipsAPartlyWrittenFile()
        {
            string partly = Path.Combine(Core.QueueFolder(), "partly.txt");
            // A JSON fragment cut off mid-string, as a writer stopped partway would leave it;
            // listing must skip it and still return the complete job written next.
            File.WriteAllText(partly, "{\"Key\":\"bon");
            BatchJob job = Driver.CR.Helper.SetBatchJob(new BatchJob { Key = "bon 1" });
            try
            {
                // GetBatches is keyed by the job's Key, so "bon 1" finds the job written above and
                // its file name must match.
                Assert.Equal(job.FileName, Driver.CR.Helper.GetBatches()["bon 1"].FileName);
            }
            finally
            {
                // Cleanup sits in finally so a failed assert does not leave files in the shared
                // queue folder.
                File.Delete(partly);
                Driver.CR.Helper.DelBatchJob(job);
            }
        }

        [Fact]
        public void ANAFFolderResetEmptiesTheFolderOfItsEarlierReports()
        {
            // The first call yields the folder, and an earlier report is written into it; the
            // second call with the same argument is expected to return the folder emptied.
            string folder = Driver.CR.Datecs.Helper.ANAFDirectoryPath("reset");
            File.WriteAllText(Path.Combine(folder, "Z0001.xml"), "<z/>");

            Assert.Empty(Directory.GetFiles(Driver.CR.Datecs.Helper.ANAFDirectoryPath("reset")));
        }

        [Fact]
        public void LeftAndRightTextsOneColumnShortOfTheLineKeepASpace()
        {
            // Width 17: "LA" (2) plus "Z:0001 BF:0001" (14) fill 16 columns, so the one column
            // left over becomes the separating space.
            Assert.Equal("LA Z:0001 BF:0001", Driver.CR.Helper.FreeTextLeftRight("LA", "Z:0001 BF:0001", 17));
        }

        [Fact]
        public void DoubleAmountIsWrittenWithADotAndFixedDecimals()
        {
            // The separator is a dot whatever the current culture, and 1234.5 is padded to the two
            // requested decimals.
            Assert.Equal("1234.50", 1234.5.ToText(2));
        }
    }
}
