/*
 * These tests run a RepeatWorker, whose action runs again and again on its own thread with a
 * SleepTime pause between runs, through start, stop and restart cycles. Closures share counters
 * and flags with the worker thread, and runCount is raised with Interlocked. WaitFor polls every
 * 10 ms and fails the test after 10 seconds, so any hang becomes a failure. A log file is written
 * only when an error is logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace TestLibrary.Tests
{
    public class RepeatWorkerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and log
        /// file.
        /// </summary>
        private readonly string logFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "worker.log");

        private ILogHelper CreateLogHelper()
        {
            return new FileLogHelper(Path.GetDirectoryName(this.logFilePath), Path.GetFileName(this.logFilePath));
        }

        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(stopwatch.ElapsedMilliseconds < 10000, "condition not met within 10 s");
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void RepeatsWithParameterStopsInPauseAndStartsAgain()
        {
            int runCount = 0;
            object seenParameter = null;
            // The worker should pass "job" to the action on each run and pause 20 ms between runs.
            RepeatWorker worker = new RepeatWorker(parameter => { seenParameter = parameter; Interlocked.Increment(ref runCount); }, "job", 20);
            worker.LogHelper = this.CreateLogHelper();

            worker.Start();
            WaitFor(() => runCount >= 2);
            Assert.Equal("job", seenParameter);

            // A long pause that the thread would not leave by itself within the deadline.
            worker.SleepTime = 60000;
            // Waiting for one more run after the change makes sure the thread is in the 60 s pause
            // before Stop.
            int countBeforePause = runCount;
            WaitFor(() => runCount > countBeforePause);
            worker.Stop();
            // Stop has to end the thread during that pause, or it stays alive past the 10 s limit.
            WaitFor(() => !worker.Thread.IsAlive);
            Assert.False(worker.IsRunning);
            // No log file means the stop was not logged as an error.
            Assert.False(File.Exists(this.logFilePath));

            worker.SleepTime = 20;
            int countAfterStop = runCount;
            worker.Start();
            WaitFor(() => runCount >= countAfterStop + 2);
            worker.Stop();
        }

        [Fact]
        public void ThrowingActionIsLoggedAndLoopGoesOn()
        {
            int runCount = 0;
            // The action throws on every run, so runCount reaching 2 shows the loop keeps going
            // after the error is logged.
            RepeatWorker worker = new RepeatWorker(parameter => { Interlocked.Increment(ref runCount); throw new InvalidOperationException("work failed"); }, null, 20);
            worker.LogHelper = this.CreateLogHelper();

            worker.Start();
            WaitFor(() => runCount >= 2);
            worker.Stop();

            string logText = File.ReadAllText(this.logFilePath);
            Assert.Contains("ERROR WHEN PROCESS THREAD", logText);
            Assert.Contains("work failed", logText);
        }

        [Fact]
        public void StopAfterRestartDoesNotAbortWorkOfNewRun()
        {
            bool firstRunDone = false;
            RepeatWorker worker = new RepeatWorker(parameter => firstRunDone = true, null, 5000);
            worker.Start();
            WaitFor(() => firstRunDone);
            // The 300 ms wait puts the thread in its 5000 ms pause before Stop.
            Thread.Sleep(300);
            // Stop aborts the thread in its pause.
            worker.Stop();

            bool slowRunStarted = false;
            bool slowRunFinished = false;
            worker.WorkAction = parameter =>
            {
                slowRunStarted = true;
                Thread.Sleep(1500);
                slowRunFinished = true;
            };
            worker.Start();
            WaitFor(() => slowRunStarted);
            // Stop is called while the new 1500 ms run is still working; that run must still
            // finish within the WaitFor limit.
            worker.Stop();

            WaitFor(() => slowRunFinished);
        }
    }
}
