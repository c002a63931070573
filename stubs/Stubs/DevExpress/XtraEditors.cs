// Stand-in for DevExpress.XtraEditors and its Controls, Mask and Repository namespaces (DevExpress
// WinForms, not served by any package registry here): the editors 004 and 003 use, built on the
// WinForms controls they stand for.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    /// <summary>
    /// A text box whose EditValue is the typed text, read as a number under a numeric mask and
    /// shown through Properties.DisplayFormat.
    /// </summary>
    public class TextEdit : TextBox
    {
        private readonly RepositoryItemTextEdit properties = new RepositoryItemTextEdit();
        private readonly ToolTip toolTip = new ToolTip();
        private object editValue;
        private bool settingValue;
        private string toolTipText;

        public TextEdit()
        {
            properties.Changed += (sender, e) => ApplyProperties();
        }

        public RepositoryItemTextEdit Properties { get { return properties; } }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                settingValue = true;
                try { base.Text = properties.DisplayFormat.GetDisplayText(value); }
                finally { settingValue = false; }
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set { EditValue = value; }
        }

        public string ToolTip
        {
            get { return toolTipText; }
            set { toolTipText = value; toolTip.SetToolTip(this, value); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!settingValue)
            {
                decimal number;
                editValue = properties.Mask.MaskType == MaskType.Numeric && decimal.TryParse(base.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out number)
                    ? (object)number : base.Text;
            }
            base.OnTextChanged(e);
        }

        /// <summary>
        /// A numeric mask lets through only digits, the decimal separator and the minus sign.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // EditMask is ignored here: a numeric mask only filters keys, while DevExpress shapes
            // and checks input by the mask string.
            if (properties.Mask.MaskType == MaskType.Numeric && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)
                && e.KeyChar != '-' && CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.IndexOf(e.KeyChar) < 0)
                e.Handled = true;
            base.OnKeyPress(e);
        }

        private void ApplyProperties()
        {
            var appearance = properties.Appearance;
            if (appearance.Options.UseBackColor) BackColor = appearance.BackColor;
            if (appearance.Options.UseForeColor) ForeColor = appearance.ForeColor;
            if (appearance.Options.UseFont && appearance.Font != null) Font = appearance.Font;
            if (appearance.Options.UseTextOptions)
                TextAlign = appearance.TextOptions.HAlignment == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            BorderStyle = properties.BorderStyle == BorderStyles.Simple ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D;
        }
    }

    /// <summary>
    /// This is only a text box with no drop-down list, while the DevExpress LookUpEdit picks its
    /// value from a popup list.
    /// </summary>
    public class LookUpEdit : TextEdit
    {
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance = new AppearanceObject();
        }

        /// <summary>
        /// Nothing here applies this Appearance to the button, while DevExpress paints the button
        /// with its colours and font.
        /// </summary>
        public AppearanceObject Appearance { get; private set; }
    }

    public class PictureEdit : PictureBox
    {
        public PictureEdit()
        {
            Properties = new RepositoryItemPictureEdit();
        }

        public RepositoryItemPictureEdit Properties { get; private set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, Simple }

    public class EditorButton
    {
        public EditorButton()
        {
            Appearance = new AppearanceObject();
        }

        public string Caption { get; set; }
        public AppearanceObject Appearance { get; private set; }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None, Numeric }

    public class MaskProperties
    {
        public string EditMask { get; set; }
        public MaskType MaskType { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem
    {
    }

    /// <summary>
    /// An editor's settings; between BeginInit and EndInit changes reach the editor only at
    /// EndInit.
    /// </summary>
    public class RepositoryItemTextEdit : RepositoryItem, ISupportInitialize
    {
        private int initCount;

        public RepositoryItemTextEdit()
        {
            Appearance = new AppearanceObject();
            // AppearanceFocused and EditFormat are never read in this stub; DevExpress uses them
            // while the editor has focus.
            AppearanceFocused = new AppearanceObject();
            DisplayFormat = new FormatInfo();
            EditFormat = new FormatInfo();
            Mask = new MaskProperties();
        }

        internal event EventHandler Changed;

        public AppearanceObject Appearance { get; private set; }
        public AppearanceObject AppearanceFocused { get; private set; }
        public FormatInfo DisplayFormat { get; private set; }
        public FormatInfo EditFormat { get; private set; }
        public MaskProperties Mask { get; private set; }
        public BorderStyles BorderStyle { get; set; }
        /// <summary>
        /// NullValuePrompt is stored but never drawn, unlike DevExpress, which shows it in an empty
        /// editor.
        /// </summary>
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }

        public void BeginInit()
        {
            initCount++;
        }

        public void EndInit()
        {
            if (--initCount <= 0)
            {
                initCount = 0;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit()
        {
            Buttons = new List<EditorButton>();
        }

        public List<EditorButton> Buttons { get; private set; }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public string NullText { get; set; }
    }
}
