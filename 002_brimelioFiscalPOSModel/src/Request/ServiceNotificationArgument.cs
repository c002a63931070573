/*
 * Carries error and warning codes for a service notification, serialized as a data contract.
 */
using System.Runtime.Serialization;

namespace brimelio.FiscalPOS.Model.Request {
    [DataContract]
    public class ServiceNotificationArgument {
        [DataMember]
        public ResponseCode[] Errors { get; set; }
        [DataMember]
        public ResponseCode[] Warnings { get; set; }
    }
}
