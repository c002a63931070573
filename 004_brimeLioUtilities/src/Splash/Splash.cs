/*
 * Shows a splash dialog on its own foreground thread while the caller sets its text and logos.
 * Show starts that thread, which builds a SplashView, copies the current fields into it and opens
 * it modally; the caller waits until the view's shown callback clears the loading flag. Setters
 * store their value and forward the whole object to the view once it exists. Close and Dispose
 * close the view and drop the form and thread references, so a later Show starts afresh.
 */
using System;
using System.Threading;

namespace brimeLio.Utilities.Splash
{
    public class Splash : IDisposable
    {
        private SplashView myForm = null;
        /// <summary>
        /// True from the start of Show until the view's shown callback runs; Show's wait loop spins
        /// on it.
        /// </summary>
        private bool loading = false;
        private Thread myThread = null;
        private string status = string.Empty;
        private string registrationInfo = string.Empty;
        private string versionInfo = string.Empty;
        private string copyright = string.Empty;
        private string applicationName = string.Empty;
        private object applicationLogo = null;
        private object companyLogo = null;

        public Splash()
        {
            // Read only when Show creates the view, so changing it after the view exists has no
            // effect on that view.
            TopMost = true;
        }

        public string ApplicationName
        {
            get { return applicationName; }
            set
            {
                // Equal values return early, so unchanged text causes no refresh of the view.
                if (applicationName == value)
                {
                    return;
                }
                applicationName = value;
                refreshFields();
            }
        }


        public string Status
        {
            get { return status; }
            set
            {
                if (status == value)
                {
                    return;
                }
                status = value;
                refreshFields();
            }
        }

        public string RegistrationInfo
        {
            get { return registrationInfo; }
            set
            {
                if (registrationInfo == value)
                {
                    return;
                }
                registrationInfo = value;
                refreshFields();
            }
        }

        public string VersionInfo
        {
            get { return versionInfo; }
            set
            {
                if (versionInfo == value)
                {
                    return;
                }
                versionInfo = value;
                refreshFields();
            }
        }

        public string Copyright
        {
            get { return copyright; }
            set
            {
                if (copyright == value)
                {
                    return;
                }
                copyright = value;
                refreshFields();
            }
        }

        public object ApplicationLogo
        {
            get { return applicationLogo; }
            set
            {
                // Unlike the text properties, logos have no equality check, so every assignment
                // refreshes the view.
                applicationLogo = value;
                refreshFields();
            }
        }

        public object CompanyLogo
        {
            get { return companyLogo; }
            set
            {
                companyLogo = value;
                refreshFields();
            }
        }

        public bool TopMost { get; set; }


        public void Show()
        {
            loading = true;
            // A second call while a thread is recorded returns at once instead of opening another
            // view.
            if (myThread != null)
            {
                return;
            }

            myThread = new Thread(new ThreadStart(delegate
            {
                myForm = new SplashView() { TopMost = TopMost };
                refreshFields();
                myForm.OnShownCallback = delegate
                {
                    loading = false;
                    myForm.OnShownCallback = null;
                };
                // ShowDialog blocks this thread until the view closes; being a foreground thread,
                // it keeps the process alive meanwhile.
                myForm.ShowDialog();

            }))
            { IsBackground = false };

            myThread.Start();

            // Polls every 100 ms, so Show returns only after the view reports it has been shown.
            while (loading)
            {
                Thread.Sleep(100);
            }
        }


        public void Close()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (myForm != null)
            {
                myForm.CloseForm();
                myForm = null;
            }

            myThread = null;
        }

        private void refreshFields()
        {
            // Before Show creates the view, setters only store values, and the thread copies them
            // in when it builds the view.
            if (myForm == null)
            {
                return;
            }
            myForm.RefreshFields(this);
        }
    }
}
