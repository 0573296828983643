using ValteMex.Licensing.Framework;
using ValteMex.Licensing.Framework.LARW;

namespace ValteMex.DMG.Licensor {
    /// <summary>
    /// Contains global product version information
    /// </summary>
public static class LicenseInfo {
	/// <summary>
	/// Version of the product
	/// </summary>
	public static readonly System.Version Version = ValteMex.DMG.Licensor.BuildInfo.Version;
	/// <summary>
	/// Declared after Version but reads BuildInfo directly, so it does not depend on field
	/// initialization order within this class.
	/// </summary>
	public static readonly string VersionDisplayString = ValteMex.DMG.Licensor.LicenseInfo.GetVersionDisplayString(ValteMex.DMG.Licensor.BuildInfo.Version,ValteMex.DMG.Licensor.BuildInfo.ServicePack);

	///<summary>
	/// Name of the product's Client executable
	/// </summary>
	public static readonly string ApplicationName = ValteMex.DMG.Licensor.BuildInfo.ApplicationName;

	///<summary>
	/// Name of the product
	/// </summary>
	public static readonly string ProductName = ValteMex.DMG.Licensor.BuildInfo.ProductName;

	///<summary>
	/// date and time when product was compiled
	/// </summary>
	public static readonly System.DateTime BuildTime = ValteMex.DMG.Licensor.BuildInfo.BuildTime;

	/// <summary>
	/// Service pack number
	/// </summary>
	public static readonly int ServicePack = ValteMex.DMG.Licensor.BuildInfo.ServicePack;

	/// <summary>
	/// name of the company who owns this product
	/// </summary>
	public static readonly string CompanyName = ValteMex.DMG.Licensor.BuildInfo.CompanyName;

	/// <summary>
	/// Specifies types of products, which are compatible with provided product.
	/// For most products it should be empty.
	/// Defaultly set to empty string, and cant be changed at runtime.
	/// </summary>
	public static readonly string ProductVersionSpecification = "";

	/// <summary>
	/// LicenseVersion
	/// </summary>
	public static readonly int LicenseVersion = ValteMex.DMG.Licensor.BuildInfo.LicenseVersion;

	/// <summary>
	/// Returns product version
	/// </summary>
	/// <returns>Returns product version in string</returns>
	private static string GetVersionDisplayString(System.Version version, int servicePack)
	{
		string result = version.ToString(2);
		// A service pack of zero or less adds no SP part, so the example above without one reads
		// "4.2 b317".
		if (servicePack > 0)
			result += string.Format(" SP{0}", servicePack);
                    
		// The build suffix always comes from Revision, never from Build; an assembly version with
		// no fourth part yields -1 here, giving "b-1".
		result += " b" + version.Revision;
		return result;
	}
    }
}
