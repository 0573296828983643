/*
 * Entry point of a license status tool: it reads command-line switches, loads or activates the
 * product's licenses, then either starts a configuration wizard process or shows MainForm. With
 * /silent, each /name=value argument is collected into a dictionary, and RunLicensingWindow turns
 * it into an online activation request. In that mode RunLicensingWindow returns null, so Main
 * stops after activation. Otherwise licenses are read again, with the activation wizard as a
 * fallback when the licensing library throws, and a null result also ends the run. Errors are
 * reported through message boxes and the shared static log.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ValteMex.Licensing.Framework;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Logging;
using System.Diagnostics;
using System.Security.Principal;
using System.IO;
using System.Reflection;

namespace ValteMex.DMG.Licensor
{
    static class Program
    {
        /// <summary>
        /// Matched against whole arguments with List.Contains, which compares case-sensitively, so
        /// "/SILENT" or "/silent=1" does not switch the mode.
        /// </summary>
        const string LAUNCH_OPTION_FORCE_ONLINE_CHECK = "/foc";
        const string SILENT_INSTALL_ARGUMENT = "/silent";
        /// <summary>
        /// Activation names are dictionary keys without the leading slash: "/key=ABC" stores "ABC"
        /// under "key".
        /// </summary>
        const string ACTIVATION_KEY_ARGUMENT = "key";
        const string ACTIVATION_EMAIL_ARGUMENT = "e";
        const string ACTIVATION_FIRST_NAME_ARGUMENT = "fn";
        const string ACTIVATION_LAST_NAME_ARGUMENT = "ln";
        const string ACTIVATION_PHONE_NUMBER_ARGUMENT = "phn";
        const string ACTIVATION_PROXY_ADDRESS_ARGUMENT = "pa";
        const string ACTIVATION_PROXY_PORT_ARGUMENT= "pprt";
        const string ACTIVATION_PROXY_USER_ARGUMENT = "pu";
        const string ACTIVATION_PROXY_PASSWORD_ARGUMENT = "ppsw";
        const string ACTIVATION_AMOUNT_TO_ACTIVATE = "aa";

        private static readonly Log _log = new Log();

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
	    // Called before any use of _log in this class.
	    Log.Configure(null);

            Dictionary<string, string> activationArguments = new Dictionary<string, string>();
            List<string> arguments = new List<string>(args);
            bool silentInstallation = arguments.Contains(SILENT_INSTALL_ARGUMENT);
            bool forceOnlineCheck = arguments.Contains(LAUNCH_OPTION_FORCE_ONLINE_CHECK);

            // Switch arguments are parsed only in silent mode. Otherwise the dictionary stays
            // empty, and RunLicensingWindow does not read it.
            if (silentInstallation)
            {
                //initialize arguemnts
                activationArguments[ACTIVATION_KEY_ARGUMENT] = "";
                // Each key that RunLicensingWindow reads gets an empty default here, so its
                // indexer lookups find a value even when the argument was not passed.
                activationArguments[ACTIVATION_EMAIL_ARGUMENT] = "";
                activationArguments[ACTIVATION_FIRST_NAME_ARGUMENT] = "";
                activationArguments[ACTIVATION_LAST_NAME_ARGUMENT] = "";
                activationArguments[ACTIVATION_PHONE_NUMBER_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_USER_ARGUMENT] = "";
                activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT] = "";
                activationArguments[ACTIVATION_AMOUNT_TO_ACTIVATE] = "";
                foreach (string arg in arguments)
                {
                    // Arguments without a leading slash are ignored. "/silent" and "/foc" contain
                    // no '=' and are skipped below, while unknown names are stored like any other.
                    if (arg.StartsWith("/"))
                    {
                        int sepIndex = arg.IndexOf("=");
                        // Requires a non-empty value, so "/key=" and "/key" are skipped and keep
                        // the empty default.
                        if (sepIndex != -1 && sepIndex != arg.Length - 1)
                        {
                            string keyValue = arg.Substring(sepIndex + 1);
                            // "0" counts as no value, so "/pa=0" leaves the proxy unset, the same
                            // as omitting it.
                            if (keyValue == "0")
                            {
                                keyValue = "";
                            }
                            // The name is the text between the slash and the first '='. For
                            // "/pprt=8080", sepIndex is 5 and the name is "pprt". A repeated name
                            // keeps its last value.
                            activationArguments[arg.Substring(1, sepIndex - 1)] = keyValue;
                        }
                    }
                }
            }
            // Both calls must come before any window is created. SetCompatibleTextRenderingDefault
            // throws once a window exists, which is why they precede the message boxes and wizard
            // in RunLicensingWindow.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);

            var licenses = RunLicensingWindow(silentInstallation, activationArguments, forceOnlineCheck);
            // Null comes from silent mode, from a failed or empty read, and from the error paths.
            // Nothing is shown after it.
            if (licenses == null)
            {
                return;
            }
	    // Checked only after licensing succeeds. The configuration wizard then replaces MainForm,
	    // and its start result is not used.
	    if (FindArg(args, "configwizard") >= 0) {
		RunConfigWizard();
		return;
            }
            // Application.Run blocks until the form is closed.
            if (!silentInstallation) Application.Run(new MainForm(licenses));
        }

	/// <summary>
	/// Returns the zero-based position of the first argument that, once trimmed, is "-name" or
	/// "/name" compared ignoring case, or -1 if there is none. For { "/silent", " -ConfigWizard " }
	/// and "configwizard", it returns 1.
	/// </summary>
	private static int FindArg(string[] args, string name)
	{
		int i = 0;
		foreach (string s in args)
		{
			// i is incremented before the checks, so i - 1 is the index of the current element.
			i++;

			string trimmed = s.Trim();

			// Empty and one-character arguments cannot hold both a prefix and a name.
			if (trimmed.Length < 2) continue;
			if ((trimmed.Substring(0, 1) != "-") && (trimmed.Substring(0, 1) != "/")) continue;
			if (!trimmed.Substring(1).Equals(name, StringComparison.OrdinalIgnoreCase)) continue;

			return i - 1;

		}
		return -1;
	}

        /// <summary>
        /// Opens licensing activation wizard
        /// </summary>
        /// <returns>true if valid licenses are present, false otherwise</returns>
        private static IProductLicense[] RunLicensingWindow(bool silentInstallation,
            Dictionary<string, string> activationArguments, bool forceOnlineCheck)
        {
            IProductLicense[] licenses = null;
            ILicenseManagerGen3 licenseManager = null;
            bool trial = false;
            try
            {
                licenseManager = LicenseManager.GetInstance();
                // The first read passes forceOnlineCheck through. Its result only decides the
                // trial flag, because licenses is reset to null further down.
                licenses = licenseManager.GetLicenses(
                        LicenseInfo.ProductName,
                        LicenseInfo.Version,
                        LicenseInfo.ProductVersionSpecification,
                        LicenseInfo.LicenseVersion,
                        LicenseInfo.BuildTime, false, forceOnlineCheck);

                if (licenses != null)
                {
                    foreach (IProductLicense lic in licenses)
                    {
                        // A single Evaluation or ProductTrial license is enough to request
                        // registration contact info later.
                        if (lic.LicenseType == LicenseType.Evaluation || lic.LicenseType == LicenseType.ProductTrial)
                        {
                            trial = true;
                            break;
                        }
                    }
                }

                #region non-silent installation

            }
            catch (System.Security.SecurityException ex)
            {
                // Non-administrators also get an explanatory box. In every case the error is
                // logged and null is returned.
                if (!IsAdministrator())
                {
                    MessageBox.Show("The activation wizard must be run with administrator privilege.",
                        "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Application.Exit();
                }

                _log.Error("Some security error occurred.", ex);
                Application.Exit();
                return null;
            }
            catch (ProductLicenseNotFoundException)
            {
            }
            catch (NullReferenceException)
            {
                // The box is shown, but execution continues into the branches below.
                MessageBox.Show("Could not initialize license manager.",
                                          "Licensing Error",
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Error);
                Application.Exit();
            }
            // ProductLicenseNotFoundException, NullReferenceException and a normal read all arrive
            // here. The returned array comes only from the non-silent branch below, so silent mode
            // always returns null.
            licenses = null;


            #endregion
            if (silentInstallation)
            {
                // Built from the parsed switches, where an empty string stands for an argument
                // that was not given.
                var activationDetails = new ActivationDetails();

                activationDetails.ActivationKey = activationArguments[ACTIVATION_KEY_ARGUMENT];
                activationDetails.ProductName = LicenseInfo.ProductName;
                activationDetails.ProductVersion = new ProductVersionData(LicenseInfo.Version);
                activationDetails.ProductRtmDate = LicenseInfo.BuildTime;
                activationDetails.LicenseVersion = LicenseInfo.LicenseVersion;
                activationDetails.EmailAddress = activationArguments[ACTIVATION_EMAIL_ARGUMENT];
                activationDetails.FirstName = activationArguments[ACTIVATION_FIRST_NAME_ARGUMENT];
                activationDetails.LastName = activationArguments[ACTIVATION_LAST_NAME_ARGUMENT];
                activationDetails.PhoneNumber = activationArguments[ACTIVATION_PHONE_NUMBER_ARGUMENT];
                // A proxy is set up only when an address is given. Port, user and password are
                // each applied only when present, and without an address they are ignored.
                if (activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT] != "")
                {
                    activationDetails.Proxy = new HttpProxyDetails();
                    activationDetails.Proxy.UseProxy = true;
                    activationDetails.Proxy.Hostname = activationArguments[ACTIVATION_PROXY_ADDRESS_ARGUMENT];
                    if (activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT] != "")
                    {
                        // Convert.ToInt32 throws FormatException for a value that is not numeric,
                        // such as "80a".
                        activationDetails.Proxy.Port = Convert.ToInt32(activationArguments[ACTIVATION_PROXY_PORT_ARGUMENT]);
                    }
                    if (activationArguments[ACTIVATION_PROXY_USER_ARGUMENT] != "")
                    {
                        activationDetails.Proxy.UsernameWithDomain = activationArguments[ACTIVATION_PROXY_USER_ARGUMENT];
                    }
                    if (activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT] != "")
                    {
                        activationDetails.Proxy.Password = activationArguments[ACTIVATION_PROXY_PASSWORD_ARGUMENT];
                    }
                }
                else
                {
                    activationDetails.Proxy = null;
                }
                if (activationArguments[ACTIVATION_AMOUNT_TO_ACTIVATE] != "")
                {
                    activationDetails.AmountToActivate = Convert.ToInt32(activationArguments[ACTIVATION_AMOUNT_TO_ACTIVATE]);
                }
                // The outcome is only logged. It does not change the null that this branch
                // returns.
                LicenseActivationResponse response = LicenseManager.ActivateLicenseOnline(activationDetails);
                if (response.activationResult == ActivationResultValues.Success)
                {
                    _log.Info("Silent license activation succeeded.");
                }
                else
                    _log.Error("Silent license activation failed. " + response.message);
                /* Slient activation ended */
            }
            else
            {
                try
                {
                    // Still null when the first GetInstance call threw before assigning it.
                    if (licenseManager == null)
                    {
                        licenseManager = LicenseManager.GetInstance();
                    }
                    //invoke contact info delivery
                    if (trial)
                        licenseManager.RequestRegistrationContactInfo(LicenseInfo.ProductName, LicenseInfo.LicenseVersion, true);

                    // This read passes true where the first read passed false, and it never forces
                    // an online check. Its result is what Main receives.
                    licenses = licenseManager.GetLicenses(LicenseInfo.ProductName,
                                                 LicenseInfo.Version,
                                                 LicenseInfo.ProductVersionSpecification,
                                                 LicenseInfo.LicenseVersion,
                                                 LicenseInfo.BuildTime, true, false);
                }
                catch (NullReferenceException)
                {
                    MessageBox.Show("Could not initialize license manager.",
                                              "Licensing Error",
                                              MessageBoxButtons.OK,
                                              MessageBoxIcon.Error);
                    Application.Exit();
                    return null;
                }
                catch (ProductLicenseNotFoundException)
                {
                }
                catch (ValteMexLicensingException)
                {
                    // Non-administrators are told to rerun with elevation, and the activation
                    // wizard is still shown afterwards.
                    if (!IsAdministrator())
                    {
                        MessageBox.Show("The activation wizard must be run with administrator privilege.",
                            "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                    }

                    // Shown modally. After it closes, the licenses are read once more, and any
                    // failure leaves licenses null so that Main exits.
                    var activationForm = LicenseManager.GetActivationWizard(LicenseInfo.ProductName,
                        new ProductVersionData(LicenseInfo.Version),
                        LicenseInfo.LicenseVersion,
                        LicenseInfo.BuildTime);

                    activationForm.ShowDialog();
                    try
                    {
                        licenses = licenseManager.GetLicenses(LicenseInfo.ProductName,
                                                 LicenseInfo.Version,
                                                 LicenseInfo.ProductVersionSpecification,
                                                 LicenseInfo.LicenseVersion,
                                                 LicenseInfo.BuildTime, false, false);
                    }
                    catch (Exception)
                    {
                    }

                }
                catch (System.Security.SecurityException ex)
                {
                    // Same handling as the security error on the first read: a message for
                    // non-administrators, then log, exit and null.
                    if (!IsAdministrator())
                    {
                        MessageBox.Show("The activation wizard must be run with administrator privilege.",
                            "Licensing Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                    }

                    _log.Error("Some security error occurred.", ex);
                    Application.Exit();
                    return null;
                }
            }
            return licenses;
        }

        /// <summary>
        /// Determine whether the current user is running as administrator.
        /// </summary>
        private static bool IsAdministrator()
        {
            // True when the current Windows identity is a member of the built-in Administrators
            // role.
            WindowsIdentity id = WindowsIdentity.GetCurrent();
            WindowsPrincipal princ = new WindowsPrincipal(id);
            return princ.IsInRole(WindowsBuiltInRole.Administrator);
        }




        /// <summary>
        /// Runs the Configuration wizard.
        /// </summary>
        private static bool RunConfigWizard()
        {
            try
            {
                // Path.GetFileName gives "ConfigurationWizard.exe" and Path.GetDirectoryName gives
                // "..". The wizard is therefore found in the parent of the folder holding this
                // assembly, not relative to the current directory. An assembly in D\Licensor
                // starts D\ConfigurationWizard.exe with D as the working directory.
                string wizardFileName = Path.GetFileName(@"..\ConfigurationWizard.exe");
                string workingdir;

                string cmdLineArgs = null;
                // With waitexit false, the method returns as soon as the process has started. With
                // cmdLineArgs null, the wizard gets no arguments.
                bool waitexit = false;

                string wdir = Path.GetDirectoryName(@"..\ConfigurationWizard.exe");
                wdir = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), wdir);
                workingdir = Path.GetFullPath(wdir);
                wizardFileName = Path.Combine(workingdir, wizardFileName);

                ProcessStartInfo processStartInfo = new ProcessStartInfo(wizardFileName);
                processStartInfo.WindowStyle = ProcessWindowStyle.Normal;
                processStartInfo.WorkingDirectory = workingdir;
                processStartInfo.CreateNoWindow = false;
                processStartInfo.Arguments = cmdLineArgs;
                // With UseShellExecute false, the file is started directly as a process.
                processStartInfo.UseShellExecute = false;

                Process process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                if (waitexit)
                    process.WaitForExit();
            }
            catch (Exception ex)
            {
                // Any failure to resolve the path or start the process is logged and reported as
                // false.
                _log.Error("unable to start configuration wizard.", ex);
                return false;
            }
            return true;
        }
    }
}
