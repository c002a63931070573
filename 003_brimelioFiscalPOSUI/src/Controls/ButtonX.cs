/*
 * Extends the standard button with a flat, borderless look, a darker shade while the pointer is
 * over it, and a sticky toggled state. The mouse handlers and the IsToggled setter all write
 * BackColor from the same three fields. The toggled state wins: while toggled, hovering changes
 * nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace brimelio.FiscalPOS.UI.Controls
{
    public class ButtonX : Button
    {
        private bool isToggled;
        private Color toggleColor = Color.White;
        /// <summary>
        /// Colour the button returns to when it is neither hovered nor toggled. Setting it repaints
        /// but does not change BackColor until the next mouse leave or toggle change.
        /// </summary>
        private Color originalBackColor = Control.DefaultBackColor;

        public ButtonX()
        {
            this.FlatAppearance.BorderSize = 0;
            this.FlatStyle = FlatStyle.Flat;
            this.TabStop = false;
        }
        public Color ToggleColor
        {
            get
            {
                return toggleColor;
            }
            set
            {
                if (toggleColor == value)
                    return;

                toggleColor = value;
                Invalidate();
            }
        }
        public Color OriginalBackColor
        {
            get
            {
                return originalBackColor;
            }
            set
            {
                if (originalBackColor == value)
                    return;

                originalBackColor = value;
                Invalidate();
            }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            // ControlPaint.Dark derives the hover shade from originalBackColor rather than the
            // current BackColor, so repeated enters never darken it further.
            if (!isToggled)
                this.BackColor = ControlPaint.Dark(originalBackColor);
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!isToggled)
                this.BackColor = originalBackColor;

            base.OnMouseLeave(e);
        }

        public bool IsToggled
        {
            get
            {
                return isToggled;
            }
            set
            {
                if (isToggled == value)
                    return;

                isToggled = value;

                if (IsToggled)
                    BackColor = toggleColor;
                else
                    BackColor = originalBackColor;

                Invalidate();
            }
        }
    }
}
