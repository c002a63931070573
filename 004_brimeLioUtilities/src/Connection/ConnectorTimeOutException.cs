using System;

namespace brimeLio.Utilities.Connection
{
    /// <summary>
    /// Thrown by ConnectionExtension.Connect when the connection does not open within its
    /// ConnectionTimeout.
    /// </summary>
    public class ConnectorTimeOutException : ApplicationException
    {
    }
}
