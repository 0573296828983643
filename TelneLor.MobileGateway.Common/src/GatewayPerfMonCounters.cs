/*
 * Keeps the gateway's four performance counters in one category: open sessions, sessions opened,
 * and bytes relayed to agents and to mobile clients. The single instance registers the category
 * when it is first used, then opens the counters lazily through the Counters property. The session
 * and byte methods change the counters, and SummaryInfo reads the byte totals from them.
 * DeletePerformanceCounters disposes the counters before it removes the category.
 */
using System;
using System.Diagnostics;

namespace TelneLor.MobileGateway.Common
{
    /// <summary>
    /// The gateway's performance counters: sessions and the bytes relayed each way.
    /// </summary>
    public sealed class GatewayPerfMonCounters
    {
        /// <summary>
        /// These names are the keys passed to GetValue, Increment and IncrementBy; a rename here
        /// also renames the counters registered on the machine.
        /// </summary>
        public const string CategoryName = "TelneLor Mobile Gateway";
        public const string ActiveSessions = "Active Sessions";
        public const string TotalSessions = "Total Sessions";
        public const string BytesSentToAgentCounter = "Bytes Sent To Agent";
        public const string BytesSentToClientCounter = "Bytes Sent To Client";

        private static readonly GatewayPerfMonCounters _instance = new GatewayPerfMonCounters();
        private readonly PerformanceCounters _counters;
        private volatile bool _opened;

        private GatewayPerfMonCounters()
        {
            // Session counts use 32-bit counters; byte totals use 64-bit ones, so they can pass
            // 2^31 bytes without wrapping.
            var definitions = new CounterCreationDataCollection
            {
                new CounterCreationData(ActiveSessions, "Sessions open now", PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(TotalSessions, "Sessions opened since start", PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(BytesSentToAgentCounter, "Bytes relayed to agents", PerformanceCounterType.NumberOfItems64),
                new CounterCreationData(BytesSentToClientCounter, "Bytes relayed to mobile clients", PerformanceCounterType.NumberOfItems64)
            };
            // The category is registered now; the counters open on first use, so that deleting
            // the category does not find them in use.
            PerformanceCounters.EnsurePerformanceCountersRegistered(CategoryName, definitions);
            _counters = new PerformanceCountersMultiProcess(CategoryName, definitions);
        }

        private PerformanceCounters Counters
        {
            get
            {
                // The first read of Counters opens them with a ten-second argument; later reads
                // return the same object.
                if (!_opened)
                {
                    _opened = true;
                    _counters.Initialize(TimeSpan.FromSeconds(10));
                }
                return _counters;
            }
        }

        public static GatewayPerfMonCounters Instance
        {
            get { return _instance; }
        }

        public long BytesSentToAgent
        {
            // Negative readings are clamped, so a counter reading -5 is reported as 0.
            get { return Math.Max(0, Counters.GetValue(BytesSentToAgentCounter)); }
        }

        public long BytesSentToClient
        {
            get { return Math.Max(0, Counters.GetValue(BytesSentToClientCounter)); }
        }

        public void AddSessionInstance(Guid sessionId)
        {
            // Each new session raises both counters, but removal lowers only Active Sessions, so
            // Total Sessions keeps counting every session opened.
            Counters.Increment(ActiveSessions);
            Counters.Increment(TotalSessions);
        }

        public void RemoveSessionInstance(Guid sessionId)
        {
            Counters.Decrement(ActiveSessions);
        }

        public void AddBytesSentToAgent(long bytes)
        {
            Counters.IncrementBy(BytesSentToAgentCounter, bytes);
        }

        public void AddBytesSentToClient(long bytes)
        {
            Counters.IncrementBy(BytesSentToClientCounter, bytes);
        }

        public void DeletePerformanceCounters()
        {
            // A false return from Delete is turned into an InvalidOperationException naming the
            // category.
            _counters.Dispose();
            if (!PerformanceCounters.Delete(CategoryName))
            {
                throw new InvalidOperationException("Deleting the category " + CategoryName + " failed.");
            }
        }
    }
}
