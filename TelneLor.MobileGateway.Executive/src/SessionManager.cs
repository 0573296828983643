using System;
using System.Collections.Generic;
using System.Threading;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.Executive
{
    /// <summary>
    /// This class provides a a singleton instance used for managing 
    /// the gateway's outstanding sessions. 
    /// </summary>
    internal class SessionManager
    {
        #region Data Fields
        private Dictionary<Guid, SessionInfo> _sessions = new Dictionary<Guid, SessionInfo>();
        /// <summary>
        /// volatile together with the lock in Instance makes double-checked creation publish a
        /// fully built object.
        /// </summary>
        private volatile static SessionManager instance;
        /// <summary>
        /// The same lock guards both singleton creation and every access to _sessions.
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Default in minutes, kept when the setting cannot be read at construction.
        /// </summary>
        private int _idleSessionTimeoutMinutes = 15;
        private const int OneMinute = 60000;
        private static readonly Log _log = new Log();
        #endregion

        #region Accessors
        /// <summary>
        /// Singleton instance object.
        /// </summary>
        public static SessionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new SessionManager();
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
        private SessionManager()
        {
            try
            {

                // Subscribe before reading so a change made during construction is still applied.
                SettingsCache.Instance.OnSettingChanged += new EventHandler<SettingsCache.SettingChangedEventArgs>(SettingsCache_OnSettingChanged);
                _idleSessionTimeoutMinutes = SettingsCache.Instance.GetSetting(SettingsCache.IDLE_SESSION_TIMEOUT_SETTING).GetInt32Value();
                
                
            }
            catch (Exception e)
            {
                _log.Error("SessionManager - error initializing idle session timeout from business object setting. Default value will be used.", e);
            }

            _log.InfoFormat("SessionManager - initializing with idle session timeout of {0} minutes", _idleSessionTimeoutMinutes);
            
        }

        private void SettingsCache_OnSettingChanged(object sender, SettingsCache.SettingChangedEventArgs e)
        {
            try
            {

                if(e.SettingName != SettingsCache.IDLE_SESSION_TIMEOUT_SETTING)
                    return;

                // Written from the settings event thread and read by the cleanup thread without a
                // lock; the int write is atomic.
                _idleSessionTimeoutMinutes = e.NewSetting.GetInt32Value();
                _log.InfoFormat("SessionManager - Received change notification for idle session timeout setting, new value is '{0}'", this._idleSessionTimeoutMinutes);

            }
            catch (Exception ex)
            {
                _log.Error("SessionManager - error changing idle session timeout setting.", ex);
            }

        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the SessionManager to monitor active Sessions.
        /// </summary>
        public void Start()
        {
            try
            {
                ThreadStart threadstart = new ThreadStart(IdleSessionCleanupThreadProc);
                Thread thread = new Thread(threadstart);
                thread.Name = "IdleSessionCleanupThread";
                thread.Start();
            }
            catch (Exception e)
            {
                _log.Error("Start() failed to initialize Idle Session Cleanup thread.", e);
                throw;
            }
        }

        
        /// <summary>
        /// Shutsdown any idle sessions that are over the idle session timeout (15 minutes by default)
        /// </summary>
        public void DoIdleSessionCleanup()
        {
            try
            {
                

                // Idle sessions are collected first and removed afterwards, because removing from
                // a Dictionary while enumerating its values throws.
                List<SessionInfo> sessionsToDelete = new List<SessionInfo>();
                DateTime now = DateTime.UtcNow;

                lock (syncRoot)
                {

                    foreach (SessionInfo sessionInfo in _sessions.Values)
                    {

                        TimeSpan tsDiff = now - sessionInfo.LastCommunicationByClient;
                        // Strictly greater: with a 15-minute timeout, a session silent for exactly
                        // 15 minutes is kept until the next pass.
                        bool bIdle = tsDiff.TotalMinutes > this._idleSessionTimeoutMinutes;

                        if (bIdle)
                        {
                            sessionsToDelete.Add(sessionInfo);
                        }
                    }


                    foreach (SessionInfo sessionInfo in sessionsToDelete)
                    {
                        _log.InfoFormat("DoIdleSessionCleanup() will delete session {0} to target {1} due to inactivity. Last client communicate was UTC {2}.",
                        sessionInfo.ID, sessionInfo.TargetName, sessionInfo.LastCommunicationByClient);

                        // RemoveSession takes syncRoot again; the Monitor lock is reentrant, so
                        // this does not deadlock.
                        RemoveSession(sessionInfo.ID);
                    }


                }

                
            }
            catch (Exception e)
            {
                _log.Error("DoIdleSessionCleanup() failed.", e);
            }
            
 
        }
            



        /// <summary>
        /// This method is the thread procedure for a thread which will 
        /// shutdown any idle sessions that are older than the idle session timeout.
        /// 
        /// This method should never exit unless the server is shutting down.
        /// </summary>
        public void IdleSessionCleanupThreadProc()
        {
            try
            {
                Boolean monitoring = true;
                while (monitoring)
                {
                    

                    WaitHandle[] handles = new WaitHandle[]{
							ExecutiveSubSystems.Instance.ShutdownEvent
						};

                    // Sessions are checked once a minute, so a session can stay open for up to
                    // about one minute past the timeout.
                    Int32 index = WaitHandle.WaitAny(handles, OneMinute, false);
                    switch (index)
                    {
                        case 0:
                            _log.Info("SessionManager was requested to shutdown.");
                            monitoring = false;
                            break;
                        case WaitHandle.WaitTimeout:
                            _log.Info("SessionManager will perform resource and dead session check as a timeout interval elapsed");
                            DoIdleSessionCleanup();
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error("IdleSessionCleanupThreadProc() failed. Message: " + e.Message);
            }
        }

        /// <summary>
        /// Adds the passed Session to the end of OutstandingSessions.
        /// </summary>
        /// <param name="session">Session to track.</param>
        public void AddSession(SessionInfo session)
        {
            lock (syncRoot)
            {
                // Guid.Empty is rejected so every tracked session has a real key.
                if (session.ID == Guid.Empty)
                {
                    throw new ArgumentNullException("session.ID", "A null GUID cannot be passed to the AddSession() method.");
                }

                if (_sessions.ContainsKey(session.ID))
                {
                    throw new ArgumentException("The gateway service session manager already contains a session with that ID.");
                }

                _sessions.Add(session.ID, session);
                

            }

            // Called outside the lock, so the performance counter is registered after the session
            // is already visible to other threads.
            GatewayPerfMonCounters.Instance.AddSessionInstance(session.ID);
        }

        /// <summary>
        /// Removes the Session with the passed ID from OutstandingSessions.
        /// </summary>
        /// <param name="sessionId">ID of the Session to remove.</param>
        /// <returns>Bool indicating if the Session was successfully removed.</returns>
        public bool RemoveSession(Guid sessionId)
        {
            lock (syncRoot)
            {
                if (!_sessions.ContainsKey(sessionId))
                {
                    _log.WarnFormat("RemoveSession - The gateway service session manager does not contain a session with ID [{0}].",
                        sessionId);
                    return false;
                }

                // Cancellation is signaled before the entry is removed, so the session's worker is
                // told to stop while its info is still being logged.
                _sessions[sessionId].CancelRequested.Set();
                _log.Info("The session with ID: " + sessionId.ToString() + " from client IP Address: " 
                    + _sessions[sessionId].ClientIPAddress + " connected to Target: " + _sessions[sessionId].TargetName
                    + " has been closed and removed from the session manager.");
                _sessions.Remove(sessionId);
            }

            return true;
        }

        /// <summary>
        /// Closes and removes all sessions from OutstandingSessions.
        /// </summary>
        public void CloseAllSessions()
        {
            lock (syncRoot)
            {
                _log.Debug ("Closing all " + _sessions.Count + " sessions");

                // Every session is cancelled first in a separate pass; the removal pass iterates a
                // copied key list because Remove would invalidate the live key collection.
                foreach (Guid id in _sessions.Keys)
                {
                    SessionInfo info = _sessions[id];
                    info.CancelRequested.Set();
                }

                foreach (Guid id in new List<Guid>(_sessions.Keys))
                {
                    // Unlike RemoveSession, this does not log the client IP address.
                    SessionInfo info = _sessions[id];
                    _sessions.Remove(id);
                    _log.Debug("The session with ID: " + id.ToString() + " connected to Target: " + info.TargetName
                        + " has been closed and removed from the session manager.");
                }
            }
        }

        /// <summary>
        /// Returns clones of all SessionInfo objects being tracked.
        /// Internal use only; returned structures not backed by actual session.
        /// </summary>
        /// <returns>ICollection of SessionInfo objects for all sessions being tracked by the service.</returns>
        public ICollection<SessionInfo> GetClonedSessionsInfo()
        {
            List<SessionInfo> containerList = new List<SessionInfo>();

            SessionInfo duplicateObject;

            lock (syncRoot)
            {
                foreach (SessionInfo session in _sessions.Values)
                {
                    // Clones let callers read session data outside the lock without racing later
                    // updates.
                    duplicateObject = session.Clone();
                    containerList.Add(duplicateObject);
                }
            }

            return containerList;
        }

        /// <summary>
        /// Gets the SessionInfo for the session with the passed ID.
        /// </summary>
        /// <param name="sessionId">ID of the Session.</param>
        /// <returns>SessionInfo for the passed sessionId, or null if not found.</returns>
        public SessionInfo GetSessionInfo(Guid sessionId)
        {
            lock (syncRoot)
            {
                SessionInfo info = null;
                // Returns the live object, not a copy, so any changes the caller makes affect the
                // tracked session.
                _sessions.TryGetValue(sessionId, out info);
                return info;
            }
        }

        /// <summary>
        /// Gets the a clone of the SessionInfo for the session with the passed ID.
        /// </summary>
        /// <param name="sessionId">ID of the Session.</param>
        /// <returns>SessionInfo for the passed sessionId, or null if not found.</returns>
        public SessionInfo GetSessionInfoCloned(Guid sessionId)
        {

            lock (syncRoot)
            {
                SessionInfo origInfo = null, clonedInfo = null;
                _sessions.TryGetValue(sessionId, out origInfo);
                if(origInfo != null)
                {
                    clonedInfo = origInfo.Clone();
                }
                return clonedInfo;
            }

            
        }

        /// <summary>
        /// If a session with the passed ID exists, sets the LastCommunicationByClient 
        /// property of the associated SessionInfo object to the current UTC datetime to indicate
        /// the client is still active and should not be included in the actions taken as a result of
        /// the idle session timeout algorithm.
        /// </summary>
        /// <param name="sessionId">ID of the Session to 'keep alive'.</param>
        public void KeepAlive(Guid sessionId)
        {
            bool bSessionFound = false;

            lock (syncRoot)
            {
                if (_sessions.ContainsKey(sessionId))
                {
                    bSessionFound = true;
                    // Timestamp in UTC to match the UTC "now" used by the idle check.
                    _sessions[sessionId].LastCommunicationByClient = DateTime.UtcNow;
                }
            }

            if (!bSessionFound)
            {
                _log.Error("KeepAlive - Session with ID " + sessionId + " does not exist.");
            }
            
        }
        
        #endregion

    }
}
