/*
 * Starts and stops the mobile gateway service. Start creates the shutdown event and runs
 * LoadSubsystems in a fixed order. That order verifies, repairs or creates the embedded database,
 * initializes the client, gateway library, licensing, sessions and task thread pool, applies the
 * event-log level, opens the client listening socket on the configured port, and finally opens the
 * admin-console remoting channel. Each accepted client socket becomes a TaskInfo queued on
 * TaskEngineThreadPool, and the socket is closed when queuing fails. Stop sets the shutdown event,
 * then closes the listening socket, all sessions and the remoting server, in that order.
 */
using System;
using System.Collections;
using System.Data.Common;
using System.IO;
using System.Threading;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using TelneLor.MobileGateway.BusinessObjects;
using TelneLor.MobileGateway.Common;
using TalveLio;
using ValteMex.Logging;
using System.Net.Security;
using System.Runtime.Serialization.Formatters;


namespace TelneLor.MobileGateway.Executive
{
    /// <summary>
    /// This exception will be thrown when the threadpool is maxed out and
    /// won't allow any more Tasks.
    /// </summary>
    public class MaxThreadPoolLimitException : ApplicationException
    {
        /// <summary>
        /// ProtocolLibraryOnClientSocketConnected catches this type separately from other errors.
        /// It logs it as an event-log error rather than a warning, and closes the client socket.
        /// </summary>
        public MaxThreadPoolLimitException()
            : base("A new task could not be created because the maximum number of threadpool threads are already in use.")
        {
        }
    }

    public class ExecutiveSubSystems
    {
        /// <summary>
        /// Marked volatile so the unlocked null check in Instance sees a fully published reference.
        /// </summary>
        static volatile ExecutiveSubSystems instance = null;
        private static readonly Log _log = new Log();
        static object syncRoot = new Object();

        /// <summary>
        /// Null until Start runs. Stop calls Set on it, so calling Stop before Start throws inside
        /// Stop's try and is only logged.
        /// </summary>
        private ManualResetEvent _shutdownEvent = null;
        private RemotingServer _remotingServer = new RemotingServer();

