/*
 * Builds a 60-pixel bar docked to the top of its parent. A bold white title fills its width, and a
 * square flat X button sits on the right, both on the main colour. Clicking the X runs the
 * caller's close handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;

namespace brimelio.FiscalPOS.UI.Controls
{
    /// <summary>
    /// The coloured bar on top of the views MainView hosts: their title, and an X that closes them.
    /// </summary>
    public class TitleBarX : Panel
    {
        public TitleBarX(string title, EventHandler close)
        {
            Label lblTitle = new Label();
            ButtonX btnClose = new ButtonX();

            BackColor = ProjectColors.MainColor;
            Dock = DockStyle.Top;
            Height = 60;
            // The label is added before the button because docking lays out from the back of the
            // z-order. The button therefore takes its right strip first, and the filled label gets
            // what is left.
            Controls.Add(lblTitle);
            Controls.Add(btnClose);

            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.Text = title;
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;

            btnClose.Dock = DockStyle.Right;
            btnClose.FlatStyle = FlatStyle.Flat;
            btnClose.FlatAppearance.BorderSize = 0;
            btnClose.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            btnClose.ForeColor = Color.White;
            btnClose.BackColor = ProjectColors.MainColor;
            btnClose.OriginalBackColor = ProjectColors.MainColor;
            btnClose.Text = "X";
            btnClose.Width = 60;
            btnClose.Click += close;
        }
    }
}
