/*
 * Holds one database connection of type C and at most one transaction of type T. BeginTransaction
 * treats exceptions of type E and InvalidOperationException as recoverable by reconnecting and
 * retrying. Callers assign ActiveConnection and call BeginTransaction before CommitTransaction or
 * RollbackTransaction, each of which disposes the transaction and clears ActiveTransaction.
 * Dispose closes and disposes the connection but leaves ActiveTransaction untouched.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.ExceptionServices;

namespace brimeLio.Utilities.Connection
{
    public class GenericDriver<C, T, E> : IDisposable
        where C : IDbConnection, new()
        where T : IDbTransaction
        where E : Exception
    {
        public GenericDriver()
        {
            ConnectionTimeout = 5;
            CommandTimeOut = 20;
        }

        public C ActiveConnection { get; set; }

        public T ActiveTransaction { get; private set; }

        public int CommandTimeOut { get; set; }

        public int ConnectionTimeout { get; set; }

        public void BeginTransaction()
        {
            if (ActiveConnection == null)
            {
                throw new MSSqlConnectionIvalidArgumentsException();
            }

            // A transaction still held is disposed without a commit or rollback before the new one
            // starts.
            if (ActiveTransaction != null)
            {
                ActiveTransaction.Dispose();
                ActiveTransaction = default(T);
            }

            int cDeadlockCounter = 0;
            Exception connectError = null;
            while (true)
            {
                try
                {
                    // If the connection returns another transaction type, the cast throws
                    // InvalidCastException; that is not retryable and is rethrown at once.
                    ActiveTransaction = (T) ActiveConnection.BeginTransaction();
                }
                catch (Exception ex)
                {
                    if (!(ex is InvalidOperationException) && !(ex is E))
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                    // The counter reaches 10 after ten failed begins, so the eleventh failure
                    // rethrows: at most eleven begins and ten reconnects. If the last Connect
                    // failed, its error is thrown instead of the begin error.
                    if (cDeadlockCounter >= 10)
                    {
                        // A failed reconnect is the cause of a begin on the closed connection.
                        ExceptionDispatchInfo.Capture(connectError ?? ex).Throw();
                    }
                    cDeadlockCounter++;
                    try
                    {
                        ActiveConnection.Close();
                    }
                    catch
                    {
                        // Close DB engine connection
                    }
                    try
                    {
                        // Connect is the ConnectionExtension method: it reopens only a closed or
                        // broken connection and waits up to the connection's own
                        // ConnectionTimeout.
                        ActiveConnection.Connect();
                        connectError = null;
                    }
                    catch (Exception error)
                    {
                        // reConnect
                        connectError = error;
                    }
                    continue;
                }
                break;
            }
        }

        public void RollbackTransaction()
        {
            if (ActiveTransaction == null)
            {
                return;
            }
            // If Rollback throws, Dispose is skipped and ActiveTransaction stays set; the next
            // BeginTransaction disposes it.
            ActiveTransaction.Rollback();
            ActiveTransaction.Dispose();
            ActiveTransaction = default(T);
        }

        public void CommitTransaction()
        {
            if (ActiveTransaction == null)
            {
                return;
            }
            // The same holds here: a throwing Commit leaves ActiveTransaction set.
            ActiveTransaction.Commit();
            ActiveTransaction.Dispose();
            ActiveTransaction = default(T);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (ActiveConnection != null))
            {
                ActiveConnection.Close();
                ActiveConnection.Dispose();
                ActiveConnection = default(C);
            }
        }

        /// <summary>
        /// Passes false, so the finalizer releases nothing; the connection is closed only through
        /// Dispose().
        /// </summary>
        ~GenericDriver()
        {
            Dispose(false);
        }
    }
}
