/*
 * The base of the option pages. Derived constructors add labelled fields to a two-column table at
 * the top, one control that fills the rest, and buttons in a row at the bottom, all sharing one
 * OptionsViewModel. LoadAndBind runs a page's load and binds only when data came back and the page
 * still exists. ShowSaved confirms a save whose result is not null.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// A page of the options screen: labelled fields at the top, a content area, buttons at the bottom.
    /// </summary>
    public class OptionsPageView : UserControl
    {
        private TableLayoutPanel tblFields;
        private FlowLayoutPanel pnlButtons;

        public OptionsViewModel ViewModel { get; private set; }

        public OptionsPageView(OptionsViewModel viewModel)
        {
            ViewModel = viewModel;
            // There are two columns, and AddField adds the label and then the control, so each
            // pair fills one row.
            tblFields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(10) };
            // Right-to-left flow puts the first button added at the right edge.
            pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            BackColor = Color.White;
            Font = new Font("Microsoft Sans Serif", 11F);
            Controls.Add(tblFields);
            Controls.Add(pnlButtons);
        }

        protected T AddField<T>(string text, T control) where T : Control
        {
            control.Width = 400;
            tblFields.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
            tblFields.Controls.Add(control);
            return control;
        }

        protected void AddContent(Control control)
        {
            // BringToFront places the filling control first in z-order, so it is docked last,
            // inside the space left by the top table and the bottom buttons.
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
            control.BringToFront();
        }

        protected ButtonX AddButton(string text, EventHandler click)
        {
            var button = new ButtonX
            {
                Text = text,
                Size = new Size(230, 50),
                Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = ProjectColors.MainColor,
                OriginalBackColor = ProjectColors.MainColor
            };
            button.Click += click;
            pnlButtons.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Binds the page once its values are read (on the UI thread); nothing when the reading failed.
        /// </summary>
        protected async void LoadAndBind(Func<Task> load, Func<object> loaded, Action bind)
        {
            await load();
            // The page may have been disposed while the load was pending, when another menu item
            // was picked meanwhile; binding then would touch disposed controls.
            if (loaded() != null && !IsDisposed)
                bind();
        }

        protected static void ShowSaved(object result)
        {
            if (result != null)
                XMessage.Show("Salvare efectuata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
