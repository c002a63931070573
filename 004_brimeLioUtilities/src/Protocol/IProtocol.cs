using System;

namespace brimeLio.Utilities.Protocol
{
    /// <summary>
    /// Define the Common protocol
    /// </summary>
    public interface IProtocol : IDisposable
    {
        #region Events Actions

        /// <summary>
        /// Callbacks for incoming data: one receives text, the other raw bytes.
        /// </summary>
        DelegateBase.GenericArgumentDelegate<string> ReceivedText { get; set; }

        DelegateBase.GenericArgumentDelegate<byte[]> ReceivedBytes { get; set; }

        #endregion

        /// <summary>
        /// Gets or sets the audit object.
        /// </summary>
        /// <value>The audit.</value>
        Audit Audit { get; set; }

        /// <summary>
        /// Decides whether communication errors reach the caller as exceptions.
        /// </summary>
        bool ThrowExceptionOnCommunicationError { get; set; }

        #region Methodes

        void Connect();

        void Disconnect();

        void Flush();
        #endregion
    }
}
