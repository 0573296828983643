/*
 * Creates an empty SQL Server Compact database file at the given path, then runs the schema script
 * that sits beside the executable against it. Exit code 0 means both steps succeeded; 1 covers bad
 * arguments and any failure.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;

namespace TelneLor.MobileGateway.InstallHelper
{
    /// <summary>
    /// setupdb "path": creates the gateway's database at that path from the schema beside this program.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly two arguments are required: the verb "setupdb" and the database path.
            if (args.Length != 2 || args[0] != "setupdb")
            {
                Console.Error.WriteLine("Usage: TelneLor.MobileGateway.InstallHelper.exe setupdb \"<database path>\"");
                return 1;
            }
            try
            {
                // The path is made absolute so that the created folder and the printed message
                // name the actual file.
                string path = Path.GetFullPath(args[1]);
                // Missing parent folders are created before the database file is.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                string connectionString = "Data Source=" + path;
                using (var engine = new SqlCeEngine(connectionString))
                {
                    engine.CreateDatabase();
                }
                // The whole script is sent as a single command text.
                string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TelneLorMobileGatewayDB.sql"));
                using (var connection = new SqlCeConnection(connectionString))
                using (var command = new SqlCeCommand(schema, connection))
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
                Console.WriteLine("Database created: " + path);
                return 0;
            }
            catch (Exception e)
            {
                // An exception from either step ends here, and only its message is printed.
                Console.Error.WriteLine("Creating the database failed: " + e.Message);
                return 1;
            }
        }
    }
}
