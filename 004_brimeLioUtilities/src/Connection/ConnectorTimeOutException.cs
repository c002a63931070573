using System;
using System.Runtime.Serialization;

namespace brimeLio.Utilities.Connection
{
    /// <summary>
    /// Thrown by ConnectionExtension.Connect when the connection does not open within its
    /// ConnectionTimeout.
    /// </summary>
    public class ConnectorTimeOutException : ApplicationException
    {
        #region Constructors
        public ConnectorTimeOutException()
        {
        }

        public ConnectorTimeOutException(string message)
            : base(message)
        {
        }

        protected ConnectorTimeOutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