        /// <summary>
        /// Uses double-checked locking. The outer check skips the lock once the instance exists,
        /// and the inner check stops two threads that both saw null from each creating an instance.
        /// </summary>
        public static ExecutiveSubSystems Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new ExecutiveSubSystems();
                    }
                }
                return instance;
            }
        }

        public ManualResetEvent ShutdownEvent
        {
            get { return _shutdownEvent; }
        }


        /// <summary>
        /// Errors are logged with their stack trace and rethrown, so the caller sees the startup
        /// failure. Subsystems that started before the failure are not undone here.
        /// </summary>
        public void Start()
        {
            try
            {
                _log.Info("Starting the TelneLor Mobile Gateway Service.");
            
                _shutdownEvent = new ManualResetEvent(false);
                LoadSubsystems();
            }
            catch(Exception exc)
            {
                _log.Error("Unable to start the Gateway Executive. Message: " + exc.Message + "\r\nStack Trace: " + exc.StackTrace);
                throw;//Rethrow
            }
          
        }

        /// <summary>
        /// If the database file exists and Verify fails, a repair is tried, and a failed repair
        /// throws and aborts startup. If the file is missing, the install helper is run to create
        /// it. Reaching the end of the wait only logs a warning, and the helper's exit code is not
        /// checked, so startup continues either way.
        /// </summary>
        private void InitDatabase()
        {
            String dbFQPath = Database.DBFQFilePath;

	        if (File.Exists(dbFQPath))
	        {
                _log.DebugFormat("ExecutiveSubSystems.InitDatabase - Found database file [{0}], will attempt to open...", dbFQPath);

	            bool result = false;

                String strConn = Database.DMGConnectionString;
		        // The engine is disposed before RepairDatabase opens its own engine on the same
		        // connection string.
		        using (System.Data.SqlServerCe.SqlCeEngine sqlCeEngine = new System.Data.SqlServerCe.SqlCeEngine(strConn))
		        {
			        result = sqlCeEngine.Verify();
		        }

                if (result == false)
                {
                    _log.Warn("Database integrity in question.  Attempting to repair the database.");
                    if (RepairDatabase())
                    {
                        _log.Info("Database successfully repaired.");
                    }
                    else
                    {
                        String msg = String.Format("Could not open database file [{0}] because it is corrupt and repair attempt failed.", dbFQPath);
                        _log.ErrorFormat("ExecutiveSubSystems.InitDatabase - {0}", msg);

                        throw new ApplicationException(msg);
                    }
                }
	        }
	        else
	        {
		        try
		        {
                    _log.ErrorFormat("ExecutiveSubSystems.InitDatabase - Database file [{0}], was not found", dbFQPath);

                    string installerAppPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelneLor.MobileGateway.InstallHelper.exe");
                    // The path is wrapped in quotes so that a path containing spaces reaches the
                    // helper as a single argument.
                    using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(installerAppPath, "setupdb \"" + dbFQPath + "\""))
                    {
                        // On timeout the helper process is not killed. Only this process's handle
                        // to it is released when the using block ends.
                        if(!process.WaitForExit(60000)) //1 minute should be plenty
                        {
                            _log.Warn("The InstallHelper, which was requested to create the database, did not end after waiting 1 minute.  Check the InstallHelper log file.");
                        }
                    }
		        }
		        catch (Exception ex)
		        {
			        String errMsg = String.Format("Could not create missing database [{0}] due to a runtime error - {1}", dbFQPath, ex.Message);
                    _log.DebugFormat("ExecutiveSubSystems.InitDatabase - {0}", errMsg);
			        throw new ApplicationException(errMsg);
		        }
	        }
        }

        /**
             * Repairs the embedded database.
             *
             * @return False if the repair failed.
             */
        private bool RepairDatabase()
        {
            try
            {
                String strConn = Database.DMGConnectionString;
                using (System.Data.SqlServerCe.SqlCeEngine sqlCeEngine = new System.Data.SqlServerCe.SqlCeEngine(strConn))
                {
                    // The result is whatever Verify reports after the repair. Any exception from
                    // Repair or Verify is logged, and the method returns false.
                    sqlCeEngine.Repair(null, System.Data.SqlServerCe.RepairOption.RecoverCorruptedRows);

                    return sqlCeEngine.Verify();
                }
            }
            catch (System.Exception ex)
            {
                _log.ErrorFormat("ExecutiveSubSystems.RepairDatabase - Unable to repair database file [{0}]. {1}", Database.DBFQFilePath, ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Both event handlers are attached and the thread pool is started before
        /// OpenListeningSocket runs, so no client connection arrives without a handler or a pool to
        /// take it. Any exception here propagates to Start.
        /// </summary>
        private void LoadSubsystems()
        {
            InitDatabase();
            ExecutiveClient.Instance.Initialize();
            
            // GatewayLibrary gets a new Executive as its IExecutive implementation.
            GatewayLibrary.Initialize(new Executive());
            
            //hook the OnClientSocketConnected event
            GatewayLibrary.Instance.OnClientSocketConnected += ProtocolLibraryOnClientSocketConnected;
            GatewayLibrary.Instance.OnFatalError += ProtocolLibraryOnFatalError;
            LicensingManager.Instance.Start();
            SessionManager.Instance.Start();
            TaskEngineThreadPool.Instance.Start();

            //load the EventLogger logging level from the settings
            try
            {
                // Subscribing before reading the current value means a change made between these
                // two steps still reaches the handler. If the read fails, the error is only logged
                // and the log level stays at its previous value.
                SettingsCache.Instance.OnSettingChanged += SettingsCache_OnSettingChanged;
                Setting setting = SettingsCache.Instance.GetSetting(SettingsCache.EVENT_LOG_LEVEL_SETTING);
                EventLogger.Instance.LogLevel = (EventLogger.LogEntryLevel)setting.GetInt32Value();
            }
            catch (Exception ex)
            {
                _log.Error("Failed to retrieve event log level setting from database", ex);
            }

            _log.InfoFormat("ExecutiveSubSystems - initializing with event log level = '{0}'", EventLogger.Instance.LogLevel.ToString());

            // Unlike the log level, a missing or unreadable port is fatal and aborts startup.
            int gatewayPortNumber;
            try
            {
                Setting portSetting = SettingsCache.Instance.GetSetting(SettingsCache.GATEWAY_PORT_SETTING);
                gatewayPortNumber = portSetting.GetInt32Value();
            }
            catch (Exception ex)
            {
                _log.Error("Unable to get GatewayPortNumber setting: " + ex.Message);
                throw new ApplicationException("Unable to get GatewayPortNumber setting.", ex);//rethrow
            }

            if (!GatewayLibrary.Instance.OpenListeningSocket(gatewayPortNumber))
            {
                _log.Error("Unable to open listening socket.");
                throw new ApplicationException("Unable to open protocol listening socket.");
            }

            // Runs only after the client socket is open. A failure here is rethrown from
            // RemotingServer.Start and aborts startup.
            _remotingServer.Start();

            EventLogger.Instance.LogInfo("The TelneLor Mobile Gateway Service has been started.", EventLogger.EventId.Generic);
        }

        /// <summary>
        /// Ignores every setting except the event-log level. Exceptions are logged and not passed
        /// back into SettingsCache's event raise.
        /// </summary>
        private void SettingsCache_OnSettingChanged(object sender, SettingsCache.SettingChangedEventArgs e)
        {
            try
            {
                if (e.SettingName != SettingsCache.EVENT_LOG_LEVEL_SETTING)
                    return;

                EventLogger.LogEntryLevel eventLogLevel = (EventLogger.LogEntryLevel)e.NewSetting.GetInt32Value();
                _log.InfoFormat("ExecutiveSubSystems - Received change notification for EventLogLevel setting, new value is '{0}'", eventLogLevel.ToString());
                EventLogger.Instance.LogLevel = eventLogLevel;
            }
            catch (Exception ex)
            {
                _log.Error("ExecutiveSubSystems - error changing EventLogLevel setting.", ex);
            }
        }

        /// <summary>
        /// Any failure to queue the task closes the client socket, so no connection is left open
        /// without a task serving it. A thread-pool limit is recorded as an event-log error, and
        /// any other failure as a warning.
        /// </summary>
        private void ProtocolLibraryOnClientSocketConnected(object sender, ManagedSocketWrapper clientSocket)
        {
            TaskInfo newTask = new TaskInfo(clientSocket);

            _log.Info("AddTask called");
            try
            {
                TaskEngineThreadPool.Instance.AddTaskInfo(newTask);
            }
            catch (MaxThreadPoolLimitException ex)
            {
                string errMsg = string.Format("Error creation new connection: {0}", ex.Message);
                EventLogger.Instance.LogError(errMsg, EventLogger.EventId.Generic);
                clientSocket.CloseClientSocket();
                _log.Error("The thread pool reached its max value, no more Tasks can be executed at this time.");
            }
            catch (Exception ex)
            {
                string errMsg = string.Format("Error creation new connection: {0}", ex.Message);
                EventLogger.Instance.LogWarning(errMsg, EventLogger.EventId.Generic);
                clientSocket.CloseClientSocket();
                _log.Error(errMsg);
            }
        }

        /// <summary>
        /// After logging, it throws an ApplicationException into whatever code raised OnFatalError.
        /// </summary>
        private void ProtocolLibraryOnFatalError(object sender, ErrorInfo errorInfo)
        {
            string errMsg = string.Format("Fatal Error in Protocol Library: {0}", errorInfo.ErrorMessage);

            _log.Error(errMsg);
            EventLogger.Instance.LogError(errMsg, EventLogger.EventId.Generic);

            throw new ApplicationException(errMsg);
        }

        /// <summary>
        /// The shutdown event and the listening socket are handled first, so no new connections are
        /// taken while sessions close. The first exception ends the sequence, so the remaining
        /// steps are skipped and only its message is logged.
        /// </summary>
        public void Stop()
        {
            try
            {
                string logMessage = "The TelneLor Mobile Gateway Service has been requested to stop.";
                EventLogger.Instance.LogInfo(logMessage, EventLogger.EventId.Generic);
                _log.Info(logMessage);

                //stop any new connections coming in
                _shutdownEvent.Set();
                GatewayLibrary.Instance.ShutdownListeningSocket();

                SessionManager.Instance.CloseAllSessions();

                _remotingServer.Stop();
            }
            catch (Exception ex)
            {
                _log.Error(ex.Message);
            }
        }
    }
    /// <summary>
    /// Class accepts connection requests from the administration console.
    /// Opened once when service started, serialized calls, no thread safety needed.
    /// </summary>
    class RemotingServer
    {
        private static readonly Log _log = new Log();

        private TcpServerChannel _tcpChannel = null;
        /// <summary>
        /// Fallback port, used when the AdminRemotingPort app setting is missing or cannot be
        /// parsed.
        /// </summary>
        private int _serverPort = 6131;

        public RemotingServer()
        {
        }

        /// <summary>
        /// Starts a remoting server that listens on a TCP socket.
        /// </summary>
        public void Start()
        {
            _log.Info("Starting remoting server.");

            try
            {
                // A missing key makes AppSettings return null, and int.Parse(null) then throws.
                // The catch logs a warning and keeps the fallback port, so this never aborts
                // startup.
                string portString = System.Configuration.ConfigurationManager.AppSettings["AdminRemotingPort"];
                _serverPort = int.Parse(portString);
            }
            catch (Exception ex)
            {
                string message = String.Format("Error occurred retrieving port number for Administration console remoting server from app.config. Default value of {0} will be used. Reason: {1}", _serverPort, ex.Message);
                _log.Warn(message);
                EventLogger.Instance.LogWarning(message, EventLogger.EventId.Generic);
            }

            try
            {
                BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
                // Limits remoting deserialization to the Low type set, and the same level is
                // passed into the channel properties.
                provider.TypeFilterLevel = TypeFilterLevel.Low;

                System.Collections.IDictionary properties = new Hashtable();
                properties["port"] = _serverPort;
                // With secure on and EncryptAndSign, the channel authenticates and encrypts each
                // connection. rejectRemoteRequests limits it to requests from the local machine,
                // and calls are not run under the client's identity.
                properties["secure"] = true;
                properties["rejectRemoteRequests"] = true;
                properties["impersonate"] = false;
                properties["protectionLevel"] = ProtectionLevel.EncryptAndSign;
                properties["typeFilterLevel"] = provider.TypeFilterLevel;

                _tcpChannel = new TcpServerChannel(properties, provider);
                // Passing false leaves channel security to the secure and protectionLevel
                // properties set above.
                ChannelServices.RegisterChannel(_tcpChannel, false);

                // In Singleton mode, one RemotingPortal instance at the RemotingPortal URI serves
                // every admin-console call.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(Csla.Server.Hosts.RemotingPortal), "RemotingPortal", WellKnownObjectMode.Singleton);


                _log.Info(String.Format("Channel Name: {0}", _tcpChannel.ChannelName));
                _log.Info(String.Format("Channel Priority: {0}", _tcpChannel.ChannelPriority));
                _log.Info(String.Format("Is Secured: {0}", properties["secure"]));

                // Logs each URI the channel listens on, which shows the bound port.
                ChannelDataStore channelData = (ChannelDataStore)_tcpChannel.ChannelData;
                foreach (string uri in channelData.ChannelUris)
                {
                    _log.Info(String.Format("Channel URI: {0}", uri));
                }

                _log.InfoFormat("TelneLor Mobile Gateway Service Admin Console remoting port is listening on {0}...", _serverPort);
            }
            catch (Exception ex)
            {
                _log.Error("RemotingServer.Start - error occurred during remoting channel setup/configuration", ex);
                throw; //rethrow
            }
        }

        /// <summary>
        /// Only logs and writes to the console. The registered channel and well-known type are left
        /// as they are.
        /// </summary>
        public void Stop()
        {
            _log.Info("Stopping remoting server.");

            Console.WriteLine("RemotingServer::Stop() called.");
            if (_tcpChannel != null)
            {
            }

            Console.WriteLine("RemotingServer::Stop() call completed.");
        }
    }
}
