namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// None = 0 is the default, so an unset barcode item has no type.
    /// </summary>
    public enum BarCodeType
    {
        /// <summary>
        /// No bar code type
        /// </summary>
        None,

        /// <summary>
        /// EAN
        /// </summary>
        EAN8,

        /// <summary>
        /// EAN
        /// </summary>
        EAN13,

        /// <summary>
        /// Code 128
        /// </summary>
        Code128,

        // QR code
        QR,

        // Interlevae 2 of 5
        Interleave2of5
    }
}
