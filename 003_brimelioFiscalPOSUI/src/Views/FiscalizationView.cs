/*
 * Shows and edits the printer's fiscal data held in ViewModel.FiscalizationInfo, and starts the
 * fiscalization jobs. The constructor builds the fields and buttons, subscribes to the view model
 * and asks it to load. The fields are bound only when the view model announces a new
 * FiscalizationInfo. Each button passes its job type to Execute, which shows any message the view
 * model returns. The same view model serves every page of the options screen, so the subscription
 * is removed on Dispose.
 */
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The printer's fiscal data (Fiscalization Read) and its jobs: the test print, the fiscalization
    /// (Write) and the serial number; the tax number is typed through the mask of its VAT registration.
    /// </summary>
    public class FiscalizationView : OptionsPageView
    {
        private TextBox txtCompanyName;
        private TextBox txtCompanyAddress1;
        private TextBox txtCompanyAddress2;
        private TextBox txtCompanyAddress3;
        private CheckBox chkVatRegistered;
        private MaskedTextBox txtTaxNumber;
        private TextBox txtFiscalNumber;
        private TextBox txtSerialNumber;
        private CheckBox chkIsFiscalized;
        private Controls.ButtonX btnWrite;

        public FiscalizationView(OptionsViewModel viewModel) : base(viewModel)
        {
            txtCompanyName = AddField("Companie:", new TextBox());
            txtCompanyAddress1 = AddField("Adresa 1:", new TextBox());
            txtCompanyAddress2 = AddField("Adresa 2:", new TextBox());
            txtCompanyAddress3 = AddField("Adresa 3:", new TextBox());
            chkVatRegistered = AddField("", new CheckBox { Text = "Platitor TVA" });
            txtTaxNumber = AddField("Cod fiscal:", new MaskedTextBox());
            txtFiscalNumber = AddField("Seria fiscala:", new TextBox { MaxLength = 10 });
            txtSerialNumber = AddField("Numar serie:", new TextBox());
            chkIsFiscalized = AddField("", new CheckBox { Text = "Fiscalizata", Enabled = false });
            // Switching the VAT flag swaps the mask, so the tax number box always follows the kind
            // of registration it shows.
            chkVatRegistered.CheckedChanged += (s, e) => txtTaxNumber.Mask = Static.GetFiscalizationMask(chkVatRegistered.Checked);

            AddButton("Seteaza numar serie", (s, e) => Execute(FiscalizationArgumentType.SetSerialNumber));
            btnWrite = AddButton("Fiscalizare", (s, e) => Fiscalize());
            AddButton("Test", (s, e) => Execute(FiscalizationArgumentType.Test));
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            // The load is not awaited here, so the fields stay empty until the PropertyChanged
            // handler below runs.
            ViewModel.LoadFiscalization();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other properties of the shared view model raise this event too; only a new
            // FiscalizationInfo rebinds the fields.
            if (e.PropertyName != "FiscalizationInfo")
                return;
            var info = ViewModel.FiscalizationInfo;
            BindingHelper.ClassicBinding(txtCompanyName, "Text", info, "CompanyName");
            BindingHelper.ClassicBinding(txtCompanyAddress1, "Text", info, "CompanyAddress1");
            BindingHelper.ClassicBinding(txtCompanyAddress2, "Text", info, "CompanyAddress2");
            BindingHelper.ClassicBinding(txtCompanyAddress3, "Text", info, "CompanyAddress3");
            BindingHelper.ClassicBinding(chkVatRegistered, "Checked", info, "VatRegistered");
            // The mask is set before the text is bound, so the loaded number is laid out in the
            // mask that matches its own VAT flag.
            txtTaxNumber.Mask = Static.GetFiscalizationMask(info.VatRegistered);
            BindingHelper.ClassicBinding(txtTaxNumber, "Text", info, "TaxNumber");
            // The loaded number as the box shows it, within its mask: the prefix Validate strips, then the digits.
            info.TaxNumber = txtTaxNumber.Text;
            BindingHelper.ClassicBinding(txtFiscalNumber, "Text", info, "FiscalNumber");
            BindingHelper.ClassicBinding(txtSerialNumber, "Text", info, "SerialNumber");
            BindingHelper.Bind(chkIsFiscalized, "Checked", info, "IsFiscalized");
            // Only the Write button depends on the fiscalized state; the test print and the serial
            // number stay available.
            btnWrite.Enabled = !info.IsFiscalized;
        }

        private void Fiscalize()
        {
            // Only Write asks for confirmation; the other two jobs go straight to Execute.
            if (XMessage.Show("Fiscalizarea nu mai poate fi anulata. Continuati?", "Fiscalizare", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                Execute(FiscalizationArgumentType.Write);
        }

        private async void Execute(FiscalizationArgumentType argumentType)
        {
            // Nothing is sent to the printer before its fiscal data has been read.
            if (ViewModel.FiscalizationInfo == null)
                return;
            // A null message shows nothing; any other text is shown as a warning.
            var message = await ViewModel.Fiscalization(argumentType);
            if (message != null)
                XMessage.Show(message, "Fiscalizare", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        protected override void Dispose(bool disposing)
        {
            // Pages are created and disposed each time the menu changes, while the view model
            // stays. Without this line, the view model would keep calling a disposed page and
            // touching its controls.
            if (disposing)
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            base.Dispose(disposing);
        }
    }
}
