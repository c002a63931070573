// Stand-in for DevExpress.XtraLayout (DevExpress WinForms, not served by any package registry
// here): a layout control whose items host controls, with captioned items and groups.
using System.Collections.Generic;
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    public class BaseLayoutItem
    {
        public BaseLayoutItem()
        {
            TextVisible = true;
        }

        public string Text { get; set; }
        public bool TextVisible { get; set; }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }
    }

    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutControlGroup()
        {
            GroupBordersVisible = true;
        }

        public bool AllowHide { get; set; }
        public bool ShowInCustomizationForm { get; set; }
        public bool GroupBordersVisible { get; set; }
    }

    public class LayoutControl : Control
    {
        public LayoutControl()
        {
            Items = new List<BaseLayoutItem>();
            AllowCustomizationMenu = true;
        }

        public List<BaseLayoutItem> Items { get; private set; }
        public bool AllowCustomizationMenu { get; set; }
    }
}
