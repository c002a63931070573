namespace brimeLio.Utilities.Protocol
{
    /// <summary>
    /// The mode of connexion where the device is Server
    /// or device is Client
    /// </summary>
    public enum SocketTCPConnectionMode
    {
        /// <summary>
        /// Indique le mode serveur
        /// </summary>
        Server,
        /// <summary>
        /// Indique le mode client
        /// </summary>
        Client
    }

}
