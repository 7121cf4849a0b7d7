/*
 * Checks the update path at start-up. With a ProgramInfo.xml in the start folder, showing the main
 * form backs the file up, rewrites it with HasNewVersion and a two-entry file list, and starts the
 * updater, whose log records its arguments and each listed file. A second start, with the backup
 * and log removed, must stay visible for four seconds and must produce neither file.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ELROTOR.KD.OpSpecDisplayApp;
using Xunit;

namespace Tests
{
    [Collection("OpSpec")]
    public class OpSpecUpgradeTests
    {
        [Fact]
        public void ANewVersionAtStartWritesTheFileList_StartsTheUpdaterAndExits_AndTheNextStartStaysUp()
        {
            // The program starts from its folder, with the updater beside it.
            string folder = Application.StartupPath;
            string info = Path.Combine(folder, "ProgramInfo.xml");
            string bak = Path.Combine(folder, "ProgramInfo.bak");
            string log = Path.Combine(folder, "Updater.log");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ELROTOR.KD.OpSpecDisplayApp.Updater.exe"), Path.Combine(folder, "ELROTOR.KD.OpSpecDisplayApp.Updater.exe"), true);
            // Relative names, such as the ProgramInfo.xml argument expected in the log, resolve
            // against this folder.
            Environment.CurrentDirectory = folder;
            File.WriteAllText(info, "<ProgramInfo />");
            File.Delete(bak);
            File.Delete(log);
            OpSpec.Reset().Save();

            using (FormMain form = new FormMain())
            {
                form.Show();
                // Pump runs the message loop until the updater's log lists the second file or 20
                // seconds pass.
                Assert.True(Ui.Pump(() => File.Exists(log) && File.ReadAllText(log).Contains("Meltatra.SerialPortManager.dll"), 20000));
            }

            // The backup holds the file's content from before the rewrite.
            Assert.Equal("<ProgramInfo />", File.ReadAllText(bak));
            using (DataSet written = new DataSet())
            {
                written.ReadXml(info);
                Assert.True((bool)written.Tables["ProgramInfo"].Rows[0]["HasNewVersion"]);
                Assert.Equal(2, written.Tables["FileList"].Rows.Count);
            }
            Assert.Equal(new[] {
                "Updater started with: \"ProgramInfo.xml\" \"ELROTOR.KD.OpSpecDisplayApp.exe\"",
                "File: ELROTOR.KD.OpSpecDisplayApp.exe 1.1.0",
                "File: Meltatra.SerialPortManager.dll 1.0.0" }, File.ReadAllLines(log));

            File.Delete(bak);
            File.Delete(log);
            using (FormMain form = new FormMain())
            {
                form.Show();
                Ui.Pump(() => false, 4000);
                Assert.True(form.Visible);
                form.Close();
            }
            // With no log and no backup after the second start, the updater did not run again.
            Assert.False(File.Exists(log));
            Assert.False(File.Exists(bak));
            File.Delete(info);
            File.Delete(Path.Combine(folder, "ELROTOR.KD.OpSpecDisplayApp.Updater.exe"));
        }
    }
}
