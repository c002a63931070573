using System.Runtime.Serialization;
using System.ComponentModel; // Description
namespace brimelio.FiscalPOS.Model.Request
{
    /// <summary>
    /// Cod raspuns comanda
    /// </summary>
    [DataContract]
    public enum ResponseCodeType
    {
        /// <summary>
        /// Codes the service returns in a response. Members are serialized by name through
        /// EnumMember.
        /// </summary>
        [EnumMember]  
        ServiceArgumentFault ,  // Comanda cu acest cod nu exista
        [EnumMember]
        ServiceInternalError,   // Comanda cu acest cod nu exista
        /// <summary>
        /// Codes prefixed CR come from the register itself. Codes prefixed Service are raised
        /// inside the service.
        /// </summary>
        [EnumMember]
        CRError ,               // ECR byte1 status                             
        [EnumMember]
        CROffline,              // CR Port null
        [EnumMember]
        CRVATFault,             // VAT
        [EnumMember]
        CRDateTimeFault,        // DateTime
        [EnumMember]
        CRZReportRequired,      // FM Full
        [EnumMember]
        NoError,                // Fara eroare
        [EnumMember]
        DeviceUsedByMe,         // Imprimanta ocupata de aceasta aplicatie
        [EnumMember]
        DeviceInUse,            // Imprimanta ocupata de alta aplicatie
        [EnumMember]
        InvalidOperation,       // Operatie nepermisa in starea curenta
        [EnumMember]
        NotSupported,           // Comanda nu este suportata
    }
}
