using System;
using System.Data;
using System.IO;

namespace UpdaterStandIn
{
    /// <summary>
    /// Stand-in for the display program's updater, which these machines do not have. The build
    /// places it beside the program under the updater's name. It replaces nothing: it reports the
    /// arguments it was started with and the files that the file list names, on standard output
    /// and in Updater.log beside it.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            using (StringWriter report = new StringWriter())
            {
                report.WriteLine("Updater started with: {0}", string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")));

                if (args.Length > 0)
                {
                    DataSet list = new DataSet();
                    list.ReadXml(Path.Combine(folder, args[0]));

                    foreach (DataRow row in list.Tables["FileList"].Rows)
                    {
                        report.WriteLine("File: {0} {1}", row["FileName"], row["Version"]);
                    }
                }

                Console.Write(report);
                File.AppendAllText(Path.Combine(folder, "Updater.log"), report.ToString());
            }

            return 0;
        }
    }
}
