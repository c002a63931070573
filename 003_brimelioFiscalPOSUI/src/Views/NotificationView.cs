using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The log of the notifications (Static.NotificationLog), one line each, following its changes.
    /// </summary>
    public class NotificationView : UserControl
    {
        private Panel pnlTop;
        private Label lblTitle;
        private ButtonX btnClose;
        private TextBox txtLog;

        public Action OnCloseAction { get; set; }

        public NotificationView()
        {
            InitializeComponent();
            ShowLog();
            Static.NotificationLog.CollectionChanged += NotificationLog_CollectionChanged;
        }

        private void NotificationLog_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            txtLog.InvokeSafe(t => ShowLog());
        }

        private void ShowLog()
        {
            txtLog.Text = string.Concat(Static.NotificationLog.ToArray().Select(notification => notification.ToLine()));
            txtLog.SelectionStart = txtLog.TextLength;
            txtLog.ScrollToCaret();
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseAction != null)
                OnCloseAction();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Static.NotificationLog.CollectionChanged -= NotificationLog_CollectionChanged;
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlTop = new Panel();
            lblTitle = new Label();
            btnClose = new ButtonX();
            txtLog = new TextBox();
            SuspendLayout();

            pnlTop.BackColor = ProjectColors.MainColor;
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 60;
            pnlTop.Controls.Add(lblTitle);
            pnlTop.Controls.Add(btnClose);

            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.Text = "Notificari";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;

            btnClose.Dock = DockStyle.Right;
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            btnClose.ForeColor = Color.White;
            btnClose.BackColor = ProjectColors.MainColor;
            btnClose.OriginalBackColor = ProjectColors.MainColor;
            btnClose.Text = "X";
            btnClose.Width = 60;
            btnClose.Click += BtnClose_Click;

            txtLog.Dock = DockStyle.Fill;
            txtLog.Font = new Font("Microsoft Sans Serif", 11F);
            txtLog.Multiline = true;
            txtLog.ReadOnly = true;
            txtLog.BackColor = Color.White;
            txtLog.ScrollBars = ScrollBars.Vertical;

            BackColor = Color.White;
            Controls.Add(txtLog);
            Controls.Add(pnlTop);
            Name = "NotificationView";
            Size = new Size(1024, 768);
            ResumeLayout(false);
        }
    }
}
