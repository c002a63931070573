/*
 * The sale form. A PLUSaleViewModel built on the receipt holds the PLUs, the receipt lines, the
 * payments and the total, and the form redraws each part when the view model reports that it
 * changed. Data loads when the form is first shown. Adauga, or a double-click on the list, asks
 * for a quantity and adds the PLU; each payment button asks for its amount; Incaseaza calls Pay. A
 * new SlipNumber shows the slip number and closes the form with OK, while Inchide closes it with
 * Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.ViewModels;

namespace brimelio.FiscalPOS.UI.Views
{
    /// <summary>
    /// The sale screen: the printer's PLUs to pick from (the quantity on the numpad), the receipt's
    /// lines and total, the payment buttons taking the amounts, and the payment that closes the
    /// receipt.
    /// </summary>
    public class PLUSaleView : BaseView
    {
        private ListBox lstPLU;
        private DataGridView grdItems;
        private Label lblTotal;
        private FlowLayoutPanel pnlPayments;
        private Button btnAdd;
        private Button btnPay;
        private Button btnClose;

        public PLUSaleViewModel ViewModel { get; private set; }

        public PLUSaleView(User user, ReceiptInfo receipt)
        {
            ViewModel = new PLUSaleViewModel(receipt);
            InitializeComponent();
            Text = string.Format("Vanzare - operator {0}", user.ID);
            // A receipt already open on the printer is summarised until the view model's first
            // total replaces this text.
            if (receipt.IsOpen)
                lblTotal.Text = string.Format("Bon nr. {0} deschis: {1} articole, total {2:n2}", receipt.ReceiptNumber, receipt.ItemsCount, receipt.SaleAmount);
            grdItems.DataSource = ViewModel.Items;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override async void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Loading starts only once the form is shown, and its results arrive through
            // PropertyChanged, not from this call.
            await ViewModel.LoadData();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PLUs":
                    lstPLU.InvokeSafe(l => l.DataSource = ViewModel.PLUs);
                    break;
                case "Payments":
                    pnlPayments.InvokeSafe(p =>
                    {
                        // The buttons are rebuilt from scratch for each new Payments list.
                        p.Controls.Clear();
                        foreach (var payment in ViewModel.Payments)
                            p.Controls.Add(NewPaymentButton(payment));
                    });
                    break;
                case "TotalAmount":
                    lblTotal.InvokeSafe(l => l.Text = string.Format("Total: {0:n2}", ViewModel.TotalAmount));
                    break;
                case "SlipNumber":
                    this.InvokeSafe(f =>
                    {
                        XMessage.Show(string.Format("Bonul fiscal nr. {0} a fost emis.", ViewModel.SlipNumber), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        // Setting DialogResult closes a modally shown form, after the user has
                        // dismissed the message.
                        f.DialogResult = DialogResult.OK;
                    });
                    break;
            }
        }

        private PaymentButtonX NewPaymentButton(Payment payment)
        {
            var button = new PaymentButtonX
            {
                Payment = payment,
                BorderRadius = 20,
                EllipseColor = ProjectColors.MainColor,
                Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold),
                ForeColor = Color.White,
                Size = new Size(200, 60),
                Margin = new Padding(5),
            };
            button.Click += (s, e) =>
            {
                // The amount offered is what the other payments leave of the total, never below 0.
                // For example, a total of 100.00 with 30.00 already on another payment offers
                // 70.00.
                var rest = ViewModel.TotalAmount - ViewModel.Payments.Where(p => p != payment).Sum(p => p.Amount);
                // Two decimals for money. Cancelling keeps the old amount.
                var result = InputNumPad.ShowView(payment.Name, "Suma", false, 2, Math.Max(rest, 0).ToString("n2"), null);
                if (result.DialogResult != DialogResult.OK)
                    return;
                payment.Amount = result.Result;
                // Invalidate repaints the button with the new amount of its Payment.
                button.Invalidate();
            };
            return button;
        }

        private async void BtnAdd_Click(object sender, EventArgs e)
        {
            var plu = lstPLU.SelectedItem as PLUItem;
            if (plu == null)
                return;
            // Three decimals for the quantity, with 1 as the default. A zero or negative quantity
            // adds nothing.
            var result = InputNumPad.ShowView("Cantitate", plu.Name, false, 3, "1", null);
            if (result.DialogResult == DialogResult.OK && result.Result > 0)
                await ViewModel.AddItem(plu, result.Result);
        }

        private async void BtnPay_Click(object sender, EventArgs e)
        {
            await ViewModel.Pay();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handler is removed before the view model is disposed, so nothing it raises
                // while shutting down reaches this form.
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                ViewModel.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lstPLU = new ListBox();
            grdItems = new DataGridView();
            lblTotal = new Label();
            pnlPayments = new FlowLayoutPanel();
            btnAdd = new Button();
            btnPay = new Button();
            btnClose = new Button();
            SuspendLayout();

            var font = new Font("Microsoft Sans Serif", 12F);
            lstPLU.DisplayMember = "Name";
            lstPLU.Font = font;
            lstPLU.Location = new Point(20, 20);
            lstPLU.Size = new Size(300, 420);
            lstPLU.DoubleClick += BtnAdd_Click;

            btnAdd.Font = font;
            btnAdd.Location = new Point(20, 450);
            btnAdd.Size = new Size(300, 50);
            btnAdd.Text = "Adauga";
            btnAdd.Click += BtnAdd_Click;

            grdItems.AllowUserToAddRows = false;
            grdItems.AllowUserToDeleteRows = false;
            grdItems.AutoGenerateColumns = false;
            grdItems.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grdItems.BackgroundColor = Color.White;
            grdItems.Font = font;
            grdItems.Location = new Point(340, 20);
            grdItems.ReadOnly = true;
            grdItems.RowHeadersVisible = false;
            grdItems.Size = new Size(640, 420);
            foreach (var column in new[] { "Name:Denumire", "Quantity:Cantitate", "SalePrice:Pret", "TotalAmount:Valoare" })
                grdItems.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column.Split(':')[0], HeaderText = column.Split(':')[1] });
            grdItems.Columns[2].DefaultCellStyle.Format = grdItems.Columns[3].DefaultCellStyle.Format = "n2";

            lblTotal.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Bold);
            lblTotal.Location = new Point(340, 450);
            lblTotal.Size = new Size(640, 50);
            lblTotal.Text = "Total: 0.00";
            lblTotal.TextAlign = ContentAlignment.MiddleRight;

            pnlPayments.Location = new Point(20, 510);
            pnlPayments.Size = new Size(960, 140);

            btnPay.BackColor = ProjectColors.MainColor;
            btnPay.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            btnPay.ForeColor = Color.White;
            btnPay.Location = new Point(660, 660);
            btnPay.Size = new Size(200, 50);
            btnPay.Text = "Incaseaza";
            btnPay.Click += BtnPay_Click;

            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Font = font;
            btnClose.Location = new Point(870, 660);
            btnClose.Size = new Size(110, 50);
            btnClose.Text = "Inchide";

            CancelButton = btnClose;
            ClientSize = new Size(1000, 730);
            Controls.Add(lstPLU);
            Controls.Add(btnAdd);
            Controls.Add(grdItems);
            Controls.Add(lblTotal);
            Controls.Add(pnlPayments);
            Controls.Add(btnPay);
            Controls.Add(btnClose);
            ResumeLayout(false);
        }
    }
}
