using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;

namespace TelneLor.MobileGateway.AdminConsole
{
    public class ChangePasswordForm : Form
    {
        private System.ComponentModel.IContainer components;
        private UltraTextEditor textEditorConfirmPassword;
        private Infragistics.Win.Misc.UltraLabel ultraLabel4;
        private UltraTextEditor textEditorNewPassword;
        private Infragistics.Win.Misc.UltraLabel ultraLabel3;
        private UltraTextEditor textEditorCurrentPassword;
        private UltraLabel ultraLabelCurrentPassword;
        private UltraTextEditor textEditorLoginName;
        private UltraLabel ultraLabelLoginName;
        private Label labelSeparator;
        private UltraButton buttonOK;
        private UltraButton buttonCancel;
        private readonly bool _administratorMode;
        private Panel panel1;
        private UltraPictureBox ultraPictureBox1;
        private Label label1;
        private UltraTextEditor textEditorFullName;
        private UltraLabel ultraLabel1;
        private UltraLabel ultraLabel2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePasswordForm));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this.textEditorConfirmPassword = new UltraTextEditor();
            this.ultraLabel4 = new UltraLabel();
            this.textEditorNewPassword = new UltraTextEditor();
            this.ultraLabel3 = new UltraLabel();
            this.textEditorCurrentPassword = new UltraTextEditor();
            this.ultraLabelCurrentPassword = new UltraLabel();
            this.textEditorLoginName = new UltraTextEditor();
            this.ultraLabelLoginName = new UltraLabel();
            this.labelSeparator = new Label();
            this.buttonOK = new UltraButton();
            this.buttonCancel = new UltraButton();
            this.panel1 = new Panel();
            this.ultraPictureBox1 = new UltraPictureBox();
            this.label1 = new Label();
            this.textEditorFullName = new UltraTextEditor();
            this.ultraLabel1 = new UltraLabel();
            this.ultraLabel2 = new UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorConfirmPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorNewPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorCurrentPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorLoginName)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorFullName)).BeginInit();
            this.SuspendLayout();
            // 
            // textEditorConfirmPassword
            // 
            this.textEditorConfirmPassword.Location = new System.Drawing.Point(118, 184);
            this.textEditorConfirmPassword.Name = "textEditorConfirmPassword";
            this.textEditorConfirmPassword.PasswordChar = '*';
            this.textEditorConfirmPassword.Size = new System.Drawing.Size(220, 21);
            this.textEditorConfirmPassword.TabIndex = 2;
            // 
            // ultraLabel4
            // 
            this.ultraLabel4.AutoSize = true;
            this.ultraLabel4.Location = new System.Drawing.Point(12, 188);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.Size = new System.Drawing.Size(100, 14);
            this.ultraLabel4.TabIndex = 12;
            this.ultraLabel4.Text = "Confirm Password:";
            // 
            // textEditorNewPassword
            // 
            this.textEditorNewPassword.Location = new System.Drawing.Point(118, 144);
            this.textEditorNewPassword.Name = "textEditorNewPassword";
            this.textEditorNewPassword.PasswordChar = '*';
            this.textEditorNewPassword.Size = new System.Drawing.Size(220, 21);
            this.textEditorNewPassword.TabIndex = 1;
            // 
            // ultraLabel3
            // 
            this.ultraLabel3.AutoSize = true;
            this.ultraLabel3.Location = new System.Drawing.Point(12, 148);
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.Size = new System.Drawing.Size(83, 14);
            this.ultraLabel3.TabIndex = 10;
            this.ultraLabel3.Text = "New Password:";
            // 
            // textEditorCurrentPassword
            // 
            appearance1.BackColorDisabled = System.Drawing.Color.LightGray;
            this.textEditorCurrentPassword.Appearance = appearance1;
            this.textEditorCurrentPassword.Location = new System.Drawing.Point(118, 116);
            this.textEditorCurrentPassword.Name = "textEditorCurrentPassword";
            this.textEditorCurrentPassword.PasswordChar = '*';
            this.textEditorCurrentPassword.Size = new System.Drawing.Size(220, 21);
            this.textEditorCurrentPassword.TabIndex = 0;
            // 
            // ultraLabelCurrentPassword
            // 
            this.ultraLabelCurrentPassword.AutoSize = true;
            this.ultraLabelCurrentPassword.Location = new System.Drawing.Point(12, 120);
            this.ultraLabelCurrentPassword.Name = "ultraLabelCurrentPassword";
            this.ultraLabelCurrentPassword.Size = new System.Drawing.Size(98, 14);
            this.ultraLabelCurrentPassword.TabIndex = 14;
            this.ultraLabelCurrentPassword.Text = "Current Password:";
            // 
            // textEditorLoginName
            // 
            this.textEditorLoginName.Location = new System.Drawing.Point(118, 62);
            this.textEditorLoginName.Name = "textEditorLoginName";
            this.textEditorLoginName.ReadOnly = true;
            this.textEditorLoginName.Size = new System.Drawing.Size(220, 21);
            this.textEditorLoginName.TabIndex = 5;
            // 
            // ultraLabelLoginName
            // 
            this.ultraLabelLoginName.AutoSize = true;
            this.ultraLabelLoginName.Location = new System.Drawing.Point(12, 66);
            this.ultraLabelLoginName.Name = "ultraLabelLoginName";
            this.ultraLabelLoginName.Size = new System.Drawing.Size(68, 14);
            this.ultraLabelLoginName.TabIndex = 16;
            this.ultraLabelLoginName.Text = "Login Name:";
            // 
            // labelSeparator
            // 
            this.labelSeparator.BackColor = System.Drawing.Color.Black;
            this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelSeparator.Location = new System.Drawing.Point(12, 217);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(330, 2);
            this.labelSeparator.TabIndex = 54;
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(120, 230);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(130, 28);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "Change Password";
            this.buttonOK.Click += new EventHandler(this.ultraButtonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(256, 230);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(85, 28);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.ultraPictureBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(353, 52);
            this.panel1.TabIndex = 58;
            // 
            // ultraPictureBox1
            // 
            this.ultraPictureBox1.BorderShadowColor = System.Drawing.Color.Empty;
            this.ultraPictureBox1.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraPictureBox1.Location = new System.Drawing.Point(10, 10);
            this.ultraPictureBox1.Name = "ultraPictureBox1";
            this.ultraPictureBox1.Size = new System.Drawing.Size(32, 32);
            this.ultraPictureBox1.TabIndex = 0;
            this.ultraPictureBox1.UseFlatMode = DefaultableBoolean.True;
            this.ultraPictureBox1.UseOsThemes = DefaultableBoolean.False;
            this.ultraPictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("ultraPictureBox1.Image")));
            this.ultraPictureBox1.ScaleImage = Infragistics.Win.ScaleImage.Never;
            this.ultraPictureBox1.UseAppStyling = false;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(52, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(291, 40);
            this.label1.TabIndex = 1;
            this.label1.Text = "Change the password for the licensed user. If you do not have administrative access, you are required to enter the selected users current password.";
            // 
            // textEditorFullName
            // 
            this.textEditorFullName.Location = new System.Drawing.Point(118, 89);
            this.textEditorFullName.Name = "textEditorFullName";
            this.textEditorFullName.ReadOnly = true;
            this.textEditorFullName.Size = new System.Drawing.Size(220, 21);
            this.textEditorFullName.TabIndex = 6;
            // 
            // ultraLabel1
            // 
            this.ultraLabel1.AutoSize = true;
            this.ultraLabel1.Location = new System.Drawing.Point(12, 93);
            this.ultraLabel1.Name = "ultraLabel1";
            this.ultraLabel1.Size = new System.Drawing.Size(59, 14);
            this.ultraLabel1.TabIndex = 61;
            this.ultraLabel1.Text = "Full Name:";
            // 
            // ultraLabel2
            // 
            appearance2.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ultraLabel2.Appearance = appearance2;
            this.ultraLabel2.AutoSize = true;
            this.ultraLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.ultraLabel2.Location = new System.Drawing.Point(116, 166);
            this.ultraLabel2.Name = "ultraLabel2";
            this.ultraLabel2.Size = new System.Drawing.Size(200, 12);
            this.ultraLabel2.TabIndex = 62;
            this.ultraLabel2.Text = "Password has to be at least 8 characters long.";
            // 
            // ChangePasswordForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(353, 270);
            this.Controls.Add(this.ultraLabel2);
            this.Controls.Add(this.textEditorFullName);
            this.Controls.Add(this.ultraLabel1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.textEditorLoginName);
            this.Controls.Add(this.ultraLabelLoginName);
            this.Controls.Add(this.textEditorCurrentPassword);
            this.Controls.Add(this.ultraLabelCurrentPassword);
            this.Controls.Add(this.textEditorConfirmPassword);
            this.Controls.Add(this.ultraLabel4);
            this.Controls.Add(this.textEditorNewPassword);
            this.Controls.Add(this.ultraLabel3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangePasswordForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Change Password";
            ((System.ComponentModel.ISupportInitialize)(this.textEditorConfirmPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorNewPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorCurrentPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorLoginName)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEditorFullName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Properties

        public string CurrentPassword
        {
            get { return this.textEditorCurrentPassword.Text; }
        }

        public string NewPassword
        {
            get { return this.textEditorNewPassword.Text; }
        }

        #endregion

        #region Constructor

        public ChangePasswordForm(string loginName, string fullName, bool administratorMode)
        {
            InitializeComponent();

            this._administratorMode = administratorMode;

            this.textEditorCurrentPassword.Enabled = !_administratorMode;
            this.textEditorLoginName.Text = loginName;
            this.textEditorFullName.Text = fullName;
        }

        #endregion

        #region General Private Event Handling

        private void ultraButtonOK_Click(object sender, EventArgs e)
        {
            string newPassword = this.textEditorNewPassword.Text;
            string confirmPassword = this.textEditorConfirmPassword.Text;

            bool valid = PasswordsValidation.ValidatePasswords(newPassword, confirmPassword, "Change Password");

            if (valid == false) {
                this.textEditorNewPassword.Text = string.Empty;
                this.textEditorConfirmPassword.Text = string.Empty;
                this.ActiveControl = this.textEditorNewPassword;

                this.DialogResult = DialogResult.None;
            }
        }

        #endregion
    }
}
