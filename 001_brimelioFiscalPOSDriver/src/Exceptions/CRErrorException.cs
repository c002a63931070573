using System;
using System.Linq;
using brimelio.FiscalPOS.Model.Request;

namespace brimelio.FiscalPOS.Driver.Exceptions
{
    /// <summary>
    /// Ends the running command with these conflicts as its response's Errors.
    /// </summary>
    public class CRErrorException : Exception
    {
        public ResponseCode[] Conflicts { get; private set; }

        public CRErrorException(ResponseCodeType code)
            : this(new ResponseCode[] { new ResponseCode { Code = code, Message = code.ToString() } })
        {
        }

        public CRErrorException(ResponseCode[] conflicts)
            : base(string.Join("; ", conflicts.Select(P => P.Message)))
        {
            Conflicts = conflicts;
        }

        /// <summary>
        /// The message is a format string only when parameters are given, as in ResponseBase.NewError.
        /// </summary>
        public CRErrorException(ResponseCodeType code, int value, string message, params string[] parameters)
            : this(new ResponseCode[]
            {
                new ResponseCode
                {
                    Code = code, Value = value,
                    Message = parameters.Length > 0 ? string.Format(message, parameters) : message
                }
            })
        {
        }
    }
}
