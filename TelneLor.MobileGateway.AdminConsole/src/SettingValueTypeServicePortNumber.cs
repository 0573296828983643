/*
 * Limits the service port setting to 0 through 65535 and warns that the service needs a restart
 * after each change.
 */
namespace TelneLor.MobileGateway.AdminConsole
{
	public class SettingValueTypeServicePortNumber : SettingValueTypeIntegerBase
	{
		public SettingValueTypeServicePortNumber(TelneLor.MobileGateway.BusinessObjects.Setting setting) : base(setting)
		{
			this.MinValue = 0;
			this.MaxValue = 65535;
		}

		public override void InitializeNumericEditor(Infragistics.Win.UltraWinEditors.UltraNumericEditor numericEditor)
		{
			// Five digit places are enough for the largest port, 65535.
			numericEditor.MaskInput = "nnnnn";
		}

		public override void AfterSettingChanged()
		{
			// The message is shown on every call, even if the new port equals the old one.
			System.Windows.Forms.MessageBox.Show("Port number was changed. You must restart the Gateway service for the change to take effect.", "Setting changed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
		}
	}
}
