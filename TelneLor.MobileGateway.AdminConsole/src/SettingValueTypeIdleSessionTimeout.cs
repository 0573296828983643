/*
 * Describes the idle session timeout setting as a whole number of at least one, with an editor
 * mask and no action after a change.
 */
namespace TelneLor.MobileGateway.AdminConsole
{
	public class SettingValueTypeIdleSessionTimeout : SettingValueTypeIntegerBase
	{
		public SettingValueTypeIdleSessionTimeout(TelneLor.MobileGateway.BusinessObjects.Setting setting) : base(setting)
		{
			this.MinValue = 1;
		}

		public override void InitializeNumericEditor(Infragistics.Win.UltraWinEditors.UltraNumericEditor numericEditor)
		{
			// Six digit places cap typed input at 999999, while MinValue 1 rules out zero.
			numericEditor.MaskInput = "nnnnnn";
		}

		public override void AfterSettingChanged()
		{
		}
	}
}
