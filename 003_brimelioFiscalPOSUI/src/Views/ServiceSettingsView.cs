/*
 * Builds the service page of the options dialog. Each AddField call adds a labelled input, and
 * each AddButton call adds an action that reads those inputs and hands them to the page's own
 * ServiceSettingsViewModel. Values come back through PropertyChanged, which copies the service
 * date, the message and the set of audit modes into the controls. The two actions that cannot be
 * undone, closing the current electronic journal and the factory reset, run their command only
 * after a Yes answer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The page over ServiceSettingsViewModel: service password, service date and message, ECR mode,
    /// factory reset, closing the electronic journal, audit modes.
    /// </summary>
    public class ServiceSettingsView : OptionsPageView
    {
        private TextBox txtOldPassword;
        private TextBox txtNewPassword;
        private DateTimePicker dtpServiceDate;
        private TextBox txtServiceMessage;
        private ComboBox cmbECRMode;
        private CheckedListBox lstAudit;

        /// <summary>
        /// The page creates and disposes this view model itself, apart from the OptionsViewModel it
        /// hands to the base class.
        /// </summary>
        public ServiceSettingsViewModel ServiceViewModel { get; private set; }

        public ServiceSettingsView(OptionsViewModel viewModel) : base(viewModel)
        {
            txtOldPassword = AddField("Parola service veche:", new TextBox { UseSystemPasswordChar = true });
            txtNewPassword = AddField("Parola service noua:", new TextBox { UseSystemPasswordChar = true });
            dtpServiceDate = AddField("Data service:", new DateTimePicker());
            txtServiceMessage = AddField("Mesaj service:", new TextBox { Multiline = true, Height = 120 });
            // The combo's items are the boxed ECRMode values, so SelectedItem reaches
            // SetECRModeCommand as an ECRMode.
            cmbECRMode = AddField("Mod ECR:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(ECRMode)) });
            lstAudit = AddField("Audit:", new CheckedListBox { Height = 80, CheckOnClick = true });
            // The items are boxed AuditMode values, which lets the PropertyChanged handler and
            // SaveAudit cast them straight back.
            lstAudit.Items.AddRange(Enum.GetValues(typeof(AuditMode)).Cast<object>().ToArray());

            ServiceViewModel = new ServiceSettingsViewModel();
            ServiceViewModel.PropertyChanged += ServiceViewModel_PropertyChanged;

            AddButton("Salveaza audit", (s, e) => SaveAudit());
            AddButton("Inchide jurnalul electronic", (s, e) => Confirm("Inchideti jurnalul electronic curent?", ServiceViewModel.CloseCurrentJECommand));
            AddButton("Resetare din fabrica", (s, e) => Confirm("Resetati imprimanta la setarile din fabrica?", ServiceViewModel.FactoryResetCommand));
            AddButton("Seteaza mod ECR", (s, e) => ServiceViewModel.SetECRModeCommand.Execute(cmbECRMode.SelectedItem));
            AddButton("Salveaza data service", (s, e) => ServiceViewModel.SetServiceDate(dtpServiceDate.Value, txtServiceMessage.Text));
            AddButton("Schimba parola", (s, e) => ServiceViewModel.SetServicePassword(txtOldPassword.Text, txtNewPassword.Text));
        }

        private void ServiceViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ServiceSettings")
            {
                // A null date leaves the picker on whatever it showed before, because a
                // DateTimePicker cannot hold an empty value.
                if (ServiceViewModel.ServiceSettings.ServiceDate.HasValue)
                    dtpServiceDate.Value = ServiceViewModel.ServiceSettings.ServiceDate.Value;
                txtServiceMessage.Text = ServiceViewModel.ServiceSettings.ServiceMessage;
            }
            if (e.PropertyName == "AuditTypeList")
                for (int i = 0; i < lstAudit.Items.Count; i++)
                    lstAudit.SetItemChecked(i, ServiceViewModel.AuditTypeList.Contains((AuditMode)lstAudit.Items[i]));
        }

        private void SaveAudit()
        {
            // The list is refilled in place rather than replaced, so the command sees exactly the
            // items checked at this moment; checking two modes, for example, sends exactly those
            // two.
            ServiceViewModel.AuditTypeList.Clear();
            ServiceViewModel.AuditTypeList.AddRange(lstAudit.CheckedItems.Cast<AuditMode>());
            ServiceViewModel.SaveAuditCommand.Execute();
        }

        private static void Confirm(string question, XCommand command)
        {
            if (XMessage.Show(question, "Service", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                command.Execute();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ServiceViewModel.Dispose();
            base.Dispose(disposing);
        }
    }
}
