/*
 * A sale line with a product, a price including VAT, a quantity, a VAT category and an optional
 * discount. It computes the line's gross and net amounts.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Order {
        public Int32 PLUId { get; set; }
        public String ProductName { get; set; }
        public Decimal SalePriceWithVAT { get; set; }
        public UInt16 VATCategoryIndex { get; set; }
        public Decimal Quantity { get; set; }
        public String UnitMeasure { get; set; }
        public Discount Discount { get; set; }
        public UInt32 Department { get; set; }

        /// <summary>
        /// Example: 1.50 × 3.333 = 4.9995, which rounds away from zero to 5.00.
        /// </summary>
        public Decimal SaleAmount() {
            return Math.Round(SalePriceWithVAT * Quantity, 2, MidpointRounding.AwayFromZero);
        }

        public Decimal RevenueAmount() {
            Decimal amount = SaleAmount();
            if (Discount != null) {
                // The discount amount is signed, so adding it lowers the total for discounts and
                // raises it for increases.
                amount += Discount.DiscountAmount(amount);
            }

            return amount;
        }

        public bool IsPLU() {
            return (PLUId != -1);
        }

        /// <summary>
        /// PLUId -1 marks a line that is not tied to a PLU. New orders start in that state until an
        /// ID is set.
        /// </summary>
        public Order() {
            PLUId = -1;
        }
    }
}
