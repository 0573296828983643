/*
 * Checks a new password against its confirmation and then against the business-object password
 * rule. On the first failure it shows an error box with the given title and returns false, so the
 * form stays open.
 */
using System;
using Csla;
using Csla.Validation;
using System.Windows.Forms;
using TelneLor.MobileGateway.AdminConsole.Properties;

namespace TelneLor.MobileGateway.AdminConsole
{
    class PasswordsValidation
    {
        internal static bool ValidatePasswords(string newPassword, string confirmPassword, string messageBoxTitle)
        {
            // Verify that passwords match.
            if (String.Equals(newPassword, confirmPassword, StringComparison.Ordinal))
            {
                // Check password rule
                RuleArgs args = new RuleArgs("Password");
                // When the rule fails, RuleArgs receives the failure text, which is shown next.
                bool isValid = TelneLor.MobileGateway.BusinessObjects.LicensedUser.CheckPasswordRule(newPassword, args);
                if (!isValid)
                {
                    MessageBox.Show(args.Description, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

                    // Back to user form
                    return false;
                }
            }
            else
            {
                // The ordinal comparison above means a difference in letter case alone lands here.
                MessageBox.Show("The password was not correctly confirmed. Please ensure that the password and confirmation match exactly.", messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

                // Back to user form
                return false;
            }
            // True only when both strings match exactly and the rule passed.
            return true;
        }
    }
}
