// The images named in Resources.resx (blank placeholders), typed for the controls that show them.
namespace brimelio.FiscalPOS.UI.Properties
{
    using System.Drawing;

    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("brimelio.FiscalPOS.UI.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static Bitmap ic_aspect_ratio32 { get { return (Bitmap)ResourceManager.GetObject("ic_aspect_ratio32"); } }
        internal static Bitmap ic_aspect_ratio_in { get { return (Bitmap)ResourceManager.GetObject("ic_aspect_ratio_in"); } }
        internal static Bitmap ic_menu { get { return (Bitmap)ResourceManager.GetObject("ic_menu"); } }
        internal static Bitmap ic_announcement32 { get { return (Bitmap)ResourceManager.GetObject("ic_announcement32"); } }
        internal static Bitmap ic_arrow_back32 { get { return (Bitmap)ResourceManager.GetObject("ic_arrow_back32"); } }
        internal static Bitmap ic_check { get { return (Bitmap)ResourceManager.GetObject("ic_check"); } }
    }
}
