/*
 * A ResponseBase that also carries a file name, serialized as a data contract.
 */
using brimelio.FiscalPOS.Model.Contract;
using System.Runtime.Serialization;

namespace brimelio.FiscalPOS.Model.Request {
    [DataContract]
    public class QueueResponse: ResponseBase {
        [DataMember]
        public string FileName { get; set; }
    }
}
