/*
 * Adds two installers: one that runs the service process as LocalSystem, and one that registers
 * the service with an automatic start, using the name and description taken from GatewayService.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace TelneLor.MobileGateway.Service
{
    /// <summary>
    /// Registers the gateway with the service control manager; found by AssemblyInstaller.
    /// </summary>
    [RunInstaller(true)]
    public class GatewayServiceInstaller : Installer
    {
        public GatewayServiceInstaller()
        {
            // With LocalSystem, no account name or password is asked for at install time.
            Installers.Add(new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem });
            Installers.Add(new ServiceInstaller
            {
                ServiceName = GatewayService.InstalledServiceName,
                DisplayName = GatewayService.InstalledServiceName,
                Description = GatewayService.InstalledServiceDescription,
                StartType = ServiceStartMode.Automatic
            });
        }
    }
}
