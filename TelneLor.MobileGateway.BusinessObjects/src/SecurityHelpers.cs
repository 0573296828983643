/*
 * Reports on the Windows account this process runs under: its name and whether it is in the
 * built-in Administrators role. AuthenticatedConsoleUser exposes the role check through a single
 * shared instance.
 */
using System.Security.Principal;

namespace TelneLor.MobileGateway.BusinessObjects
{
    public static class SecurityHelpers
    {
        public static string AuthenticatedUser()
        {
            return WindowsIdentity.GetCurrent().Name;
        }

        public static bool IsCurrentWindowsUserAdministrator()
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }
    }

    /// <summary>
    /// The user running this console process.
    /// </summary>
    public sealed class AuthenticatedConsoleUser
    {
        private static readonly AuthenticatedConsoleUser _instance = new AuthenticatedConsoleUser();

        private AuthenticatedConsoleUser()
        {
        }

        public static AuthenticatedConsoleUser Instance
        {
            get { return _instance; }
        }

        public bool IsAdministrator
        {
            // Checked again on each read; nothing is cached.
            get { return SecurityHelpers.IsCurrentWindowsUserAdministrator(); }
        }
    }
}
