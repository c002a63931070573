/*
 * Shows every notification of Static.NotificationLog in a read-only text box, one line each. The
 * whole text is rebuilt whenever the collection changes, then scrolled to the end. The
 * subscription to the log is dropped on Dispose. The close button only calls OnCloseAction.
 */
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
        private TitleBarX pnlTop;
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
            // The change may be raised away from the UI thread, so InvokeSafe brings the rebuild
            // to the text box.
            txtLog.InvokeSafe(t => ShowLog());
        }

        private void ShowLog()
        {
            // ToArray takes a snapshot first, so the lines are built from a copy rather than from
            // the live collection.
            txtLog.Text = string.Concat(Static.NotificationLog.ToArray().Select(notification => notification.ToLine()));
            // Placing the caret at the end and scrolling to it keeps the newest line in view.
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
            pnlTop = new TitleBarX("Notificari", BtnClose_Click);
            txtLog = new TextBox();
            SuspendLayout();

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
