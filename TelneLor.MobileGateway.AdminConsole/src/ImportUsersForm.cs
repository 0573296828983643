namespace TelneLor.MobileGateway.AdminConsole
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;

    using Csla.Validation;

    using TelneLor.MobileGateway.BusinessObjects;

    using Infragistics.Win.UltraWinEditors;
    using Microsoft.VisualBasic.FileIO;

    using ValteMex.Logging;

    using DialogResult = System.Windows.Forms.DialogResult;
    using MessageBox = System.Windows.Forms.MessageBox;

    /// <summary>
    /// Modal dialog that reads users from a CSV file. ParsedUsers holds the result only when the
    /// dialog closes with OK.
    /// </summary>
    public class ImportUsersForm : Form
    {
        #region Variable definition

        #region Private

        private static readonly Log _log = new Log();
        private IContainer components;
        private Panel panel1;
        private UltraPictureBox ultraPictureBox1;
        private Label label1;
        private Infragistics.Win.Misc.UltraButton buttonImport;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private Label labelSeparator;
        private Infragistics.Win.Misc.UltraButton buttonBrowse;
        private UltraTextEditor textEditorFile;
        private LinkLabel linkLabelTemplate;
        private LinkLabel linkLabelKnowledgeBase;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
	    private const string MessageBoxTitle = @"TelneLor Mobile Gateway Administration Console";
        private const string MessageSeeTemplate = " See the template file.";
        private const string FileFilter = @"CSV file (*.CSV)|*.CSV|All files (*.*)|*.*";
        /// <summary>
        /// The header and every data row must have exactly this many fields.
        /// </summary>
        private const int RequiredColumnsCount = 4;

        #endregion

        #region Public

        /// <summary>
        /// Refilled on each Import click and read by the caller after the dialog returns OK.
        /// </summary>
        public ICollection<UserInfo> ParsedUsers { get { return _parsedUsers; } }
        private ICollection<UserInfo> _parsedUsers = new List<UserInfo>();

        /// <summary>
        /// Field holder for one CSV row. Every field starts empty, never null.
        /// </summary>
        public class UserInfo
        {
            public string LoginName = string.Empty;
            public string Password = string.Empty;
            public string FullName = string.Empty;
            public string Description = string.Empty;
        }

        #endregion

        #endregion

        #region Constructors

        public ImportUsersForm()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Private methods

        #region UI interaction

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportUsersForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonImport = new Infragistics.Win.Misc.UltraButton();
            this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
            this.labelSeparator = new System.Windows.Forms.Label();
            this.buttonBrowse = new Infragistics.Win.Misc.UltraButton();
            this.textEditorFile = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.linkLabelTemplate = new System.Windows.Forms.LinkLabel();
            this.linkLabelKnowledgeBase = new System.Windows.Forms.LinkLabel();
            this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorFile)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.ultraPictureBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(480, 52);
            this.panel1.TabIndex = 60;
            // 
            // ultraPictureBox1
            // 
            this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBox1.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraPictureBox1.Image = ((object)(resources.GetObject("ultraPictureBox1.Image")));
            this.ultraPictureBox1.Location = new System.Drawing.Point(10, 10);
            this.ultraPictureBox1.Name = "ultraPictureBox1";
            this.ultraPictureBox1.ScaleImage = Infragistics.Win.ScaleImage.Never;
            this.ultraPictureBox1.Size = new System.Drawing.Size(32, 32);
            this.ultraPictureBox1.TabIndex = 0;
            this.ultraPictureBox1.UseAppStyling = false;
            this.ultraPictureBox1.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.ultraPictureBox1.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(52, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select comma delimited CSV file to import users.";
            // 
            // buttonImport
            // 
            this.buttonImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonImport.Location = new System.Drawing.Point(292, 181);
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.Size = new System.Drawing.Size(85, 28);
            this.buttonImport.TabIndex = 3;
            this.buttonImport.Text = "Import";
            this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(383, 181);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(85, 28);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // labelSeparator
            // 
            this.labelSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSeparator.BackColor = System.Drawing.Color.Black;
            this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelSeparator.Location = new System.Drawing.Point(12, 168);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(457, 2);
            this.labelSeparator.TabIndex = 63;
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(383, 65);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(85, 21);
            this.buttonBrowse.TabIndex = 1;
            this.buttonBrowse.Text = "Browse ...";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textEditorFile
            // 
            this.textEditorFile.Location = new System.Drawing.Point(89, 65);
            this.textEditorFile.Name = "textEditorFile";
            this.textEditorFile.Size = new System.Drawing.Size(288, 21);
            this.textEditorFile.TabIndex = 0;
            // 
            // linkLabelTemplate
            // 
            this.linkLabelTemplate.AutoSize = true;
            this.linkLabelTemplate.Location = new System.Drawing.Point(86, 88);
            this.linkLabelTemplate.Name = "linkLabelTemplate";
            this.linkLabelTemplate.Size = new System.Drawing.Size(123, 13);
            this.linkLabelTemplate.TabIndex = 2;
            this.linkLabelTemplate.TabStop = true;
            this.linkLabelTemplate.Text = "» Download template file";
            this.linkLabelTemplate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelTemplate_LinkClicked);
            // 
            // linkLabelKnowledgeBase
            // 
            this.linkLabelKnowledgeBase.AutoSize = true;
            this.linkLabelKnowledgeBase.Location = new System.Drawing.Point(106, 149);
            this.linkLabelKnowledgeBase.Name = "linkLabelKnowledgeBase";
            this.linkLabelKnowledgeBase.Size = new System.Drawing.Size(144, 13);
            this.linkLabelKnowledgeBase.TabIndex = 0;
            this.linkLabelKnowledgeBase.TabStop = true;
            this.linkLabelKnowledgeBase.Text = "Support Knowledge Base";
            this.linkLabelKnowledgeBase.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelKnowledgeBase_LinkClicked);
            // 
            // ultraLabel2
            // 
            this.ultraLabel2.AutoSize = true;
            this.ultraLabel2.Location = new System.Drawing.Point(10, 69);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(73, 14);
            this.ultraLabel2.TabIndex = 69;
            this.ultraLabel2.Text = "File to import:";
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.AutoSize = true;
            this.ultraLabel1.Location = new System.Drawing.Point(10, 149);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(96, 14);
            this.ultraLabel1.TabIndex = 68;
            this.ultraLabel1.Text = "For more help see";
            // 
            // ImportUsersForm
            // 
            this.AcceptButton = this.buttonImport;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(480, 221);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.linkLabelTemplate);
            this.Controls.Add(this.textEditorFile);
            this.Controls.Add(this.linkLabelKnowledgeBase);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportUsersForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import Users";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorFile)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = FileFilter;
            openFileDialog.Title = @"Select CSV file";
            DialogResult result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string fileName = openFileDialog.FileName;
                this.textEditorFile.Text = fileName;
            }
        }

        private void buttonImport_Click(object sender, EventArgs e)
        {
            string fileName = this.textEditorFile.Text;
            bool result = this.CheckFile(fileName);
            if (!result)
            {
                // The Import button's DialogResult is OK. Resetting it to None keeps the dialog
                // open so the user can correct the file.
                this.DialogResult = DialogResult.None;
                return;
            }

            result = this.ParseUsers(fileName);
            if (!result)
            {
                this.DialogResult = DialogResult.None;
            }
        }

        private bool CheckFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                MessageBox.Show(@"Please specify file to import users from.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.textEditorFile.Focus();
                return false;
            }

            // File.Exists also returns false when the path cannot be accessed, hence the wording
            // of the message.
            var canAccessFile = System.IO.File.Exists(fileName);
            if (!canAccessFile)
            {
                string msg = string.Format(@"The specified file does not exist or is not accessible{0}{1}", Environment.NewLine, fileName);
                _log.Debug(msg);
                MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.textEditorFile.Focus();
                return false;
            }

            return true;
        }

        private bool ParseUsers(string fileName)
        {
            try
            {
                // Cleared so that a retry after a failed attempt does not keep users from the
                // earlier run.
                _parsedUsers.Clear();

                _log.InfoFormat("Parsing CSV file [{0}]", fileName);
                using (var textFieldParser = new TextFieldParser(fileName))
                {
                    textFieldParser.TextFieldType = FieldType.Delimited;
                    textFieldParser.SetDelimiters(",");
                    // Quoted fields may contain commas, for example a full name such as "Smith,
                    // John".
                    textFieldParser.HasFieldsEnclosedInQuotes = true;
                    // Counts records returned by ReadFields. The header is record 1, so the first
                    // user is record 2.
                    int rowIndex = 0;
                    bool testHeaderRow = true;
                    while (!textFieldParser.EndOfData)
                    {
                        rowIndex++;
                        string[] columns = textFieldParser.ReadFields();
                        _log.DebugFormat("Parsed {0} columns on row {1}.", columns.Length, rowIndex);

                        // The first record is always treated as the header. A bad header ends the
                        // import before any user is read.
                        if (testHeaderRow)
                        {
                            testHeaderRow = false;
                            var passed = this.TestHeaderRow(columns);
                            if (passed)
                            {
                                continue;
                            }

                            return false;
                        }
                        
                        var parsedUser = this.ProcessUserRow(columns, rowIndex);
                        // A null row aborts the whole import. ProcessUserRow has already shown the
                        // reason.
                        if (parsedUser != null)
                        {
                            // The first occurrence of a login name wins. Later ones are only
                            // logged.
                            if (!this.IsParsedUserDuplicate(parsedUser))
                            {
                                _parsedUsers.Add(parsedUser);
                            }
                            else
                            {
                                _log.WarnFormat("User with login name [{0}] is already present in the CSV file. Skipping.", parsedUser.LoginName);
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    
                    // A value of 0 means an empty file, and 1 means a header with no user rows.
                    if (rowIndex <= 1)
                    {
                        _log.Info("The CSV file contains no users to import.");
                        MessageBox.Show(@"The CSV file contains no users to import.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                // Read errors, including malformed quoting from TextFieldParser, arrive here and
                // fail the import.
                _log.Error("Error parsing CSV file.", exception);
                string msg = string.Format(@"Error parsing CSV file.{0}{1}", Environment.NewLine, exception.Message);
                MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        private bool TestHeaderRow(string[] columns)
        {
            _log.Debug(@"TestHeaderRow() called.");

            // Checked before the name loop, which indexes the first four columns.
            if (columns.Length != RequiredColumnsCount)
            {
                string msg = string.Format(@"The file header must contain {0} columns but contains {1}.", RequiredColumnsCount, columns.Length);
                _log.Error(msg);
                MessageBox.Show(msg + MessageSeeTemplate, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Names must appear in exactly this order. The column order in ProcessUserRow depends
            // on it.
            string[] requiredHeaders = { @"LoginName", @"FullName", @"Password", @"Description" };
            for (int requiredHeaderIndex = 0; requiredHeaderIndex < requiredHeaders.Length; requiredHeaderIndex++)
            {
                // Ordinal comparison, so "loginname" is rejected.
                if (!string.Equals(columns[requiredHeaderIndex], requiredHeaders[requiredHeaderIndex], StringComparison.Ordinal))
                {
                    string msg = string.Format("Invalid header name '{0}' for column {1}.", columns[requiredHeaderIndex], requiredHeaderIndex + 1);
                    _log.Error(msg);
                    MessageBox.Show(msg + MessageSeeTemplate, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }

        private UserInfo ProcessUserRow(string[] columns, int rowIndex)
        {
            _log.Debug(@"ProcessUserRow() called.");

            if (columns.Length != RequiredColumnsCount)
            {
                string msg = string.Format(@"The row {0} must contain {1} columns but contains {2}.", rowIndex, RequiredColumnsCount, columns.Length);
                _log.Error(msg);
                MessageBox.Show(msg + MessageSeeTemplate, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            string loginName = columns[0];
            string fullName = columns[1];
            string password = columns[2];
            string description = columns[3];
            // The password is kept out of this log entry.
            _log.InfoFormat(@"Parsed user: loginName [{0}], fullName [{1}], description [{2}]", loginName, fullName, description);

            // Only the login name is trimmed. Full name, password and description are used as
            // read.
            loginName = loginName.Trim();
            // A 140-character login keeps its first 128 characters. The rule below checks the
            // shortened value.
            if (loginName.Length > 128)
            {
                loginName = loginName.Substring(0, 128);
            }

            RuleArgs ruleArgs = new RuleArgs(@"LoginName");
            bool result = LicensedUser.CheckLoginNameRule(loginName, ruleArgs);
            if (!result)
            {
                string msg = string.Format(
                    @"The login name '{0}' on row {1} does not meet security policy rules. Please ensure that the login name is in a valid e-mail format.",
                    loginName, 
                    rowIndex);
                _log.Error(msg);
                MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // Truncation only, with no rule check, so an empty full name is accepted.
            if (fullName.Length > 128)
            {
                fullName = fullName.Substring(0, 128);
            }

            // The password is neither trimmed nor truncated before its rule check.
            ruleArgs = new RuleArgs(@"Password");
            result = LicensedUser.CheckPasswordRule(password, ruleArgs);
            if (!result)
            {
                string msg = string.Format(@"The password on row {0} does not meet security policy rules. Please ensure that the password is at least 8 characters long.", rowIndex);
                _log.Error(msg);
                MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // The description is capped at 256 characters, twice the limit of the other text
            // fields.
            if (description.Length > 256)
            {
                description = description.Substring(0, 256);
            }

            UserInfo userInfo = new UserInfo();
            userInfo.LoginName = loginName;
            userInfo.Password = password;
            userInfo.FullName = fullName;
            userInfo.Description = description;
            return userInfo;
        }

        private bool IsParsedUserDuplicate(UserInfo userInfo)
        {
            foreach (var parsedUser in _parsedUsers)
            {
                // Ordinal match, so logins differing only in case count as different users.
                if (string.Equals(parsedUser.LoginName, userInfo.LoginName, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        private void linkLabelTemplate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Declared outside the try so the error message can name the target, which is empty if
            // the failure happens before a file is chosen.
            string filePath = string.Empty;
            try
            {
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = FileFilter;
                saveFileDialog.Title = @"Save import users template file";
                saveFileDialog.FileName = @"ImportUsersTemplate.csv";
                DialogResult result = saveFileDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    filePath = saveFileDialog.FileName;
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // The template is shipped next to the executable and copied from there.
                        string sourceFileName = Application.StartupPath + @"\ImportUsersTemplate.csv";
                        // Overwrite is allowed because the save dialog has already confirmed
                        // replacing an existing file.
                        System.IO.File.Copy(sourceFileName, filePath, overwrite: true);
                    }
                }
            }
            catch (Exception exception)
            {
                _log.Error("Error saving import users template file.", exception);
                string msg = string.Format("Could not save import users template to file {0}{1}{2}", filePath, Environment.NewLine, exception.Message);
                MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void linkLabelKnowledgeBase_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            const string url = @"http://support.example/kb/article.aspx?ID=400133";
            try
            {
                // Starting a URL opens it in the default browser. Failures are reported but never
                // close the dialog.
                Process.Start(url);
            }
            catch (Exception exception)
            {
                _log.ErrorFormat("Error opening URL [{0}]. Exception: {1}", url, exception.Message);
                string msg = string.Format("Could not open {0}{1}{2}", url, Environment.NewLine, exception.Message);
                MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #endregion
    }
}
