using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.Executive
{

    #region LicenseMonitor Nested Class
    /// <summary>
    /// This class provides the thread procedure used for reloading the license whenever
    /// the license file changes (signaled by LicenseFileWatcher) or the monitor interval
    /// elapses, and for notifying the administration console of license changes.
    /// </summary>
    internal sealed class LicenseMonitor
    {

    #region Logger
        private static readonly Log _log = new Log();
    #endregion

    #region Constant Members

        /// <summary>
        /// Upper bound on how long a license change can go unnoticed if no file event arrives:
        /// 900000 ms is 15 minutes, and each timeout reloads the license without signaling the
        /// console.
        /// </summary>
        private const Int32 MonitorInterval = 900000; // 15 minutes

        /// <summary>
        /// The Global\ prefix puts the event in the machine-wide namespace so the admin console,
        /// running in another session, can open it by the same name.
        /// </summary>
        private const String LicenseChangedEventName = @"Global\LicenseChanged_D92F9C4E-6066-4260-B55C-71BB7BF30950";

    #endregion
        
    #region Data Fields

        private readonly ManualResetEvent _shutdownEvent;
        private readonly EventWaitHandle _licenseFileChangedEvent;
        private readonly EventWaitHandle _licenseChangedConsoleEvent; // for AdminConsole

    #endregion

    #region Constructors

        public LicenseMonitor()
        {
            // Both handles are shared with other subsystems; this class only waits on them and
            // never disposes them.
            _shutdownEvent = ExecutiveSubSystems.Instance.ShutdownEvent;
            _licenseFileChangedEvent = LicenseFileWatcher.Instance.FileChangedEvent;

            try
            {
                // Everyone needs Modify to call Set and Synchronize to wait, so a console running
                // under a different account can open the event.
                var securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

                //add rule to allow Modify and Synchronize permissions for world
                var eventRule = new EventWaitHandleAccessRule(securityIdentifier,
                    EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize, AccessControlType.Allow);

                var securitySettings = new EventWaitHandleSecurity();
                securitySettings.AddAccessRule(eventRule);

                // AutoReset means one Set releases a single waiter and then clears, so each
                // license change wakes the console once.
                _licenseChangedConsoleEvent = new EventWaitHandle(false, EventResetMode.AutoReset,
                    LicenseChangedEventName,
                    out var createdNew, securitySettings);

                _log.InfoFormat(@"Licence changed event [{0}] {1}.", LicenseChangedEventName, createdNew ? @"created" : @"opened");
            }
            catch (Exception ex)
            {
                _licenseChangedConsoleEvent = null;
                _log.WarnFormat(@"Creating licence changed event [{0}] failed. Will try to open. Exception: {1}",
                    LicenseChangedEventName, ex.Message);
            }

            // Creation can fail when the event already exists with an ACL this account may not
            // change; opening it with only Modify and Synchronize can still work in that case.
            if (_licenseChangedConsoleEvent == null)
            {
                _log.Info(@"Trying to open licence changed event as the creation failed.");

                try
                {
                    _licenseChangedConsoleEvent = EventWaitHandle.OpenExisting(LicenseChangedEventName,
                        EventWaitHandleRights.Modify | EventWaitHandleRights.Synchronize);

                    _log.InfoFormat(@"Licence changed event [{0}] opened.",
                        LicenseChangedEventName);
                }
                catch (Exception ex)
                {
                    // A null event is a supported state: Monitor skips the console signal and the
                    // license still reloads.
                    _licenseChangedConsoleEvent = null;
                    _log.ErrorFormat(@"Error while opening licence changed event. Administration console will not react to license changes immediately and automatically. Exception: {0}", 
                        ex.Message);
                }
            }
        }

    #endregion

    #region Methods
        
        /// <summary>
        /// This method attemps to load the license.
        /// </summary>
        private void LoadLicense()
        {
            LicensingManager.Instance.LoadLicense();
        }

        /// <summary>
        /// This method is the thread procedure for the LicenseMonitor thread.
        /// 
        /// This method should never return until the LicenseMonitor shuts down.
        /// </summary>
        public void Monitor()
        {
            try
            {
                var monitoring = true;
                while (monitoring)
                {
                    _log.Debug(@"Monitor() cycled.");

                    // Order matters: WaitAny returns the lowest signaled index, so shutdown at
                    // index 0 wins when both events are set together.
                    var handles = new WaitHandle[]
                    {
                        _shutdownEvent,
                        _licenseFileChangedEvent
                    };

                    // A timeout returns WaitHandle.WaitTimeout and leads to a periodic reload; the
                    // last argument false means no synchronization context is exited.
                    var index = WaitHandle.WaitAny(handles, MonitorInterval, false);
                    switch (index)
                    {
                        case 0:
                            _log.Info("LicenseMonitor requested to shutdown.");
                            monitoring = false;
                            break;
                        case 1:
                            _log.Info("LicenseMonitor will perform check as an license file changed event was signaled.");
                            LoadLicense();
                            // Only a file change is signaled to the console; the periodic timed
                            // reload is not.
                            if (_licenseChangedConsoleEvent != null)
                            {
                                try
                                {
                                    _licenseChangedConsoleEvent.Set();
                                }
                                catch (Exception e)
                                {
                                    _log.Error(@"Error setting license changed event.", e);
                                }
                            }
                            break;
                        case WaitHandle.WaitTimeout:
                            _log.Info("LicenseMonitor will perform check as a monitor interval elapsed.");
                            LoadLicense();
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("indexOfWaitHandle", "Unknown wait index: " + index);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Monitor failed.", e);
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// This class provides a singleton instance used for monitoring the license 
        /// file (.dat) for changes that result from another software component refreshing or 
        /// updating the license ( that gives us a notification we can respond to and keep our 
        /// internal copy of the license information current). 
        /// </summary>
        internal sealed class LicenseFileWatcher
        {

            #region Logger
            private static readonly Log _log = new Log();
            #endregion

            #region Constant Members

            private const String LicenseFile = "license.dat";
            #endregion

            #region Data Fields

            private readonly String _licenseFolder;
            private readonly FileSystemWatcher _fileSystemWatcher;
            private readonly EventWaitHandle _fileChangedEvent;

            /// <summary>
            /// Written by each file-change callback and read by delayed threads; only the most
            /// recent token will set the event.
            /// </summary>
            private Guid _lastThreadToken; 

            #endregion

            #region Accessors
            /// <summary>
            /// Singleton instance object.
            /// </summary>
            public static LicenseFileWatcher Instance
            {
                get
                {
                    return Nested._instance;
                }
            }

            /// <summary>
            /// Gets the FileChangedEvent instance.
            /// </summary>
            public EventWaitHandle FileChangedEvent
            {
                get { return _fileChangedEvent; }
            }
            #endregion
           
            #region Constructors

            private LicenseFileWatcher()
            {
                // Created before the watcher setup so FileChangedEvent is never null, even when
                // the watcher fails to initialize.
                _fileChangedEvent = new AutoResetEvent(false);

                try
                {
                    _licenseFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
                        @"ValteMex");
                    
                    // Setup the System.IO.FileSystemWatcher
                    _fileSystemWatcher = new FileSystemWatcher(_licenseFolder, LicenseFile);
                    // LastWrite on a file filter fires Changed several times for a single save,
                    // which is why the handler debounces.
                    _fileSystemWatcher.NotifyFilter = NotifyFilters.LastWrite;
                    _fileSystemWatcher.IncludeSubdirectories = false;
                    _fileSystemWatcher.Changed += LicenseFileChanged;
                    _fileSystemWatcher.EnableRaisingEvents = true;
                }
                catch (Exception e)
                {
                    _log.ErrorFormat(@"The '{0}' file watcher initialization failed. Exception: {1}", 
                        LicenseFile, e.Message);
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// An event handler for the License FileSystemWatcher, when any change occurs to the license
            /// data file notification will be sent to the LicenseMonitor thread, which then reloads
            /// the license.
            /// </summary>
            private void LicenseFileChanged(Object o, FileSystemEventArgs e)
            {
                _log.Debug("LicenseFileChanged() called");

                // Each notification gets a new token; one that arrives inside the 2-second window
                // makes earlier threads drop their Set.
                var localToken = _lastThreadToken = Guid.NewGuid();
                var threadStart = new ParameterizedThreadStart(token =>
                    {
                        var guid = (Guid) token;
                        //wait 2 seconds before setting the _fileChangedEvent for the case when other processes save the file as "first to temp, then to final name" approach
                        //as we are watching the file names, we would get 2-3x events, but we want to react only once
                        Thread.Sleep(2000);

                        //if the localToken matches the last one, nobody has thrown another license change event to this thread, so we should react
                        if(guid == _lastThreadToken)
                        { 
                            _log.Debug("FileChangedEvent set.");
                            _fileChangedEvent.Set(); 
                        }
                    });

                try
                {
                    new Thread(threadStart) {IsBackground = true}.Start(localToken);
                }
                catch (Exception)
                {
                    //fallback in case we hit the thread limit and cannot create a thread
                    threadStart(localToken);
                }
            }

            #endregion

            #region Nested Types

            /// <summary>
            /// Assists with lazy initialization of the owning class.
            /// </summary>
            private sealed class Nested
            {
                internal static readonly LicenseFileWatcher _instance;

                static Nested()
                {
                    // explicit static constructor to tell compiler not to mark type as beforefieldinit
                    _instance = new LicenseFileWatcher();
                }
            }

            #endregion
        }

        #endregion

    }
    #endregion
}
