/*
 * A modal dialog that gathers login name, full name, password and description for a licensed user,
 * either to add one (parameterless constructor) or to edit one (constructor taking a user id). The
 * chosen constructor fixes the title, OK caption and message-box title, and the Load handler
 * applies them. Whether _userId is Guid.Empty is the mode flag read by Load and by the OK handler.
 * Clicking OK checks the trimmed login name against the business rule and then for uniqueness, and
 * in add mode also checks the two password boxes; any failure keeps the dialog open. The entered
 * values are exposed through read-only properties.
 */
using System;
using System.Windows.Forms;
using Csla.Validation;
using TelneLor.MobileGateway.BusinessObjects;

namespace TelneLor.MobileGateway.AdminConsole
{
	/// <summary>
	/// Summary description for AddorEditUserForm.
	/// </summary>
	public class AddorEditUserForm : System.Windows.Forms.Form
	{
		#region Private Vars
			/// <summary>
			/// Assigned only in the constructors and pushed onto the form in
			/// AddorEditUserForm_Load.
			/// </summary>
			readonly private string _title = string.Empty;
			readonly private string _buttonOkCaption = string.Empty;
			readonly private string _messageBoxTitle = string.Empty;
		#endregion

		#region Public Properties
			/// <summary>
            /// Gets the login name.
            /// </summary>
            /// <value>The name of the login.</value>
			public string LoginName
			{
				get 
				{ 
					// Trimmed, so it matches the value buttonOk_Click validated; the other
					// properties return text untrimmed.
					return textEditorLoginName.Text.Trim(); 
				}
			}
            /// <summary>
            /// Gets the full name.
            /// </summary>
            /// <value>The full name.</value>
			public string FullName
			{
				get { return textEditorFullName.Text; }
			}
            /// <summary>
            /// Gets the password.
            /// </summary>
            /// <value>The password.</value>
			public string Password
			{
				// In edit mode this form never fills or enables the password editors, so the text
				// here is not user input.
				get { return textEditorPassword.Text; }
			}
            /// <summary>
            /// Gets the description.
            /// </summary>
            /// <value>The description.</value>
			public string Description
			{
				get { return textEditorDescription.Text; }
			}
		#endregion

