/*
 * Loads three read-only CSLA objects through the data portal: the licensed users from the local
 * SQL Server Compact database, and the open sessions and traffic totals from the executive through
 * ExecutiveClientProxy. Each public static factory calls DataPortal.Fetch, which builds the object
 * and runs its private DataPortal_Fetch. The two list fetches allow edits only while they add
 * items, and they lock the list again in a finally block, so a failed read still leaves it
 * read-only. The session and summary fetches check for a licence first and throw before they
 * contact the executive.
 */
using System;
using System.Data.SqlServerCe;
using Csla;
using Csla.Data;
using TelneLor.MobileGateway.Common;
using ValteMex.Logging;

namespace TelneLor.MobileGateway.BusinessObjects
{
    /// <summary>
    /// Every licensed user in the database, by login name.
    /// </summary>
    [Serializable]
    public sealed class LicensedUserList : ReadOnlyListBase<LicensedUserList, LicensedUser>
    {
        /// <summary>
        /// Private so that instances come only from the factory through the data portal.
        /// </summary>
        private LicensedUserList()
        {
        }

        public static LicensedUserList GetLicensedUsers()
        {
            return DataPortal.Fetch<LicensedUserList>();
        }

        private void DataPortal_Fetch()
        {
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the flag is lifted for the
            // fill.
            IsReadOnly = false;
            try
            {
                using (var cn = new SqlCeConnection(Database.DMGConnectionString))
                {
                    cn.Open();
                    // The list order comes from ORDER BY LoginName; each row's reader is handed
                    // whole to the LicensedUser constructor.
                    using (var cm = new SqlCeCommand("SELECT * FROM Users ORDER BY LoginName", cn))
                    using (var reader = new SafeDataReader(cm.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            Add(new LicensedUser(reader));
                        }
                    }
                }
            }
            finally
            {
                // Runs even when the open or the query throws.
                IsReadOnly = true;
            }
        }
    }

    /// <summary>
    /// The gateway's open sessions, as the executive lists them.
    /// </summary>
    [Serializable]
    public sealed class SessionList : ReadOnlyListBase<SessionList, Session>
    {
        private SessionList()
        {
        }

        public static SessionList GetSessions()
        {
            return DataPortal.Fetch<SessionList>();
        }

        private void DataPortal_Fetch()
        {
            // Throws when no licence is found, so an unlicensed gateway yields an exception rather
            // than an empty list.
            LicenseHelper.ThrowOnLicenseNotFound();
            IsReadOnly = false;
            try
            {
                foreach (SessionInfo sessionInfo in new ExecutiveClientProxy().GetSessionInfoList())
                {
                    Add(new Session(sessionInfo));
                }
            }
            finally
            {
                IsReadOnly = true;
            }
        }
    }

    /// <summary>
    /// The gateway's traffic totals.
    /// </summary>
    [Serializable]
    public sealed class Summary : BusinessBase<Summary>
    {
        private long _totalBytesSentReceived;

        private Summary()
        {
        }

        public long TotalBytesSentReceived
        {
            get
            {
                // CSLA's authorization check; with true it throws when the current user may not
                // read the property.
                CanReadProperty(true);
                return _totalBytesSentReceived;
            }
        }

        /// <summary>
        /// A constant identity, since a fetch yields one summary.
        /// </summary>
        protected override object GetIdValue()
        {
            return "Summary";
        }

        public static Summary GetSummary()
        {
            return DataPortal.Fetch<Summary>();
        }

        private void DataPortal_Fetch()
        {
            LicenseHelper.ThrowOnLicenseNotFound();
            // The total is the sum of both directions, computed by SummaryInfo.
            _totalBytesSentReceived = new ExecutiveClientProxy().GetSummaryInfo().TotalBytesSentReceived;
        }
    }
}
