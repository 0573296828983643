/*
 * Checks the log adjuster against the files that ship with the product. The service's App.config
 * is copied into a temporary folder under its installed .exe.config name, and that folder becomes
 * the current directory. The shipped definitions are then loaded, and the service entry must read
 * INFO and write DEBUG into log4net's root level. The other sections of the file must survive the
 * change. The finally block restores the directory and removes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using TelneLor.MobileGateway.LogAdjuster;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    public class LogAdjusterTests
    {
        /// <summary>
        /// Goes two levels up from the test output folder to the root where the project folders lie
        /// side by side.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));

        [Fact]
        public void ShippedDefinitionsAdjustTheServiceLevel()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string oldDirectory = Environment.CurrentDirectory;
            try
            {
                // The log adjuster runs from the install folder, where the .exe.config files lie.
                string config = Path.Combine(folder, "TelneLor.MobileGateway.Service.exe.config");
                File.Copy(Path.Combine(Root, "TelneLor.MobileGateway.Service", "App.config"), config);
                // ConfigFilePath values are bare file names, so Exists, LoadCurrentValue and Apply
                // resolve them against the current directory.
                Environment.CurrentDirectory = folder;

                LogConfig[] definitions = LogConfig.LoadDefinitions(Path.Combine(Root, "TelneLor.MobileGateway.LogAdjuster", "TelneLorMobileGatewayLogConfigurations.xml"));
                // Every definition in the file names the same product.
                Assert.Equal(new[] { "TelneLor Mobile Gateway" }, definitions.Select(d => d.Product).Distinct().ToArray());
                LogConfig service = definitions.Single(d => d.ConfigFilePath == "TelneLor.MobileGateway.Service.exe.config");
                LogConfig console = definitions.Single(d => d.ConfigFilePath == "TelneLor.MobileGateway.AdminConsole.exe.config");
                // Only the service's config was copied, so the console's definition finds no file.
                Assert.False(console.Exists());
                Assert.True(service.Exists());

                service.LoadCurrentValue();
                Assert.Equal(LogLevel.INFO, service.LogLevel);
                service.LogLevel = LogLevel.DEBUG;
                // Apply writes the new level back to the copied file, which is then reloaded and
                // checked.
                service.Apply();

                var doc = new XmlDocument();
                doc.Load(config);
                Assert.Equal("DEBUG", ((XmlElement)doc.SelectSingleNode("/configuration/log4net/root/level")).GetAttribute("value"));
                // The appSettings entry is still there, so Apply changed the level without
                // dropping the rest of the configuration.
                Assert.NotNull(doc.SelectSingleNode("/configuration/appSettings/add[@key='AdminRemotingPort']"));
            }
            finally
            {
                // The current directory is moved away first, so the folder is not in use by the
                // process when it is deleted.
                Environment.CurrentDirectory = oldDirectory;
                Directory.Delete(folder, true);
            }
        }
    }
}
