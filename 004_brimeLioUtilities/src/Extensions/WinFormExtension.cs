/*
 * Extension helpers for WinForms and DevExpress controls: Win32 calls that pause and resume
 * painting or strip window borders, a recursive control walk that also goes through LayoutControl
 * items, bulk cleanup of handlers, delegates, bindings and properties over a control tree, and a
 * drag-to-move scheme. GetAllControls<T> is the traversal that the cleanup, move and dispose
 * helpers rely on. The move feature keeps static state (activeForm and two start points) shared by
 * every wired control. ReadyToMove must run before the mouse handlers fire, and the form from the
 * most recent call is the one that moves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using brimeLio.Utilities.Helpers;
using DevExpress.XtraEditors;

namespace brimeLio.Utilities.Extensions
{
    public static class WinFormExtension
    {
        /// <summary>
        /// Window-long indexes and style bits read and cleared by RemoveBorder.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int GWL_EXSTYLE = -20;
        private const int WS_BORDER = 0x00800000;
        private const int WS_EX_CLIENTEDGE = 0x200;
        private const UInt32 SWP_NOSIZE = 0x0001;
        private const UInt32 SWP_NOMOVE = 0x0002;
        private const UInt32 SWP_NOZORDER = 0x0004;
        private const UInt32 SWP_NOREDRAW = 0x0008;
        private const UInt32 SWP_NOACTIVATE = 0x0010;
        private const UInt32 SWP_FRAMECHANGED = 0x0020;  /* The frame changed: send WM_NCCALCSIZE */
        private const UInt32 SWP_SHOWWINDOW = 0x0040;
        private const UInt32 SWP_HIDEWINDOW = 0x0080;
        private const UInt32 SWP_NOCOPYBITS = 0x0100;
        private const UInt32 SWP_NOOWNERZORDER = 0x0200;  /* Don't do owner Z ordering */
        private const UInt32 SWP_NOSENDCHANGING = 0x0400;
        /// <summary>
        /// WM_SETREDRAW message id; a wParam of 0 stops repainting and 1 turns it back on.
        /// </summary>
        private const int WM_SETREDRAW = 11;

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
        private static extern int GetWindowLong(IntPtr hWnd, int Index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
        private static extern int SetWindowLong(IntPtr hWnd, int Index, int Value);

        [DllImport("user32.dll", EntryPoint = "SetWindowPos", ExactSpelling = true)]
        private static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, UInt32 uFlags);
        [DllImport("user32.dll", EntryPoint = "SendMessageA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern int SendMessage(IntPtr hwnd, Int32 wMsg, Int32 wParam, Int32 lParam);

        /// <summary>
        /// Reading Handle creates the window handle if it does not exist yet; painting stays off
        /// until ResumeDrawing is called.
        /// </summary>
        public static void SuspendDrawing(this Control target)
        {
            SendMessage(target.Handle, WM_SETREDRAW, 0, 0);
        }

        public static void ResumeDrawing(this Control target)
        {
            ResumeDrawing(target, true);
        }
        /// <summary>
        /// Turns painting back on, then optionally calls Refresh so areas invalidated while
        /// painting was off are repainted at once.
        /// </summary>
        public static void ResumeDrawing(this Control target, Boolean redraw)
        {
            SendMessage(target.Handle, WM_SETREDRAW, 1, 0);
            if (redraw) target.Refresh();
        }

        /// <summary>
        /// Screen positions captured on MouseDown and read on MouseUp, plus the form being moved;
        /// all are shared by every wired control.
        /// </summary>
        static Point mouseInitialLocation, formInitialLocation;
        static XtraForm activeForm;

        /// <summary>
        /// Read-modify-write of both style words, clearing only WS_BORDER and WS_EX_CLIENTEDGE. Any
        /// exception is caught and ignored, so a failed call leaves the window unchanged.
        /// </summary>
        public static void RemoveBorder(IntPtr handle)
        {
            try
            {
                int currentStyle = GetWindowLong(handle, GWL_STYLE);
                int currentExStyle = GetWindowLong(handle, GWL_EXSTYLE);

                currentStyle &= ~WS_BORDER;
                currentExStyle &= ~WS_EX_CLIENTEDGE;

                SetWindowLong(handle, GWL_STYLE, currentStyle);
                SetWindowLong(handle, GWL_EXSTYLE, currentExStyle);
            }
            catch { }
        }
        /// <summary>
        /// With deep, descendants are added and filtered by exact type through exceptions; the root
        /// itself is never filtered. The per-control counts are summed and logged only when the
        /// total is nonzero.
        /// </summary>
        public static void RemoveAllEvents(this Control control, bool deep, params Type[] exceptions)
        {
            int total = 0;
            Control[] controls = new[] { control };
            if (deep) controls = controls.Concat(control.GetAllControls(exceptions)).ToArray();
            foreach (var c in controls) total += c.RemoveAllEventHandlers();
            if (total > 0) Console.WriteLine("Type '{0}' / Name '{1}' had {2} events{3}", control.GetType().Name, control.Name, total, (deep ? " (deep search)" : ""));
        }

        public static void RemoveAllDelegates(this Control control, bool deep, bool resetProperties = false)
        {
            int total = 0;
            Control[] controls = new[] { control };
            // Union drops duplicates, so each control is cleaned once.
            if (deep) controls = controls.Union(GetAllControls<Control>(control)).ToArray();
            foreach (var c in controls) total += Tools.CleanDelegates(c);
            if (total > 0) Console.WriteLine("View '{0}' had {1} non null delegates{2}", control.Name, total, (deep ? " (deep search)" : ""));
            // ResetProperties runs its own traversal, using the same deep flag.
            if (resetProperties)
                ResetProperties(control, deep);
        }
        public static void ResetProperties(this Control control, bool deep)
        {
            int total = 0;
            Control[] controls = new[] { control };
            if (deep) controls = controls.Union(GetAllControls<Control>(control)).ToArray();
            foreach (var c in controls) total += Tools.ResetProperties(c);
            if (total > 0) Console.WriteLine("View '{0}' had {1} non null properties{2}", control.Name, total, (deep ? " (deep search)" : ""));
        }

        public static void RemoveAllBindings(this Control control, bool deep)
        {
            int total = 0;
            Control[] controls = new[] { control };
            if (deep) controls = controls.Union(GetAllControls<Control>(control)).ToArray();
            foreach (var c in controls)
                if (c.DataBindings != null)
                {
                    // The count is read before Clear so the log reports how many bindings were
                    // removed.
                    total += c.DataBindings.Count;
                    c.DataBindings.Clear();
                }
            if (total > 0) Console.WriteLine("View '{0}' had {1} bindings{2}", control.Name, total, (deep ? " (deep search)" : ""));
        }

        public static IEnumerable<Control> GetAllControls(this Control control, params Type[] exceptions)
        {
            var results = GetAllControls<Control>(control);
            // Matching is on the exact runtime type, so subclasses of an excluded type are kept;
            // an empty exceptions list leaves the results unfiltered.
            if (exceptions.Count() > 0) results = results.Where(P => !exceptions.Contains(P.GetType()));
            return results;
        }
        /// <summary>
        /// For a LayoutControl, the children are the controls hosted by its LayoutControlItems
        /// rather than its Controls collection. Results are lazy, exclude the root, and list
        /// descendants before direct children: form→panel→button yields [button, panel]. OfType is
        /// applied last, so controls that are not T are still searched.
        /// </summary>
        public static IEnumerable<T> GetAllControls<T>(this Control control)
        {
            IEnumerable<Control> controls;
            var layoutControl = control as LayoutControl;
            if (layoutControl != null && layoutControl.Items != null)
                controls = layoutControl.Items.OfType<LayoutControlItem>().Where(P => P.Control != null).Select(P => P.Control);
            else
                controls = control.Controls.Cast<Control>();

            return controls.SelectMany(P => P.GetAllControls())
                                      .Concat(controls)
                                      .OfType<T>();
        }

        /// <summary>
        /// Dock is set before the child is added, and layout stays suspended so only one pass runs;
        /// finally ensures ResumeLayout runs even on failure. Removed children are not disposed
        /// here.
        /// </summary>
        public static void ClearAndAdd(this Control containter, Control child, DockStyle dockStyle = DockStyle.Fill)
        {
            containter.SuspendLayout();
            try
            {
                child.Dock = dockStyle;
                containter.Controls.Clear();
                containter.Controls.Add(child);
            }
            finally { containter.ResumeLayout(); }
        }

        /// <summary>
        /// The form itself is not wired, because GetAllControls excludes the root; skipControls is
        /// matched by reference.
        /// </summary>
        public static void ReadyToMove(this XtraForm form, params object[] skipControls)
        {
            if (form == null) return;
            activeForm = form;
            var controls = form.GetAllControls<Control>();
            foreach (var control in controls)
            {
                if (skipControls == null || !skipControls.Contains(control))
                    ReadyToMove(control);
            }
        }
        private static void ReadyToMove(this Control control)
        {
            // Removing before adding keeps repeated calls from attaching duplicate handlers.
            control.MouseDown -= Control_MouseDown;
            control.MouseUp -= Control_MouseUp;
            control.MouseDown += Control_MouseDown;
            control.MouseUp += Control_MouseUp;
        }
        private static void Control_MouseDown(object sender, MouseEventArgs e)
        {
            // Control.MousePosition is in screen coordinates, so the offset does not depend on
            // which control was pressed.
            mouseInitialLocation = Control.MousePosition;
            formInitialLocation = activeForm.Location;
        }
        private static void Control_MouseUp(object sender, MouseEventArgs e)
        {
            // The form moves once, on release, by the cursor offset: form at (100,50), press at
            // (300,200), release at (340,180) gives (140,30).
            Point mouseFinalLocation = Control.MousePosition;
            Point formFinalLocation = new Point();
            formFinalLocation.X = formInitialLocation.X + (mouseFinalLocation.X - mouseInitialLocation.X);
            formFinalLocation.Y = formInitialLocation.Y + (mouseFinalLocation.Y - mouseInitialLocation.Y);
            activeForm.Location = formFinalLocation;
        }

        public static void DisposeLayoutControls(this Control control)
        {
            // ToArray takes a snapshot before disposing, because the lazy walk would otherwise
            // read a tree that changes as controls are disposed.
            foreach (var item in control.GetAllControls<LayoutControl>().ToArray())
                item.Dispose();
        }
    }
}
