// Stand-in for DevExpress.XtraLayout (DevExpress WinForms, not served by any package registry
// here): a layout control whose items host controls, with captioned items and groups.
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
            AllowHide = true;
            ShowInCustomizationForm = true;
        }

        public bool AllowHide { get; set; }
        public bool ShowInCustomizationForm { get; set; }
        public bool GroupBordersVisible { get; set; }
    }

    /// <summary>
    /// An item added with a control puts that control among the layout control's children.
    /// </summary>
    public class LayoutControl : Control
    {
        public LayoutControl()
        {
            Items = new LayoutItemCollection(this);
            AllowCustomizationMenu = true;
        }

        public LayoutItemCollection Items { get; private set; }
        public bool AllowCustomizationMenu { get; set; }

        public class LayoutItemCollection : Collection<BaseLayoutItem>
        {
            private readonly LayoutControl owner;

            internal LayoutItemCollection(LayoutControl owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, BaseLayoutItem item)
            {
                base.InsertItem(index, item);
                var layoutItem = item as LayoutControlItem;
                if (layoutItem != null && layoutItem.Control != null && layoutItem.Control.Parent != owner)
                    owner.Controls.Add(layoutItem.Control);
            }
        }
    }
}
