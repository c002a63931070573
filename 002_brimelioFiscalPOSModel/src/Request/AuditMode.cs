using System.Runtime.Serialization;
using System.ComponentModel;

namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Audit mode type
    /// </summary>
    [DataContract]
    public enum AuditMode
    {
        /// <summary>
        /// Only error
        /// </summary>
        [EnumMember]
        [Description("Error")]
        Error,

        /// <summary>
        ///  Error and important messages
        /// </summary>
        [EnumMember]
        [Description("Information")]
        Information,

        /// <summary>
        /// Error, important messages and debug info
        /// </summary>
        [EnumMember]
        [Description("Verbose")]
        Verbose
    }
}
