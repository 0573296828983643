/*
 * Keeps the gateway's license summary in a process-wide singleton. LoadLicense asks the licensing
 * framework for every license that matches the BuildInfo identity, merges them into one
 * LicenseInformation, and stores it under _syncRoot. GetLicenseInformation reads the stored value
 * under the same lock and returns the result of Clone rather than the stored field. Start performs
 * one load and then runs LicenseMonitor.Monitor on a dedicated thread. A failed load leaves the
 * stored value null, and Executive.GetLicenseStatus reports that as InvalidOrNoLicense.
 */
using System;
using System.Threading;

using TelneLor.MobileGateway.Common;
using ValteMex.Logging;
using ValteMex.Licensing.Framework;
using ValteMex.Licensing.Framework.Interfaces;


namespace TelneLor.MobileGateway.Executive
{
    internal sealed class LicensingManager
    {
        private static readonly Log _log = new Log();
        /// <summary>
        /// Static lock shared by LoadLicense, which writes _licenseInformation, and
        /// GetLicenseInformation, which reads it.
        /// </summary>
        static object _syncRoot = new Object();
        private LicenseInformation _licenseInformation;

        private LicenseMonitor _licenseMonitor;
        private Thread _licenseMonitorThread;
        /// <summary>
        /// Created by the static initializer, so Instance never returns null.
        /// </summary>
        private static LicensingManager _instance = new LicensingManager();

        public static LicensingManager Instance
        {
            get { return _instance; }
        }

        public LicenseInformation GetLicenseInformation()
        {
            lock (_syncRoot)
            {
                if (_licenseInformation != null)
                    return _licenseInformation.Clone();
                return null;
            }
        }

        /// <summary>
        /// LoadLicense catches its own errors, so the monitor thread starts even when no license
        /// could be loaded. Only failures while creating or starting the thread are logged and
        /// rethrown.
        /// </summary>
        public void Start()
        {
            LoadLicense();

            try
            {
                _log.Debug("Starting license monitoring.");
                _licenseMonitor = new LicenseMonitor();
                ThreadStart threadStart = new ThreadStart(_licenseMonitor.Monitor);
                _licenseMonitorThread = new Thread(threadStart);
                _licenseMonitorThread.Name = "LicenseMonitor";
                _licenseMonitorThread.Start();
            }
            catch (Exception exc)
            {
                _log.Error("License Manager failed to start. " + exc.Message);
                throw;
            }
        }

        public void LoadLicense()
        {
            // The whole query and merge runs inside the lock, so a reader sees either the previous
            // value or the complete new one, never a half-built result.
            lock (_syncRoot)
            {
                try
                {
                    _log.Debug("Loading license.");
                    ILicenseManagerGen3 licman = LicenseManager.GetInstance();

                    if (licman == null)
                        throw new ApplicationException("The licensing system failed to get licensing framework.");

                    IProductLicense[] licenses = licman.GetLicenses(BuildInfo.ProductName, BuildInfo.Version, BuildInfo.ProductVersionSpecification, BuildInfo.LicenseVersion, BuildInfo.BuildTime, false, false);

                    string activationKey = string.Empty;
                    LicenseInformation.LicenseType licenseType = LicenseInformation.LicenseType.Unknown;
                    bool licFeatureContained = false;
                    int maxEnabledUsers = 0;
                    int expirationDaysLeft = 0;
                    DateTime expiration = DateTime.MinValue; //greatest date
                    DateTime maintenanceExpiration = DateTime.MinValue;    //greatest date

                    // Licenses are merged as follows. User limits are summed, so licenses of 5 and
                    // 10 users give 15. Expiration and days-left take the largest value seen. The
                    // license type comes from the last license that has the feature. Because
                    // days-left starts at 0, a negative value is never kept.
                    foreach (IProductLicense prodlic in licenses)
                    {
                        string licKeyBlock = string.Empty;
                        // At most the first 9 characters of the key are logged. A key of 9
                        // characters or fewer is logged as empty.
                        if (false == string.IsNullOrEmpty(prodlic.ActivationKey) && prodlic.ActivationKey.Length > 9)
                            licKeyBlock = prodlic.ActivationKey.Substring(0, 9);

                        _log.DebugFormat("ProductLicense DisplayName [{0}], LicenseType [{1}], First characters of ActivationKey [{2}], Expiration [{3}], ExpirationDaysLeft [{4}], MaintenanceExpiration [{5}]",
                            prodlic.DisplayName, prodlic.LicenseType, licKeyBlock, prodlic.Expiration, prodlic.ExpirationDaysLeft, prodlic.MaintenanceExpiration);

                        // A license without this feature adds nothing to the totals. It is only
                        // logged as an error.
                        ILicenseFeature licfeature = prodlic.GetFeature("ValteMex.LicenseAmount");
                        if (licfeature != null)
                        {
                            licFeatureContained = true;
                            ulong uMax = licfeature.MaxValue;
                            _log.DebugFormat("License Feature MaxValue {0}", uMax);
                            maxEnabledUsers = maxEnabledUsers + (int)uMax;

                            // The type is matched by enum name. If the framework's type name has
                            // no matching LicenseInformation.LicenseType member, Enum.Parse throws
                            // and the catch below clears the license.
                            licenseType = (LicenseInformation.LicenseType)Enum.Parse(typeof(LicenseInformation.LicenseType), prodlic.LicenseType.ToString());

                            //Set the expiration
                            if (prodlic.Expiration > expiration)
                                expiration = prodlic.Expiration;

                            //Set the days left
                            if (prodlic.ExpirationDaysLeft > expirationDaysLeft)
                                expirationDaysLeft = prodlic.ExpirationDaysLeft;

                            //Set the Maintenance date
                            if (prodlic.MaintenanceExpiration > maintenanceExpiration)
                            {
                                // The stored activation key belongs to the license with the latest
                                // maintenance expiration, not the latest expiration. On a tie, the
                                // earlier license keeps it because the comparison is strict.
                                activationKey = prodlic.ActivationKey;
                                maintenanceExpiration = prodlic.MaintenanceExpiration;
                            }
                        }
                        else
                        {
                            _log.Error("The licensing system failed to retrieve license feature information. Skipping license info.");
                        }

                    }

                    // These checks run after the loop, so an empty array or an array with no
                    // featured license throws here. The catch then logs the error and clears the
                    // license.
                    if (licenses.Length == 0)
                        throw new ApplicationException("The licensing system failed to retrieve license information.");

                    if (!licFeatureContained)
                        throw new ApplicationException("The licensing system failed to retrieve license feature information.");

                    LicenseInformation licInfo = new LicenseInformation(activationKey, licenseType, maxEnabledUsers, expiration, expirationDaysLeft, maintenanceExpiration);

                    // Replaced only after every check has passed.
                    _licenseInformation = licInfo;

                    _log.InfoFormat("License loaded: Type [{0}], MaxEnabledUsers [{1}], Expiration [{2}], MaintenanceExpiration [{3}]", licInfo.Type, licInfo.MaxEnabledUsers, licInfo.Expiration, licInfo.MaintenanceExpiration);
                }
                catch (Exception exc)
                {
                    // Any failure discards the previously loaded license, so a failed reload
                    // leaves the gateway with no license instead of the old one. The exception is
                    // not rethrown.
                    _licenseInformation = null;
                    _log.Error("Getting license failed.", exc);
                }
            }
        }
    }
}
