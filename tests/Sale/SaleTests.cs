using System.Collections.Generic;
using System.Linq;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Tests.UI;
using static brimelio.FiscalPOS.Tests.UI.RunningUi;
using brimelio.FiscalPOS.UI.ViewModels;
using DatecsPrinter;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Sale
{
    /// <summary>
    /// The sale screen's view model as the view drives it, against the service and the printer
    /// stand-in. The receipt begins behind the licence check (opened at the module's receipt step);
    /// the UI's message boxes are read and answered Yes (RunningUi.WithMainView).
    /// </summary>
    [Collection("UI")]
    public class SaleTests
    {
        private readonly Printer _printer;
        private readonly List<string> _messages = new List<string>();

        public SaleTests(RunningUi ui)
        {
            _printer = ui.Printer;
            _printer.Plus[1] = new Plu { Name = "Paine", Price = 4.5m, Vat = "1", Dept = "1", Group = "1", PriceType = "0", Unit = "0" };
            _printer.Plus[2] = new Plu { Name = "Lapte", Price = 6.2m, Vat = "1", Dept = "1", Group = "1", PriceType = "0", Unit = "0" };
        }

        private static PLUSaleViewModel Open(ReceiptInfo receipt)
        {
            var sale = new PLUSaleViewModel(receipt);
            Run(sale.LoadData().ContinueWith(t => t.IsCompleted));
            return sale;
        }

        [Fact]
        public void TwoPLUsPaidInCashPrintTheReceiptAPaymentBelowItsTotalKeepsItOpen()
        {
            WithMainView(_messages, () =>
            {
                Core.Instance.FiscalModule.FiscalReceiptOpen(new FiscalReceiptArgument { ProcessType = FiscalReceiptProcessType.Open });
                PLUSaleViewModel sale = Open(PLUSaleViewModel.LiveReceiptInfo());
                Assert.Equal(new[] { "Bine ati venit", "" }, _printer.Display.Select(l => l.Trim()));

                Assert.True(Run(sale.AddItem(sale.PLUs[0], 20m)));
                // The display's 20 columns show the amount whole.
                Assert.EndsWith("90.00", _printer.Display[1].Trim());
                Assert.True(Run(sale.AddItem(sale.PLUs[1], 1m)));
                Assert.Equal("Lapte", _printer.Display[0].Trim());
                Assert.Equal(96.2m, sale.TotalAmount);

                sale.Payments.Single(p => p.IsCash()).Amount = 10m;
                Assert.False(Run(sale.Pay()));
                Assert.Contains("mai mica decat valoarea bonului", _messages.Last());

                // The operator goes on with the open receipt on a new sale screen and pays its total.
                ReceiptInfo open = PLUSaleViewModel.LiveReceiptInfo();
                Assert.Equal(2u, open.ItemsCount);
                PLUSaleViewModel continued = Open(open);
                continued.Payments.Single(p => p.IsCash()).Amount = continued.TotalAmount;
                Assert.True(Run(continued.Pay()));

                Assert.Equal((uint)_printer.LastReceipt.Slip, continued.SlipNumber);
                Assert.Equal(96.2m, _printer.LastReceipt.Sale);
                Assert.Equal(new[] { "Va multumim", "" }, _printer.Display.Select(l => l.Trim()));

                // Once the device's registration is refused, the screen's receipt does not open.
                Core.Instance.FiscalModule.ActiveFiscalDeviceNumber = _printer.SerialNumber;
                Driver.License.Core.Instance.TryRegister(true);
                PLUSaleViewModel next = Open(PLUSaleViewModel.LiveReceiptInfo());
                Assert.False(Run(next.AddItem(next.PLUs[0], 1m)));
                Assert.Contains(_printer.SerialNumber, _messages.Last());
                Assert.Null(_printer.Receipt);
            });
        }
    }
}
