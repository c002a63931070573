using System;
using System.Threading;

namespace brimeLio.Utilities.Task {
    /// <summary>
    /// Runs one action on its own background thread. An exception goes to the exception callback;
    /// past TimeOut the thread is aborted and TimeOutCallback runs; FinallyCallback runs last in
    /// every case except after Dispose.
    /// </summary>
    public class ThreadTask : IDisposable {
        private readonly Action action;
        private readonly DelegateBase.GenericArgumentDelegate<Exception> exceptionCallback;
        private readonly ManualResetEvent done = new ManualResetEvent(false);
        private Thread thread;
        private Timer timer;

        public Guid Key { get; private set; }
        public DelegateBase.GenericArgumentDelegate<ThreadTask> FinallyCallback { get; set; }
        public TimeSpan? TimeOut { get; set; }
        public DelegateBase.GenericNoArgumentDelegate TimeOutCallback { get; set; }

        public ThreadTask(Action action, DelegateBase.GenericArgumentDelegate<Exception> exceptionCallback) {
            this.Key = Guid.NewGuid();
            this.action = action;
            this.exceptionCallback = exceptionCallback;
        }

        public void Start() {
            this.thread = new Thread(this.Run) { IsBackground = true };
            this.thread.Start();
            if (this.TimeOut.HasValue) {
                this.timer = new Timer(P => this.OnTimeOut(), null, this.TimeOut.Value, System.Threading.Timeout.InfiniteTimeSpan);
            }
        }

        private void Run() {
            try {
                try {
                    this.action();
                } catch (ThreadAbortException) {
                    Thread.ResetAbort();
                } catch (Exception e) {
                    if (this.exceptionCallback != null) {
                        this.exceptionCallback(e);
                    }
                }
            } finally {
                // Wait returns here, before FinallyCallback, so a waiter that holds the lock the
                // callback takes does not block it for ever.
                this.done.Set();
                var finallyCallback = this.FinallyCallback;
                if (finallyCallback != null) {
                    finallyCallback(this);
                }
            }
        }

        private void OnTimeOut() {
            if (this.done.WaitOne(0)) {
                return;
            }
            this.thread.Abort();
            var timeOutCallback = this.TimeOutCallback;
            if (timeOutCallback != null) {
                timeOutCallback();
            }
        }

        /// <summary>
        /// Returns once the action has ended (or at once when the task was never started).
        /// </summary>
        public void Wait() {
            if (this.thread != null) {
                this.done.WaitOne();
            }
        }

        /// <summary>
        /// Aborts a running action; FinallyCallback is not called afterwards.
        /// </summary>
        public void Dispose() {
            this.FinallyCallback = null;
            if (this.timer != null) {
                this.timer.Dispose();
            }
            if (this.thread != null && !this.done.WaitOne(0)) {
                this.thread.Abort();
            }
        }
    }
}
