using System;
using System.Reflection;
using System.Globalization;

namespace TelneLor.MobileGateway.Executive
{
    /// <summary>
    /// Fixed product identity values that LicensingManager.LoadLicense passes, in this order, to
    /// the licensing framework's GetLicenses call.
    /// </summary>
    class BuildInfo
    {
        public static readonly string ProductName = "DMG";
        public static readonly string ProductVersionSpecification = "";
        public static readonly int LicenseVersion = 1;
        public static readonly DateTime BuildTime = DateTime.Parse("1976-07-30T00:00:00", null, DateTimeStyles.RoundtripKind);
        /// <summary>
        /// Read from the metadata of the assembly containing this class, so it follows the
        /// assembly's own version stamp.
        /// </summary>
        public static readonly Version Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
   }
}
