/*
 * Plain string setting that leaves the text editor unchanged and does nothing after a change.
 */
namespace TelneLor.MobileGateway.AdminConsole
{
	public class SettingValueTypeString : SettingValueTypeStringBase
	{
		public SettingValueTypeString(TelneLor.MobileGateway.BusinessObjects.Setting setting) : base(setting)
		{
		}

		public override void InitializeTextEditor(Infragistics.Win.UltraWinEditors.UltraTextEditor textEditor)
		{
		}

		public override void AfterSettingChanged()
		{
		}
	}
}
