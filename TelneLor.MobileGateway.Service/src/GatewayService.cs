/*
 * Hosts the gateway as a Windows service and also carries the static helpers that install, remove,
 * query, start and stop that same service. OnStart and OnStop hand the real work to the
 * ExecutiveSubSystems singleton, whether the SCM calls them or StartFromCommandline does.
 * Installation goes through an AssemblyInstaller over this assembly. Status queries and start and
 * stop requests go through a ServiceController under the fixed InstalledServiceName. Event log
 * source and performance counter setup are separate extra steps. All members write to the one
 * static _log.
 */
using System;
using System.Configuration.Install;
using System.Collections;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Reflection;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using ValteMex.Logging;

using TelneLor.MobileGateway.Common;
using TelneLor.MobileGateway.Executive;

namespace TelneLor.MobileGateway.Service
{
	public class GatewayService : System.ServiceProcess.ServiceBase
	{
        /// <summary>
        /// Every ServiceController lookup here uses this name, and the constructor assigns it as
        /// ServiceName. If it changes, an existing install under the old name is no longer found by
        /// IsServiceInstalled.
        /// </summary>
        public static readonly string InstalledServiceName = "TelneLor Mobile Gateway";
        public static readonly string EventLogName = "TelneLor";
        public static readonly string EventSourceName = "TelneLor Mobile Gateway Service";

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Shared by the instance lifecycle methods and all static install and control helpers.
        /// </summary>
        static Log _log = new Log();

        /// <summary>
        /// Set only by StartFromCommandline and read in OnStop, so it stays false when the SCM
        /// starts the service.
        /// </summary>
        private bool _commandLineStart = false;

        public static string InstalledServiceDescription = "This is the TelneLor Mobile Gateway Service. This service handles all mobile based connections.";

		public GatewayService()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Must follow InitializeComponent, which sets ServiceName to "Service1". Doing it in
            // the other order would leave the service under the wrong name.
            this.ServiceName = GatewayService.InstalledServiceName;
            this.CanStop = true;
            this.CanPauseAndContinue = true;
            // With AutoLog on, ServiceBase itself writes start, stop, pause and continue entries
            // to the Application event log.
            this.AutoLog = true;
		}


        /// <summary>
        /// Runs OnStart directly with null instead of going through the SCM. The args parameter is
        /// not passed on.
        /// </summary>
        public void StartFromCommandline(string[] args)
        {
            _commandLineStart = true;
            this.OnStart(null);
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ServiceName = "Service1";
		}

		#endregion


