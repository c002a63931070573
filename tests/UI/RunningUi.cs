using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using brimelio.FiscalPOS.Tests.Common;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Views;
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

        /// <summary>A view's private field, such as one of its controls.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Clicks the button with this text, wherever it stands in the view.</summary>
        public static void Click(Control view, string text)
        {
            foreach (Control child in view.Controls)
                if (child is Button && child.Text == text)
                    ((Button)child).PerformClick();
                else
                    Click(child, text);
        }

        public static T Run<T>(Task<T> task)
        {
            WaitFor(() => task.IsCompleted);
            return task.Result;
        }

        public static void Run(Task task)
        {
            WaitFor(() => task.IsCompleted);
            task.Wait();
        }

        /// <summary>
        /// Runs the test with the main window, as the program has it (the busy flag, the owner of the
        /// messages). The modal forms are answered as they open: a message box Yes (its text is added
        /// to messages), any other dialog OK (null is added), so a folder dialog takes its default
        /// folder. The views' continuations come back to this thread through the main window: Mono's
        /// WinForms context would send them to the first thread that made a control, which may be
        /// another test's. The handlers and commands that the test started (async void) end before
        /// the main window does, as xunit waits for them in a test without it.
        /// </summary>
        public static void WithMainView(List<string> messages, Action test)
        {
            var context = SynchronizationContext.Current;
            var main = new MainView();
            var mainContext = new MainViewContext(main);
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(mainContext);
            var answer = new System.Windows.Forms.Timer { Interval = 50 };
            answer.Tick += (s, e) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    messages.Add(text == null ? null : (string)text.GetValue(dialog));
                    dialog.DialogResult = text == null ? DialogResult.OK : DialogResult.Yes;
                }
            };
            answer.Start();
            try
            {
                test();
                WaitFor(() => mainContext.Running == 0);
            }
            finally
            {
                answer.Dispose();
                main.Dispose();
                FiscalPOS.UI.Program.MainPage = null;
                SynchronizationContext.SetSynchronizationContext(context);
                WindowsFormsSynchronizationContext.AutoInstall = true;
            }
        }

        /// <summary>A call ending after its test (the main window's registration) ends on a pool thread.</summary>
        private class MainViewContext : SynchronizationContext
        {
            private readonly MainView _main;
            public int Running;

            public MainViewContext(MainView main)
            {
                _main = main;
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref Running);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref Running);
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (_main.IsDisposed)
                    ThreadPool.QueueUserWorkItem(_ => d(state));
                else
                    _main.BeginInvoke(d, state);
            }
        }

        public void Dispose()
        {
            Service.Dispose();
        }
    }

    [CollectionDefinition("UI")]
    public class UiCollection : ICollectionFixture<RunningUi>
    {
    }
}
