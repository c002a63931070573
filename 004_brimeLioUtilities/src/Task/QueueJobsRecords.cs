/*
 * Runs queued callbacks one at a time under a lock and caps how many jobs can be counted at once.
 * EnqJob raises a shared counter, queues the job and, for the first counted job, hands Run to
 * Tools.AsyncRunActions; Run drains the queue and lowers the counter once per job it takes. Jobs
 * over the cap are dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace brimeLio.Utilities.Task
{
    public class QueueJobsRecords
    {
        private class QueueJobsRecord
        {
            public Action<object> Callback { get; set; }
            public object Argument { get; set; }
            ~QueueJobsRecord()
            {
                Callback = null;
                Argument = null;
            }
        }

        private object _locker = new object();
        private ConcurrentQueue<QueueJobsRecord> _queue = new ConcurrentQueue<QueueJobsRecord>();
        /// <summary>
        /// Counts jobs accepted but not yet finished, including one already counted but not yet in
        /// the queue.
        /// </summary>
        private long _maximumStep;
        private long _step;

        public QueueJobsRecords(QueueJobsType queueJobsType)
        {
            // Default means no practical cap; any other type allows two counted jobs at once.
            _maximumStep = (queueJobsType == QueueJobsType.Default ? long.MaxValue : 2);
        }

        public bool InProgress()
        {
            return Interlocked.Read(ref _step) > 0;
        }

        public void EnqJob(Action<object> callback, object argument)
        {
            var step = Interlocked.Increment(ref _step);
            if (step <= _maximumStep)
            {
                _queue.Enqueue(new QueueJobsRecord { Callback = callback, Argument = argument });
                if (step == 1)
                {
                    Tools.AsyncRunActions(false, Run);
                }
            }
            else
            {
                // Example: with a cap of 2 and two jobs counted, a third call sees 3, decrements
                // back to 2 and discards the job without notice.
                Interlocked.Decrement(ref _step);
            }
        }

        private void Run()
        {
            lock (_locker)
            {
                QueueJobsRecord record = null;
                while (_queue.TryDequeue(out record))
                {
                    try
                    {
                        if (record.Callback != null)
                        {
                            record.Callback(record.Argument);
                        }
                    }
                    catch
                    {
                        // The exception ends this worker; another one drains the jobs still counted.
                        Tools.AsyncRunActions(false, Run);
                        throw;
                    }
                    finally
                    {
                        // Runs for a failing job too, so the counter stays in step with the queue.
                        Interlocked.Decrement(ref _step);
                    }
                }
            }

            // EnqJob raises the counter before enqueuing, so the loop can end while a job is still
            // on its way; this recheck runs again for it.
            if (InProgress())
            {
                Run();
            }
        }
    }
}
