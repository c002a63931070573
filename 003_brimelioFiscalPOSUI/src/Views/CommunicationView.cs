/*
 * Edits how the service reaches the printer, a serial link or a network link, on one options page.
 * The constructor builds the fields and hands LoadCommunication and BindData to LoadAndBind, which
 * binds the controls to the loaded RS232 and RJ45 objects.
 */
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The service's link to the printer: a serial port and its baud rate (RS232) or an address and a
    /// port (RJ45) (GetCommunication / SetCommunication).
    /// </summary>
    public class CommunicationView : OptionsPageView
    {
        private RadioButton rbRS232;
        private RadioButton rbRJ45;
        private ComboBox cmbPort;
        private ComboBox cmbBaudRate;
        private TextBox txtIPAddress;
        private NumericUpDown nupPort;

        public CommunicationView(OptionsViewModel viewModel) : base(viewModel)
        {
            rbRS232 = AddField("", new RadioButton { Text = "RS232" });
            cmbPort = AddField("Port serial:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", ValueMember = "Port" });
            cmbBaudRate = AddField("Viteza:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            // The drop-down list style lets only these five rates be picked.
            cmbBaudRate.Items.AddRange(new object[] { 9600, 19200, 38400, 57600, 115200 });
            rbRJ45 = AddField("", new RadioButton { Text = "RJ45" });
            txtIPAddress = AddField("Adresa IP:", new TextBox());
            // 65535 is the highest TCP/UDP port number.
            nupPort = AddField("Port:", new NumericUpDown { Maximum = 65535 });
            // The RS232 radio is read at click time, and SaveCommunication marks that link active
            // and the other inactive.
            AddButton("Salveaza", async (s, e) => ShowSaved(await ViewModel.SaveCommunication(rbRS232.Checked)));
            LoadAndBind(ViewModel.LoadCommunication, () => ViewModel.CommunicationRS232, BindData);
        }

        private void BindData()
        {
            // Both radios follow the RJ45 flag alone, so exactly one is checked even when the
            // loaded RS232 flag disagrees.
            rbRS232.Checked = !ViewModel.CommunicationRJ45.IsActive;
            rbRJ45.Checked = ViewModel.CommunicationRJ45.IsActive;
            // The list is set before the SelectedValue binding, so the bound Port is matched
            // against each PortModel's Port.
            cmbPort.DataSource = ViewModel.Ports;
            BindingHelper.ClassicBinding(cmbPort, "SelectedValue", ViewModel.CommunicationRS232, "Port");
            BindingHelper.ClassicBinding(cmbBaudRate, "SelectedItem", ViewModel.CommunicationRS232, "BaudRate");
            BindingHelper.ClassicBinding(txtIPAddress, "Text", ViewModel.CommunicationRJ45, "IPAddress");
            BindingHelper.ClassicBinding(nupPort, "Value", ViewModel.CommunicationRJ45, "Port");
        }
    }
}
