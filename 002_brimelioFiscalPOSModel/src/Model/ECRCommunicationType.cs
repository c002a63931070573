namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// Serial links use the BaudRate and Port config values. Ethernet links use IPAddress and Port.
    /// </summary>
    public enum ECRCommunicationType
    {
        /// <summary>
        /// Serial port communication
        /// </summary>
        RS232,

        /// <summary>
        /// Ethernet port communication
        /// </summary>
        RJ45,
    }
}
