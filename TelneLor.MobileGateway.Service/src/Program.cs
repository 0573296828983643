/*
 * Sets up logging and the event logger, then acts on the first command-line argument, matched
 * case-insensitively. It returns 0 on success and 1 for an unknown argument or any exception,
 * printing the exception's message and its inner message.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.Service
{
    static class Program
    {
        /// <summary>
        /// No argument: run as a service (what mono-service hosts). -install, -uninstall, -start,
        /// -stop: manage the installed service. -console: run until Ctrl+C.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Logging is set up before the dispatch, so every mode, the service run included, can
            // log.
            Log.Configure(null);
            EventLogger.Instance.Initialize(new EventLogWriter(GatewayService.EventSourceName, GatewayService.EventLogName));
            try
            {
                // ToLowerInvariant lets "-INSTALL" match; only the first argument is read here.
                switch (args.Length == 0 ? string.Empty : args[0].ToLowerInvariant())
                {
                    case "":
                        // Blocks until the service control manager stops the service.
                        ServiceBase.Run(new GatewayService());
                        break;
                    case "-install":
                        GatewayService.InstallService();
                        GatewayService.InstallExtraItems();
                        break;
                    case "-uninstall":
                        // The service is stopped before it is unregistered.
                        GatewayService.StopService();
                        GatewayService.UnInstallService();
                        GatewayService.UninstallExtraItems();
                        break;
                    case "-start":
                        GatewayService.StartService();
                        break;
                    case "-stop":
                        GatewayService.StopService();
                        break;
                    case "-console":
                        var service = new GatewayService();
                        Console.CancelKeyPress += (sender, e) =>
                        {
                            // Cancelling the event keeps Ctrl+C from killing the process, so Stop
                            // can run.
                            e.Cancel = true;
                            service.Stop();
                        };
                        service.StartFromCommandline(args);
                        Console.WriteLine("{0} is running. Press Ctrl+C to stop it.", GatewayService.InstalledServiceName);
                        // With no form, this runs a message loop that holds Main here until
                        // Application.Exit is called.
                        Application.Run();
                        break;
                    default:
                        Console.WriteLine("Usage: TelneLor.MobileGateway.Service.exe [-install | -uninstall | -start | -stop | -console]");
                        return 1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                if (ex.InnerException != null)
                    Console.WriteLine(ex.InnerException.Message);
                // Any failure, in setup or in any mode, ends with exit code 1.
                return 1;
            }
        }
    }
}
