using System.Drawing;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The program's own forms: the main window and its modal dialogs.
    /// </summary>
    public class BaseView : Form
    {
        private Form previousView;

        public BaseView()
        {
            // MainView's constructor already calls the service from worker threads: the main page and
            // its window handle must exist by then, so that a message is shown on this form's thread.
            var mainView = this as MainView;
            if (mainView != null)
            {
                Program.MainPage = mainView;
                CreateHandle();
            }
            else
            {
                // A dialog: white, fixed, in the middle of the screen and not in the taskbar.
                BackColor = Color.White;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterScreen;
            }
        }

        /// <summary>
        /// Shows this form as a modal dialog over the form on top; while it is open it is
        /// Program.ActiveView, the owner of the message boxes.
        /// </summary>
        public DialogResult ShowModal(IWin32Window owner = null)
        {
            previousView = Program.ActiveView;
            Program.ActiveView = this;
            try
            {
                return ShowDialog(owner ?? previousView ?? Program.MainPage);
            }
            finally
            {
                Program.ActiveView = previousView;
            }
        }
    }
}
