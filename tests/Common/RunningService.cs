using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using brimeLio.Utilities.Protocol;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using Newtonsoft.Json;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Common
{
    /// <summary>
    /// The service started in-process as its OnStart starts it (Core.Start), on a free loopback WCF
    /// port, with the shipped config whose printer (RJ45, 127.0.0.1) is at printerPort; and a WCF
    /// client that calls it as the UI does. Dispose stops it as OnStop does.
    /// </summary>
    public class RunningService : IDisposable
    {
        /// <summary>The shipped config, copied beside the tests under this name.</summary>
        public static readonly string ShippedConfigFile =
            Path.Combine(Core.ApplicationPath(), "Common", Definition.CashRegisterServiceConfigFileName);

        public int WCFPort { get; private set; }

        public RunningService(int printerPort)
        {
            WCFPort = FreePort();
            XElement config = XElement.Load(ShippedConfigFile);
            config.Element("WCF").SetAttributeValue("Port", WCFPort);
            config.Element("CR").Element("Connection").SetAttributeValue("Port", printerPort);
            config.Save(Path.Combine(Core.ApplicationPath(), Definition.CashRegisterServiceConfigFileName));
            Core.Instance.Start();
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public T Call<T>(Func<IDriver, T> call)
        {
            T result = default(T);
            Exception exception = SelfHostWCF.WCFChannelCall<IDriver>(
                SelfHostWCF.UrlAddressBuilder("localhost", WCFPort, Definition.CashRegisterServiceRelativeURL),
                driver => result = call(driver));
            if (exception != null)
            {
                throw exception;
            }
            return result;
        }

        public ResponseBase CommandExec(DriverCommandType commandType, string arg)
        {
            return Call(driver => driver.CommandExec(commandType, arg));
        }

        /// <summary>The argument sent as JSON, as the UI sends it.</summary>
        public ResponseBase CommandExec(DriverCommandType commandType, object argument)
        {
            return CommandExec(commandType, JsonConvert.SerializeObject(argument));
        }

        /// <summary>The command must end without errors; its response's JSON is returned as T.</summary>
        public T Run<T>(DriverCommandType commandType, object argument)
        {
            ResponseBase response = CommandExec(commandType, argument);
            Assert.False(response.HaveErros(), string.Join("; ", (response.Errors ?? new ResponseCode[0]).Select(e => e.Code + " " + e.Message)));
            return JsonConvert.DeserializeObject<T>(response.JsonValue ?? "null");
        }

        /// <summary>A receipt of one product sold once, paid in cash.</summary>
        public static FiscalReceiptArgument Sale(string product, decimal price, ushort vatIndex, FiscalReceiptProcessType processType = FiscalReceiptProcessType.Bulk)
        {
            var receipt = new FiscalReceiptArgument { ProcessType = processType };
            receipt.NewDetailItem(Item.NewItem(ItemType.Order, new Order { ProductName = product, SalePriceWithVAT = price, Quantity = 1m, VATCategoryIndex = vatIndex, Department = 1, UnitMeasure = "buc" }));
            receipt.NewPayment(new Payment { Code = "0", Amount = price });
            return receipt;
        }

        public void Dispose()
        {
            Core.Instance.Stop();
        }
    }

    /// <summary>The service with no printer listening at its RJ45 port.</summary>
    public class ServiceWithoutDevice : RunningService
    {
        public ServiceWithoutDevice() : base(FreePort())
        {
        }
    }
}
