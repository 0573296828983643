/*
 * Edits an enumerated setting through a drop-down list that allows choosing only among fixed
 * entries. Subclasses supply the allowed values in _labels, which maps each stored value to its
 * display text, and can adjust the combo in InitializeComboEditor. InitializeControl must run
 * before DoButtonOkClick, because the combo is created there. The stored key, not the label, is
 * what gets written back to the Setting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelneLor.MobileGateway.BusinessObjects;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelneLor.MobileGateway.AdminConsole
{
    public abstract class SettingValueTypeEnumBase : SettingValueType
    {
        private UltraComboEditor _comboEditor;

        /// <summary>
        /// Keys are the strings stored in Setting.Value and values are their display texts. If this
        /// is left empty, the combo has no items and GetDisplayValue throws.
        /// </summary>
        protected Dictionary<string, string> _labels = new Dictionary<string, string>();

        protected SettingValueTypeEnumBase(Setting setting)
            : base(setting)
        {
        }

        public override void InitializeControl(Form form, Point controlLocation)
        {
            _comboEditor = new UltraComboEditor();
            ((System.ComponentModel.ISupportInitialize)(_comboEditor)).BeginInit();
            form.SuspendLayout();

            _comboEditor.Location = controlLocation;
            _comboEditor.Size = new Size(100, 21);
            _comboEditor.Margin = new Padding(3, 3, ControlRightMargin, 3);
            _comboEditor.TabIndex = 1;
            _comboEditor.Name = "comboEditor";
            _comboEditor.DropDownStyle = DropDownStyle.DropDownList;

            // This runs before the items are loaded, so a subclass can still fill _labels here.
            InitializeComboEditor(_comboEditor);

            //  Load up the combo editor with 
            //  the set of values
            ValueListItem valueListItem = null;
            foreach (var item in _labels)
            {
                var comboEditorItem = new ValueListItem();
                comboEditorItem.DataValue = item.Key;
                comboEditorItem.DisplayText = item.Value;

                _comboEditor.Items.Add(comboEditorItem);

                //  Make sure we know which item is selected
                if (string.Equals(item.Key, Setting.Value, StringComparison.Ordinal))
                {
                    // Matching is ordinal, so it is case-sensitive. If no key equals the current
                    // value, the combo starts with nothing selected.
                    valueListItem = comboEditorItem;
                }
            }

            _comboEditor.SelectedItem = valueListItem;

            form.Controls.Add(_comboEditor);

            ((System.ComponentModel.ISupportInitialize)(_comboEditor)).EndInit();
            form.ResumeLayout(false);
            form.PerformLayout();
        }

        public abstract void InitializeComboEditor(UltraComboEditor comboEditor);

        public override void DoButtonOkClick(object sender, EventArgs e)
        {
            var selectedLabel = _comboEditor.SelectedItem;
            // With nothing selected, the setting keeps its old value rather than being cleared.
            if (selectedLabel != null)
            {
                Setting.Value = selectedLabel.DataValue.ToString();
            }
        }

        public override String GetDisplayValue()
        {
            try
            {
                // A value that is missing from _labels, or a null value, makes the dictionary
                // lookup throw. That exception is rewrapped with the offending value in the
                // message.
                return _labels[Setting.Value];
            }
            catch (Exception exception)
            {
                throw new ApplicationException("Error getting setting display value [" + Setting.Value + "].", exception);
            }            
        }

        public override Boolean IsValid()
        {
            return true;                
        }
    }
}
