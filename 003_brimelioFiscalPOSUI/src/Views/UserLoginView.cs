/*
 * Shows a modal login form that lists the printer's operators once the form appears. The form
 * closes with OK only after the view model accepts the chosen operator's password. ValidateUser is
 * the entry point: it creates, shows and disposes the form, and it returns the User that the OK
 * handler stored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The operator's login: an operator of the printer and the operator's password.
    /// </summary>
    public class UserLoginView : BaseView
    {
        private ComboBox cmbUser;
        private TextBox txtPassword;
        private Button btnOK;
        private Button btnCancel;
        private Label lblUser;
        private Label lblPassword;

        public UserLoginViewModel ViewModel { get; private set; }
        public User User { get; private set; }

        public UserLoginView()
        {
            InitializeComponent();
            ViewModel = new UserLoginViewModel();
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Shows the login; returns the operator whose password the printer accepted, or null when
        /// cancelled.
        /// </summary>
        public static User ValidateUser(IWin32Window owner = null)
        {
            using (var view = new UserLoginView())
            {
                // User is read before the using block disposes the form; choosing Cancel or
                // closing the form yields null.
                return view.ShowModal(owner) == DialogResult.OK ? view.User : null;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Loading starts only after the form is visible; the operator list arrives later
            // through the OnLoad notification.
            ViewModel.OnLoad();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OnLoad")
                cmbUser.InvokeSafe(c =>
                {
                    c.DataSource = ViewModel.Users;
                    txtPassword.Focus();
                });
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            var user = cmbUser.SelectedItem as User;
            // When no operator is selected, OK does nothing and the form stays open.
            if (user == null)
                return;
            ViewModel.SelectedUserID = user.ID;
            ViewModel.Password = txtPassword.Text;
            User = ViewModel.ValidateUser(ViewModel.SelectedUserID, ViewModel.Password);
            // A rejected password keeps the form open with the text selected for retyping. Only
            // success sets DialogResult, which closes the modal form.
            if (User == null)
            {
                XMessage.Show("Parola invalida", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtPassword.SelectAll();
                txtPassword.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter run BtnOK_Click, CancelButton makes Escape close the form with
        /// Cancel, and DisplayMember shows each User by its Name.
        /// </summary>
        private void InitializeComponent()
        {
            lblUser = new Label();
            cmbUser = new ComboBox();
            lblPassword = new Label();
            txtPassword = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();

            var font = new Font("Microsoft Sans Serif", 12F);
            lblUser.Font = font;
            lblUser.Location = new Point(20, 20);
            lblUser.Size = new Size(140, 30);
            lblUser.Text = "Operator";

            cmbUser.DisplayMember = "Name";
            cmbUser.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbUser.Font = font;
            cmbUser.Location = new Point(160, 20);
            cmbUser.Size = new Size(260, 30);

            lblPassword.Font = font;
            lblPassword.Location = new Point(20, 70);
            lblPassword.Size = new Size(140, 30);
            lblPassword.Text = "Parola";

            txtPassword.Font = font;
            txtPassword.Location = new Point(160, 70);
            txtPassword.Size = new Size(260, 30);
            txtPassword.UseSystemPasswordChar = true;

            btnOK.Font = font;
            btnOK.Location = new Point(200, 130);
            btnOK.Size = new Size(105, 40);
            btnOK.Text = "OK";
            btnOK.Click += BtnOK_Click;

            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Font = font;
            btnCancel.Location = new Point(315, 130);
            btnCancel.Size = new Size(105, 40);
            btnCancel.Text = "Renunta";

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(440, 190);
            Controls.Add(lblUser);
            Controls.Add(cmbUser);
            Controls.Add(lblPassword);
            Controls.Add(txtPassword);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Text = "Autentificare";
            ResumeLayout(false);
        }
    }
}
