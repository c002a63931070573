/*
 * Checks how Config.Load fills a Config from XML: the shipped file, a missing file, and a file
 * with an unparsable audit mode and no WCF port. Config.AuditMode is static, so each test instance
 * saves it at construction and Dispose puts it back. Each instance also gets its own temp file
 * path, which Dispose deletes.
 */
using System;
using System.IO;
using System.Linq;
using brimelio.FiscalPOS.Driver.Common;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Tests.Common;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Service
{
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// Captured before the test body runs, so a test that changes the static audit modes cannot
        /// carry them into the next test.
        /// </summary>
        private readonly AuditMode[] _auditMode = Config.AuditMode;
        /// <summary>
        /// A fresh name per instance, and xunit makes one instance per test, so tests never share a
        /// file. File.Delete does not throw when the file was never written.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");

        public void Dispose()
        {
            Config.AuditMode = _auditMode;
            File.Delete(_file);
        }

        [Fact]
        public void LoadsTheShippedFile()
        {
            var config = new Config(RunningService.ShippedConfigFile);
            config.Load();

            Assert.Equal(5005, config.WCFPort);
            Assert.Equal(new[] { AuditMode.Information, AuditMode.Error }, Config.AuditMode);
            var connection = Assert.IsType<RJ45Communication>(config.Communication);
            Assert.Equal("127.0.0.1", connection.IPAddress);
            Assert.Equal(4999, connection.Port);
            Assert.Equal(new[] { 19m, 9m, 5m, 0m, 0m }, config.VATCategories.Select(P => P.Rate));
        }

        [Fact]
        public void MissingFileKeepsTheDefaults()
        {
            var config = new Config(_file);
            config.Load();

            Assert.Equal(5005, config.WCFPort);
            var connection = Assert.IsType<RS232Communication>(config.Communication);
            Assert.Equal(1, connection.Port);
            Assert.Equal(115200, connection.BaudRate);
        }

        [Fact]
        public void BadAuditModeAndNoWCFPortKeepTheirValuesAndTheRestLoads()
        {
            // Set to a value the file below does not contain, so the later assert shows the
            // unparsable "Error,Sometimes" left the static as it was.
            Config.AuditMode = new[] { AuditMode.Verbose };
            File.WriteAllText(_file, "<ROOT><Audit Mode=\"Error,Sometimes\" /><CR Type=\"0\">" +
                "<Connection Type=\"1\" Port=\"4000\" IPAddress=\"127.0.0.1\" /><VAT><Data Index=\"1\" Rate=\"19\" /></VAT></CR></ROOT>");
            var config = new Config(_file);
            config.Load();

            Assert.Equal(new[] { AuditMode.Verbose }, Config.AuditMode);
            Assert.Equal(5005, config.WCFPort);
            Assert.Equal(4000, Assert.IsType<RJ45Communication>(config.Communication).Port);
            Assert.Equal(19m, Assert.Single(config.VATCategories).Rate);
        }
    }
}
