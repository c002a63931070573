using System;
using System.Drawing;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The versions of the application and of the driver, and the printer model.
    /// </summary>
    public class AboutView : UserControl
    {
        private TitleBarX pnlTop;
        private Label lblAbout;

        public Action OnCloseAction { get; set; }

        public AboutView()
        {
            InitializeComponent();
            ShowVersions();
        }

        /// <summary>
        /// The view is kept between showings; the model is read again each time it is shown (the
        /// first showing raises no VisibleChanged, so the constructor reads it too).
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            ShowVersions();
        }

        private void ShowVersions()
        {
            lblAbout.Text = string.Format("Brimelio Fiscal POS{0}{0}Versiune aplicatie: {1}{0}Versiune driver: {2}{0}Imprimanta: {3}{0}{0}Copyright © Brimelio Technology SRL",
                Environment.NewLine, Definition.ApplicationVersion, Definition.DriverVersion, Static.ECRModel);
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseAction != null)
                OnCloseAction();
        }

        private void InitializeComponent()
        {
            pnlTop = new TitleBarX("Despre", BtnClose_Click);
            lblAbout = new Label();
            SuspendLayout();

            lblAbout.Dock = DockStyle.Fill;
            lblAbout.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            lblAbout.Padding = new Padding(30);

            BackColor = Color.White;
            Controls.Add(lblAbout);
            Controls.Add(pnlTop);
            Name = "AboutView";
            Size = new Size(1024, 768);
            ResumeLayout(false);
        }
    }
}
