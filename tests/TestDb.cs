using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DbCmp;
using MelraNia;
using Mono.Data.Sqlite;

namespace DbCmpTests
{
    /// <summary>
    /// Makes SQLite databases for the SQL Server stand-in in one temporary data folder.
    /// </summary>
    public static class TestDb
    {
        public static readonly string DataDir = MakeDataDir();

        static string MakeDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dbcmp-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("SQLSERVER_DATA_DIR", dir);
            return dir;
        }

        /// <summary>Creates the database file and runs the statements in it.</summary>
        public static void Create(string database, params string[] statements)
        {
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(DataDir, database + ".db")))
            {
                c.Open();
                foreach (string sql in statements)
                {
                    new SqliteCommand(sql, c).ExecuteNonQuery();
                }
            }
        }

        /// <summary>The number of rows that the query gives in the database.</summary>
        public static int Count(string database, string query)
        {
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(DataDir, database + ".db")))
            {
                c.Open();
                return Convert.ToInt32(new SqliteCommand("SELECT count(*) FROM (" + query + ")", c).ExecuteScalar());
            }
        }

        /// <summary>A side of the comparison, connected as UcConnection connects it.</summary>
        public static DbDs Connect(string database)
        {
            DbDs ds = new DbDs(new DbConn());
            ds.GetDatabasesNames();
            ds.dbConn.database = database;
            return ds;
        }

        /// <summary>
        /// Runs this program in a process of its own with the environment variable set, and
        /// returns the lines that it writes.
        /// </summary>
        public static string[] Run(string arg, string variable, string value)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + new Uri(typeof(TestDb).Assembly.CodeBase).LocalPath + "\" " + arg);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables[variable] = value;
            using (Process p = Process.Start(info))
            {
                string[] lines = p.StandardOutput.ReadToEnd().Trim().Split('\n');
                p.WaitForExit();
                return lines;
            }
        }

        public static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "tempscript")
            {
                List<string> files = ((UcCompare)FormsTests.Compared().Controls.Find("ucCompare", true)[0]).SaveTempScript();
                Console.Write(files == null ? "null" : string.Join("\n", files));
                return 0;
            }
            if (args.Length > 0 && args[0] == "tamper")
            {
                using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"DbCmp14Trial\DbCmp14Trial", true))
                {
                    k.SetValue("Code", "changed");
                }
            }
            Console.Write(DbCmpTrial.DbCmpTrialClass.IsExpired());
            return 0;
        }
    }
}
