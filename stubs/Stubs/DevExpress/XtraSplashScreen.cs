// Stand-in for DevExpress.XtraSplashScreen and DevExpress.XtraWaitForm (DevExpress WinForms, not
// served by any package registry here): a wait form shown on its own UI thread, whose caption and
// description can be changed from any thread until it is closed.
using System;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;

namespace DevExpress.XtraWaitForm
{
    public class WaitForm : DevExpress.XtraEditors.XtraForm
    {
        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
        }

        public virtual void SetCaption(string caption)
        {
        }

        public virtual void SetDescription(string description)
        {
        }
    }
}

namespace DevExpress.XtraSplashScreen
{
    public class SplashScreenManager
    {
        private static readonly object locker = new object();
        private readonly WaitForm form;
        private readonly Thread thread;

        private SplashScreenManager(Type formType)
        {
            var shown = new ManualResetEvent(false);
            WaitForm created = null;
            Exception failure = null;
            thread = new Thread(() =>
            {
                try
                {
                    created = (WaitForm)Activator.CreateInstance(formType);
                    created.Shown += (sender, e) => shown.Set();
                }
                catch (Exception e)
                {
                    failure = e;
                    shown.Set();
                    return;
                }
                Application.Run(created);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            shown.WaitOne();
            if (failure != null)
                throw failure;
            form = created;
        }

        /// <summary>
        /// The manager of the form on screen, or null when none is shown.
        /// </summary>
        public static SplashScreenManager Default { get; private set; }

        /// <summary>
        /// Shows a new form of formType (a WaitForm) and returns once it is on screen; a form
        /// already shown is closed first. The stand-in does not fade.
        /// </summary>
        public static void ShowForm(Type formType, bool useFadeIn, bool useFadeOut)
        {
            lock (locker)
            {
                CloseForm();
                Default = new SplashScreenManager(formType);
            }
        }

        /// <summary>
        /// Closes the form shown, if any, and waits for its thread to end.
        /// </summary>
        public static void CloseForm()
        {
            lock (locker)
            {
                var manager = Default;
                Default = null;
                if (manager == null)
                    return;
                manager.OnForm(() => manager.form.Close());
                manager.thread.Join();
            }
        }

        public void SetWaitFormCaption(string caption)
        {
            OnForm(() => form.SetCaption(caption));
        }

        public void SetWaitFormDescription(string description)
        {
            OnForm(() => form.SetDescription(description));
        }

        private void OnForm(Action action)
        {
            if (!form.IsDisposed)
                form.Invoke(action);
        }
    }
}
