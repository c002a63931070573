using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The options screen: a menu of OptionItems and, beside it, the page of the one selected (a new
    /// page each time, which reads its values again). It opens on the printer's options, or on the VAT
    /// rates after SelectVatOnError.
    /// </summary>
    public class OptionsView : UserControl
    {
        private TitleBarX pnlTop;
        private TreeView trvMenu;
        private Panel pnlPage;
        private OptionsViewModel.OptionEnum firstPage = OptionsViewModel.OptionEnum.Options;
        private Control page;

        public Action OnCloseAction { get; set; }
        public OptionsViewModel ViewModel { get; private set; }

        public OptionsView()
        {
            ViewModel = new OptionsViewModel();
            InitializeComponent();
            var items = new[]
            {
                new OptionItem("Optiuni imprimanta", () => ShowPage(new DeviceOptionsView(ViewModel)), OptionsViewModel.OptionEnum.Options),
                new OptionItem("Cote TVA", () => ShowPage(new VatRatesView(ViewModel)), OptionsViewModel.OptionEnum.VAT),
                new OptionItem("Comunicare", () => ShowPage(new CommunicationView(ViewModel))),
                new OptionItem("Operatori", () => ShowPage(new OperatorsView(ViewModel))),
                new OptionItem("Retea", () => ShowPage(new NetworkView())),
                new OptionItem("Service", () => ShowPage(new ServiceSettingsView(ViewModel))),
                new OptionItem("Fiscalizare", () => ShowPage(new FiscalizationView(ViewModel)))
            };
            trvMenu.Nodes.AddRange(items.Select(ToNode).ToArray());
        }

        private static TreeNode ToNode(OptionItem item)
        {
            return new TreeNode(item.Text, item.Children.Select(ToNode).ToArray()) { Tag = item };
        }

        /// <summary>
        /// Called before the view is shown: it opens on the VAT rates, and the code's message (the
        /// one that led here) is not shown again.
        /// </summary>
        public void SelectVatOnError(ResponseCodeType? noMessageForResponseCode)
        {
            ViewModel.NoMessageForResponseCode = noMessageForResponseCode;
            firstPage = OptionsViewModel.OptionEnum.VAT;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            trvMenu.SelectedNode = trvMenu.Nodes.Cast<TreeNode>().First(node => ((OptionItem)node.Tag).OptionType == firstPage);
        }

        private void TrvMenu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var item = (OptionItem)e.Node.Tag;
            if (item.Select != null)
                item.Select();
        }

        private void ShowPage(Control newPage)
        {
            // The menu takes the focus first, as a click on it does on Windows: a page disposed while
            // it holds the focus leaves the form with none, and Mono's MaskedTextBox, unlike its
            // TextBox, then takes no focus from a click.
            trvMenu.Focus();
            if (page != null)
                page.Dispose();
            page = newPage;
            page.Dock = DockStyle.Fill;
            pnlPage.Controls.Add(page);
        }

        private void BtnClose_Click(object sender, EventArgs e)
        {
            if (OnCloseAction != null)
                OnCloseAction();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ViewModel.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlTop = new TitleBarX("Optiuni", BtnClose_Click);
            trvMenu = new TreeView();
            pnlPage = new Panel();
            SuspendLayout();

            trvMenu.Dock = DockStyle.Left;
            trvMenu.Width = 260;
            trvMenu.Font = new Font("Microsoft Sans Serif", 12F);
            trvMenu.HideSelection = false;
            trvMenu.FullRowSelect = true;
            trvMenu.ItemHeight = 40;
            trvMenu.AfterSelect += TrvMenu_AfterSelect;

            pnlPage.Dock = DockStyle.Fill;

            BackColor = Color.White;
            Controls.Add(pnlPage);
            Controls.Add(trvMenu);
            Controls.Add(pnlTop);
            Name = "OptionsView";
            Size = new Size(1024, 768);
            ResumeLayout(false);
        }
    }
}
