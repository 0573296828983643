/*
 * Holds the licence details that are set once in the constructor and read through private-setter
 * properties. The class is serializable, so a copy can be sent to the console. Clone hands out a
 * separate copy to callers.
 */
using System;

namespace TelneLor.MobileGateway.Common
{
    /// <summary>
    /// The gateway's licence as the licensing manager merged it; crosses to the console.
    /// </summary>
    [Serializable]
    public sealed class LicenseInformation
    {
        /// <summary>
        /// Unknown is the first member and so the enum's default value.
        /// </summary>
        public enum LicenseType { Unknown, Evaluation, ProductTrial, Trial, Time, Commercial }

        public LicenseInformation(string activationKey, LicenseType type, int maxEnabledUsers, DateTime expiration,
            int expirationDaysLeft, DateTime maintenanceExpiration)
        {
            ActivationKey = activationKey;
            Type = type;
            MaxEnabledUsers = maxEnabledUsers;
            Expiration = expiration;
            ExpirationDaysLeft = expirationDaysLeft;
            MaintenanceExpiration = maintenanceExpiration;
        }

        public string ActivationKey { get; private set; }
        public LicenseType Type { get; private set; }
        public int MaxEnabledUsers { get; private set; }
        public DateTime Expiration { get; private set; }
        public int ExpirationDaysLeft { get; private set; }
        public DateTime MaintenanceExpiration { get; private set; }

        /// <summary>
        /// Every field is a value type or an immutable string, so this shallow copy shares no state
        /// that can change.
        /// </summary>
        public LicenseInformation Clone()
        {
            return (LicenseInformation)MemberwiseClone();
        }
    }
}
