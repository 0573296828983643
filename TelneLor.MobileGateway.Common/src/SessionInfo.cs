using System;
using System.Threading;

namespace TelneLor.MobileGateway.Common
{
    /// <summary>
    /// One relayed mobile session as the session manager tracks it. Times are UTC.
    /// </summary>
    public class SessionInfo
    {
        public Guid ID { get; set; }
        public string UserLoginName { get; set; }
        public string ClientIPAddress { get; set; }
        public string TargetName { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastCommunicationByClient { get; set; }

        private long _bytesSentToAgent;
        private long _bytesSentToClient;

        public long BytesSentToAgent
        {
            get { return Interlocked.Read(ref _bytesSentToAgent); }
            set { Interlocked.Exchange(ref _bytesSentToAgent, value); }
        }

        public long BytesSentToClient
        {
            get { return Interlocked.Read(ref _bytesSentToClient); }
            set { Interlocked.Exchange(ref _bytesSentToClient, value); }
        }

        /// <summary>
        /// Set when the session is to end: closed from the console, idle or the service stopping.
        /// </summary>
        public ManualResetEvent CancelRequested { get; private set; }

        public SessionInfo()
        {
            CancelRequested = new ManualResetEvent(false);
        }

        /// <summary>
        /// A copy of the values; it shares the original's CancelRequested.
        /// </summary>
        public SessionInfo Clone()
        {
            return (SessionInfo)MemberwiseClone();
        }
    }
}
