/*
 * A numeric-entry panel pairs a masked DevExpress text box with an on-screen number pad and is
 * hosted by the generic input dialog, which reads the entered decimal back through Result. The
 * constructor replaces the designer's two-decimal format and mask with ones built from the
 * requested decimal count, loads the old value, and links the pad's OK button to the host's accept
 * callback. OnParentHaveToAccept must be assigned before OK is pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.ViewModel;

namespace brimelio.FiscalPOS.UI.Views
{
    public class InputNumPad : UserControl, IInputDialogResult<decimal>
    {
        private readonly bool _allowMinus;
        private IContainer components;
        private NumPadX numPadX;
        private TextEdit txtInput;

        public InputNumPad(ushort decimals, string oldValue, bool allowMinus)
        {
            InitializeComponent();
            var decimalFormatter = $"n{decimals}";
            string editMask;
            // With decimals 3 the format is n3 and the mask is #######0.000; with 0 the mask has
            // no decimal point.
            if (decimals == 0)
            {
                editMask = "#######0";
            }
            else
            {
                editMask = $"#######0.{new string('0', decimals)}";
            }

            txtInput.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            txtInput.Properties.EditFormat.FormatString = decimalFormatter;
            txtInput.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            txtInput.Properties.DisplayFormat.FormatString = decimalFormatter;

            txtInput.Properties.Mask.EditMask = editMask;
            txtInput.Properties.Mask.UseMaskAsDisplayFormat = true;

            txtInput.Text = oldValue;
            _allowMinus = allowMinus;

            numPadX.AllowMinus = allowMinus;

            // OK only signals the host; the value is read later through Result.
            numPadX.OnOkAction = () =>
            {
                OnParentHaveToAccept();
            };
        }

        public Action OnParentHaveToAccept { get; set; }
        public Action OnParentHaveToCancel { get; set; }

        public void OnResultValidationFailed(decimal result)
        {
            // Writes the given value back into the editor.
            txtInput.EditValue = result;
        }

        public void OnShown()
        {
            txtInput.SelectAll();
        }

        public decimal Result()
        {
            if (txtInput.EditValue == null)
            {
                return decimal.Zero;
            }

            decimal result = 0;
            // The TryParse result is ignored, so unparsable text leaves result at 0.
            decimal.TryParse(txtInput.EditValue.ToString(), out result);

            if (!_allowMinus)
            {
                // Without minus allowed, -5.25 becomes 5.25 instead of being rejected.
                result = Math.Abs(result);
            }

            return result;
        }

        public static InputDialogResult<decimal> ShowView(string title, string message, bool allowMinus,
            ushort decimals, string oldValue, Action<decimal> validator)
        {
            // The view is disposed when the dialog returns, so each call builds a fresh one.
            using (var view = new InputNumPad(decimals, oldValue, allowMinus))
            {
                return InputDialogView<decimal>.ShowView(view, title, message, false, true, validator);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The sample value, n2 format and 0.00 mask set here are replaced by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            txtInput = new TextEdit();
            numPadX = new NumPadX();
            ((ISupportInitialize)txtInput.Properties).BeginInit();
            SuspendLayout();

            txtInput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtInput.EditValue = "123.1234";
            txtInput.Location = new Point(3, 16);
            txtInput.Margin = new Padding(3, 2, 3, 2);
            txtInput.Name = "txtInput";
            txtInput.Properties.Appearance.BackColor = Color.White;
            txtInput.Properties.Appearance.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtInput.Properties.Appearance.ForeColor = Color.Black;
            txtInput.Properties.Appearance.Options.UseBackColor = true;
            txtInput.Properties.Appearance.Options.UseFont = true;
            txtInput.Properties.Appearance.Options.UseForeColor = true;
            txtInput.Properties.Appearance.Options.UseTextOptions = true;
            txtInput.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            txtInput.Properties.AppearanceFocused.Font = new Font("Tahoma", 18F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtInput.Properties.AppearanceFocused.Options.UseFont = true;
            txtInput.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            txtInput.Properties.DisplayFormat.FormatString = "n2";
            txtInput.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            txtInput.Properties.EditFormat.FormatString = "n2";
            txtInput.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            txtInput.Properties.Mask.EditMask = "0.00";
            txtInput.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
            txtInput.Properties.Mask.UseMaskAsDisplayFormat = true;
            txtInput.Size = new Size(377, 42);
            txtInput.TabIndex = 3;

            numPadX.BackColor = Color.White;
            numPadX.Location = new Point(3, 68);
            numPadX.Margin = new Padding(3, 2, 3, 2);
            numPadX.Name = "numPadX";
            numPadX.OnOkAction = null;
            numPadX.Size = new Size(377, 375);
            numPadX.TabIndex = 0;

            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.White;
            Controls.Add(txtInput);
            Controls.Add(numPadX);
            Margin = new Padding(4);
            Name = "InputNumPad";
            Size = new Size(382, 452);
            ((ISupportInitialize)txtInput.Properties).EndInit();
            ResumeLayout(false);
        }
    }
}
