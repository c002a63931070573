/*
 * Shows two editable grids, the printer's VAT rates and the system's, fed from the shared
 * OptionsViewModel. The constructor starts loading, and each VAT notification rebinds both grids.
 * Each save button sends one side through SaveVAT and reports the outcome with ShowSaved.
 */
using System.ComponentModel;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The printer's VAT rates and the system's (the service's), read with GetSysInfo, each saved on its own.
    /// </summary>
    public class VatRatesView : OptionsPageView
    {
        private DataGridView grdPrinter;
        private DataGridView grdSystem;

        public VatRatesView(OptionsViewModel viewModel) : base(viewModel)
        {
            grdPrinter = new DataGridView { Dock = DockStyle.Top, Height = 260, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            grdSystem = new DataGridView { Dock = DockStyle.Top, Height = 260, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            var pnlGrids = new Panel();
            // Top-docked controls stack in reverse of the order they are added, so this order puts
            // the printer's label and grid above the system's.
            pnlGrids.Controls.Add(grdSystem);
            pnlGrids.Controls.Add(new Label { Text = "Cotele TVA ale sistemului", Dock = DockStyle.Top, Height = 30 });
            pnlGrids.Controls.Add(grdPrinter);
            pnlGrids.Controls.Add(new Label { Text = "Cotele TVA ale imprimantei", Dock = DockStyle.Top, Height = 30 });
            AddContent(pnlGrids);
            // SaveVAT(true) saves the system's rates and SaveVAT(false) the printer's, matching
            // the two button texts.
            AddButton("Salveaza cotele sistemului", async (s, e) => ShowSaved(await ViewModel.SaveVAT(true)));
            AddButton("Salveaza cotele imprimantei", async (s, e) => ShowSaved(await ViewModel.SaveVAT(false)));
            // Subscribing before LoadVAT makes sure the VAT notification that loading raises is
            // not missed.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            ViewModel.LoadVAT();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "VAT")
                BindData();
        }

        private void BindData()
        {
            // A BindingList, not the array: Mono's grid shows an array's columns read-only.
            grdPrinter.DataSource = new BindingList<VATCategory>(ViewModel.CRVATCategories);
            // BindingList wraps the view model's arrays instead of copying them, so the grids edit
            // the same VATCategory entries that SaveVAT later reads.
            grdSystem.DataSource = new BindingList<VATCategory>(ViewModel.SYSVATCategories);
        }

        protected override void Dispose(bool disposing)
        {
            // The view model comes from outside and may outlive the page, so the handler is
            // removed to stop it calling BindData on disposed grids.
            if (disposing)
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.Dispose(disposing);
        }
    }
}
