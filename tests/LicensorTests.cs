/*
 * Checks the licence details that the licensor's MainForm shows, and the version display string.
 * TestLicense is a stub that offers only one feature, the licence amount, next to fixed expiry
 * values. Details builds a form from a set of licences and returns the text of its licenseDetails
 * control. The assertions cover merging by activation key and the total that appears once more
 * than one key is present.
 */
using System;
using ValteMex.DMG.Licensor;
using ValteMex.Licensing.Framework;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    public class LicensorTests
    {
        /// <summary>
        /// GetFeature answers only for "ValteMex.LicenseAmount", with Amount; any other feature
        /// name returns null.
        /// </summary>
        private sealed class TestLicense : IProductLicense
        {
            public ulong Amount;
            public string DisplayName { get; set; }
            public string ActivationKey { get; set; }
            public string CustomerId { get { return ""; } }
            public LicenseType LicenseType { get; set; }
            public DateTime Expiration { get { return DateTime.MaxValue; } }
            public int ExpirationDaysLeft { get { return 12; } }
            public DateTime MaintenanceExpiration { get { return DateTime.MaxValue; } }
            public LicenseFeature GetFeature(string name) { return name == "ValteMex.LicenseAmount" ? new LicenseFeature(Amount) : null; }
        }

        /// <summary>
        /// Builds the form from the licences, reads the text of the control named licenseDetails,
        /// and disposes the form again.
        /// </summary>
        private static string Details(params IProductLicense[] licenses)
        {
            using (var form = new MainForm(licenses))
            {
                return form.Controls["licenseDetails"].Text;
            }
        }

        [Fact]
        public void LicencesSharingAKeyAreMergedAndTheTotalShownForSeveralKeys()
        {
            // Both licences share key K1, so they appear as one line with 50 + 30 = 80 seats; with
            // a single key no total is shown, and neither licence is a trial, so no "Days Left"
            // either.
            string one = Details(
                new TestLicense { DisplayName = "Seats 50 pack", ActivationKey = "K1", LicenseType = LicenseType.Commercial, Amount = 50 },
                new TestLicense { DisplayName = "Seats 30 pack", ActivationKey = "K1", LicenseType = LicenseType.Commercial, Amount = 30 });
            Assert.Contains("Seats 80", one);
            Assert.DoesNotContain("Total License Amount", one);
            Assert.DoesNotContain("Days Left", one);

            // Two keys bring in a total line, 50 + 5 = 55, and the trial licence on K2 brings in a
            // "Days Left:" line.
            string two = Details(
                new TestLicense { DisplayName = "Seats 50 pack", ActivationKey = "K1", LicenseType = LicenseType.Commercial, Amount = 50 },
                new TestLicense { DisplayName = "Trial 5", ActivationKey = "K2", LicenseType = LicenseType.Trial, Amount = 5 });
            Assert.Contains("Days Left:", two);
            Assert.Contains("Total License Amount:\t55", two);
        }

        [Fact]
        public void VersionIsShownAsMajorMinorAndBuild()
        {
            Assert.Equal("10.0 b892", LicenseInfo.VersionDisplayString);
        }
    }
}
