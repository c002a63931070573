/*
 * Reference-counts overlapping users of one job: BeginJob runs only for the Begin that lifts the
 * count from zero to one, and EndJob only for the End that brings it back to zero.
 */
using System;

namespace brimeLio.Utilities {
    public class SharedJob : IDisposable {
        private int callCount;

        #region Init
        public Action<object> BeginJob { get; set; }
        public Action EndJob { get; set; }
        #endregion

        #region staus
        public bool InProgress {
            get { return (this.callCount != 0); }
        }
        #endregion

        #region Action
        public void Begin(object argument) {
            // Only the caller whose increment returns 1 runs BeginJob, so arguments passed to
            // later Begin calls are ignored.
            int count = System.Threading.Interlocked.Increment(ref this.callCount);
            if ((count == 1) && (this.BeginJob != null)) {
                this.BeginJob(argument);
            }
        }

        public void End() {
            int count = System.Threading.Interlocked.Decrement(ref this.callCount);
            if ((count == 0) && (this.EndJob != null)) {
                this.EndJob();
            }
        }
        #endregion

        #region Dispose
        ~SharedJob() {
            this.Dispose();
        }

        /// <summary>
        /// After Dispose the callbacks are gone, so Begin and End only count.
        /// </summary>
        public void Dispose() {
            this.BeginJob = null;
            this.EndJob = null;
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
