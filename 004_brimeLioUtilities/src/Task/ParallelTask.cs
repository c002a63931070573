/*
 * Runs actions as ThreadTask objects and keeps each one in a dictionary by its Key until the
 * task's FinallyCallback removes it. The dictionary therefore holds the tasks still running or not
 * yet cleaned up. After construction, every access to it except InProgress takes a lock on it.
 * Wait, Abort and Dispose all act on this set: Wait joins a snapshot, Abort disposes and forgets
 * all entries, and Dispose waits and then empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace brimeLio.Utilities.Task {
    public class ParallelTask : IDisposable {
        private DelegateBase.GenericArgumentDelegate<Exception> exceptionCallback;
        private readonly Dictionary<Guid, ThreadTask> queueActions;
        #region Init
        public ParallelTask(DelegateBase.GenericArgumentDelegate<Exception> exceptionCallback) {
            // A null callback is replaced by an empty one, so each task always gets a delegate to
            // call.
            if (exceptionCallback != null) {
                this.exceptionCallback = exceptionCallback;
            } else {
                this.exceptionCallback = new DelegateBase.GenericArgumentDelegate<Exception>((Exception e) => { });
            }
            this.queueActions = new Dictionary<Guid, ThreadTask>();
        }
        #endregion

        #region Task
        private void FinallyAction(ThreadTask task) {
            lock (this.queueActions) {
                queueActions.Remove(task.Key);
            }
        }

        public void Execute(Action action, TimeSpan? actionTimeout = null, DelegateBase.GenericNoArgumentDelegate actionTimeoutCallback = null) {
            var task = new ThreadTask(action, exceptionCallback) {
                FinallyCallback = FinallyAction,
                TimeOut = actionTimeout,
                TimeOutCallback = actionTimeoutCallback,
            };

            // The entry is added before Start, so it already exists when the task's
            // FinallyCallback removes it by Key.
            lock (this.queueActions) {
                queueActions.Add(task.Key, task);
            }
            task.Start();
        }

        public void Wait() {
            List<KeyValuePair<Guid, ThreadTask>> tasks;
            lock (this.queueActions) {
                tasks = this.queueActions.Where(P => P.Value != null).ToList();
            }
            // Waited outside the lock, so a running task can still Execute another one.
            tasks.ForEach(P => P.Value.Wait());
        }

        public void Abort() {
            lock (this.queueActions) {
                this.queueActions.Where(P => P.Value != null).ToList().ForEach(P => P.Value.Dispose());
                this.queueActions.Clear();
            }
        }
        #endregion

        #region Staus
        public bool InProgress {
            get {
                // Count is read without the lock, so the value can already be stale when it is
                // returned.
                return (this.queueActions.Count > 0);
            }
        }
        #endregion

        #region Dispose
        ~ParallelTask() {
            this.Dispose();
        }

        public void Dispose() {
            this.Wait();
            lock (this.queueActions) {
                this.queueActions.Clear();
            }
            this.exceptionCallback = null;
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
