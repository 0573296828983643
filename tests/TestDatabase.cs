using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using TelneLor.MobileGateway.BusinessObjects;

namespace TelneLor.MobileGateway.Tests
{
    /// <summary>
    /// A fresh database made by the install helper, beside the tests, with users added by SQL.
    /// </summary>
    internal static class TestDatabase
    {
        public static void Create()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Database.constant_dbfilename);
            File.Delete(path);
            if (InstallHelper.Program.Main(new[] { "setupdb", path }) != 0)
                throw new InvalidOperationException("setupdb failed");
        }

        /// <summary>
        /// Adds a user through LicensedUser's own hashing, written by SQL since adding through the
        /// data portal needs a licence.
        /// </summary>
        public static LicensedUser AddUser(string loginName, string password, bool enabled)
        {
            var user = LicensedUser.NewLicensedUser(loginName, "Full Name", password, "");
            var hash = typeof(LicensedUser).GetField("_passwordHash", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(user);
            var salt = typeof(LicensedUser).GetField("_passwordSalt", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(user);
            using (var cn = new SqlCeConnection(Database.DMGConnectionString))
            using (var cm = new SqlCeCommand("INSERT INTO Users VALUES (@Id, @Login, 'Full Name', '', @Enabled, 0, @Hash, @Salt, @Now, @Now, @Now)", cn))
            {
                cn.Open();
                var values = new object[] { user.UserId, loginName, enabled, hash, salt, DateTime.UtcNow };
                var names = new[] { "Id", "Login", "Enabled", "Hash", "Salt", "Now" };
                for (int i = 0; i < names.Length; i++)
                    cm.Parameters.Add(new SqlCeParameter(names[i], SqlDbType.Variant, 0) { Value = values[i] });
                cm.ExecuteNonQuery();
            }
            return user;
        }
    }
}
