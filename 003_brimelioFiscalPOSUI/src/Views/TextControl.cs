/*
 * Wraps one full-size text box as the input of a hosting dialog. The dialog reads Result, calls
 * OnShown to put focus in the box, and calls OnResultValidationFailed when it rejects a value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// Text input for InputDialogView (a password when IsPassword); Enter accepts.
    /// </summary>
    public class TextControl : UserControl, IInputDialogResult<string>
    {
        private TextBox txtInput;

        public Action OnParentHaveToAccept { get; set; }
        public Action OnParentHaveToCancel { get; set; }

        public bool IsPassword
        {
            get { return txtInput.UseSystemPasswordChar; }
            set { txtInput.UseSystemPasswordChar = value; }
        }

        public TextControl()
        {
            txtInput = new TextBox
            {
                Dock = DockStyle.Fill,
                Font = new Font("Microsoft Sans Serif", 14F)
            };
            txtInput.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter && OnParentHaveToAccept != null)
                {
                    // Enter stops here once the parent has been told to accept; when no accept
                    // callback is set, Enter is left alone.
                    e.SuppressKeyPress = true;
                    OnParentHaveToAccept();
                }
            };
            Controls.Add(txtInput);
            // The control's height follows the text box, whose single-line height comes from the
            // 14-point font.
            Size = new Size(400, txtInput.Height);
        }

        public void OnShown()
        {
            txtInput.Focus();
        }

        public string Result()
        {
            return txtInput.Text;
        }

        public void OnResultValidationFailed(string result)
        {
            txtInput.Text = result;
            // Selecting the restored text lets the next keystroke replace it.
            txtInput.SelectAll();
        }
    }
}
