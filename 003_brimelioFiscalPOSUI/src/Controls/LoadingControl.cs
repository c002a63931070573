/*
 * A white 300 by 300 panel holding one circular progress bar in marquee style. Callers change only
 * its caption through Text, and every resize centres the bar again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CircularProgressBar;

namespace brimelio.FiscalPOS.UI.Controls
{
    public class LoadingControl : UserControl
    {
        private IContainer components;
        private CircularProgressBar.CircularProgressBar progressBar1;

        /// <summary>
        /// This hides the inherited Text, so reads and writes go to the bar's caption and not to
        /// the control's own text.
        /// </summary>
        public string Text
        {
            get { return progressBar1.Text; }
            set
            {
                // An equal caption leaves the bar untouched.
                if (progressBar1.Text == value) return;

                progressBar1.Text = value;
            }
        }

        public LoadingControl()
        {
            InitializeComponent();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Halves the free space on each axis: a 500 by 400 control puts the 300 by 300 bar at
            // (100, 50). A smaller control gives negative offsets, so the bar overhangs evenly on
            // both sides.
            progressBar1.Location = new Point((Width - progressBar1.Width) / 2, (Height - progressBar1.Height) / 2);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new CircularProgressBar.CircularProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.AnimationFunction = WinFormAnimation.KnownAnimationFunctions.Liner;
            this.progressBar1.AnimationSpeed = 500;
            this.progressBar1.BackColor = System.Drawing.Color.White;
            this.progressBar1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.progressBar1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(161)))), ((int)(((byte)(230)))));
            this.progressBar1.InnerColor = System.Drawing.Color.Transparent;
            this.progressBar1.InnerMargin = 2;
            this.progressBar1.InnerWidth = -1;
            this.progressBar1.Location = new System.Drawing.Point(0, 0);
            this.progressBar1.MarqueeAnimationSpeed = 2000;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.OuterColor = System.Drawing.Color.Gray;
            this.progressBar1.OuterMargin = -25;
            this.progressBar1.OuterWidth = 26;
            this.progressBar1.ProgressColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(161)))), ((int)(((byte)(230)))));
            this.progressBar1.ProgressWidth = 25;
            this.progressBar1.SecondaryFont = new System.Drawing.Font("Microsoft Sans Serif", 36F);
            this.progressBar1.Size = new System.Drawing.Size(300, 300);
            this.progressBar1.StartAngle = 270;
            this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar1.SubscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.progressBar1.SubscriptMargin = new System.Windows.Forms.Padding(10, -35, 0, 0);
            this.progressBar1.SubscriptText = "";
            this.progressBar1.SuperscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.progressBar1.SuperscriptMargin = new System.Windows.Forms.Padding(10, 35, 0, 0);
            this.progressBar1.SuperscriptText = "";
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Text = "Procesez...";
            this.progressBar1.TextMargin = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this.progressBar1.Value = 30;
            // 
            // LoadingControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.progressBar1);
            this.Name = "LoadingControl";
            this.Size = new System.Drawing.Size(300, 300);
            this.ResumeLayout(false);

        }
    }
}
