/*
 * Runs the gateway administration window, where a tree picks one of four keyed views: Summary,
 * Users, Sessions or Settings. Activating a node reloads that view's grid or tiles from the
 * business objects, shows only its tab and recomputes which ribbon tools are enabled. Ribbon
 * clicks, grid double-clicks and grid keys all route to action methods that work on the selected
 * rows. Each action saves through a business object, reloads the grid and reselects rows by their
 * ID column. The constructor records an administrator flag that gates license checks and most
 * tools. License banners refresh at load, on a thread-pool timer and when a background thread sees
 * a named event, and both off-thread paths marshal to the UI thread with Invoke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Security.AccessControl;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.AppStyling;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinToolbars;
using TelneLor.MobileGateway.AdminConsole.Properties;
using TelneLor.MobileGateway.BusinessObjects;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;
using Infragistics.Win.Misc;

namespace TelneLor.MobileGateway.AdminConsole
{
	/// <summary>
	/// Tree node keys, tab keys and switch labels share the TabKey strings, so a new view needs a
	/// node, a tab, and cases in RefreshTabContent, SetTabControlFocus and UpdateToolbarIconsState.
	/// Without those cases each of them throws ArgumentOutOfRangeException. Tool enabled state is
	/// the single permission gate: key and double-click handlers check a tool's SharedProps.Enabled
	/// before running its action.
	/// </summary>
	public class MainForm : Form
	{
		/// <summary>
		/// One logger is shared by every instance and by the timer and monitor threads.
		/// </summary>
		private static readonly Log _log = new Log();
		/// <summary>
		/// This parameterless void delegate lets Invoke take the refresh and license-change
		/// methods; inside this class it hides System.Action.
		/// </summary>
		private delegate void Action();
        /// <summary>
        /// Used as the caption of every message box and as the base of the window title, to which
        /// the constructor appends the mode text.
        /// </summary>
        private const string MessageBoxTitle = "TelneLor Mobile Gateway Administration Console";
        /// <summary>
        /// These four keys serve as tree node keys, tab keys and switch case labels. The root tree
        /// node is also keyed Summary, so activating it shows the summary.
        /// </summary>
        private const string TabKeyUsers = "Users";
        private const string TabKeySessions = "Sessions";
        private const string TabKeySettings = "Settings";
        private const string TabKeySummary = "Summary";
        /// <summary>
        /// The ribbon has a single tab. The group keys must equal the RibbonGroup keys created in
        /// InitializeComponent, because UpdateToolbarIconsState looks groups up by these strings.
        /// General has no constant because it is never hidden.
        /// </summary>
        private const string ToolbarTabKeyActions = "Actions";
        private const string ToolbarGroupKeyUsers = "Users";
        private const string ToolbarGroupKeySessions = "Sessions";
        private const string ToolbarGroupKeySettings = "Settings";
        /// <summary>
        /// Each tool key is created twice in the layout, once as the ribbon-group instance and once
        /// in the manager's Tools collection. ToolClick dispatches on these strings, and
        /// UpdateToolbarIconsState enables tools by matching them.
        /// </summary>
        private const string ToolbarToolKeyUsersEdit = "Users Edit";
		private const string ToolbarToolKeyUsersAdd = "Users Add";
		private const string ToolbarToolKeyUsersDelete = "Users Delete";
		private const string ToolbarToolKeyUsersChangePassword = "Users Change Password";
		private const string ToolbarToolKeyUsersEnable = "Users Enable";
		private const string ToolbarToolKeyUsersDisable = "Users Disable";
        private const string ToolbarToolKeyUsersImport = "Users Import";
        private const string ToolbarToolKeySessionsDetails = "Sessions Details";
		private const string ToolbarToolKeySessionsTerminate = "Sessions Terminate";
		private const string ToolbarToolKeySettingsEdit = "Settings Edit";
        private const string ToolbarToolKeyGeneralRefresh = "General Refresh";
        private const string ToolbarToolKeyGeneralLicensing = "General Licensing";
        private const string ToolbarToolKeyGeneralAbout = "General About";
        /// <summary>
        /// The boolean checkbox column in the Users and Sessions grids. Event handlers keep it
        /// equal to each row's Selected state, and its header checkbox selects or clears all rows.
        /// </summary>
        private const string ColumnKeySelect = "Select";
		private const string ColumnKeyUsersEnabled = "Enabled";
		private const string ColumnKeyUserID = "User ID";
		private const string ColumnKeyUsersLoginName = "Login Name";
		private const string ColumnKeyUsersFullName = "Display Name";
		private const string ColumnKeyUsersDescription = "Description";
		private const string ColumnKeyUsersPasswordChanged = "Last Password Change";
		/// <summary>
		/// The session column keys are separate from the user keys even where the text is equal.
		/// Both grids use "Login Name", and they cannot clash because each grid has its own band.
		/// </summary>
		private const string ColumnKeySessionsID = "Session ID";
		private const string ColumnKeySessionsGatewayUser = "Login Name";
		private const string ColumnKeySessionsMobileClientIP = "Source IP";
		private const string ColumnKeySessionsHost = "Target";
		private const string ColumnKeySessionsStartTime = "Start Time";
		private const string ColumnKeySessionsLastActivity = "Last Activity";
		private const string ColumnKeySessionsSendReceived = "Traffic";
		/// <summary>
		/// The hidden Settings column holding the setting's internal name, which
		/// EditSelectedSetting uses to load the setting. The visible name column is keyed "Display
		/// Name".
		/// </summary>
		private const string ColumnKeySettingsID = "Name";
		private const string ColumnKeySettingsName = "Display Name";
		private const string ColumnKeySettingsValue = "Value";
        /// <summary>
        /// The node activated on Load and focused on Shown, so the Users grid is loaded first.
        /// </summary>
        private const string DefaultSelectedNodeKey = "Users";
		/// <summary>
		/// Assigned only inside the constructor's try block. If anything throws before that
		/// assignment, the flag stays false and the console runs in non-administrator mode.
		/// </summary>
		private readonly bool _administratorMode;
        /// <summary>
        /// 600000 ms is ten minutes. It is used both as the first delay and as the repeat period of
        /// the banner timer.
        /// </summary>
        private const int RefreshNotificationBannersInterval = 600000;
        /// <summary>
        /// The callback runs on a thread-pool thread, not the UI thread, so it must marshal through
        /// Invoke. Dispose stops the timer.
        /// </summary>
        private readonly System.Threading.Timer _refreshNotificationBannersTimer;

        /// <summary>
        /// This container owns the data sources and the toolbars manager, which are created with it
        /// in InitializeComponent and disposed with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Both banners dock to the top of the main panel above the split container. The
        /// constructor hides them, and RefreshBanner decides their visibility from the license
        /// information.
        /// </summary>
        private TelneLor.MobileGateway.AdminConsole.EvaluationNoticeBar evaluationNoticeBar;
        private TelneLor.MobileGateway.AdminConsole.MaintenanceNoticeBar maintenanceNoticeBar;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraMainToolbarsManager;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainApp_Toolbars_Dock_Area_1_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainApp_Toolbars_Dock_Area_1_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainApp_Toolbars_Dock_Area_1_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainApp_Toolbars_Dock_Area_1_Bottom;
        private System.Windows.Forms.SplitContainer splitContainerMain;
        private Infragistics.Win.UltraWinTree.UltraTree ultraTreeGatewayManagement;
        /// <summary>
        /// Each data source holds rows as object arrays whose element order must match the column
        /// order added in InitializeComponent. The grids bind to these sources, not to business
        /// objects.
        /// </summary>
        private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSourceUsers;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSourceSessions;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSourceSettings;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl ultraTabControlGatewayManagement;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControlSummary;
        /// <summary>
        /// The tiles' content comes from their captions and labels rather than their field names.
        /// TileMaintenanceExpiration shows connected mobile clients, TileLicensedUsersCount shows
        /// license seats, and TileLicenseSeatsCount shows total bytes.
        /// </summary>
        private Infragistics.Win.Misc.UltraTilePanel TilePanelSummary;
        private Infragistics.Win.Misc.UltraTile TileGatewayStatus;
        private Infragistics.Win.Misc.UltraTile TileActiveSessions;
        private Infragistics.Win.Misc.UltraTile TileMaintenanceExpiration;
        private Infragistics.Win.Misc.UltraTile TileUsersCount;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControlUsers;
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGridUsers;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControlSessions;
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGridSessions;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl ultraTabPageControlSettings;
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGridSettings;
        private Infragistics.Win.Misc.UltraPanel ultraPanelMain;
        private Infragistics.Win.Misc.UltraTile TileLicensedUsersCount;
        private Infragistics.Win.Misc.UltraTile TileLicenseSeatsCount;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Every summary label starts as "N/A". RefreshTabSummary sets them, or resets them all to
        /// "N/A" on failure.
        /// </summary>
        private System.Windows.Forms.Label labelSummaryGatewayStatus;
        private System.Windows.Forms.SplitContainer splitContainer4;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Label labelSummaryActiveSessionsCount;
        private System.Windows.Forms.Label labelSummaryTotalBytes;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private System.Windows.Forms.SplitContainer splitContainer6;
        private System.Windows.Forms.SplitContainer splitContainer7;
        private System.Windows.Forms.Label labelSummaryConnectedMobileClients;
        private System.Windows.Forms.Label labelSummaryUsersCount;
        private System.Windows.Forms.Label labelSummaryLicenseSeatsCount;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox6;

        /// <summary>
        /// Besides the components, this disposes the banner timer, which the container does not
        /// own. A callback already running may still call Invoke on the disposed form, and the tick
        /// handler catches that.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing && (_refreshNotificationBannersTimer != null))
			{
				_refreshNotificationBannersTimer.Dispose();
			}
			base.Dispose(disposing);
		}

        #region InitializeComponent()

        /// <summary>
        /// Builds the whole layout: four tab pages, three grids bound to data sources, the ribbon
        /// with one tab of four groups, the tree and the notice banners. It also wires the event
        /// handlers. Grid columns and data columns are matched by key, so renaming a key constant
        /// changes both sides. Inactive tab pages sit at -10000,-10000 until the tab control shows
        /// them.
        /// </summary>
        private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeyUserID);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Login Name", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Display Name");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeyUsersDescription);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeyUsersEnabled);
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EnabledIcon");
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Creation Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Last Modified");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeyUsersPasswordChanged);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySelect);
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeyUserID);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn14 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Login Name");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn15 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Display Name");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn16 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeyUsersDescription);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn17 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeyUsersEnabled);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn18 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("EnabledIcon");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn19 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Creation Date");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn20 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Last Modified");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn21 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeyUsersPasswordChanged);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn22 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySelect);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySessionsID);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Login Name");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySessionsMobileClientIP);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySessionsHost, -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySessionsStartTime);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySessionsLastActivity);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySessionsSendReceived);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySelect);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn23 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySessionsID);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn24 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Login Name");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn25 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySessionsMobileClientIP);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn26 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySessionsHost);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn27 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySessionsStartTime);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn28 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySessionsLastActivity);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn29 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySessionsSendReceived);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn30 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySelect);
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand3 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Display Name", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySettingsValue);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn(ColumnKeySettingsID);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn31 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Display Name");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn32 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySettingsValue);
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn33 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn(ColumnKeySettingsID);
            Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab1 = new Infragistics.Win.UltraWinToolbars.RibbonTab(ToolbarTabKeyActions);
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup1 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Users");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool16 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersEdit);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool13 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersAdd);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool14 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersDelete);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool15 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersChangePassword);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool17 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersEnable);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool18 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersDisable);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool19 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersImport);
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup2 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Sessions");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool20 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeySessionsDetails);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool21 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeySessionsTerminate);
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup3 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("Settings");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool22 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeySettingsEdit);
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup4 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("General");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool23 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyGeneralRefresh);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool24 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyGeneralLicensing);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool25 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyGeneralAbout);
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersAdd);
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersDelete);
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersEdit);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersChangePassword);
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersEnable);
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeySessionsTerminate);
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeySessionsDetails);
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyGeneralRefresh);
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool9 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyGeneralAbout);
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool10 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeySettingsEdit);
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool11 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersDisable);
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool12 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyGeneralLicensing);
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool26 = new Infragistics.Win.UltraWinToolbars.ButtonTool(ToolbarToolKeyUsersImport);
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode1 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode2 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.Override override3 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode3 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.Override override4 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode4 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.Override override5 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.UltraTreeNode ultraTreeNode5 = new Infragistics.Win.UltraWinTree.UltraTreeNode();
            Infragistics.Win.UltraWinTree.Override override6 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override override1 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTree.Override override2 = new Infragistics.Win.UltraWinTree.Override();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab6 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab1 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab7 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinTabControl.UltraTab ultraTab8 = new Infragistics.Win.UltraWinTabControl.UltraTab();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            this.ultraTabPageControlSummary = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.TilePanelSummary = new Infragistics.Win.Misc.UltraTilePanel();
            this.TileGatewayStatus = new Infragistics.Win.Misc.UltraTile();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelSummaryGatewayStatus = new System.Windows.Forms.Label();
            this.TileActiveSessions = new Infragistics.Win.Misc.UltraTile();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.labelSummaryActiveSessionsCount = new System.Windows.Forms.Label();
            this.TileMaintenanceExpiration = new Infragistics.Win.Misc.UltraTile();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.labelSummaryConnectedMobileClients = new System.Windows.Forms.Label();
            this.TileUsersCount = new Infragistics.Win.Misc.UltraTile();
            this.splitContainer6 = new System.Windows.Forms.SplitContainer();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.labelSummaryUsersCount = new System.Windows.Forms.Label();
            this.TileLicensedUsersCount = new Infragistics.Win.Misc.UltraTile();
            this.splitContainer7 = new System.Windows.Forms.SplitContainer();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.labelSummaryLicenseSeatsCount = new System.Windows.Forms.Label();
            this.TileLicenseSeatsCount = new Infragistics.Win.Misc.UltraTile();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelSummaryTotalBytes = new System.Windows.Forms.Label();
            this.ultraTabPageControlUsers = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraGridUsers = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraDataSourceUsers = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.ultraTabPageControlSessions = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraGridSessions = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraDataSourceSessions = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.ultraTabPageControlSettings = new Infragistics.Win.UltraWinTabControl.UltraTabPageControl();
            this.ultraGridSettings = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ultraDataSourceSettings = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this._MainApp_Toolbars_Dock_Area_1_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraMainToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._MainApp_Toolbars_Dock_Area_1_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainApp_Toolbars_Dock_Area_1_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MainApp_Toolbars_Dock_Area_1_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.splitContainerMain = new System.Windows.Forms.SplitContainer();
            this.ultraTreeGatewayManagement = new Infragistics.Win.UltraWinTree.UltraTree();
            this.ultraTabControlGatewayManagement = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.ultraTabSharedControlsPage1 = new Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage();
            this.ultraPanelMain = new Infragistics.Win.Misc.UltraPanel();
            this.evaluationNoticeBar = new TelneLor.MobileGateway.AdminConsole.EvaluationNoticeBar();
            this.maintenanceNoticeBar = new TelneLor.MobileGateway.AdminConsole.MaintenanceNoticeBar();
            this.ultraTabPageControlSummary.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TilePanelSummary)).BeginInit();
            this.TilePanelSummary.SuspendLayout();
            this.TileGatewayStatus.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.TileActiveSessions.SuspendLayout();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.TileMaintenanceExpiration.SuspendLayout();
            this.splitContainer5.Panel1.SuspendLayout();
            this.splitContainer5.Panel2.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.TileUsersCount.SuspendLayout();
            this.splitContainer6.Panel1.SuspendLayout();
            this.splitContainer6.Panel2.SuspendLayout();
            this.splitContainer6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.TileLicensedUsersCount.SuspendLayout();
            this.splitContainer7.Panel1.SuspendLayout();
            this.splitContainer7.Panel2.SuspendLayout();
            this.splitContainer7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.TileLicenseSeatsCount.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.ultraTabPageControlUsers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridUsers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceUsers)).BeginInit();
            this.ultraTabPageControlSessions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridSessions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceSessions)).BeginInit();
            this.ultraTabPageControlSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraMainToolbarsManager)).BeginInit();
            this.splitContainerMain.Panel1.SuspendLayout();
            this.splitContainerMain.Panel2.SuspendLayout();
            this.splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeGatewayManagement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControlGatewayManagement)).BeginInit();
            this.ultraTabControlGatewayManagement.SuspendLayout();
            this.ultraPanelMain.ClientArea.SuspendLayout();
            this.ultraPanelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTabPageControlSummary
            // 
            this.ultraTabPageControlSummary.Controls.Add(this.TilePanelSummary);
            this.ultraTabPageControlSummary.Location = new System.Drawing.Point(0, 22);
            this.ultraTabPageControlSummary.Name = "ultraTabPageControlSummary";
            this.ultraTabPageControlSummary.Size = new System.Drawing.Size(850, 427);
            appearance3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(157)))), ((int)(((byte)(189)))));
            this.TilePanelSummary.Appearance = appearance3;
            this.TilePanelSummary.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.TilePanelSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TilePanelSummary.Location = new System.Drawing.Point(0, 0);
            this.TilePanelSummary.MaximumVisibleLargeTiles = 1;
            this.TilePanelSummary.Name = "TilePanelSummary";
            this.TilePanelSummary.NormalModeDimensions = new System.Drawing.Size(3, 2);
            this.TilePanelSummary.Size = new System.Drawing.Size(850, 427);
            this.TilePanelSummary.TabIndex = 0;
            this.TilePanelSummary.Tiles.Add(this.TileGatewayStatus);
            this.TilePanelSummary.Tiles.Add(this.TileActiveSessions);
            this.TilePanelSummary.Tiles.Add(this.TileMaintenanceExpiration);
            this.TilePanelSummary.Tiles.Add(this.TileUsersCount);
            this.TilePanelSummary.Tiles.Add(this.TileLicensedUsersCount);
            this.TilePanelSummary.Tiles.Add(this.TileLicenseSeatsCount);
            this.TilePanelSummary.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.TilePanelSummary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TilePanelSummary_KeyDown);
            // 
            // TileGatewayStatus
            // 
            this.TileGatewayStatus.AllowMoving = false;
            this.TileGatewayStatus.Caption = "Gateway Status";
            this.TileGatewayStatus.Control = this.splitContainer2;
            this.TileGatewayStatus.Controls.Add(this.splitContainer2);
            this.TileGatewayStatus.Name = "TileGatewayStatus";
            this.TileGatewayStatus.PositionInNormalMode = new System.Drawing.Point(0, 0);
            this.TileGatewayStatus.Settings.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            appearance4.TextVAlignAsString = "Middle";
            this.TileGatewayStatus.Settings.HeaderAppearance = appearance4;
            this.TileGatewayStatus.Settings.HeaderExtent = 25;
            this.TileGatewayStatus.Settings.ShowCloseButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileGatewayStatus.Settings.ShowStateChangeButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileGatewayStatus.Settings.ShowTileShadow = Infragistics.Win.DefaultableBoolean.False;
            this.TileGatewayStatus.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(2, 27);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.pictureBox1);
            this.splitContainer2.Panel1MinSize = 50;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.labelSummaryGatewayStatus);
            this.splitContainer2.Size = new System.Drawing.Size(265, 168);
            this.splitContainer2.SplitterDistance = 135;
            this.splitContainer2.SplitterWidth = 1;
            this.splitContainer2.TabIndex = 0;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = TelneLor.MobileGateway.AdminConsole.Properties.Resources.Summary_Gateway_status;
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(265, 135);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // labelSummaryGatewayStatus
            // 
            this.labelSummaryGatewayStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSummaryGatewayStatus.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryGatewayStatus.ForeColor = System.Drawing.Color.DimGray;
            this.labelSummaryGatewayStatus.Location = new System.Drawing.Point(0, 0);
            this.labelSummaryGatewayStatus.Name = "labelSummaryGatewayStatus";
            this.labelSummaryGatewayStatus.Size = new System.Drawing.Size(265, 32);
            this.labelSummaryGatewayStatus.TabIndex = 0;
            this.labelSummaryGatewayStatus.Text = "N/A";
            this.labelSummaryGatewayStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // TileActiveSessions
            // 
            this.TileActiveSessions.AllowMoving = false;
            this.TileActiveSessions.Caption = "Active Sessions Count";
            this.TileActiveSessions.Control = this.splitContainer4;
            this.TileActiveSessions.Controls.Add(this.splitContainer4);
            this.TileActiveSessions.Name = "TileActiveSessions";
            this.TileActiveSessions.PositionInNormalMode = new System.Drawing.Point(1, 0);
            this.TileActiveSessions.Settings.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            appearance5.TextVAlignAsString = "Middle";
            this.TileActiveSessions.Settings.HeaderAppearance = appearance5;
            this.TileActiveSessions.Settings.HeaderExtent = 25;
            this.TileActiveSessions.Settings.ShowCloseButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileActiveSessions.Settings.ShowStateChangeButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileActiveSessions.Settings.ShowTileShadow = Infragistics.Win.DefaultableBoolean.False;
            this.TileActiveSessions.TabIndex = 1;
            // 
            // splitContainer4
            // 
            this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer4.IsSplitterFixed = true;
            this.splitContainer4.Location = new System.Drawing.Point(2, 27);
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer4.Panel1
            // 
            this.splitContainer4.Panel1.Controls.Add(this.pictureBox3);
            this.splitContainer4.Panel1MinSize = 50;
            // 
            // splitContainer4.Panel2
            // 
            this.splitContainer4.Panel2.Controls.Add(this.labelSummaryActiveSessionsCount);
            this.splitContainer4.Size = new System.Drawing.Size(265, 168);
            this.splitContainer4.SplitterDistance = 135;
            this.splitContainer4.SplitterWidth = 1;
            this.splitContainer4.TabIndex = 0;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackgroundImage = TelneLor.MobileGateway.AdminConsole.Properties.Resources.Summary_Active_Sessions_Count;
            this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox3.Location = new System.Drawing.Point(0, 0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(265, 135);
            this.pictureBox3.TabIndex = 0;
            this.pictureBox3.TabStop = false;
            // 
            // labelSummaryActiveSessionsCount
            // 
            this.labelSummaryActiveSessionsCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSummaryActiveSessionsCount.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryActiveSessionsCount.ForeColor = System.Drawing.Color.DimGray;
            this.labelSummaryActiveSessionsCount.Location = new System.Drawing.Point(0, 0);
            this.labelSummaryActiveSessionsCount.Name = "labelSummaryActiveSessionsCount";
            this.labelSummaryActiveSessionsCount.Size = new System.Drawing.Size(265, 32);
            this.labelSummaryActiveSessionsCount.TabIndex = 0;
            this.labelSummaryActiveSessionsCount.Text = "N/A";
            this.labelSummaryActiveSessionsCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // TileMaintenanceExpiration
            // 
            this.TileMaintenanceExpiration.AllowMoving = false;
            this.TileMaintenanceExpiration.Caption = "Connected Mobile Clients";
            this.TileMaintenanceExpiration.Control = this.splitContainer5;
            this.TileMaintenanceExpiration.Controls.Add(this.splitContainer5);
            this.TileMaintenanceExpiration.Name = "TileMaintenanceExpiration";
            this.TileMaintenanceExpiration.PositionInNormalMode = new System.Drawing.Point(2, 0);
            this.TileMaintenanceExpiration.Settings.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            appearance6.TextVAlignAsString = "Middle";
            this.TileMaintenanceExpiration.Settings.HeaderAppearance = appearance6;
            this.TileMaintenanceExpiration.Settings.HeaderExtent = 25;
            this.TileMaintenanceExpiration.Settings.ShowCloseButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileMaintenanceExpiration.Settings.ShowStateChangeButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileMaintenanceExpiration.Settings.ShowTileShadow = Infragistics.Win.DefaultableBoolean.False;
            this.TileMaintenanceExpiration.TabIndex = 2;
            // 
            // splitContainer5
            // 
            this.splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer5.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer5.IsSplitterFixed = true;
            this.splitContainer5.Location = new System.Drawing.Point(2, 27);
            this.splitContainer5.Name = "splitContainer5";
            this.splitContainer5.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer5.Panel1
            // 
            this.splitContainer5.Panel1.Controls.Add(this.pictureBox4);
            this.splitContainer5.Panel1MinSize = 50;
            // 
            // splitContainer5.Panel2
            // 
            this.splitContainer5.Panel2.Controls.Add(this.labelSummaryConnectedMobileClients);
            this.splitContainer5.Size = new System.Drawing.Size(265, 168);
            this.splitContainer5.SplitterDistance = 135;
            this.splitContainer5.SplitterWidth = 1;
            this.splitContainer5.TabIndex = 0;
            // 
            // pictureBox4
            // 
            this.pictureBox4.BackgroundImage = TelneLor.MobileGateway.AdminConsole.Properties.Resources.Summary_Connected_Mobile_Clients;
            this.pictureBox4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox4.Location = new System.Drawing.Point(0, 0);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(265, 135);
            this.pictureBox4.TabIndex = 0;
            this.pictureBox4.TabStop = false;
            // 
            // labelSummaryConnectedMobileClients
            // 
            this.labelSummaryConnectedMobileClients.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSummaryConnectedMobileClients.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryConnectedMobileClients.ForeColor = System.Drawing.Color.DimGray;
            this.labelSummaryConnectedMobileClients.Location = new System.Drawing.Point(0, 0);
            this.labelSummaryConnectedMobileClients.Name = "labelSummaryConnectedMobileClients";
            this.labelSummaryConnectedMobileClients.Size = new System.Drawing.Size(265, 32);
            this.labelSummaryConnectedMobileClients.TabIndex = 0;
            this.labelSummaryConnectedMobileClients.Text = "N/A";
            this.labelSummaryConnectedMobileClients.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // TileUsersCount
            // 
            this.TileUsersCount.AllowMoving = false;
            this.TileUsersCount.Caption = "Enabled Users Count";
            this.TileUsersCount.Control = this.splitContainer6;
            this.TileUsersCount.Controls.Add(this.splitContainer6);
            this.TileUsersCount.Name = "TileUsersCount";
            this.TileUsersCount.PositionInNormalMode = new System.Drawing.Point(0, 1);
            this.TileUsersCount.Settings.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            appearance17.TextVAlignAsString = "Middle";
            this.TileUsersCount.Settings.HeaderAppearance = appearance17;
            this.TileUsersCount.Settings.HeaderExtent = 25;
            this.TileUsersCount.Settings.ShowCloseButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileUsersCount.Settings.ShowStateChangeButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileUsersCount.Settings.ShowTileShadow = Infragistics.Win.DefaultableBoolean.False;
            this.TileUsersCount.TabIndex = 3;
            // 
            // splitContainer6
            // 
            this.splitContainer6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer6.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer6.IsSplitterFixed = true;
            this.splitContainer6.Location = new System.Drawing.Point(2, 27);
            this.splitContainer6.Name = "splitContainer6";
            this.splitContainer6.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer6.Panel1
            // 
            this.splitContainer6.Panel1.Controls.Add(this.pictureBox5);
            this.splitContainer6.Panel1MinSize = 50;
            // 
            // splitContainer6.Panel2
            // 
            this.splitContainer6.Panel2.Controls.Add(this.labelSummaryUsersCount);
            this.splitContainer6.Size = new System.Drawing.Size(265, 168);
            this.splitContainer6.SplitterDistance = 135;
            this.splitContainer6.SplitterWidth = 1;
            this.splitContainer6.TabIndex = 0;
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackgroundImage = TelneLor.MobileGateway.AdminConsole.Properties.Resources.Summary_Users_Count;
            this.pictureBox5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox5.Location = new System.Drawing.Point(0, 0);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(265, 135);
            this.pictureBox5.TabIndex = 0;
            this.pictureBox5.TabStop = false;
            // 
            // labelSummaryUsersCount
            // 
            this.labelSummaryUsersCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSummaryUsersCount.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryUsersCount.ForeColor = System.Drawing.Color.DimGray;
            this.labelSummaryUsersCount.Location = new System.Drawing.Point(0, 0);
            this.labelSummaryUsersCount.Name = "labelSummaryUsersCount";
            this.labelSummaryUsersCount.Size = new System.Drawing.Size(265, 32);
            this.labelSummaryUsersCount.TabIndex = 0;
            this.labelSummaryUsersCount.Text = "N/A";
            this.labelSummaryUsersCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // TileLicensedUsersCount
            // 
            this.TileLicensedUsersCount.AllowMoving = false;
            this.TileLicensedUsersCount.Caption = "License Seats Count";
            this.TileLicensedUsersCount.Control = this.splitContainer7;
            this.TileLicensedUsersCount.Controls.Add(this.splitContainer7);
            this.TileLicensedUsersCount.Name = "TileLicensedUsersCount";
            this.TileLicensedUsersCount.PositionInNormalMode = new System.Drawing.Point(1, 1);
            this.TileLicensedUsersCount.Settings.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            appearance18.TextVAlignAsString = "Middle";
            this.TileLicensedUsersCount.Settings.HeaderAppearance = appearance18;
            this.TileLicensedUsersCount.Settings.HeaderExtent = 25;
            this.TileLicensedUsersCount.Settings.ShowCloseButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileLicensedUsersCount.Settings.ShowStateChangeButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileLicensedUsersCount.Settings.ShowTileShadow = Infragistics.Win.DefaultableBoolean.False;
            this.TileLicensedUsersCount.TabIndex = 4;
            // 
            // splitContainer7
            // 
            this.splitContainer7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer7.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer7.IsSplitterFixed = true;
            this.splitContainer7.Location = new System.Drawing.Point(2, 27);
            this.splitContainer7.Name = "splitContainer7";
            this.splitContainer7.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer7.Panel1
            // 
            this.splitContainer7.Panel1.Controls.Add(this.pictureBox6);
            this.splitContainer7.Panel1MinSize = 50;
            // 
            // splitContainer7.Panel2
            // 
            this.splitContainer7.Panel2.Controls.Add(this.labelSummaryLicenseSeatsCount);
            this.splitContainer7.Size = new System.Drawing.Size(265, 168);
            this.splitContainer7.SplitterDistance = 135;
            this.splitContainer7.SplitterWidth = 1;
            this.splitContainer7.TabIndex = 0;
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackgroundImage = TelneLor.MobileGateway.AdminConsole.Properties.Resources.Summary_License_Seats_Count;
            this.pictureBox6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox6.Location = new System.Drawing.Point(0, 0);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(265, 135);
            this.pictureBox6.TabIndex = 0;
            this.pictureBox6.TabStop = false;
            // 
            // labelSummaryLicenseSeatsCount
            // 
            this.labelSummaryLicenseSeatsCount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSummaryLicenseSeatsCount.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryLicenseSeatsCount.ForeColor = System.Drawing.Color.DimGray;
            this.labelSummaryLicenseSeatsCount.Location = new System.Drawing.Point(0, 0);
            this.labelSummaryLicenseSeatsCount.Name = "labelSummaryLicenseSeatsCount";
            this.labelSummaryLicenseSeatsCount.Size = new System.Drawing.Size(265, 32);
            this.labelSummaryLicenseSeatsCount.TabIndex = 0;
            this.labelSummaryLicenseSeatsCount.Text = "N/A";
            this.labelSummaryLicenseSeatsCount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // TileLicenseSeatsCount
            // 
            this.TileLicenseSeatsCount.AllowMoving = false;
            this.TileLicenseSeatsCount.Caption = "Total Bytes Sent/Received";
            this.TileLicenseSeatsCount.Control = this.splitContainer3;
            this.TileLicenseSeatsCount.Controls.Add(this.splitContainer3);
            this.TileLicenseSeatsCount.Name = "TileLicenseSeatsCount";
            this.TileLicenseSeatsCount.PositionInNormalMode = new System.Drawing.Point(2, 1);
            this.TileLicenseSeatsCount.Settings.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            appearance21.TextVAlignAsString = "Middle";
            this.TileLicenseSeatsCount.Settings.HeaderAppearance = appearance21;
            this.TileLicenseSeatsCount.Settings.HeaderExtent = 25;
            this.TileLicenseSeatsCount.Settings.ShowCloseButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileLicenseSeatsCount.Settings.ShowStateChangeButton = Infragistics.Win.DefaultableBoolean.False;
            this.TileLicenseSeatsCount.Settings.ShowTileShadow = Infragistics.Win.DefaultableBoolean.False;
            this.TileLicenseSeatsCount.TabIndex = 5;
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer3.IsSplitterFixed = true;
            this.splitContainer3.Location = new System.Drawing.Point(2, 27);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.pictureBox2);
            this.splitContainer3.Panel1MinSize = 50;
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.labelSummaryTotalBytes);
            this.splitContainer3.Size = new System.Drawing.Size(265, 168);
            this.splitContainer3.SplitterDistance = 135;
            this.splitContainer3.SplitterWidth = 1;
            this.splitContainer3.TabIndex = 0;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackgroundImage = TelneLor.MobileGateway.AdminConsole.Properties.Resources.Summary_Total_Sent_Received;
            this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox2.Location = new System.Drawing.Point(0, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(265, 135);
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // labelSummaryTotalBytes
            // 
            this.labelSummaryTotalBytes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSummaryTotalBytes.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSummaryTotalBytes.ForeColor = System.Drawing.Color.DimGray;
            this.labelSummaryTotalBytes.Location = new System.Drawing.Point(0, 0);
            this.labelSummaryTotalBytes.Name = "labelSummaryTotalBytes";
            this.labelSummaryTotalBytes.Size = new System.Drawing.Size(265, 32);
            this.labelSummaryTotalBytes.TabIndex = 0;
            this.labelSummaryTotalBytes.Text = "N/A";
            this.labelSummaryTotalBytes.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ultraTabPageControlUsers
            // 
            this.ultraTabPageControlUsers.Controls.Add(this.ultraGridUsers);
            this.ultraTabPageControlUsers.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControlUsers.Name = "ultraTabPageControlUsers";
            this.ultraTabPageControlUsers.Size = new System.Drawing.Size(850, 402);
            // 
            // ultraGridUsers
            // 
            this.ultraGridUsers.DataSource = this.ultraDataSourceUsers;
            this.ultraGridUsers.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn8.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn8.Header.VisiblePosition = 9;
            ultraGridColumn8.Hidden = true;
            ultraGridColumn8.Width = 104;
            ultraGridColumn9.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn9.Header.VisiblePosition = 1;
            ultraGridColumn9.Width = 148;
            ultraGridColumn10.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn10.Header.Caption = "Full Name";
            ultraGridColumn10.Header.VisiblePosition = 4;
            ultraGridColumn10.Width = 188;
            ultraGridColumn11.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn11.Header.VisiblePosition = 5;
            ultraGridColumn11.Width = 294;
            ultraGridColumn12.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance19.ImageHAlign = Infragistics.Win.HAlign.Left;
            appearance19.ImageVAlign = Infragistics.Win.VAlign.Middle;
            ultraGridColumn12.CellAppearance = appearance19;
            ultraGridColumn12.Header.VisiblePosition = 2;
            ultraGridColumn12.Hidden = true;
            ultraGridColumn12.Width = 61;
            ultraGridColumn13.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance20.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance20.ImageVAlign = Infragistics.Win.VAlign.Middle;
            ultraGridColumn13.CellAppearance = appearance20;
            ultraGridColumn13.Header.Caption = "Enabled";
            ultraGridColumn13.Header.VisiblePosition = 3;
            ultraGridColumn13.Width = 76;
            ultraGridColumn14.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn14.Header.VisiblePosition = 6;
            ultraGridColumn14.Hidden = true;
            ultraGridColumn14.Width = 174;
            ultraGridColumn15.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn15.Header.VisiblePosition = 7;
            ultraGridColumn15.Hidden = true;
            ultraGridColumn15.Width = 101;
            ultraGridColumn16.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn16.Format = "g";
            ultraGridColumn16.Header.Caption = "Password Changed";
            ultraGridColumn16.Header.VisiblePosition = 8;
            ultraGridColumn16.Width = 122;
            ultraGridColumn17.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            appearance22.ThemedElementAlpha = Infragistics.Win.Alpha.Transparent;
            ultraGridColumn17.Header.Appearance = appearance22;
            ultraGridColumn17.Header.Caption = "";
            ultraGridColumn17.Header.CheckBoxAlignment = Infragistics.Win.UltraWinGrid.HeaderCheckBoxAlignment.Left;
            ultraGridColumn17.Header.CheckBoxSynchronization = Infragistics.Win.UltraWinGrid.HeaderCheckBoxSynchronization.RowsCollection;
            ultraGridColumn17.Header.CheckBoxVisibility = Infragistics.Win.UltraWinGrid.HeaderCheckBoxVisibility.Always;
            ultraGridColumn17.Header.VisiblePosition = 0;
            ultraGridColumn17.LockedWidth = true;
            ultraGridColumn17.MaxWidth = 20;
            ultraGridColumn17.MinWidth = 20;
            ultraGridColumn17.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn17.Width = 20;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16,
            ultraGridColumn17});
            this.ultraGridUsers.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ultraGridUsers.DisplayLayout.MaxRowScrollRegions = 1;
            this.ultraGridUsers.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ultraGridUsers.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridUsers.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridUsers.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ultraGridUsers.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridUsers.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridUsers.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridUsers.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ultraGridUsers.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ultraGridUsers.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ultraGridUsers.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ultraGridUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridUsers.Location = new System.Drawing.Point(0, 0);
            this.ultraGridUsers.Name = "ultraGridUsers";
            this.ultraGridUsers.Size = new System.Drawing.Size(850, 402);
            this.ultraGridUsers.TabIndex = 0;
            this.ultraGridUsers.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ultraGridUsers_DoubleClickRow);
            this.ultraGridUsers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultraGridUsers_KeyDown);
            this.ultraGridUsers.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ultraGrid_MouseUp);
            this.ultraGridUsers.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.ultraGrid_BeforeCellActivate);
            this.ultraGridUsers.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridUsers_AfterSelectChange);
            // 
            // ultraDataSourceUsers
            // 
            ultraDataColumn1.DataType = typeof(System.Guid);
            ultraDataColumn17.DataType = typeof(bool);
            ultraDataColumn18.DataType = typeof(System.Drawing.Bitmap);
            ultraDataColumn19.DataType = typeof(System.DateTime);
            ultraDataColumn20.DataType = typeof(System.DateTime);
            ultraDataColumn21.DataType = typeof(System.DateTime);
            ultraDataColumn22.DataType = typeof(bool);
            this.ultraDataSourceUsers.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn14,
            ultraDataColumn15,
            ultraDataColumn16,
            ultraDataColumn17,
            ultraDataColumn18,
            ultraDataColumn19,
            ultraDataColumn20,
            ultraDataColumn21,
            ultraDataColumn22});
            this.ultraDataSourceUsers.Band.ReadOnly = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ultraTabPageControlSessions
            // 
            this.ultraTabPageControlSessions.Controls.Add(this.ultraGridSessions);
            this.ultraTabPageControlSessions.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControlSessions.Name = "ultraTabPageControlSessions";
            this.ultraTabPageControlSessions.Size = new System.Drawing.Size(850, 402);
            // 
            // ultraGridSessions
            // 
            this.ultraGridSessions.DataSource = this.ultraDataSourceSessions;
            this.ultraGridSessions.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn18.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn18.Header.VisiblePosition = 0;
            ultraGridColumn18.Hidden = true;
            ultraGridColumn18.Width = 145;
            ultraGridColumn19.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn19.Header.Caption = "Gateway User";
            ultraGridColumn19.Header.VisiblePosition = 4;
            ultraGridColumn19.Width = 195;
            ultraGridColumn20.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn20.Header.Caption = "Mobile Client IP";
            ultraGridColumn20.Header.VisiblePosition = 3;
            ultraGridColumn20.Width = 142;
            ultraGridColumn21.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn21.Header.Caption = "Host";
            ultraGridColumn21.Header.VisiblePosition = 2;
            ultraGridColumn21.Width = 85;
            ultraGridColumn22.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn22.Format = "G";
            ultraGridColumn22.Header.Caption = "Started";
            ultraGridColumn22.Header.VisiblePosition = 5;
            ultraGridColumn22.Width = 152;
            ultraGridColumn23.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn23.Format = "G";
            ultraGridColumn23.Header.VisiblePosition = 6;
            ultraGridColumn23.Width = 149;
            ultraGridColumn24.Header.Caption = "Sent\\Received";
            ultraGridColumn24.Header.VisiblePosition = 7;
            ultraGridColumn24.Width = 105;
            ultraGridColumn25.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn25.Header.Caption = "";
            ultraGridColumn25.Header.CheckBoxAlignment = Infragistics.Win.UltraWinGrid.HeaderCheckBoxAlignment.Left;
            ultraGridColumn25.Header.CheckBoxSynchronization = Infragistics.Win.UltraWinGrid.HeaderCheckBoxSynchronization.RowsCollection;
            ultraGridColumn25.Header.CheckBoxVisibility = Infragistics.Win.UltraWinGrid.HeaderCheckBoxVisibility.Always;
            ultraGridColumn25.Header.VisiblePosition = 1;
            ultraGridColumn25.LockedWidth = true;
            ultraGridColumn25.MaxWidth = 20;
            ultraGridColumn25.MinWidth = 20;
            ultraGridColumn25.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Disabled;
            ultraGridColumn25.Width = 20;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22,
            ultraGridColumn23,
            ultraGridColumn24,
            ultraGridColumn25});
            this.ultraGridSessions.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.ultraGridSessions.DisplayLayout.MaxRowScrollRegions = 1;
            this.ultraGridSessions.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ultraGridSessions.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridSessions.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridSessions.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ultraGridSessions.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridSessions.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridSessions.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ultraGridSessions.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ultraGridSessions.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ultraGridSessions.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ultraGridSessions.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ultraGridSessions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridSessions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraGridSessions.Location = new System.Drawing.Point(0, 0);
            this.ultraGridSessions.Name = "ultraGridSessions";
            this.ultraGridSessions.Size = new System.Drawing.Size(850, 402);
            this.ultraGridSessions.TabIndex = 1;
            this.ultraGridSessions.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ultraGridSessions_DoubleClickRow);
            this.ultraGridSessions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultraGridSessions_KeyDown);
            this.ultraGridSessions.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ultraGrid_MouseUp);
            this.ultraGridSessions.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(this.ultraGrid_BeforeCellActivate);
            this.ultraGridSessions.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridSessions_AfterSelectChange);
            // 
            // ultraDataSourceSessions
            // 
            ultraDataColumn23.DataType = typeof(System.Guid);
            ultraDataColumn27.DataType = typeof(System.DateTime);
            ultraDataColumn28.DataType = typeof(System.DateTime);
            ultraDataColumn30.DataType = typeof(bool);
            this.ultraDataSourceSessions.Band.Columns.AddRange(new object[] {
            ultraDataColumn23,
            ultraDataColumn24,
            ultraDataColumn25,
            ultraDataColumn26,
            ultraDataColumn27,
            ultraDataColumn28,
            ultraDataColumn29,
            ultraDataColumn30});
            // 
            // ultraTabPageControlSettings
            // 
            this.ultraTabPageControlSettings.Controls.Add(this.ultraGridSettings);
            this.ultraTabPageControlSettings.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabPageControlSettings.Name = "ultraTabPageControlSettings";
            this.ultraTabPageControlSettings.Size = new System.Drawing.Size(850, 402);
            // 
            // ultraGridSettings
            // 
            this.ultraGridSettings.DataSource = this.ultraDataSourceSettings;
            this.ultraGridSettings.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn26.Header.Caption = ColumnKeySettingsID;
            ultraGridColumn26.Header.VisiblePosition = 0;
            ultraGridColumn26.Width = 391;
            ultraGridColumn27.Header.VisiblePosition = 1;
            ultraGridColumn27.Width = 457;
            ultraGridColumn28.Header.VisiblePosition = 2;
            ultraGridColumn28.Hidden = true;
            ultraGridColumn28.Width = 280;
            ultraGridBand3.Columns.AddRange(new object[] {
            ultraGridColumn26,
            ultraGridColumn27,
            ultraGridColumn28});
            this.ultraGridSettings.DisplayLayout.BandsSerializer.Add(ultraGridBand3);
            this.ultraGridSettings.DisplayLayout.MaxRowScrollRegions = 1;
            this.ultraGridSettings.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ultraGridSettings.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridSettings.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridSettings.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ultraGridSettings.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ultraGridSettings.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ultraGridSettings.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ultraGridSettings.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ultraGridSettings.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this.ultraGridSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGridSettings.Location = new System.Drawing.Point(0, 0);
            this.ultraGridSettings.Name = "ultraGridSettings";
            this.ultraGridSettings.Size = new System.Drawing.Size(850, 402);
            this.ultraGridSettings.TabIndex = 2;
            this.ultraGridSettings.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ultraGridSettings_DoubleClickRow);
            this.ultraGridSettings.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultraGridSettings_KeyDown);
            this.ultraGridSettings.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ultraGridSettings_AfterSelectChange);
            // 
            // ultraDataSourceSettings
            // 
            ultraDataColumn33.AllowDBNull = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDataSourceSettings.Band.Columns.AddRange(new object[] {
            ultraDataColumn31,
            ultraDataColumn32,
            ultraDataColumn33});
            // 
            // _MainApp_Toolbars_Dock_Area_1_Top
            // 
            this._MainApp_Toolbars_Dock_Area_1_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainApp_Toolbars_Dock_Area_1_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainApp_Toolbars_Dock_Area_1_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._MainApp_Toolbars_Dock_Area_1_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainApp_Toolbars_Dock_Area_1_Top.Location = new System.Drawing.Point(0, 0);
            this._MainApp_Toolbars_Dock_Area_1_Top.Name = "_MainApp_Toolbars_Dock_Area_1_Top";
            this._MainApp_Toolbars_Dock_Area_1_Top.Size = new System.Drawing.Size(1020, 149);
            this._MainApp_Toolbars_Dock_Area_1_Top.ToolbarsManager = this.ultraMainToolbarsManager;
            // 
            // ultraMainToolbarsManager
            // 
            this.ultraMainToolbarsManager.AlwaysShowMenusExpanded = Infragistics.Win.DefaultableBoolean.True;
            this.ultraMainToolbarsManager.DesignerFlags = 1;
            this.ultraMainToolbarsManager.DockWithinContainer = this;
            this.ultraMainToolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ultraMainToolbarsManager.LockToolbars = true;
            this.ultraMainToolbarsManager.MenuSettings.ShowToolTips = Infragistics.Win.DefaultableBoolean.False;
            this.ultraMainToolbarsManager.MiniToolbar.AutoShow = Infragistics.Win.UltraWinToolbars.MiniToolbarAutoShow.Disabled;
            this.ultraMainToolbarsManager.Office2007UICompatibility = false;
            this.ultraMainToolbarsManager.Ribbon.FileMenuButtonCaptionVisible = false;
            this.ultraMainToolbarsManager.Ribbon.FileMenuStyle = Infragistics.Win.UltraWinToolbars.FileMenuStyle.BackstageView;
            ribbonTab1.Caption = ToolbarTabKeyActions;
            ribbonGroup1.Caption = "Users";
            buttonTool16.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool13.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool14.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool15.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool17.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool18.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool19.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool16,
            buttonTool13,
            buttonTool14,
            buttonTool15,
            buttonTool17,
            buttonTool18,
            buttonTool19});
            ribbonGroup2.Caption = "Sessions";
            buttonTool20.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool21.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool20,
            buttonTool21});
            ribbonGroup3.Caption = "Settings";
            buttonTool22.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool22});
            ribbonGroup4.Caption = "General";
            buttonTool23.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool24.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            buttonTool25.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool23,
            buttonTool24,
            buttonTool25});
            ribbonTab1.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup1,
            ribbonGroup2,
            ribbonGroup3,
            ribbonGroup4});
            this.ultraMainToolbarsManager.Ribbon.NonInheritedRibbonTabs.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonTab[] {
            ribbonTab1});
            this.ultraMainToolbarsManager.Ribbon.QuickAccessToolbar.Visible = false;
            this.ultraMainToolbarsManager.Ribbon.Visible = true;
            this.ultraMainToolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.ultraMainToolbarsManager.SettingsKey = "MainApp.ultraToolbarsManager1";
            this.ultraMainToolbarsManager.ShowFullMenusDelay = 500;
            this.ultraMainToolbarsManager.ShowToolTips = false;
            this.ultraMainToolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.RibbonOfficeCommunicator;
            this.ultraMainToolbarsManager.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraMainToolbarsManager.ToolbarSettings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            this.ultraMainToolbarsManager.ToolbarSettings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.Standard;
            appearance15.Image = ((object)(resources.GetObject("appearance22.Image")));
            buttonTool1.SharedPropsInternal.AppearancesLarge.Appearance = appearance15;
            buttonTool1.SharedPropsInternal.Caption = "Add";
            appearance16.Image = ((object)(resources.GetObject("appearance23.Image")));
            buttonTool2.SharedPropsInternal.AppearancesLarge.Appearance = appearance16;
            buttonTool2.SharedPropsInternal.Caption = "Delete";
            appearance2.Image = ((object)(resources.GetObject("appearance24.Image")));
            buttonTool3.SharedPropsInternal.AppearancesLarge.Appearance = appearance2;
            buttonTool3.SharedPropsInternal.Caption = "Edit";
            appearance7.Image = ((object)(resources.GetObject("appearance25.Image")));
            buttonTool4.SharedPropsInternal.AppearancesLarge.Appearance = appearance7;
            buttonTool4.SharedPropsInternal.Caption = "Change Password";
            appearance8.Image = ((object)(resources.GetObject("appearance26.Image")));
            buttonTool5.SharedPropsInternal.AppearancesLarge.Appearance = appearance8;
            buttonTool5.SharedPropsInternal.Caption = "Enable";
            appearance9.Image = ((object)(resources.GetObject("appearance27.Image")));
            buttonTool6.SharedPropsInternal.AppearancesLarge.Appearance = appearance9;
            buttonTool6.SharedPropsInternal.Caption = "Terminate";
            appearance10.Image = ((object)(resources.GetObject("appearance28.Image")));
            buttonTool7.SharedPropsInternal.AppearancesLarge.Appearance = appearance10;
            buttonTool7.SharedPropsInternal.Caption = "Details";
            appearance11.Image = ((object)(resources.GetObject("appearance29.Image")));
            buttonTool8.SharedPropsInternal.AppearancesLarge.Appearance = appearance11;
            buttonTool8.SharedPropsInternal.Caption = "Refresh";
            appearance12.Image = ((object)(resources.GetObject("appearance30.Image")));
            buttonTool9.SharedPropsInternal.AppearancesLarge.Appearance = appearance12;
            buttonTool9.SharedPropsInternal.Caption = "About";
            appearance13.Image = ((object)(resources.GetObject("appearance31.Image")));
            buttonTool10.SharedPropsInternal.AppearancesLarge.Appearance = appearance13;
            buttonTool10.SharedPropsInternal.Caption = "Edit";
            appearance14.Image = ((object)(resources.GetObject("appearance32.Image")));
            buttonTool11.SharedPropsInternal.AppearancesLarge.Appearance = appearance14;
            buttonTool11.SharedPropsInternal.Caption = "Disable";
            appearance1.Image = TelneLor.MobileGateway.AdminConsole.Properties.Resources.General_Licensor_32;
            buttonTool12.SharedPropsInternal.AppearancesLarge.Appearance = appearance1;
            buttonTool12.SharedPropsInternal.Caption = "Licensing";
            appearance23.Image = TelneLor.MobileGateway.AdminConsole.Properties.Resources.Users_Import_32;
            buttonTool26.SharedPropsInternal.AppearancesLarge.Appearance = appearance23;
            buttonTool26.SharedPropsInternal.Caption = "Import";
            this.ultraMainToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1,
            buttonTool2,
            buttonTool3,
            buttonTool4,
            buttonTool5,
            buttonTool6,
            buttonTool7,
            buttonTool8,
            buttonTool9,
            buttonTool10,
            buttonTool11,
            buttonTool12,
            buttonTool26});
            this.ultraMainToolbarsManager.UseLargeImagesOnMenu = true;
            this.ultraMainToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraMainToolbarsManager_ToolClick);
            // 
            // _MainApp_Toolbars_Dock_Area_1_Bottom
            // 
            this._MainApp_Toolbars_Dock_Area_1_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainApp_Toolbars_Dock_Area_1_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainApp_Toolbars_Dock_Area_1_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._MainApp_Toolbars_Dock_Area_1_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainApp_Toolbars_Dock_Area_1_Bottom.InitialResizeAreaExtent = 8;
            this._MainApp_Toolbars_Dock_Area_1_Bottom.Location = new System.Drawing.Point(0, 662);
            this._MainApp_Toolbars_Dock_Area_1_Bottom.Name = "_MainApp_Toolbars_Dock_Area_1_Bottom";
            this._MainApp_Toolbars_Dock_Area_1_Bottom.Size = new System.Drawing.Size(1020, 8);
            this._MainApp_Toolbars_Dock_Area_1_Bottom.ToolbarsManager = this.ultraMainToolbarsManager;
            // 
            // _MainApp_Toolbars_Dock_Area_1_Left
            // 
            this._MainApp_Toolbars_Dock_Area_1_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainApp_Toolbars_Dock_Area_1_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainApp_Toolbars_Dock_Area_1_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._MainApp_Toolbars_Dock_Area_1_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainApp_Toolbars_Dock_Area_1_Left.InitialResizeAreaExtent = 8;
            this._MainApp_Toolbars_Dock_Area_1_Left.Location = new System.Drawing.Point(0, 149);
            this._MainApp_Toolbars_Dock_Area_1_Left.Name = "_MainApp_Toolbars_Dock_Area_1_Left";
            this._MainApp_Toolbars_Dock_Area_1_Left.Size = new System.Drawing.Size(8, 513);
            this._MainApp_Toolbars_Dock_Area_1_Left.ToolbarsManager = this.ultraMainToolbarsManager;
            // 
            // _MainApp_Toolbars_Dock_Area_1_Right
            // 
            this._MainApp_Toolbars_Dock_Area_1_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MainApp_Toolbars_Dock_Area_1_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MainApp_Toolbars_Dock_Area_1_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._MainApp_Toolbars_Dock_Area_1_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MainApp_Toolbars_Dock_Area_1_Right.InitialResizeAreaExtent = 8;
            this._MainApp_Toolbars_Dock_Area_1_Right.Location = new System.Drawing.Point(1012, 149);
            this._MainApp_Toolbars_Dock_Area_1_Right.Name = "_MainApp_Toolbars_Dock_Area_1_Right";
            this._MainApp_Toolbars_Dock_Area_1_Right.Size = new System.Drawing.Size(8, 513);
            this._MainApp_Toolbars_Dock_Area_1_Right.ToolbarsManager = this.ultraMainToolbarsManager;
            // 
            // splitContainerMain
            // 
            this.splitContainerMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(169)))), ((int)(((byte)(193)))), ((int)(((byte)(222)))));
            this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMain.Location = new System.Drawing.Point(0, 64);
            this.splitContainerMain.Name = "splitContainerMain";
            // 
            // splitContainerMain.Panel1
            // 
            this.splitContainerMain.Panel1.Controls.Add(this.ultraTreeGatewayManagement);
            // 
            // splitContainerMain.Panel2
            // 
            this.splitContainerMain.Panel2.Controls.Add(this.ultraTabControlGatewayManagement);
            this.splitContainerMain.Size = new System.Drawing.Size(1004, 449);
            this.splitContainerMain.SplitterDistance = 150;
            this.splitContainerMain.TabIndex = 4;
            this.splitContainerMain.TabStop = false;
            // 
            // ultraTreeGatewayManagement
            // 
            this.ultraTreeGatewayManagement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTreeGatewayManagement.DrawsFocusRect = Infragistics.Win.DefaultableBoolean.False;
            this.ultraTreeGatewayManagement.FullRowSelect = true;
            this.ultraTreeGatewayManagement.HideSelection = false;
            this.ultraTreeGatewayManagement.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.ultraTreeGatewayManagement.Location = new System.Drawing.Point(0, 0);
            this.ultraTreeGatewayManagement.Name = "ultraTreeGatewayManagement";
            this.ultraTreeGatewayManagement.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
            ultraTreeNode1.Key = TabKeySummary;
            ultraTreeNode2.Key = "Users";
            appearance24.Image = ((object)(resources.GetObject("appearance11.Image")));
            override3.NodeAppearance = appearance24;
            ultraTreeNode2.Override = override3;
            ultraTreeNode2.Text = "Users";
            ultraTreeNode3.Key = "Sessions";
            appearance25.Image = ((object)(resources.GetObject("appearance12.Image")));
            override4.NodeAppearance = appearance25;
            ultraTreeNode3.Override = override4;
            ultraTreeNode3.Text = "Sessions";
            ultraTreeNode4.Key = "Settings";
            appearance26.Image = ((object)(resources.GetObject("appearance13.Image")));
            override5.NodeAppearance = appearance26;
            ultraTreeNode4.Override = override5;
            ultraTreeNode4.Text = "Settings";
            ultraTreeNode5.Key = TabKeySummary;
            appearance27.Image = ((object)(resources.GetObject("appearance14.Image")));
            override6.NodeAppearance = appearance27;
            ultraTreeNode5.Override = override6;
            ultraTreeNode5.Text = TabKeySummary;
            ultraTreeNode1.Nodes.AddRange(new Infragistics.Win.UltraWinTree.UltraTreeNode[] {
            ultraTreeNode2,
            ultraTreeNode3,
            ultraTreeNode4,
            ultraTreeNode5});
            appearance28.Image = ((object)(resources.GetObject("appearance15.Image")));
            override1.NodeAppearance = appearance28;
            ultraTreeNode1.Override = override1;
            ultraTreeNode1.Text = "Gateway (Local)";
            this.ultraTreeGatewayManagement.Nodes.AddRange(new Infragistics.Win.UltraWinTree.UltraTreeNode[] {
            ultraTreeNode1});
            override2.CellClickAction = Infragistics.Win.UltraWinTree.CellClickAction.SelectNodeOnly;
            override2.SelectionType = Infragistics.Win.UltraWinTree.SelectType.Single;
            this.ultraTreeGatewayManagement.Override = override2;
            this.ultraTreeGatewayManagement.Size = new System.Drawing.Size(150, 449);
            this.ultraTreeGatewayManagement.TabIndex = 1;
            this.ultraTreeGatewayManagement.AfterActivate += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.ultraTreeGatewayManagement_AfterActivate);
            // 
            // ultraTabControlGatewayManagement
            // 
            this.ultraTabControlGatewayManagement.AllowTabClosing = false;
            appearance29.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(228)))), ((int)(((byte)(242)))));
            appearance29.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(132)))), ((int)(((byte)(157)))), ((int)(((byte)(189)))));
            this.ultraTabControlGatewayManagement.Appearance = appearance29;
            this.ultraTabControlGatewayManagement.Controls.Add(this.ultraTabSharedControlsPage1);
            this.ultraTabControlGatewayManagement.Controls.Add(this.ultraTabPageControlSummary);
            this.ultraTabControlGatewayManagement.Controls.Add(this.ultraTabPageControlUsers);
            this.ultraTabControlGatewayManagement.Controls.Add(this.ultraTabPageControlSessions);
            this.ultraTabControlGatewayManagement.Controls.Add(this.ultraTabPageControlSettings);
            this.ultraTabControlGatewayManagement.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraTabControlGatewayManagement.Location = new System.Drawing.Point(0, 0);
            this.ultraTabControlGatewayManagement.Name = "ultraTabControlGatewayManagement";
            this.ultraTabControlGatewayManagement.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.ultraTabControlGatewayManagement.Size = new System.Drawing.Size(850, 449);
            this.ultraTabControlGatewayManagement.Style = Infragistics.Win.UltraWinTabControl.UltraTabControlStyle.BoldEtched;
            this.ultraTabControlGatewayManagement.TabIndex = 2;
            this.ultraTabControlGatewayManagement.TabLayoutStyle = Infragistics.Win.UltraWinTabs.TabLayoutStyle.SingleRowFixed;
            appearance30.Image = ((object)(resources.GetObject("appearance17.Image")));
            appearance30.TextHAlignAsString = "Left";
            ultraTab6.Appearance = appearance30;
            ultraTab6.Key = TabKeySummary;
            ultraTab6.TabPage = this.ultraTabPageControlSummary;
            ultraTab6.Text = TabKeySummary;
            appearance31.Image = ((object)(resources.GetObject("appearance18.Image")));
            appearance31.TextHAlignAsString = "Left";
            ultraTab1.Appearance = appearance31;
            ultraTab1.Key = "Users";
            ultraTab1.TabPage = this.ultraTabPageControlUsers;
            ultraTab1.Text = "Users";
            appearance32.Image = ((object)(resources.GetObject("appearance19.Image")));
            appearance32.TextHAlignAsString = "Left";
            ultraTab7.Appearance = appearance32;
            ultraTab7.Key = "Sessions";
            ultraTab7.TabPage = this.ultraTabPageControlSessions;
            ultraTab7.Text = "Sessions";
            appearance33.Image = ((object)(resources.GetObject("appearance20.Image")));
            appearance33.TextHAlignAsString = "Left";
            ultraTab8.Appearance = appearance33;
            ultraTab8.Key = "Settings";
            ultraTab8.TabPage = this.ultraTabPageControlSettings;
            ultraTab8.Text = "Settings";
            this.ultraTabControlGatewayManagement.Tabs.AddRange(new Infragistics.Win.UltraWinTabControl.UltraTab[] {
            ultraTab6,
            ultraTab1,
            ultraTab7,
            ultraTab8});
            this.ultraTabControlGatewayManagement.TabsPerRow = 4;
            this.ultraTabControlGatewayManagement.UseAppStyling = false;
            this.ultraTabControlGatewayManagement.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.ultraTabControlGatewayManagement.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ultraTabSharedControlsPage1
            // 
            this.ultraTabSharedControlsPage1.Location = new System.Drawing.Point(-10000, -10000);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new System.Drawing.Size(850, 427);
            // 
            // ultraPanelMain
            // 
            // 
            // ultraPanelMain.ClientArea
            // 
            this.ultraPanelMain.ClientArea.Controls.Add(this.splitContainerMain);
            this.ultraPanelMain.ClientArea.Controls.Add(this.evaluationNoticeBar);
            this.ultraPanelMain.ClientArea.Controls.Add(this.maintenanceNoticeBar);
            this.ultraPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraPanelMain.Location = new System.Drawing.Point(8, 149);
            this.ultraPanelMain.Name = "ultraPanelMain";
            this.ultraPanelMain.Size = new System.Drawing.Size(1004, 513);
            this.ultraPanelMain.TabIndex = 10;
            // 
            // evaluationNoticeBar
            // 
            this.evaluationNoticeBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(132)))), ((int)(((byte)(22)))));
            this.evaluationNoticeBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.evaluationNoticeBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.evaluationNoticeBar.Location = new System.Drawing.Point(0, 32);
            this.evaluationNoticeBar.Name = "evaluationNoticeBar";
            this.evaluationNoticeBar.Size = new System.Drawing.Size(1004, 32);
            this.evaluationNoticeBar.TabIndex = 12;
            // 
            // maintenanceNoticeBar
            // 
            this.maintenanceNoticeBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(132)))), ((int)(((byte)(22)))));
            this.maintenanceNoticeBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.maintenanceNoticeBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.maintenanceNoticeBar.Location = new System.Drawing.Point(0, 0);
            this.maintenanceNoticeBar.Name = "maintenanceNoticeBar";
            this.maintenanceNoticeBar.Size = new System.Drawing.Size(1004, 32);
            this.maintenanceNoticeBar.TabIndex = 12;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1020, 670);
            this.Controls.Add(this.ultraPanelMain);
            this.Controls.Add(this._MainApp_Toolbars_Dock_Area_1_Left);
            this.Controls.Add(this._MainApp_Toolbars_Dock_Area_1_Right);
            this.Controls.Add(this._MainApp_Toolbars_Dock_Area_1_Top);
            this.Controls.Add(this._MainApp_Toolbars_Dock_Area_1_Bottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(580, 340);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = MessageBoxTitle;
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.ultraTabPageControlSummary.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TilePanelSummary)).EndInit();
            this.TilePanelSummary.ResumeLayout(false);
            this.TileGatewayStatus.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.TileActiveSessions.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            this.splitContainer4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.TileMaintenanceExpiration.ResumeLayout(false);
            this.splitContainer5.Panel1.ResumeLayout(false);
            this.splitContainer5.Panel2.ResumeLayout(false);
            this.splitContainer5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.TileUsersCount.ResumeLayout(false);
            this.splitContainer6.Panel1.ResumeLayout(false);
            this.splitContainer6.Panel2.ResumeLayout(false);
            this.splitContainer6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.TileLicensedUsersCount.ResumeLayout(false);
            this.splitContainer7.Panel1.ResumeLayout(false);
            this.splitContainer7.Panel2.ResumeLayout(false);
            this.splitContainer7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.TileLicenseSeatsCount.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ultraTabPageControlUsers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridUsers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceUsers)).EndInit();
            this.ultraTabPageControlSessions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridSessions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceSessions)).EndInit();
            this.ultraTabPageControlSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGridSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSourceSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraMainToolbarsManager)).EndInit();
            this.splitContainerMain.Panel1.ResumeLayout(false);
            this.splitContainerMain.Panel2.ResumeLayout(false);
            this.splitContainerMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTreeGatewayManagement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabControlGatewayManagement)).EndInit();
            this.ultraTabControlGatewayManagement.ResumeLayout(false);
            this.ultraPanelMain.ClientArea.ResumeLayout(false);
            this.ultraPanelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here. The layout must exist before columns can be found by key, and the
        /// version and administrator checks run before the title is set from the resulting flag.
        /// The banner timer starts last.
        /// </summary>
        public MainForm()
		{
			InitializeComponent();

            // These widths replace the layout values. The grids use AutoFitStyle.ResizeAllColumns,
            // so the widths act as relative starting sizes within the grid's width.
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeySelect].Width = 20;
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeyUsersLoginName].Width = 160;     
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeyUsersEnabled].Width = 55;
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeyUsersFullName].Width = 190;
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeyUsersDescription].Width = 290;
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeyUsersPasswordChanged].Width = 125;
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySelect].Width = 20;
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySessionsHost].Width = 130;
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySessionsMobileClientIP].Width = 125;
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySessionsStartTime].Width = 140;
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySessionsLastActivity].Width = 140;
            // ColumnKeySessionsGatewayUser resolves to "Login Name", the key of the sessions grid
            // column captioned Gateway User.
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySessionsGatewayUser].Width = 180;
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySessionsSendReceived].Width = 100;
            ultraGridSettings.DisplayLayout.Bands[0].Columns[ColumnKeySettingsName].Width = 100;
            ultraGridSettings.DisplayLayout.Bands[0].Columns[ColumnKeySettingsValue].Width = 100;

            // Loads the application style library from an embedded byte resource through a memory
            // stream, so the style needs no file on disk.
            Stream stream = new MemoryStream(TelneLor.MobileGateway.AdminConsole.Properties.Resources.Office2010Blue);
			StyleManager.Load(stream);

			// One draw filter instance is shared by the three grids and the tab control.
			Utils.NoFocusRect noFocus = new Utils.NoFocusRect();
			ultraGridUsers.DrawFilter = noFocus;
			ultraGridSessions.DrawFilter = noFocus;
			ultraGridSettings.DrawFilter = noFocus;
            ultraTabControlGatewayManagement.DrawFilter = noFocus;

			// This adds a second KeyDown handler next to the grid-specific ones wired in
			// InitializeComponent, and both run. This one handles only Ctrl+A. The Settings grid
			// does not get it and uses single selection.
			ultraGridUsers.KeyDown += new KeyEventHandler(ultraGrid_KeyDown);
			ultraGridSessions.KeyDown += new KeyEventHandler(ultraGrid_KeyDown);

            // The Select cells are set to Edit on click. However, ultraGrid_BeforeCellActivate
            // cancels every activation, so the checkbox is actually toggled by hand in
            // ultraGrid_MouseUp.
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeySelect].CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySelect].CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            
			
			// Both banners stay hidden until the first RefreshLicenseNotificationBanners on Load.
			evaluationNoticeBar.Visible = false;
			maintenanceNoticeBar.Visible = false;

			try
			{
                Version assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

                GatewayServer gateway = GatewayServer.GetGatewayServer();
				Version gatewayVersion = gateway.ServerVersion;

                string message;
                _log.InfoFormat("Checking versions numbers Console [{0}], Gateway [{1}]", assemblyVersion, gatewayVersion);
				// On a mismatch the user sees the error first, because the process is killed right
				// after logging.
				if (assemblyVersion != gatewayVersion)
				{
                    message = String.Format("The Administration console version {0} and the Gateway service version {1} does not match. Please reinstall.", assemblyVersion, gatewayVersion);
					MessageBox.Show(message, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);

					_log.ErrorFormat(
						"The Administration console version {0} and the Gateway service version {1} does not match. Exitting.",
                        assemblyVersion,
						gatewayVersion);

					// Kill ends the process at once, so nothing after it runs and no form is
					// shown.
					Process.GetCurrentProcess().Kill();
				}

				// Any exception from the service calls above, including a failed version read,
				// skips this assignment and goes to the catch.
				_administratorMode = AuthenticatedConsoleUser.Instance.IsAdministrator;
				_log.InfoFormat("Running in {0}administrator mode.", (_administratorMode ? String.Empty : "non "));
			}
			catch (Exception ex)
			{
				// The dialog is given the Terminate post-action. If execution continues, the flag
				// stays false.
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Terminate);
			}

			//Add the text "[Non-Administrator mode]" to the title if not in administrator mode.
            string modeText = string.Format(" - [{0}Administrator mode]", _administratorMode ? string.Empty : "Non-");
			// The title gets, for example, " - [Non-Administrator mode]" or " - [Administrator
			// mode]".
			this.Text += modeText;

            //set a refresh license notification timer
            this._refreshNotificationBannersTimer = new System.Threading.Timer(TimerRefreshNotificationBannersTick, null, RefreshNotificationBannersInterval, RefreshNotificationBannersInterval);
		}

        #endregion

        #region Construction Helpers

        /// <summary>
        /// The tree must be populated and the handle created before the monitor thread starts,
        /// because that thread marshals to the UI through Invoke.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
		{
			ultraTreeGatewayManagement.Nodes[0].ExpandAll();
			ultraTreeGatewayManagement.Nodes[0].BringIntoView();

			// Nodes[key] finds the child by key. Setting ActiveNode raises AfterActivate, which
			// loads the Users grid, shows its tab and sets the tools.
			ultraTreeGatewayManagement.ActiveNode = ultraTreeGatewayManagement.Nodes[0].Nodes[DefaultSelectedNodeKey];

            RefreshLicenseNotificationBanners();

            // Started only once here. If the named event cannot be opened, license changes reach
            // the banners only through the ten-minute timer.
            StartLicenseChangedMonitorThread();
		}
        
        /// <summary>
        /// Timer callback on a thread-pool thread. An unhandled exception here would end the
        /// process, so failures such as Invoke on a disposed form are only logged.
        /// </summary>
        private void TimerRefreshNotificationBannersTick(object state)
        {
            try
            {
                // Invoke blocks this pool thread until the UI thread has finished the refresh.
                this.Invoke(new Action(RefreshLicenseNotificationBanners));
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Error invoking notification banners refresh. Exception: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Called from Load, the timer, the license-change handler and RefreshTabUsers, always on
        /// the UI thread. Each call queries the service afresh.
        /// </summary>
        private void RefreshLicenseNotificationBanners()
        {
            _log.InfoFormat("Refreshing notification banners.");

            try
            {
                GatewayServer gateway = GatewayServer.GetGatewayServer();
                LicenseInformation licInfo = gateway.LicenseInformation;

                evaluationNoticeBar.RefreshBanner(licInfo);
                // The maintenance banner also receives the administrator flag. How the banners use
                // the license data is decided inside them.
                maintenanceNoticeBar.RefreshBanner(licInfo, _administratorMode);
            }
            catch (Exception ex)
            {
                // On any failure both banners are hidden rather than left showing earlier license
                // data.
                _log.ErrorFormat("Error refreshing license notification banners. Exception: {0}", ex.Message);
                evaluationNoticeBar.Visible = false;
                maintenanceNoticeBar.Visible = false;
            }
        }

        /// <summary>
        /// Runs after the window first appears, so the messages show over a visible form. Focusing
        /// the default grid lets its keyboard shortcuts work at once.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
		{
			// Non-administrators are told once per start that most tools stay disabled for them.
			if (!_administratorMode)
			{
                string msg = "You are running in a Non-Administrator mode. Some operations are restricted. To gain full access, please log in or run the Administration console with Windows Administrator or TelneLor Gateway Administrator credentials.";
				MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			// Passing false reports only an existing violation, not a license that is merely full.
			CheckLicenseViolation(false);

            // Focus goes to the Users grid, matching the node activated on Load.
            SetTabControlFocus(DefaultSelectedNodeKey);
		}

        /// <summary>
        /// Checks whether the number of enabled users exceeds license capacity and displays error message when it does.
        /// </summary>
        /// <param name="includeMaximum">If set to <c>true</c> the function behaves as if the number of enabled users was one higher. </param>
        /// <returns><c>true</c> when the license is violated, <c>false</c> otherwise.</returns>
        public bool CheckLicenseViolation(bool includeMaximum)
        {
			// Only administrators are checked. Non-administrators always get false, and their add
			// and enable tools are disabled anyway.
			if (_administratorMode)
            {
                try
                {
                    _log.Debug("Checking license violation.");
                    GatewayServer gateway = GatewayServer.GetGatewayServer();

                    // Ask the Gateway about the current license status:
                    LicenseStatus licenseStatus = gateway.LicenseStatus;

                    // Over-license case. The enabled count is queried separately, and the surplus
                    // is count minus maximum: 27 enabled against 25 licensed gives a surplus of 2
                    // in the warning.
                    if (licenseStatus == LicenseStatus.ErrorEnabledMoreThanMaxLicensed)
                    {
                        LicenseInformation licenseInformation = gateway.LicenseInformation;
                        int maxLicensedUsersCount = licenseInformation.MaxEnabledUsers;
                        int usersCount = LicensedUser.GetUsersCount(LicensedUser.CountRestriction.CountEnabled);
                        int surplusCount = usersCount - maxLicensedUsersCount;

                        _log.WarnFormat("License violated - Enabled users count {0}, max enabled users count {1}.", usersCount, maxLicensedUsersCount);
                        string msg = string.Format(Resources.Warn_Enabled_More_Than_Licensed_Count, usersCount, maxLicensedUsersCount, surplusCount);
                        MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return true;
                    }
                    else if(includeMaximum && licenseStatus == LicenseStatus.Maximum)
                    {
                        // Reached only when includeMaximum is true and the license is exactly
                        // full. Callers about to add or enable a user pass true, because one more
                        // user would go over.
                        _log.Warn("License used fully.");
                        MessageBox.Show("The number of enabled users is maximal that your licence allows. You cannot add or enable more users. Please upgrade your license.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        return true;
                    }
                }
                catch (Exception ex)
                {
                    // After an error the method returns false, so the caller's action proceeds.
                    ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
                }
			}

            // Also reached when the status is fine, or full while includeMaximum is false.
            return false;
        }

        #endregion

        #region Events

        /// <summary>
        /// Runs when the tree's active node changes, including the programmatic change on Load. The
        /// node key doubles as the tab key.
        /// </summary>
        private void ultraTreeGatewayManagement_AfterActivate(object sender, Infragistics.Win.UltraWinTree.NodeEventArgs e)
		{
			// A null node means no node is active, and then nothing changes.
			if (e.TreeNode != null)
			{
				string tabKey = e.TreeNode.Key;

                // Tool states are skipped here because they are recomputed below, after the tab
                // switch.
                RefreshTabContent(tabKey, false);

				ultraTabControlGatewayManagement.SelectedTab = ultraTabControlGatewayManagement.Tabs[tabKey];
                // Only the current tab stays visible, so the tree is the only way to navigate.
                ultraTabControlGatewayManagement.Tabs[TabKeyUsers].Visible = (tabKey == TabKeyUsers);
                ultraTabControlGatewayManagement.Tabs[TabKeySessions].Visible = (tabKey == TabKeySessions);
                ultraTabControlGatewayManagement.Tabs[TabKeySettings].Visible = (tabKey == TabKeySettings);
                ultraTabControlGatewayManagement.Tabs[TabKeySummary].Visible = (tabKey == TabKeySummary);

				// Recomputed after the reload, because the reload clears the grid's selection.
				UpdateToolbarIconsState(tabKey);

                SetTabControlFocus(tabKey);
			}
		}

        /// <summary>
        /// Used by the Refresh tool. A null selected tab leaves everything as it is.
        /// </summary>
        private void RefreshSelectedTabContent()
        {
            UltraTab selectedTab = ultraTabControlGatewayManagement.SelectedTab;
            if (selectedTab != null)
            {
                this.RefreshTabContent(selectedTab.Key);
            }
        }

        private void RefreshTabContent(string tabKey)
        {
            this.RefreshTabContent(tabKey, true);
        }

        /// <summary>
        /// Reloads one view from the service. Tools are recomputed by default, because clearing the
        /// rows drops the selection that decides several tools.
        /// </summary>
        private void RefreshTabContent(string tabKey, bool updateToolbarIconsState)
        {
            switch (tabKey)
            {
                case TabKeyUsers: this.RefreshTabUsers(); break;
                case TabKeySessions: this.RefreshTabSessions(); break;
                case TabKeySettings: this.RefreshTabSettings(); break;
                case TabKeySummary: this.RefreshTabSummary(); break;
                // An unknown key points to a tree node or tab key with no matching constant.
                default: throw new ArgumentOutOfRangeException("tabKey", "Unknown tab key name: " + tabKey);
            }
            
            if (updateToolbarIconsState)
            {
                this.UpdateToolbarIconsState(tabKey);
            }
        }

        /// <summary>
        /// Focus sends F5, Delete and Return to the focused grid's KeyDown handler, or to the tile
        /// panel for Summary.
        /// </summary>
        private void SetTabControlFocus(string tabKey)
        {
            switch (tabKey)
            {
                case TabKeyUsers: ultraGridUsers.Focus(); break;
                case TabKeySessions: ultraGridSessions.Focus(); break;
                case TabKeySettings: ultraGridSettings.Focus(); break;
                case TabKeySummary: TilePanelSummary.Focus(); break;
                default: throw new ArgumentOutOfRangeException("tabKey", "Unknown tab key name: " + tabKey);
            }
            
        }

        /// <summary>
        /// Rebuilds the Users grid from the licensed-user list. Reselecting rows afterwards is up
        /// to the caller, through SelectGridRowsWithValues.
        /// </summary>
        private void RefreshTabUsers()
		{
            _log.InfoFormat("Refreshing list of users.");

            // Clearing the rows also clears the selection and the Select cells.
            ultraDataSourceUsers.Rows.Clear();
            // Resets the header checkbox, which would otherwise stay checked over the new,
            // unselected rows.
            ultraGridUsers.DisplayLayout.Bands[0].Columns[ColumnKeySelect].SetHeaderCheckedState(ultraGridUsers.Rows, CheckState.Unchecked);

			try
            {
				LicensedUserList users = LicensedUserList.GetLicensedUsers();
				foreach (LicensedUser user in users)
				{
					// The order follows the data columns: ID, login, full name, description,
					// enabled flag, icon, created, modified, password changed, and Select. UTC
					// times are shown in local time, and the Select value starts false to match
					// the empty selection.
					object[] newRow = new object[] 
					{ 
						user.UserId,
						user.LoginName,
						user.FullName,
						user.Description,
						user.UserEnabled,
                        (user.UserEnabled ? Resources.Users_Enabled_16 : Resources.Users_Disabled_16),
						user.CreatedUtc.ToLocalTime(),
						user.LastModifiedUtc.ToLocalTime(),
                        user.PasswordLastModifiedUtc.ToLocalTime(),
						false
					};

					ultraDataSourceUsers.Rows.Add(newRow);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}
			finally
			{
				// Runs even after a load error, so a partly filled list still scrolls to its first
				// row.
				if (ultraGridUsers.Rows.Count > 0)
				{
					UltraGridRow row = ultraGridUsers.Rows[0];
					ultraGridUsers.ActiveRowScrollRegion.ScrollRowIntoView(row);
			    }

                // When the evaluation banner is hidden, no extra license query is made on a user
                // refresh.
                if (evaluationNoticeBar.Visible)
                {
                    RefreshLicenseNotificationBanners(); //refresh the notification banners as the number of users may have changed
                }
            }
		}

		/// <summary>
		/// Rebuilds the Sessions grid. A session with no mobile client IP address is shown with the
		/// text Disconnected.
		/// </summary>
		private void RefreshTabSessions()
		{
            _log.InfoFormat("Refreshing list of sessions.");

            ultraDataSourceSessions.Rows.Clear();

            ultraGridSessions.DisplayLayout.Bands[0].Columns[ColumnKeySelect].SetHeaderCheckedState(ultraGridSessions.Rows, CheckState.Unchecked);

			try
			{
				SessionList sessions = SessionList.GetSessions();
				foreach (Session session in sessions)
				{
					// The traffic column shows the sum of both directions. For example, 1500 bytes
					// to the agent plus 2500 to the client gives 4000, formatted by
					// Utils.FormatTransmissionValue.
					long totalTransmission = session.BytesSentToAgent + session.BytesSentToClient;
					object[] newRow = new object[]
					{
						session.ID,
						session.LoginName,
                        string.IsNullOrEmpty(session.MobileClientIpAddress) ? "Disconnected" : session.MobileClientIpAddress,
						session.TargetAgent,
						session.CreationTime.ToLocalTime(),
						session.LastActivityTime.ToLocalTime(),
						Utils.FormatTransmissionValue(totalTransmission, true),
						false
					};

					ultraDataSourceSessions.Rows.Add(newRow);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}

            // Sets a status icon on each IP cell after loading. The check compares the cell with
            // the same Disconnected text used when building the rows, so the two literals must
            // stay identical.
            foreach (UltraGridRow row in ultraGridSessions.Rows)
            {
                UltraGridCell clientIpAddressCell = row.Cells[ColumnKeySessionsMobileClientIP];
                if (clientIpAddressCell.Value == "Disconnected")
                {
                    clientIpAddressCell.Appearance.Image = Resources.Sessions_Status_Down_16;
                }
                else
                {
                    clientIpAddressCell.Appearance.Image = Resources.Sessions_Status_Up_16;
                }
            }

			// Scrolls to the first row without selecting it, so all tools that need a selection
			// stay off.
			if (ultraGridSessions.Rows.Count > 0)
			{
				UltraGridRow row = ultraGridSessions.Rows[0];
				ultraGridSessions.ActiveRowScrollRegion.ScrollRowIntoView(row);
            }
		}

		/// <summary>
		/// Rebuilds the Settings grid: display name, formatted value and the hidden internal name
		/// used for editing.
		/// </summary>
		private void RefreshTabSettings()
		{
            _log.InfoFormat("Refreshing list of settings.");

            ultraDataSourceSettings.Rows.Clear();

			try
			{
				SettingList settings = SettingList.GetSettingsList();
				foreach (TelneLor.MobileGateway.BusinessObjects.Setting setting in settings)
				{
					// The value type object chosen for each setting decides how its value is
					// rendered as display text.
					ISettingValueType valueType = SettingValueType.GetSettingValueTypeFrom(setting);
					object[] newRow = new object[] 
					{ 
						setting.DisplayName,
						valueType.GetDisplayValue(),
						setting.Name
					};

					ultraDataSourceSettings.Rows.Add(newRow);
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}

			if (ultraGridSettings.Rows.Count > 0)
			{
				UltraGridRow row = ultraGridSettings.Rows[0];
				ultraGridSettings.ActiveRowScrollRegion.ScrollRowIntoView(row);
			}
		}

        /// <summary>
        /// Fills the six summary tiles from several service queries. A failure in any of them
        /// resets every label to "N/A".
        /// </summary>
        private void RefreshTabSummary()
        {
            _log.InfoFormat("Refreshing summary view.");

            try
            {
                // Set first and reverted in the catch, so "Running" stays only when every later
                // query succeeds.
                labelSummaryGatewayStatus.Text = "Running";

                SessionList sessions = SessionList.GetSessions();
                labelSummaryActiveSessionsCount.Text = sessions.Count.ToString(CultureInfo.CurrentCulture);

                // Counts sessions with a non-empty client IP address. Five sessions with two empty
                // addresses give 3 connected clients.
                int connectedUsersCount = 0;
                foreach (Session session in sessions)
                {
                    if (!String.IsNullOrEmpty(session.MobileClientIpAddress))
                        connectedUsersCount++;
                }
                labelSummaryConnectedMobileClients.Text = connectedUsersCount.ToString(CultureInfo.CurrentCulture);

                // Counts enabled users only, the same count used by the license check.
                int usersCount = LicensedUser.GetUsersCount(LicensedUser.CountRestriction.CountEnabled);
                labelSummaryUsersCount.Text = usersCount.ToString(CultureInfo.CurrentCulture);

                GatewayServer gateway = GatewayServer.GetGatewayServer();
                LicenseInformation licenseInformation = gateway.LicenseInformation;
                // A null license object shows "N/A" for seats instead of throwing.
                if (licenseInformation != null)
                    labelSummaryLicenseSeatsCount.Text = licenseInformation.MaxEnabledUsers.ToString(CultureInfo.CurrentCulture);
                else
                    labelSummaryLicenseSeatsCount.Text = "N/A";

                // Total traffic comes from a separate summary query, formatted with the second
                // argument false, unlike the per-session column.
                Summary summary = Summary.GetSummary();
                long totalBytesSentReceived = summary.TotalBytesSentReceived;
                labelSummaryTotalBytes.Text = Utils.FormatTransmissionValue(totalBytesSentReceived, false);
            }
            catch (Exception ex)
            {
                // Each label is reset, including those already updated before the failing call.
                labelSummaryGatewayStatus.Text = "N/A";
                labelSummaryActiveSessionsCount.Text = "N/A";
                labelSummaryConnectedMobileClients.Text = "N/A";
                labelSummaryLicenseSeatsCount.Text = "N/A";
                labelSummaryTotalBytes.Text = "N/A";
                labelSummaryUsersCount.Text = "N/A";
                ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
            }
        }

        /// <summary>
        /// Builds an allow-list of tool keys for the tab and the current selection, then enables
        /// exactly those tools in the manager and disables the rest. It also hides ribbon groups
        /// that belong to other tabs.
        /// </summary>
        private void UpdateToolbarIconsState(string tabKey)
		{
			var enabledTools = new List<string>();

            // -- I N I T I A L   S T A T E

            // Tabs states (always enabled):
            {
                // Refresh, Licensing and About are enabled on every tab and in both modes.
                enabledTools.Add(ToolbarToolKeyGeneralRefresh);
                enabledTools.Add(ToolbarToolKeyGeneralLicensing);
                enabledTools.Add(ToolbarToolKeyGeneralAbout);
            }

            // -- S E T   V I S I B L I T Y   B Y   T A B

            // Tabs:
            ultraMainToolbarsManager.Ribbon.Tabs[ToolbarTabKeyActions].Groups[ToolbarGroupKeyUsers].Visible = (tabKey == TabKeyUsers);
            // The General group is never hidden. On Summary all three action groups are hidden, so
            // only General remains.
            ultraMainToolbarsManager.Ribbon.Tabs[ToolbarTabKeyActions].Groups[ToolbarGroupKeySessions].Visible = (tabKey == TabKeySessions);
            ultraMainToolbarsManager.Ribbon.Tabs[ToolbarTabKeyActions].Groups[ToolbarGroupKeySettings].Visible = (tabKey == TabKeySettings);

            // -- F I N A L   S T A T E   B Y   C U R R E N T   T A B

            switch (tabKey)
            {
                #region Summary tab

                // Summary adds nothing beyond the three general tools.
                case TabKeySummary:
                    {
                        break;
                    }

                #endregion

                #region Users tab

                // Users tab. Change Password is offered even to non-administrators, while every
                // other user tool needs administrator mode.
                case TabKeyUsers:
                    {
                        // Selection states:
                        {

                            // Exactly one selected row is required, because
                            // ChangeSelectedUserPassword reads only the first selected row.
                            if (ultraGridUsers.Selected.Rows.Count == 1)
                                enabledTools.Add(ToolbarToolKeyUsersChangePassword);
                        }

                        // Current session (evaluation, licensed, normal user):
                        if (this._administratorMode)
                        {
                            // Administration mode:
                            enabledTools.Add(ToolbarToolKeyUsersAdd);
                            enabledTools.Add(ToolbarToolKeyUsersImport);

                            // Selection states:
                            {
                                // Edit needs exactly one row, while Delete, Enable and Disable
                                // accept many.
                                if (ultraGridUsers.Selected.Rows.Count == 1)
                                    enabledTools.Add(ToolbarToolKeyUsersEdit);
                                if (ultraGridUsers.Selected.Rows.Count > 0)
                                {
                                    enabledTools.Add(ToolbarToolKeyUsersDelete);
                                    // Folds the selected rows' Enabled values into one state, with
                                    // Indeterminate meaning none seen yet. The first row sets the
                                    // state and the first differing row makes it Indeterminate.
                                    // For example, enabled, enabled, disabled gives Checked, then
                                    // Checked, then Indeterminate, which offers both tools.
                                    CheckState allUsersEnabled = CheckState.Indeterminate;
                                    foreach (UltraGridRow row in ultraGridUsers.Selected.Rows)
                                    {
                                        // The cast needs a non-null Enabled cell, which
                                        // RefreshTabUsers always fills.
                                        CheckState rowCheckState = (bool)row.GetCellValue(ColumnKeyUsersEnabled) ? CheckState.Checked : CheckState.Unchecked;
                                        if (allUsersEnabled == CheckState.Indeterminate)
                                        {
                                            allUsersEnabled = rowCheckState;
                                        }
                                        else if (allUsersEnabled != rowCheckState)
                                        {
                                            allUsersEnabled = CheckState.Indeterminate;
                                            break;
                                        }
                                    }
                                    // Mixed rows enable both tools. All enabled offers only
                                    // Disable, and all disabled offers only Enable.
                                    if (allUsersEnabled == CheckState.Indeterminate)
                                    {
                                        enabledTools.Add(ToolbarToolKeyUsersDisable);
                                        enabledTools.Add(ToolbarToolKeyUsersEnable);
                                    }
                                    else if (allUsersEnabled == CheckState.Checked)
                                    {
                                        enabledTools.Add(ToolbarToolKeyUsersDisable);
                                    }
                                    else
                                    {
                                        enabledTools.Add(ToolbarToolKeyUsersEnable);
                                    }
                                }
                            }
                        }
                        else
                        {
                            //NOTE: Non-administration mode
                        }
                        break;
                    }

                #endregion

                #region Sessions tab

                // Sessions tab. Details needs exactly one row; Terminate needs administrator mode
                // and at least one row.
                case TabKeySessions:
                    {
                        // Selection states:
                        {
                            if (ultraGridSessions.Selected.Rows.Count == 1)
                                enabledTools.Add(ToolbarToolKeySessionsDetails);
                        }

                        // Current session:
                        {
                            // Non-administrators can view session details but cannot terminate
                            // sessions.
                            if (this._administratorMode)
                            {
                                // Administration mode:
                                if (ultraGridSessions.Selected.Rows.Count > 0)
                                    enabledTools.Add(ToolbarToolKeySessionsTerminate);
                            }
                            else
                            {
                                //NOTE: Non-administration session:
                            }
                        }
                        break;
                    }

                #endregion

                #region Settings tab

                // Settings tab. Edit needs administrator mode and exactly one selected row, since
                // EditSelectedSetting reads only the first.
                case TabKeySettings:
                    {
                        // Current session (evaluation, licensed, normal user):
	                    if (this._administratorMode)
	                    {
		                    // Administration mode:
		                    if (ultraGridSettings.Selected.Rows.Count == 1)
			                    enabledTools.Add(ToolbarToolKeySettingsEdit);
	                    }

	                    break;
				    }

			    #endregion

                // Reached only with a key other than the four tab keys.
                default:
                    {
                        throw new ArgumentOutOfRangeException("tabKey", "Unknown tab key name: " + tabKey);
                    }
            }

            // -- Apply the configuration just created
            {
                foreach (Infragistics.Win.UltraWinToolbars.ToolBase tool in ultraMainToolbarsManager.Tools)
                {
                    // SharedProps.Enabled applies to both instances of each tool, the ribbon
                    // button and the manager entry. A tool left out of the list is disabled.
                    tool.SharedProps.Enabled = enabledTools.Contains(tool.Key);
                }
            }
		}

        /// <summary>
        /// Disabled tools cannot be clicked, so this relies on UpdateToolbarIconsState for
        /// permission and selection checks.
        /// </summary>
        private void ultraMainToolbarsManager_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case ToolbarToolKeyUsersEdit: this.EditSelectedUser(); break;
                case ToolbarToolKeyUsersAdd: this.AddNewUser(); break;
                case ToolbarToolKeyUsersDelete: this.DeleteSelectedUsers(); break;
                case ToolbarToolKeyUsersChangePassword: this.ChangeSelectedUserPassword(); break;
                case ToolbarToolKeyUsersEnable: this.EnableSelectedUsers(true); break;
                case ToolbarToolKeyUsersDisable: this.EnableSelectedUsers(false); break;
                case ToolbarToolKeyUsersImport: this.ImportUsers(); break;
                case ToolbarToolKeySessionsDetails: this.ShowSelectedSessionDetails(); break;
                case ToolbarToolKeySessionsTerminate: this.TerminateSelectedSession(); break;
                case ToolbarToolKeySettingsEdit: this.EditSelectedSetting(); break;
                case ToolbarToolKeyGeneralRefresh: this.RefreshSelectedTabContent(); break;
                case ToolbarToolKeyGeneralLicensing: this.RunLicensor(); break;
                case ToolbarToolKeyGeneralAbout: this.ShowAboutBox(); break;
                // An unknown key means a tool was added to the layout without a case here.
                default: throw new ArgumentOutOfRangeException("tool key", "Unknown tool key name: " + e.Tool.Key);
            }
        }

        /// <summary>
        /// Opens the edit dialog for the single selected user and saves only if something changed.
        /// </summary>
        private void EditSelectedUser()
        {
            // The selected IDs are captured first, because RefreshTabUsers clears the selection
            // before they are reselected.
            List<object> selectedRowsValues = GetGridSelectedRowsValues(ultraGridUsers, ColumnKeyUserID);

            try
            {
                // Exactly one row is selected whenever the Edit tool is enabled, and every route
                // here checks that tool.
                UltraGridRow row = ultraGridUsers.Selected.Rows[0];
                Guid userId = (Guid)row.GetCellValue(ColumnKeyUserID);
                string loginName = (string)row.GetCellValue(ColumnKeyUsersLoginName);

                _log.InfoFormat("Getting licensed user [{0}] with ID [{1}].", loginName, userId);

                // Reloads the user from the store by ID and login name. A null result means it was
                // removed since the grid was filled.
                LicensedUser user = LicensedUser.GetLicensedUser(userId, loginName);
                if (user != null)
                {
                    _log.InfoFormat("Showing edit user dialog for user [{0}] with ID [{1}], Full Name [{2}], Description [{3}].", user.LoginName, userId, user.FullName, user.Description);
                    // The enabled flag is passed to the form but is not copied back below.
                    // Enabling is done only through the Enable and Disable tools.
                    AddorEditUserForm form = new AddorEditUserForm(userId, user.LoginName, user.FullName, user.UserEnabled, user.Description);
                    DialogResult result = form.ShowDialog();
                    if (result == DialogResult.OK)
                    {
                        user.LoginName = form.LoginName;
                        user.FullName = form.FullName;
                        user.Description = form.Description;
                        _log.InfoFormat("Set edited information to licensed user object for user [{0}] with ID [{1}], Full Name [{2}], Description [{3}].", user.LoginName, userId, user.FullName, user.Description);
                        // IsDirty decides whether a save is needed. Unchanged edits skip both the
                        // save and the reload.
                        if (user.IsDirty)
                        {
                            _log.Info("Saving updated user information.");
                            user.Save();
                            this.RefreshTabUsers();
                            // Reselects the same user by ID after the reload.
                            this.SelectGridRowsWithValues(ultraGridUsers, ColumnKeyUserID, selectedRowsValues, TabKeyUsers);
                        }
                        else
                        {
                            _log.Debug("No changes made.");
                        }
                    }
                }
                else
                {
                    // No save and no reload here, so the stale row stays until the user refreshes.
                    _log.Info("The selected user no longer exists.");
                    string msg = "The selected user no longer exists. Refresh the users list please.";
                    MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
            }
        }

        /// <summary>
        /// Creates a user from the Add dialog, then reloads the grid and selects the new row by its
        /// ID.
        /// </summary>
        private void AddNewUser()
        {
            _log.DebugFormat("Showing Add new user dialog.");

            // Checking with includeMaximum stops an addition when the license is full or already
            // exceeded. The check itself shows the warning.
            bool licenseViolated = this.CheckLicenseViolation(true);
            if (licenseViolated)
            {
                return;
            }

            try
            {
                AddorEditUserForm form = new AddorEditUserForm();
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    _log.InfoFormat("Creating new user [{0}], full name [{1}], description [{2}].", form.LoginName, form.FullName, form.Description);
                    // The new user's ID is read after creation and used below to find the row
                    // after the reload.
                    LicensedUser newUser =  LicensedUser.NewLicensedUser(form.LoginName, form.FullName, form.Password, form.Description);
                    _log.InfoFormat("Adding new user [{0}] with ID [{1}] to the database.", newUser.LoginName, newUser.UserId);
                    newUser.Save();
                    this.RefreshTabUsers();
                    // The list holds just the new ID, so only that row is selected.
                    List<object> selectedRowsValues = new List<object>();
                    selectedRowsValues.Add(newUser.UserId);
                    this.SelectGridRowsWithValues(ultraGridUsers, ColumnKeyUserID, selectedRowsValues, TabKeyUsers);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
            }
        }

        /// <summary>
        /// Deletes every selected user after one confirmation.
        /// </summary>
        private void DeleteSelectedUsers()
		{
            // The captured IDs are mostly deleted, so after the reload usually nothing matches.
            // SelectGridRowsWithValues then recomputes the tools itself.
            List<object> selectedRowsValues = GetGridSelectedRowsValues(ultraGridUsers, ColumnKeyUserID);

			var refreshNeeded = false;
			try
            {
				DialogResult dr = MessageBox.Show("Do you want to delete the selected user(s)?", MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dr == DialogResult.Yes)
				{
					// Set before the loop, so users already deleted before an exception still
					// disappear from the grid.
					refreshNeeded = true;

					foreach (UltraGridRow row in ultraGridUsers.Selected.Rows)
					{
						Guid userId = (Guid)row.GetCellValue(ColumnKeyUserID);
						string loginName = (string)row.GetCellValue(ColumnKeyUsersLoginName);
						_log.InfoFormat("Deleting user [{0}] with ID [{1}].", loginName, userId);
						LicensedUser.DeleteLicensedUser(userId, loginName);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}

            // A No answer leaves the grid and selection untouched.
            if (refreshNeeded)
			{
                this.RefreshTabUsers();
                this.SelectGridRowsWithValues(ultraGridUsers, ColumnKeyUserID, selectedRowsValues, TabKeyUsers);
			}
        }

		/// <summary>
		/// Changes the password of the single selected user through a dialog. The grid is reloaded
		/// only on success, so the Password Changed column updates.
		/// </summary>
		private void ChangeSelectedUserPassword()
		{
            List<object> selectedRowsValues = GetGridSelectedRowsValues(ultraGridUsers, ColumnKeyUserID);

            var refreshNeeded = false;
			try
			{
                UltraGridRow row = ultraGridUsers.Selected.Rows[0];
				Guid userId = (Guid)row.GetCellValue(ColumnKeyUserID);
				string loginName = (string)row.GetCellValue(ColumnKeyUsersLoginName);
                string fullName = (string)row.GetCellValue(ColumnKeyUsersFullName);

                _log.DebugFormat("Showing change password dialog for user [{0}] with ID [{1}].", loginName, userId);
				// The administrator flag is passed to the form, which decides how to use it.
				ChangePasswordForm form = new ChangePasswordForm(loginName, fullName, this._administratorMode);
				DialogResult dr = form.ShowDialog();
				if (dr == DialogResult.OK)
				{
                    // The current password from the form is passed along with the new one. The
                    // store's result decides the message shown.
                    LicensedUser.ChangePasswordResult result = LicensedUser.ChangePassword(userId, loginName, form.CurrentPassword, form.NewPassword);
					switch (result)
					{
						case LicensedUser.ChangePasswordResult.Success:
							refreshNeeded = true;
                            _log.Info("Password successfully changed.");
							break;

						case LicensedUser.ChangePasswordResult.InvalidCredentials:
                            _log.Error("The entered current password is not the valid password for the selected user.");
							MessageBox.Show("The entered current password is not the valid password for the selected user.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
							break;

						case LicensedUser.ChangePasswordResult.UserNotFound:
							_log.Info("The selected user no longer exists in the database.");
							MessageBox.Show("The selected user no longer exists in the database. Refresh the users list please.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
							break;

                        case LicensedUser.ChangePasswordResult.Denied:
                            _log.ErrorFormat("Unknown error while processing LicensedUser.ChangePassword command.");
                            MessageBox.Show("Unknown error while processing LicensedUser.ChangePassword command.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;

						default:
                            string message = String.Format("Unknown ChangePasswordResult value [{0}].", result);
                            _log.ErrorFormat(message);
							// Thrown inside the try block, so the catch below reports it in the
							// exception dialog.
							throw new ArgumentOutOfRangeException(message);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}

            // Only a successful change reloads the grid. Failures leave the selection as it was.
            if (refreshNeeded)
			{
                this.RefreshTabUsers();
                this.SelectGridRowsWithValues(ultraGridUsers, ColumnKeyUserID, selectedRowsValues, TabKeyUsers);
			}
        }

        /// <summary>
        /// Enables or disables every selected user, then always reloads the grid, even after an
        /// error.
        /// </summary>
        private void EnableSelectedUsers(bool enable)
        {
            if (enable)
            {
                // Only enabling is checked against the license, and the check runs once before the
                // loop, not once per user.
                bool licenseViolated = this.CheckLicenseViolation(true);
                if (licenseViolated)
                {
                    return;
                }
            }

            // Captured after the license check, so a blocked attempt leaves the selection alone.
            List<object> selectedRowsValues = GetGridSelectedRowsValues(ultraGridUsers, ColumnKeyUserID);

            try
            {
                foreach (UltraGridRow row in ultraGridUsers.Selected.Rows)
                {
                    Guid userId = (Guid)row.GetCellValue(ColumnKeyUserID);
                    string loginName = (string)row.GetCellValue(ColumnKeyUsersLoginName);
                    _log.InfoFormat(enable ? "Enabling user [{0}] with ID [{1}]." : "Disabling user [{0}] with ID [{1}].", loginName, userId);
                    // A false result means no user matched the ID and login name. A warning is
                    // shown for each such row, and the loop goes on.
                    bool userFound = LicensedUser.EnableUser(userId, loginName, enable);
                    if (userFound)
                    {
                        _log.InfoFormat("The user [{0}] with ID [{1}] was {2}.", loginName, userId, (enable ? "enabled" : "disabled"));
                    }
                    else
                    {
                        _log.ErrorFormat(enable ? "Enabling user [{0}] with ID [{1}] failed - user not found." : "Disabling user [{0}] with ID [{1}] failed - user not found.", loginName, userId);
                        string msg = "The selected user no longer exists in the database.";
                        MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
            }

            // The reload shows the new Enabled values and icons. Reselecting runs
            // AfterSelectChange, which recomputes Enable and Disable for the new values.
            this.RefreshTabUsers();
            this.SelectGridRowsWithValues(ultraGridUsers, ColumnKeyUserID, selectedRowsValues, TabKeyUsers);
        }

        /// <summary>
        /// Imports users parsed by the import dialog, skipping login names already taken, and stops
        /// once the license is full.
        /// </summary>
        private void ImportUsers()
        {
            // Checked once before the dialog opens, so the file is not parsed when no user can be
            // added.
            bool licenseViolated = this.CheckLicenseViolation(true);
            if (licenseViolated)
            {
                return;
            }

            try
            {
                ImportUsersForm form = new ImportUsersForm();
                DialogResult r = form.ShowDialog();
                if (r == DialogResult.OK)
                {
                    List<object> selectedRowsValues = new List<object>();
                    ICollection<ImportUsersForm.UserInfo> users = form.ParsedUsers;
                    _log.InfoFormat("Importing {0} users.", users.Count);

                    int count = 0;
                    foreach (ImportUsersForm.UserInfo user in users)
                    {
                        // Checked again before each user, because each save raises the enabled
                        // count. Users saved before the break remain, and the check shows its own
                        // warning.
                        licenseViolated = this.CheckLicenseViolation(true);
                        if (licenseViolated)
                        {
                            break;
                        }

                        _log.InfoFormat("Importing user [{0}], full name [{1}], description [{2}].", user.LoginName, user.FullName, user.Description);
                        // An existing login name causes the entry to be skipped and logged, not
                        // treated as an error.
                        bool loginNameTaken = LicensedUser.IsLoginNameTaken(user.LoginName, Guid.Empty);
                        if (loginNameTaken)
                        {
                            _log.Warn("A user with given login name already exists in the database, skipping.");
                        }
                        else
                        {
                            LicensedUser newUser = LicensedUser.NewLicensedUser(user.LoginName, user.FullName, user.Password, user.Description);
                            _log.InfoFormat("Adding new user [{0}] with ID [{1}] to the database.", newUser.LoginName, newUser.UserId);
                            newUser.Save();
                            count++;
                            selectedRowsValues.Add(newUser.UserId);
                        }
                    }
                    
                    // The message compares saved users with parsed users. For example, 3 saved out
                    // of 5 gives "Successfully imported 3 out of 5 user(s)." A license stop on the
                    // first user also leaves the count at 0.
                    if (count > 0)
                    {
                        string msg = string.Format("Successfully imported {0} out of {1} user(s).", count, users.Count);
                        _log.Info(msg);
                        MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        
                        this.RefreshTabUsers();
                        this.SelectGridRowsWithValues(ultraGridUsers, ColumnKeyUserID, selectedRowsValues, TabKeyUsers);
                    }
                    else
                    {
                        // No reload is needed here, since nothing was saved.
                        _log.Info("No user imported. The login names may already exist. See log file for detailed information.");
                        MessageBox.Show("No user imported. The login names may already exist. See log file for detailed information.", MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
            }
        }

		/// <summary>
		/// Loads the selected session afresh by ID and shows it in a modal dialog. The grid is not
		/// reloaded.
		/// </summary>
		private void ShowSelectedSessionDetails()
		{
			try
			{
                UltraGridRow row = ultraGridSessions.Selected.Rows[0];
                Guid sessionId = (Guid)row.GetCellValue(ColumnKeySessionsID);
                _log.InfoFormat("Showing details for session with ID [{0}].", sessionId);
                // A null result means the session ended after the grid was filled.
                Session session = Session.GetSession(sessionId);
                if (session != null)
                {
                    SessionDetailsForm form = new SessionDetailsForm(session);
                    form.ShowDialog();
                }
                else
                {
                    _log.Info("The selected session no longer exists.");
                    string msg = "The selected session no longer exists. Refresh the sessions list please.";
                    MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}
		}

        /// <summary>
        /// Terminates every selected session after one confirmation, then reloads the Sessions
        /// grid.
        /// </summary>
        private void TerminateSelectedSession()
		{
            List<object> selectedRowsValues = GetGridSelectedRowsValues(ultraGridSessions, ColumnKeySessionsID);

			var refreshNeeded = false;
			try
			{
				DialogResult dr = MessageBox.Show("Do you want to terminate the selected session(s)?", MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				if (dr == DialogResult.Yes)
				{
					// Set before the loop, so sessions already ended before an exception still
					// disappear from the grid.
					refreshNeeded = true;

					foreach (UltraGridRow row in ultraGridSessions.Selected.Rows)
					{
                        Guid sessionId = (Guid)row.GetCellValue(ColumnKeySessionsID);
						_log.InfoFormat("Terminating session with ID [{0}].", sessionId);
						// False means the session no longer exists. That is only logged, because
						// the reload removes it from the grid anyway.
						var terminated = Session.TerminateSession(sessionId);

                        if (terminated)
						{
                            _log.InfoFormat("Session with ID [{0}] has been terminated.", sessionId);
						}
						else
						{
                            _log.InfoFormat("Termination of session with ID [{0}] failed - session does not exist.", sessionId);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}

            if (refreshNeeded)
			{
                this.RefreshTabSessions();
                this.SelectGridRowsWithValues(ultraGridSessions, ColumnKeySessionsID, selectedRowsValues, TabKeySessions);
			}
        }

		/// <summary>
		/// Edits the single selected setting. The setting is looked up by the hidden internal name,
		/// not the display name.
		/// </summary>
		private void EditSelectedSetting()
		{
            List<object> selectedRowsValues = GetGridSelectedRowsValues(ultraGridSettings, ColumnKeySettingsID);

            bool refreshNeeded = false;
			try
			{
                // Exactly one row is selected when the Edit tool is enabled, and the Settings grid
                // uses single-row selection.
                UltraGridRow row = ultraGridSettings.Selected.Rows[0];
                string settingName = (string)row.GetCellValue(ColumnKeySettingsID);
                _log.InfoFormat("Editting setting [{0}].", settingName);
                TelneLor.MobileGateway.BusinessObjects.Setting setting = TelneLor.MobileGateway.BusinessObjects.Setting.GetSetting(settingName);
				EditSettingForm form = new EditSettingForm(setting);
				DialogResult dr = form.ShowDialog();
				// The form edits the setting object directly, so IsDirty shows whether it changed.
				// Cancel or an unchanged value saves nothing.
				if (dr == DialogResult.OK && setting.IsDirty)
				{
					setting.Save();
					refreshNeeded = true;
                    _log.InfoFormat("Setting [{0}] saved with value [{1}].", settingName, setting.Value);
				}
			}
			catch (Exception ex)
			{
				refreshNeeded = true; //Refresh to get latest value.
				ExceptionHandler.ShowThreadExceptionDialog(ex, ExceptionHandler.PostExceptionAction.Continue);
			}

            if (refreshNeeded)
			{
                this.RefreshTabSettings();
                this.SelectGridRowsWithValues(ultraGridSettings, ColumnKeySettingsID, selectedRowsValues, TabKeySettings);
			}
        }

		/// <summary>
		/// Starts the licensor as a separate process and does not wait for it to finish.
		/// </summary>
		private void RunLicensor()
		{
            _log.Debug("Running licensor.");

            string fullPath = string.Empty;
			try
			{
                // This path is used only in the error log message.
                fullPath = System.Windows.Forms.Application.StartupPath + @"\ValteMex.DMG.Licensor.exe";

                // Only the bare file name is started, resolved by the normal process-start search,
                // not from fullPath. If it cannot be found, the catch shows the error.
                Process.Start("ValteMex.DMG.Licensor.exe");
			}
			catch (Exception ex)
			{
                _log.ErrorFormat("Error running licensor from [{0}]. Exception: {1}", fullPath, ex.Message);
                
                string msg = string.Format("Error running licensor application.{0}{1}You can run the licensor from the Windows Start menu.", Environment.NewLine, ex.Message);
				MessageBox.Show(msg, MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

        /// <summary>
        /// The About box is modal, and the form is not disposed here.
        /// </summary>
        private void ShowAboutBox()
        {
            AboutBoxForm form = new AboutBoxForm();
            form.ShowDialog();
        }

		// Returns list of selected rows values in the given column.
		private List<object> GetGridSelectedRowsValues(UltraGrid grid, string column)
		{
			// The values are boxed cell values: Guids for users and sessions, strings for
			// settings. Boxed Guids still compare by value in List.Contains, so reloaded rows
			// match.
			List<object> selectedRowsValues = new List<object>();
			foreach (UltraGridRow row in grid.Selected.Rows)
			{
				object value = row.GetCellValue(column);
				selectedRowsValues.Add(value);
			}

			return selectedRowsValues;
		}

		// Selects rows with given values in selectedRowsValues list in given column.
		// If no matching rows found, the Tool Icon states are updated relying on the given tab key.
		private void SelectGridRowsWithValues(UltraGrid grid, string column, List<object> selectedRowsValues, string tabKey)
		{
			// Runs after a grid reload to restore the selection. For example, after deleting two
			// of three selected users, only the remaining ID matches and only that row is
			// reselected.
			List<UltraGridRow> rowsToSelect = new List<UltraGridRow>();
			foreach (UltraGridRow row in grid.Rows)
			{
				object value = row.GetCellValue(column);
				// Each grid row is tested against the whole list, a linear Contains per row.
				if (selectedRowsValues.Contains(value))
				{
					rowsToSelect.Add(row);
				}
			}
			{
				UltraGridRow rowToActivate = null;
				// Clears first, so rows selected by the reload or by the user are replaced, not
				// added to.
				grid.Selected.Rows.Clear();
				if (rowsToSelect.Count > 0)
				{
					grid.Selected.Rows.AddRange(rowsToSelect.ToArray());
					// Only the last matching row is scrolled into view; no row is made active.
					rowToActivate = rowsToSelect[rowsToSelect.Count - 1];
                
					grid.ActiveRowScrollRegion.ScrollRowIntoView(rowToActivate);
				}
				else
				{
					// With no matches the selection is simply empty, so the tools are recomputed
					// here for that state.
					UpdateToolbarIconsState(tabKey);
				}
			}
		}
		
		/// <summary>
		/// Double-click edits only when the Edit tool is enabled, which needs administrator mode
		/// and exactly one selected row.
		/// </summary>
		private void ultraGridUsers_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIconEdit = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyUsersEdit];
			if (toolbarIconEdit.SharedProps.Enabled)
			{
				this.EditSelectedUser();
			}
		}

		/// <summary>
		/// Keyboard shortcuts for the Users grid. Each is gated by its tool's enabled state, so
		/// keys cannot bypass the mode or selection rules.
		/// </summary>
		private void ultraGridUsers_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
                // Insert adds a user, using the same license check as the Add tool.
                case Keys.Insert:
                    {
                        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyUsersAdd];
                        if (toolbarIcon.SharedProps.Enabled)
                            AddNewUser();
                        break;
                    }

                // Return edits a user, and Delete removes the selected users after confirmation.
                case Keys.Return:
                    {
                        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyUsersEdit];
                        if (toolbarIcon.SharedProps.Enabled)
                            EditSelectedUser();
                        break;
                    }

                case Keys.Delete:
                    {
                        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyUsersDelete];
                        if (toolbarIcon.SharedProps.Enabled)
                            DeleteSelectedUsers();
                        break;
                    }

                // F5 reloads the Users tab and recomputes its tools. The Refresh tool is always
                // enabled.
                case Keys.F5:
                    {
                        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyGeneralRefresh];
		                if (toolbarIcon.SharedProps.Enabled)
                            this.RefreshTabContent(TabKeyUsers);
                        break;
                    }
            }
		}

		/// <summary>
		/// Copies each row's Selected state into its Select cell, keeping the checkbox column equal
		/// to the selection made by mouse or keyboard, then recomputes the Users tools.
		/// </summary>
		private void ultraGridUsers_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			foreach (UltraGridRow row in ultraGridUsers.Rows)
			{
				// Every row is written, not only the changed ones, so the header checkbox state
				// follows as well.
				row.Cells[ColumnKeySelect].Value = row.Selected;
			}
			UpdateToolbarIconsState(TabKeyUsers);
		}
        
		/// <summary>
		/// Double-click opens session details only when exactly one session is selected, the rule
		/// behind the Details tool.
		/// </summary>
		private void ultraGridSessions_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIconDetails = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeySessionsDetails];
			if (toolbarIconDetails.SharedProps.Enabled)
			{
				this.ShowSelectedSessionDetails();
			}
		}

		/// <summary>
		/// Keyboard shortcuts for the Sessions grid, each gated by its tool: Return shows details
		/// and F5 refreshes.
		/// </summary>
		private void ultraGridSessions_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					{
                        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeySessionsDetails];
						if (toolbarIcon.SharedProps.Enabled)
							ShowSelectedSessionDetails();
						break;
					}

				// Delete terminates the selected sessions, which needs administrator mode and at
				// least one row.
				case Keys.Delete:
					{
                        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeySessionsTerminate];
						if (toolbarIcon.SharedProps.Enabled)
							TerminateSelectedSession();
						break;
					}

                case Keys.F5:
			        {
				        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyGeneralRefresh];
				        if (toolbarIcon.SharedProps.Enabled)
                            this.RefreshTabContent(TabKeySessions);
				        break;
			        }
			}
		}
        
		/// <summary>
		/// Keeps the Select column equal to the row selection, then recomputes the Sessions tools.
		/// </summary>
		private void ultraGridSessions_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
            foreach (UltraGridRow row in ultraGridSessions.Rows)
			{
				row.Cells[ColumnKeySelect].Value = row.Selected;
			}
			UpdateToolbarIconsState(TabKeySessions);
		}

		/// <summary>
		/// Double-click edits the setting only when the Edit tool is enabled.
		/// </summary>
		private void ultraGridSettings_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIconEdit = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeySettingsEdit];
			if (toolbarIconEdit.SharedProps.Enabled)
			{
                EditSelectedSetting();
			}
		}

		/// <summary>
		/// Return edits and F5 reloads the Settings grid, each gated by its tool.
		/// </summary>
		private void ultraGridSettings_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					{
                        Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeySettingsEdit];
						if (toolbarIcon.SharedProps.Enabled)
							EditSelectedSetting();
						break;
					}

				case Keys.F5:
					{
						Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyGeneralRefresh];
						if (toolbarIcon.SharedProps.Enabled)
							this.RefreshTabContent(TabKeySettings);
						break;
					}
			}
		}
        
		/// <summary>
		/// The Settings grid has no Select column, so only the tools are recomputed.
		/// </summary>
		private void ultraGridSettings_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			UpdateToolbarIconsState(TabKeySettings);
		}

		/// <summary>
		/// Shared by the Users and Sessions grids for Ctrl+A. Without Control, the A key does
		/// nothing here.
		/// </summary>
		private void ultraGrid_KeyDown(object sender, KeyEventArgs e)
		{
			UltraGrid grid = (UltraGrid)sender;

			switch (e.KeyCode)
			{
				case Keys.A:
				{
					if (e.Control)
					{
                        // The header checkbox is checked first, because
                        // SelectAllGridRowsIfHeaderChecked decides from the header state.
                        grid.DisplayLayout.Bands[0].Columns[ColumnKeySelect].SetHeaderCheckedState(grid.Rows, CheckState.Checked);
                        SelectAllGridRowsIfHeaderChecked(grid);
                    }
				}
				break;
			}
		}

        /// <summary>
        /// Toggling is done here, not through cell editing, because BeforeCellActivate cancels
        /// every cell activation. LastElementEntered is the element under the mouse on release.
        /// </summary>
        private void ultraGrid_MouseUp(object sender, MouseEventArgs e)
        {
            UltraGrid grid = (UltraGrid)sender;
            // This decides which of three cases applies: the header checkbox, the Select header's
            // text, or a row checkbox.
            Infragistics.Win.UIElement elementEntered = grid.DisplayLayout.UIElement.LastElementEntered;

            // The grid has already toggled the header checkbox, so this only brings the row
            // selection into line.
            if (elementEntered is CheckIndicatorUIElement && elementEntered.Parent is HeaderCheckBoxUIElement)
            {
                SelectAllGridRowsIfHeaderChecked(grid);
                return;
            }
            else if (elementEntered is TextUIElement && elementEntered.Parent is HeaderUIElement)
            {
                // Clicking the Select header's text toggles the header by hand. Checked or
                // Indeterminate becomes Unchecked, and Unchecked becomes Checked.
                UltraGridColumn context = elementEntered.GetContext(typeof(UltraGridColumn)) as UltraGridColumn;
                if (context != null && context.Key == ColumnKeySelect)
                {
                    CheckState columnHeaderCheckState = grid.DisplayLayout.Bands[0].Columns[ColumnKeySelect].GetHeaderCheckedState(grid.Rows);
                    grid.DisplayLayout.Bands[0].Columns[ColumnKeySelect].SetHeaderCheckedState(grid.Rows, (columnHeaderCheckState != CheckState.Unchecked) ? CheckState.Unchecked : CheckState.Checked);
                    SelectAllGridRowsIfHeaderChecked(grid);
                }
            }

            // Row checkbox click. This runs after the second case does not return, but a header
            // text element cannot match here.
            if (elementEntered is CheckIndicatorUIElement || elementEntered is CheckEditorCheckBoxUIElement)
            {
                UltraGridCell context = elementEntered.GetContext(typeof(UltraGridCell)) as UltraGridCell;
                if (context != null)
                {
                    // The cast needs a non-null Select value, which every reload fills with false.
                    bool currentValue = (bool)context.Value;
                    currentValue = !currentValue;
                    context.Value = currentValue;
                    // Setting Selected changes the grid selection, which raises AfterSelectChange
                    // and rewrites the Select cells and tools.
                    context.Row.Selected = currentValue;
                }
            }
        }

        /// <summary>
        /// Maps the header checkbox to the selection. Checked selects every row, while Unchecked or
        /// Indeterminate clears the selection.
        /// </summary>
        private void SelectAllGridRowsIfHeaderChecked(UltraGrid grid)
        {
            CheckState state = grid.DisplayLayout.Bands[0].Columns[ColumnKeySelect].GetHeaderCheckedState(grid.Rows);
            if (state == CheckState.Checked)
            {
                // Rows.All returns every row in the collection, which is cast to a row array for
                // AddRange.
                grid.Selected.Rows.AddRange( (UltraGridRow[])grid.Rows.All );
            }
            else
            {
                // Indeterminate also clears, so a partly checked header click ends with nothing
                // selected.
                grid.Selected.Rows.Clear();
            }
        }

		/// <summary>
		/// With no cell ever active, grids select whole rows only and no cell can be edited in
		/// place.
		/// </summary>
		private void ultraGrid_BeforeCellActivate(object sender, CancelableCellEventArgs e)
		{
			e.Cancel = true; // Prevent grid cells to get activated.
		}

		/// <summary>
		/// F5 on the Summary tab reloads the tiles, gated like every other Refresh shortcut.
		/// </summary>
		private void TilePanelSummary_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F5:
				{
					Infragistics.Win.UltraWinToolbars.ButtonTool toolbarIcon = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraMainToolbarsManager.Tools[ToolbarToolKeyGeneralRefresh];
					if (toolbarIcon.SharedProps.Enabled)
						this.RefreshTabContent(TabKeySummary);
					break;
				}
			}
		}

        #endregion

        /// <summary>
        /// Runs on the UI thread through Invoke from the monitor thread. It refreshes the banners,
        /// then warns if the new license is already exceeded.
        /// </summary>
        void LicenceChanged()
        {
            try
            {
                _log.Info("Gateway service signaled that licence has changed.");
                RefreshLicenseNotificationBanners();
                // CheckLicenseViolation shows its own warning, and only in administrator mode.
                CheckLicenseViolation(false);
            }
            catch (Exception ex)
            {
                _log.Error("Error while handling signaled license change.", ex);
            }
        }

        /// <summary>
        /// Body of the background monitor thread. It opens a named event, clears any earlier
        /// signal, then waits for signals for the life of the process.
        /// </summary>
        void LicenceChangedMonitor()
        {
            _log.Debug("LicenceChangedMonitor() called.");

            EventWaitHandle eventWaitHandle = null;
            try
            {
                // The name must equal the event the service creates. Modify access is requested
                // because Reset below needs it, and Synchronize is needed to wait.
                eventWaitHandle = EventWaitHandle.OpenExisting("Global\\LicenseChanged_D92F9C4E-6066-4260-B55C-71BB7BF30950", EventWaitHandleRights.Synchronize | EventWaitHandleRights.Modify);
            }
            catch (Exception ex)
            {
                _log.ErrorFormat("Error while opening named event [{0}]. Administration console will not react to license changes immediately and automatically. Exception: {1}", "Global\\LicenseChanged_D92F9C4E-6066-4260-B55C-71BB7BF30950", ex.Message);
            }

            try
            {
                if (eventWaitHandle != null)
                {
                    // Clears a signal set before the console started, so it does not fire right
                    // away.
                    eventWaitHandle.Reset();

                    while (true)
                    {
                        _log.Debug("LicenceChangedMonitor() cycled.");
                        // Blocks without a timeout. The thread is a background thread, so closing
                        // the form does not wait for it.
                        eventWaitHandle.WaitOne();
                        try
                        {
                            // Invoke blocks this thread until the handler returns, so a new signal
                            // is handled only after the current one.
                            this.Invoke(new Action(LicenceChanged));
                        }
                        catch (Exception)
                        {
                            _log.Error("Error invoking license change handler.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error("Error while waiting for the license changed signal from the Gateway service. Administration console will not react to license changes immediately automatically.", ex);
            }
        }

        /// <summary>
        /// Starts the monitor thread once, from Load.
        /// </summary>
        void StartLicenseChangedMonitorThread()
        {
            _log.Debug("StartLicenseChangedMonitorThread() called.");

            try
            {
                Thread licenceChangedMonitor = new Thread(LicenceChangedMonitor);
                // As a background thread it ends with the process instead of keeping the process
                // alive after the main form closes.
                licenceChangedMonitor.IsBackground = true;
                licenceChangedMonitor.Name = "LicenceChangedMonitor";
                licenceChangedMonitor.Start();
            }
            catch (Exception ex)
            {
                _log.Error("Thread for licence changed monitor failed to start.", ex);
            }
        }
	}
}
