/*
 * Read-only view of one gateway session: identifier, login name, client address, target, creation
 * and last-activity times, and byte counters in both directions. Data comes from the executive's
 * SessionInfo, either passed straight to the public constructor or fetched through GetSession,
 * which runs DataPortal_Fetch via the CSLA data portal and turns a missing session into null.
 * TerminateSession runs a command object through the same portal; it requires an administrator and
 * returns whether the executive closed the session. Each fetch and command checks the license
 * first and logs failures both to the log and to the event log.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using ValteMex.Logging;
using SIDES = TelneLor.MobileGateway.Common.EventLogger.EventId;
using System.Runtime.Serialization;

using TelneLor.MobileGateway.Common;

namespace TelneLor.MobileGateway.BusinessObjects
{
    [Serializable]
    public sealed class Session : BusinessBase<Session>
    {
        #region Private fields

        /// <summary>
        /// These defaults mark an unfilled object: an empty Guid, empty strings, DateTime.MinValue
        /// and zero counters, which is what the parameterless constructor leaves.
        /// </summary>
        private Guid _id = Guid.Empty;
        private string _userLoginName = String.Empty;
        private string _mobileClientIpAddress = String.Empty;
        private string _targetAgent = String.Empty;
        private DateTime _creationTime = DateTime.MinValue;
        private DateTime _lastActivityTime = DateTime.MinValue;
        private long _bytesSentToAgent = 0;
        private long _bytesSentToClient = 0;

        #endregion

        #region Public properties

        public Guid ID
        {
            get
            {
                CanReadProperty(true);
                return _id;
            }
        }

        public string LoginName
        {
            get
            {
                CanReadProperty(true);
                return _userLoginName;
            }
        }

        public string MobileClientIpAddress
        {
            get
            {
                CanReadProperty(true);
                return _mobileClientIpAddress;
            }
        }

        public string TargetAgent
        {
            get
            {
                CanReadProperty(true);
                return _targetAgent;
            }
        }

        public DateTime CreationTime
        {
            get
            {
                CanReadProperty(true);
                return _creationTime;
            }
        }

        public DateTime LastActivityTime
        {
            get
            {
                CanReadProperty(true);
                return _lastActivityTime;
            }
        }

        public long BytesSentToAgent
        {
            get
            {
                CanReadProperty(true);
                return _bytesSentToAgent;
            }
        }

        public long BytesSentToClient
        {
            get
            {
                CanReadProperty(true);
                return _bytesSentToClient;
            }
        }

        /// <summary>
        /// The session Guid is the identity value CSLA reads through this override.
        /// </summary>
        protected override object GetIdValue()
        {
            return _id;
        }

        #endregion

        private static readonly Log _log = new Log();

        public Session()
        {
            // Creates new session
        }

        /// <summary>
        /// Builds a session from data already in hand, bypassing the data portal, the license check
        /// and the error handling that GetSession applies.
        /// </summary>
        public Session(SessionInfo sessionInfo)
        {
            InitializeFrom(sessionInfo);
        }

        private void InitializeFrom(SessionInfo sessionInfo)
        {
            _id = sessionInfo.ID;
            _userLoginName = sessionInfo.UserLoginName;
            _mobileClientIpAddress = sessionInfo.ClientIPAddress;
            _targetAgent = sessionInfo.TargetName;
            _creationTime = sessionInfo.CreationDate;
            // LastActivityTime takes the client's last communication, not traffic from the agent
            // side.
            _lastActivityTime = sessionInfo.LastCommunicationByClient;
            _bytesSentToAgent = sessionInfo.BytesSentToAgent;
            _bytesSentToClient = sessionInfo.BytesSentToClient;

            _log.DebugFormat("InitializeFrom() ID: [{0}] UserLoginName: [{1}] ClientIPAddress: [{2}] TargetName: [{3}] CreationDate: [{4}] LastCommunicationByClient: [{5}] BytesSentToAgent: [{6}] BytesSentToClient: [{7}]", _id, _userLoginName, _mobileClientIpAddress, _targetAgent, _creationTime, _lastActivityTime, _bytesSentToAgent, _bytesSentToClient);
        }

        public static Session GetSession(Guid sessionId)
        {
            var criteria = new Criteria(sessionId);

            try
            {
                // add a try catch around all business object data fetch calls - to trap gateway exceptions

                return DataPortal.Fetch<Session>(criteria);
            }
            catch (DataPortalException e)
            {
                // CSLA wraps server-side exceptions, so a SessionNotFoundException thrown by
                // DataPortal_Fetch arrives as DataPortalException, then CallMethodException, then
                // the original, and both layers are unwrapped before it is tested. For example, an
                // unknown Guid makes the executive return null, DataPortal_Fetch throws, and this
                // method logs and returns null. Any other exception is rethrown unchanged.
                var inner = e.InnerException;
                if (inner is Csla.Server.CallMethodException)
                {
                    inner = inner.InnerException;

                    if (inner is SessionNotFoundException)
                    {
                        _log.ErrorFormat("Session with ID [{0}] not found.", sessionId);
                        return null;
                    }
                }

                // All other exceptions are handled with the generic exception handler
                throw;
            }
        }

        /// <summary>
        /// Marked serializable and given the serialization constructor, as an exception needs in
        /// order to be serialized.
        /// </summary>
        [Serializable]
        public class SessionNotFoundException : Exception
        {
            public SessionNotFoundException()
            {
            }

            protected SessionNotFoundException(
                SerializationInfo info,
                StreamingContext context)
                : base(info, context)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Carries the requested session Guid to DataPortal_Fetch; the data portal requires its
        /// criteria objects to be serializable.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            readonly Guid _sessionId;

            public Guid SessionId
            {
                get { return _sessionId; }
            }

            public Criteria(Guid sessionId)
            {
                _sessionId = sessionId;
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            _log.InfoFormat("Fetching session with ID [{0}] from the Gateway.", criteria.SessionId);
            // The license check comes before the try block, so a missing license is neither logged
            // here nor wrapped.
            LicenseHelper.ThrowOnLicenseNotFound();

            try
            {
                var ec = new ExecutiveClientProxy();
                // Only a null result counts as not found; it is turned into
                // SessionNotFoundException so that GetSession can recognise it.
                var si = ec.GetSessionInfoCloned(criteria.SessionId);

                if (si == null)
                {
                    throw new SessionNotFoundException();
                }

                InitializeFrom(si);
            }
            catch (SessionNotFoundException)
            {
                // This catch comes before the general one, so the not-found case is logged and
                // rethrown as it is, rather than wrapped in an ApplicationException that
                // GetSession would not recognise.
                _log.ErrorFormat("Session with ID [{0}] not found.", criteria.SessionId);
                throw;
            }
            catch (Exception ex)
            {
                // Other failures keep the short message for the thrown ApplicationException, while
                // the log and event log also get the exception text and any inner exception.
                var msg = String.Format("Error gettting session with ID [{0}] from Gateway.", criteria.SessionId);
                var logMsg = msg + " Exception: " + ex.Message;
                if (ex.InnerException != null)
                    logMsg += " Inner Exception: " + ex.InnerException;
                _log.Error(logMsg);
                EventLogger.Instance.LogWarning(logMsg, SIDES.GatewaySessionOperationError);
                throw new ApplicationException(msg, ex);
            }
        }

        #region TerminateSessionCommand

        /// <summary>
        /// Command object that TerminateSession runs through the data portal; the session ID goes
        /// in through the constructor and the outcome comes back in Terminated.
        /// </summary>
        [Serializable]
        private class TerminateSessionCommand : CommandBase
        {
            bool _terminated = false;
            readonly Guid _sessionId = Guid.Empty;

            public TerminateSessionCommand(Guid sessionId)
            {
                _sessionId = sessionId;
            }

            public bool Terminated
            {
                get { return _terminated; }
            }

            protected override void DataPortal_Execute()
            {
                _log.InfoFormat("Executing Terminate Session command for a session with ID [{0}]", _sessionId);
                LicenseHelper.ThrowOnLicenseNotFound();

                try
                {
                    // The administrator check is inside the try, so a non-administrator's
                    // SecurityException is logged and reaches the caller wrapped in an
                    // ApplicationException.
                    if (!SecurityHelpers.IsCurrentWindowsUserAdministrator())
                    {
                        throw new SecurityException("Insufficient rights for terminating a session.");
                    }

                    var ec = new ExecutiveClientProxy();
                    // False from the executive means no such session; that case is logged as a
                    // warning but not thrown, so the caller simply gets false.
                    _terminated = ec.TerminateSession(_sessionId);

                    if (_terminated)
                    {
                        var msg = String.Format("The session with ID [{0}] has been terminated.", _sessionId);
                        _log.Info(msg);
                        EventLogger.Instance.LogInfo(msg, SIDES.GatewaySessionOperationError);
                    }
                    else
                    {
                        var msg = String.Format("Terminating session with ID [{0}] failed - session does not exist.", _sessionId);
                        _log.ErrorFormat(msg);
                        EventLogger.Instance.LogWarning(msg, SIDES.GatewaySessionOperationError);
                    }
                }
                catch (Exception ex)
                {
                    var msg = String.Format("The session with ID: {0} could not be terminated.", _sessionId);
                    var logMsg = msg + " Exception: " + ex.Message;
                    if (ex.InnerException != null)
                        logMsg += " Inner Exception: " + ex.InnerException;

                    _log.Error(logMsg);
                    EventLogger.Instance.LogWarning(logMsg, SIDES.GatewaySessionOperationError);
                    throw new ApplicationException(msg, ex);
                }
            }
        }

        public static bool TerminateSession(Guid sessionId)
        {
            // Terminated is read from the command returned by Execute, which is the object that
            // ran DataPortal_Execute and holds the result.
            var cmd = DataPortal.Execute(new TerminateSessionCommand(sessionId));
            return cmd.Terminated;
        }
        #endregion
    }
}
