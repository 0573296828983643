// Stand-in for the configuration wizard, another program that is not in this source: the
// licensor's /configwizard starts it from the folder above its own. It shows a window saying what
// it stands in for, closed with its button.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ConfigurationWizard
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            var form = new Form
            {
                Text = "Configuration Wizard",
                ClientSize = new Size(380, 110),
                FormBorderStyle = FormBorderStyle.FixedDialog,
                MaximizeBox = false,
                MinimizeBox = false,
                StartPosition = FormStartPosition.CenterScreen
            };
            form.Controls.Add(new Label { Text = "Stand-in for the configuration wizard, a program that is not in this source.", Location = new Point(12, 18), Size = new Size(356, 40) });
            var buttonClose = new Button { Text = "Close", Location = new Point(293, 72), Size = new Size(75, 25) };
            buttonClose.Click += (sender, e) => form.Close();
            form.Controls.Add(buttonClose);
            form.AcceptButton = buttonClose;
            form.CancelButton = buttonClose;
            Application.Run(form);
        }
    }
}
