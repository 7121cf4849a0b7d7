using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace Tests
{
    /// <summary>
    /// Reaches the SQL Server stand-in of stubs/sqlserver: the one .ci/run starts (address and port
    /// from its settings.json), or an instance of a test's own.
    /// </summary>
    static class StandIn
    {
        public static readonly string Root = FindRoot();
        public static readonly string Folder = Path.Combine(Root, "stubs", "sqlserver");
        public static readonly int Port = int.Parse(Regex.Match(File.ReadAllText(Path.Combine(Folder, "settings.json")), "\"port\":\\s*(\\d+)").Groups[1].Value);
        public const string Password = "stand-in-pass";

        public static string Server(int port = 0)
        {
            return string.Format("127.0.0.1,{0}", port == 0 ? Port : port);
        }

        public static string ConnectionString(int port = 0)
        {
            return string.Format("Data Source={0};Initial Catalog=SmartFramework;User ID=opspec_user;Password={1}", Server(port), Password);
        }

        /// <summary>
        /// Starts an instance of the test's own on the port, over the data file given.
        /// </summary>
        public static Process Start(int port, string database)
        {
            Process process = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" --port {1} --database \"{2}\"", Path.Combine(Folder, "tds_server.py"), port, database))
            {
                UseShellExecute = false, RedirectStandardOutput = true
            });
            process.StandardOutput.ReadLine();
            return process;
        }

        /// <summary>
        /// Runs a query on the stand-in's data file; gives one line a row, fields joined by '|'.
        /// </summary>
        public static string Query(string sql, string database = null)
        {
            string script = "import sqlite3,sys\nfor r in sqlite3.connect(sys.argv[1]).execute(sys.argv[2]): print('|'.join(map(str, r)))";
            ProcessStartInfo info = new ProcessStartInfo("python3") { UseShellExecute = false, RedirectStandardOutput = true };
            info.Arguments = string.Format("-c \"{0}\" \"{1}\" \"{2}\"", script.Replace("\"", "\\\""), database ?? Path.Combine(Folder, "data.db"), sql);
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Replace("\r", "").Trim();
            }
        }

        private static string FindRoot()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(path, "Meltatra.slnx")))
            {
                path = Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar));
            }
            return path;
        }
    }
}
