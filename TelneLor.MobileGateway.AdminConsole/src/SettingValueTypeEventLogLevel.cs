/*
 * Supplies the label list for an enum-style setting that picks the event log level, offering three
 * choices and leaving the combo editor and change handling as no-ops.
 */
namespace TelneLor.MobileGateway.AdminConsole
{
	public class SettingValueTypeEventLogLevel : SettingValueTypeEnumBase
	{
		public SettingValueTypeEventLogLevel(TelneLor.MobileGateway.BusinessObjects.Setting setting) : base(setting)
		{
			// Each key is the level's integer value formatted with the invariant culture, so the
			// key text does not vary with the user's culture.
			this._labels.Add(((int)TelneLor.MobileGateway.Common.EventLogger.LogEntryLevel.Error).ToString(System.Globalization.CultureInfo.InvariantCulture), "Error");
			this._labels.Add(((int)TelneLor.MobileGateway.Common.EventLogger.LogEntryLevel.Warning).ToString(System.Globalization.CultureInfo.InvariantCulture), "Warning");
			this._labels.Add(((int)TelneLor.MobileGateway.Common.EventLogger.LogEntryLevel.Information).ToString(System.Globalization.CultureInfo.InvariantCulture), "Information");
		}

		public override void InitializeComboEditor(Infragistics.Win.UltraWinEditors.UltraComboEditor comboEditor)
		{
		}

		public override void AfterSettingChanged()
		{
		}
	}
}
