/*
 * Read-only business object describing the gateway host: machine name, assembly version, the
 * current console user and whether that user is an administrator, plus license information and
 * status from the executive. Callers obtain it only through GetGatewayServer, which has the CSLA
 * data portal create an instance and run DataPortal_Fetch to fill the fields. Nothing sets the
 * fields after that fetch, and each getter first calls CanReadProperty(true) to enforce read
 * authorization.
 */
using System;
using System.Net;
using System.Reflection;
using Csla;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;
using SIDES = TelneLor.MobileGateway.Common.EventLogger.EventId;

namespace TelneLor.MobileGateway.BusinessObjects
{
    [Serializable]
    public sealed class GatewayServer : BusinessBase<GatewayServer>
    {
        #region Private members

        private static readonly Log _log = new Log();
        private Version _serverVersion;
        private string _authenticatedAdministrationConsoleUser = String.Empty;
        private bool _isAuthenticatedAdminConsoleUserAdministrator;

        private string _hostname = String.Empty;

        private TelneLor.MobileGateway.Common.LicenseInformation _licenseInformation;
        private LicenseStatus _licenseStatus;

        #endregion

        public string AuthenticatedAdministrationConsoleUser
        {
            get
            {
                CanReadProperty(true);
                return _authenticatedAdministrationConsoleUser;
            }
        }

        public string ServerMachineHostname
        {
            get
            {
                CanReadProperty(true);
                return _hostname;
            }
        }

        public Version ServerVersion
        {
            get
            {
                CanReadProperty(true);
                return _serverVersion;
            }
        }

        public bool IsAuthenticatedAdministrationConsoleUserAdministrator
        {
            get
            {
                CanReadProperty(true);
                return _isAuthenticatedAdminConsoleUserAdministrator;
            }
        }

        public TelneLor.MobileGateway.Common.LicenseInformation LicenseInformation
        {
            get
            {
                CanReadProperty(true);
                return _licenseInformation;
            }
        }

        public LicenseStatus LicenseStatus
        {
            get
            {
                CanReadProperty(true);
                return _licenseStatus;
            }
        }

        /// <summary>
        /// The host name is the identity value CSLA reads through this override.
        /// </summary>
        protected override object GetIdValue()
        {
            return _hostname;
        }

        private GatewayServer()
        {
            // Defeat instantiation
        }

        public static GatewayServer GetGatewayServer()
        {
            return DataPortal.Fetch<GatewayServer>();
        }

        private void DataPortal_Fetch()
        {
            _log.InfoFormat("Fetching gateway info from the Gateway.");
            // The license check sits outside the try block, so its exception reaches the caller
            // without the logging and wrapping below.
            LicenseHelper.ThrowOnLicenseNotFound();

            try
            {
                _hostname = Dns.GetHostName();
                _serverVersion = Assembly.GetExecutingAssembly().GetName().Version;
                _authenticatedAdministrationConsoleUser = SecurityHelpers.AuthenticatedUser();
                _isAuthenticatedAdminConsoleUserAdministrator = SecurityHelpers.IsCurrentWindowsUserAdministrator();

                // Local host data is gathered first; if the executive cannot be created or
                // queried, those earlier fields are set but the fetch still fails as a whole.
                var ec = new ExecutiveClientProxy();

                var licInfo = ec.GetLicenseInformation();
                _licenseInformation = licInfo;

                var licStatus = ec.GetLicenseStatus();
                _licenseStatus = licStatus;
            }
            catch (Exception ex)
            {
                // Every failure is logged, written to the event log as a warning, and rethrown as
                // an ApplicationException that carries the original as its inner exception.
                var msg = "Error fetching gateway info from the Gateway. Exception: " + ex.Message;
                if (ex.InnerException != null)
                    msg += " Inner Exception: " + ex.InnerException;
                _log.Error(msg);
                EventLogger.Instance.LogWarning(msg, SIDES.GatewayServerOperationError);
                throw new ApplicationException("Error fetching gateway info from the Gateway.", ex);
            }
        }
    }
}
