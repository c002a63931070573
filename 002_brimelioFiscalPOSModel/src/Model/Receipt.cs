/*
 * Holds a receipt as header, detail, payment and footer arrays, plus an optional receipt-wide
 * discount. It computes the sale, subtotal discount and paid totals from these. Detail items are
 * JSON-backed Items, filtered by ItemType and deserialized on demand to Order or Discount. The
 * constructor starts every array empty, because the New methods call ToList on them; each append
 * copies the array into a list and back into a new array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace brimelio.FiscalPOS.Model.Model {
    public class Receipt {
        public User User { get; set; }
        public Item[] Header { get; set; }
        public string ClientTAXNumber { get; set; }
        public Item[] Details { get; set; }
        public Discount Discount { get; set; }
        public Payment[] Payment { get; set; }
        public Item[] Footer { get; set; }

        public Receipt() {
            Header = new Item[] { };
            Details = new Item[] { };
            Payment = new Payment[] { };
            Footer = new Item[] { };
        }

        #region Methods

        /// <summary>
        /// Each call replaces the Header array with a new one, so a reference taken before the call
        /// does not see the added item.
        /// </summary>
        public void NewHeaderItem(Item item) {
            List<Item> items = Header.ToList();
            items.Add(item);
            Header = items.ToArray();
        }

        public void NewDetailItem(Item item) {
            List<Item> items = Details.ToList();
            items.Add(item);
            Details = items.ToArray();
        }

        public void NewPayment(Payment item) {
            List<Payment> payments = Payment.ToList();
            payments.Add(item);
            Payment = payments.ToArray();
        }

        public void NewFooterItem(Item item) {
            List<Item> items = Footer.ToList();
            items.Add(item);
            Footer = items.ToArray();
        }

        /// <summary>
        /// Sums each order's RevenueAmount, which is already net of its own line discount. Subtotal
        /// discounts are not included here.
        /// </summary>
        public Decimal SaleAmount() {
            if (Details == null) {
                return 0.0M;
            }

            var orders = OrderDetails();
            if (orders.Count == 0) {
                return 0.0M;
            }

            return orders.Sum(P => P.RevenueAmount());
        }

        /// <summary>
        /// Every subtotal discount, including the receipt-wide one, applies to the same sale
        /// amount; they are not chained. Example: a sale of 100.00 with two 10% discounts gives
        /// -10.00 + -10.00 = -20.00.
        /// </summary>
        public Decimal SubtotalDiscountAmount() {
            Decimal saleAmount = this.SaleAmount();

            return this.AllSubtotalDiscountDetails().Sum(P => P.DiscountAmount(saleAmount));
        }

        /// <summary>
        /// A null array counts as zero; otherwise the amounts are summed as they are.
        /// </summary>
        public Decimal PaidAmount() {
            if (Payment == null) {
                return 0.0M;
            }

            return Payment.Sum(P => P.Amount);
        }

        public List<Order> OrderDetails() {
            return GenericDetails<Order>(ItemType.Order);
        }

        public List<Discount> SubtotalDiscountDetails() {
            return GenericDetails<Discount>(ItemType.SubtotalDiscount);
        }

        /// <summary>
        /// The returned list is built fresh, so adding the receipt-wide Discount leaves Details
        /// untouched.
        /// </summary>
        public List<Discount> AllSubtotalDiscountDetails() {
            List<Discount> retval = SubtotalDiscountDetails();
            if (null != this.Discount) {
                retval.Add(this.Discount);
            }

            return retval;
        }

        /// <summary>
        /// Each matching item goes through ToValue, so an item with an empty JsonValue puts null
        /// into the list.
        /// </summary>
        private List<T> GenericDetails<T>(ItemType itemType) where T : class {
            if (Details == null) {
                return new List<T>();
            }

            return Details.Where(P => P.ItemType == itemType).Select(P => P.ToValue<T>()).ToList();
        }

        #endregion
    }
}
