using System.Drawing;

namespace brimelio.FiscalPOS.UI.Helpers
{
    public static class ProjectColors
    {
        /// <summary>
        /// The blue of the views' bars and buttons.
        /// </summary>
        public static Color MainColor
        {
            get { return Color.FromArgb(0, 107, 153); }
        }
    }
}
