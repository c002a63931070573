/*
 * Runs queued jobs one after another, with only one drain at a time, either in the background
 * through Tools.AsyncRunActions or on the caller's thread. QueueJob wraps an action and gives
 * subclasses OnExecute and OnError hooks, and QueueTask dequeues, executes and disposes each job.
 * The _executeStep counter acts as the gate: Add claims it, the drain releases it in its finally
 * block, and InProgress and Wait read it.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace brimeLio.Utilities.Task {
    public class QueueJob : IDisposable {
        private Action _action;
        public virtual void OnError() {
        }

        public virtual void OnExecute() {
            if (_action != null) {
                _action();
            }
        }

        public object Tag { get; set; }

        public QueueJob() {
        }

        public QueueJob(Action action) {
            _action = action;
        }

        ~QueueJob() {
            this.Tag = null;
            this._action = null;
        }

        public virtual void Dispose() {
            this.Tag = null;
            this._action = null;
            GC.SuppressFinalize(this);
        }
    }

    public class QueueTask : IDisposable {
        /// <summary>
        /// The running drain holds this at 1, and it rises above 1 only briefly inside Add.
        /// </summary>
        private long _executeStep;
        private bool _aborting;
        private readonly ConcurrentQueue<QueueJob> _queueActions;

        public bool AsyncExecution { get; set; }
        public Action<QueueTask, Exception> ExceptionCallback { get; set; }

        public bool InProgress {
            get { return (Interlocked.Read(ref _executeStep) > 0); }
        }

        public QueueJob CurrentJob {
            get;
            private set;
        }
        #region Init

        public QueueTask() {
            this.AsyncExecution = true;
            this._queueActions = new ConcurrentQueue<QueueJob>();
            this._aborting = false;
        }

        #endregion

        #region Task

        private void DequeueActions() {
            var failed = false;
            var again = false;
            try {
                // Each job is disposed right after OnExecute, and CurrentJob still holds the last
                // job once the loop ends.
                while ((this._queueActions.Count > 0) && (!this._aborting)) {
                    QueueJob action = null;
                    CurrentJob = null;
                    if (this._queueActions.TryDequeue(out action)) {
                        CurrentJob = action;
                        CurrentJob.OnExecute();
                        CurrentJob.Dispose();
                    }
                }
            } catch (Exception e) {
                // On failure, the failing job and every job still queued get OnError, but the
                // queued ones stay in the queue and run only when a later Add starts a new drain.
                failed = true;
                if (CurrentJob != null)
                    CurrentJob.OnError();
                foreach (var item in _queueActions) {
                    item.OnError();
                }

                if (ExceptionCallback != null)
                    ExceptionCallback(this, e);                
            } finally {
                // Releases the step that Add kept when it started this drain. Add queues under the
                // same lock, so a job queued after the loop's last look is run by this drain.
                lock (this._queueActions) {
                    again = !failed && (this._queueActions.Count > 0) && (!this._aborting);
                    if (!again) {
                        Interlocked.Decrement(ref this._executeStep);
                    }
                }
            }
            // Recursing here keeps the step held, so no Add can start a second drain in the
            // meantime.
            if (again) {
                this.DequeueActions();
            }
        }

        /// <summary>
        /// _aborting stops a running drain; the drain gives its step back itself, so the next Add
        /// starts a new one.
        /// </summary>
        public void Clear() {
            this._aborting = true;
            try {
                while (this._queueActions.Count > 0) {
                    QueueJob action = null;
                    this._queueActions.TryDequeue(out action);
                }
            } finally {
                this._aborting = false;
            }
        }

        public void Add(QueueJob job) {
            long step;
            lock (this._queueActions) {
                // Example: with a drain running the step is 1; a second Add raises it to 2, queues
                // its job, sees 2 and lowers it back to 1, leaving the job to the running drain.
                step = Interlocked.Increment(ref this._executeStep);
                this._queueActions.Enqueue(job);
            }
            if (step == 1) {
                if (this.AsyncExecution) {
                    Tools.AsyncRunActions(false, this.DequeueActions);
                } else {
                    // In synchronous mode the caller runs the whole drain, including jobs other
                    // threads queue in the meantime; exceptions are caught inside and go to
                    // ExceptionCallback.
                    this.DequeueActions();
                }
            } else {
                Interlocked.Decrement(ref this._executeStep);
            }
        }

        public void Wait() {
            // Polls every 10 ms until the running drain releases its step.
            while (this.InProgress) {
                Thread.Sleep(10);
            }
        }
        #endregion
              
        #region Dispose
        ~QueueTask() {
            this.Dispose();
        }

        public void Dispose() {
            this.Wait();
            this.CurrentJob = null;
            this.ExceptionCallback = null;
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
