/*
 * Models a percentage or fixed-amount discount or increase, and computes its signed money effect
 * on a base amount.
 */
using System;

namespace brimelio.FiscalPOS.Model.Model {
    public class Discount {
        public DiscountType DiscountType { get; set; }
        public Decimal DiscountValue { get; set; }

        /// <summary>
        /// Example: a 10% PercentageDiscount on 25.55 gives 2.555, which rounds away from zero to
        /// 2.56 and is returned as -2.56. NoDiscount falls through the switch, so the raw value is
        /// used with a plus sign.
        /// </summary>
        public Decimal DiscountAmount(Decimal baseAmount) {
            Decimal amount = DiscountValue;
            switch (this.DiscountType) {
                // Sporire procentuala
                case DiscountType.PercentageIncrease:
                // Discount procentual
                case DiscountType.PercentageDiscount:
                    amount = Math.Round(DiscountValue * baseAmount / 100.0M, 2, MidpointRounding.AwayFromZero);
                    break;
                //Sporire valorica
                case DiscountType.AmountIncrease:
                //Discount valoric
                case DiscountType.AmountDiscount:
                    amount = DiscountValue;
                    break;
            }

            // Discounts come out negative and increases positive; Math.Abs means the sign of the
            // entered value is ignored.
            Int32 sign = ((DiscountType == DiscountType.PercentageDiscount) || (DiscountType == DiscountType.AmountDiscount) ? -1 : 1);
            amount = sign * Math.Abs(amount);

            // A negative base flips the result, so a discount on a negative line comes out
            // positive.
            if (baseAmount < 0.0M) {
                amount = -amount;
            }
            return amount;
        }

        /// <summary>
        /// A discount counts as valid only when it has a real type and a non-zero value.
        /// </summary>
        public bool IsValid() {
            return ((this.DiscountType != DiscountType.NoDiscount) && (this.DiscountValue != 0.0M));
        }
    }
}
