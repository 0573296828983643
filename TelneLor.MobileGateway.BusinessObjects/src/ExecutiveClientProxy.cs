/*
 * Wraps an executive object created by assembly and type name in the current application domain,
 * and forwards each call to it unchanged, except that TerminateSession maps to CloseSession.
 */
using System;
using System.Collections.Generic;

using TelneLor.MobileGateway.Common;

namespace TelneLor.MobileGateway.BusinessObjects
{
    internal class ExecutiveClientProxy
    {
        private readonly IExecutive _executive;

        public ExecutiveClientProxy()
        {
            // Depends on ExecutiveClient.Initialize having already stored the assembly name. Each
            // new proxy creates its own executive object, and the cast throws if that type does
            // not implement IExecutive.
            var handle = AppDomain.CurrentDomain.CreateInstance(ExecutiveClient.Instance.InterfaceAssemblyName,
                                                                ExecutiveClient.InterfaceClassName);
            _executive = (IExecutive)handle.Unwrap();
        }

        public ICollection<SessionInfo> GetSessionInfoList()
        {
            return _executive.GetSessionInfoList();
        }

        public SessionInfo GetSessionInfo(Guid sessionid)
        {
            return _executive.GetSessionInfo(sessionid);
        }

        public SessionInfo GetSessionInfoCloned(Guid sessionid)
        {
            return _executive.GetSessionInfoCloned(sessionid);
        }

        public bool TerminateSession(Guid sessionid)
        {
            return _executive.CloseSession(sessionid);
        }

        public LicenseInformation GetLicenseInformation()
        {
            return _executive.GetLicenseInformation();
        }

        public LicenseStatus GetLicenseStatus()
        {
            var licStatus = _executive.GetLicenseStatus();
            return licStatus;
        }

        public SummaryInfo GetSummaryInfo()
        {
            return _executive.GetSummaryInfo();
        }
    }
}
