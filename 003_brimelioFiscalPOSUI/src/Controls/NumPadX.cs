/*
 * A touch keypad that types into whatever control has focus by sending keystrokes. The constructor
 * wires every button in the flow panel to one handler, which picks the action by button name:
 * backspace, OK (run OnOkAction, then move on with TAB), minus (dropped unless AllowMinus is set),
 * or the button's own text. Handlers are unhooked only when the pad is disposed.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Properties;

namespace brimelio.FiscalPOS.UI.Controls
{
    public class NumPadX : UserControl
    {
        private IContainer components;
        private FlowLayoutPanel flowPanel;
        private EllipseButtonX ellipseButtonX13;
        private EllipseButtonX ellipseButtonX14;
        private EllipseButtonX ellipseButtonX15;
        private EllipseButtonX ellipseButtonX16;
        private EllipseButtonX ellipseButtonX17;
        private EllipseButtonX ellipseButtonX18;
        private EllipseButtonX ellipseButtonX19;
        private EllipseButtonX ellipseButtonX20;
        private EllipseButtonX ellipseButtonX21;
        private EllipseButtonX ellipseButtonX22;
        private EllipseButtonX ellipseButtonX23;
        private EllipseButtonX btnMinus;
        private EllipseButtonX btnBackspace;
        private EllipseButtonX btnOK;

        /// <summary>
        /// Set to true in the constructor. When it is false, the minus button does nothing.
        /// </summary>
        public bool AllowMinus { get; set; }

        /// <summary>
        /// May be null. When set, it runs before the TAB is sent, while focus is still on the
        /// edited field.
        /// </summary>
        public Action OnOkAction { get; set; }

        public NumPadX()
        {
            InitializeComponent();
            // The pad itself cannot be selected, so focus stays on the field that SendKeys writes
            // into.
            SetStyle(ControlStyles.Selectable, false);

            AllowMinus = true;

            // Only buttons placed directly in flowPanel are hooked: all fourteen, including btnOK
            // and btnBackspace.
            foreach (var button in flowPanel.Controls.OfType<EllipseButtonX>())
            {
                button.Click += ButtonClick;
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Only when the pad goes for good: a handle made again (the pad shown again) keeps
            // the handlers, which the constructor adds once.
            if (Disposing)
                foreach (var button in flowPanel.Controls.OfType<EllipseButtonX>())
                {
                    button.Click -= ButtonClick;
                }

            base.OnHandleDestroyed(e);
        }

        private void ButtonClick(object sender, EventArgs e)
        {
            // Every wired sender is an EllipseButtonX, so the cast never yields null here.
            var button = sender as EllipseButtonX;

            if (button.Name == "btnBackspace")
            {
                SendKeys.Send("{BACKSPACE}");
                return;
            }

            if (button.Name == "btnOK")
            {
                if (OnOkAction != null)
                {
                    OnOkAction();
                }

                // TAB moves focus to the next field once the value is confirmed.
                SendKeys.Send("{TAB}");
                return;
            }

            // With AllowMinus false, the button is swallowed here and never reaches SendKeys.
            if (button.Name == "btnMinus" && !AllowMinus)
            {
                return;
            }

            // Digits, "." and "-" are plain keys to SendKeys (Mono refuses them in braces); buttons
            // with no text send nothing.
            if (!string.IsNullOrEmpty(button.Text))
            {
                SendKeys.Send(button.Text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.flowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ellipseButtonX13 = new EllipseButtonX();
            this.ellipseButtonX14 = new EllipseButtonX();
            this.ellipseButtonX15 = new EllipseButtonX();
            this.ellipseButtonX16 = new EllipseButtonX();
            this.ellipseButtonX17 = new EllipseButtonX();
            this.ellipseButtonX18 = new EllipseButtonX();
            this.ellipseButtonX19 = new EllipseButtonX();
            this.ellipseButtonX20 = new EllipseButtonX();
            this.ellipseButtonX21 = new EllipseButtonX();
            this.ellipseButtonX22 = new EllipseButtonX();
            this.ellipseButtonX23 = new EllipseButtonX();
            this.btnMinus = new EllipseButtonX();
            this.btnBackspace = new EllipseButtonX();
            this.btnOK = new EllipseButtonX();
            this.flowPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // flowPanel
            //
            this.flowPanel.Controls.Add(this.ellipseButtonX13);
            this.flowPanel.Controls.Add(this.ellipseButtonX14);
            this.flowPanel.Controls.Add(this.ellipseButtonX15);
            this.flowPanel.Controls.Add(this.ellipseButtonX16);
            this.flowPanel.Controls.Add(this.ellipseButtonX17);
            this.flowPanel.Controls.Add(this.ellipseButtonX18);
            this.flowPanel.Controls.Add(this.ellipseButtonX19);
            this.flowPanel.Controls.Add(this.ellipseButtonX20);
            this.flowPanel.Controls.Add(this.ellipseButtonX21);
            this.flowPanel.Controls.Add(this.ellipseButtonX22);
            this.flowPanel.Controls.Add(this.ellipseButtonX23);
            this.flowPanel.Controls.Add(this.btnMinus);
            this.flowPanel.Controls.Add(this.btnBackspace);
            this.flowPanel.Controls.Add(this.btnOK);
            this.flowPanel.Location = new System.Drawing.Point(0, 0);
            this.flowPanel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.flowPanel.Name = "flowPanel";
            this.flowPanel.Size = new System.Drawing.Size(375, 378);
            this.flowPanel.TabIndex = 3;
            //
            // ellipseButtonX13
            //
            this.ellipseButtonX13.AllowFocus = false;
            this.ellipseButtonX13.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX13.BorderRadius = 10;
            this.ellipseButtonX13.CausesValidation = false;
            this.ellipseButtonX13.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX13.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX13.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX13.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX13.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX13.Location = new System.Drawing.Point(4, 4);
            this.ellipseButtonX13.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX13.Name = "ellipseButtonX13";
            this.ellipseButtonX13.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX13.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX13.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX13.TabIndex = 31;
            this.ellipseButtonX13.TabStop = false;
            this.ellipseButtonX13.Text = "7";
            this.ellipseButtonX13.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX14
            //
            this.ellipseButtonX14.AllowFocus = false;
            this.ellipseButtonX14.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX14.BorderRadius = 10;
            this.ellipseButtonX14.CausesValidation = false;
            this.ellipseButtonX14.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX14.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX14.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX14.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX14.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX14.Location = new System.Drawing.Point(128, 4);
            this.ellipseButtonX14.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX14.Name = "ellipseButtonX14";
            this.ellipseButtonX14.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX14.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX14.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX14.TabIndex = 32;
            this.ellipseButtonX14.TabStop = false;
            this.ellipseButtonX14.Text = "8";
            this.ellipseButtonX14.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX15
            //
            this.ellipseButtonX15.AllowFocus = false;
            this.ellipseButtonX15.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX15.BorderRadius = 10;
            this.ellipseButtonX15.CausesValidation = false;
            this.ellipseButtonX15.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX15.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX15.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX15.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX15.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX15.Location = new System.Drawing.Point(252, 4);
            this.ellipseButtonX15.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX15.Name = "ellipseButtonX15";
            this.ellipseButtonX15.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX15.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX15.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX15.TabIndex = 33;
            this.ellipseButtonX15.TabStop = false;
            this.ellipseButtonX15.Text = "9";
            this.ellipseButtonX15.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX16
            //
            this.ellipseButtonX16.AllowFocus = false;
            this.ellipseButtonX16.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX16.BorderRadius = 10;
            this.ellipseButtonX16.CausesValidation = false;
            this.ellipseButtonX16.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX16.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX16.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX16.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX16.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX16.Location = new System.Drawing.Point(4, 79);
            this.ellipseButtonX16.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX16.Name = "ellipseButtonX16";
            this.ellipseButtonX16.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX16.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX16.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX16.TabIndex = 34;
            this.ellipseButtonX16.TabStop = false;
            this.ellipseButtonX16.Text = "4";
            this.ellipseButtonX16.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX17
            //
            this.ellipseButtonX17.AllowFocus = false;
            this.ellipseButtonX17.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX17.BorderRadius = 10;
            this.ellipseButtonX17.CausesValidation = false;
            this.ellipseButtonX17.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX17.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX17.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX17.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX17.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX17.Location = new System.Drawing.Point(128, 79);
            this.ellipseButtonX17.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX17.Name = "ellipseButtonX17";
            this.ellipseButtonX17.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX17.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX17.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX17.TabIndex = 35;
            this.ellipseButtonX17.TabStop = false;
            this.ellipseButtonX17.Text = "5";
            this.ellipseButtonX17.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX18
            //
            this.ellipseButtonX18.AllowFocus = false;
            this.ellipseButtonX18.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX18.BorderRadius = 10;
            this.ellipseButtonX18.CausesValidation = false;
            this.ellipseButtonX18.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX18.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX18.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX18.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX18.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX18.Location = new System.Drawing.Point(252, 79);
            this.ellipseButtonX18.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX18.Name = "ellipseButtonX18";
            this.ellipseButtonX18.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX18.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX18.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX18.TabIndex = 36;
            this.ellipseButtonX18.TabStop = false;
            this.ellipseButtonX18.Text = "6";
            this.ellipseButtonX18.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX19
            //
            this.ellipseButtonX19.AllowFocus = false;
            this.ellipseButtonX19.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX19.BorderRadius = 10;
            this.ellipseButtonX19.CausesValidation = false;
            this.ellipseButtonX19.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX19.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX19.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX19.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX19.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX19.Location = new System.Drawing.Point(4, 154);
            this.ellipseButtonX19.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX19.Name = "ellipseButtonX19";
            this.ellipseButtonX19.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX19.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX19.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX19.TabIndex = 37;
            this.ellipseButtonX19.TabStop = false;
            this.ellipseButtonX19.Text = "1";
            this.ellipseButtonX19.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX20
            //
            this.ellipseButtonX20.AllowFocus = false;
            this.ellipseButtonX20.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX20.BorderRadius = 10;
            this.ellipseButtonX20.CausesValidation = false;
            this.ellipseButtonX20.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX20.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX20.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX20.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX20.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX20.Location = new System.Drawing.Point(128, 154);
            this.ellipseButtonX20.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX20.Name = "ellipseButtonX20";
            this.ellipseButtonX20.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX20.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX20.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX20.TabIndex = 38;
            this.ellipseButtonX20.TabStop = false;
            this.ellipseButtonX20.Text = "2";
            this.ellipseButtonX20.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX21
            //
            this.ellipseButtonX21.AllowFocus = false;
            this.ellipseButtonX21.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX21.BorderRadius = 10;
            this.ellipseButtonX21.CausesValidation = false;
            this.ellipseButtonX21.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX21.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX21.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX21.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX21.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX21.Location = new System.Drawing.Point(252, 154);
            this.ellipseButtonX21.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX21.Name = "ellipseButtonX21";
            this.ellipseButtonX21.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX21.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX21.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX21.TabIndex = 39;
            this.ellipseButtonX21.TabStop = false;
            this.ellipseButtonX21.Text = "3";
            this.ellipseButtonX21.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX22
            //
            this.ellipseButtonX22.AllowFocus = false;
            this.ellipseButtonX22.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX22.BorderRadius = 10;
            this.ellipseButtonX22.CausesValidation = false;
            this.ellipseButtonX22.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX22.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX22.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX22.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX22.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX22.Location = new System.Drawing.Point(4, 229);
            this.ellipseButtonX22.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX22.Name = "ellipseButtonX22";
            this.ellipseButtonX22.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX22.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX22.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX22.TabIndex = 40;
            this.ellipseButtonX22.TabStop = false;
            this.ellipseButtonX22.Text = ".";
            this.ellipseButtonX22.UseVisualStyleBackColor = false;
            //
            // ellipseButtonX23
            //
            this.ellipseButtonX23.AllowFocus = false;
            this.ellipseButtonX23.BackColor = System.Drawing.Color.Black;
            this.ellipseButtonX23.BorderRadius = 10;
            this.ellipseButtonX23.CausesValidation = false;
            this.ellipseButtonX23.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ellipseButtonX23.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.ellipseButtonX23.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.ellipseButtonX23.ForeColor = System.Drawing.Color.White;
            this.ellipseButtonX23.HoverBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX23.Location = new System.Drawing.Point(128, 229);
            this.ellipseButtonX23.Margin = new System.Windows.Forms.Padding(4);
            this.ellipseButtonX23.Name = "ellipseButtonX23";
            this.ellipseButtonX23.NormalBorderColor = System.Drawing.Color.White;
            this.ellipseButtonX23.ShortcutKey = System.Windows.Forms.Keys.None;
            this.ellipseButtonX23.Size = new System.Drawing.Size(116, 67);
            this.ellipseButtonX23.TabIndex = 41;
            this.ellipseButtonX23.TabStop = false;
            this.ellipseButtonX23.Text = "0";
            this.ellipseButtonX23.UseVisualStyleBackColor = false;
            //
            // btnMinus
            //
            this.btnMinus.AllowFocus = false;
            this.btnMinus.BackColor = System.Drawing.Color.Black;
            this.btnMinus.BorderRadius = 10;
            this.btnMinus.CausesValidation = false;
            this.btnMinus.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMinus.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.btnMinus.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.btnMinus.ForeColor = System.Drawing.Color.White;
            this.btnMinus.HoverBorderColor = System.Drawing.Color.White;
            this.btnMinus.Location = new System.Drawing.Point(252, 229);
            this.btnMinus.Margin = new System.Windows.Forms.Padding(4);
            this.btnMinus.Name = "btnMinus";
            this.btnMinus.NormalBorderColor = System.Drawing.Color.White;
            this.btnMinus.ShortcutKey = System.Windows.Forms.Keys.None;
            this.btnMinus.Size = new System.Drawing.Size(116, 67);
            this.btnMinus.TabIndex = 42;
            this.btnMinus.TabStop = false;
            this.btnMinus.Text = "-";
            this.btnMinus.UseVisualStyleBackColor = false;
            //
            // btnBackspace
            //
            this.btnBackspace.AllowFocus = false;
            this.btnBackspace.BackColor = System.Drawing.Color.Black;
            this.btnBackspace.BorderRadius = 10;
            this.btnBackspace.CausesValidation = false;
            this.btnBackspace.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBackspace.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(107)))), ((int)(((byte)(153)))));
            this.btnBackspace.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.btnBackspace.ForeColor = System.Drawing.Color.White;
            this.btnBackspace.HoverBorderColor = System.Drawing.Color.White;
            this.btnBackspace.Image = global::brimelio.FiscalPOS.UI.Properties.Resources.ic_arrow_back32;
            this.btnBackspace.Location = new System.Drawing.Point(4, 304);
            this.btnBackspace.Margin = new System.Windows.Forms.Padding(4);
            this.btnBackspace.Name = "btnBackspace";
            this.btnBackspace.NormalBorderColor = System.Drawing.Color.White;
            this.btnBackspace.ShortcutKey = System.Windows.Forms.Keys.None;
            this.btnBackspace.Size = new System.Drawing.Size(116, 67);
            this.btnBackspace.TabIndex = 43;
            this.btnBackspace.TabStop = false;
            this.btnBackspace.UseVisualStyleBackColor = false;
            //
            // btnOK
            //
            this.btnOK.AllowFocus = false;
            this.btnOK.BackColor = System.Drawing.Color.Black;
            this.btnOK.BorderRadius = 10;
            this.btnOK.CausesValidation = false;
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.EllipseColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 20F, System.Drawing.FontStyle.Bold);
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.HoverBorderColor = System.Drawing.Color.White;
            this.btnOK.Image = global::brimelio.FiscalPOS.UI.Properties.Resources.ic_check;
            this.btnOK.Location = new System.Drawing.Point(128, 304);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.NormalBorderColor = System.Drawing.Color.White;
            this.btnOK.ShortcutKey = System.Windows.Forms.Keys.None;
            this.btnOK.Size = new System.Drawing.Size(240, 67);
            this.btnOK.TabIndex = 44;
            this.btnOK.TabStop = false;
            this.btnOK.UseVisualStyleBackColor = false;
            //
            // NumPadX
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            // Not scaled: under Mono the panel shrinks with the font but not the buttons' margins,
            // and the third column wraps out of sight.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.flowPanel);
            this.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Name = "NumPadX";
            this.Size = new System.Drawing.Size(377, 376);
            this.flowPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
