/*
 * Exception for database failures that carries a DataBaseExceptionType code alongside the usual
 * message and inner exception. DelegateInvoke.CatchException looks for this type anywhere in an
 * exception's inner chain and, when it finds one, stops handling without logging or notifying
 * anyone.
 */
using System;
using System.Runtime.Serialization;

namespace brimeLio.Utilities.Exceptions
{
    public class DataBaseException : ApplicationException
    {
        public enum DataBaseExceptionType : short
        {
            ConnectionBroken            = 0,
            InvalidServiceConnection    = 1,
        }

        /// <summary>
        /// Publicly settable after construction; constructors that take no type leave it at 0,
        /// which is ConnectionBroken.
        /// </summary>
        public DataBaseExceptionType ExceptionType { get; set; }

        #region Constructors
        public DataBaseException()
        {
        }

        /// <summary>
        /// Passes an empty message to the base, so the type code alone describes the failure.
        /// </summary>
        public DataBaseException(DataBaseExceptionType exceptionType) : base("")
        {
            ExceptionType = exceptionType;
        }

        public DataBaseException(string message, DataBaseExceptionType exceptionType)
            : base(message)
        {
            ExceptionType = exceptionType;
        }

        public DataBaseException(string message) : base(message)
        {

        }

        public DataBaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DataBaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
