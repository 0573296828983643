/*
 * Tests the event logger's level threshold and the smart thread pool's concurrency limit and
 * shutdown. The logger test feeds the shared EventLogger singleton a writer that only records
 * entry types, and restores the logger afterwards. The pool test blocks its work items on an event
 * to catch the pool while its threads are busy, then releases them and shuts the pool down.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using TelneLor.MobileGateway.Common;
using TelneLor.MobileGateway.Common.Threading;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Reports the event source as present and records only the type of each entry written, so
        /// the test can compare which levels got through.
        /// </summary>
        private sealed class RecordingWriter : EventLogWriterBase
        {
            public readonly List<EventLogEntryType> Written = new List<EventLogEntryType>();
            public RecordingWriter() : base("source", "log") { }
            public override bool EventSourceExists() { return true; }
            public override void CreateEventSource() { }
            public override void RemoveEventSource(bool deleteLog) { }
            public override void WriteEntry(string message, EventLogEntryType type, int eventId) { Written.Add(type); }
        }

        [Fact]
        public void EventLoggerLevelIsAThreshold()
        {
            var writer = new RecordingWriter();
            var logger = EventLogger.Instance;
            // EventLogger.Instance is shared across the process, so its level is saved here and
            // put back in the finally block. That block also calls Initialize(null) in place of
            // the recording writer.
            var oldLevel = logger.LogLevel;
            logger.Initialize(writer);
            try
            {
                logger.LogLevel = EventLogger.LogEntryLevel.Warning;
                logger.LogInfo("i", EventLogger.EventId.Generic);
                logger.LogWarning("w", EventLogger.EventId.Generic);
                logger.LogException("e", EventLogger.EventId.Generic, new Exception("x"));
                // At Warning, the info entry is dropped, the warning passes, and LogException is
                // written with the Error type.
                Assert.Equal(new[] { EventLogEntryType.Warning, EventLogEntryType.Error }, writer.Written.ToArray());

                writer.Written.Clear();
                logger.LogLevel = EventLogger.LogEntryLevel.Error;
                logger.LogWarning("w", EventLogger.EventId.Authentication);
                logger.LogError("e", EventLogger.EventId.Authentication);
                // Raising the threshold to Error drops the warning too.
                Assert.Equal(new[] { EventLogEntryType.Error }, writer.Written.ToArray());
            }
            finally
            {
                logger.LogLevel = oldLevel;
                logger.Initialize(null);
            }
        }

        [Fact]
        public void PoolCountsRunningItemsAndShutdownWaitsForQueuedWork()
        {
            // The test expects this pool to run at most two items at once.
            var pool = new SmartThreadPool(100, 2, 0) { Name = "test" };
            pool.Start();
            var release = new ManualResetEvent(false);
            int done = 0;
            for (int i = 0; i < 3; i++)
            {
                // Each item blocks on release, so every thread it occupies stays in use until Set
                // is called.
                pool.QueueWorkItem(s => { release.WaitOne(); return Interlocked.Increment(ref done); }, null);
            }
            // Waits up to five seconds for two threads to be busy, then 100 ms more, so a third
            // thread would have had time to start if the limit did not hold.
            var until = DateTime.UtcNow.AddSeconds(5);
            while (pool.InUseThreads < 2 && DateTime.UtcNow < until) Thread.Sleep(10);
            Thread.Sleep(100);
            // Two threads at most; the third item waits in the queue.
            Assert.Equal(2, pool.InUseThreads);

            release.Set();
            // Shutdown(true, ...) lets the queued third item run. Afterwards all three have
            // finished, no thread stays in use, and the pool refuses further work with
            // InvalidOperationException.
            pool.Shutdown(true, TimeSpan.FromSeconds(5));
            Assert.Equal(3, done);
            Assert.Equal(0, pool.InUseThreads);
            Assert.Throws<InvalidOperationException>(() => pool.QueueWorkItem(s => null, null));
        }
    }
}
