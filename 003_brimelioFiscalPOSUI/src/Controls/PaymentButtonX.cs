/*
 * A payment-method button whose caption and colour come from its Payment. A positive amount turns
 * the ellipse green and appends the amount. Otherwise it shows the name and the base colour.
 */
using System.Drawing;
using brimelio.FiscalPOS.Model.Model;

namespace brimelio.FiscalPOS.UI.Controls
{
    public class PaymentButtonX : EllipseButtonX
    {
        public Payment Payment { get; set; }

        public override Color EllipseColor
        {
            // Payment must be set before painting or reading, since both getters dereference it.
            get { return Payment.Amount > 0 ? Color.FromArgb(0, 138, 0) : base.EllipseColor; }
            set { base.EllipseColor = value; }
        }

        public override string Text
        {
            get
            {
                var result = Payment.Name;

                if (Payment.Amount > 0)
                {
                    // With name "Card" and amount 1234.5, "n2" gives "Card: 1,234.50" under an
                    // English culture.
                    result = string.Format("{0}: {1}", result, Payment.Amount.ToString("n2"));
                }

                return result;
            }

            set { base.Text = value; }
        }
    }
}
