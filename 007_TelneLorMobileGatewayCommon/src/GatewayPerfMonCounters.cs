using System;
using System.Diagnostics;

namespace TelneLor.MobileGateway.Common
{
    /// <summary>
    /// The gateway's performance counters: sessions and the bytes relayed each way.
    /// </summary>
    public sealed class GatewayPerfMonCounters
    {
        public const string CategoryName = "TelneLor Mobile Gateway";
        public const string ActiveSessions = "Active Sessions";
        public const string TotalSessions = "Total Sessions";
        public const string BytesSentToAgentCounter = "Bytes Sent To Agent";
        public const string BytesSentToClientCounter = "Bytes Sent To Client";

        private static readonly GatewayPerfMonCounters _instance = new GatewayPerfMonCounters();
        private readonly PerformanceCounters _counters;

        private GatewayPerfMonCounters()
        {
            var definitions = new CounterCreationDataCollection
            {
                new CounterCreationData(ActiveSessions, "Sessions open now", PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(TotalSessions, "Sessions opened since start", PerformanceCounterType.NumberOfItems32),
                new CounterCreationData(BytesSentToAgentCounter, "Bytes relayed to agents", PerformanceCounterType.NumberOfItems64),
                new CounterCreationData(BytesSentToClientCounter, "Bytes relayed to mobile clients", PerformanceCounterType.NumberOfItems64)
            };
            _counters = new PerformanceCountersMultiProcess(CategoryName, definitions);
            _counters.Initialize(TimeSpan.FromSeconds(10));
        }

        public static GatewayPerfMonCounters Instance
        {
            get { return _instance; }
        }

        public long BytesSentToAgent
        {
            get { return Math.Max(0, _counters.GetValue(BytesSentToAgentCounter)); }
        }

        public long BytesSentToClient
        {
            get { return Math.Max(0, _counters.GetValue(BytesSentToClientCounter)); }
        }

        public void AddSessionInstance(Guid sessionId)
        {
            _counters.Increment(ActiveSessions);
            _counters.Increment(TotalSessions);
        }

        public void RemoveSessionInstance(Guid sessionId)
        {
            _counters.Decrement(ActiveSessions);
        }

        public void AddBytesSentToAgent(long bytes)
        {
            _counters.IncrementBy(BytesSentToAgentCounter, bytes);
        }

        public void AddBytesSentToClient(long bytes)
        {
            _counters.IncrementBy(BytesSentToClientCounter, bytes);
        }

        public void DeletePerformanceCounters()
        {
            _counters.Dispose();
            if (!PerformanceCounters.Delete(CategoryName))
            {
                throw new InvalidOperationException("Deleting the category " + CategoryName + " failed.");
            }
        }
    }
}
