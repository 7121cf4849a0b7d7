/*
 * Checks FileQueue as a persistent queue with a fixed capacity, and runs a MesuareDataTransfer
 * watcher on a folder to see what it queues and where it moves scanned files. Both tests use fresh
 * folders from Wait.NewFolder and read the queue file from outside the watcher.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ELROTOR.KD.MeasureDataTransfer;
using Meltatra.IO;
using Xunit;

namespace Tests
{
    public class FileWatcherTests
    {
        [Fact]
        public void FileQueue_KeepsOrderAcrossReopening_AndBehavesAsAQueue()
        {
            string path = Path.Combine(Wait.NewFolder(), "q.dat");
            // With capacity 2, Peek on an empty queue throws, a third Enqueue throws, and a second
            // FileQueue on the same path sees both items with their fields.
            FileQueue queue = new FileQueue(path, typeof(QueueItemInfo), 2);

            Assert.Throws<InvalidOperationException>(() => queue.Peek());
            queue.Enqueue(new QueueItemInfo { Packet = "first", FileName = "a.txt", ScanDateTime = new DateTime(2024, 3, 5, 8, 30, 0) });
            queue.Enqueue(new QueueItemInfo { Packet = "second" });
            Assert.Throws<InvalidOperationException>(() => queue.Enqueue(new QueueItemInfo { Packet = "third" }));

            FileQueue reopened = new FileQueue(path, typeof(QueueItemInfo), 2);
            Assert.Equal(2, reopened.Count);
            QueueItemInfo head = (QueueItemInfo)reopened.Peek();
            Assert.Equal("first", head.Packet);
            Assert.Equal("a.txt", head.FileName);
            Assert.Equal(new DateTime(2024, 3, 5, 8, 30, 0), head.ScanDateTime);
            reopened.Dequeue();
            // A third instance dequeues the second item, and reopened then reports 0, so Count
            // follows the file rather than what that instance did itself.
            Assert.Equal("second", ((QueueItemInfo)new FileQueue(path, typeof(QueueItemInfo), 2).Dequeue()).Packet);
            Assert.Equal(0, reopened.Count);
            Assert.Throws<InvalidOperationException>(() => reopened.Dequeue());
        }

        [Fact]
        public void Watcher_QueuesScannedLines_BacksUpTheFile_AndSkipsTheThirdRepeat()
        {
            string watch = Wait.NewFolder();
            string backup = Wait.NewFolder();
            string terminal = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            MesuareDataTransfer watcher = new MesuareDataTransfer
            {
                WatchPath = watch, ScanInterval = 50, BackupPath = backup, TerminalID = terminal, DBServer = "127.0.0.1,1"
            };
            // This opens the file the watcher fills, so its Count shows what the watcher queued;
            // the unique terminal keeps runs apart.
            FileQueue queue = new FileQueue(Path.Combine(Application.StartupPath, terminal + ".dat"), typeof(QueueItemInfo), 100000);
            // Backups go under backup\yyyy-MM\yyyy-MM-dd\ for today's date.
            string backedUp = Path.Combine(backup, DateTime.Today.ToString("yyyy-MM"), DateTime.Today.ToString("yyyy-MM-dd"), "m.csv");

            watcher.Start();
            try
            {
                for (int round = 1; round <= 4; round++)
                {
                    Wait.Drop(watch, "m.csv", "line1", "line2");
                    // The file disappearing from the watch folder marks that the watcher has
                    // handled this round.
                    Assert.True(Wait.Until(() => !File.Exists(Path.Combine(watch, "m.csv"))));
                    Assert.True(File.Exists(backedUp));
                    // The fourth time in a row the name comes (its third repeat), it is moved only.
                    Assert.Equal(Math.Min(round, 3) * 2, queue.Count);
                }
                // The head is still the first round's first line, tagged with this terminal.
                Assert.Equal("line1", ((QueueItemInfo)queue.Peek()).Packet);
                Assert.Equal(terminal, ((QueueItemInfo)queue.Peek()).TerminalID);
            }
            finally
            {
                watcher.Stop();
                File.Delete(Path.Combine(Application.StartupPath, terminal + ".dat"));
            }
        }
    }
}
