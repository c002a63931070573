using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Models;
using brimelio.FiscalPOS.UI.Services;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// View model of the sale screen: the printer's PLUs and payments, the lines of the receipt sent
    /// live to the printer (Open with the first line, Item for each line, PayAndClose with the
    /// payments) and the customer display.
    /// </summary>
    public class PLUSaleViewModel : ModelBase
    {
        private readonly ReceiptInfo receipt;
        private PLUItem[] plus = new PLUItem[0];
        private Payment[] payments = new Payment[0];
        private UnitMeasure[] unitMeasures = new UnitMeasure[0];
        private Department[] departments = new Department[0];
        private decimal totalAmount;
        private uint slipNumber;

        public BindingList<OrderItem> Items { get; private set; }

        public PLUItem[] PLUs
        {
            get { return plus; }
            private set { SetProperty(ref plus, value); }
        }

        public Payment[] Payments
        {
            get { return payments; }
            private set { SetProperty(ref payments, value); }
        }

        public decimal TotalAmount
        {
            get { return totalAmount; }
            private set { SetProperty(ref totalAmount, value); }
        }

        /// <summary>
        /// Set when the receipt is paid and closed.
        /// </summary>
        public uint SlipNumber
        {
            get { return slipNumber; }
            private set { SetProperty(ref slipNumber, value); }
        }

        public PLUSaleViewModel(ReceiptInfo receipt)
        {
            this.receipt = receipt;
            Items = new BindingList<OrderItem>();
            // A continued receipt starts from what the printer already holds.
            totalAmount = receipt.IsOpen ? receipt.SaleAmount : 0;
        }

        /// <summary>
        /// The receipt a sale goes on: the printer's last receipt; one still open is continued, or
        /// cancelled when the operator says so. Null when the printer does not answer.
        /// </summary>
        public static ReceiptInfo LiveReceiptInfo()
        {
            var response = SystemConfig(SystemConfigArgumentType.GetLastReceiptInfo);
            if (response == null || response.ReceiptInfo == null || !response.ReceiptInfo.IsOpen)
                return response == null ? null : response.ReceiptInfo;

            var info = response.ReceiptInfo;
            if (XMessage.Show(string.Format("Bonul fiscal nr. {0} este deschis ({1} articole, total {2:n2}).{3}Continuati bonul? (Nu: bonul se anuleaza)",
                    info.ReceiptNumber, info.ItemsCount, info.SaleAmount, System.Environment.NewLine),
                    "Vanzare", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                return info;

            return SystemConfig(SystemConfigArgumentType.CloseCurrentReceipt) == null ? null : LiveReceiptInfo();
        }

        /// <summary>
        /// Reads the printer's PLUs, unit measures, departments and payments, then shows the begin
        /// lines on the customer display.
        /// </summary>
        public async Task LoadData()
        {
            var response = await SystemConfigAsync(SystemConfigArgumentType.GetPLU);
            PLUs = response == null || response.PLUItems == null ? new PLUItem[0] : response.PLUItems;
            response = await SystemConfigAsync(SystemConfigArgumentType.GetUnitMeasure);
            unitMeasures = response == null || response.UnitMeasures == null ? new UnitMeasure[0] : response.UnitMeasures;
            response = await SystemConfigAsync(SystemConfigArgumentType.GetDepartments);
            departments = response == null || response.Departments == null ? new Department[0] : response.Departments;
            response = await SystemConfigAsync(SystemConfigArgumentType.GetPayments);
            Payments = response == null || response.Payments == null ? new Payment[0]
                : response.Payments.Where(p => !p.IsForbidden && !string.IsNullOrEmpty(p.Name)).ToArray();

            await CustomerDisplay(Settings.CustomerDisplayBeginTransactionLine1, Settings.CustomerDisplayBeginTransactionLine2);
        }

        /// <summary>
        /// Sends the line to the printer (opening the receipt first when it is not open yet); a
        /// line the printer took is added and shown on the customer display.
        /// </summary>
        public async Task<bool> AddItem(PLUItem plu, decimal quantity)
        {
            var item = new OrderItem
            {
                PLU = plu.ID,
                Name = plu.Name,
                VAT = new VATCategory { Index = plu.VATCategoryID },
                SalePrice = plu.Price,
                Quantity = quantity,
                UM = unitMeasures.FirstOrDefault(u => u.ID == plu.UnitMeasureID),
                Department = departments.FirstOrDefault(d => d.ID == plu.DepartmentID),
            };

            if (!receipt.IsOpen)
            {
                if (await FiscalReceipt(NewArgument(FiscalReceiptProcessType.Open)) == null)
                    return false;
                receipt.IsOpen = true;
            }

            var argument = NewArgument(FiscalReceiptProcessType.Item);
            argument.NewDetailItem(Item.NewItem(ItemType.Order, item.ToOrder()));
            if (await FiscalReceipt(argument) == null)
                return false;

            item.StatysType = OrderItemStatusType.Processed;
            Items.Add(item);
            TotalAmount += item.TotalAmount;
            IOrderCustomeDisplayData line = item;
            // The display has 20 columns: the price is cut to fit, never the amount.
            string amount = string.Format("={0:n2}", line.SaleAmount);
            string price = string.Format("{0:0.###} {1} x {2:n2}", line.Quantity, line.UM == null ? "" : line.UM.Name, line.SalePrice);
            await CustomerDisplay(line.Name, price.Substring(0, Math.Min(price.Length, Model.Definition.CustomerDisplayLineLength - amount.Length)) + amount);
            return true;
        }

        /// <summary>
        /// Pays with the amounts on the payments and closes the receipt; the service refuses
        /// payments below the total and the receipt stays open.
        /// </summary>
        public async Task<bool> Pay()
        {
            var argument = NewArgument(FiscalReceiptProcessType.PayAndClose);
            foreach (var item in Items)
                argument.NewDetailItem(Item.NewItem(ItemType.Order, item.ToOrder()));
            foreach (var payment in Payments.Where(p => p.Amount > 0))
                argument.NewPayment(payment);

            var response = await FiscalReceipt(argument);
            if (response == null)
                return false;

            receipt.IsOpen = false;
            SlipNumber = response.SlipNumber;
            await CustomerDisplay(Settings.CustomerDisplayEndTransactionLine1, Settings.CustomerDisplayEndTransactionLine2);
            return true;
        }

        private static FiscalReceiptArgument NewArgument(FiscalReceiptProcessType processType)
        {
            // No User: the service opens the receipt with the printer's default operator (the
            // login's user carries no password).
            return new FiscalReceiptArgument { ProcessType = processType };
        }

        private static Task<FiscalReceiptResponse> FiscalReceipt(FiscalReceiptArgument argument)
        {
            return RemoteService.Instance.ServiceCallAsync<FiscalReceiptResponse>(DriverCommandType.FiscalReceipt,
                Static.SerializeObject(argument));
        }

        private static Task<CustomerDisplayResponse> CustomerDisplay(string line1, string line2)
        {
            return RemoteService.Instance.ServiceCallAsync<CustomerDisplayResponse>(DriverCommandType.CustomerDisplay,
                Static.SerializeObject(new CustomerDisplayArgument { Line1 = line1, Line2 = line2 }));
        }

        private static SystemConfigResponse SystemConfig(SystemConfigArgumentType argumentType)
        {
            return RemoteService.Instance.ServiceCall<SystemConfigResponse>(DriverCommandType.SystemConfig,
                Static.SerializeObject(new SystemConfigArgument { ArgumentType = argumentType }));
        }

        private static Task<SystemConfigResponse> SystemConfigAsync(SystemConfigArgumentType argumentType)
        {
            return RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig,
                Static.SerializeObject(new SystemConfigArgument { ArgumentType = argumentType }));
        }
    }
}
