/*
 * Drives the manager's forms and helpers in-process: the main form's service buttons and
 * auto-start box, the plug-in selection dialog, the test window, and TextBoxAppender trimming.
 * Controls and handlers are named by string, so those strings must match the forms' field and
 * method names. Service state comes from the FileWatcher.service file that ServiceController reads
 * beside the program. Plug-ins are copied from the startup folder into
 * FileWatcherManager.WatcherPath.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using log4net.Core;
using log4net.Layout;
using Meltatra.FileWatcher.Core;
using Meltatra.FileWatcher.Manager;
using Microsoft.Win32;
using Xunit;

[assembly: AssemblyFileWatcher]

namespace Tests
{
    /// <summary>
    /// An abstract FileWatcherBase subclass, which the selection-dialog test expects to stay out of
    /// the list.
    /// </summary>
    public abstract class AbstractTestWatcher : FileWatcherBase
    {
    }

    /// <summary>
    /// A concrete watcher with only an empty OnFileScanned; the dialog test expects its type name
    /// in both columns.
    /// </summary>
    public class UnnamedTestWatcher : AbstractTestWatcher
    {
        protected override void OnFileScanned(string[] files)
        {
        }
    }

    /// <summary>
    /// Tests in one xUnit collection do not run in parallel with each other, which matters because
    /// they share the service state file and the watcher folder.
    /// </summary>
    [Collection("FileWatcher Manager")]
    public class FileWatcherManagerTests
    {
        /// <summary>
        /// With no file at this path, ServiceController reads the FileWatcher service as Stopped.
        /// </summary>
        private static string ServiceState
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileWatcher.service"); }
        }

        /// <summary>
        /// The Start button and its menu item must share one enabled state, and the Stop pair the
        /// other.
        /// </summary>
        private static void AssertShows(FormMain form, string text, bool start, bool stop)
        {
            Assert.Equal(text, Ui.Get<StatusBarPanel>(form, "sbpStatus").Text);
            Assert.Equal(start, Ui.Get<Button>(form, "btnStartService").Enabled);
            Assert.Equal(start, Ui.Get<MenuItem>(form, "miStartService").Enabled);
            Assert.Equal(stop, Ui.Get<Button>(form, "btnStopService").Enabled);
            Assert.Equal(stop, Ui.Get<MenuItem>(form, "miStopService").Enabled);
        }

        [Fact]
        public void StartAndStopDriveTheServiceAndTheButtons()
        {
            // Deleting the state file first makes the service start out Stopped, whatever an
            // earlier run left behind.
            File.Delete(ServiceState);
            using (FormMain form = new FormMain())
            {
                form.Show();
                AssertShows(form, "Stopped Service", true, false);

                Ui.Get<Button>(form, "btnStartService").PerformClick();
                AssertShows(form, "Running Service", false, true);

                Ui.Get<MenuItem>(form, "miStopService").PerformClick();
                AssertShows(form, "Stopped Service", true, false);

                // Writing StartPending behind the form and then refreshing checks the in-between
                // case: the status reads inactive and both Start and Stop are disabled.
                File.WriteAllText(ServiceState, "StartPending");
                Ui.Get<Button>(form, "btnRefreshService").PerformClick();
                AssertShows(form, "Service is inactive", false, false);
            }
            File.Delete(ServiceState);
        }

        [Fact]
        public void TheAutoStartBoxWritesTheServiceStartValue_AndShowsItAgain()
        {
            using (FormMain form = new FormMain())
            {
                Ui.Call(form, "FormMain_Load", form, EventArgs.Empty);
                CheckBox box = Ui.Get<CheckBox>(form, "chkAutoStart");
                // Flipping the box first makes the next line a real change, so CheckedChanged
                // fires even if the loaded value was already true.
                box.Checked = !box.Checked;
                box.Checked = true;
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\FileWatcher"))
                {
                    Assert.Equal(2, key.GetValue("Start"));
                }
                box.Checked = false;
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\FileWatcher"))
                {
                    Assert.Equal(3, key.GetValue("Start"));
                }
            }
            // Writing the value directly and loading a fresh form checks the reverse path, from
            // the registry to the box.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SYSTEM\\CurrentControlSet\\Services\\FileWatcher"))
            {
                key.SetValue("Start", 2);
            }
            using (FormMain form = new FormMain())
            {
                Ui.Call(form, "FormMain_Load", form, EventArgs.Empty);
                Assert.True(Ui.Get<CheckBox>(form, "chkAutoStart").Checked);
            }
        }

        [Fact]
        public void TheSelectDialogListsThePlugIns_AndSkipsAbstractTypesAndFilesThatAreNoAssembly()
        {
            Directory.CreateDirectory(FileWatcherManager.WatcherPath);
            foreach (string name in new[] { "ELROTOR.KD.MeasureDataTransfer.dll", "Tests.dll" })
            {
                File.Copy(Path.Combine(FileWatcherManager.StartupPath, name), Path.Combine(FileWatcherManager.WatcherPath, name), true);
            }
            string native = Path.Combine(FileWatcherManager.WatcherPath, "A.Native.dll");
            // A .dll-named file that is not an assembly must produce exactly one error while the
            // real plug-ins still load.
            File.WriteAllText(native, "not an assembly");

            using (FileWatcherSelectDialog dialog = new FileWatcherSelectDialog())
            {
                Assert.Equal(new[] { "Except on Load Service" }, Ui.Dismissing(() => Ui.Call(dialog, "OnLoad", EventArgs.Empty)));
                File.Delete(native);
                ListView list = Ui.Get<ListView>(dialog, "lvWatchers");
                // Rows are sorted so the assertion does not depend on the order the dialog adds
                // them in.
                string[] rows = list.Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text).OrderBy(r => r).ToArray();

                Assert.Equal(new[] { "MeasureData|Transfer MeasureData", "UnnamedTestWatcher|UnnamedTestWatcher" }, rows);

                // The item is focused before the double-click; the dialog must then return OK with
                // that item's Tag as SelectedWatcher.
                list.Items[0].Focused = true;
                Ui.Call(dialog, "lvWatchers_DoubleClick", list, EventArgs.Empty);
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Same(list.Items[0].Tag, dialog.SelectedWatcher);
            }
        }

        [Fact]
        public void TheTestWindowRunsTheSavedWatcherAndShowsItsLog()
        {
            Directory.CreateDirectory(FileWatcherManager.WatcherPath);
            File.Copy(Path.Combine(FileWatcherManager.StartupPath, "ELROTOR.KD.MeasureDataTransfer.dll"), Path.Combine(FileWatcherManager.WatcherPath, "ELROTOR.KD.MeasureDataTransfer.dll"), true);
            // A unique terminal keeps this run's queue file apart from others. The watch folder is
            // read before saving so the file is dropped where the saved watcher looks.
            FileWatcherBase watcher = MeasureDataTransferTests.NewWatcher("UI" + Guid.NewGuid().ToString("N").Substring(0, 6));
            string watch = watcher.WatchPath;
            FileWatcherManager.Save(watcher);

            using (FormTest form = new FormTest())
            {
                form.Show();
                Ui.Get<Button>(form, "btnStart").PerformClick();
                Wait.Drop(watch, "shown.csv", "1,2");
                TextBox log = Ui.Get<TextBox>(form, "txtLog");

                // On timeout, the whole log text becomes the failure message.
                Assert.True(Ui.Pump(() => log.Text.Contains("File scanned : shown.csv")), log.Text);
                Ui.Get<Button>(form, "btnStop").PerformClick();
                form.Close();
            }
        }

        [Fact]
        public void TextBoxAppenderTrimsToMaxLine_FromTheOldEnd()
        {
            foreach (bool top in new[] { false, true })
            {
                TextBox box = new TextBox { Multiline = true };
                TextBoxAppender appender = new TextBoxAppender(box) { MaxLine = 3, AppendToTop = top, Layout = new PatternLayout("%message%newline") };
                foreach (string message in new[] { "a", "b", "c", "d" })
                {
                    appender.DoAppend(new LoggingEvent(new LoggingEventData { Message = message, Level = Level.Info, TimeStampUtc = DateTime.UtcNow }));
                }

                // Each message ends in a newline, which leaves empty lines; these are dropped
                // before the check.
                string[] lines = box.Lines.Where(l => l.Length > 0).ToArray();
                // With MaxLine 3 and four messages, the newest line, d, is last, or first when
                // AppendToTop is set, and the oldest line, a, has been trimmed.
                Assert.Equal("d", top ? lines.First() : lines.Last());
                Assert.DoesNotContain("a", lines);
            }
        }
    }
}
