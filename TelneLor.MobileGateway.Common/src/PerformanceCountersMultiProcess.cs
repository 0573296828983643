/*
 * Runs the counter reset only once among processes sharing a category: a named manual-reset event
 * records that the reset is done, and a named mutex lets one process at a time attempt it.
 */
using System;
using System.Threading;
using System.Diagnostics;

namespace TelneLor.MobileGateway.Common
{
    internal class PerformanceCountersMultiProcess : PerformanceCounters
    {
        private EventWaitHandle globalSyncEvent;

        public PerformanceCountersMultiProcess(String categoryName, CounterCreationDataCollection counters) : base(categoryName, counters)
        {
        }

        public PerformanceCountersMultiProcess(String categoryName, CounterCreationDataCollection definitions, String instanceName) : base(categoryName, definitions, instanceName)
        {
        }

        protected override void ResetValues()
        {
            // In multi-process scenarios, we have to use a system-wide synch object to coordinate the reset
            globalSyncEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CategoryName + "E");
            // A zero timeout only tests the event without blocking.
            if (globalSyncEvent.WaitOne(0))
                return;

            Mutex mutex = new Mutex(false, CategoryName + "M");
            mutex.WaitOne();

            try
            {
                // Checked again under the mutex, since another process may have finished the reset
                // while this one waited.
                if (globalSyncEvent.WaitOne(0))
                    return;

                base.ResetValues();
                // Set only after the reset returns, so if it throws, a later caller retries.
                globalSyncEvent.Set();
            }
            finally
            {
                mutex.ReleaseMutex();
                mutex.Close();
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            base.Dispose(disposing);

            if (globalSyncEvent != null)
            {
                globalSyncEvent.Close();
                globalSyncEvent = null;
            }
        }
    }
}
