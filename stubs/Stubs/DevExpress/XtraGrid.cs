// Stand-in for DevExpress.XtraGrid with its Columns and Views.Base/Grid/BandedGrid namespaces
// (DevExpress WinForms, not served by any package registry here): a grid control bound to a list,
// whose views read its rows, keep the top, focused and selected rows, and carry captioned columns
// and bands.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid
{
    public class GridControl : Control
    {
        private object dataSource;

        public GridControl()
        {
            ViewCollection = new List<ColumnView>();
        }

        public List<ColumnView> ViewCollection { get; private set; }

        /// <summary>
        /// A new data source puts every view back on its first row, with nothing selected.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                foreach (var view in ViewCollection)
                    view.ResetRows();
            }
        }

        internal IList Rows
        {
            get { return dataSource == null ? null : ListBindingHelper.GetList(dataSource) as IList; }
        }

        /// <summary>
        /// The stand-in draws no rows, so there is no repainting to hold back.
        /// </summary>
        public void BeginUpdate()
        {
        }

        public void EndUpdate()
        {
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public OptionsColumn()
        {
            ShowCaption = true;
        }

        public bool ShowCaption { get; set; }
    }

    public class GridColumn
    {
        public GridColumn()
        {
            OptionsColumn = new OptionsColumn();
        }

        public string Name { get; set; }
        public string Caption { get; set; }
        public OptionsColumn OptionsColumn { get; private set; }
        public RepositoryItem ColumnEdit { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// Row handles are the indexes of the rows in the grid control's data source.
    /// </summary>
    public class ColumnView
    {
        private readonly List<int> selectedRows = new List<int>();
        private int topRowIndex;
        private int focusedRowHandle;

        public ColumnView(GridControl gridControl)
        {
            Columns = new List<GridColumn>();
            GridControl = gridControl;
            gridControl.ViewCollection.Add(this);
        }

        public GridControl GridControl { get; private set; }
        public List<GridColumn> Columns { get; private set; }

        public int DataRowCount
        {
            get { var rows = GridControl.Rows; return rows == null ? 0 : rows.Count; }
        }

        public object GetRow(int rowHandle)
        {
            var rows = GridControl.Rows;
            return rows == null || rowHandle < 0 || rowHandle >= rows.Count ? null : rows[rowHandle];
        }

        public int TopRowIndex
        {
            get { return topRowIndex; }
            set { topRowIndex = System.Math.Max(0, System.Math.Min(value, DataRowCount - 1)); }
        }

        /// <summary>
        /// Focusing a row selects it alone.
        /// </summary>
        public int FocusedRowHandle
        {
            get { return focusedRowHandle; }
            set
            {
                focusedRowHandle = value;
                selectedRows.Clear();
                if (value >= 0 && value < DataRowCount)
                    selectedRows.Add(value);
            }
        }

        public int[] GetSelectedRows()
        {
            return selectedRows.ToArray();
        }

        /// <summary>
        /// Scrolls so the row is at or below the top row; the stand-in shows no rows, so
        /// invalidate is not used.
        /// </summary>
        public void MakeRowVisible(int rowHandle, bool invalidate)
        {
            if (rowHandle >= 0 && rowHandle < TopRowIndex)
                TopRowIndex = rowHandle;
        }

        internal void ResetRows()
        {
            topRowIndex = 0;
            focusedRowHandle = DataRowCount > 0 ? 0 : int.MinValue;
            selectedRows.Clear();
            if (DataRowCount > 0)
                selectedRows.Add(0);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsView
    {
        public GridOptionsView()
        {
            ShowColumnHeaders = true;
        }

        public bool ShowColumnHeaders { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; }
        public bool EnableAppearanceFocusedRow { get; set; }
    }

    public class GridViewAppearances
    {
        public GridViewAppearances()
        {
            SelectedRow = new AppearanceObject();
            FocusedRow = new AppearanceObject();
        }

        public AppearanceObject SelectedRow { get; private set; }
        public AppearanceObject FocusedRow { get; private set; }
    }

    public class GridView : ColumnView
    {
        public GridView(GridControl gridControl) : base(gridControl)
        {
            OptionsView = new GridOptionsView();
            OptionsSelection = new GridOptionsSelection { EnableAppearanceFocusedCell = true, EnableAppearanceFocusedRow = true };
            Appearance = new GridViewAppearances();
        }

        public GridOptionsView OptionsView { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        public GridViewAppearances Appearance { get; private set; }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public class GridBand
    {
        public GridBand()
        {
            Visible = true;
        }

        public bool Visible { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
    }

    public class BandedGridView : DevExpress.XtraGrid.Views.Grid.GridView
    {
        public BandedGridView(GridControl gridControl) : base(gridControl)
        {
            Bands = new List<GridBand>();
        }

        public List<GridBand> Bands { get; private set; }
    }
}
