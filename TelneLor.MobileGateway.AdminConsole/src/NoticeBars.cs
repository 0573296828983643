/*
 * Provides notice bars for the main window. NoticeBar owns a bold white label and shows or hides
 * itself depending on whether it has text. The two subclasses build that text from a
 * LicenseInformation each time RefreshBanner is called. EvaluationNoticeBar shows the days left
 * and the enabled users for the time-limited licence types. MaintenanceNoticeBar warns when
 * maintenance has expired or ends within 30 days, with advice that depends on administrator mode.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelneLor.MobileGateway.BusinessObjects;
using TelneLor.MobileGateway.Common;

namespace TelneLor.MobileGateway.AdminConsole
{
    /// <summary>
    /// A one-line notice across the top of the main window.
    /// </summary>
    public abstract class NoticeBar : UserControl
    {
        /// <summary>
        /// The label fills the bar, so the bar's size sets the text area.
        /// </summary>
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, ForeColor = Color.White, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };

        protected NoticeBar()
        {
            Controls.Add(_label);
        }

        /// <summary>
        /// Shows the text, or hides the bar when there is none.
        /// </summary>
        protected void ShowNotice(string text)
        {
            _label.Text = text ?? string.Empty;
            // Null and empty text both hide the bar.
            Visible = !string.IsNullOrEmpty(text);
        }
    }

    /// <summary>
    /// Shown while the gateway runs on an evaluation or time-limited licence.
    /// </summary>
    public class EvaluationNoticeBar : NoticeBar
    {
        public void RefreshBanner(LicenseInformation licenseInformation)
        {
            // Without licence information, the notice is hidden.
            if (licenseInformation == null)
            {
                ShowNotice(null);
                return;
            }
            switch (licenseInformation.Type)
            {
                case LicenseInformation.LicenseType.Evaluation:
                case LicenseInformation.LicenseType.ProductTrial:
                case LicenseInformation.LicenseType.Trial:
                case LicenseInformation.LicenseType.Time:
                    // Counts every enabled user, built-in ones included, and queries the data
                    // layer on each refresh.
                    int enabledUsers = LicensedUser.GetUsersCount(LicensedUser.CountRestriction.CountEnabled);
                    ShowNotice(string.Format(CultureInfo.CurrentCulture,
                        "{0} license: {1} days left (expires {2:d}). {3} of {4} licensed users enabled.",
                        licenseInformation.Type, licenseInformation.ExpirationDaysLeft, licenseInformation.Expiration.ToLocalTime(),
                        enabledUsers, licenseInformation.MaxEnabledUsers));
                    break;
                // Any other licence type hides the bar.
                default:
                    ShowNotice(null);
                    break;
            }
        }
    }

    /// <summary>
    /// Shown when the licence's maintenance has expired or expires within a month.
    /// </summary>
    public class MaintenanceNoticeBar : NoticeBar
    {
        /// <summary>
        /// The warning starts at 30 days left, inclusive.
        /// </summary>
        private const int WarningDays = 30;

        public void RefreshBanner(LicenseInformation licenseInformation, bool administratorMode)
        {
            // DateTime.MinValue marks a licence without a maintenance date, and such a licence
            // shows nothing.
            if (licenseInformation == null || licenseInformation.MaintenanceExpiration == DateTime.MinValue)
            {
                ShowNotice(null);
                return;
            }
            // Fractional days from now, in UTC. For example, 10.5 shows the warning, -0.2 shows
            // the expired text, and 45 hides the bar.
            double daysLeft = (licenseInformation.MaintenanceExpiration - DateTime.UtcNow).TotalDays;
            // Only administrators are asked to renew; everyone else is pointed to their
            // administrator.
            string action = administratorMode ? "Please renew your maintenance." : "Please contact your administrator.";
            if (daysLeft < 0)
                ShowNotice(string.Format(CultureInfo.CurrentCulture, "Maintenance expired on {0:d}. {1}", licenseInformation.MaintenanceExpiration.ToLocalTime(), action));
            else if (daysLeft <= WarningDays)
                ShowNotice(string.Format(CultureInfo.CurrentCulture, "Maintenance expires on {0:d}. {1}", licenseInformation.MaintenanceExpiration.ToLocalTime(), action));
            else
                ShowNotice(null);
        }
    }
}
