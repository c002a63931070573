/*
 * Groups jobs into named queues, each one a QueueJobsRecords built with the instance's queue type.
 * Jobs with an empty key share one private per-instance key. InProgress is true while any queue
 * reports work, and Dispose blocks until none does.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace brimeLio.Utilities.Task
{
    public class QueueJobs : IDisposable
    {
        private ConcurrentDictionary<string, QueueJobsRecords> _queue = new ConcurrentDictionary<string, QueueJobsRecords>();

        private QueueJobsType _queueJobsType;
        
        /// <summary>
        /// A new GUID per instance, so keyless jobs share one queue that a caller's key will not
        /// match in practice.
        /// </summary>
        private string noQueueKey = Guid.NewGuid().ToString();
        
        public QueueJobs(QueueJobsType queueJobsType)
        {
            _queueJobsType = queueJobsType;
        }

        /// <summary>
        /// This constructor leaves _queueJobsType at its enum default, and queues that EnqJob
        /// creates later use that type.
        /// </summary>
        public QueueJobs(Dictionary<string, QueueJobsRecords> queues)
        {
            foreach (var queue in queues)
            {
                _queue.TryAdd(queue.Key, queue.Value);
            }
        }

        public void EnqJob(Action<object> callback, object argument, string queueKey = "")
        {
            if (string.IsNullOrEmpty(queueKey))
            {
                queueKey = noQueueKey;
            }

            QueueJobsRecords record = null;
            if (!_queue.TryGetValue(queueKey, out record))
            {
                record = new QueueJobsRecords(_queueJobsType);
                // If another thread added the key first, this job goes to that thread's queue.
                if (!_queue.TryAdd(queueKey, record))
                {
                    record = _queue[queueKey];
                }
            }

            record.EnqJob(callback, argument);
        }

        public bool InProgress()
        {
            return _queue.Any(P => P.Value.InProgress());
        }

        public void Dispose()
        {
            // Polls every 50 ms with no timeout, so Dispose waits as long as any queue stays in
            // progress.
            while(InProgress())
            {
                Thread.Sleep(50);
            }
        }
    }
}
