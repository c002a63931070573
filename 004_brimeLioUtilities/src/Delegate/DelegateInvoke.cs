/*
 * Runs caller-supplied delegates so that any exception they throw becomes callbacks and log
 * entries instead of escaping. Each InvokeSafe overload brackets the call with
 * DelegateHelper.BeginInvoke and EndInvoke and sends failures to CatchException. CatchException
 * searches the exception and its inner chain for the library's own exception types, then falls
 * back to logging and to the ApplicationException and ApplicationErrorMessage callbacks. ToLog
 * appends text to a per-process file under the Logs folder of the current directory. Semaphore
 * runs a callback only if a monitor lock is won within a timeout.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace brimeLio.Utilities.Delegate
{
    public class DelegateInvoke : IDisposable
    {
        #region Automatic Properties
        /// <summary>
        /// Callbacks set by the caller; each may stay null, in which case CatchException skips it,
        /// and Dispose clears all three.
        /// </summary>
        public DelegateBase.GenericArgumentDelegate<Exception>         ApplicationException { get; set; }
        public DelegateBase.GenericArgumentDelegate<string>            ApplicationErrorMessage { get; set; }
        public DelegateBase.GenericSenderArgumentDelegate<string, string> UserErrorMessage { get; set; }
        #endregion

        /// <summary>
        /// Every InvokeSafe overload passes this to CatchException; when false, unrecognised
        /// exceptions still reach the callbacks but are not written to the log file.
        /// </summary>
        public bool WithLog = true;

        #region Public Methods
        /// <summary>
        /// Tries for up to millisecondsTimeout milliseconds (1 by default) to lock locker; if
        /// another thread holds it that long, callback is not run and nothing signals the skip. The
        /// lock is released in finally even when callback throws, and that exception still
        /// propagates to the caller.
        /// </summary>
        public static void Semaphore(object locker, Action callback, int millisecondsTimeout = 1)
        {
            if (Monitor.TryEnter(locker, millisecondsTimeout))
            {
                try
                {
                    callback.Invoke();
                }
                finally
                {
                    Monitor.Exit(locker);
                }
            }
        }

        /// <summary>
        /// Locks the same way as the Action form; when the lock is not won in time it returns
        /// default(T), e.g. 0 for int or null for a reference type, which the caller cannot tell
        /// apart from a callback that returned that value.
        /// </summary>
        public static T Semaphore<T>(object locker, Func<T> callback, int millisecondsTimeout = 1)
        {
            if (Monitor.TryEnter(locker, millisecondsTimeout))
            {
                try
                {
                    return callback.Invoke();
                }
                finally
                {
                    Monitor.Exit(locker);
                }
            }
            return default(T);
        }

        /// <summary>
        /// EndInvoke sits in finally so it pairs with BeginInvoke whether the delegate returns or
        /// throws; the exception is consumed by CatchException and never rethrown to the caller.
        /// </summary>
        public void InvokeSafe(DelegateBase.GenericNoArgumentDelegate methodDelegate)
        {
            try
            {
                DelegateHelper.BeginInvoke();
                methodDelegate.Invoke();
            }
            catch (Exception ex)
            {
                CatchException(ex, ApplicationException, ApplicationErrorMessage, UserErrorMessage, WithLog);
            }
            finally
            {
                DelegateHelper.EndInvoke();
            }
        }

        public void InvokeSafe<T>(DelegateBase.GenericArgumentDelegate<T> methodDelegate, T args)
        {
            try
            {
                DelegateHelper.BeginInvoke();
                methodDelegate.Invoke(args);
            }
            catch (Exception ex)
            {
                CatchException(ex, ApplicationException, ApplicationErrorMessage, UserErrorMessage, WithLog);
            }
            finally
            {
                DelegateHelper.EndInvoke();
            }
        }

        /// <summary>
        /// args is passed by ref, so changes the delegate made to it before throwing still reach
        /// the caller's variable.
        /// </summary>
        public void InvokeSafe<T>(DelegateBase.GenericRefArgumentDelegate<T> methodDelegate, ref T args)
        {
            try
            {
                DelegateHelper.BeginInvoke();
                methodDelegate.Invoke(ref args);
            }
            catch (Exception ex)
            {
                CatchException(ex, ApplicationException, ApplicationErrorMessage, UserErrorMessage, WithLog);
            }
            finally
            {
                DelegateHelper.EndInvoke();
            }
        }

        public void InvokeSafe(DelegateBase.GenericParamArgumentDelegate methodDelegate, params object[] args)
        {
            try
            {
                DelegateHelper.BeginInvoke();
                methodDelegate.Invoke(args);
            }
            catch (Exception ex)
            {
                CatchException(ex, ApplicationException, ApplicationErrorMessage, UserErrorMessage, WithLog);
            }
            finally
            {
                DelegateHelper.EndInvoke();
            }
        }

        public void InvokeSafe<T, A>(DelegateBase.GenericSenderArgumentDelegate<T, A> methodDelegate, T sender, A args)
        {
            try
            {
                DelegateHelper.BeginInvoke();
                methodDelegate.Invoke(sender, args);
            }
            catch (Exception ex)
            {
                CatchException(ex, ApplicationException, ApplicationErrorMessage, UserErrorMessage, WithLog);
            }
            finally
            {
                DelegateHelper.EndInvoke();
            }
        }

        public void InvokeSafe<T, A>(DelegateBase.GenericSenderRefArgumentDelegate<T, A> methodDelegate, T sender, ref A args)
        {
            try
            {
                DelegateHelper.BeginInvoke();
                methodDelegate.Invoke(sender, ref args);
            }
            catch (Exception ex)
            {
                CatchException(ex, ApplicationException, ApplicationErrorMessage, UserErrorMessage, WithLog);
            }
            finally
            {
                DelegateHelper.EndInvoke();
            }
        }

        /// <summary>
        /// Returns the delegate's result; if the delegate throws, CatchException handles the
        /// exception and default(R) is returned instead.
        /// </summary>
        public R InvokeSafe<T, A, R>(DelegateBase.GenericSenderRefArgumentWithResultDelegate<T, A, R> methodDelegate, T sender, ref A args)
        {
            try
            {
                DelegateHelper.BeginInvoke();
                return methodDelegate.Invoke(sender, ref args);
            }
            catch (Exception ex)
            {
                CatchException(ex, ApplicationException, ApplicationErrorMessage, UserErrorMessage, WithLog);
            }
            finally
            {
                DelegateHelper.EndInvoke();
            }
            return default(R);
        }
        #endregion

        #region Support Methods
        /// <summary>
        /// Checks exception, then its InnerException, then that one's, and so on, returning the
        /// first that is a T, or null when the chain ends. For example, a wrapper exception whose
        /// inner exception is a DataBaseException yields that DataBaseException.
        /// </summary>
        private static T AsException<T>(Exception exception) where T : Exception
        {
            if (exception == null)
                return default(T);
            return (exception is T) ? exception as T : AsException<T>(exception.InnerException);
        }

        /// <summary>
        /// Entry point for callers that use no InvokeSafe wrapper; it passes null for the exception
        /// callback, so only the message callbacks and the log can react.
        /// </summary>
        public static void CatchException(Exception exception, DelegateBase.GenericArgumentDelegate<string> applicationErrorMessage, DelegateBase.GenericSenderArgumentDelegate<string, string> userErrorMessage, bool withLog
            )
        {
            CatchException(exception, null, applicationErrorMessage, userErrorMessage, withLog);
        }

        /// <summary>
        /// Checks run in a fixed order and the first match returns early: a ManagedException
        /// anywhere in the chain wins over a DataBaseException, which wins over a
        /// DataBaseLoginFailedException. Only an exception with none of these in its chain is
        /// logged and passed to the application callbacks.
        /// </summary>
        private static void CatchException(Exception exception, DelegateBase.GenericArgumentDelegate<Exception> applicationException, DelegateBase.GenericArgumentDelegate<string> applicationErrorMessage, DelegateBase.GenericSenderArgumentDelegate<string, string> userErrorMessage, bool withLog)
        {
            var splatExc = AsException<Exceptions.ManagedException>(exception);
            if (splatExc != null)
            {
                switch (splatExc.ExceptionType)
                {
                    // Only this kind is shown to the user, with the exception's own title and
                    // message; UserNoShow and any other kind are dropped without logging.
                    case Exceptions.ManagedException.ManagedExceptionType.UserShowAsWarning:
                        if (userErrorMessage != null)
                            userErrorMessage.Invoke(splatExc.Title, splatExc.Message);
                        break;
                    case Exceptions.ManagedException.ManagedExceptionType.UserNoShow:
                        break;
                    default:
                        break;
                }
                return;
            }

            var dataBaseExc = AsException<Exceptions.DataBaseException>(exception);
            // A DataBaseException ends handling here with no log entry and no callback.
            if (dataBaseExc != null)
            {
                return;
            }

            var dataBaseLoginFailedExc = AsException<Exceptions.DataBaseLoginFailedException>(exception);
            if (dataBaseLoginFailedExc != null)
            {
                // Login failures go to the user with an empty title and are not logged.
                if (userErrorMessage != null)
                    userErrorMessage.Invoke("", dataBaseLoginFailedExc.Message);
                return;
            }

            if (withLog)
                ToLog(exception);

            if (applicationException != null)
                applicationException.Invoke(exception);

            // The message callback receives the full ToString text, which includes the stack trace
            // and inner exceptions.
            if (applicationErrorMessage != null)
                applicationErrorMessage.Invoke(exception.ToString());
        }

        public static void ToLog(Exception exception)
        {
            // A single string argument binds to the ToLog(string, bool) overload rather than the
            // params one, so the text is not run through string.Format and any braces in it are
            // kept as they are.
            ToLog(exception.ToString());
        }

        public static void ToLog(string text, params object[] param)
        {
            // text is a composite format string, so "{0}" is replaced by param[0]; malformed
            // braces make string.Format throw FormatException here, outside the try block of the
            // overload it calls.
            ToLog(string.Format(text, param));
        }
        
        public static void ToLog(string text, bool throwException = false)
        {
            try
            {
                // The path is rebuilt on every call from the current directory at that moment; a
                // process named App, for example, writes to Logs/App.log beneath it.
                string traceFile = Path.Combine(Environment.CurrentDirectory, "Logs", Process.GetCurrentProcess().ProcessName + ".log");
                Audit.ToLog(traceFile, 7, DateTime.Now, text);
            }
            catch (Exception exc)
            {
                // A logging failure is reported only on the console and swallowed, unless
                // throwException is true, in which case ExceptionDispatchInfo rethrows it with its
                // original stack trace.
                Console.WriteLine(exc.Message);
                if (throwException)
                    ExceptionDispatchInfo.Capture(exc).Throw();
            }
        }
        #endregion

        #region Disposing Need
        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~DelegateInvoke()
        {
            Dispose();
        }

        /// <summary>
        /// Dropping the callbacks releases the objects they reference; the instance still works
        /// afterwards, with CatchException skipping the now-null callbacks.
        /// </summary>
        public void Dispose()
        {
            ApplicationException        = null;
            ApplicationErrorMessage     = null;
            UserErrorMessage            = null;
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
