/*
 * A modal dialog that hosts any control implementing IInputDialogResult and returns what the
 * control accepted. ShowView builds the dialog, places the control in the input panel and wires
 * the control's accept and cancel requests to the dialog. OK runs onAccept, which reads the
 * control's result and runs the validator; the dialog closes only when the validator passes. The
 * control is taken out of the panel before the dialog is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.ViewModel;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// A modal dialog around an input control (text, numpad): a message above, OK and Cancel below.
    /// </summary>
    public class InputDialogView<T> : BaseView
    {
        private Label lblMessage;
        private Panel pnlInput;
        private Button btnOK;
        private Button btnCancel;
        private Action onAccept;
        private Action onShown;

        /// <summary>
        /// Shows the control; on OK the control's Result goes through the validator (which rejects by
        /// throwing: the message is shown, the control is told and the dialog stays open).
        /// The dialog does not dispose the control.
        /// </summary>
        public static InputDialogResult<TR> ShowView<TR>(IInputDialogResult<TR> control, string title, string message, bool showOk, bool showCancel, Action<TR> validator = null)
        {
            var result = new InputDialogResult<TR>();
            using (var view = new InputDialogView<T>())
            {
                var input = (Control)control;
                view.Text = title;
                view.lblMessage.Text = message;
                view.btnOK.Visible = showOk;
                view.btnCancel.Visible = showCancel;
                // The dialog widens to fit the control but never below 440. For example, a
                // 300-wide control gives 440 and a 500-wide one gives 540. The height leaves 170
                // for the message and the buttons.
                view.ClientSize = new Size(Math.Max(input.Width + 40, 440), input.Height + 170);
                // Centred horizontally at the top of the input panel.
                input.Location = new Point((view.pnlInput.Width - input.Width) / 2, 0);
                view.pnlInput.Controls.Add(input);

                view.onAccept = () =>
                {
                    var value = control.Result();
                    try
                    {
                        if (validator != null)
                            validator(value);
                    }
                    catch (Exception ex)
                    {
                        XMessage.Show(ex.Message, view.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        control.OnResultValidationFailed(value);
                        return;
                    }
                    result.Result = value;
                    view.DialogResult = DialogResult.OK;
                };
                view.onShown = control.OnShown;
                // The control can accept or cancel by itself, and that takes the same path as the
                // buttons, validator included.
                control.OnParentHaveToAccept = view.onAccept;
                control.OnParentHaveToCancel = () => view.DialogResult = DialogResult.Cancel;

                result.DialogResult = view.ShowModal();
                // Removed before the using block disposes the dialog, so the caller's control is
                // not disposed with it.
                view.pnlInput.Controls.Remove(input);
            }
            return result;
        }

        private InputDialogView()
        {
            InitializeComponent();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The control's OnShown runs only once the dialog is on screen.
            onShown();
        }

        private void InitializeComponent()
        {
            lblMessage = new Label();
            pnlInput = new Panel();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            var font = new Font("Microsoft Sans Serif", 12F);
            lblMessage.Dock = DockStyle.Top;
            lblMessage.Font = font;
            lblMessage.Height = 80;
            lblMessage.Padding = new Padding(20, 10, 20, 0);

            pnlInput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pnlInput.Location = new Point(0, 90);
            pnlInput.Size = new Size(440, 20);

            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Font = font;
            btnOK.Location = new Point(200, 130);
            btnOK.Size = new Size(105, 40);
            btnOK.Text = "OK";
            btnOK.Click += (s, e) => onAccept();

            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Font = font;
            btnCancel.Location = new Point(315, 130);
            btnCancel.Size = new Size(105, 40);
            btnCancel.Text = "Renunta";

            CancelButton = btnCancel;
            ClientSize = new Size(440, 190);
            Controls.Add(lblMessage);
            Controls.Add(pnlInput);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            ResumeLayout(false);
        }
    }
}
