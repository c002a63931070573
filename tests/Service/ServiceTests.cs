using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Driver.License.Data;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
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

        private static FiscalReceiptArgument Receipt(FiscalReceiptProcessType processType, decimal paid)
        {
            var receipt = new FiscalReceiptArgument { ProcessType = processType };
            receipt.NewDetailItem(Item.NewItem(ItemType.Order,
                new Order { ProductName = "Paine", SalePriceWithVAT = 5m, Quantity = 2m, VATCategoryIndex = 1 }));
            receipt.NewPayment(new Payment { Code = "0", Amount = paid });
            return receipt;
        }

        [Fact]
        public void DriverVersionOverWCF()
        {
            Assert.Equal("23.02.28.0", _service.Call(driver => driver.DriverVersion()));
        }

        [Fact]
        public void CommandWithoutArgumentIsRefused()
        {
            ResponseBase response = _service.CommandExec(DriverCommandType.SystemConfig, "");

            ResponseCode error = Assert.Single(response.Errors);
            Assert.Equal(ResponseCodeType.ServiceArgumentFault, error.Code);
            Assert.Equal("metoda apelata fara argument", error.Message);
        }

        [Fact]
        public void CommandWithoutDeviceAnswersOfflineAndServiceGoesOn()
        {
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
            config.Save(file);

            Stopwatch wait = Stopwatch.StartNew();
            while (Core.Instance.FiscalModule.Config.Communication.Port != printerPort && wait.ElapsedMilliseconds < 10000)
            {
                Thread.Sleep(100);
            }
            Assert.Equal(printerPort, Core.Instance.FiscalModule.Config.Communication.Port);
        }

        [Fact]
        public void ReceiptPaidLessThanItsSalesIsRefusedBeforeTheDevice()

        {
            ResponseBase response = _service.CommandExec(DriverCommandType.FiscalReceipt, Receipt(FiscalReceiptProcessType.PayAndClose, 5m));

            ResponseCode error = Assert.Single(response.Errors);
            Assert.Equal(ResponseCodeType.ServiceArgumentFault, error.Code);
            Assert.StartsWith("plata 5", error.Message);
        }

        /// <summary>
        /// A device with no credential gets its receipt (here it reaches the absent device); the
        /// registration tried meanwhile is refused, and the device's next receipts are refused
        /// with the License Service's message.
        /// </summary>
        [Fact]
        public void LicenceFirstReceiptProceedsLaterReceiptsRefusedAfterRefusedRegistration()
        {
            string serial = "DT" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Core.Instance.FiscalModule.ActiveFiscalDeviceNumber = serial;
            Assert.Null(Driver.License.Core.Instance.FiscalDeviceCredential(serial));

            ResponseBase first = _service.CommandExec(DriverCommandType.FiscalReceipt, Receipt(FiscalReceiptProcessType.Bulk, 10m));

            Assert.Equal(ResponseCodeType.CROffline, Assert.Single(first.Errors).Code);
            FiscalDeviceCredential credential = Driver.License.Core.Instance.FiscalDeviceCredential(serial);
            Assert.Equal(FiscalDeviceRegistrationStateType.Unregistered, credential.RegistrationStateType);
            Assert.Contains(serial, credential.LastMessage);

            foreach (FiscalReceiptProcessType processType in new[] { FiscalReceiptProcessType.Bulk, FiscalReceiptProcessType.Open })
            {
                ResponseBase refused = _service.CommandExec(DriverCommandType.FiscalReceipt, Receipt(processType, 10m));
                Assert.Equal(credential.LastMessage, Assert.Single(refused.Errors).Message);
            }
        }
    }
}
