using System;

namespace ValteMex.DMG.Licensor
{
	/// <summary>
	/// Provides date and time when product was compiled
	/// </summary>
	public static class BuildTimeInfo
	{
		/// <summary>
		/// Returns date and time when product was compiled
		/// </summary>
		public static readonly DateTime BuildTime = DateTime.Parse( "1976-07-30T00:00:00", null, System.Globalization.DateTimeStyles.RoundtripKind);
	}
}
