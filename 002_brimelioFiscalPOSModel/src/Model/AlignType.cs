namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// Stored as short, so Left = 0, Center = 1, Right = 2.
    /// </summary>
    public enum AlignType : short
    {
        /// <summary>
        /// Align left.
        /// </summary>
        Left,

        /// <summary>
        /// Align center.
        /// </summary>
        Center,

        /// <summary>
        /// Align right.
        /// </summary>
        Right
    }
}
