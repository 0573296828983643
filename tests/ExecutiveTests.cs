/*
 * Runs the real executive inside the test process and checks it from outside: over the gateway's
 * TCP port, through the service's remoting portal, and by driving its session and settings
 * singletons. RunningExecutive builds a fresh database with one enabled user and one disabled
 * user. It writes a free port into the GatewayPortNumber setting and then starts
 * ExecutiveSubSystems, so every test in the class shares that one executive, its sessions and its
 * settings. Logins reuse the connection and message helpers in ProtocolTests. The settings test
 * changes shared values and restores them in a finally block, so tests that run after it see the
 * defaults again.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using TalveLio;
using TelneLor.MobileGateway.BusinessObjects;
using TelneLor.MobileGateway.Common;
using TelneLor.MobileGateway.Executive;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    /// <summary>
    /// The executive started as the service starts it, on a database from the install helper.
    /// </summary>
    public sealed class RunningExecutive : IDisposable
    {
        /// <summary>
        /// FreePort hands back a port that was free a moment ago; the constructor stores it in the
        /// database before the subsystems start, and the login tests connect to it.
        /// </summary>
        public readonly int GatewayPort = ProtocolTests.FreePort();

        public RunningExecutive()
        {
            TestDatabase.Create();
            // Anna is enabled and Bob is disabled; the login test relies on this pair to reach
            // each refusal text in turn.
            TestDatabase.AddUser("anna@example.com", "correct horse", true);
            TestDatabase.AddUser("bob@example.com", "battery staple", false);
            using (var cn = new SqlCeConnection(Database.DMGConnectionString))
            using (var cm = new SqlCeCommand("UPDATE Settings SET Value = @Port WHERE Name = 'GatewayPortNumber'", cn))
            {
                cn.Open();
                // The setting's value is stored as text, so the port is passed as an NVarChar of
                // at most 16 characters, for example "50123".
                cm.Parameters.Add(new SqlCeParameter("Port", SqlDbType.NVarChar, 16) { Value = GatewayPort.ToString() });
                cm.ExecuteNonQuery();
            }
            ExecutiveSubSystems.Instance.Start();
        }

        public void Dispose()
        {
            // xUnit disposes a class fixture once, after the last test in the class, so the
            // executive keeps running between tests.
            ExecutiveSubSystems.Instance.Stop();
        }
    }

    /// <summary>
    /// One RunningExecutive is shared by all tests here, together with its database, its
    /// SessionManager entries and its SettingsCache values.
    /// </summary>
    public class ExecutiveTests : IClassFixture<RunningExecutive>
    {
        private readonly RunningExecutive _executive;

        public ExecutiveTests(RunningExecutive executive)
        {
            _executive = executive;
        }

        /// <summary>
        /// Sends a login that names agent port 1 and returns the text of the first message the
        /// gateway answers with; each call in this class ends in a refusal, so no agent connection
        /// is needed.
        /// </summary>
        private string LoginAnswer(string loginName, string password)
        {
            using (var stream = ProtocolTests.Login(_executive.GatewayPort, loginName, password, 1))
            {
                return ProtocolTests.ReadMessage(stream).Value;
            }
        }

        [Fact]
        public void MobileLoginsAreCheckedByCredentialsThenAccountThenLicence()
        {
            // Wrong password gives the credentials text, a right password for disabled Bob gives
            // the account text, and a fully valid login gives the licence text, because the
            // fixture never installs a licence.
            Assert.Equal("Authentication failed. Gateway credentials are invalid.", LoginAnswer("anna@example.com", "wrong password"));
            Assert.Equal("Authentication failed. The user account is disabled.", LoginAnswer("bob@example.com", "battery staple"));
            Assert.Equal("Authentication failed. Please apply a valid license to the Gateway.", LoginAnswer("anna@example.com", "correct horse"));
        }

        [Fact]
        public void LicenceCheckedOperationIsRefusedThroughTheRemotingPortal()
        {
            // Run in-process, the licence refusal comes out wrapped in DataPortalException, and
            // GetBaseException unwraps it to LicenseNotFoundException.
            var e = Assert.Throws<Csla.DataPortalException>(() => GatewayServer.GetGatewayServer());
            Assert.IsType<LicenseHelper.LicenseNotFoundException>(e.GetBaseException());

            // The console's path: the service's remoting portal, objects by value.
            if (ChannelServices.GetChannel("tcp client") == null)
                ChannelServices.RegisterChannel(new TcpClientChannel("tcp client", null), false);
            // Activator.GetObject only builds a proxy for the remote portal object; nothing goes
            // over the wire until the first Fetch call.
            var portal = (Csla.Server.Hosts.RemotingPortal)Activator.GetObject(typeof(Csla.Server.Hosts.RemotingPortal), "tcp://localhost:16131/RemotingPortal");
            // Settings are not licence-checked, so the fetch succeeds and the fresh database
            // returns exactly four of them.
            var settings = (SettingList)portal.Fetch(typeof(SettingList), null, false);
            Assert.Equal(4, settings.Count);
            // Over remoting the same licence refusal arrives as a CallMethodException, with the
            // licence exception as its direct InnerException.
            var remote = Assert.Throws<Csla.Server.CallMethodException>(() => portal.Fetch(typeof(Summary), null, false));
            Assert.IsType<LicenseHelper.LicenseNotFoundException>(remote.InnerException);

            // Objects go by value only: the portal refuses to take one by reference.
            Assert.Throws<System.Security.SecurityException>(() => portal.Fetch(typeof(SettingList), new System.IO.MemoryStream(), true));
        }

        /// <summary>
        /// Backdates the client's last communication by minutesIdle minutes in UTC; 20 minutes is
        /// past the 15-minute idle timeout that the settings test restores.
        /// </summary>
        private static SessionInfo NewSession(int minutesIdle)
        {
            var session = new SessionInfo { ID = Guid.NewGuid(), TargetName = "agent", LastCommunicationByClient = DateTime.UtcNow.AddMinutes(-minutesIdle) };
            SessionManager.Instance.AddSession(session);
            return session;
        }

        [Fact]
        public void IdleSessionsAreClosedUnlessKeptAlive()
        {
            var idle = NewSession(20);
            var keptAlive = NewSession(20);
            var fresh = NewSession(0);
            // A new Executive instance is enough to refresh the session, since the session lives
            // in the shared SessionManager.Instance; the refresh is what spares it from cleanup.
            new Executive.Executive().SessionKeepAlive(keptAlive.ID);

            SessionManager.Instance.DoIdleSessionCleanup();

            // Closing a session signals CancelRequested; WaitOne(0) only tests the signal and does
            // not block.
            Assert.True(idle.CancelRequested.WaitOne(0));
            Assert.Null(SessionManager.Instance.GetSessionInfo(idle.ID));
            Assert.NotNull(SessionManager.Instance.GetSessionInfo(keptAlive.ID));
            Assert.NotNull(SessionManager.Instance.GetSessionInfo(fresh.ID));
            // Leaves the shared manager empty for later tests, and signals the sessions that are
            // still open.
            SessionManager.Instance.CloseAllSessions();
            Assert.True(fresh.CancelRequested.WaitOne(0));
        }

        /// <summary>
        /// Raises the change a saved setting announces once its update passed the licence check.
        /// </summary>
        private static void SaveSetting(string name, string value)
        {
            // Changes the cached Setting object in place, so the subscribers read the new value
            // from the cache.
            Setting setting = SettingsCache.Instance.GetSetting(name);
            setting.Value = value;
            // The event's private static backing field holds the subscribers; invoking it directly
            // raises the change without a database save.
            var changed = (MulticastDelegate)typeof(Setting).GetField("OnServerSettingChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            changed.DynamicInvoke(setting, new Setting.ServerSettingChangedEventArgs(name));
        }

        [Fact]
        public void SavedSettingsReachTheirSubscribers()
        {
            try
            {
                SaveSetting(SettingsCache.EVENT_LOG_LEVEL_SETTING, "4");
                SaveSetting(SettingsCache.IDLE_SESSION_TIMEOUT_SETTING, "1");
                Assert.Equal("1", SettingsCache.Instance.GetSetting(SettingsCache.IDLE_SESSION_TIMEOUT_SETTING).Value);
                Assert.Equal(EventLogger.LogEntryLevel.Information, EventLogger.Instance.LogLevel);

                var idle = NewSession(2);
                SessionManager.Instance.DoIdleSessionCleanup();
                Assert.Null(SessionManager.Instance.GetSessionInfo(idle.ID));

                // With no free place in the pool, a new client is turned away unanswered.
                SaveSetting(SettingsCache.MAX_THREADPOOL_THREADS_SETTING, "0");
                // With a thread-pool maximum of 0, the gateway closes the connection without
                // writing anything, so Read returns 0 at once instead of waiting out the 10-second
                // timeout.
                using (var stream = ProtocolTests.Login(_executive.GatewayPort, "anna@example.com", "correct horse", 1))
                {
                    Assert.Equal(0, stream.Read(new byte[1], 0, 1));
                }
            }
            finally
            {
                // Puts back 2, 15 and 100 even if an assertion failed, because the fixture's
                // executive stays running for the other tests.
                SaveSetting(SettingsCache.EVENT_LOG_LEVEL_SETTING, "2");
                SaveSetting(SettingsCache.IDLE_SESSION_TIMEOUT_SETTING, "15");
                SaveSetting(SettingsCache.MAX_THREADPOOL_THREADS_SETTING, "100");
            }
        }
    }
}
