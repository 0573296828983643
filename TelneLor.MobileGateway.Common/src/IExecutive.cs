using System;
using System.Collections.Generic;

namespace TelneLor.MobileGateway.Common
{
    /// <summary>
    /// The services the executive offers to the protocol library and the business objects.
    /// </summary>
    public interface IExecutive
    {
        bool AuthenticateUser(String loginName, String password, ref String returnMessage);
        bool ChangeUserPassword(String username, String password, String currentpassword, ref String returnmessage);
        void AddSession(SessionInfo si);
        SessionInfo GetSessionInfo(Guid sessionId);
        SessionInfo GetSessionInfoCloned(Guid sessionId);
        ICollection<SessionInfo> GetSessionInfoList();
        bool CloseSession(Guid sessionid);
        void SessionKeepAlive(Guid sessionId);
        LicenseInformation GetLicenseInformation();
        LicenseStatus GetLicenseStatus();
        SummaryInfo GetSummaryInfo();
        Version GatewayVersion { get; }
    }

    /// <summary>
    /// The console names the two "at or over the licensed count" states Maximum and
    /// ErrorEnabledMoreThanMaxLicensed.
    /// </summary>
    public enum LicenseStatus
    {
        Ok,
        InvalidOrNoLicense,
        MaxUsersBetweenNinetyAndHundred,
        MaxUsersReached,
        Maximum = MaxUsersBetweenNinetyAndHundred,
        ErrorEnabledMoreThanMaxLicensed = MaxUsersReached
    }
}
