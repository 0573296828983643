/*
 * Builds a fixed-size license status dialog whose main pane is RTF text built from the licenses
 * passed to the constructor. InitLicenseDetails merges licenses that share an activation key into
 * one LicInfoMerged row and sums their license amounts. It then renders each row through
 * AddTextValue, which appends one bold label/value paragraph at a time to a StringBuilder. A null
 * license array shows a placeholder block with an Unknown license type instead. The Close button
 * ends the application.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System;
using System.Text.RegularExpressions;

using ValteMex.Licensing.Framework;
using ValteMex.Licensing.Framework.LARW;
using ValteMex.Logging;
using System.Collections.Generic;

namespace ValteMex.DMG.Licensor
{
    /// <summary>
    /// Show License and serach info.
    /// </summary>
    public class MainForm : System.Windows.Forms.Form
    {
	/// <summary>
	/// May be null, in which case InitLicenseDetails renders the "could not be loaded" block
	/// instead of per-license rows.
	/// </summary>
	private IProductLicense[] _lic = null;
	private Button close;
	private PictureBox logoborder;
	private RichTextBox licenseDetails;
	private PictureBox logo;
    	private Label logoTitle;
    	private Button btnRestart;

	

        /// <summary>
        /// The array is stored first. InitLicenseDetails must run after InitializeComponent because
        /// it writes into the licenseDetails control that InitializeComponent creates.
        /// </summary>
        public MainForm(IProductLicense[] lic)
        {
	    _lic = lic;
            InitializeComponent();

	    //add license info
	    InitLicenseDetails();

	    TopMost = true;
            // Replaces the designer's placeholder title with the product name read from the
            // assembly attribute.
            Text = BuildInfo.ApplicationName;
        }

	private void logoborder_Paint(object sender, PaintEventArgs e)
	{
	    // Draws only the top and bottom etched edges, which gives the thin separator under the
	    // banner.
	    ControlPaint.DrawBorder3D(e.Graphics, logoborder.ClientRectangle, Border3DStyle.Etched, Border3DSide.Top | Border3DSide.Bottom);
	}

	private void logoborder_Resize(object sender, EventArgs e)
	{
	    // Forces a repaint so the etched edges are redrawn across the new width.
	    logoborder.Invalidate();
	}

	protected void InitLicenseDetails()
	{
	    StringBuilder sb = new StringBuilder();

	    // Opens the RTF group that the closing brace at the end of the method ends. Each
	    // AddTextValue call in between adds one paragraph.
	    sb.Append(@"{\rtf1 ");

	    if (_lic == null)
	    {
	        AddTextValue(sb, string.Format("{0} v{1}", BuildInfo.ApplicationName, LicenseInfo.VersionDisplayString), null);
	        AddTextValue(sb, null, null);
	        AddTextValue(sb, "License Type:", "Unknown");
	        AddTextValue(sb, null, "\t(The license could not be loaded)");
	    }
	    else
	    {
	        // Sums the amount of every license, including those later merged by key, so it equals
	        // the sum of the merged rows' amounts.
	        ulong totalLicenseAmount = 0;
	        List<LicInfoMerged> licInfos = new List<LicInfoMerged>();
	        foreach (IProductLicense lic in _lic)
	        {
	            ulong currentLicenseAmount = 0;
	            // A license without this feature adds 0 to both its row and the total.
	            LicenseFeature licFeature = lic.GetFeature("ValteMex.LicenseAmount");
	            if (licFeature != null)
	            {
	                currentLicenseAmount = licFeature.MaxValue;
	            }
	            totalLicenseAmount += currentLicenseAmount;
	            //check if there is already record with same activation key
	            int existingInList = -1;
	            for (int i = 0; i < licInfos.Count; i++)
	            {
	                if (licInfos[i].ActivationKey == lic.ActivationKey)
	                {
	                    existingInList = i;
	                    break;
	                }
	            }
	            //if activation key does not exist in list add it, else increment license amount
	            if (existingInList == -1)
	            {
	                LicInfoMerged licInfoObject = new LicInfoMerged();
	                // The lazy group stops at the first run of digits. For "DMG Pro 250", group 1
	                // is "DMG Pro ", so the number is dropped. A name without digits fails to
	                // match and is kept whole.
	                var regExpr = new Regex(@"(.*?)\d+", RegexOptions.Compiled);
	                var matches = regExpr.Match(lic.DisplayName);
	                licInfoObject.DisplayName = matches.Success ? matches.Groups[1].Value : lic.DisplayName;
	                licInfoObject.LicenseType = lic.LicenseType;
	                licInfoObject.ActivationKey = lic.ActivationKey;
	                licInfoObject.CustomerId = lic.CustomerId;
	                licInfoObject.ExpirationDaysLeft = lic.ExpirationDaysLeft;
	                licInfoObject.LicenseAmount = currentLicenseAmount;
	                licInfos.Add(licInfoObject);
	            }
	            else
	            {
	                // A repeated key only adds its amount: two licenses of 250 with the same key
	                // give one row of 500.
	                licInfos[existingInList].LicenseAmount += currentLicenseAmount;
	            }
	        }
	        foreach (LicInfoMerged licInfo in licInfos)
	        {
	            // Appends the merged amount to the stripped name, so "DMG Pro " with 500 becomes
	            // "DMG Pro 500". Rows of Unknown type keep the stripped name.
	            if (licInfo.LicenseType != LicenseType.Unknown)
	                licInfo.DisplayName += licInfo.LicenseAmount;
	        }
	        foreach (LicInfoMerged licInfo in licInfos)
	        {
	            AddTextValue(sb, licInfo.DisplayName, null);
	            AddTextValue(sb, null, null);
	            AddTextValue(sb, "License Type:", licInfo.LicenseType.ToString());

	            if (!String.IsNullOrEmpty(licInfo.ActivationKey))
	            {
	                AddTextValue(sb, "Activation Key:", licInfo.ActivationKey);
	            }

	            if (licInfo.CustomerId.Length > 0)
	                AddTextValue(sb, "Northbeam ID:", licInfo.CustomerId);

	            // The days-left line is written only for these three license types.
	            if (((licInfo.LicenseType == LicenseType.Trial) || (licInfo.LicenseType == LicenseType.Unknown) || (licInfo.LicenseType == LicenseType.Time)))
	            {
	                AddTextValue(sb, "Days Left:", licInfo.ExpirationDaysLeft.ToString());
	            }

	            AddTextValue(sb, "License amount:", licInfo.LicenseAmount.ToString());

	            AddTextValue(sb, null, null);
	        }
	        // With a single row the total would repeat that row's amount, so it is printed only
	        // for two or more rows.
	        if (licInfos.Count > 1)
	        {
	            AddTextValue(sb, "Total License Amount:", totalLicenseAmount.ToString());
	        }
	    }

	    sb.Append("}");
	    // Assigning Rtf replaces the control's whole content with the document built above.
	    licenseDetails.Rtf = sb.ToString();
	}

	protected void AddTextValue(StringBuilder sb, string name, string value)
	{
	    // Wraps the name in bold on/off control words. The space after each control word ends it,
	    // so it is not read as part of the text.
	    if (!string.IsNullOrEmpty(name))
	    {
	        sb.Append(@"\b " + name + @"\b0 ");
	    }

	    if (!string.IsNullOrEmpty(value))
	    {
	        sb.Append("\t" + value);
	    }

	    // Passing a null name and a null value produces an empty paragraph, which is used as a
	    // blank separator line.
	    sb.Append(@" \par"); //a new line
	}

	private void close_Click(object sender, EventArgs e)
	{
	    // Ends the message loop that Program.Main starts with Application.Run for this form.
	    Application.Exit();
	}

	private void restart_click(object sender, EventArgs e)
	{
	    throw new Exception("Code was commented out.");
	}

        private void ShowError(string caption, Exception ex)
        {
            MessageBox.Show(this, "There was an error restarting the services." + Environment.NewLine + Environment.NewLine + ex.Message,
                 caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

	/// <summary>
	/// Designer-style layout. The restart button is created hidden, and the title set here is
	/// overwritten by the constructor.
	/// </summary>
	private void InitializeComponent() {
	    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
	    this.close = new System.Windows.Forms.Button();
	    this.logoborder = new System.Windows.Forms.PictureBox();
	    this.licenseDetails = new System.Windows.Forms.RichTextBox();
	    this.logo = new System.Windows.Forms.PictureBox();
	    this.logoTitle = new System.Windows.Forms.Label();
	    this.btnRestart = new System.Windows.Forms.Button();
	    ((System.ComponentModel.ISupportInitialize)(this.logoborder)).BeginInit();
	    ((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
	    this.SuspendLayout();
	    // 
	    // close
	    // 
	    this.close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
	    this.close.BackColor = System.Drawing.SystemColors.ControlLight;
	    this.close.Location = new System.Drawing.Point(411, 254);
	    this.close.Name = "close";
	    this.close.Size = new System.Drawing.Size(75, 23);
	    this.close.TabIndex = 0;
	    this.close.Text = "Close";
	    this.close.UseVisualStyleBackColor = true;
	    this.close.Click += new System.EventHandler(this.close_Click);
	    // 
	    // logoborder
	    // 
	    this.logoborder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
		    | System.Windows.Forms.AnchorStyles.Right)));
	    this.logoborder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
	    this.logoborder.Location = new System.Drawing.Point(0, 58);
	    this.logoborder.Margin = new System.Windows.Forms.Padding(0);
	    this.logoborder.Name = "logoborder";
	    this.logoborder.Size = new System.Drawing.Size(493, 2);
	    this.logoborder.TabIndex = 3;
	    this.logoborder.TabStop = false;
	    this.logoborder.Resize += new System.EventHandler(this.logoborder_Resize);
	    this.logoborder.Paint += new System.Windows.Forms.PaintEventHandler(this.logoborder_Paint);
	    // 
	    // licenseDetails
	    // 
	    this.licenseDetails.BorderStyle = System.Windows.Forms.BorderStyle.None;
	    this.licenseDetails.Location = new System.Drawing.Point(8, 72);
	    this.licenseDetails.Name = "licenseDetails";
	    this.licenseDetails.Size = new System.Drawing.Size(478, 176);
	    this.licenseDetails.TabIndex = 4;
	    this.licenseDetails.Text = "";
	    this.licenseDetails.WordWrap = false;
	    // 
	    // logo
	    // 
	    this.logo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
	    this.logo.Image = global::ValteMex.DMG.Licensor.Properties.Resources.installer_banner;
	    this.logo.Location = new System.Drawing.Point(-2, 0);
	    this.logo.Margin = new System.Windows.Forms.Padding(0);
	    this.logo.Name = "logo";
	    this.logo.Size = new System.Drawing.Size(493, 58);
	    this.logo.TabIndex = 5;
	    this.logo.TabStop = false;
	    // 
	    // logoTitle
	    // 
	    this.logoTitle.AutoSize = true;
	    this.logoTitle.BackColor = System.Drawing.Color.Transparent;
	    this.logoTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	    this.logoTitle.Location = new System.Drawing.Point(12, 9);
	    this.logoTitle.Name = "logoTitle";
	    this.logoTitle.Size = new System.Drawing.Size(115, 17);
	    this.logoTitle.TabIndex = 6;
	    this.logoTitle.Text = "License Status";
	    // 
	    // btnRestart
	    // 
	    this.btnRestart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); this.btnRestart.BackColor = System.Drawing.SystemColors.ControlLight;  this.btnRestart.Location = new System.Drawing.Point(244, 254); this.btnRestart.Name = "btnRestart"; this.btnRestart.Size = new System.Drawing.Size(161, 23); this.btnRestart.TabIndex = 1; this.btnRestart.Text = "Restart Netflow Services"; this.btnRestart.UseVisualStyleBackColor = true; this.btnRestart.Visible = false; this.btnRestart.Click += new System.EventHandler(this.restart_click); 
	    // 
	    // MainForm
	    // 
	    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	    this.BackColor = System.Drawing.Color.White;
	    this.ClientSize = new System.Drawing.Size(491, 282);
	    this.Controls.Add(this.logoTitle);
	    this.Controls.Add(this.logo);
	    this.Controls.Add(this.licenseDetails);
	    this.Controls.Add(this.logoborder);
	    this.Controls.Add(this.btnRestart);  this.Controls.Add(this.close);
	    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
	    this.MaximizeBox = false;
	    this.MinimizeBox = false;
	    this.Name = "MainForm";
	    this.ShowIcon = false;
	    this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
	    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
	    this.Text = "<<Value set at runtime>>";
	    ((System.ComponentModel.ISupportInitialize)(this.logoborder)).EndInit();
	    ((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
	    this.ResumeLayout(false);
	    this.PerformLayout();

	}
	/// <summary>
	/// One display row per distinct activation key. LicenseAmount accumulates over every license
	/// that shares the key.
	/// </summary>
	private class LicInfoMerged
	{
	    public string DisplayName;
	    public LicenseType LicenseType;
	    public string ActivationKey;
	    public string CustomerId;
	    public int ExpirationDaysLeft;
	    public ulong LicenseAmount;

	    public LicInfoMerged() { }
	}
    }

}
