namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// Separator line styles. BlankLine = 0 is the default when the value is not set.
    /// </summary>
    public enum DelimitatorType
    {
        /// <summary>
        /// Blank
        /// </summary>
        BlankLine,

        /// <summary>
        /// --------
        /// </summary>
        Dash,

        /// <summary>
        /// -------- | Blank
        /// </summary>
        DashBlank,

        /// <summary>
        /// ========
        /// </summary>
        Equal
    }
}
