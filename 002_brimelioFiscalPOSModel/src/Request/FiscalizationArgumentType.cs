namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Fiscalization type.
    /// </summary>
    public enum FiscalizationArgumentType
    {
        /// <summary>
        /// Read profile
        /// </summary>
        Read = 0,

        /// <summary>
        /// Write profile
        /// </summary>
        Write,

        /// <summary>
        /// Test profile
        /// </summary>
        Test,

        /// <summary>
        /// Set serial number
        /// </summary>
        SetSerialNumber, 
    }
}