        internal static void InstallService()
        {
            // When the service is already installed, this prints a message and returns without
            // throwing, so callers cannot tell this case from a fresh install.
            if (IsServiceInstalled)
            {
                string msg = string.Format("{0} service is already installed.\r\nTo force re-install, use -uninstall command first.\r\n", InstalledServiceName);
                _log.Info(msg);
                Console.WriteLine(msg);
                return;
            }

            try
            {
                _log.InfoFormat("Installing {0} service with SCM...", InstalledServiceName);

                using (AssemblyInstaller installer = GetInstaller())
                {
                    // Install, Commit and Rollback all share this dictionary, because the
                    // installers record what they did in it and Rollback reads it back to undo
                    // those steps.
                    IDictionary state = new Hashtable();
                    try
                    {
                        installer.Install(state);
                        installer.Commit(state);

                        string msg = string.Format("{0} service was successfully installed", InstalledServiceName);
                        _log.Info(msg);
                        Console.WriteLine(msg);
                    }
                    catch
                    {
                        // Rollback failures are only logged. The bare throw below then rethrows
                        // the original install exception rather than the rollback one.
                        try
                        {
                            _log.Error("GatewayService.InstallService - error occurred during service install, rolling back.");
                            installer.Rollback(state);
                        }
                        catch (Exception ex2)
                        {
                            _log.Error("GatewayService.InstallService - error occurred during rollback", ex2);
                        }
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error occurred during service installation - {0}", ex.Message);
                // Any failure, including the rethrown install error, reaches the caller wrapped in
                // an ApplicationException whose message is prefixed with this text.
                throw new ApplicationException(msg, ex);
            }
        }

        /// <summary>
        /// Registers the event source first and then the performance counters.
        /// RegisterEventLogSource swallows its own errors, so only counter failures reach this
        /// catch, where they are logged and rethrown unchanged.
        /// </summary>
        public static void InstallExtraItems()
        {
            try
            {
                RegisterEventLogSource();
                RegisterPerfCounters();
            }
            catch
            {
                _log.Error("GatewayService.InstallExtraItems - error occurred.");
                throw;
            }
        }

        /// <summary>
        /// Unlike InstallService, failures here are only logged and printed, not thrown, and no
        /// rollback is tried.
        /// </summary>
        internal static void UnInstallService()
        {
            if (!IsServiceInstalled) 
            {
                string msg = string.Format("{0} service does not appear to be installed.", InstalledServiceName);
                _log.Info(msg);
                Console.WriteLine(msg);
                return;
            }

            try
            {
                _log.InfoFormat("Uninstalling {0} service from SCM...", InstalledServiceName);

                using (AssemblyInstaller installer = GetInstaller())
                {
                    IDictionary state = new Hashtable();
                    installer.Uninstall(state);

                    string msg = string.Format("{0} service was successfully uninstalled", InstalledServiceName);
                    _log.Info(msg);
                    Console.WriteLine(msg);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error occurred during service uninstallation - {0}", ex.Message);
                _log.Error(msg);
                Console.WriteLine(msg);
            }
        }

        /// <summary>
        /// The two removals sit in separate try blocks, so a failure removing the event source
        /// still lets counter removal run. Neither failure reaches the caller.
        /// </summary>
        public static void UninstallExtraItems()
        {
            try
            {
                UnregisterEventLogSource();

                string msg = "Custom event log for the gateway service was unregistered";
                _log.Info(msg);
                Console.WriteLine(msg);
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error occurred during unregistration of the custom event log - {0}", ex.Message);
                _log.Error(msg);
                Console.WriteLine(msg);
            }

            try
            {
                UnregisterPerfCounters();

                string msg = "Performance counters for the gateway service was unregistered";
                _log.Info(msg);
                Console.WriteLine(msg);
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error occurred during unregistration of the performance counters - {0}", ex.Message);
                _log.Error(msg);
                Console.WriteLine(msg);
            }
        }

        /// <summary>
        /// Reading Status on a service that does not exist throws. This property treats any
        /// exception at all, not only that one, as "not installed".
        /// </summary>
        internal static bool IsServiceInstalled
        {
            get
            {
                using (ServiceController ctrl = new ServiceController(GatewayService.InstalledServiceName))
                {
                    try
                    {
                        ServiceControllerStatus status = ctrl.Status;
                    }
                    catch (Exception ex)
                    {
                        _log.DebugFormat("GatewayService.IsServiceInstalled - caught exception, returning false - {0}", ex.Message);
                        return false;
                    }

                    _log.Debug("GatewayService.IsServiceInstalled - returning true.");
                    return true;
                }
            }
        }

        internal static bool IsServiceRunning
        {
            get
            {
                using (ServiceController ctrl = new ServiceController(GatewayService.InstalledServiceName))
                {
                    try
                    {
                        ServiceControllerStatus status = ctrl.Status;

                        // StartPending counts as running, so callers see a starting service as
                        // already up. Every other status, such as Paused or StopPending, gives
                        // false.
                        switch (status)
                        {
                            case ServiceControllerStatus.Running:
                            case ServiceControllerStatus.StartPending:
                                _log.Debug("GatewayService.IsServiceRunning - returning true.");
                                return true;

                            default:
                                _log.Debug("GatewayService.IsServiceRunning - returning false.");
                                return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.DebugFormat("GatewayService.IsServiceRunning - caught exception (service not installed?), returning false - {0}", ex.Message);
                        return false;
                    }
                }
            }
        }

        internal static void StopService()
        {
            // When the service is not installed, this returns silently without logging.
            if (!IsServiceInstalled) { return; }

            try
            {
                using (ServiceController ctrl = new ServiceController(GatewayService.InstalledServiceName))
                {
                    // Any status other than Stopped, Paused included, leads to a Stop request.
                    if (ctrl.Status != ServiceControllerStatus.Stopped)
                    {
                        _log.Debug("GatewayService.StopService - sending stop command to service through SCM...");

                        ctrl.Stop();
                        // If the service has not reached Stopped after 30 seconds, WaitForStatus
                        // throws a TimeoutException. The catch below wraps it as "Unable to stop
                        // service".
                        ctrl.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));

                        _log.Info("GatewayService.StopService - service successfully stopped");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("GatewayService.StopService - error occurred stoppping service - {0}", ex.Message);
                throw new ApplicationException("Unable to stop service", ex);
            }
        }

        internal static void StartService()
        {
            if (!IsServiceInstalled) 
            {
                _log.Info("GatewayService.StartService - service is not installed, so it cannot be started.");
                return; 
            }

            try
            {
                using (ServiceController ctrl = new ServiceController(GatewayService.InstalledServiceName))
                {
                    // Any status other than Running leads to a Start request and a wait of up to
                    // 30 seconds. A timeout or a refused start is wrapped by the catch below.
                    if (ctrl.Status != ServiceControllerStatus.Running)
                    {
                        _log.Debug("GatewayService.StartService - sending start command to service through SCM...");

                        ctrl.Start();
                        ctrl.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));

                        _log.Info("GatewayService.StartService - service successfully started");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("GatewayService.StartService - error occurred starting service - {0}", ex.Message);
                throw new ApplicationException("Unable to start service", ex);
            }
        }

        private static AssemblyInstaller GetInstaller()
        {
            // Passing null means no command-line arguments are given, so the installer classes in
            // this assembly run with default options. UseNewContext gives this install its own
            // fresh InstallContext.
            AssemblyInstaller installer = new AssemblyInstaller(typeof(GatewayService).Assembly, null);
            installer.UseNewContext = true;
            return installer;
        }

        private static void RegisterEventLogSource()
        {
            try
            {
                // Errors here are logged and swallowed, so InstallExtraItems goes on to the
                // counters even when creating the source fails.
                IEventLogWriter writer = new EventLogWriter(GatewayService.EventSourceName, GatewayService.EventLogName);
                writer.CreateEventSource();

                _log.InfoFormat("GatewayService.RegisterEventLogSource - custom event source {0} successully created", EventSourceName);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Error occurred while creating custom event log source - {0}", ex.Message);
            }
        }

        private static void UnregisterEventLogSource()
        {
            try
            {
                // Failures are wrapped in an ApplicationException, which UninstallExtraItems
                // catches and reports.
                IEventLogWriter writer = new EventLogWriter(GatewayService.EventSourceName, GatewayService.EventLogName);
                writer.RemoveEventSource(false);

                _log.DebugFormat("GatewayService.UnregisterEventLogSource - custom event source {0} successully removed", EventSourceName);
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error occurred removing custom event log source - {0}", ex.Message);
                throw new ApplicationException(msg, ex);
            }
        }

        private static void RegisterPerfCounters()
        {
            try
            {
                // Only Instance is read here and no other call is made, so any registration must
                // come from obtaining the singleton.
                GatewayPerfMonCounters counters = GatewayPerfMonCounters.Instance;

                _log.InfoFormat("GatewayService has begun registering the Gateway PerfMon counters");
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error occurred registering Performance Counters - {0}", ex.Message);
                throw new ApplicationException(msg, ex);
            }
        }

        private static void UnregisterPerfCounters()
        {
            try
            {
                // first force this creation of this singleton
                GatewayPerfMonCounters counters = GatewayPerfMonCounters.Instance;
                // Instance is read first, so the singleton exists before its counters are deleted.
                counters.DeletePerformanceCounters();

                _log.DebugFormat("GatewayService has deleted the Gateway PerfMon counters");
            }
            catch (Exception ex)
            {
                string msg = string.Format("Error occurred unregistering Performance Counters - {0}", ex.Message);
                throw new ApplicationException(msg, ex);
            }
        }

        /// <summary>
        /// Both branches rethrow, so the SCM sees the start as failed. ExpiredBetaException passes
        /// through unlogged, while any other exception is logged first.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            try
            {
                ExecutiveSubSystems.Instance.Start();
            }
            catch (ExpiredBetaException) { throw; }
            catch (Exception ex)
            {
                _log.Error("Service Startup encountered unexpected exception.", ex);
                throw;
            }
        }

        protected override void OnStop()
        {
            try
            {
                // Application.Exit below runs only after Stop returns. If Stop throws, the
                // command-line process is not told to exit.
                ExecutiveSubSystems.Instance.Stop();
                if (_commandLineStart)
                {
                    // Only in command-line mode does this end the Windows Forms message loops, so
                    // the process can finish. Under the SCM the flag is false and the host manages
                    // the process.
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                _log.Error("Service Shutdown encountered unexpected exception.", ex);
                throw;
            }
        }

    }
}
