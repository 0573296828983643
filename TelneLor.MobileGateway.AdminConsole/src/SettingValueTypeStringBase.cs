/*
 * Edits a free-text setting in a text editor 250 pixels wide, wider than the numeric and list
 * editors. Subclasses adjust the editor in InitializeTextEditor, and DoButtonOkClick copies the
 * text back. Because IsValid always returns true, any text is accepted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelneLor.MobileGateway.BusinessObjects;
using Infragistics.Win.UltraWinEditors;

namespace TelneLor.MobileGateway.AdminConsole
{
    public abstract class SettingValueTypeStringBase : SettingValueType
    {
        private UltraTextEditor _textEditor;

        protected SettingValueTypeStringBase(Setting setting)
            : base(setting)
        {
        }

        public override void InitializeControl(Form form, Point controlLocation)
        {
            _textEditor = new UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(_textEditor)).BeginInit();
            form.SuspendLayout();

            _textEditor.Location = controlLocation;
            _textEditor.Size = new Size(250, 21);
            _textEditor.Margin = new Padding(3, 3, ControlRightMargin, 3);
            _textEditor.TabIndex = 1;
            _textEditor.Name = "textEditor";
            // Loaded directly from the stored string before the subclass hook runs, so the hook
            // can still override it.
            _textEditor.Value = Setting.Value;

            InitializeTextEditor(_textEditor);

            form.Controls.Add(_textEditor);

            ((System.ComponentModel.ISupportInitialize)(_textEditor)).EndInit();
            form.ResumeLayout(false);
            form.PerformLayout();
        }

        public abstract void InitializeTextEditor(UltraTextEditor textEditor);

        public override void DoButtonOkClick(object sender, EventArgs e)
        {
            var value = _textEditor.Value;
            // A null editor value is stored as an empty string, so this method never writes null
            // into the setting.
            if (value != null)
            {
                Setting.Value = value.ToString();
            }
            else
            {
                Setting.Value = string.Empty;
            }
        }

        public override String GetDisplayValue()
        {
            return Setting.Value;
        }

        public override Boolean IsValid()
        {
            return true;        
        }
    }
}
