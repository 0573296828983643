/*
 * Edits an integer setting in a numeric editor and checks it against a range that subclasses can
 * narrow. The editor is loaded from the setting's string, and subclasses adjust it in
 * InitializeNumericEditor. IsValid reports whether the value parses and lies within the range.
 * DoButtonOkClick writes the editor's value back as text without checking it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelneLor.MobileGateway.AdminConsole
{
    public abstract class SettingValueTypeIntegerBase : SettingValueType
    {
        private UltraNumericEditor _numericEditor;
        /// <summary>
        /// These defaults span the whole int range, so unless a subclass changes them, any value
        /// that parses passes IsValid.
        /// </summary>
        protected int MinValue = int.MinValue;
        protected int MaxValue = int.MaxValue;

        protected SettingValueTypeIntegerBase(BusinessObjects.Setting setting)
            : base(setting)
        {
        }

        public override void InitializeControl(Form form, Point controlLocation)
        {
            _numericEditor = new UltraNumericEditor();
            ((System.ComponentModel.ISupportInitialize)(_numericEditor)).BeginInit();
            form.SuspendLayout();

            _numericEditor.Location = controlLocation;
            _numericEditor.Size = new Size(100, 21);
            _numericEditor.Margin = new Padding(3, 3, ControlRightMargin, 3);
            _numericEditor.TabIndex = 1;
            _numericEditor.Name = "numberEditor";
            // Allows a leading minus sign and nine digit positions, so typed input stays within
            // the int range.
            _numericEditor.MaskInput = "-nnnnnnnnn";
            _numericEditor.Value = Setting.Value;
            // The handler below turns off the beep and lets focus leave on bad input, so the range
            // check is left to IsValid.
            _numericEditor.ValidationError += numericEditor_ValidationError;

            InitializeNumericEditor(_numericEditor);

            form.Controls.Add(_numericEditor);

            ((System.ComponentModel.ISupportInitialize)(_numericEditor)).EndInit();
            form.ResumeLayout(false);
            form.PerformLayout();
        }

        public abstract void InitializeNumericEditor(UltraNumericEditor numericEditor);

        public override void DoButtonOkClick(object sender, EventArgs e)
        {
            Setting.Value = _numericEditor.Value.ToString();
        }

        public override String GetDisplayValue()
        {
            return Setting.Value;
        }

        private void numericEditor_ValidationError(object sender, ValidationErrorEventArgs e)
        {
            e.Beep = false;
            e.RetainFocus = false;
        }

        public override Boolean IsValid()
        {
            //  a little hack to get around the negative sign
            //  not validating while typing
            int value;
            // The displayed value is parsed from its text. A value that does not parse returns
            // false without moving focus.
            bool isInt = Int32.TryParse(_numericEditor.Value.ToString(), out value);
            if (isInt)
            {
                // Both bounds are inclusive. With MinValue 1 and MaxValue 60, a value of 60
                // passes, while 0 fails and focus returns to the editor.
                bool valid = value >= MinValue && value <= MaxValue;
                if (!valid)
                {
                    _numericEditor.Focus();
                }

                return valid;
            }

            return false;
        }
    }
}
