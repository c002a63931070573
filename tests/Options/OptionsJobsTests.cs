/*
 * Exercises the options pages end to end: each test builds a page, OptionsView or an
 * OptionsViewModel, then drives it through the grid and buttons or calls its Load/Save tasks
 * directly through Run. The result is checked on ui.Printer, in the service's config file and log,
 * or in the messages the UI raised. Tests that need message boxes run inside WithMainView, which
 * collects them into the messages list. Tests that change printer state (VAT rates, the fiscalized
 * flag, the connection) put it back in finally blocks, because the UI collection shares one
 * RunningUi and its Printer across all these tests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Tests.UI;
using static brimelio.FiscalPOS.Tests.UI.RunningUi;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;
using brimelio.FiscalPOS.UI.Views;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Options
{
    /// <summary>
    /// The options pages' jobs through the view models OptionsView gives its pages, against the service
    /// and the printer stand-in.
    /// </summary>
    [Collection("UI")]
    public class OptionsJobsTests
    {
        /// <summary>
        /// Shared fixture of the UI collection; its Printer and Service outlive each test, so state
        /// changed here must be restored.
        /// </summary>
        private readonly RunningUi ui;
        /// <summary>
        /// Passed to WithMainView, which gathers the UI's messages into it; tests wait for a given
        /// text or assert that it stays empty.
        /// </summary>
        private readonly List<string> messages = new List<string>();

        public OptionsJobsTests(RunningUi ui)
        {
            this.ui = ui;
        }

        /// <summary>The page in a window, once its grid is bound, as OptionsView shows it.</summary>
        private static void OnScreen(OptionsPageView page, string grid, Action<DataGridView> test)
        {
            // Disposing the form at the end of the using also disposes the page added to it, so a
            // page object is shown only once.
            using (var form = new Form { Size = new System.Drawing.Size(800, 660) })
            {
                page.Dock = DockStyle.Fill;
                form.Controls.Add(page);
                form.Show();
                var view = Field<DataGridView>(page, grid);
                // Rows arrive after the page loads its data; more than one row is needed because
                // the tests work on row index 1.
                RunningUi.WaitFor(() => view.Rows.Count > 1);
                test(view);
            }
        }

        /// <summary>Types the value into the cell as the operator does (F2, the text, Enter).</summary>
        private static void Edit(DataGridView grid, int row, string column, string value)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            // BeginEdit returns false for a read-only cell, so this assert fails when the column
            // cannot be edited.
            Assert.True(grid.BeginEdit(true));
            grid.EditingControl.Text = value;
            // EndEdit commits the typed text into the bound row; false means the grid refused the
            // value.
            Assert.True(grid.EndEdit());
        }

        [Fact]
        public void PrinterVatRateEditedInTheGridReachesThePrinter()
        {
            WithMainView(messages, () =>
            {
                // The printer takes new rates on a closed day only.
                Assert.Empty(ui.Service.CommandExec(DriverCommandType.CurrentBusinessDayReport, new CurrentBusinessDayReportArgument { ReportType = CurrentBusinessDayReportType.Z }).Errors);
                // rate keeps the printer's rate at index 1, both for the edit and for putting it
                // back in the finally block.
                var page = new VatRatesView(new OptionsViewModel());
                decimal rate = ui.Printer.VatRates[1];
                try
                {
                    OnScreen(page, "grdPrinter", grid =>
                    {
                        // With a rate of 9 the cell receives "10"; decimal.ToString follows the
                        // current culture.
                        Edit(grid, 1, "Rate", (rate + 1).ToString());
                        Click(page, "Salveaza cotele imprimantei");

                        // The save reaches the printer asynchronously, so the test passes only
                        // once the printer holds the incremented rate.
                        RunningUi.WaitFor(() => ui.Printer.VatRates[1] == rate + 1);
                    });
                }
                finally
                {
                    // The printer's rates differ from the system's now: back as they were.
                    page.ViewModel.CRVATCategories[1].Rate = rate;
                    // Writing the old rate back through the same view model returns the printer's
                    // rates to their state before the test.
                    Run(page.ViewModel.SaveVAT(false));
                }
            });
        }

        [Fact]
        public void VatConflictOpensTheVatRatesWithoutShowingItsMessageAgain()
        {
            WithMainView(messages, () =>
            {
                // Raising the printer's rate by one makes it differ from the system's rate, which
                // is the conflict this view is opened for.
                ui.Printer.VatRates[1] += 1;
                try
                {
                    // As MainView.ShowOption opens it on a VAT conflict.
                    var options = new OptionsView();
                    // The VAT page is selected before the view is on screen; it opens when the
                    // view loads.
                    options.SelectVatOnError(ResponseCodeType.CRVATFault);
                    using (var form = new Form())
                    {
                        form.Controls.Add(options);
                        form.Show();

                        // CRVATCategories stays null until the rates have been read.
                        RunningUi.WaitFor(() => options.ViewModel.CRVATCategories != null);
                        // The page shows the printer's changed rate, not the system's.
                        Assert.Equal(ui.Printer.VatRates[1], options.ViewModel.CRVATCategories[1].Rate);
                        // Exactly one VatRatesView among the view's grandchild controls, so the
                        // page was created only once.
                        Assert.Single(options.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<VatRatesView>());
                        // No message box was raised, so the conflict message is not shown a second
                        // time.
                        Assert.Empty(messages);
                    }
                }
                finally
                {
                    ui.Printer.VatRates[1] -= 1;
                    // Reloading the VAT rates after undoing the change lets the system and the
                    // printer agree again for later tests.
                    Run(new OptionsViewModel().LoadVAT());
                }
            });
        }

        [Fact]
        public void DeviceOptionSavedIsReadBack()
        {
            var options = new OptionsViewModel();
            Run(options.LoadOptions());
            // Negating the stored value, with null counting as false, guarantees that the save
            // changes something the reread can detect.
            bool printBarCode = !options.Options.PrintBarCode.GetValueOrDefault();

            options.Options.PrintBarCode = printBarCode;
            Assert.NotNull(Run(options.SaveOptions()));

            // A separate view model loads the options again, so the check does not rest on the
            // first object's state.
            var reread = new OptionsViewModel();
            Run(reread.LoadOptions());
            Assert.Equal(printBarCode, reread.Options.PrintBarCode);
        }

        [Fact]
        public void CommunicationSavedReachesTheServiceConfigFile()
        {
            var options = new OptionsViewModel();
            Run(options.LoadCommunication());
            string configFile = Path.Combine(Core.ApplicationPath(), Definition.CashRegisterServiceConfigFileName);
            string logFile = Path.Combine(Core.ApplicationPath(), "Logs", "brimelio.FiscalPOS.Service", "brimelio.FiscalPOS.Service.log");
            // Counts the service log lines that announce a config reload; the count taken before
            // the save lets the cleanup wait for the reload caused by the restore.
            Func<int> reloads = () => File.ReadAllLines(logFile).Count(line => line.Contains("Config file changed, reloading"));
            int reloaded = reloads();
            try
            {
                options.CommunicationRS232.Port = 3;
                options.CommunicationRS232.BaudRate = 115200;
                Assert.NotNull(Run(options.SaveCommunication(true)));

                // The file is read straight from disk, so the check covers what the service itself
                // will load.
                var connection = XElement.Load(configFile).Element("CR").Element("Connection");
                Assert.Equal("0", (string)connection.Attribute("Type"));
                Assert.Equal("3", (string)connection.Attribute("Port"));
                Assert.Equal("115200", (string)connection.Attribute("BaudRate"));
            }
            finally
            {
                // Back to the printer stand-in, once the service has taken the file again.
                Run(options.SaveCommunication(false));
                // Waits until the log shows one more reload than before the test, meaning the
                // service has taken the restored file.
                RunningUi.WaitFor(() => reloads() > reloaded);
                var reconnect = Stopwatch.StartNew();
                // A further fixed three seconds gives the service time to reconnect to the printer
                // before it is used again.
                RunningUi.WaitFor(() => reconnect.ElapsedMilliseconds > 3000);
                // Loading the VAT rates succeeds only if the printer answers over the restored
                // connection.
                Run(options.LoadVAT());
                Assert.NotNull(options.CRVATCategories);
            }
        }

        [Fact]
        public void OperatorRenamedInTheGridAndItsPasswordChanged()
        {
            WithMainView(messages, () =>
            {
                var page = new OperatorsView(new OptionsViewModel());
                OnScreen(page, "grdUsers", grid =>
                {
                    grid.CurrentCell = grid.Rows[1].Cells["ID"];
                    // The ID column must refuse editing.
                    Assert.False(grid.BeginEdit(true));
                    Edit(grid, 1, "Name", "Casier Doi");
                    Click(page, "Salveaza numele");
                    RunningUi.WaitFor(() => messages.Contains("Salvare efectuata."));
                    // Params keys join the parameter name and the operator number with a bar; row
                    // 1 of the grid is operator 1 here, and the name is compared trimmed.
                    Assert.Equal("Casier Doi", ui.Printer.Params["OperName|1"].Trim());

                    Field<TextBox>(page, "txtOldPassword").Text = "0000";
                    Field<TextBox>(page, "txtNewPassword").Text = "4321";
                    Click(page, "Schimba parola");
                    RunningUi.WaitFor(() => messages.Contains("Parola salvata."));
                    Assert.Equal("4321", ui.Printer.Params["OperPasw|1"]);
                });
            });
        }

        [Fact]
        public void NetworkValuesSaved()
        {
            WithMainView(messages, () =>
            {
                // The model is set before NetworkView is created, so the view loads for that
                // model.
                Static.ECRModel = Settings.ExcludedFiscalDevices.First();
                using (var form = new Form())
                {
                    var network = new NetworkView();
                    form.Controls.Add(network);
                    form.Show();
                    // NetworkItem stays null until the network settings have loaded.
                    RunningUi.WaitFor(() => network.ViewModel.NetworkItem != null);

                    Field<MaskedTextBox>(network, "txtLanIp").Text = "192.168.0.150";
                    Click(network, "Salveaza");

                    RunningUi.WaitFor(() => messages.Contains("Salvare efectuata."));
                    // The typed address must reach the printer's LAN_IP parameter at index 0.
                    Assert.Equal("192.168.0.150", ui.Printer.Params["LAN_IP|0"]);
                }
            });
        }

        [Fact]
        public void ServiceDateWritten()
        {
            WithMainView(messages, () =>
            {
                var service = new ServiceSettingsViewModel();
                // The view model loads by itself; the test also waits for the main page to be idle
                // before writing.
                RunningUi.WaitFor(() => service.ServiceSettings != null && !FiscalPOS.UI.Program.MainPage.IsBusy);

                service.SetServiceDate(new DateTime(2027, 3, 15), "Revizie");
                // The service message is waited on as the sign that the write is done; the date is
                // checked through a fresh reread.
                RunningUi.WaitFor(() => ui.Printer.Params["ServMessage|0"].Trim() == "Revizie" && !FiscalPOS.UI.Program.MainPage.IsBusy);

                var reread = new ServiceSettingsViewModel();
                RunningUi.WaitFor(() => reread.ServiceSettings != null);
                // Only the date part is compared, so the time of day that comes back is ignored.
                Assert.Equal(new DateTime(2027, 3, 15), reread.ServiceSettings.ServiceDate.Value.Date);
            });
        }

        /// <summary>
        /// Marks the printer unfiscalized, loads its fiscalization data and fills it with company
        /// details and a ten-digit series; each caller sets Fiscalized back to true in a finally
        /// block.
        /// </summary>
        private OptionsViewModel UnfiscalizedPrinter()
        {
            ui.Printer.Fiscalized = false;
            var options = new OptionsViewModel();
            Run(options.LoadFiscalization());
            var info = options.FiscalizationInfo;
            info.CompanyName = "SC EXEMPLU SRL";
            info.CompanyAddress1 = "STR. NOUA NR. 2";
            info.VatRegistered = true;
            info.TaxNumber = "C.I.F.:RO7654321";
            info.FiscalNumber = "4400000002";
            return options;
        }

        [Fact]
        public void FiscalizationTestOnTheLoadedDataPrintsTheTaxNumberWithinItsMask()
        {
            WithMainView(messages, () =>
            {
                using (var form = new Form())
                {
                    var page = new FiscalizationView(new OptionsViewModel());
                    form.Controls.Add(page);
                    form.Show();
                    RunningUi.WaitFor(() => page.ViewModel.FiscalizationInfo != null);
                    // Only lines printed after this count are searched, so earlier output cannot
                    // satisfy the wait.
                    int paper = ui.Printer.Paper.Count;

                    Click(page, "Test");

                    RunningUi.WaitFor(() => ui.Printer.Paper.Skip(paper).Any(line => line.Trim() == "C.I.F.:" + ui.Printer.TaxNumber));
                }
            });
        }

        [Fact]
        public void FiscalizationWriteFiscalizesThePrinter()
        {
            var options = UnfiscalizedPrinter();
            try
            {
                // A null result means success; a refusal returns its message, as the next test
                // checks.
                Assert.Null(Run(options.Fiscalization(FiscalizationArgumentType.Write)));

                Assert.True(ui.Printer.Fiscalized);
                Assert.Equal("4400000002", ui.Printer.FiscalNumber);
                Assert.True(options.FiscalizationInfo.IsFiscalized);
            }
            finally
            {
                // Restored even when an assert fails, so later tests find a fiscalized printer.
                ui.Printer.Fiscalized = true;
            }
        }

        [Fact]
        public void FiscalSeriesOfWrongLengthStopsTheFiscalizationWithItsMessage()
        {
            var options = UnfiscalizedPrinter();
            try
            {
                // Nine digits, one short of the ten the message requires, so the write must stop
                // before reaching the printer.
                options.FiscalizationInfo.FiscalNumber = "440000000";

                Assert.Equal("Seria fiscala trebuie sa contina 10 cifre", Run(options.Fiscalization(FiscalizationArgumentType.Write)));
                Assert.False(ui.Printer.Fiscalized);
            }
            finally
            {
                ui.Printer.Fiscalized = true;
            }
        }
    }
}
