using System;
using System.Reflection;
using ValteMex.Logging;

namespace ValteMex.DMG.Licensor
{
	/// <summary>
	/// Provides base product info
	/// </summary>
	public static class BuildInfo
	{
		/// <summary>
		/// Returns name of the product
		/// </summary>
		public static readonly string ProductName = "DMG";

		/// <summary>
		/// Returns the product's Client executable name
		/// </summary>
		public static readonly string ApplicationName = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute), false)).Product;

		/// <summary>
		/// Returns date and time when product was compiled
		/// </summary>
		public static readonly DateTime BuildTime = BuildTimeInfo.BuildTime;

		/// <summary>
		/// Returns product's version
		/// </summary>
		public static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;

		/// <summary>
		/// Returns service pack number
		/// </summary>
		public static readonly int ServicePack = 0;

		/// <summary>
		/// Returns name of the company who owns this product
		/// </summary>
		public static readonly string CompanyName = ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute), false)).Company;

		/// <summary>
		/// Returns License version
		/// </summary>
		public static readonly int LicenseVersion = 1;
	}
}
