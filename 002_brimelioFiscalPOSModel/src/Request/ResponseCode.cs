/*
 * One error or warning entry: its code type, numeric value and message, serialized as a data
 * contract.
 */
using System.Runtime.Serialization;

namespace brimelio.FiscalPOS.Model.Request {
    [DataContract]
    public class ResponseCode {
        [DataMember]
        public ResponseCodeType Code { get; set; }
        [DataMember]
        public int Value { get; set; }
        [DataMember]
        public string Message { get; set; }
    }
}
