/*
 * Holds one sale line and turns it into the printer's Order through ToOrder. Both amount
 * properties build a fresh Order on every read, so they follow any later change of price, quantity
 * or discount.
 */
using System;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.UI.Models;

namespace brimelio.FiscalPOS.UI.ViewModels
{
    /// <summary>
    /// A line of the sale: a PLU of the printer and its quantity, as the receipt and the customer
    /// display take it.
    /// </summary>
    public class OrderItem : ModelBase, IOrderItem, IOrderCustomeDisplayData
    {
        public int PLU { get; set; }
        public string Name { get; set; }
        public VATCategory VAT { get; set; }
        public decimal SalePrice { get; set; }
        public decimal Quantity { get; set; }
        public UnitMeasure UM { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal DiscountAmount { get; set; }
        public Department Department { get; set; }
        public bool Canceled { get; set; }
        public OrderItemStatusType StatysType { get; set; }
        /// <summary>
        /// Set once when the instance is created and never changed, so two lines with the same PLU
        /// and quantity still differ by it.
        /// </summary>
        public Guid ItemReference { get; } = Guid.NewGuid();

        public OrderType OrderType
        {
            get { return OrderType.PLU; }
        }

        public decimal SaleAmount
        {
            get { return ToOrder().SaleAmount(); }
        }

        public decimal TotalAmount
        {
            get { return ToOrder().RevenueAmount(); }
        }

        /// <summary>
        /// The receipt's line: a percent discount wins over an amount discount.
        /// </summary>
        public Order ToOrder()
        {
            // Missing references fall back: no VAT gives index 0, no department gives 0, and no
            // unit measure leaves UnitMeasure null.
            var order = new Order
            {
                PLUId = PLU,
                ProductName = Name,
                SalePriceWithVAT = SalePrice,
                VATCategoryIndex = VAT == null ? (ushort)0 : VAT.Index,
                Quantity = Quantity,
                UnitMeasure = UM == null ? null : UM.Name,
                Department = Department == null ? 0 : Department.ID,
            };
            // Only one discount is sent: with DiscountPercent 10 and DiscountAmount 5 the Order
            // gets a 10 percentage discount, and with both 0 Discount stays unset.
            if (DiscountPercent != 0)
                order.Discount = new Discount { DiscountType = DiscountType.PercentageDiscount, DiscountValue = DiscountPercent };
            else if (DiscountAmount != 0)
                order.Discount = new Discount { DiscountType = DiscountType.AmountDiscount, DiscountValue = DiscountAmount };
            return order;
        }
    }
}
