/*
 * Keeps a process-wide counter that BeginInvoke raises and EndInvoke lowers atomically.
 * InvokeCount prints the counter with the caller's reason and returns it.
 */
using System;
using System.Threading;

namespace brimeLio.Utilities.Delegate
{
    public static class DelegateHelper
    {
        private static long _invokeCount;

        internal static void BeginInvoke()
        {
            Interlocked.Increment(ref _invokeCount);
        }

        internal static void EndInvoke()
        {
            Interlocked.Decrement(ref _invokeCount);
        }

        public static long InvokeCount(string reason)
        {
            Console.WriteLine("InvokeCount: {0}; Reason: {1}", _invokeCount, reason);

            return _invokeCount;
        }
    }
}
