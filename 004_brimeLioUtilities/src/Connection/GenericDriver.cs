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

            if (ActiveTransaction != null)
            {
                ActiveTransaction.Dispose();
            }

            int cDeadlockCounter = 0;
            while (true)
            {
                try
                {
                    ActiveTransaction = (T) ActiveConnection.BeginTransaction();
                }
                catch (Exception ex)
                {
                    if (!(ex is InvalidOperationException) && !(ex is E))
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
                    }
                    if (cDeadlockCounter >= 10)
                    {
                        ExceptionDispatchInfo.Capture(ex).Throw();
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
                        ActiveConnection.Connect();
                    }
                    catch
                    {
                        // reConnect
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

        ~GenericDriver()
        {
            Dispose(false);
        }
    }
}
