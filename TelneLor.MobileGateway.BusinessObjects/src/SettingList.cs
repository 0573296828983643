/*
 * Loads every row of the Settings table into a read-only list of Setting objects, each built from
 * one row of a SafeDataReader. GetSettingsList has the CSLA data portal run DataPortal_Fetch;
 * database failures are logged to the log and the event log and rethrown wrapped in an
 * ApplicationException.
 */
using System;
using System.Data.SqlServerCe;
using Csla;
using Csla.Data;
using ValteMex.Logging;
using TelneLor.MobileGateway.Common;
using SIDES = TelneLor.MobileGateway.Common.EventLogger.EventId;

namespace TelneLor.MobileGateway.BusinessObjects
{
    [Serializable]
    public sealed class SettingList : ReadOnlyListBase<SettingList, Setting>
    {
        private static readonly Log _log = new Log();

        public static SettingList GetSettingsList()
        {
            return DataPortal.Fetch<SettingList>();
        }

        private SettingList()
        {
            //Defeat instantiation
        }

        private void DataPortal_Fetch()
        {
            try
            {
                _log.InfoFormat("Fetching list of all settings from the database.");
                using (var cn = new SqlCeConnection(Database.DMGConnectionString))
                {
                    cn.Open();

                    _log.DebugFormat("Fetch SQL query: {0}", "SELECT * FROM Settings");

                    using (var cm = new SqlCeCommand("SELECT * FROM Settings", cn))
                    {
                        // The raw reader is wrapped in CSLA's SafeDataReader, which hands Setting
                        // default values in place of database nulls.
                        var reader = cm.ExecuteReader();
                        using (var safeReader = new SafeDataReader(reader))
                        {
                            // The list is opened for adding only while rows are read; the finally
                            // block locks it again even when the query fails partway.
                            IsReadOnly = false;
                            while (safeReader.Read())
                            {
                                var setting = new Setting(safeReader);
                                Add(setting);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                var msg = "Error fetching settings list from the database.";
                string logMsg = msg + " Exception: " + ex.Message;
                if (ex.InnerException != null)
                    logMsg += " Inner Exception: " + ex.InnerException;
                _log.Error(logMsg);
                EventLogger.Instance.LogWarning(logMsg, SIDES.GatewaySettingsError);

                // To avoid exceptions to cross application domains, mask this exception if it is of type SqlCeException
                if (ex is SqlCeException)
                {
                    // Only the message survives this replacement; the SqlCe type, stack trace and
                    // inner exceptions of the original are dropped.
                    ex = new Exception(ex.Message);
                }

                throw new ApplicationException(msg, ex);
            }
            finally
            {
                IsReadOnly = true;
            }
            
        }
    }
}