		#region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AddorEditUserForm"/> class.
        /// </summary>
		public AddorEditUserForm()
		{
			InitializeComponent();

			// _userId stays Guid.Empty, which Load and buttonOk_Click read as add mode.
			_title = "Add New User";
			_buttonOkCaption = "Add New User";
			_messageBoxTitle = "Add New User";
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="AddorEditUserForm"/> class.
        /// </summary>
        /// <param name="userId">The user id.</param>
        /// <param name="loginName">Name of the login.</param>
        /// <param name="fullName">The full name.</param>
        /// <param name="userEnabled">if set to <c>true</c> [user enabled].</param>
        /// <param name="description">The description.</param>
		public AddorEditUserForm(Guid userId, string loginName, string fullName, bool userEnabled, string description)
		{
			InitializeComponent();

			_title = "Edit Existing User";
			_messageBoxTitle = "Edit Existing User";
			_buttonOkCaption = "Save Changes";
			// A non-empty id is what switches Load and buttonOk_Click to edit behaviour;
			// Guid.Empty here would give add-mode checks under edit-mode captions.
			_userId = userId;
			
			textEditorLoginName.Text = loginName;
			textEditorFullName.Text = fullName;
			textEditorDescription.Text = description;
			// Both password boxes are locked because the OK handler checks passwords only in add
			// mode.
			textEditorPassword.Enabled = false;
			textEditorConfirmPassword.Enabled = false;
		}
		#endregion

		#region Event Handlers
        /// <summary>
        /// Handles the Load event of the AddorEditUserForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AddorEditUserForm_Load(object sender, EventArgs e)
        {
            Text = _title;
            buttonOk.Text = _buttonOkCaption;
            // The two conditions are complementary, so exactly one hint label shows.
            labelHintNewUser.Visible = (_userId == Guid.Empty);
            labelHintExistingUser.Visible = (_userId != Guid.Empty);
        }
        /// <summary>
        /// Handles the Click event of the buttonOk control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			// Trimming first means surrounding spaces affect neither the format rule nor the
			// uniqueness lookup.
			string loginName = textEditorLoginName.Text.Trim();
			bool isLoginNameValid = ValidateLoginName(loginName, _messageBoxTitle);
			if (!isLoginNameValid)
			{
				textEditorLoginName.SelectAll();
				ActiveControl = textEditorLoginName;
				// buttonOk carries DialogResult.OK from the designer, so without resetting it to
				// None the click would close the dialog despite the failed check.
				DialogResult = DialogResult.None;
				return;
			}

			// Only new users enter a password; edit mode skips this block and the dialog closes
			// with OK.
			if (_userId == Guid.Empty)
			{
				string passwordFirstTry = textEditorPassword.Text;
				string passwordSecondTry = textEditorConfirmPassword.Text;
				bool isPasswordValid = PasswordsValidation.ValidatePasswords(passwordFirstTry, passwordSecondTry, _messageBoxTitle);
				if (!isPasswordValid)
				{
					// Both boxes are cleared so the user must retype the pair rather than fix one
					// of them.
					textEditorPassword.Text = string.Empty;
					textEditorConfirmPassword.Text = string.Empty;
					ActiveControl = textEditorPassword;
					DialogResult = DialogResult.None;
					return;
				}
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Runs the static format rule first and, only if it passes, the uniqueness lookup with the
		/// name and _userId, so at most one Stop message box appears and the database lookup is
		/// skipped for malformed names.
		/// </summary>
		private bool ValidateLoginName(string loginName, string messageBoxTitle)
		{
			// The rule writes its failure text into ruleArgs.Description, which is shown as the
			// message below.
			RuleArgs ruleArgs = new RuleArgs("LoginName");
			bool isValid = LicensedUser.CheckLoginNameRule(loginName, ruleArgs);
			if (isValid == false)
			{
				MessageBox.Show(ruleArgs.Description, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}

			bool isLoginNameTaken = LicensedUser.IsLoginNameTaken(loginName, _userId);
			if (isLoginNameTaken == true)
			{
				string message = "A user with the entered login name already exists in the database. Please enter different login name.";
				MessageBox.Show(message, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}

			return true;
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so the null check is what keeps
			// this from throwing.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddorEditUserForm));
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			this.ultraLabelLoginName = new Infragistics.Win.Misc.UltraLabel();
			this.textEditorFullName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel1 = new Infragistics.Win.Misc.UltraLabel();
			this.textEditorDescription = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel2 = new Infragistics.Win.Misc.UltraLabel();
			this.textEditorPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
			this.textEditorConfirmPassword = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelHintExistingUser = new System.Windows.Forms.Label();
			this.ultraPictureBox1 = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
			this.labelHintNewUser = new System.Windows.Forms.Label();
			this.labelSeparator = new System.Windows.Forms.Label();
			this.buttonCancel = new Infragistics.Win.Misc.UltraButton();
			this.buttonOk = new Infragistics.Win.Misc.UltraButton();
			this.textEditorLoginName = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel6 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel7 = new Infragistics.Win.Misc.UltraLabel();
			this.ultraLabel8 = new Infragistics.Win.Misc.UltraLabel();
			((System.ComponentModel.ISupportInitialize)(this.textEditorFullName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditorDescription)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditorPassword)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditorConfirmPassword)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textEditorLoginName)).BeginInit();
			this.SuspendLayout();
			// 
			// ultraLabelLoginName
			// 
			this.ultraLabelLoginName.AutoSize = true;
			this.ultraLabelLoginName.Location = new System.Drawing.Point(12, 66);
			this.ultraLabelLoginName.Name = "ultraLabelLoginName";
			this.ultraLabelLoginName.Size = new System.Drawing.Size(68, 14);
			this.ultraLabelLoginName.TabIndex = 0;
			this.ultraLabelLoginName.Text = "Login Name:";
			// 
			// textEditorFullName
			// 
			this.textEditorFullName.Location = new System.Drawing.Point(118, 102);
			this.textEditorFullName.MaxLength = 128;
			this.textEditorFullName.Name = "textEditorFullName";
			this.textEditorFullName.Size = new System.Drawing.Size(220, 21);
			this.textEditorFullName.TabIndex = 1;
			// 
			// ultraLabel1
			// 
			this.ultraLabel1.AutoSize = true;
			this.ultraLabel1.Location = new System.Drawing.Point(12, 106);
			this.ultraLabel1.Name = "ultraLabel1";
			this.ultraLabel1.Size = new System.Drawing.Size(59, 14);
			this.ultraLabel1.TabIndex = 2;
			this.ultraLabel1.Text = "Full Name:";
			// 
			// textEditorDescription
			// 
			this.textEditorDescription.Location = new System.Drawing.Point(118, 209);
			this.textEditorDescription.MaxLength = 256;
			this.textEditorDescription.Multiline = true;
			this.textEditorDescription.Name = "textEditorDescription";
			this.textEditorDescription.Size = new System.Drawing.Size(220, 66);
			this.textEditorDescription.TabIndex = 5;
			// 
			// ultraLabel2
			// 
			this.ultraLabel2.AutoSize = true;
			this.ultraLabel2.Location = new System.Drawing.Point(12, 213);
			this.ultraLabel2.Name = "ultraLabel2";
			this.ultraLabel2.Size = new System.Drawing.Size(64, 14);
			this.ultraLabel2.TabIndex = 4;
			this.ultraLabel2.Text = "Description:";
			// 
			// textEditorPassword
			// 
			appearance1.BackColorDisabled = System.Drawing.Color.LightGray;
			this.textEditorPassword.Appearance = appearance1;
			this.textEditorPassword.Location = new System.Drawing.Point(118, 142);
			this.textEditorPassword.Name = "textEditorPassword";
			this.textEditorPassword.PasswordChar = '*';
			this.textEditorPassword.Size = new System.Drawing.Size(220, 21);
			this.textEditorPassword.TabIndex = 2;
			// 
			// ultraLabel3
			// 
			this.ultraLabel3.AutoSize = true;
			this.ultraLabel3.Location = new System.Drawing.Point(12, 146);
			this.ultraLabel3.Name = "ultraLabel3";
			this.ultraLabel3.Size = new System.Drawing.Size(57, 14);
			this.ultraLabel3.TabIndex = 6;
			this.ultraLabel3.Text = "Password:";
			// 
			// textEditorConfirmPassword
			// 
			appearance2.BackColorDisabled = System.Drawing.Color.LightGray;
			this.textEditorConfirmPassword.Appearance = appearance2;
			this.textEditorConfirmPassword.Location = new System.Drawing.Point(118, 182);
			this.textEditorConfirmPassword.Name = "textEditorConfirmPassword";
			this.textEditorConfirmPassword.PasswordChar = '*';
			this.textEditorConfirmPassword.Size = new System.Drawing.Size(220, 21);
			this.textEditorConfirmPassword.TabIndex = 3;
			// 
			// ultraLabel4
			// 
			this.ultraLabel4.AutoSize = true;
			this.ultraLabel4.Location = new System.Drawing.Point(12, 186);
			this.ultraLabel4.Name = "ultraLabel4";
			this.ultraLabel4.Size = new System.Drawing.Size(100, 14);
			this.ultraLabel4.TabIndex = 8;
			this.ultraLabel4.Text = "Confirm Password:";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.labelHintExistingUser);
			this.panel1.Controls.Add(this.ultraPictureBox1);
			this.panel1.Controls.Add(this.labelHintNewUser);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(353, 52);
			this.panel1.TabIndex = 36;
			// 
			// labelHintExistingUser
			// 
			this.labelHintExistingUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelHintExistingUser.Location = new System.Drawing.Point(52, 13);
			this.labelHintExistingUser.Name = "labelHintExistingUser";
			this.labelHintExistingUser.Size = new System.Drawing.Size(295, 30);
			this.labelHintExistingUser.TabIndex = 2;
			this.labelHintExistingUser.Text = "This user will be allowed to remote control computers from mobile devices with the TelneLor Mobile Client.";
			// 
			// ultraPictureBox1
			// 
			this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
			this.ultraPictureBox1.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
			this.ultraPictureBox1.Image = resources.GetObject("ultraPictureBox1.Image");
			this.ultraPictureBox1.Location = new System.Drawing.Point(10, 10);
			this.ultraPictureBox1.Name = "ultraPictureBox1";
			this.ultraPictureBox1.ScaleImage = Infragistics.Win.ScaleImage.Never;
			this.ultraPictureBox1.Size = new System.Drawing.Size(32, 32);
			this.ultraPictureBox1.TabIndex = 0;
			this.ultraPictureBox1.UseAppStyling = false;
			this.ultraPictureBox1.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			this.ultraPictureBox1.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
			// 
			// labelHintNewUser
			// 
			this.labelHintNewUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelHintNewUser.Location = new System.Drawing.Point(52, 6);
			this.labelHintNewUser.Name = "labelHintNewUser";
			this.labelHintNewUser.Size = new System.Drawing.Size(295, 40);
			this.labelHintNewUser.TabIndex = 1;
			this.labelHintNewUser.Text = "Enter the login name and password for the licensed user. This user will be allowed to remote control computers from mobile devices with the TelneLor Mobile Client.";
			// 
			// labelSeparator
			// 
			this.labelSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelSeparator.BackColor = System.Drawing.Color.Black;
			this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelSeparator.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
			this.labelSeparator.Location = new System.Drawing.Point(12, 300);
			this.labelSeparator.Name = "labelSeparator";
			this.labelSeparator.Size = new System.Drawing.Size(330, 2);
			this.labelSeparator.TabIndex = 53;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(256, 313);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(85, 28);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(129, 313);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(121, 28);
			this.buttonOk.TabIndex = 6;
			this.buttonOk.Text = "Add New User";
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// textEditorLoginName
			// 
			this.textEditorLoginName.Location = new System.Drawing.Point(118, 62);
			this.textEditorLoginName.MaxLength = 128;
			this.textEditorLoginName.Name = "textEditorLoginName";
			this.textEditorLoginName.Size = new System.Drawing.Size(220, 21);
			this.textEditorLoginName.TabIndex = 0;
			// 
			// ultraLabel5
			// 
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ultraLabel5.Appearance = appearance3;
			this.ultraLabel5.AutoSize = true;
			this.ultraLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.ultraLabel5.Location = new System.Drawing.Point(116, 84);
			this.ultraLabel5.Name = "ultraLabel5";
			this.ultraLabel5.Size = new System.Drawing.Size(195, 12);
			this.ultraLabel5.TabIndex = 63;
			this.ultraLabel5.Text = "Login name has to be a valid E-mail address.";
			// 
			// ultraLabel6
			// 
			appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ultraLabel6.Appearance = appearance4;
			this.ultraLabel6.AutoSize = true;
			this.ultraLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.ultraLabel6.Location = new System.Drawing.Point(116, 164);
			this.ultraLabel6.Name = "ultraLabel6";
			this.ultraLabel6.Size = new System.Drawing.Size(200, 12);
			this.ultraLabel6.TabIndex = 64;
			this.ultraLabel6.Text = "Password has to be at least 8 characters long.";
			// 
			// ultraLabel7
			// 
			appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ultraLabel7.Appearance = appearance5;
			this.ultraLabel7.AutoSize = true;
			this.ultraLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.ultraLabel7.Location = new System.Drawing.Point(116, 124);
			this.ultraLabel7.Name = "ultraLabel7";
			this.ultraLabel7.Size = new System.Drawing.Size(42, 12);
			this.ultraLabel7.TabIndex = 65;
			this.ultraLabel7.Text = "Optional.";
			// 
			// ultraLabel8
			// 
			appearance6.ForeColor = System.Drawing.SystemColors.GrayText;
			this.ultraLabel8.Appearance = appearance6;
			this.ultraLabel8.AutoSize = true;
			this.ultraLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
			this.ultraLabel8.Location = new System.Drawing.Point(116, 276);
			this.ultraLabel8.Name = "ultraLabel8";
			this.ultraLabel8.Size = new System.Drawing.Size(42, 12);
			this.ultraLabel8.TabIndex = 66;
			this.ultraLabel8.Text = "Optional.";
			// 
			// AddorEditUserForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(353, 353);
			this.Controls.Add(this.ultraLabel8);
			this.Controls.Add(this.ultraLabel7);
			this.Controls.Add(this.ultraLabel6);
			this.Controls.Add(this.ultraLabel5);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelSeparator);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.textEditorConfirmPassword);
			this.Controls.Add(this.ultraLabel4);
			this.Controls.Add(this.textEditorPassword);
			this.Controls.Add(this.ultraLabel3);
			this.Controls.Add(this.textEditorDescription);
			this.Controls.Add(this.ultraLabel2);
			this.Controls.Add(this.textEditorFullName);
			this.Controls.Add(this.ultraLabel1);
			this.Controls.Add(this.textEditorLoginName);
			this.Controls.Add(this.ultraLabelLoginName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddorEditUserForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add New User";
			this.Load += new System.EventHandler(this.AddorEditUserForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.textEditorFullName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditorDescription)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditorPassword)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textEditorConfirmPassword)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.textEditorLoginName)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Member Variables
			/// <summary>
			/// Required designer variable.
			/// </summary>
			private System.ComponentModel.IContainer components;
			private Infragistics.Win.Misc.UltraLabel ultraLabelLoginName;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor textEditorFullName;
        private Infragistics.Win.Misc.UltraLabel ultraLabel1;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor textEditorDescription;
        private Infragistics.Win.Misc.UltraLabel ultraLabel2;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor textEditorPassword;
        private Infragistics.Win.Misc.UltraLabel ultraLabel3;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor textEditorConfirmPassword;
        private Infragistics.Win.Misc.UltraLabel ultraLabel4;
        private System.Windows.Forms.Panel panel1;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox ultraPictureBox1;
        private System.Windows.Forms.Label labelHintNewUser;
        private System.Windows.Forms.Label labelSeparator;
        private Infragistics.Win.Misc.UltraButton buttonCancel;
        private Infragistics.Win.Misc.UltraButton buttonOk;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor textEditorLoginName;
        private Infragistics.Win.Misc.UltraLabel ultraLabel5;
        private Infragistics.Win.Misc.UltraLabel ultraLabel6;
        private Infragistics.Win.Misc.UltraLabel ultraLabel7;
        private Infragistics.Win.Misc.UltraLabel ultraLabel8;
        private System.Windows.Forms.Label labelHintExistingUser;
		#endregion

        /// <summary>
        /// Readonly and left at Guid.Empty unless the edit constructor sets it; every mode decision
        /// in the form compares against this value.
        /// </summary>
        private readonly Guid _userId = Guid.Empty;
	}
}
