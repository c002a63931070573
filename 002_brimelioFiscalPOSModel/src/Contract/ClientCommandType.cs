#region Using Directives
using System.Runtime.Serialization; // DataContract
#endregion

namespace brimelio.FiscalPOS.Model.Contract
{
    /// <summary>
    /// Commands the service sends back to a client over IClient.
    /// </summary>
    [DataContract]
    public enum ClientCommandType
    {
        #region Generic

        /// <summary>
        /// Notification command.
        /// Request: string
        /// Response: Null        
        /// </summary>
        [EnumMember]
        Notification,

        #endregion
    }
}
