/*
 * Plain integer setting that adds no bounds, editor mask or after-change action to the integer
 * base.
 */
namespace TelneLor.MobileGateway.AdminConsole
{
	public class SettingValueTypeInteger : SettingValueTypeIntegerBase
	{
		public SettingValueTypeInteger(TelneLor.MobileGateway.BusinessObjects.Setting setting) : base(setting)
		{
		}

		public override void InitializeNumericEditor(Infragistics.Win.UltraWinEditors.UltraNumericEditor numericEditor)
		{
		}

		public override void AfterSettingChanged()
		{
		}
	}
}
