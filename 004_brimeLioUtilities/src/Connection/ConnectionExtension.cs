using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace brimeLio.Utilities.Connection
{
    public static class ConnectionExtension
    {
        /// <summary>
        /// Null is ignored. Broken is closed first so it can be reopened. Any state other than
        /// Closed after that is returned untouched.
        /// </summary>
        public static void Connect(this IDbConnection connection)
        {
            if (connection == null)
            {
                return;
            }

            if (connection.State == ConnectionState.Broken)
            {
                connection.Close();
            }

            if (connection.State == ConnectionState.Closed)
            {
                // Open runs on a pool thread so the wait can be bounded: ConnectionTimeout 15
                // gives 15000 ms, and 0 gives no wait at all.
                Task<bool> result = System.Threading.Tasks.Task.Run(() =>
                {
                    connection.Open();
                    return true;
                });

                // Waiting on the handle does not throw, so a failed Open reaches the rethrow below
                // with its own exception instead of an AggregateException.
                if (!((IAsyncResult)result).AsyncWaitHandle.WaitOne(connection.ConnectionTimeout * 1000))
                {
                    // The open cannot be stopped: the connection is closed when it ends, so it is not
                    // left open behind a caller that was told it failed.
                    result.ContinueWith(task => connection.Close(), TaskContinuationOptions.ExecuteSynchronously);
                    throw new ConnectorTimeOutException();
                }

                // A successful open falls through with the connection left open.
                if (result.Status == TaskStatus.Faulted)
                {
                    var exception = result.Exception.InnerException;
                    ExceptionDispatchInfo.Capture(exception).Throw();
                }
            }
        }
    }
}
