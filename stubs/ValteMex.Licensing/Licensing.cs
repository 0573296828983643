// Stand-in for the maker's licence client (ValteMex.Licensing.Framework), not served. It holds
// no licence and always refuses: no licence is found, and online activation always fails.
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.LARW;

namespace ValteMex.Licensing.Framework
{
	public enum LicenseType { Unknown, Evaluation, ProductTrial, Trial, Time, Commercial }

	public interface IProductLicense
	{
		string DisplayName { get; }
		string ActivationKey { get; }
		string CustomerId { get; }
		LicenseType LicenseType { get; }
		DateTime Expiration { get; }
		int ExpirationDaysLeft { get; }
		DateTime MaintenanceExpiration { get; }
		LicenseFeature GetFeature(string name);
	}

	public class LicenseFeature : ILicenseFeature
	{
		public LicenseFeature(ulong maxValue)
		{
			MaxValue = maxValue;
		}

		public ulong MaxValue { get; private set; }
	}

	public class ProductVersionData
	{
		public ProductVersionData(Version version)
		{
			Version = version;
		}

		public Version Version { get; private set; }
	}

	[Serializable]
	public class ValteMexLicensingException : Exception
	{
		public ValteMexLicensingException(string message) : base(message) { }
		protected ValteMexLicensingException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	[Serializable]
	public class ProductLicenseNotFoundException : ValteMexLicensingException
	{
		public ProductLicenseNotFoundException(string message) : base(message) { }
		protected ProductLicenseNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	public sealed class LicenseManager : ILicenseManagerGen3
	{
		private const string NotAvailable = "Licence activation is not available in this build.";
		private static readonly LicenseManager _instance = new LicenseManager();

		private LicenseManager()
		{
		}

		public static ILicenseManagerGen3 GetInstance()
		{
			return _instance;
		}

		/// <summary>
		/// No licence is held: always none.
		/// </summary>
		public IProductLicense[] GetLicenses(string productName, Version version, string productVersionSpecification,
			int licenseVersion, DateTime buildTime, bool showWizard, bool forceOnlineCheck)
		{
			return new IProductLicense[0];
		}

		public void RequestRegistrationContactInfo(string productName, int licenseVersion, bool trial)
		{
		}

		public static LicenseActivationResponse ActivateLicenseOnline(ActivationDetails details)
		{
			return new LicenseActivationResponse { activationResult = ActivationResultValues.Failed, message = NotAvailable };
		}

		public static Form GetActivationWizard(string productName, ProductVersionData version, int licenseVersion, DateTime buildTime)
		{
			var form = new Form { Text = productName + " activation", Width = 420, Height = 140, StartPosition = FormStartPosition.CenterScreen };
			form.Controls.Add(new Label { Text = NotAvailable, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
			return form;
		}
	}
}

namespace ValteMex.Licensing.Framework.Interfaces
{
	public interface ILicenseFeature
	{
		ulong MaxValue { get; }
	}

	public interface ILicenseManagerGen3
	{
		IProductLicense[] GetLicenses(string productName, Version version, string productVersionSpecification,
			int licenseVersion, DateTime buildTime, bool showWizard, bool forceOnlineCheck);
		void RequestRegistrationContactInfo(string productName, int licenseVersion, bool trial);
	}
}

namespace ValteMex.Licensing.Framework.LARW
{
	public enum ActivationResultValues { Success, Failed }

	public class HttpProxyDetails
	{
		public bool UseProxy { get; set; }
		public string Hostname { get; set; }
		public int Port { get; set; }
		public string UsernameWithDomain { get; set; }
		public string Password { get; set; }
	}

	public class ActivationDetails
	{
		public string ActivationKey { get; set; }
		public string ProductName { get; set; }
		public ProductVersionData ProductVersion { get; set; }
		public DateTime ProductRtmDate { get; set; }
		public int LicenseVersion { get; set; }
		public string EmailAddress { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string PhoneNumber { get; set; }
		public HttpProxyDetails Proxy { get; set; }
		public int AmountToActivate { get; set; }
	}

	public class LicenseActivationResponse
	{
		public ActivationResultValues activationResult;
		public string message;
	}
}
