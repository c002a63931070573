/*
 * Draws a fully custom button shaped as a rounded rectangle, filled with one colour and darkened
 * while hovered or pressed, with an optional centred image, centred text and a shortcut label in
 * the top-right corner. The mouse handlers only move a private state between Normal, MouseOver and
 * Clicked and request a repaint. OnPaint reads that state, builds the outline with RoundedRect,
 * and then sets the control's Region to that outline, so the area outside it is neither drawn nor
 * clickable. While the button is disabled, mouse state changes and clicks are not passed to the
 * base class.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using brimeLio.Utilities.Formaters;

namespace brimelio.FiscalPOS.UI.Controls
{
    [Description("Ellipse Button X"), ToolboxBitmap(typeof(Button))]
    public class EllipseButtonX : Button
    {
        private Color normalBorderColor = Color.White;
        private Color hoverBorderColor = Color.White;
        private Color ellipseColor = Color.White;
        private int borderRadius = 0;
        private bool _allowFocus;
        private Keys _shortcutKey;
        /// <summary>
        /// Shared by every instance and created once, from the font name of whichever button paints
        /// a shortcut first; later font changes on any button do not affect it.
        /// </summary>
        static Font _shortcutFont;
        /// <summary>
        /// Drives which brush and image offset OnPaint uses; only the mouse handlers change it.
        /// </summary>
        private States state = States.Normal;

        //constructor
        public EllipseButtonX()
        {
            // UserPaint hands all drawing to OnPaint, and the double-buffer flags with
            // AllPaintingInWmPaint paint off-screen in one pass so the fill, image and text do not
            // flicker. ResizeRedraw repaints on every size change, which also rebuilds the Region.
            SetStyle(ControlStyles.UserPaint |
             ControlStyles.ResizeRedraw |
             ControlStyles.UserMouse |
             ControlStyles.SupportsTransparentBackColor |
             ControlStyles.AllPaintingInWmPaint |
             ControlStyles.DoubleBuffer |
             ControlStyles.OptimizedDoubleBuffer,
             true
             );
            // Set explicitly because the AllowFocus setter below returns early when the value is
            // unchanged, and false is already the field's default.
            SetStyle(ControlStyles.Selectable, false);
            this.AllowFocus = false;
            this.Cursor = Cursors.Hand;
        }

        //Events
        protected override void OnMouseEnter(EventArgs e)
        {
            // When disabled the base handler is skipped, so MouseEnter subscribers are not raised
            // either.
            if (this.Enabled)
            {
                state = States.MouseOver;
                this.Invalidate();
                base.OnMouseEnter(e);
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (this.Enabled)
            {
                state = States.Normal;
                this.Invalidate();
                base.OnMouseLeave(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Enabled)
            {
                // Releasing goes back to the hover look rather than Normal; OnMouseLeave later
                // restores Normal.
                state = States.MouseOver;
                this.Invalidate();
                base.OnMouseUp(e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Enabled)
            {
                // Focus is only taken when AllowFocus has made the control selectable.
                if (AllowFocus)
                    Focus();
                state = States.Clicked;
                this.Invalidate();
                base.OnMouseDown(e);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Guards Click as well, so a click that reaches a disabled control raises no Click
            // event.
            if (this.Enabled)
            {
                base.OnClick(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.InterpolationMode = InterpolationMode.High;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

            //background
            Brush bgBrush;
            Brush fgBrush;
            Brush btBrush;
            // MouseOver and Clicked share btBrush, a darker shade of EllipseColor; BackColor is
            // not used for the fill.
            bgBrush = new SolidBrush(this.EllipseColor);
            fgBrush = new SolidBrush(this.ForeColor);
            btBrush = new SolidBrush(ControlPaint.Dark(this.EllipseColor));
            SizeF textSize = e.Graphics.MeasureString(this.Text, this.Font);
            int XPosition = 0;
            int YPosition = 0;
            // The image is centred by integer division, so a 32x32 image on a 100x40 button lands
            // at (34,4). With no image, both positions stay 0 and are not used.
            if (this.Image != null)
            {
                XPosition = (this.Size.Width - this.Image.Width) / 2;
                YPosition = (this.Size.Height - this.Image.Height) / 2;
            }
            Rectangle rectBack = this.ClientRectangle;
            GraphicsPath path = null;

            // Centres text both ways inside rectBack, and is reused for the shortcut label.
            StringFormat format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };

            if (Enabled)
            {
                switch (state)
                {
                    case States.Normal:
                        path = RoundedRect(rectBack, borderRadius);
                        e.Graphics.FillPath(bgBrush, path);
                        if (this.Image != null)
                        {
                            e.Graphics.DrawImage(this.Image, XPosition, YPosition);
                        }
                        if (!string.IsNullOrEmpty(this.Text)) e.Graphics.DrawString(this.Text, this.Font, fgBrush, rectBack, format);
                        break;
                    case States.MouseOver:
                        path = RoundedRect(rectBack, borderRadius);
                        e.Graphics.FillPath(btBrush, path);
                        if (this.Image != null)
                        {
                            e.Graphics.DrawImage(this.Image, XPosition, YPosition);
                        }
                        if (!string.IsNullOrEmpty(this.Text)) e.Graphics.DrawString(this.Text, this.Font, fgBrush, rectBack, format);
                        break;
                    case States.Clicked:
                        path = RoundedRect(rectBack, borderRadius);
                        e.Graphics.FillPath(btBrush, path);
                        if (this.Image != null)
                        {
                            // The pressed look moves the image one pixel right and down; the text
                            // does not move.
                            e.Graphics.DrawImage(this.Image, XPosition + 1, YPosition + 1);
                        }
                        if (!string.IsNullOrEmpty(this.Text)) e.Graphics.DrawString(this.Text, this.Font, fgBrush, rectBack, format);
                        break;
                }
            }
            else
            {
                path = RoundedRect(rectBack, borderRadius);
                e.Graphics.FillPath(bgBrush, path);
                if (this.Image != null)
                {
                    e.Graphics.DrawImage(this.Image, XPosition, YPosition);
                }
                if (!string.IsNullOrEmpty(this.Text))
                    path.AddString(this.Text, this.Font.FontFamily, (int)this.Font.Style, this.Font.Size, rectBack, format);
            }
            // The shortcut label is drawn in every state, enabled or not, over the top-right
            // corner.
            string shortcutText = ShortcutKeyText;
            if (!string.IsNullOrEmpty(shortcutText))
            {
                SolidBrush brushBackground = new SolidBrush(Color.Silver);
                SolidBrush brushForeground = new SolidBrush(Color.Black);
                Font font = this.Font;
                Size shortcutTextSize = e.Graphics.MeasureString(shortcutText, ShortcutFont()).ToSize();
                // Drawing the label rectangle
                Size labelSize = new Size(shortcutTextSize.Width + 10, shortcutTextSize.Height + 2);
                Rectangle labelRectangle = new Rectangle(new Point(this.Width - labelSize.Width, 0), labelSize);

                e.Graphics.FillRectangle(brushBackground, labelRectangle);
                e.Graphics.DrawString(shortcutText, font, brushForeground, labelRectangle, format);

                brushBackground.Dispose();
                brushForeground.Dispose();
            }

            fgBrush.Dispose();
            bgBrush.Dispose();
            btBrush.Dispose();
            format.Dispose();

            // Every paint replaces the Region with the current outline, so changing BorderRadius
            // or the size reshapes the clickable area on the next paint. By this point path is
            // always set, because each of the three states and the disabled branch build it.
            this.Region = new Region(path);
            path.Dispose();
        }

        //Properties
        [Category("EllipseButtonX"), Description("The normal border color")]
        public Color NormalBorderColor
        {
            get { return normalBorderColor; }
            set
            {
                normalBorderColor = value;
                this.Invalidate();
            }
        }

        [Category("EllipseButtonX"), Description("The hover border color")]
        public Color HoverBorderColor
        {
            get { return hoverBorderColor; }
            set
            {
                hoverBorderColor = value;
                this.Invalidate();
            }
        }

        [Category("EllipseButtonX"), Description("Back color")]
        public virtual Color EllipseColor
        {
            get { return ellipseColor; }
            set
            {
                ellipseColor = value;
                this.Invalidate();
            }
        }

        [Category("EllipseButtonX"), Description("Border radius")]
        public int BorderRadius
        {
            get { return borderRadius; }
            set
            {
                if (borderRadius == value)
                    return;

                borderRadius = value;
                this.Invalidate();
            }
        }

        public bool AllowFocus
        {
            get { return _allowFocus; }
            set
            {
                if (_allowFocus == value)
                    return;

                _allowFocus = value;
                // Selectable and TabStop move together, so keyboard tabbing and focus on mouse
                // press are both on or both off.
                SetStyle(ControlStyles.Selectable, _allowFocus);
                this.TabStop = _allowFocus;
            }
        }

        private String ShortcutKeyText
        {
            get
            {
                // For Keys.Control | Keys.F5, CTRL is recorded and the Control bit is XOR-removed,
                // leaving keys equal to Keys.F5. The parts passed to JoinString are then CTRL, an
                // empty string for SHIFT, and F5. Removing each modifier bit first keeps
                // keys.ToString() from naming that modifier again.
                if (ShortcutKey == Keys.None)
                    return "";

                Keys keys = ShortcutKey;

                string controlShortcut = "";
                if (keys.HasFlag(Keys.Control))
                {
                    controlShortcut = "CTRL";
                    keys ^= Keys.Control;
                }

                string shiftShortcut = "";
                if (keys.HasFlag(Keys.Shift))
                {
                    shiftShortcut = "SHIFT";
                    keys ^= Keys.Shift;
                }

                return brimeLio.Utilities.Formaters.Text.JoinString("+", new[] { controlShortcut, shiftShortcut, keys.ToString() });
            }
        }

        /// <summary>
        /// Keys.None, the default, hides the shortcut label.
        /// </summary>
        public Keys ShortcutKey
        {
            get { return _shortcutKey; }
            set
            {
                if (_shortcutKey == value)
                    return;

                _shortcutKey = value;
                this.Invalidate();
            }
        }

        private  Font ShortcutFont()
        {
            if (_shortcutFont == null)
                _shortcutFont = new Font(Font.Name, 9, FontStyle.Regular);
            return _shortcutFont;
        }

        private enum States
        {
            Normal,
            MouseOver,
            Clicked
        }

        //Draws the rounded rectangle
        public static GraphicsPath RoundedRect(Rectangle bounds, int radius)
        {
            // For bounds 0,0,100x40 and radius 10, the 20x20 arc box is placed at (0,0), (80,0),
            // (80,20) and (0,20) in turn. Each arc sweeps 90 degrees clockwise, starting from the
            // left edge, and CloseFigure joins them with straight sides.
            int diameter = radius * 2;
            Size size = new Size(diameter, diameter);
            Rectangle arc = new Rectangle(bounds.Location, size);
            GraphicsPath path = new GraphicsPath();

            // A zero radius takes the plain-rectangle path, so the default BorderRadius gives a
            // square-cornered button.
            if (radius == 0)
            {
                path.AddRectangle(bounds);
                return path;
            }

            // top left arc  
            path.AddArc(arc, 180, 90);

            // top right arc  
            arc.X = bounds.Right - diameter;
            path.AddArc(arc, 270, 90);

            // bottom right arc  
            arc.Y = bounds.Bottom - diameter;
            path.AddArc(arc, 0, 90);

            // bottom left arc 
            arc.X = bounds.Left;
            path.AddArc(arc, 90, 90);

            path.CloseFigure();
            return path;
        }

        public delegate void InvokeDelegate(EventArgs e);
    }
}
