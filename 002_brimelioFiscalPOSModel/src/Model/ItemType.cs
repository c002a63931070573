namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// Kind of line in a receipt request. Order = 0 is the default for an unset item.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Order
        /// </summary>
        Order, 

        /// <summary>
        /// Bar code
        /// </summary>
        BarCode,

        /// <summary>
        /// Subtotal
        /// </summary>
        Subtotal,

        /// <summary>
        /// Delimitator
        /// </summary>
        Delimitator,

        /// <summary>
        /// FreeText
        /// </summary>
        FreeText,

        /// <summary>
        /// Customer display
        /// </summary>
        CustomerDisplay,

        /// <summary>
        /// Discount / Increase)
        /// </summary>
        SubtotalDiscount,

        /// <summary>
        /// Discount / Increase on the line before
        /// </summary>
        Discount
    }
}
