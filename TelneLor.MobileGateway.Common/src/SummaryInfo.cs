/*
 * Stores a snapshot of the byte totals, copied from the counters by UpdateBytesSentReceived; both
 * stay 0 until it is called.
 */
using System;

namespace TelneLor.MobileGateway.Common
{
    /// <summary>
    /// The gateway's traffic totals, read from its performance counters.
    /// </summary>
    [Serializable]
    public class SummaryInfo
    {
        public long BytesSentToAgent { get; private set; }
        public long BytesSentToClient { get; private set; }

        public long TotalBytesSentReceived
        {
            // For example, 1,200 bytes to agents plus 3,400 to clients gives 4,600.
            get { return BytesSentToAgent + BytesSentToClient; }
        }

        public void UpdateBytesSentReceived()
        {
            BytesSentToAgent = GatewayPerfMonCounters.Instance.BytesSentToAgent;
            BytesSentToClient = GatewayPerfMonCounters.Instance.BytesSentToClient;
        }
    }
}
