/*
 * A queued driver command, serialized as a data contract. It holds the command type, the argument
 * and response as strings, a processed flag and a job key.
 */
using brimelio.FiscalPOS.Model.Contract;
using System.Runtime.Serialization;

namespace brimelio.FiscalPOS.Model.Request {
    [DataContract]
    public class QueueJob {
        [DataMember]
        public DriverCommandType CommandType { get; set; }
        [DataMember]
        public string Argument { get; set; }
        [DataMember]
        public string Response { get; set; }
        [DataMember]
        public bool Processed { get; set; }
        [DataMember]
        public string JobKey { get; set; }
    }
}
