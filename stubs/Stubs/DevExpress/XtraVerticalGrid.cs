// Stand-in for DevExpress.XtraVerticalGrid (DevExpress WinForms, not served by any package
// registry here): a vertical grid of category and editor rows with captions.
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid
{
    public class VGridControl : Control
    {
        public VGridControl()
        {
            Rows = new List<BaseRow>();
        }

        public List<BaseRow> Rows { get; private set; }
    }
}

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        public string Caption { get; set; }
    }

    public abstract class BaseRow
    {
        protected BaseRow()
        {
            Properties = new RowProperties();
            ChildRows = new List<BaseRow>();
        }

        public RowProperties Properties { get; private set; }
        public List<BaseRow> ChildRows { get; private set; }
    }

    public class CategoryRow : BaseRow
    {
    }

    public class EditorRow : BaseRow
    {
    }
}
