/*
 * A borderless wait window whose caption and description the SplashScreenManager's wait-form calls
 * replace through the two overrides.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraWaitForm;

namespace brimeLio.Utilities.Splash
{
    /// <summary>
    /// The wait window that Wait shows through SplashScreenManager: a caption over a description.
    /// </summary>
    public class WaitView : WaitForm
    {
        private readonly Label lblCaption = new Label { Dock = DockStyle.Top, Height = 30, Font = new Font(FontFamily.GenericSansSerif, 11F, FontStyle.Bold), Text = "Va rugam asteptati" };
        private readonly Label lblDescription = new Label { Dock = DockStyle.Fill, Text = "Se incarca ..." };

        public WaitView()
        {
            Size = new Size(260, 80);
            // The Fill label is added before the Top caption because WinForms docks the last-added
            // control first: the caption takes its 30-pixel strip and the description fills what
            // is left; added the other way round, the description would cover the whole window.
            Controls.Add(lblDescription);
            Controls.Add(lblCaption);
        }

        public override void SetCaption(string caption)
        {
            lblCaption.Text = caption;
        }

        public override void SetDescription(string description)
        {
            lblDescription.Text = description;
        }
    }
}
