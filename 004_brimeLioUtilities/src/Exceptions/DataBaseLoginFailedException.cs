/*
 * Exception for a failed database login, with only the standard message and inner-exception
 * constructors. DelegateInvoke.CatchException shows its Message to the user with an empty title
 * and does not log it.
 */
using System;
using System.Runtime.Serialization;

namespace brimeLio.Utilities.Exceptions
{
    public class DataBaseLoginFailedException : ApplicationException
    {
        #region Constructors
        public DataBaseLoginFailedException()
        {
        }

        public DataBaseLoginFailedException(string message)
            : base(message)
        {
        }

        public DataBaseLoginFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DataBaseLoginFailedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
