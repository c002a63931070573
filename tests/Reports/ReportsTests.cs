/*
 * Runs each job of the reports screen through its real tabs and buttons inside WithMainView, then
 * checks the preview box, the files written to a folder, the printer's documents or the messages
 * raised. The constructor closes days through the service until the printer has at least two Z
 * reports. It also points Settings.FolderDefaultPath at a fresh temp folder, which Dispose
 * deletes. OnScreen builds a new ReportsView for each test and stores it in _view, which Field and
 * Run read, so those helpers work only inside the test callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Tests.UI;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Views;
using DatecsPrinter;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Reports
{
    /// <summary>
    /// The reports screen (ReportsView over ReportsViewModel) run as the operator runs it, with the main
    /// window, against the service and the printer stand-in, which holds two Z reports at least. The
    /// messages are read and closed as they open; the folder dialog is accepted on the default folder.
    /// </summary>
    [Collection("UI")]
    public class ReportsTests : IDisposable
    {
        private readonly Printer _printer;
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Unique per instance; xUnit creates a new class instance for each test, so each test gets
        /// its own empty folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "reports-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set by OnScreen; null until a test's screen has been built.
        /// </summary>
        private ReportsView _view;

        public ReportsTests(RunningUi ui)
        {
            _printer = ui.Printer;
            // The loop ends only because each Z report raises ZNumber by one; a printer that
            // already has two is left as it is.
            while (_printer.ZNumber < 2)
                Assert.Empty(ui.Service.CommandExec(DriverCommandType.CurrentBusinessDayReport, new CurrentBusinessDayReportArgument { ReportType = CurrentBusinessDayReportType.Z }).Errors);
            Directory.CreateDirectory(_folder);
            // A global setting, so every later save dialog defaults to this test's folder.
            Settings.FolderDefaultPath = _folder;
        }

        /// <summary>The screen in a window, with the main window (RunningUi.WithMainView).</summary>
        private void OnScreen(Action test)
        {
            RunningUi.WithMainView(_messages, () =>
            {
                using (var window = new Form())
                {
                    _view = new ReportsView();
                    // The window takes the view's designed size so that its controls lay out as
                    // they do on screen.
                    window.Size = _view.Size;
                    window.Controls.Add(_view);
                    window.Show();
                    test();
                }
            });
        }

        private T Field<T>(string name)
        {
            return RunningUi.Field<T>(_view, name);
        }

        /// <summary>Clicks the button of the tab, then pumps the UI until the condition holds and the screen is not busy.</summary>
        private void Run(string tab, string button, Func<bool> done)
        {
            var tabs = Field<TabControl>("tabReports");
            // The tab is found by its caption; Single throws if no tab, or more than one, matches.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == tab);
            // Lets the tab switch be processed before its buttons are used.
            Application.DoEvents();
            // The buttons sit inside the first control of the tab page, not on the page itself.
            tabs.SelectedTab.Controls[0].Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
            // Waiting for IsBusy as well ensures the job has finished, not only begun producing
            // output.
            RunningUi.WaitFor(() => done() && !FiscalPOS.UI.Program.MainPage.IsBusy);
        }

        [Fact]
        public void FiscalMemoryReportByZAsTextShowsTheZReports()
        {
            OnScreen(() =>
            {
                Field<NumericUpDown>("nudFMEndZ").Value = 2;
                // The combo index is cast from the output enum, so its items are taken to follow
                // the enum's order.
                Field<ComboBox>("cmbFMOutput").SelectedIndex = (int)FiscalMemoryReportOutputType.Text;

                Run("Memorie fiscala", "Executa", () => !string.IsNullOrEmpty(Field<TextBox>("txtPreview").Text));

                string text = Field<TextBox>("txtPreview").Text;
                // Z numbers appear four digits wide, so Z 1 shows as "Z 0001".
                Assert.Contains("Z 0001", text);
                Assert.Contains("Z 0002", text);
                Assert.Empty(_messages);
            });
        }

        [Fact]
        public void ElectronicJournalOfTodaysFiscalReceiptsAsTextShowsTheReceiptPrinted()
        {
            OnScreen(() =>
            {
                var receipt = new FiscalReceiptArgument { ProcessType = FiscalReceiptProcessType.Bulk };
                receipt.NewDetailItem(Item.NewItem(ItemType.Order, new Order { ProductName = "Cozonac", SalePriceWithVAT = 5m, Quantity = 2m, VATCategoryIndex = 1 }));
                receipt.NewPayment(new Payment { Code = "0", Amount = 10m });
                // A receipt of 2 at 5, paid with 10 in cash, is printed directly through the
                // fiscal module so that today's journal has a receipt to show.
                Core.Instance.FiscalModule.FiscalReceiptBulk(receipt);
                var type = Field<ComboBox>("cmbEJType");
                // The report type is looked up by its value among the combo's items rather than
                // cast to an index.
                type.SelectedIndex = type.Items.Cast<EnumHelper<ElectronicJournalReportType>>().ToList().FindIndex(t => t.Value == ElectronicJournalReportType.FiscalReceipts);
                Field<ComboBox>("cmbEJPeriod").SelectedIndex = (int)ElectronicJournalPeriodType.Date;
                Field<ComboBox>("cmbEJOutput").SelectedIndex = (int)ElectronicJournalOutputType.Text;

                Run("Jurnal electronic", "Executa", () => !string.IsNullOrEmpty(Field<TextBox>("txtPreview").Text));

                Assert.Contains("Cozonac", Field<TextBox>("txtPreview").Text);
                Assert.Contains("BON FISCAL", Field<TextBox>("txtPreview").Text);
            });
        }

        [Fact]
        public void ZReportValidatedFromThePrintersJournalIsShownValid()
        {
            OnScreen(() =>
            {
                Field<ComboBox>("cmbEJOutput").SelectedIndex = (int)ElectronicJournalOutputType.Text;

                // The label starts empty; any text means the validation has finished.
                Run("Jurnal electronic", "Valideaza Z", () => Field<Label>("lblEJValidZ").Text != "");

                Assert.Equal("Raport Z valid", Field<Label>("lblEJValidZ").Text);
                Assert.Contains("RAPORT Z", Field<TextBox>("txtPreview").Text);
            });
        }

        [Fact]
        public void ANAFDataByZSavedToTheChosenFolderWritesOneFileAZ()
        {
            OnScreen(() =>
            {
                Field<NumericUpDown>("nudANAFEndZ").Value = 2;

                Run("Date ANAF", "Salveaza", () => _messages.Contains("Datele au fost salvate in calea specificata."));

                string fm = _printer.FiscalNumber;
                // One file per Z report, named from the printer's fiscal number and the four-digit
                // Z number; the range 1 to 2 gives exactly two files.
                Assert.Equal(new[] { fm + "_Z0001.xml", fm + "_Z0002.xml" }, Directory.GetFiles(_folder).Select(Path.GetFileName).OrderBy(f => f));
                Assert.Contains("nr=\"2\"", File.ReadAllText(Path.Combine(_folder, fm + "_Z0002.xml")));
            });
        }

        [Fact]
        public void PLUAndOperatorReportsArePrinted()
        {
            OnScreen(() =>
            {
                // A known PLU at number 7 gives the report over PLUs 1 to 10 a line to wait for.
                _printer.Plus[7] = new Plu { Name = "Lapte", Price = 6.2m, Vat = "1", Dept = "1", Group = "1", PriceType = "0", Unit = "0" };
                Field<NumericUpDown>("nudEndPLU").Value = 10;
                Field<NumericUpDown>("nudEndUser").Value = 2;

                Run("PLU", "Tipareste", () => _printer.Docs.ToArray().Any(d => d.Lines.Any(l => l.StartsWith("PLU 7 Lapte"))));
                Run("Operatori", "Tipareste", () => _printer.Docs.ToArray().Any(d => d.Lines.Contains("OPERATOR 2 Operator 2")));

                Assert.Empty(_messages);
            });
        }

        [Fact]
        public void DailyXReportIsPrinted()
        {
            OnScreen(() =>
            {
                // The counts are taken before the X report, which adds a document but must not
                // advance ZNumber.
                int z = _printer.ZNumber, docs = _printer.Docs.Count;

                Run("Rapoarte zilnice", "Raport X", () => _printer.Docs.ToArray().Skip(docs).Any(d => d.Lines.Contains("RAPORT X")));

                Assert.Equal(z, _printer.ZNumber);

                Assert.Empty(_messages);
            });
        }

        [Fact]
        public void PeriodsEndingBeforeTheirStartAreRefusedWithTheServicesMessage()
        {
            OnScreen(() =>
            {
                int docs = _printer.Docs.Count;
                Field<NumericUpDown>("nudStartUser").Value = 5;
                Field<NumericUpDown>("nudEndUser").Value = 2;

                // The range 5 to 2 ends before it starts; the service's message gives the allowed
                // range.
                Run("Operatori", "Tipareste", () => _messages.Any());

                Assert.StartsWith("Conflict interval ID utilizator; intervalul posibil: 1 - 30", _messages.Single());
                // Only documents printed after the refusal are searched for an operator report.
                Assert.DoesNotContain(_printer.Docs.ToArray().Skip(docs), d => d.Lines.Any(l => l.StartsWith("OPERATOR")));

                // A fiscal memory period from Z 2 back to Z 1: the device refuses the range.
                _messages.Clear();
                Field<NumericUpDown>("nudFMStartZ").Value = 2;
                Field<NumericUpDown>("nudFMEndZ").Value = 1;
                Field<ComboBox>("cmbFMOutput").SelectedIndex = (int)FiscalMemoryReportOutputType.Text;

                Run("Memorie fiscala", "Executa", () => _messages.Any());

                // The refusal for the fiscal memory range comes from the device, through the same
                // message path as the service's.
                Assert.StartsWith("Eroare memorie fiscala: Zona de memorie gresita in MF", _messages.Single());
            });
        }

        public void Dispose()
        {
            // Removes the folder recursively, together with any files written to it.
            Directory.Delete(_folder, true);
        }
    }
}
