/*
 * Bounds the maximum thread pool size setting to 5 through 250 and, when the value is lowered,
 * tells the user that sessions already connected are kept.
 */
namespace TelneLor.MobileGateway.AdminConsole
{
	public class SettingValueTypeMaxThreadPoolSize : SettingValueTypeIntegerBase
	{
		private int originalValue;
		public SettingValueTypeMaxThreadPoolSize(TelneLor.MobileGateway.BusinessObjects.Setting setting) : base(setting)
		{
			this.MinValue = 5;
			this.MaxValue = 250;
		}

		public override void InitializeNumericEditor(Infragistics.Win.UltraWinEditors.UltraNumericEditor numericEditor)
		{
			numericEditor.MaskInput = "nnn";
			// The value read here is the baseline that AfterSettingChanged compares against, so
			// the editor must be initialized before a change is handled.
			this.Setting.TryGetInt32Value(out this.originalValue);
		}

		public override void AfterSettingChanged()
		{
			int newValue = 0;
			bool hasValue = this.Setting.TryGetInt32Value(out newValue);
			// An original value of 0, such as one that was never read, suppresses the note;
			// lowering 50 to 20 shows it, while raising 20 to 50 does not.
			if (hasValue && this.originalValue != 0 && newValue < this.originalValue)
			{
				System.Windows.Forms.MessageBox.Show("All active sessions stay connected even if the maximum number of concurrent sessions is lower than the number of active sessions.", "Setting changed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			}
		}
	}
}
