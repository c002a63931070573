namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// Stored as short. Only Enabled makes VATCategory.ToString print a rate; the other states
    /// print an empty string.
    /// </summary>
    public enum VATCategoryState : short
    {
        /// <summary>
        /// Category enabled
        /// </summary>
        Enabled,

        /// <summary>
        /// Category exempt from taxes
        /// </summary>
        Exempt,

        /// <summary>
        /// Category, non taxable
        /// </summary>        
        NonTaxable,

        /// <summary>
        /// Category disabled
        /// </summary>
        Disabled,
    }
}
