/*
 * Lists the printer's operators in a grid, lets their names be edited and saved, and changes the
 * password of the selected row. The grid is bound only after LoadUsers has read the users. Both
 * passwords are copied onto the selected UserModel just before SaveUserPassword, and its result
 * decides which message is shown.
 */
using System.ComponentModel;
using System.Windows.Forms;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The printer's operators: their names (GetUserName / SetUserName) and the password of the one
    /// selected (SetUserPassword).
    /// </summary>
    public class OperatorsView : OptionsPageView
    {
        private DataGridView grdUsers;
        private TextBox txtOldPassword;
        private TextBox txtNewPassword;

        public OperatorsView(OptionsViewModel viewModel) : base(viewModel)
        {
            txtOldPassword = AddField("Parola veche:", new TextBox { UseSystemPasswordChar = true });
            txtNewPassword = AddField("Parola noua:", new TextBox { UseSystemPasswordChar = true });
            grdUsers = new DataGridView { AllowUserToAddRows = false, AllowUserToDeleteRows = false, MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            AddContent(grdUsers);
            AddButton("Salveaza numele", async (s, e) => ShowSaved(await ViewModel.SaveUserNames()));
            AddButton("Schimba parola", (s, e) => ChangePassword());
            LoadAndBind(ViewModel.LoadUsers, () => ViewModel.Users, BindData);
        }

        private void BindData()
        {
            // The BindingList wraps the view model's list, so names edited in the grid change the
            // UserModel objects in ViewModel.Users.
            grdUsers.DataSource = new BindingList<UserModel>(ViewModel.Users);
            foreach (DataGridViewColumn column in grdUsers.Columns)
                column.Visible = column.DataPropertyName == "ID" || column.DataPropertyName == "Name";
            // The ID stays fixed, so only Name can be edited in the grid.
            grdUsers.Columns["ID"].ReadOnly = true;
        }

        private async void ChangePassword()
        {
            // With no current row, for example in an empty grid, there is no user to change.
            var user = grdUsers.CurrentRow == null ? null : grdUsers.CurrentRow.DataBoundItem as UserModel;
            if (user == null)
                return;
            // The passwords come from the fields above, not from the grid, and travel to the view
            // model on the user object.
            user.OldPassword = txtOldPassword.Text;
            user.NewPassword = txtNewPassword.Text;
            if (await ViewModel.SaveUserPassword(user))
                XMessage.Show("Parola salvata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                XMessage.Show("Parola nu a fost schimbata.", "Salvare", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
