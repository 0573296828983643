/*
 * Authenticates mobile-client users against both their credentials and the current license, and
 * serves session, license and summary queries. Executive derives from MarshalByRefObject so it can
 * be called through .NET remoting, and ExecutiveSubSystems hands a new instance to
 * GatewayLibrary.Initialize as its IExecutive. Session calls go straight to the SessionManager
 * singleton, and license data comes from the LicensingManager singleton. The instance itself holds
 * no state apart from the shared static log. AuthenticateUser first checks credentials through
 * LicensedUser, then calls GetLicenseStatus to decide whether a valid login is allowed in.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using TelneLor.MobileGateway.BusinessObjects;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;


namespace TelneLor.MobileGateway.Executive
{
    /// <summary>
    /// ExecutiveCaller
    /// </summary>
    public class Executive : System.MarshalByRefObject, IExecutive
    {
        private static readonly Log _log = new Log();

        public Executive()
        {
            _log.Debug("ctor called");
        }

        #region "IExecutive Members"

        /// <summary>
        /// Returns true only when the credentials succeed and the license status is Ok or
        /// MaxUsersBetweenNinetyAndHundred. On success returnMessage is left exactly as the caller
        /// passed it. Every false result sets it to a message meant for the client. Failures are
        /// also written to the local log and to the event log as warnings.
        /// </summary>
        public bool AuthenticateUser(String loginName, String password, ref String returnMessage)
        {
            try
            {
                // Attempt to authenticate
                LicensedUser.AuthenticationResult authenticationResult = LicensedUser.Authenticate(loginName, password);

                // Perform a second check to see if the user can authenticate but the license has been exceeded
                switch (authenticationResult)
                {
                    case LicensedUser.AuthenticationResult.Succeeded:
                        // Verify that the license is not exceeded
                        LicenseStatus licenseStatus = GetLicenseStatus();
                        // The license is checked only after the credentials pass, so a bad
                        // password is reported as a credential failure even when no license
                        // exists.
                        switch (licenseStatus)
                        {
                            case LicenseStatus.InvalidOrNoLicense:
                                returnMessage = "Authentication failed. Please apply a valid license to the Gateway.";
                                _log.Error(returnMessage);
                                EventLogger.Instance.LogWarning(returnMessage, EventLogger.EventId.Authentication);
                                return false;

                            case LicenseStatus.Ok:
                            case LicenseStatus.MaxUsersBetweenNinetyAndHundred:
                                String message = String.Format("The user [{0}] successfully authenticated to the Gateway.", loginName);
                                _log.Info(message);
                                EventLogger.Instance.LogInfo(message, EventLogger.EventId.Authentication);
                                return true;

                            case LicenseStatus.MaxUsersReached:
                                returnMessage = "Authentication failed. You have exceeded the available number of licensed users. All connections are blocked until you reduce the number of enabled users or upgrade your license.";
                                _log.Error(returnMessage);
                                EventLogger.Instance.LogWarning(returnMessage, EventLogger.EventId.Authentication);
                                return false;

                            default:
                                // Thrown inside the try, so the catch below turns it into a false
                                // result with a technical-issue message, not an exception for the
                                // caller.
                                throw new ArgumentOutOfRangeException("licenseStatus", "Unknown license status " + licenseStatus);
                        }

                    case LicensedUser.AuthenticationResult.AccountDisabled:
                        returnMessage = "Authentication failed. The user account is disabled.";
                        // The client gets a generic message, while the log and event log entries
                        // include the login name.
                        string accountDisabled = String.Format("Authentication from mobile client failed. The account for user [{0}] is disabled.", loginName);
                        _log.Info(accountDisabled);
                        EventLogger.Instance.LogWarning(accountDisabled, EventLogger.EventId.Authentication);
                        return false;

                    case LicensedUser.AuthenticationResult.InvalidCredentials:
                        returnMessage = "Authentication failed. Gateway credentials are invalid.";
                        string invalidCredentials = String.Format("Authentication from mobile client failed. The credentials for user [{0}] are invalid.", loginName);
                        _log.Info(invalidCredentials);
                        EventLogger.Instance.LogWarning(invalidCredentials, EventLogger.EventId.Authentication);
                        return false;

                    default:
                        throw new ArgumentOutOfRangeException("authenticationResult", "Unknown authentication result " + authenticationResult);
                }
            }
            catch (Exception exception)
            {
                // Only one level of InnerException is used. When an inner exception exists, its
                // message replaces the outer one in the text returned to the client.
                String innerMessage = exception.Message;
                if (exception.InnerException != null)
                    innerMessage = exception.InnerException.Message;

                returnMessage = "Authentication failed. Gateway is experiencing a technical issue. " + innerMessage;
                _log.Error(returnMessage);
                EventLogger.Instance.LogWarning(returnMessage, EventLogger.EventId.Authentication);
                return false;
            }
        }

        public bool ChangeUserPassword(String username, String password, String currentpassword, ref String returnmessage)
        {
            return false;
        }

        public void AddSession(SessionInfo si)
        {
            _log.Debug("AddSession called");
            SessionManager.Instance.AddSession(si);
        }

        public SessionInfo GetSessionInfo(Guid sessionId)
        {
            _log.Debug("GetSessionInfo called");
            return SessionManager.Instance.GetSessionInfo(sessionId);
        }

        public SessionInfo GetSessionInfoCloned(Guid sessionId)
        {
            _log.Debug("GetSessionInfoCloned called");
            return SessionManager.Instance.GetSessionInfoCloned(sessionId);
        }

        public ICollection<SessionInfo> GetSessionInfoList()
        {
            _log.Debug("GetSessionInfoList called");
            return SessionManager.Instance.GetClonedSessionsInfo();
        }

        public bool CloseSession(Guid sessionid)
        {
            _log.Debug("CloseSession called");
            return SessionManager.Instance.RemoveSession(sessionid);
        }

        public void SessionKeepAlive(Guid sessionId)
        {
            _log.Debug("SessionKeepAlive called for session: " + sessionId);

            SessionManager.Instance.KeepAlive(sessionId);
        }

        public LicenseInformation GetLicenseInformation()
        {
            _log.Debug("GetLicenseInformation called");
            return LicensingManager.Instance.GetLicenseInformation();
        }

        public SummaryInfo GetSummaryInfo()
        {
            _log.Debug("GetSummaryInfo called");
            // A new SummaryInfo is built on every call, and its byte counters are refreshed before
            // it is returned.
            SummaryInfo summaryInfo = new SummaryInfo();
            summaryInfo.UpdateBytesSentReceived();
            return summaryInfo;
        }

        public System.Version GatewayVersion
        {
            // Reads the same assembly version that BuildInfo.Version holds.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        #endregion

        /// <summary>
        /// Compares the number of enabled non-built-in users with the license limit. With a limit
        /// of 10, a count of 9 gives Ok, 10 gives MaxUsersBetweenNinetyAndHundred, and 11 gives
        /// MaxUsersReached. It is public but outside the IExecutive region, and AuthenticateUser
        /// calls it for each successful login.
        /// </summary>
        public LicenseStatus GetLicenseStatus()
        {
            _log.Debug("GetLicenseStatus called");

            LicenseInformation licenseInformation = GetLicenseInformation();
            // Null means no license has been loaded yet, or the most recent LoadLicense failed and
            // cleared it.
            if (licenseInformation == null)
            {
                _log.Debug("License not found.");
                return LicenseStatus.InvalidOrNoLicense;
            }

            // When this method is reached through AuthenticateUser, any exception thrown here or
            // by the user count is caught there and reported as a technical issue.
            int maxEnabledUsers = Convert.ToInt32(licenseInformation.MaxEnabledUsers);
            _log.DebugFormat("MaxEnabledUsers {0}", maxEnabledUsers);

            // Get number of users (excluding built-in users)
            int userCount = LicensedUser.GetUsersCount(LicensedUser.CountRestriction.BuiltInUsersExcluded);

            if (userCount == maxEnabledUsers)
                return LicenseStatus.MaxUsersBetweenNinetyAndHundred;

            if (userCount > maxEnabledUsers)
                return LicenseStatus.MaxUsersReached;

            return LicenseStatus.Ok;
        }
    }
}
