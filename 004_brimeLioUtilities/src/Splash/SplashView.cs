using System;
using System.Drawing;
using System.Windows.Forms;

namespace brimeLio.Utilities.Splash
{
    /// <summary>
    /// The splash window that Splash shows on its own thread: the application name and logo, the
    /// status line, the version, registration and copyright texts and the company logo.
    /// </summary>
    public class SplashView : Form
    {
        private readonly Label lblApplicationName = new Label { Dock = DockStyle.Top, Height = 40, Font = new Font(FontFamily.GenericSansSerif, 16F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter };
        private readonly PictureBox picApplicationLogo = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Label lblStatus = new Label { Dock = DockStyle.Bottom, Height = 20, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Label lblVersionInfo = new Label { Dock = DockStyle.Bottom, Height = 20 };
        private readonly Label lblRegistrationInfo = new Label { Dock = DockStyle.Bottom, Height = 20 };
        private readonly Label lblCopyright = new Label { Dock = DockStyle.Bottom, Height = 20 };
        private readonly PictureBox picCompanyLogo = new PictureBox { Dock = DockStyle.Right, Width = 80, SizeMode = PictureBoxSizeMode.Zoom };

        /// <summary>
        /// Called once the window is on screen.
        /// </summary>
        public DelegateBase.GenericNoArgumentDelegate OnShownCallback { get; set; }

        public SplashView()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackColor = Color.White;
            Size = new Size(450, 260);
            Controls.Add(picApplicationLogo);
            Controls.Add(picCompanyLogo);
            Controls.Add(lblApplicationName);
            Controls.Add(lblStatus);
            Controls.Add(lblVersionInfo);
            Controls.Add(lblRegistrationInfo);
            Controls.Add(lblCopyright);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var callback = OnShownCallback;
            if (callback != null)
                callback();
        }

        /// <summary>
        /// Shows the splash's texts and logos; may be called from any thread.
        /// </summary>
        public void RefreshFields(Splash splash)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Splash>(RefreshFields), splash);
                return;
            }
            lblApplicationName.Text = splash.ApplicationName;
            lblStatus.Text = splash.Status;
            lblVersionInfo.Text = splash.VersionInfo;
            lblRegistrationInfo.Text = splash.RegistrationInfo;
            lblCopyright.Text = splash.Copyright;
            picApplicationLogo.Image = splash.ApplicationLogo as Image;
            picCompanyLogo.Image = splash.CompanyLogo as Image;
        }

        /// <summary>
        /// Closes the window from any thread, which ends its ShowDialog.
        /// </summary>
        public void CloseForm()
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                Invoke(new Action(CloseForm));
                return;
            }
            Close();
        }
    }
}
