/*
 * Catches unhandled exceptions from the Windows Forms UI thread and from other threads, logs them,
 * tells the user and then kills the process. Both event handlers route through
 * ShowThreadExceptionDialog, which other code can also call with Continue for exceptions it has
 * caught. It unwraps the innermost exception and tests it in a fixed order: socket error, missing
 * license, then user-count license limits. Each matching test shows its own message box, and the
 * first match skips the generic ExceptionDialog.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using TelneLor.MobileGateway.AdminConsole.Properties;
using TelneLor.MobileGateway.BusinessObjects;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.AdminConsole
{
    internal static class ExceptionHandler
    {
        /// <summary>
        /// One logger shared by every handler in this class, so all failures go to the same log.
        /// </summary>
        private static readonly Log _log = new Log();

        private const string MessageBoxTitle = "TelneLor Mobile Gateway Administration Console";

        /// <summary>
        /// The exception handling post-actions: kill current process or continue operation
        /// </summary>
        public enum PostExceptionAction
        {
            /// <summary>
            /// Kill current process
            /// </summary>
            Terminate,
            
            /// <summary>
            /// Allow to continue
            /// </summary>
            Continue
        }

        /// <summary>
        /// Call this before any form is created, because SetUnhandledExceptionMode throws once
        /// Windows Forms controls exist.
        /// </summary>
        public static void Initialize()
        {
            System.Windows.Forms.Application.ThreadException += MainThreadException;
            // CatchException sends UI-thread exceptions to ThreadException instead of letting them
            // escape to the AppDomain handler.
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // Covers exceptions thrown on threads other than the UI message loop.
            AppDomain.CurrentDomain.UnhandledException += NonMainThreadException;
        }

        private static void MainThreadException(object sender, ThreadExceptionEventArgs e)
        {
            try
            {
                var exception = e.Exception;
                _log.Error("Unhandled exception in the main thread.", exception);
                ShowThreadExceptionDialog(exception, PostExceptionAction.Terminate);
            }
            catch (Exception ex)
            {
                _log.Error("Handling unhandled exception failed.", ex);
            }
            finally
            {
                // Runs even if logging or showing the dialog throws, so the application never
                // continues after an unhandled UI-thread exception.
                Process.GetCurrentProcess().Kill();
            }
        }
        private static void NonMainThreadException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // ExceptionObject is typed as object; a non-Exception value would make this cast
                // throw, which the catch below logs before the process is still killed.
                var exception = (Exception)e.ExceptionObject;
                _log.Error("Unhandled exception.", exception);
                ShowThreadExceptionDialog(exception, PostExceptionAction.Terminate);
            }
            catch (Exception ex)
            {
                _log.Error("Handling unhandled exception failed.", ex);
            }
            finally
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        public static void ShowThreadExceptionDialog(Exception exception, PostExceptionAction postExceptionAction)
        {
            // The innermost exception is used for the type checks, so a SocketException wrapped
            // inside other exceptions still matches, while ExceptionDialog below receives the
            // original wrapper.
            var baseException = exception.GetBaseException();
            if (CheckConnectionException(baseException, postExceptionAction)) { return; }
            // No early return is needed because a match here always ends the process.
            CheckLicenseNotFoundException(baseException);
            if (CheckLicenseViolatedException(baseException, postExceptionAction)) { return; }

            // Reached only when no specific check matched; with Continue, the caller resumes once
            // the dialog is closed.
            using (var result = new ExceptionDialog(exception, postExceptionAction == PostExceptionAction.Terminate))
            {
                result.ShowDialog();
            }
        }

        private static bool CheckConnectionException(Exception exception, PostExceptionAction postExceptionAction)
        {
            if (exception is SocketException)
            {
                // For example, a socket message "Connection refused" becomes "Connection error
                // occurred: Connection refused", followed by a new line and the service hint.
                var message = $"Connection error occurred: {exception.Message}{Environment.NewLine}Make sure that the TelneLor Mobile Gateway service is running.";
                _log.Error(message);
                System.Windows.Forms.MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (postExceptionAction == PostExceptionAction.Terminate)
                {
                    Process.GetCurrentProcess().Kill();
                }
                // Returning true with Continue tells ShowThreadExceptionDialog to skip the generic
                // dialog.
                return true;
            }
            return false;
        }

        private static void CheckLicenseNotFoundException(Exception exception)
        {
            // This kills the process even when the caller asked to continue.
            if (exception is LicenseHelper.LicenseNotFoundException)
            {
                var message = Resources.Error_Gateway_Is_Not_Licensed;
                _log.Error(message);
                System.Windows.Forms.MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Process.GetCurrentProcess().Kill();
            }
        }

        private static bool CheckLicenseViolatedException(Exception exception, PostExceptionAction postExceptionAction)
        {
            // Message stays empty only while showMessage is false, so an empty text is never
            // shown.
            var message = string.Empty;
            var showMessage = false;
            if (exception is LicensedUser.UsersCountExceededLicenseException)
            {
                message = "You have exceeded the available number of licensed users. Reduce the number of enabled users or upgrade your license.";
                showMessage = true;
            }
            // Not an else-if: an exception matching both types would show this second message.
            if (exception is LicensedUser.UsersCountFullLicenseException)
            {
                message = "The number of enabled users is maximal that your licence allows. You cannot add or enable more users. Please upgrade your license.";
                showMessage = true;
            }
            if (showMessage)
            {
                _log.Error(message);
                System.Windows.Forms.MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (postExceptionAction == PostExceptionAction.Terminate)
                {
                    Process.GetCurrentProcess().Kill();
                }
                return true;
            }
            return false;
        }
    }
}
