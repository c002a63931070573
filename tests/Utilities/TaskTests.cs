/*
 * Tests three job runners: QueueTask, which runs QueueJob objects, QueueJobs, which runs delegates
 * queued under a key, and ParallelTask, which runs actions with optional timeouts. Jobs run off
 * the test thread, so results go into concurrent collections or interlocked counters. Each test
 * waits through Wait, JobsTests.Until or an event before asserting.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using brimeLio.Utilities.Task;
using Xunit;

namespace brimelio.FiscalPOS.Tests.Utilities
{
    public class TaskTests
    {
        [Fact]
        public void QueueTask_runs_its_jobs_in_order_and_reports_a_failing_one()
        {
            var done = new ConcurrentQueue<int>();
            Exception failure = null;
            var errors = 0;
            // ExceptionCallback receives the queue and the exception thrown by a job.
            using (var queue = new QueueTask { ExceptionCallback = (q, e) => failure = e })
            {
                for (var i = 1; i <= 5; i++)
                {
                    // A for loop shares one variable across iterations, so each job captures its
                    // own copy; otherwise the lambdas could all see a later value.
                    var n = i;
                    queue.Add(new QueueJob(() => { Thread.Sleep(5); done.Enqueue(n); }));
                }
                queue.Wait();
                // The jobs must finish in the order added, despite each sleeping, so the queue
                // runs one job at a time.
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, done);

                // The failing job must have its OnError called once, and its exception must reach
                // ExceptionCallback.
                queue.Add(new FailingJob(() => Interlocked.Increment(ref errors)));
                queue.Wait();
                Assert.Equal("bon respins", failure.Message);
                Assert.Equal(1, errors);

                // A job that clears the queue ends its drain; the next job still runs.
                var ran = false;
                // With AsyncExecution false, the asserts below expect Add to run the jobs on the
                // calling thread, so ran is set before Add returns and no wait is needed.
                queue.AsyncExecution = false;
                queue.Add(new QueueJob(() => queue.Clear()));
                queue.Add(new QueueJob(() => ran = true));
                Assert.True(ran);
            }
        }

        /// <summary>
        /// OnExecute always throws, so the queue's error path runs, and OnError counts the call
        /// through the given action.
        /// </summary>
        private class FailingJob : QueueJob
        {
            private readonly Action onError;
            public FailingJob(Action onError) { this.onError = onError; }
            public override void OnExecute() { throw new InvalidOperationException("bon respins"); }
            public override void OnError() { onError(); }
        }

        [Fact]
        public void QueueJobs_run_each_key_in_order_and_a_repetitive_queue_drops_the_surplus()
        {
            var done = new ConcurrentQueue<string>();
            using (var jobs = new QueueJobs(QueueJobsType.Default))
            {
                for (var i = 1; i <= 5; i++)
                    jobs.EnqJob(P => { Thread.Sleep(5); done.Enqueue((string)P); }, "z" + i, "rapoarte");
                // The test waits until the queue reports no work in progress and all five results
                // are present.
                JobsTests.Until(() => !jobs.InProgress() && done.Count == 5);
            }
            Assert.Equal(new[] { "z1", "z2", "z3", "z4", "z5" }, done);

            var ran = 0;
            var gate = new ManualResetEvent(false);
            using (var jobs = new QueueJobs(QueueJobsType.RepetitiveJob))
            {
                // Ten jobs are queued while the first blocks on the gate, and only two are
                // expected to run in total, so the surplus queued behind them is dropped.
                for (var i = 0; i < 10; i++)
                    jobs.EnqJob(P => { gate.WaitOne(); Interlocked.Increment(ref ran); }, null);
                gate.Set();
            }
            // The count is checked after disposal, so the test relies on both accepted jobs having
            // finished by then.
            Assert.Equal(2, ran);

            // A callback that throws with a job queued behind it does not stop the queue.
            var hold = new ManualResetEvent(false);
            var next = new ManualResetEvent(false);
            var failing = new QueueJobs(QueueJobsType.Default);
            // hold keeps the first job running until the second is queued behind it, so the throw
            // happens while work is still waiting.
            failing.EnqJob(P => { hold.WaitOne(); throw new InvalidOperationException("imprimanta oprita"); }, null);
            failing.EnqJob(P => next.Set(), null);
            hold.Set();
            // The second job must run within five seconds of the first job's exception.
            Assert.True(next.WaitOne(5000));
        }

        [Fact]
        public void ParallelTask_runs_actions_reports_errors_and_stops_at_the_timeout()
        {
            var done = new ConcurrentBag<int>();
            var errors = new ConcurrentBag<Exception>();
            var timedOut = false;
            // The constructor takes the callback that receives an exception thrown by any action.
            using (var tasks = new ParallelTask(e => errors.Add(e)))
            {
                tasks.Execute(() => { Thread.Sleep(50); done.Add(1); });
                tasks.Execute(() => done.Add(2));
                tasks.Execute(() => { throw new InvalidOperationException("sertar blocat"); });
                // The 200 ms timeout is far shorter than the 10-second sleep, so the timeout
                // callback must run and 3 must not be added.
                tasks.Execute(() => { Thread.Sleep(10000); done.Add(3); }, TimeSpan.FromMilliseconds(200), () => timedOut = true);
                tasks.Wait();
                // InProgress is polled after Wait returns, before it is asserted to be false.
                JobsTests.Until(() => !tasks.InProgress);
                Assert.False(tasks.InProgress);
            }
            // Parallel actions can finish in any order, so the results are sorted before
            // comparing.
            Assert.Equal(new[] { 1, 2 }, done.OrderBy(P => P));
            Assert.Equal("sertar blocat", errors.Single().Message);
            Assert.True(timedOut);
        }
    }
}
