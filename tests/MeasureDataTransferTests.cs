/*
 * Runs MesuareDataTransfer watchers against a database server from StandIn and checks what reaches
 * the MeasureData table. NewWatcher gives each test fresh watch and backup folders. Sent reads
 * back one terminal's rows as FileName|Data lines joined by newlines. Each test stops its watcher
 * and deletes the queue file Application.StartupPath\<terminal>.dat afterwards. The cases cover
 * ordered delivery with backup and clock setting, a dropped empty line, a failed backup, and
 * delivery after the server restarts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ELROTOR.KD.MeasureDataTransfer;
using Xunit;

namespace Tests
{
    public class MeasureDataTransferTests
    {
        /// <summary>
        /// The port goes to StandIn.Server; the reconnect test passes the port of the server it
        /// starts itself.
        /// </summary>
        internal static MesuareDataTransfer NewWatcher(string terminal, int port = 0)
        {
            return new MesuareDataTransfer
            {
                WatchPath = Wait.NewFolder(), ScanInterval = 50, BackupPath = Wait.NewFolder(), TerminalID = terminal, SystemCode = "KD",
                DBServer = StandIn.Server(port), DBName = "SmartFramework", DBUser = "transfer_user", DBPasssword = StandIn.Password
            };
        }

        private static string Sent(string terminal, string database = null)
        {
            // Rows come back in Id order, so the expected strings also check insertion order;
            // database picks the file a self-started server uses.
            return StandIn.Query(string.Format("SELECT FileName, Data FROM MeasureData WHERE TerminalID = '{0}' ORDER BY Id", terminal), database);
        }

        [Fact]
        public void ScannedLinesReachTheTableInOrder_TheFileIsBackedUp_AndTheClockIsSet()
        {
            string terminal = "D" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string clockLog = Path.Combine(Wait.NewFolder(), "clock.log");
            // The clock log named by this variable is read below; its first line is "SetLocalTime
            // " followed by the time that was set.
            Environment.SetEnvironmentVariable("SETLOCALTIME_LOG", clockLog);
            MesuareDataTransfer watcher = NewWatcher(terminal);

            watcher.Start();
            try
            {
                Wait.Drop(watcher.WatchPath, "m1.csv", "10.1,20.2", "10.3,20.4", "10.5,20.6");

                // Waits up to 20 seconds for all three lines; on timeout, the rows so far become
                // the failure message.
                Assert.True(Wait.Until(() => Sent(terminal).Split('\n').Length == 3, 20000), Sent(terminal));
                Assert.Equal("m1.csv|10.1,20.2\nm1.csv|10.3,20.4\nm1.csv|10.5,20.6", Sent(terminal));
                Assert.True(File.Exists(Path.Combine(watcher.BackupPath, DateTime.Today.ToString("yyyy-MM"), DateTime.Today.ToString("yyyy-MM-dd"), "m1.csv")));
                // The stand-in answers its UTC time plus the offset, which is this machine's local time.
                Assert.True(Wait.Until(() => File.Exists(clockLog)));
                DateTime set = DateTime.Parse(File.ReadAllText(clockLog).Split('\n')[0].Substring("SetLocalTime ".Length));
                Assert.True(Math.Abs((set - DateTime.Now).TotalMinutes) < 2, set.ToString());
            }
            finally
            {
                watcher.Stop();
                File.Delete(Path.Combine(Application.StartupPath, terminal + ".dat"));
            }
        }

        [Fact]
        public void AClass15LineIsDropped_AndTheNextOneStillGoes()
        {
            string terminal = "E" + Guid.NewGuid().ToString("N").Substring(0, 8);
            MesuareDataTransfer watcher = NewWatcher(terminal);

            watcher.Start();
            try
            {
                // The empty middle line must not reach the table, while the line after it still
                // does.
                Wait.Drop(watcher.WatchPath, "m2.csv", "first", "", "last");

                Assert.True(Wait.Until(() => Sent(terminal).EndsWith("last"), 20000), Sent(terminal));
                Assert.Equal("m2.csv|first\nm2.csv|last", Sent(terminal));
            }
            finally
            {
                watcher.Stop();
                File.Delete(Path.Combine(Application.StartupPath, terminal + ".dat"));
            }

            // A queue tick that was already on its way when the watcher stopped.
            Ui.Call(watcher, "QueueCall", (object)null);
        }

        [Fact]
        public void AFileThatCannotBeBackedUpIsSentOnce_AndStaysWhereItWas()
        {
            string terminal = "G" + Guid.NewGuid().ToString("N").Substring(0, 8);
            MesuareDataTransfer watcher = NewWatcher(terminal);
            // BackupPath becomes an existing file, so the dated backup folders cannot be made
            // under it.
            watcher.BackupPath = Path.Combine(watcher.BackupPath, "not-a-folder");
            File.WriteAllText(watcher.BackupPath, "");

            watcher.Start();
            try
            {
                Wait.Drop(watcher.WatchPath, "m3.csv", "one", "two");

                Assert.True(Wait.Until(() => Sent(terminal).EndsWith("two"), 20000), Sent(terminal));
                // The pause gives the watcher time to scan the unmoved file again; the count stays
                // at two, so it is not sent twice.
                Thread.Sleep(1000);
                Assert.Equal("m3.csv|one\nm3.csv|two", Sent(terminal));
                Assert.True(File.Exists(Path.Combine(watcher.WatchPath, "m3.csv")));
            }
            finally
            {
                watcher.Stop();
                File.Delete(Path.Combine(Application.StartupPath, terminal + ".dat"));
            }
        }

        [Fact]
        public void AfterTheServerComesBack_ThePlugInReconnectsAndSendsWhatWasQueued()
        {
            // Binding port 0 gets a free port from the system, which is released at once so the
            // server can take it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string database = Path.Combine(Wait.NewFolder(), "data.db");
            string terminal = "F" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Process server = StandIn.Start(port, database);
            MesuareDataTransfer watcher = NewWatcher(terminal, port);

            // The test host swallows a timer thread's exception, which would end the program, so
            // the queue timer's calls are made here as well, where an exception is seen.
            string thrown = "";
            // Cleared in finally; until then, the four threads keep calling QueueCall.
            bool ticking = true;
            Thread[] ticks = Enumerable.Range(0, 4).Select(i => new Thread(() =>
            {
                for (; ticking; Thread.Sleep(1))
                {
                    try { Ui.Call(watcher, "QueueCall", (object)null); }
                    catch (Exception ex) { thrown += ex; }
                }
            })).ToArray();

            watcher.Start();
            Array.ForEach(ticks, tick => tick.Start());
            try
            {
                Wait.Drop(watcher.WatchPath, "before.csv", "before");
                Assert.True(Wait.Until(() => Sent(terminal, database) == "before.csv|before", 20000));

                // With the server gone, the file is still picked up, but after two seconds the
                // table holds only the earlier row.
                server.Kill();
                server.WaitForExit();
                Wait.Drop(watcher.WatchPath, "during.csv", "during1", "during2");
                Assert.True(Wait.Until(() => !File.Exists(Path.Combine(watcher.WatchPath, "during.csv"))));
                Thread.Sleep(2000);
                Assert.Equal("before.csv|before", Sent(terminal, database));

                // The server restarts on the same port and database file, so the earlier row
                // remains and the queued lines must follow it in order.
                server = StandIn.Start(port, database);
                Assert.True(Wait.Until(() => Sent(terminal, database).Split('\n').Length == 3, 40000), Sent(terminal, database));
                Assert.Equal("before.csv|before\nduring.csv|during1\nduring.csv|during2", Sent(terminal, database));
                // No QueueCall made by any of the four threads may have thrown.
                Assert.Equal("", thrown);
            }
            finally
            {
                // The threads are stopped and joined first, so none is still calling QueueCall
                // when the watcher stops.
                ticking = false;
                Array.ForEach(ticks, tick => tick.Join());
                watcher.Stop();
                File.Delete(Path.Combine(Application.StartupPath, terminal + ".dat"));
                server.Kill();
            }
        }
    }
}
