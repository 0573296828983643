/*
 * Sets up Windows Forms, logging and exception handling, logs the running assembly's version,
 * loads remoting settings from the executable's config file and then runs the main form until it
 * closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.Remoting;
using TelneLor.MobileGateway.AdminConsole;
using System.Reflection;
using Csla;
using Infragistics.Win.UltraWinToolbars;
using ValteMex.Logging;
namespace TelneLor.MobileGateway.AdminConsole
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);

            Log.Configure(string.Empty);

            ExceptionHandler.Initialize();

            Log log = new Log();
            System.Version version = Assembly.GetExecutingAssembly().GetName().Version;
            log.InfoFormat("Administration console started. Version: [{0}]", version);

            // The path is built from the application's base directory, not the working directory.
            string pathOfConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelneLor.MobileGateway.AdminConsole.exe.config");
            // Passing true turns on remoting security. This runs before MainForm is created so the
            // form's remote calls use these settings.
            RemotingConfiguration.Configure(pathOfConfigFile, true);

            Application.Run(new MainForm());
        }
    }
}
