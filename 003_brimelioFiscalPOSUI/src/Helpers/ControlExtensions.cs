using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Helpers
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Θα εκτελέσει την λειτουργικότητα του delegate "action"
        /// στο Thread που βρίσκεται το control γι΄αυτό του οποίου καλείται
        /// αυτή η μέθοδος.
        /// 
        /// Αυτό έαν είναι αναγκαίο!!!
        /// </summary>
        /// <param name="this">Το control.</param>
        /// <param name="action">Το preformes.</param>
        public static void InvokeSafe<T>(this T @this , Action<T> action) where T : System.ComponentModel.ISynchronizeInvoke
        {
            // A null target is ignored rather than thrown on, so callers may pass controls that
            // were never created.
            if(@this == null)
            {
                return;
            }

            if(@this.InvokeRequired)
            {
                // Invoke is synchronous: the calling thread blocks until the UI thread has run the
                // action, so calling this from the UI thread's own wait path can deadlock.
                @this.Invoke(action,new object[] {@this});
            }
            else
            {
                action?.Invoke(@this);
            }
        }

        /// <summary>
        /// Θα εκτελέσει την λειτουργικότητα του delegate "function"
        /// στο Thread που βρίσκεται το control γι΄αυτό του οποίου καλείται
        /// αυτή η μέθοδος.
        /// 
        /// Αυτό έαν έιναι αναγκαίο!!!
        /// </summary>
        /// <param name="this">Το control.</param>
        /// <param name="function">Το delegate.</param>
        /// <returns>Την τιμή του delegate.</returns>
        public static T1 InvokeSafe<T , T1>(this T @this , Func<T1> function) where T : System.ComponentModel.ISynchronizeInvoke
        {
            // Unlike the Action overload there is no null check here, so a null target throws.
            if(@this.InvokeRequired)
            {
                // The lambda cannot return through Invoke, so the value is captured in a local and
                // read after Invoke returns.
                var result = default(T1);
                @this.Invoke((MethodInvoker)(() =>
                {
                    result = function();
                }), null);
                return result;
            }
            else
            {
                return function();
            }
        }

        /// <summary>
        /// Θα επεστρέψει true αν το control είναι στο "focus".
        /// 
        /// Η λειτουργικότητα αυτής της επιστροφής τιμής συμβαίνεί
        /// στο Thread του control.
        /// </summary>
        /// <param name="control">Το control.</param>
        /// <returns>True ή False για το αν το control είναι στο "focus".</returns>
        public static bool FocusedSafe(this Control control)
        {
            // Focused must be read on the owning thread, hence the wrapping in InvokeSafe.
            return control.InvokeSafe<Control,bool>(() => control.Focused);
        }

        /// <summary>
        /// Θα επεστρέψει το "index" του "row" που βρίσκεται στο "ColumnView".
        /// 
        /// Εαν το "row" δεν βρίσκεται στο "ColumnView" τότε θα επεστρέψει την τιμή
        /// "Int32.MinValue"
        /// </summary>
        /// <param name="gridView">Το "ColumnView".</param>
        /// <param name="row">Το "row".</param>
        /// <returns>Το "index" του "row" στο "ColumnView".</returns>
        public static int FindRowHandleByRowObject(this GridView gridView,object row)
        {
            if(row != null)
            {
                // Linear scan over data rows using Equals, so the cost is O(n) and the first equal
                // row wins when duplicates exist.
                for(int index = 0; index < gridView.DataRowCount; ++index)
                {
                    if(row.Equals(gridView.GetRow(index)))
                    {
                        return index;
                    }
                }
            }

            // int.MinValue marks "not found" because negative handles such as group rows are valid
            // in XtraGrid and -1 could be mistaken for one.
            return int.MinValue;
        }

        /// <summary>
        /// Θα επιστρέψει το "Row" του "ColumnView" με την
        /// μορφή ενός "entity".
        /// </summary>
        /// <typeparam name="T">Το "entity".</typeparam>
        /// <param name="gridView">Το "ColumnView".</param>
        /// <param name="rowHandle">Το "index" του "Row" που έπειται να εξαχθεί από το "ColumnView".</param>
        /// <returns>Το "Row" τύπου "entity" που εξήρθη από το "ColumnView".</returns>
        public static T GetRowAsEntity<T>(this GridView gridView,int rowHandle) where T : class
        {
            // Any negative handle, including the not-found value above, gives null instead of
            // reaching GetRow.
            return (rowHandle < 0) ? null : (gridView.GetRow(rowHandle) as T);
        }

        /// <summary>
        /// Θα εγγράψει το "dataSource" στο "ColumnView".
        /// 
        /// To "selectedRowHandle" σημαίνει με γρήματα θα εγγράψει το Row του "ColumnView" στο
        /// τύπο "index" που βρίσκετε μέσα στο "selectedRowHandle", αν όμως δεν προσδιοριστετε
        /// το "selectedRowHandle" τότε η μορφή της εγγραφής θα μεταβάλει τις παρούσις θέσεις
        /// του "TopRowIndex" που βρίσκεις στο "ColumnView εάν και τυχών έιναι επιλεγμένα τα Row
        /// στο "ColumnView".
        /// </summary>
        /// <param name="gridView">Το "ColumnView".</param>
        /// <param name="dataSource">Το "dataSource".</param>
        /// <param name="selectedRowHandle">Το "index" του "Row" του "ColumnView".</param>
        public static void DataSourceUpdate(this GridView gridView,object dataSource,int selectedRowHandle = -1)
        {
            var gridControl = gridView.GridControl;
            // BeginInvoke is asynchronous: the caller returns before the grid is refreshed, and
            // the call runs this method again on the UI thread.
            if(gridControl.InvokeRequired)
            {
                gridControl
                    .BeginInvoke(new brimeLio.Utilities.DelegateBase.GenericNoArgumentDelegate(() =>
                {
                    gridView
                        .DataSourceUpdate(dataSource,selectedRowHandle);
                }));
            }
            else
            {
                var topRowHandle = int.MinValue;
                var selectedRows = new List<int>();

                // An explicit handle overrides everything; only that row is restored, and the
                // scroll position is not kept.
                if(selectedRowHandle >= 0)
                {
                    selectedRows
                        .Add(selectedRowHandle);
                }
                else
                {
                    // Top row and selection are captured before the data source is replaced,
                    // because rebinding resets both.
                    topRowHandle = gridView.TopRowIndex;
                    selectedRows.AddRange(gridView.GetSelectedRows());
                }

                // The lock does not stop other threads touching the grid; all changes still happen
                // on the UI thread only.
                lock(gridControl)
                {
                    gridControl
                        .BeginUpdate();

                    try
                    {
                        // Setting null first forces a rebind even when the same list instance is
                        // passed again.
                        gridControl.DataSource = null;
                        gridControl.DataSource = dataSource;

                        if(topRowHandle != int.MinValue)
                        {
                            gridView.TopRowIndex = topRowHandle;
                        }

                        // With several saved rows each one becomes focused in turn, so the last
                        // handle in the list ends up focused.
                        foreach(var r in selectedRows)
                        {
                            gridView.MakeRowVisible(r,false);
                            gridView.FocusedRowHandle = r;
                        }
                    }
                    finally
                    {
                        // EndUpdate in finally keeps the grid from staying frozen if rebinding
                        // throws.
                        gridControl
                            .EndUpdate();
                    }
                }
            }
        }

        /// <summary>
        /// Θα εγγράψει δυο χρώματα στον "selection" στο "ColumnView".
        /// </summary>
        /// <param name="gridView">Το "ColumnView".</param>
        public static void SetTranslucentColorSelection(this GridView gridView)
        {
            gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView.OptionsSelection.EnableAppearanceFocusedRow = true;
            // Alpha 30 for selected rows and 60 for the focused row, so the focused row shows
            // darker over the same blue.
            gridView.Appearance.SelectedRow.BackColor = Color.FromArgb(30,0,0,240);
            gridView.Appearance.FocusedRow.BackColor = Color.FromArgb(60,0,0,240);
        }

        /// <summary>
        /// Θα επιστρέψει όλα τα "Controls" που βρίσκονται στο "control".
        /// </summary>
        /// <param name="control">Το "control".</param>
        /// <returns>Τα "Controls" που βρίσκονται στο "control".</returns>
        public static IEnumerable<Control> GetAllControls(this Control control,params Type[] exceptions)
        {
            IEnumerable<Control> allControls = control.GetAllControls<Control>();
            if(exceptions.Count()>0)
            {
                // Exclusion compares exact runtime types; subclasses of an excluded type are still
                // returned.
                allControls=allControls.Where(descendant=>!exceptions.Contains(descendant.GetType()));    
            }
            return allControls;
        }

        /// <summary>
        /// Θα επιστρέψει όλα τα "Controls" που βρίσκονται στο "control" με την
        /// μορφή "entity".
        /// </summary>
        /// <param name="control">Το "control".</param>
        /// <returns>Τα "entities" "Controls" που βρίσκονται στο "control".</returns>
        public static IEnumerable<T> GetAllControls<T>(this Control control)
        {
            IEnumerable<Control> controls = control.Controls.Cast<Control>();
            // Recursive and lazy: children's descendants come first, then the direct children, and
            // the tree is walked again on each enumeration.
            return controls.SelectMany(child=>child.GetAllControls())
                                  .Concat(controls)
                                  .OfType<T>();
        }
    }
}
