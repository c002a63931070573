using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Tests.Common;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;
using DatecsPrinter;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Sale
{
    /// <summary>
    /// The sale screen's view model as the view drives it, against the service and the printer
    /// stand-in (a device never registered, so its first receipt proceeds). The UI's message boxes
    /// are read and answered Yes.
    /// </summary>
    public class SaleTests : IDisposable
    {
        private readonly Printer _printer = new Printer();
        private readonly RunningService _service;
        private Form _window;
        private System.Windows.Forms.Timer _answer;
        private readonly List<string> _messages = new List<string>();

        public SaleTests()
        {
            _printer.Start(0);
            _printer.VatRates = new[] { 19m, 9m, 5m, 0m, 0m, 0m, 100.01m };
            _printer.SerialNumber = "DT" + Guid.NewGuid().ToString("N").Substring(0, 6);
            _printer.Plus[1] = new Plu { Name = "Paine", Price = 4.5m, Vat = "1", Dept = "1", Group = "1", PriceType = "0", Unit = "0" };
            _printer.Plus[2] = new Plu { Name = "Lapte", Price = 6.2m, Vat = "1", Dept = "1", Group = "1", PriceType = "0", Unit = "0" };
            _service = new RunningService(_printer.Port);

            string file = Path.Combine(Static.ApplicationPath, "brimelio.FiscalPOS.UI.Config.xml");
            XElement config = XElement.Load(file);
            config.Element("COMMUNICATION").SetAttributeValue("SERVICEPORT", _service.WCFPort);
            config.Save(file);
            typeof(Settings).GetMethod("GetSettings", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// The UI's window on the test's thread: it owns the message boxes, which are read and
        /// answered Yes.
        /// </summary>
        private void ShowWindow()
        {
            _window = new Form();
            _window.Handle.ToString();
            typeof(FiscalPOS.UI.Program).GetProperty("ActiveView").SetValue(null, _window);
            _answer = new System.Windows.Forms.Timer { Interval = 50 };
            _answer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    _messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.DialogResult = DialogResult.Yes;
                }
            };
            _answer.Start();
        }

        private static T Wait<T>(Task<T> task)
        {
            while (!task.IsCompleted)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return task.Result;
        }

        private static PLUSaleViewModel Open(ReceiptInfo receipt)
        {
            var sale = new PLUSaleViewModel(new User { ID = 1 }, receipt);
            Wait(sale.LoadData().ContinueWith(t => t.IsCompleted));
            return sale;
        }

        [Fact]
        public void TwoPLUsPaidInCashPrintTheReceiptAPaymentBelowItsTotalKeepsItOpen()
        {
            ShowWindow();
            PLUSaleViewModel sale = Open(PLUSaleViewModel.LiveReceiptInfo());
            Assert.Equal(new[] { "Bine ati venit", "" }, _printer.Display.Select(l => l.Trim()));

            Assert.True(Wait(sale.AddItem(sale.PLUs[0], 2m)));
            Assert.True(Wait(sale.AddItem(sale.PLUs[1], 1m)));
            Assert.Equal("Lapte", _printer.Display[0].Trim());
            Assert.Equal(15.2m, sale.TotalAmount);

            sale.Payments.Single(p => p.IsCash()).Amount = 10m;
            Assert.False(Wait(sale.Pay()));
            Assert.Contains("mai mica decat valoarea bonului", _messages.Last());

            // The operator goes on with the open receipt on a new sale screen and pays its total.
            ReceiptInfo open = PLUSaleViewModel.LiveReceiptInfo();
            Assert.True(open.IsOpen);
            Assert.Equal(2u, open.ItemsCount);
            PLUSaleViewModel continued = Open(open);
            continued.Payments.Single(p => p.IsCash()).Amount = continued.TotalAmount;
            Assert.True(Wait(continued.Pay()));

            Assert.Equal((uint)_printer.LastReceipt.Slip, continued.SlipNumber);
            Assert.Equal(15.2m, _printer.LastReceipt.Sale);
            Assert.Equal(new[] { "Va multumim", "" }, _printer.Display.Select(l => l.Trim()));

            // The device's registration was refused meanwhile: its next receipt does not open.
            PLUSaleViewModel next = Open(PLUSaleViewModel.LiveReceiptInfo());
            Assert.False(Wait(next.AddItem(next.PLUs[0], 1m)));
            Assert.Contains(_printer.SerialNumber, _messages.Last());
            Assert.Null(_printer.Receipt);
        }

        public void Dispose()
        {
            if (_window != null)
            {
                _answer.Dispose();
                typeof(FiscalPOS.UI.Program).GetProperty("ActiveView").SetValue(null, null);
                _window.Dispose();
            }
            _service.Dispose();
            _printer.Stop();
        }
    }
}
