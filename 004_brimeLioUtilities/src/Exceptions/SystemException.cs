/*
 * Exception that carries a SystemExceptionType code for application-level failures. Inside this
 * namespace the unqualified name SystemException refers to this class, which derives from
 * ApplicationException rather than System.SystemException.
 */
using System;
using System.Runtime.Serialization;

namespace brimeLio.Utilities.Exceptions
{
    public class SystemException : ApplicationException
    {
        public enum SystemExceptionType : short
        {
            NoSavedOrderDiscount            = 0,
            InvalidSourceBillTransfer       = 1,
            InvalidArguments                = 2
        }

        /// <summary>
        /// Only the constructor taking a SystemExceptionType sets this; every other constructor
        /// leaves it at 0, which is NoSavedOrderDiscount.
        /// </summary>
        public SystemExceptionType ExceptionType { get; private set; }

        #region Constructors
        public SystemException()
        {
        }

        public SystemException(SystemExceptionType exceptionType) : base("")
        {
            ExceptionType = exceptionType;
        }
        
        public SystemException(string message) : base(message)
        {

        }

        public SystemException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected SystemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
