/*
 * Drives the gateway protocol library over real loopback sockets. A TestExecutive stub answers
 * logins and stores sessions, and a TcpListener plays the agent. xUnit creates a new instance for
 * each test, so each test gets a fresh stub, agent listener and gateway port.
 * GatewayLibrary.Instance is shared, however, so the constructor clears earlier handlers and
 * listeners before opening its own, and Dispose tears them down again. The static helpers
 * FreePort, Login, ReadMessage and WaitFor are also used by ExecutiveTests. Sessions are added and
 * updated on thread-pool threads, so tests poll with WaitFor or block on socket reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TalveLio;
using TelneLor.MobileGateway.Common;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    /// <summary>
    /// The protocol library driven as the executive drives it, with the test's own executive
    /// (behind the licence check) and a TcpListener as the agent.
    /// </summary>
    public class ProtocolTests : IDisposable
    {
        /// <summary>
        /// Accepts only the password "right" and records added session ids in order. It counts
        /// keep-alives and hands out the stored SessionInfo itself, even from GetSessionInfoCloned,
        /// so tests can watch its counters change live. Every access to Sessions is locked because
        /// the library calls in from pool threads.
        /// </summary>
        private sealed class TestExecutive : IExecutive
        {
            public readonly Dictionary<Guid, SessionInfo> Sessions = new Dictionary<Guid, SessionInfo>();
            public readonly List<Guid> Added = new List<Guid>();
            public int KeepAlives;

            public bool AuthenticateUser(string loginName, string password, ref string returnMessage)
            {
                if (password == "right") return true;
                returnMessage = "Authentication failed. Gateway credentials are invalid.";
                return false;
            }
            public void AddSession(SessionInfo si) { lock (Sessions) { Sessions.Add(si.ID, si); Added.Add(si.ID); } }
            public SessionInfo GetSessionInfo(Guid id) { lock (Sessions) { SessionInfo s; Sessions.TryGetValue(id, out s); return s; } }
            public bool CloseSession(Guid id)
            {
                // GetSessionInfo takes the same lock again, which a C# lock allows on the same
                // thread. Setting CancelRequested before removing the entry is what makes the
                // library end the session.
                lock (Sessions) { var s = GetSessionInfo(id); if (s == null) return false; s.CancelRequested.Set(); return Sessions.Remove(id); }
            }
            /// <summary>
            /// The relay thread increments the count while the test thread reads it, hence
            /// Interlocked.
            /// </summary>
            public void SessionKeepAlive(Guid id) { Interlocked.Increment(ref KeepAlives); }
            public bool ChangeUserPassword(string u, string p, string c, ref string m) { return false; }
            public SessionInfo GetSessionInfoCloned(Guid id) { return GetSessionInfo(id); }
            public ICollection<SessionInfo> GetSessionInfoList() { lock (Sessions) return new List<SessionInfo>(Sessions.Values); }
            public LicenseInformation GetLicenseInformation() { return null; }
            public LicenseStatus GetLicenseStatus() { return LicenseStatus.InvalidOrNoLicense; }
            public SummaryInfo GetSummaryInfo() { return new SummaryInfo(); }
            public Version GatewayVersion { get { return new Version(1, 0); } }
        }

        private readonly TestExecutive _executive = new TestExecutive();
        /// <summary>
        /// Port 0 lets the system choose a port; AgentPort reads the port actually assigned after
        /// Start.
        /// </summary>
        private readonly TcpListener _agent = new TcpListener(IPAddress.Loopback, 0);
        private readonly int _gatewayPort = FreePort();

        public ProtocolTests()
        {
            GatewayLibrary.Initialize(_executive);
            // Only this test's executive handles clients, whatever an earlier test subscribed.
            typeof(GatewayLibrary).GetField("OnClientSocketConnected_event", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(GatewayLibrary.Instance, null);
            GatewayLibrary.Instance.OnClientSocketConnected += OnClientConnected;
            // A listener stopped by an earlier test must be gone before a new one takes its place.
            GatewayLibrary.Instance.Dispose();
            Assert.True(GatewayLibrary.Instance.OpenListeningSocket(_gatewayPort));
            _agent.Start();
        }

        public void Dispose()
        {
            GatewayLibrary.Instance.OnClientSocketConnected -= OnClientConnected;
            // Stops the listener and waits for its thread to end.
            GatewayLibrary.Instance.Dispose();
            _agent.Stop();
            // Pauses before the next test's constructor reopens the shared library.
            Thread.Sleep(700);
        }

        private static void OnClientConnected(object sender, ManagedSocketWrapper socket)
        {
            // Handing each client to the thread pool lets the connect callback return at once;
            // ProcessClientMessages then runs that client's whole exchange.
            ThreadPool.QueueUserWorkItem(s => GatewayLibrary.Instance.ProcessClientMessages(new TaskInfo(socket)));
        }

        /// <summary>
        /// Binds port 0, reads the number the system assigned, and releases it again; callers
        /// either bind that port later or use it as a port with no listener.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private NetworkStream Login(string password, int agentPort)
        {
            return Login(_gatewayPort, "anna@example.com", password, agentPort);
        }

        internal static NetworkStream Login(int gatewayPort, string loginName, string password, int agentPort)
        {
            var client = new TcpClient("127.0.0.1", gatewayPort);
            client.ReceiveTimeout = 10000;
            var stream = client.GetStream();
            byte[] authInfo = MrcMessages.EncodeAuthInfo(loginName, password, "127.0.0.1", agentPort);
            stream.Write(authInfo, 0, authInfo.Length);
            return stream;
        }

        /// <summary>
        /// One Read may return fewer bytes than asked for, so it loops until count is reached; a
        /// return of 0 means the peer closed, which is raised as EndOfStreamException.
        /// </summary>
        private static byte[] ReadExactly(Stream stream, int count)
        {
            var data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n == 0) throw new EndOfStreamException();
                read += n;
            }
            return data;
        }

        /// <summary>
        /// The 6-byte header holds a 2-byte message code and then a 4-byte body length, both read
        /// with BitConverter in machine byte order; header 01 00 05 00 00 00 on a little-endian
        /// machine means code 1 with a 5-byte body.
        /// </summary>
        internal static KeyValuePair<ushort, string> ReadMessage(Stream stream)
        {
            byte[] header = ReadExactly(stream, 6);
            byte[] body = ReadExactly(stream, BitConverter.ToInt32(header, 2));
            return new KeyValuePair<ushort, string>(BitConverter.ToUInt16(header, 0), MessageHeader.GetText(body));
        }

        /// <summary>
        /// Checks the condition every 10 ms and returns true as soon as it holds, or false once 15
        /// seconds have passed without it holding.
        /// </summary>
        internal static bool WaitFor(Func<bool> condition)
        {
            for (var until = DateTime.UtcNow.AddSeconds(15); !condition(); Thread.Sleep(10))
                if (DateTime.UtcNow > until) return false;
            return true;
        }

        private int AgentPort { get { return ((IPEndPoint)_agent.LocalEndpoint).Port; } }

        [Fact]
        public void RefusedLoginDeliversTheExecutivesText()
        {
            // A refusal is one AUTH_INFO_FAILED message carrying the stub's text, then the
            // connection closes (Read returns 0), and no session is added.
            using (var stream = Login("wrong", AgentPort))
            {
                var message = ReadMessage(stream);
                Assert.Equal(MrcMessages.AUTH_INFO_FAILED, message.Key);
                Assert.Equal("Authentication failed. Gateway credentials are invalid.", message.Value);
                Assert.Equal(0, stream.Read(new byte[1], 0, 1));
            }
            Assert.Empty(_executive.Added);
        }

        [Fact]
        public void AcceptedLoginRelaysBothWaysThenClosesTheSession()
        {
            // AcceptTcpClient blocks until the gateway, after a valid login, connects to the agent
            // listener.
            using (var stream = Login("right", AgentPort))
            using (var agent = _agent.AcceptTcpClient())
            {
                var agentStream = agent.GetStream();
                stream.Write(Encoding.ASCII.GetBytes("keys"), 0, 4);
                Assert.Equal("keys", Encoding.ASCII.GetString(ReadExactly(agentStream, 4)));
                agentStream.Write(Encoding.ASCII.GetBytes("screen"), 0, 6);
                Assert.Equal("screen", Encoding.ASCII.GetString(ReadExactly(stream, 6)));

                SessionInfo session = _executive.GetSessionInfo(_executive.Added[0]);
                Assert.Equal("anna@example.com", session.UserLoginName);
                Assert.Equal("127.0.0.1", session.ClientIPAddress);
                // The byte counters and keep-alives are updated by the relay threads after the
                // data has already arrived, so they are polled rather than read once.
                Assert.True(WaitFor(() => session.BytesSentToAgent == 4 && session.BytesSentToClient == 6 && _executive.KeepAlives > 0));

                // Closing the agent side ends the session: the client gets MSG_GW_SESSION_END, its
                // connection closes, and the session is removed from the stub.
                agent.Close();
                Assert.Equal(GatewayMessages.MSG_GW_SESSION_END, ReadMessage(stream).Key);
                Assert.Equal(0, stream.Read(new byte[1], 0, 1));
                Assert.Null(_executive.GetSessionInfo(session.ID));
            }
        }

        [Fact]
        public void CancelRequestedEndsTheSession()
        {
            using (var stream = Login("right", AgentPort))
            using (var agent = _agent.AcceptTcpClient())
            {
                // The session is added on a pool thread, possibly after the agent was accepted, so
                // the test waits for it.
                Assert.True(WaitFor(() => _executive.Added.Count == 1));
                // This is the stub's CloseSession, which signals CancelRequested; the gateway
                // reacts by telling the client and closing the agent connection, which the next
                // two reads check.
                Assert.True(_executive.CloseSession(_executive.Added[0]));
                Assert.Equal(GatewayMessages.MSG_GW_SESSION_END, ReadMessage(stream).Key);
                Assert.Equal(0, agent.GetStream().Read(new byte[1], 0, 1));
            }
        }

        [Fact]
        public void UnreachableAgentFailsTheSession()
        {
            // FreePort yields a port that nothing listens on, so the gateway cannot reach the
            // agent; the client gets MSG_GW_SESSION_FAILED, and no session is recorded.
            using (var stream = Login("right", FreePort()))
            {
                var message = ReadMessage(stream);
                Assert.Equal(GatewayMessages.MSG_GW_SESSION_FAILED, message.Key);
                Assert.Contains("could not connect to the agent", message.Value);
            }
            Assert.Empty(_executive.Added);
        }
    }
}
