// Stand-in for the Infragistics WinForms editors (Infragistics.Win.UltraWinEditors), not served:
// text, numeric and combo editors and a picture box on System.Windows.Forms.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
	public class UltraTextEditor : TextBox, ISupportInitialize
	{
		private readonly Appearance _appearance = new Appearance();

		/// <summary>
		/// The setter ignores the value, so the editor keeps its first Appearance; Infragistics
		/// assigns the new one.
		/// </summary>
		public Appearance Appearance { get { return _appearance; } set { } }

		public object Value
		{
			get { return Text; }
			set { Text = Convert.ToString(value, CultureInfo.InvariantCulture); }
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class ValidationErrorEventArgs : EventArgs
	{
		public ValidationErrorEventArgs(string errorMessage)
		{
			ErrorMessage = errorMessage;
			Beep = true;
			RetainFocus = true;
		}

		public string ErrorMessage { get; private set; }
		public bool Beep { get; set; }
		public bool RetainFocus { get; set; }
	}

	/// <summary>
	/// Takes only the digits its MaskInput allows ("n" a digit, a leading "-" a sign).
	/// </summary>
	public class UltraNumericEditor : TextBox, ISupportInitialize
	{
		private string _maskInput = "-nnnnnnnnn";

		public event EventHandler<ValidationErrorEventArgs> ValidationError;

		public string MaskInput
		{
			get { return _maskInput; }
			set { _maskInput = value ?? string.Empty; }
		}

		/// <summary>
		/// Returns the text as typed, a string, where Infragistics gives a number of the editor's
		/// numeric type.
		/// </summary>
		public object Value
		{
			get { return Text; }
			set { Text = Convert.ToString(value, CultureInfo.InvariantCulture); }
		}

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			bool sign = e.KeyChar == '-' && _maskInput.StartsWith("-") && SelectionStart == 0 && !Text.StartsWith("-");
			int digits = Text.Replace("-", string.Empty).Length - SelectionLength;
			bool digit = char.IsDigit(e.KeyChar) && digits < _maskInput.Replace("-", string.Empty).Length;
			if (!char.IsControl(e.KeyChar) && !sign && !digit)
				e.Handled = true;
			base.OnKeyPress(e);
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			long number;
			if (!long.TryParse(Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && ValidationError != null)
			{
				var args = new ValidationErrorEventArgs("The value is not a number.");
				ValidationError(this, args);
				e.Cancel = args.RetainFocus;
			}
			base.OnValidating(e);
		}
	}

	/// <summary>
	/// A combo box of ValueListItems.
	/// </summary>
	public class UltraComboEditor : ComboBox, ISupportInitialize
	{
		public new DropDownStyle DropDownStyle
		{
			get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? Infragistics.Win.DropDownStyle.DropDownList : Infragistics.Win.DropDownStyle.DropDown; }
			set { base.DropDownStyle = value == Infragistics.Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
		}

		public new ValueListItem SelectedItem
		{
			get { return base.SelectedItem as ValueListItem; }
			set { base.SelectedItem = value; }
		}

		public void BeginInit() { }
		public void EndInit() { }
	}

	public class UltraPictureBox : PictureBox
	{
		public new object Image
		{
			get { return base.Image; }
			set { base.Image = value as Image; }
		}

		/// <summary>
		/// These are only stored: nothing here draws a border, shadow or scaled image from them.
		/// </summary>
		public new UIElementBorderStyle BorderStyle { get; set; }
		public Color BorderShadowColor { get; set; }
		public ScaleImage ScaleImage { get; set; }
		public DefaultableBoolean UseOsThemes { get; set; }
		public DefaultableBoolean UseFlatMode { get; set; }
		public bool UseAppStyling { get; set; }
	}
}
