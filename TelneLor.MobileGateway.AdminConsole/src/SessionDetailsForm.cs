/*
 * Fills a read-only dialog with one session's details as Property/Value rows. The constructor adds
 * each row through AddDetailsRow into the bound data source, tagging each with a hidden ID. It
 * then walks the grid rows to give the mobile client IP row a status image. The KeyDown handler
 * copies every row to the clipboard as plain text.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Forms;
using TelneLor.MobileGateway.BusinessObjects;
using TelneLor.MobileGateway.AdminConsole.Properties;
using System.Text;
using Infragistics.Win.UltraWinGrid;
#endregion

namespace TelneLor.MobileGateway.AdminConsole
{
    public partial class SessionDetailsForm : Form
    {
        #region Constants
        /// <summary>
        /// Every row gets RowIdGeneral except the mobile client IP row, which the constructor later
        /// finds by its ID to set a status image.
        /// </summary>
        private const string RowIdGeneral = "0";
        private const string RowIdMobileClientIP = "1";

        /// <summary>
        /// These keys must match the column names set up in the designer for both the grid band and
        /// the data source.
        /// </summary>
        private const string ColumnKeyId = "ID";
        private const string ColumnKeyProperty = "Property";
        private const string ColumnKeyValue = "Value";
        #endregion

        #region Constructors

        public SessionDetailsForm(Session session)
        {
            InitializeComponent();

            // With the designer's ResizeAllColumns auto-fit, equal starting widths make the two
            // visible columns share the grid width evenly.
            ultraGridSessionDetails.DisplayLayout.Bands[0].Columns[ColumnKeyProperty].Width = 100;
            ultraGridSessionDetails.DisplayLayout.Bands[0].Columns[ColumnKeyValue].Width = 100;

            var noFocusRect = new Utils.NoFocusRect();
            ultraGridSessionDetails.DrawFilter = noFocusRect;

            AddDetailsRow("Session ID", session.ID.ToString(), RowIdGeneral);
            AddDetailsRow("Host", session.TargetAgent, RowIdGeneral);
            // A null or empty address shows as "Disconnected", the same text the row scan below
            // compares against.
            var mobileClientIP = String.IsNullOrEmpty(session.MobileClientIpAddress) ? "Disconnected" : session.MobileClientIpAddress;
            AddDetailsRow("Mobile Client IP", mobileClientIP, RowIdMobileClientIP);
            AddDetailsRow("Gateway User", session.LoginName, RowIdGeneral);
            AddDetailsRow("Started",
                          session.CreationTime.ToLocalTime().ToString("G", CultureInfo.CurrentCulture),
                          RowIdGeneral);
            AddDetailsRow("Last Activity",
                          session.LastActivityTime.ToLocalTime().ToString("G", CultureInfo.CurrentCulture),
                          RowIdGeneral);
            // Duration() makes the span non-negative, so the shown time never has a minus sign
            // even if the two timestamps are out of order.
            TimeSpan duration = (session.LastActivityTime - session.CreationTime).Duration();
            // Whole hours come from TotalHours, so they can pass 24: 27 hours 5 minutes 3 seconds
            // prints as "27:05:03".
            var durationText = String.Format("{0:0}:{1:00}:{2:00}", Math.Truncate(duration.TotalHours), duration.Minutes,
                                             duration.Seconds);
            AddDetailsRow("Duration", durationText, RowIdGeneral);
            AddDetailsRow("Sent Total", Utils.FormatTransmissionValue(session.BytesSentToAgent + session.BytesSentToClient, true),
                          RowIdGeneral);
            AddDetailsRow("Sent To Host", Utils.FormatTransmissionValue(session.BytesSentToAgent, true), RowIdGeneral);
            AddDetailsRow("Sent To Mobile Client", Utils.FormatTransmissionValue(session.BytesSentToClient, true), RowIdGeneral);


            // This runs after every AddDetailsRow call, because the grid shows the rows of its
            // bound data source.
            foreach (UltraGridRow row in ultraGridSessionDetails.Rows)
            {
                var rowId = (string)row.GetCellValue(ColumnKeyId);
                if (rowId == RowIdMobileClientIP)
                {
                    UltraGridCell cell = row.Cells[ColumnKeyValue];
                    if (cell.Value == (object)"Disconnected")
                    {
                        // set disconnected image
                        cell.Appearance.Image = Resources.Sessions_Status_Down_16;
                    }
                    else
                    {
                        // set connected image
                        cell.Appearance.Image = Resources.Sessions_Status_Up_16;
                    }
                }
            }
        }

        #endregion


        #region Methods
        private void AddDetailsRow(string property, string value, string rowId)
        {
            // The value order must follow the data source's column order: Property, Value, ID.
            object[] model = { property, value, rowId };
            ultraDataSourceSessionDetails.Rows.Add(model);
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Ctrl+C copies all rows, not just the selected one, one "Property: Value" line each; the
        /// hidden ID column is left out.
        /// </summary>
        private void ultraGridSessionDetails_KeyDown(object sender, KeyEventArgs e)
        {
            // copy to clipboard
            if (e.Control && e.KeyCode == Keys.C)
            {
                var sb = new StringBuilder();

                foreach (UltraGridRow row in ultraGridSessionDetails.Rows)
                {
                    var property = (string)row.GetCellValue(ColumnKeyProperty);
                    var value = (string)row.GetCellValue(ColumnKeyValue);

                    sb.Append(property);
                    sb.Append(": ");
                    sb.AppendLine(value);
                }
                var text = sb.ToString();
                // The text is empty only when the grid has no rows; the clipboard is then left
                // unchanged.
                if (!string.IsNullOrEmpty(text))
                {
                    Clipboard.SetText(text);
                }
            }

        }
        #endregion
    }
}
