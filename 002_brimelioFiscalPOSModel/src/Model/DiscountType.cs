namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// NoDiscount = 0 is the default. Percentage kinds are capped by MaximumDiscountPercent, and
    /// amount kinds by MaximumDiscountValue.
    /// </summary>
    public enum DiscountType
    {
        #region Members

        /// <summary>
        /// No discount
        /// </summary>
        NoDiscount,

        /// <summary>
        /// Percentage increase
        /// </summary>
        PercentageIncrease,

        /// <summary>
        /// Percentage discount
        /// </summary>
        PercentageDiscount,

        /// <summary>
        /// Amount increase
        /// </summary>
        AmountIncrease,

        /// <summary>
        /// Amount discount
        /// </summary>
        AmountDiscount
        #endregion
    }
}
