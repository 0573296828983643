/*
 * Shows a fixed-size error window for an exception and lets the user reach help before continuing
 * or ending the application. The constructor builds the controls, fills a read-only box with the
 * message of the exception and every inner exception, and labels the single button by the
 * terminate flag. Closing the form kills the current process when that flag is set. Each link
 * starts an external page or program, and any launch failure is logged and shown in a message box
 * rather than thrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace TelneLor.MobileGateway.AdminConsole
{
	public class ExceptionDialog : System.Windows.Forms.Form
	{
		private const string MessageBoxTitle = "TelneLor Mobile Gateway Administration Console";
		/// <summary>
		/// Shared by every dialog instance and used only to record failed launches from the link
		/// handlers.
		/// </summary>
		private static readonly ValteMex.Logging.Log _log = new ValteMex.Logging.Log();

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelErrorIntro;
		private System.Windows.Forms.LinkLabel linkSolarKnowledge;
		private System.Windows.Forms.LinkLabel linkContactSupport;
		private System.Windows.Forms.Label labelException;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Infragistics.Win.Misc.UltraButton buttonOk;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor textEditorMessage;
		private Infragistics.Win.Misc.UltraLabel ultraLabel3;
		private Infragistics.Win.Misc.UltraLabel ultraLabel4;
		private Infragistics.Win.Misc.UltraLabel ultraLabel5;
		private Infragistics.Win.Misc.UltraLabel ultraLabel6;
		private Infragistics.Win.Misc.UltraLabel ultraLabel7;
		private System.Windows.Forms.LinkLabel linkDiagnostics;
		private System.Windows.Forms.LinkLabel linkLogFiles;
		private System.Windows.Forms.Label labelSeparator;
		/// <summary>
		/// Set once by the constructor and read only when the form closes.
		/// </summary>
		private readonly bool _terminateApplication;

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#region " Windows Form Designer generated code "

		private void InitializeComponent()
		{
            this.labelErrorIntro = new System.Windows.Forms.Label();
            this.linkSolarKnowledge = new System.Windows.Forms.LinkLabel();
            this.linkContactSupport = new System.Windows.Forms.LinkLabel();
            this.labelException = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buttonOk = new Infragistics.Win.Misc.UltraButton();
            this.textEditorMessage = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraLabel3 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel4 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel5 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel6 = new Infragistics.Win.Misc.UltraLabel();
            this.ultraLabel7 = new Infragistics.Win.Misc.UltraLabel();
            this.linkDiagnostics = new System.Windows.Forms.LinkLabel();
            this.linkLogFiles = new System.Windows.Forms.LinkLabel();
            this.labelSeparator = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorMessage)).BeginInit();
            this.SuspendLayout();
            // 
            // labelErrorIntro
            // 
            this.labelErrorIntro.AutoSize = true;
            this.labelErrorIntro.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelErrorIntro.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.labelErrorIntro.Location = new System.Drawing.Point(50, 12);
            this.labelErrorIntro.Name = "labelErrorIntro";
            this.labelErrorIntro.Size = new System.Drawing.Size(158, 24);
            this.labelErrorIntro.TabIndex = 2;
            this.labelErrorIntro.Text = "Unexpected error";
            // 
            // linkSolarKnowledge
            // 
            this.linkSolarKnowledge.AutoSize = true;
            this.linkSolarKnowledge.LinkColor = System.Drawing.Color.Blue;
            this.linkSolarKnowledge.Location = new System.Drawing.Point(330, 118);
            this.linkSolarKnowledge.Margin = new System.Windows.Forms.Padding( 0 );
            this.linkSolarKnowledge.Name = "linkSolarKnowledge";
            this.linkSolarKnowledge.Size = new System.Drawing.Size(141, 13);
            this.linkSolarKnowledge.TabIndex = 2;
            this.linkSolarKnowledge.TabStop = true;
            this.linkSolarKnowledge.Text = "Vendor Knowledge Base";
            this.linkSolarKnowledge.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSolarKnowledge_LinkClicked);
            // 
            // linkContactSupport
            // 
            this.linkContactSupport.AutoSize = true;
            this.linkContactSupport.LinkColor = System.Drawing.Color.Blue;
            this.linkContactSupport.Location = new System.Drawing.Point(324, 158);
            this.linkContactSupport.Margin = new System.Windows.Forms.Padding( 0 );
            this.linkContactSupport.Name = "linkContactSupport";
            this.linkContactSupport.Size = new System.Drawing.Size(101, 13);
            this.linkContactSupport.TabIndex = 5;
            this.linkContactSupport.TabStop = true;
            this.linkContactSupport.Text = "Vendor Support";
            this.linkContactSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkContactSupport_LinkClicked);
            // 
            // labelException
            // 
            this.labelException.AutoSize = true;
            this.labelException.Location = new System.Drawing.Point(83, 51);
            this.labelException.Name = "labelException";
            this.labelException.Size = new System.Drawing.Size(0, 13);
            this.labelException.TabIndex = 8;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::TelneLor.MobileGateway.AdminConsole.Properties.Resources.ExceptionDialog_Error_32;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 9;
            this.pictureBox1.TabStop = false;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonOk.Location = new System.Drawing.Point(307, 201);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(165, 28);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "Exit";
            // 
            // textEditorMessage
            // 
            this.textEditorMessage.Location = new System.Drawing.Point(54, 57);
            this.textEditorMessage.Multiline = true;
            this.textEditorMessage.Name = "textEditorMessage";
            this.textEditorMessage.ReadOnly = true;
            this.textEditorMessage.Size = new System.Drawing.Size(418, 55);
            this.textEditorMessage.TabIndex = 1;
            // 
            // ultraLabel3
            // 
            this.ultraLabel3.AutoSize = true;
            this.ultraLabel3.Location = new System.Drawing.Point(54, 37);
            this.ultraLabel3.Name = "ultraLabel3";
            this.ultraLabel3.Size = new System.Drawing.Size(292, 14);
            this.ultraLabel3.TabIndex = 14;
            this.ultraLabel3.Text = "Administration console encountered an unexpected error.";
            // 
            // ultraLabel4
            // 
            this.ultraLabel4.AutoSize = true;
            this.ultraLabel4.Location = new System.Drawing.Point(54, 118);
            this.ultraLabel4.Name = "ultraLabel4";
            this.ultraLabel4.Size = new System.Drawing.Size(276, 14);
            this.ultraLabel4.TabIndex = 15;
            this.ultraLabel4.Text = "For troubleshooting steps to resolve this issue visit the";
            // 
            // ultraLabel5
            // 
            this.ultraLabel5.AutoSize = true;
            this.ultraLabel5.Location = new System.Drawing.Point(54, 138);
            this.ultraLabel5.Name = "ultraLabel5";
            this.ultraLabel5.Size = new System.Drawing.Size(260, 14);
            this.ultraLabel5.TabIndex = 16;
            this.ultraLabel5.Text = "For additional information about the error check the";
            // 
            // ultraLabel6
            // 
            this.ultraLabel6.AutoSize = true;
            this.ultraLabel6.Location = new System.Drawing.Point(54, 158);
            this.ultraLabel6.Name = "ultraLabel6";
            this.ultraLabel6.Size = new System.Drawing.Size(105, 14);
            this.ultraLabel6.TabIndex = 17;
            this.ultraLabel6.Text = "Need help? Run the";
            // 
            // ultraLabel7
            // 
            this.ultraLabel7.AutoSize = true;
            this.ultraLabel7.Location = new System.Drawing.Point(237, 158);
            this.ultraLabel7.Name = "ultraLabel7";
            this.ultraLabel7.Size = new System.Drawing.Size(88, 14);
            this.ultraLabel7.TabIndex = 18;
            this.ultraLabel7.Text = "and then contact";
            // 
            // linkDiagnostics
            // 
            this.linkDiagnostics.AutoSize = true;
            this.linkDiagnostics.LinkColor = System.Drawing.Color.Blue;
            this.linkDiagnostics.Location = new System.Drawing.Point(157, 158);
            this.linkDiagnostics.Margin = new System.Windows.Forms.Padding( 0 );
            this.linkDiagnostics.Name = "linkDiagnostics";
            this.linkDiagnostics.Size = new System.Drawing.Size(80, 13);
            this.linkDiagnostics.TabIndex = 4;
            this.linkDiagnostics.TabStop = true;
            this.linkDiagnostics.Text = "diagnostics tool";
            this.linkDiagnostics.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDiagnostics_LinkClicked);
            // 
            // linkLogFiles
            // 
            this.linkLogFiles.AutoSize = true;
            this.linkLogFiles.LinkColor = System.Drawing.Color.Blue;
            this.linkLogFiles.Location = new System.Drawing.Point(313, 138);
            this.linkLogFiles.Margin = new System.Windows.Forms.Padding( 0 );
            this.linkLogFiles.Name = "linkLogFiles";
            this.linkLogFiles.Size = new System.Drawing.Size(37, 13);
            this.linkLogFiles.TabIndex = 3;
            this.linkLogFiles.TabStop = true;
            this.linkLogFiles.Text = "log file";
            this.linkLogFiles.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLogFiles_LinkClicked);
            // 
            // labelSeparator
            // 
            this.labelSeparator.BackColor = System.Drawing.Color.Black;
            this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelSeparator.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.labelSeparator.Location = new System.Drawing.Point(12, 188);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(461, 2);
            this.labelSeparator.TabIndex = 55;
            // 
            // ExceptionDialog
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonOk;
            this.ClientSize = new System.Drawing.Size(484, 241);
            this.ControlBox = false;
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.linkLogFiles);
            this.Controls.Add(this.linkDiagnostics);
            this.Controls.Add(this.ultraLabel7);
            this.Controls.Add(this.ultraLabel6);
            this.Controls.Add(this.ultraLabel5);
            this.Controls.Add(this.ultraLabel4);
            this.Controls.Add(this.ultraLabel3);
            this.Controls.Add(this.textEditorMessage);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelException);
            this.Controls.Add(this.linkContactSupport);
            this.Controls.Add(this.linkSolarKnowledge);
            this.Controls.Add(this.labelErrorIntro);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExceptionDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = MessageBoxTitle;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExceptionDialog_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditorMessage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// The exception must not be null, because the loop reads its Message before any null test.
		/// </summary>
		public ExceptionDialog( Exception handledException, bool terminateApplication )
		{
			InitializeComponent();
			_terminateApplication = terminateApplication;
			buttonOk.Text = _terminateApplication ? "Terminate Application" : "Continue";
			// An outer message "A" wrapping an inner "B" gives "A", newline, "B", newline, so the
			// text always ends with a line break.
			var messages = String.Empty;
			do
			{
				messages += handledException.Message;
				messages += Environment.NewLine;
				handledException = handledException.InnerException;
			} while ( handledException != null );
			textEditorMessage.Text = messages;
		}

		/// <summary>
		/// The button is both accept and cancel button and the control box is hidden, so Enter, Esc
		/// and the button all close the form and reach this handler.
		/// </summary>
		private void ExceptionDialog_FormClosed( object sender, FormClosedEventArgs e )
		{
			if ( _terminateApplication )
			{
				// Kill ends the process at once, so no later handlers or shutdown code run after
				// this dialog.
				Process.GetCurrentProcess().Kill();
			}
		}

		private void linkSolarKnowledge_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				// Passing a web address to Process.Start relies on the shell to open it in the
				// default browser.
				Process.Start( "http://support.vendor.example/kb/article.aspx?ID=400134" );
			}
			catch ( Exception exception )
			{
				_log.ErrorFormat( "Error opening URL [{0}]. Exception: {1}", "http://support.vendor.example/kb/article.aspx?ID=400134", exception.Message );
				var msg = String.Format( "Could not open {0}{1}{2}", "http://support.vendor.example/kb/article.aspx?ID=400134", Environment.NewLine, exception.Message );
				MessageBox.Show( msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		private void linkLogFiles_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e )
		{
			// The log folder sits under the machine-wide application data folder, not the user's
			// profile.
			var logPath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ),
			                            "TelneLor\\MobileGateway" );
			var logFile = Path.Combine( logPath, "AdminConsole.log" );
			try
			{
				// The path is passed as Notepad's argument; only a failure to start Notepad
				// reaches the catch.
				Process.Start( "notepad.exe", logFile );
			}
			catch ( Exception exception )
			{
				_log.ErrorFormat( "Error opening log file [{0}]. Exception: {1}", logFile, exception.Message );
				var msg = String.Format( "Could not open log file {0}{1}{2}", logFile, Environment.NewLine, exception.Message );
				MessageBox.Show( msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		private void linkDiagnostics_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e )
		{
			// Declared outside the try so the catch can report it; if Path.Combine throws, the
			// message shows an empty path.
			var diagAppPath = String.Empty;
			try
			{
				diagAppPath = Path.Combine( Application.StartupPath, "VendorDiagnostics.exe" );
				Process.Start( diagAppPath );
			}
			catch ( Exception exception )
			{
				_log.ErrorFormat( "Error running diagnostics from [{0}]. Exception: {1}", diagAppPath, exception.Message );
				// Here {0} is the line break, {1} the exception text and {2} the tool path.
				var msg = String.Format( "Error running diagnostics {2}.{0}{1}{0}You can run the diagnostics tool from the Windows Start menu.", Environment.NewLine, exception.Message, diagAppPath );
				MessageBox.Show( msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}

		private void linkContactSupport_LinkClicked( object sender , LinkLabelLinkClickedEventArgs e )
		{
			try
			{
				Process.Start( "http://www.vendor.example/support/ticket/" );
			}
			catch ( Exception exception )
			{
				_log.ErrorFormat( "Error opening URL [{0}]. Exception: {1}", "http://www.vendor.example/support/ticket/", exception.Message );
				var msg = String.Format( "Could not open {0}{1}{2}", "http://www.vendor.example/support/ticket/", Environment.NewLine, exception.Message );
				MessageBox.Show( msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}
	}
}
