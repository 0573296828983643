/*
 * Provides two modal dialogs for the administration console. EditSettingForm takes its editor,
 * validation and commit step from the setting's value type. The constructor lays out the labels
 * and asks the value type to place its control. On OK, the form first asks the value type whether
 * the entry is valid, then lets it store the value before closing. AboutBoxForm shows the product
 * name and the assembly version.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using TelneLor.MobileGateway.BusinessObjects;

namespace TelneLor.MobileGateway.AdminConsole
{
    /// <summary>
    /// Edits one setting through the editor its value type places; OK stores a valid value in the
    /// setting, whose IsDirty then tells the caller whether to save.
    /// </summary>
    public class EditSettingForm : Form
    {
        /// <summary>
        /// The value type is chosen once from the setting, and both the layout and the OK handler
        /// go through it.
        /// </summary>
        private readonly ISettingValueType _valueType;

        public EditSettingForm(Setting setting)
        {
            _valueType = SettingValueType.GetSettingValueTypeFrom(setting);

            Text = "Edit Setting";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 130);

            // Kept in a variable because its width positions the editor. For example, a label 180
            // px wide puts the editor at 12 + 180 + 6 = 198, while a short label leaves it at 150.
            var nameLabel = new UltraLabel { Text = setting.DisplayName + ":", Location = new Point(12, 18), AutoSize = true };
            Controls.Add(nameLabel);
            Controls.Add(new UltraLabel { Text = setting.ValueDefaultHint, Location = new Point(12, 50), AutoSize = true });
            // The editor stands beside the label, however long the setting's name.
            _valueType.InitializeControl(this, new Point(Math.Max(150, nameLabel.Left + nameLabel.PreferredWidth + 6), 15));

            // OK has no DialogResult of its own, so its handler can keep the form open when the
            // value is invalid.
            var buttonOk = new UltraButton { Text = "OK", Location = new Point(252, 92), Size = new Size(75, 25) };
            // Cancel closes with DialogResult.Cancel without calling the value type's commit step.
            var buttonCancel = new UltraButton { Text = "Cancel", Location = new Point(333, 92), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            buttonOk.Click += ButtonOkClick;
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        private void ButtonOkClick(object sender, EventArgs e)
        {
            if (!_valueType.IsValid())
            {
                MessageBox.Show("The value is not valid for this setting.", Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            // The value is stored before DialogResult is set, because setting DialogResult closes
            // the dialog.
            _valueType.ButtonOkClick(sender, e);
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// The console's product name and version.
    /// </summary>
    public class AboutBoxForm : Form
    {
        public AboutBoxForm()
        {
            Text = "About";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);

            Controls.Add(new UltraLabel { Text = "TelneLor Mobile Gateway Administration Console", Location = new Point(12, 18), AutoSize = true });
            // The version is read from this assembly, so it always matches the build.
            Controls.Add(new UltraLabel { Text = "Version " + GetType().Assembly.GetName().Version, Location = new Point(12, 44), AutoSize = true });
            var buttonOk = new UltraButton { Text = "OK", Location = new Point(273, 82), Size = new Size(75, 25), DialogResult = DialogResult.OK };
            Controls.Add(buttonOk);
            AcceptButton = buttonOk;
            // OK is also the cancel button, so Esc closes the box as well.
            CancelButton = buttonOk;
        }
    }
}
