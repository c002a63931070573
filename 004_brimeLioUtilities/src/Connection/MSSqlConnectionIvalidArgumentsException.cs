/*
 * Declares an exception type derived from ApplicationException that carries only a message and an
 * optional inner exception. It offers the four standard constructors, including the protected one
 * used for deserialization, and adds no fields or behaviour of its own.
 */
using System;
using System.Runtime.Serialization;

namespace brimeLio.Utilities.Connection
{
    public class MSSqlConnectionIvalidArgumentsException : ApplicationException
    {
        #region Constructors
        public MSSqlConnectionIvalidArgumentsException()
        {
        }

        public MSSqlConnectionIvalidArgumentsException(string message)
            : base(message)
        {
        }

        public MSSqlConnectionIvalidArgumentsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected MSSqlConnectionIvalidArgumentsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
