/*
 * Tests the admin console's setting editors, the EditSettingForm layout, the formatting of
 * transmission values and the parsing of a user import file. The setting tests rebuild the test
 * database, read the shipped settings and let SettingValueType pick each setting's editor. Each
 * editor is placed on a bare form, and its text is set directly before asking whether the value is
 * valid. The import test reaches the form's non-public ParseUsers by reflection, using a temporary
 * file.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TelneLor.MobileGateway.AdminConsole;
using TelneLor.MobileGateway.BusinessObjects;
using Xunit;

namespace TelneLor.MobileGateway.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// The setting's editor as EditSettingForm places it, holding the given text.
        /// </summary>
        private static bool IsValid(ISettingValueType valueType, Form form, string text)
        {
            // Single throws unless InitializeControl added exactly one control named numberEditor.
            // The text is written straight into that control, and IsValid then judges what the
            // control holds.
            form.Controls.Cast<Control>().Single(c => c.Name == "numberEditor").Text = text;
            return valueType.IsValid();
        }

        [Fact]
        public void ShippedSettingsResolveToTheirEditorsAndBounds()
        {
            TestDatabase.Create();
            var settings = SettingList.GetSettingsList().ToDictionary(s => s.Name);
            // The shipped EventLogLevel setting displays as Warning.
            Assert.Equal("Warning", SettingValueType.GetSettingValueTypeFrom(settings["EventLogLevel"]).GetDisplayValue());

            // Each pair sits on a bound: a port up to 65535, a thread pool size where 5 is
            // accepted and 251 refused, and an idle timeout of at least 1. Text that is not a
            // number is refused for all three.
            var bounds = new[]
            {
                new { Name = "GatewayPortNumber", Valid = "65535", Invalid = "65536" },
                new { Name = "MaxThreadPoolSize", Valid = "5", Invalid = "251" },
                new { Name = "IdleSessionTimeout", Valid = "1", Invalid = "0" }
            };
            foreach (var bound in bounds)
            {
                using (var form = new Form())
                {
                    ISettingValueType valueType = SettingValueType.GetSettingValueTypeFrom(settings[bound.Name]);
                    // The editor must be on the form before IsValid can find it.
                    valueType.InitializeControl(form, new System.Drawing.Point(0, 0));
                    Assert.True(IsValid(valueType, form, bound.Valid), bound.Name);
                    Assert.False(IsValid(valueType, form, bound.Invalid), bound.Name);
                    Assert.False(IsValid(valueType, form, "abc"), bound.Name);
                }
            }
        }

        [Fact]
        public void EditSettingPlacesTheEditorBesideTheSettingsName()
        {
            TestDatabase.Create();
            foreach (Setting setting in SettingList.GetSettingsList())
            {
                using (var form = new EditSettingForm(setting))
                {
                    // The label is found by its text, the display name followed by a colon. The
                    // editor is the one control whose name ends in Editor; it must start at or
                    // right of the label and end within the form's client area.
                    Control name = form.Controls.Cast<Control>().First(c => c.Text == setting.DisplayName + ":");
                    Control editor = form.Controls.Cast<Control>().Single(c => c.Name.EndsWith("Editor"));
                    Assert.True(editor.Left >= name.Right, setting.Name);
                    Assert.True(editor.Right <= form.ClientSize.Width, setting.Name);
                }
            }
        }

        [Fact]
        public void TransmissionValuesScaleByThousands()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The invariant culture fixes the decimal point as a dot; the caller's culture is put
            // back in the finally block.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Values scale by 1000, not 1024. 1234567 becomes 1.234567 MB, shown as 1.2 with
                // the flag false and 1.235 with it true; -1000 shows as 1.0 KB with no sign, and
                // 999 stays in bytes.
                Assert.Equal("999 bytes", Utils.FormatTransmissionValue(999, true));
                Assert.Equal("1.0 KB", Utils.FormatTransmissionValue(-1000, false));
                Assert.Equal("1.2 MB", Utils.FormatTransmissionValue(1234567, false));
                Assert.Equal("1.235 MB", Utils.FormatTransmissionValue(1234567, true));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ImportParsesAGoodFileSkippingDuplicates()
        {
            string file = Path.GetTempFileName();
            // The shipped template comes first, then three rows: one with a quoted password
            // holding a comma, one with an empty last field, and a repeat of anna's login name.
            File.WriteAllText(file, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImportUsersTemplate.csv"))
                + "anna@example.com,Anna,\"pass,word1\",first\n"
                + "bob@example.com,Bob,password2,\n"
                + "anna@example.com,Anna Again,password3,duplicate\n");
            try
            {
                using (var form = new ImportUsersForm())
                {
                    // ParseUsers is non-public, so it is called by reflection with the file's
                    // path; it returns whether the file parsed.
                    bool parsed = (bool)typeof(ImportUsersForm).GetMethod("ParseUsers", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { file });
                    Assert.True(parsed);
                    var users = form.ParsedUsers.ToList();
                    // The repeated anna row is dropped and the first one kept, and the quoted
                    // comma stays inside the password.
                    Assert.Equal(new[] { "anna@example.com", "bob@example.com" }, users.Select(u => u.LoginName).ToArray());
                    Assert.Equal("pass,word1", users[0].Password);
                    Assert.Equal("Bob", users[1].FullName);
                }
            }
            finally
            {
                // The temporary file is removed whether or not the asserts pass.
                File.Delete(file);
            }
        }
    }
}
