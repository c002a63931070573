// Stand-in for the CircularProgressBar control (NuGet packages CircularProgressBar and WinFormAnimation,
// not served here): a round progress indicator with a caption, with only the members the UI's
// LoadingControl sets. In Marquee style an arc turns round the ring; otherwise the arc shows Value.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinFormAnimation
{
    public enum KnownAnimationFunctions
    {
        Liner
    }
}

namespace CircularProgressBar
{
    public class CircularProgressBar : Control
    {
        private readonly Timer marqueeTimer = new Timer();
        private int marqueeAngle;
        private int marqueeAnimationSpeed = 2000;
        private ProgressBarStyle style = ProgressBarStyle.Blocks;
        private int value;

        /// <summary>
        /// AnimationFunction and AnimationSpeed are stored but never used: this stub redraws a new
        /// Value at once, while the real control animates the change.
        /// </summary>
        public WinFormAnimation.KnownAnimationFunctions AnimationFunction { get; set; }
        public int AnimationSpeed { get; set; }
        /// <summary>
        /// The inner colour and margins, the secondary font and the superscript and subscript texts
        /// are only stored; this stub draws none of them, while the real control paints the inner
        /// circle and both texts.
        /// </summary>
        public Color InnerColor { get; set; }
        public int InnerMargin { get; set; }
        public int InnerWidth { get; set; }
        public Color OuterColor { get; set; }
        public int OuterMargin { get; set; }
        public int OuterWidth { get; set; }
        public Color ProgressColor { get; set; }
        public int ProgressWidth { get; set; }
        public Font SecondaryFont { get; set; }
        public int StartAngle { get; set; }
        public Color SubscriptColor { get; set; }
        public Padding SubscriptMargin { get; set; }
        public string SubscriptText { get; set; }
        public Color SuperscriptColor { get; set; }
        public Padding SuperscriptMargin { get; set; }
        public string SuperscriptText { get; set; }
        public Padding TextMargin { get; set; }

        /// <summary>
        /// Milliseconds for one turn of the marquee arc.
        /// </summary>
        public int MarqueeAnimationSpeed
        {
            get { return marqueeAnimationSpeed; }
            set { marqueeAnimationSpeed = Math.Max(1, value); }
        }

        public int Value
        {
            get { return value; }
            set { this.value = Math.Max(0, Math.Min(100, value)); Invalidate(); }
        }

        public ProgressBarStyle Style
        {
            get { return style; }
            set { style = value; UpdateTimer(); Invalidate(); }
        }

        public CircularProgressBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            marqueeTimer.Interval = 50;
            marqueeTimer.Tick += (s, e) =>
            {
                marqueeAngle = (marqueeAngle + 360 * marqueeTimer.Interval / MarqueeAnimationSpeed) % 360;
                Invalidate();
            };
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            UpdateTimer();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        private void UpdateTimer()
        {
            marqueeTimer.Enabled = style == ProgressBarStyle.Marquee && Visible;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int inset = Math.Max(OuterWidth, ProgressWidth) / 2 + 1;
            var ring = new Rectangle(inset, inset, Width - 2 * inset, Height - 2 * inset);
            if (ring.Width <= 0 || ring.Height <= 0)
                return;

            using (var outer = new Pen(OuterColor, Math.Max(1, OuterWidth)))
                e.Graphics.DrawEllipse(outer, ring);

            float sweep = style == ProgressBarStyle.Marquee ? 90f : 360f * value / 100f;
            float start = StartAngle + (style == ProgressBarStyle.Marquee ? marqueeAngle : 0);
            if (sweep > 0)
            {
                using (var progress = new Pen(ProgressColor, Math.Max(1, ProgressWidth)))
                    e.Graphics.DrawArc(progress, ring, start, sweep);
            }

            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                marqueeTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
