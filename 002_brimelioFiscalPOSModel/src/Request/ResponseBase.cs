/*
 * The base result of a service call: error and warning lists, device status codes and an optional
 * JSON payload. Errors and warnings are added through NewError and NewWarning, which rebuild their
 * arrays through NewCode. Most codes appear at most once per list, and a repeat only replaces the
 * message. The constructors start every array empty, which the New methods need because they call
 * ToList on the arrays.
 */
using brimelio.FiscalPOS.Model.Contract;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace brimelio.FiscalPOS.Model.Request {
    [DataContract]
    public class ResponseBase {
        [DataMember]
        public ResponseCode[] Errors { get; set; }
        [DataMember]
        public ResponseCode[] Warnings { get; set; }
        [DataMember]
        public DeviceStatusCodeType[] DeviceStatus { get; set; }
        [DataMember]
        public string JsonValue { get; set; }

        #region Methods

        /// <summary>
        /// Returns true only when Errors is non-null and has at least one entry.
        /// </summary>
        public bool HaveErros() {
            return 
                (this.Errors != null) && 
                (this.Errors.Count() > 0);
        }

        public bool HaveWarnings() {
            return
                (this.Warnings != null) &&
                this.Warnings.Count() > 0;
        }

        public ResponseCode NewError(ResponseCodeType code) {
            return NewError(code, "");
        }

        /// <summary>
        /// The message is a String.Format pattern filled from parameters, so literal braces in it
        /// must be doubled.
        /// </summary>
        public ResponseCode NewError(ResponseCodeType code, string message, params string[] parameters) {
            var erros = this.Errors.ToList();
            ResponseCode res = this.NewCode(ref erros, code, String.Format(message, parameters));
            this.Errors = erros.ToArray();

            return res;
        }

        public ResponseCode NewWarning(ResponseCodeType code) {
            return NewWarning(code, "");
        }

        public ResponseCode NewWarning(ResponseCodeType code, string message, params string[] parameters) {
            var warnings = this.Warnings.ToList();
            ResponseCode res = this.NewCode(ref warnings, code, String.Format(message, parameters));
            this.Warnings = warnings.ToArray();

            return res;
        }

        private ResponseCode NewCode(ref System.Collections.Generic.List<ResponseCode> list, ResponseCodeType code, string message = "") {
            ResponseCode res = null;
            // CRError and ServiceInternalError always get a new entry. Any other code reuses an
            // existing entry with the same code. Example: two NewError calls for such a code leave
            // one entry holding the second message.
            bool allowMultipleInstances = (code == ResponseCodeType.CRError) || (code == ResponseCodeType.ServiceInternalError);
            var item = list.FirstOrDefault(P => P.Code == code);

            if (allowMultipleInstances || item == null) {
                res = new ResponseCode() { Code = code };
                list.Add(res);
            } else {
                // The existing entry is returned and its message is overwritten just below.
                res = item;
            }

            res.Message = message;

            return res;
        }

        #endregion
        #region Constructors

        public ResponseBase() {
            Errors = new ResponseCode[] { };
            Warnings = new ResponseCode[] { };
            DeviceStatus = new DeviceStatusCodeType[] { };
        }

        /// <summary>
        /// Stores the payload as JSON through Routines.JsonText; a null object stores an empty
        /// string.
        /// </summary>
        public ResponseBase(object jsonObject): this() {
            JsonValue = Routines.JsonText(jsonObject);
        }

        #endregion
    }
}
