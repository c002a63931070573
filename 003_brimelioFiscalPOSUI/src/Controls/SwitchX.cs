/*
 * Draws a CheckBox as an on/off switch. A rounded track sits inset by the padding, and a round
 * knob lies at the right when checked and at the left when not, so the checked state drives both
 * colours and the knob position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Controls
{
    public class SwitchX : CheckBox
    {
        /// <summary>
        /// Initialize a new instance of class <see cref="SwitchX"/>.
        /// </summary>
        public SwitchX()
        {
            // UserPaint hands all drawing to OnPaint, and ResizeRedraw repaints on each size
            // change, since both shapes scale with Width and Height.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.AllPaintingInWmPaint,
                true
            );
            this.Padding = new Padding(5);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            this.OnPaintBackground(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;          
            using (var path = new GraphicsPath())
            {
                var pad = this.Padding.All;
                // Both track ends are half circles of this diameter; with Height 30 and the
                // default Padding of 5, each is 20 pixels.
                var diameter = this.Height - 2 * pad;
                path.AddArc(pad, pad, diameter, diameter, 90, 180);
                path.AddArc(this.Width - diameter - pad, pad, diameter, diameter, -90, 180);
                path.CloseFigure();
                e.Graphics.FillPath(this.Checked ? Brushes.White : Brushes.Pink, path);                
                // The knob spans nearly the full height, so it overlaps the inset track; with
                // Height 30 it is a 29-pixel circle.
                diameter = this.Height - 1;
                var rect = this.Checked ? new Rectangle(this.Width - diameter - 1, 0, diameter, diameter)
                    : new Rectangle(0, 0, diameter, diameter);
                e.Graphics.FillEllipse(this.Checked ? Brushes.Green : Brushes.Red, rect);
            }
        }
    }
}
