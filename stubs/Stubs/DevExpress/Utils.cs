// Stand-in for DevExpress.Utils (DevExpress WinForms, not served by any package registry here):
// only the appearance, text-option and format types that 004 and 003 use.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum WordWrap { Default, Wrap }

    public enum VertAlignment { Default, Center }

    public enum HorzAlignment { Default, Far }

    public enum FormatType { None, Numeric }

    public class TextOptions
    {
        public WordWrap WordWrap { get; set; }
        public VertAlignment VAlignment { get; set; }
        public HorzAlignment HAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>
    /// Colours, font and text options of an element; the controls apply those whose Use flag is
    /// set.
    /// </summary>
    public class AppearanceObject
    {
        public AppearanceObject()
        {
            Options = new AppearanceOptions();
            TextOptions = new TextOptions();
        }

        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public AppearanceOptions Options { get; private set; }
        public TextOptions TextOptions { get; private set; }
    }

    /// <summary>
    /// How a value is shown: FormatString applied to numbers when FormatType is Numeric.
    /// </summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        public string GetDisplayText(object value)
        {
            if (value == null)
                return "";
            decimal number;
            if (FormatType == FormatType.Numeric && !string.IsNullOrEmpty(FormatString) && decimal.TryParse(value.ToString(), out number))
                return number.ToString(FormatString);
            return value.ToString();
        }
    }
}
