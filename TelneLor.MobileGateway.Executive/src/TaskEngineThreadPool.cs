using System;
using System.Threading;
using TalveLio;
using TelneLor.MobileGateway.Common;
using TelneLor.MobileGateway.Common.Threading;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.Executive
{
    /// <summary>
    /// This class provides a a singleton instance used for managing 
    /// the gateway's outstanding sessions (Task Engine threadpool). 
    /// </summary>
    internal class TaskEngineThreadPool
    {
        #region Data Fields
        private static readonly Log _log = new Log();
        private SmartThreadPool _stpool;
        private EventWaitHandle[] _waitevents;
        private static volatile TaskEngineThreadPool instance;
        private static object syncRoot = new Object();
        /// <summary>
        /// Used as the session cap when the setting cannot be read; the pool itself is always
        /// created with 100 threads.
        /// </summary>
        private int _maxSessions = 100;
        #endregion

        #region Accessors
        /// <summary>
        /// Singleton instance object.
        /// </summary>
        public static TaskEngineThreadPool Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new TaskEngineThreadPool();
                    }
                }

                return instance;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Default, private constructor.
        /// </summary>
        private TaskEngineThreadPool()
        {
            try
            {
                SettingsCache.Instance.OnSettingChanged += SettingsCache_OnSettingChanged;
                _maxSessions = SettingsCache.Instance.GetSetting(SettingsCache.MAX_THREADPOOL_THREADS_SETTING).GetInt32Value();
                _log.DebugFormat(@"Maximum number of threadpool threads: {0}", _maxSessions);
            }
            catch (Exception e)
            {
                _log.Error("TaskEngineThreadPool - error initializing max sessions from business object setting. Default value will be used.", e);
            }

            _log.InfoFormat("TaskEngineThreadPool - initializing with max sessions count = {0}", _maxSessions); 
        }

        private void SettingsCache_OnSettingChanged(object sender, SettingsCache.SettingChangedEventArgs e)
        {
            try
            {
                if (e.SettingName != SettingsCache.MAX_THREADPOOL_THREADS_SETTING)
                    return;

                var inUseThreads = 0;
                lock (syncRoot)
                {
                    _maxSessions = e.NewSetting.GetInt32Value();
                    // _stpool is still null if this runs before AsyncStart; the exception that
                    // follows is caught and logged after _maxSessions has already been updated.
                    inUseThreads = _stpool.InUseThreads;
                }
                
                // A lower cap does not stop running work; AddTaskInfo simply rejects new clients
                // until the in-use count falls below the cap.
                if(_maxSessions >= inUseThreads)
                    _log.InfoFormat("TaskEngineThreadPool - Received change notification for max sessions setting, new value is '{0}'", _maxSessions);
                else
                    _log.InfoFormat(@"TaskEngineThreadPool - Received change notification for max sessions setting, but new value of {0} is lower than current session count {1} and will not take immedeiate effect.", 
                        _maxSessions, inUseThreads);

            }
            catch (Exception ex)
            {
                _log.Error("TaskEngineThreadPool - error changing max sessions setting.", ex);
            }
        }
        #endregion

        
        #region Methods

        /// <summary>
        /// Creates a threadpool which waits for new tasks (clients) to be queued for processing
        /// and arranges them based on limits specified in the database.
        /// </summary>
        public void Start()
        {
            // Must be set before the thread starts, because AsyncStart waits on this array.
            _waitevents = new EventWaitHandle[] { ExecutiveSubSystems.Instance.ShutdownEvent };

            //creating another thread for the threadpool so the engine can keep running, normally we're going to block the running thread because of probable deadlocks
            ThreadStart threadstart = AsyncStart;
            Thread thread = new Thread(threadstart);
            thread.Name = "TaskEngineThreadPool";
            thread.Start();
        }
        

        /// <summary>
        /// Intializes and monitors the threadpool until the executive stops the engine
        /// </summary>
        public void AsyncStart()
        {
            try
            {
                lock (syncRoot)
                {
                    // Pool creation holds syncRoot, so Stop sees either no pool or a started one;
                    // AddTaskInfo waits until it is started.
                    _stpool = new SmartThreadPool(100, 100, 0);

                    _stpool.Name = "TaskEngineThreadPool";
                    _stpool.Start();
                    Monitor.PulseAll(syncRoot);
                }
                
                bool bRun = true;
                
                while (bRun)
                {
                    // A 1-second timeout just loops again; only index 0, shutdown, ends the wait.
                    int rc = WaitHandle.WaitAny(_waitevents, 1000, false);

                    if (rc == 0)
                    {
                        bRun = false; 
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("Error starting task engine thread pool.", e);
                // Rethrowing on this worker thread is unhandled and ends the process.
                throw;
            }
        }

        /// <summary>
        /// Stops the threadpool, blocking until all queued actions are complete,
        /// or until it times out (15 seconds)
        /// </summary>
        public void Stop()
        {
            try
            {
                lock (syncRoot)
                {
                    if (_stpool != null)
                    {
                        TimeSpan timeout = new TimeSpan(0, 0, 15);
                        // Stop waits for queued work for up to 15 seconds while holding syncRoot,
                        // so AddTaskInfo blocks during that time.
                        _stpool.Shutdown(true, timeout);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e.Message);
            }
        }

        /// <summary>
        /// Queues the taskinfo container for processing by the threadpool sometime in the future
        /// </summary>
        /// <param name="taskInfo"></param>
        public void AddTaskInfo(TaskInfo taskInfo)
        {
            lock (syncRoot)
            {
                // A client may come before AsyncStart, on its own thread, has created the pool.
                while (_stpool == null)
                    Monitor.Wait(syncRoot);

                // The check and the queueing happen under one lock so concurrent adds cannot both
                // pass at the cap; with a cap of 100, the 100th busy thread causes rejection.
                if(this._stpool.InUseThreads >= _maxSessions)
                    throw new MaxThreadPoolLimitException();

                _stpool.QueueWorkItem(MobileClientTask, taskInfo);
            }
        }

        object MobileClientTask(object state)
        {
            try
            {
                TaskInfo task = (TaskInfo) state;

                
                if (!GatewayLibrary.Instance.ProcessClientMessages(task))
                    _log.Error("Unable to process client messages for " + task.ClientSocketWrapper.RemoteIpAddress);
                
                return task;
            }
            catch (Exception e)
            {
                _log.Error("Error processing client messages.", e);
                // Returning null marks a failed work item; the failure is logged here rather than
                // raised to the pool.
                return null;
            }
        }
        #endregion
    }
}
