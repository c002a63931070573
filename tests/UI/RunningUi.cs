using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using brimelio.FiscalPOS.Tests.Common;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Services;
using DatecsPrinter;
using Xunit;

namespace brimelio.FiscalPOS.Tests.UI
{
    /// <summary>
    /// The printer stand-in and the service in-process, and the UI's settings file beside the UI
    /// pointing at them (the UI reads it once, so every UI test shares this one).
    /// </summary>
    public class RunningUi : IDisposable
    {
        public ServiceWithPrinter Service { get; private set; }
        public Printer Printer { get { return Service.Printer; } }
        public int LocalPort { get; private set; }

        public RunningUi()
        {
            Service = new ServiceWithPrinter();
            LocalPort = RunningService.FreePort();

            string file = Path.Combine(Static.ApplicationPath, "brimelio.FiscalPOS.UI.Config.xml");
            XElement config = XElement.Load(file);
            config.Element("COMMUNICATION").SetAttributeValue("LOCALPORT", LocalPort);
            config.Element("COMMUNICATION").SetAttributeValue("SERVICEPORT", Service.WCFPort);
            config.Element("CUSTOMERDISPLAY").Element("BEGINTRANSACTION").SetAttributeValue("LINE1", "Bine ati venit");
            config.Element("EXCLUDEDFISCALDEVICES").ReplaceNodes(new XElement("ITEM", new XAttribute("NAME", "FP-700")));
            config.Save(file);
        }

        /// <summary>
        /// Pumps the test thread's messages (the views and the UI's service calls may post to it) until
        /// the condition holds or 20 s pass.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            var wait = Stopwatch.StartNew();
            while (!condition() && wait.ElapsedMilliseconds < 20000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        public void Dispose()
        {
            LocalService.Instance.OnStop();
            Service.Dispose();
        }
    }

    [CollectionDefinition("UI")]
    public class UiCollection : ICollectionFixture<RunningUi>
    {
    }
}
