/*
 * Runs the dashboard and login view models, and a few views, against the in-process service and
 * test printer that the shared RunningUi fixture starts. Tests in the UI collection run one after
 * another and share that fixture. For that reason each constructor resets the printer clock to 30
 * minutes ahead and clears the thread's synchronization context. Commands finish on other threads,
 * so tests poll with RunningUi.WaitFor, which pumps messages, instead of awaiting. Tests that need
 * the main window, with its dialogs answered and its notifications, run inside
 * RunningUi.WithMainView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.Driver;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Tests.Common;
using brimelio.FiscalPOS.UI.Controls;

using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Services;
using brimelio.FiscalPOS.UI.ViewModels;
using brimelio.FiscalPOS.UI.Views;
using Xunit;

namespace brimelio.FiscalPOS.Tests.UI
{
    /// <summary>
    /// The dashboard's and the login's jobs through their view models, against the service and the
    /// printer stand-in; the notifications through MainView's local service.
    /// </summary>
    [Collection("UI")]
    public class UiJobsTests
    {
        private readonly RunningUi ui;

        public UiJobsTests(RunningUi ui)
        {
            this.ui = ui;
            // A 30-minute offset gives the clock tests a known gap between printer and system
            // time; tests that set the clock or change the offset rely on this reset for the next
            // test.
            ui.Printer.ClockOffset = TimeSpan.FromMinutes(30);
            // The view models' awaits resume on the thread pool, not on a WinForms context that
            // Mono would send to the first thread that made a control (another test's).
            SynchronizationContext.SetSynchronizationContext(null);
        }

        /// <summary>
        /// LoadData reports through its callback, and null means it is still running, so the wait
        /// ends on either outcome and the assert then requires success.
        /// </summary>
        private static DashboardViewModel LoadedDashboard()
        {
            var dashboard = new DashboardViewModel();
            bool? loaded = null;
            dashboard.LoadData(ok => loaded = ok);
            RunningUi.WaitFor(() => loaded != null);
            Assert.True(loaded);
            return dashboard;
        }

        [Fact]
        public void DashboardLoadReadsTheModelTheClocksAndTheFiscalData()
        {
            var dashboard = LoadedDashboard();

            Assert.False(string.IsNullOrEmpty(Static.ECRModel));
            // Compared to zero decimal places, so the seconds that pass between the two clock
            // reads still round to 30.
            Assert.Equal(30, (dashboard.ClockValues.PrinterClock - dashboard.ClockValues.SystemClock).TotalMinutes, 0);
            Assert.Contains(ui.Printer.FiscalNumber, dashboard.FiscalizationInfo.Formatted());
            // The tax number followed by a line break shows the CUI field ends its own line in the
            // formatted text.
            Assert.Contains("CUI: " + ui.Printer.TaxNumber + Environment.NewLine, dashboard.FiscalizationInfo.Formatted());
            Assert.NotNull(dashboard.Profile);
            Assert.True(dashboard.ServiceQueueEnabled);
        }

        [Fact]
        public void ReadClocksShowsThePrinterClock()
        {
            var dashboard = new DashboardViewModel();
            // Kept to detect completion: the wait below ends once ClockValues no longer equals
            // this value.
            var before = dashboard.ClockValues;

            dashboard.GetSystemInfoCommand.Execute();

            RunningUi.WaitFor(() => dashboard.ClockValues != before);
            Assert.Equal(30, (dashboard.ClockValues.PrinterClock - dashboard.ClockValues.SystemClock).TotalMinutes, 0);
            Assert.Contains(dashboard.ClockValues.PrinterClock.ToString("HH:mm"), dashboard.ClockValues.PrinterClockString);
        }

        [Fact]
        public void SetPrinterClockSetsItToTheSystemClock()
        {
            var dashboard = LoadedDashboard();

            dashboard.SetClockValuesCommand.Execute();

            // Setting the printer from the system clock brings the test printer's offset close to
            // zero; the 5 s margin allows for time passing between the reads.
            RunningUi.WaitFor(() => Math.Abs(ui.Printer.ClockOffset.TotalSeconds) < 5);
        }

        [Fact]
        public void ClockConflictShowsItsMessageAndStaysOnTheDashboardWhoseClockCommandSetsTheClock()
        {
            var messages = new List<string>();
            RunningUi.WithMainView(messages, () =>
            {
                // A two-hour offset makes loading report a CRDateTimeFault, whose message box text
                // WithMainView records in messages.
                ui.Printer.ClockOffset = TimeSpan.FromHours(2);
                var dashboard = LoadedDashboard();

                Assert.Contains(messages, message => message.Contains("CRDateTimeFault"));
                // No OptionsView anywhere under the main page means the fault left the program on
                // the dashboard.
                Assert.Empty(FiscalPOS.UI.Program.MainPage.Controls.Find("OptionsView", true));
                dashboard.SetClockValuesCommand.Execute();
                RunningUi.WaitFor(() => Math.Abs(ui.Printer.ClockOffset.TotalSeconds) < 5);
            });
        }

        [Fact]
        public void AboutShowsTheVersionsAtItsFirstOpening()
        {
            // As MainView adds it to its window, shown.
            using (var form = new Form())
            {
                // Shown before the view is added, as MainView adds it to a visible window;
                // DoEvents then lets the view fill its label.
                form.Show();
                var about = new AboutView();
                form.Controls.Add(about);
                Application.DoEvents();

                Assert.Contains("Versiune driver: " + Definition.DriverVersion, RunningUi.Field<Label>(about, "lblAbout").Text);
            }
        }

        [Fact]
        public void DailyReportsPrintXThenCloseTheDayWithZ()
        {
            var dashboard = new DashboardViewModel();
            // An X report only prints, while a Z report closes the day, so only the Z report moves
            // this counter, by exactly one.
            int z = ui.Printer.ZNumber;

            dashboard.DailyReportCommand.Execute(CurrentBusinessDayReportType.X);
            RunningUi.WaitFor(() => ui.Printer.Paper.Contains("RAPORT X"));
            Assert.Equal(z, ui.Printer.ZNumber);

            dashboard.DailyReportCommand.Execute(CurrentBusinessDayReportType.Z);
            RunningUi.WaitFor(() => ui.Printer.ZNumber == z + 1);
        }

        [Fact]
        public void ServiceSwitchClickedWhileTheServiceDoesNotStartStaysOff()
        {
            // The private static field behind the service port; pointing it at a free port with no
            // listener makes the service unreachable for this test.
            FieldInfo port = typeof(Settings).GetField("serviceCommunicationPort", BindingFlags.NonPublic | BindingFlags.Static);
            RunningUi.WithMainView(new List<string>(), () =>
            {
                port.SetValue(null, RunningService.FreePort());
                try
                {
                    using (var form = new Form { Size = new System.Drawing.Size(1800, 1000) })
                    {
                        var dashboard = new DashboardView();
                        form.Controls.Add(dashboard);
                        form.Show();
                        var sw = RunningUi.Field<SwitchX>(dashboard, "swServiceQueueStatus");
                        var click = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
                        // OnMouseDown and OnMouseUp are protected, so reflection raises the pair a
                        // real click at point (5,5) would.
                        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sw, new object[] { click });
                        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sw, new object[] { click });

                        // With nothing listening on the port the service cannot start, so the
                        // switch must end unchecked.
                        Assert.False(sw.Checked);
                    }
                }
                finally
                {
                    // Restored in finally because Settings is static and the other UI tests still
                    // need the real service port.
                    port.SetValue(null, ui.Service.WCFPort);
                }
            });
        }

        [Fact]
        public void TechnicalReportIsPrinted()
        {
            // Lines printed by earlier tests are skipped, so only this command's output can
            // satisfy the wait.
            int lines = ui.Printer.Paper.Count;

            new DashboardViewModel().FiscalDiagnosticCommand.Execute();

            RunningUi.WaitFor(() => ui.Printer.Paper.Skip(lines).Any(line => line.StartsWith("DIAGNOSTIC")));
        }

        [Fact]
        public void EnableQueueEnablesTheServiceQueue()
        {
            // Starting from disabled shows that the command, not an earlier state, turned the
            // queue on.
            Core.Instance.QueueEnabled = false;
            var dashboard = new DashboardViewModel();

            dashboard.EnableQueueCommand.Execute();

            RunningUi.WaitFor(() => dashboard.ServiceQueueEnabled);
            Assert.True(Core.Instance.QueueEnabled);
        }

        [Fact]
        public void LoginAcceptsTheOperatorsPasswordOnly()
        {
            var login = new UserLoginViewModel();
            bool loaded = false;
            // Completion is signalled by a PropertyChanged named "OnLoad"; the |= keeps the flag
            // once it is set.
            login.PropertyChanged += (s, e) => loaded |= e.PropertyName == "OnLoad";

            login.OnLoad();
            RunningUi.WaitFor(() => loaded);
            var user = login.Users[0];

            // With the first user's ID, a wrong password yields null and "0000" yields that same
            // user.
            Assert.Null(login.ValidateUser(user.ID, "1234"));
            Assert.Equal(user.ID, login.ValidateUser(user.ID, "0000").ID);
        }

        [Fact]
        public void ServiceErrorReachesTheNotificationLogThroughLocalService()
        {
            RunningUi.WithMainView(new List<string>(), () =>
            {
                // Registered again off the test thread: under Mono an await on a thread that made a
                // control resumes on the first such thread, which may be another test's.
                var registered = Task.Run(() => RemoteService.Instance.Register());
                // The registration must finish before counting, or the notification could arrive
                // before the local service is listening.
                RunningUi.WaitFor(() => registered.IsCompleted);
                // Entries already in the log are skipped, so only a notification raised by the
                // call below can match.
                int count = Static.NotificationLog.Count;

                // An empty argument makes the service raise the same refusal as in ServiceTests;
                // the UI's local service must carry its message into NotificationLog.
                Task.Run(() => ui.Service.CommandExec(DriverCommandType.SystemConfig, ""));

                RunningUi.WaitFor(() => Static.NotificationLog.Skip(count).Any(n => n.Message == "metoda apelata fara argument"));
            });
        }

        [Fact]
        public void SettingsAreReadFromTheFileBesideTheProgram()
        {
            // These values come from the settings file that RunningUi rewrote before any UI code
            // read it.
            Assert.Equal(ui.Service.WCFPort, Settings.ServiceCommunicationPort);
            Assert.Equal(ui.LocalPort, Settings.LocalCommunicationPort);
            Assert.Equal("Bine ati venit", Settings.CustomerDisplayBeginTransactionLine1);
            Assert.Contains("FP-700", Settings.ExcludedFiscalDevices);
            // Read first, as at the program's start, the folder is the one in the file.
            Settings.FolderDefaultPath = System.IO.Path.GetTempPath();
            // With the private field cleared, the getter has to fetch the folder again, so the
            // assert shows the setter stored it somewhere beyond that field.
            typeof(Settings).GetField("folderDefaultPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal(System.IO.Path.GetTempPath(), Settings.FolderDefaultPath);
        }
    }
}
