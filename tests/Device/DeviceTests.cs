using System;
using System.Linq;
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

        private T Run<T>(DriverCommandType commandType, object argument)
        {
            ResponseBase response = _service.CommandExec(commandType, argument);
            Assert.False(response.HaveErros(), string.Join("; ", (response.Errors ?? new ResponseCode[0]).Select(e => e.Code + " " + e.Message)));
            return JsonConvert.DeserializeObject<T>(response.JsonValue ?? "null");
        }

        private SystemConfigResponse Config(SystemConfigArgumentType type, Action<SystemConfigArgument> set = null)
        {
            var argument = new SystemConfigArgument { ArgumentType = type };
            set?.Invoke(argument);
            return Run<SystemConfigResponse>(DriverCommandType.SystemConfig, argument);
        }

        [Fact]
        public void ReadFiscalDeviceInfo()
        {
            SystemConfigResponse info = Config(SystemConfigArgumentType.GetSysInfo);

            Assert.Equal(48, info.PaperColumnsCount);
            Assert.Equal("FP-700MX", info.ModelName);
            Assert.InRange(info.CRDateTimeSecondsAheadSystem.Value, -2, 2);
            Assert.Equal(new[] { 19m, 9m, 5m, 0m, 0m }, info.CRVATCategories.Take(5).Select(v => v.Rate));
        }
    }
}
