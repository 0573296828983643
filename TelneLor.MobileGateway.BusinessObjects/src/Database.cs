/*
 * Supplies the database file location, the configured connection string and a readable dump of
 * command parameters for log output; the path and connection string are computed on every read,
 * not cached.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;
using System.Configuration;
using System.Text;

namespace TelneLor.MobileGateway.BusinessObjects
{
    public static class Database
    {
        /// <summary>
        /// The constant that contains the file name for the database.
        /// </summary>
        public const string constant_dbfilename = "TelneLorMobileGatewayDB.sdf";

        public static string DBFQFilePath
        {
            get
            {
                // The file is expected beside the executing assembly: for an assembly in directory
                // D the result is D, a separator, then the constant file name.
                var strPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return strPath + Path.DirectorySeparatorChar + constant_dbfilename;
            }
        }

        public static string DMGConnectionString
        {
            get
            {
                // If no connection string entry has this name, the indexer yields null and the
                // next line throws.
                var csSetting = ConfigurationManager.ConnectionStrings["TelneLorMobileGateway"];
                return csSetting.ConnectionString;
            }
        }

        public static string FormatParameters(SqlCeParameterCollection parameters)
        {
            var sb = new StringBuilder();
            var first = true;

            // Builds "name: value" pairs joined by a comma and a space, so @a=1 and @b=x give "@a:
            // 1, @b: x"; an empty collection leaves the builder empty and falls through to the
            // fallback text.
            foreach (SqlCeParameter param in parameters)
            {
                if (!first) sb.Append(", ");
                sb.Append(param.ParameterName);
                sb.Append(": ");
                sb.Append(param.Value.ToString());
                first = false;
            }

            var paramString = sb.ToString();

            if (!String.IsNullOrEmpty(paramString))
            {
                return paramString;
            }

            return "No parameters";
        }
    }
}
