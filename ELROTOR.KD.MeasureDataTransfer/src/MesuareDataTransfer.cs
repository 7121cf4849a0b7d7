/*
 * Watches for measurement files, turns each line into a queue item and moves the file into a dated
 * backup folder. A thread-pool timer drains the queue one line per tick through DataManager. A
 * line is removed only after the stored procedure commits or fails with severity 15; other SQL
 * errors leave it at the head, and three in a row restart the connection. One lock guards the
 * queue and the data manager between the scan, timer and stop threads, both of which exist only
 * after OnStart.
 */
using System;
using Meltatra.FileWatcher.Core;
using Meltatra.IO;
using log4net;
using System.Data.SqlClient;
using System.Threading;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using log4net.Core;
using System.IO;
using System.ComponentModel;
using System.Drawing.Design;


namespace ELROTOR.KD.MeasureDataTransfer
{
    /// <summary>
    /// Applied to the root logger in OnStart through LogLevelInfo.GetLogLevel.
    /// </summary>
    public enum LogLevels
    {
        Debug,
        Info,
        Error
    }

    [FileWatcher("MeasureData", "Transfer MeasureData")]
    public class MesuareDataTransfer : FileWatcherBase
    {
        private ILog _Log;

        /// <summary>
        /// Defaults to a Backup folder under the watcher's startup path; BackupFile builds month
        /// and day folders below it.
        /// </summary>
        private string _BackupPath = Path.Combine(FileWatcherManager.StartupPath, "Backup");
        private FileQueue _FileQueue;
        private System.Threading.Timer _QueueTimer;
        private DataManager _DataManager;
        /// <summary>
        /// Counts SQL failures in a row other than severity 15. A successful send or a restart sets
        /// it back to zero.
        /// </summary>
        private int _DatabaseTryCount;
        /// <summary>
        /// How many times in a row the file named in _LastFileName was scanned again.
        /// </summary>
        private int _TryCount;
        /// <summary>
        /// Serializes timer ticks, each enqueue and OnStop.
        /// </summary>
        private object _lockObject = new object();

        [Category("General")]
        [Browsable(false)]
        public string LineCode { get; set; }

        [Category("General")]
        [Browsable(false)]
        public string RouteCode { get; set; }

        [Category("General")]
        [Browsable(false)]
        public string DefectRouteCode { get; set; }

        [Category("General")]
        [Browsable(false)]
        public string RouteTestTypeCode { get; set; }

        [Category("General")]
        [Description("Set to SystemCode")]
        public string SystemCode { get; set; }

        [Category("General")]
        [Description("Set to TerminalID")]
        public string TerminalID { get; set; }

        [Category("General")]
        [Description("Set to Log Level")]
        public LogLevels LogLevel { get; set; }

        [Category("Database")]
        [DisplayName("1.Server")]
        [Description("Database Server IP")]
        public string DBServer { get; set; }

        [Category("Database")]
        [DisplayName("2.Name")]
        [Description("Database Name")]
        public string DBName { get; set; }

        [Category("Database")]
        [DisplayName("3.User")]
        [Description("Database User Name")]
        public string DBUser { get; set; }

        [Category("Database")]
        [DisplayName("4.Password")]
        [Description("Database Password")]
        [PasswordPropertyText(true)]
        public string DBPasssword { get; set; }

        [Category("Monitoring")]
        [Description("Monitoring Port")]
        [Browsable(false)]
        public int MonitoringPort { get; set; }

        [Category("Monitoring")]
        [Description("Local IP Address")]
        [Browsable(false)]
        public string LocalIPAddress { get; set; }

        [Description("Set to Backup Directory")]
        [Editor(typeof(UIFolderSelectEditor), typeof(UITypeEditor))]
        public string BackupPath
        {
            get { return _BackupPath; }
            set { _BackupPath = value; }
        }

        /// <summary>
        /// Timer period in milliseconds, so the default 10 starts a tick every 10 ms, each sending
        /// at most one line.
        /// </summary>
        [Category("Monitoring")]
        [Description("Interval")]
        public int QueueInterval { get; set; } = 10;

        /// <summary>
        /// Name of the last file read; together with _TryCount it spots the same name arriving
        /// again.
        /// </summary>
        private string _LastFileName = "";
        /// <summary>
        /// Name of a file whose lines are queued but whose move to backup failed; only one such
        /// name is remembered.
        /// </summary>
        private string _UnmovedFileName = "";
        /// <summary>
        /// Fills any database setting that is still empty with a built-in default before creating
        /// the logger.
        /// </summary>
        public MesuareDataTransfer()
        {
            if (string.IsNullOrEmpty(DBServer))
                DBServer = ", 15330";

            if (string.IsNullOrEmpty(DBName))
                DBName = "SmartFrameworkV2_SECKD";

            if (string.IsNullOrEmpty(DBUser))
                DBUser = "transfer_user";

            if (string.IsNullOrEmpty(DBPasssword))
                DBPasssword = "<db-password>";

            _Log = LogManager.GetLogger("Measure Data Transfer");  
        }

        /// <summary>
        /// Offset of the local zone from UTC in whole minutes at this moment, e.g. UTC+9 gives 540
        /// and UTC-5 gives -300.
        /// </summary>
        protected int GetUtcOffset()
        {
            return Convert.ToInt32(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes);
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Set LogLevel +++++++++++++++++
            Hierarchy hierarchy = (Hierarchy)_Log.Logger.Repository;
            // Set on the repository root, so it reaches every logger in that repository that has
            // no level of its own.
            hierarchy.Root.Level = LogLevelInfo.GetLogLevel(this.LogLevel);
            // ++++++++++++++++++++++++++++++

            if (_FileQueue == null)
            {
                // Created only once per instance, so a stop and restart keep the same queue
                // object. Its file is named after TerminalID in the application startup folder.
                _FileQueue = new FileQueue(Path.Combine(System.Windows.Forms.Application.StartupPath, string.Format("{0}.dat", TerminalID)), typeof(QueueItemInfo), 100000);
            }

            // First tick after one second, then every QueueInterval ms. Ticks run on thread-pool
            // threads and line up on _lockObject.
            _QueueTimer = new System.Threading.Timer(new TimerCallback(QueueCall), null, 1000, QueueInterval);

            // OnStop sets the field to null, so a later start builds a fresh DataManager.
            if (_DataManager == null)
            {
                _DataManager = new DataManager();
            }

            // A malformed connection string throws inside Start. The error is logged and the timer
            // keeps ticking, with IsConnected false.
            try
            {
                int utcOffset = GetUtcOffset();

                _DataManager.Start
                    (
                        string.Format("Data Source={0};initial Catalog={1};User ID={2};Password={3}", DBServer, DBName, DBUser, DBPasssword),
                        utcOffset
                    );
            }
            catch (Exception ex)
            {
                _Log.Error("Except on OnStart", ex);
            }
        }

        private void QueueCall(object state)
        {
            // The whole tick runs under the lock that enqueueing in OnFileScanned and OnStop take,
            // so the file queue is never touched by two threads at once, and the connection is
            // not restarted or stopped while another tick sends on it.
            lock (_lockObject)
            {
                if (_DataManager != null && _DataManager.IsConnected)
                {
                    // After three counted failures the tick only restarts: Stop without reconnect,
                    // a three-second pause, then Start. Start opens asynchronously, so the
                    // following ticks report not connected until the connection is open again.
                    if (_DatabaseTryCount >= 3)
                    {
                        _DatabaseTryCount = 0;

                        _DataManager.Stop();

                        Thread.Sleep(3000);

                        _Log.Info("Database ReStart");

                        int utcOffset = GetUtcOffset();

                        _DataManager.Start
                            (
                                string.Format("Data Source={0};initial Catalog={1};User ID={2};Password={3}", DBServer, DBName, DBUser, DBPasssword),
                                utcOffset
                            );

                        return;
                    }

                    try
                    {
                        if (_FileQueue.Count > 0)
                        {
                            // Peek, then Dequeue only after success, so a line leaves the queue
                            // only once its transaction committed. If the call throws, the same
                            // line is tried again on the next tick.
                            QueueItemInfo itemInfo = (QueueItemInfo)_FileQueue.Peek();
                            _Log.Debug(string.Format("Call DoProcessTerminalData :\t{0}", itemInfo.Packet));
                            _DataManager.DoProcessTerminalData(SystemCode, TerminalID, itemInfo.Packet, itemInfo.FileName, itemInfo.ScanDateTime);
                            _FileQueue.Dequeue();

                            _DatabaseTryCount = 0;
                        }
                    }
                    catch (SqlException ex)
                    {
                        _Log.Error("Except on DoProcessTerminalData", ex);

                        // A severity-15 error drops the line so it no longer blocks the queue. Any
                        // other severity keeps the line and counts it, e.g. three such errors in a
                        // row set the count to 3 and the next tick restarts.
                        if (ex.Class == 15)
                        {
                            _FileQueue.Dequeue();
                        }
                        else
                        {
                            _DatabaseTryCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other error, such as a connection lost during the call, keeps the line
                        // for the next tick.
                        _Log.Error("Except on DoProcessTerminalData", ex);
                    }
                }
                else
                {
                    _Log.Debug("DataManager was not connected");
                }
            }
        }

        protected override void OnStop()
        {
            // Halting the timer first keeps new ticks from starting.
            _QueueTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _QueueTimer.Dispose();

            // A tick already queued waits for the lock and then finds no data manager.
            lock (_lockObject)
            {
                _DataManager.Stop();
                _DataManager = null;
            }

            base.OnStop();
        }

        /// <summary>
        /// Each file is handled on its own; an error on one is logged and the loop moves on to the
        /// next.
        /// </summary>
        protected override void OnFileScanned(string[] files)
        {
            foreach (string file in files)
            {
                string fileName = Path.GetFileName(file);

                try
                {
                    // The lines of a file whose move to backup failed are queued already, so a
                    // later scan only tries the move again.
                    if (_UnmovedFileName == fileName)
                    {
                        if (BackupFile(file))
                        {
                            _UnmovedFileName = "";
                        }

                        continue;
                    }

                    // For one name scanned repeatedly: the first scan sets _TryCount to 0 and
                    // reads it. The second and third raise it to 1 and 2 and read it again. The
                    // fourth reaches 3 and only moves the file, unread. The count is not reset
                    // until another name is read, so later repeats are also only moved.
                    if(_LastFileName == fileName)
                    {
                        _TryCount++;

                        if (_TryCount >= 3)
                        {
                            try
                            {
                                _Log.Debug(string.Format("Try 3 Count {0} Error", fileName));

                                // The result is not kept, so a failed move here does not set
                                // _UnmovedFileName; a later scan of that name again only tries the
                                // move.
                                BackupFile(file);
                            }
                            catch
                            {

                            }

                            continue;
                        }
                    }
                    else
                    {
                        _LastFileName = fileName;
                        _TryCount = 0;
                    }

                    _Log.Debug(string.Format("Try to process file : {0}", fileName));
                    _Log.Debug(string.Format("File scanned : {0}", fileName));

                    // Read All Lines From File
                    string[] allLines = File.ReadAllLines(file);

                    // Convert To Data  
                    int lineIndex = 1;
                    foreach (var line in allLines)
                    {
                        _Log.Debug(string.Format(" Try to process line[{0}] of {1} :\t{2}", lineIndex++, file, line));

                        // A line that cannot be enqueued is logged and skipped, and the rest of
                        // the file still goes on.
                        try
                        {
                            QueueItemInfo itemInfo = new QueueItemInfo();
                            itemInfo.TerminalID = TerminalID;
                            itemInfo.Packet = line;
                            itemInfo.FileName = fileName;
                            // Time of enqueueing, later sent as @pProcessDateTime.
                            itemInfo.ScanDateTime = DateTime.Now;

                            // Locked per line, so timer ticks may send earlier lines of a file
                            // while later ones are still being added.
                            lock (_lockObject)
                            {
                                _FileQueue.Enqueue(itemInfo);
                            }
                        }
                        catch (Exception Ex)
                        {
                            _Log.Error(string.Format("Except on ProcessFile : {0}", fileName), Ex);
                        }
                    }

                    _Log.Debug(string.Format("Backup To {0}", file));

                    // A failed move records the name, so the next scan retries only the move and
                    // does not queue the lines twice.
                    if (!BackupFile(file))
                    {
                        _UnmovedFileName = fileName;
                    }
                }
                catch (Exception ex)
                {
                    _Log.Error(string.Format("Except on OnFileScanned : {0}", fileName), ex);
                }
            }
        }

        /// <summary>
        /// Files go to BackupPath\yyyy-MM\yyyy-MM-dd, e.g. a file moved on 5 March 2024 lands in
        /// 2024-03\2024-03-05; an existing file of the same name is replaced. Tells whether the
        /// file was moved.
        /// </summary>
        private bool BackupFile(string file)
        {
            try
            {
                _Log.Debug(string.Format("BackupFile : {0}", file));

                string fileName = Path.GetFileName(file);

                // Backup Path
                string backupPath = this.BackupPath;

                // Each missing level (base, month and day) is created in turn.
                if (!Directory.Exists(backupPath))
                {
                    Directory.CreateDirectory(backupPath);
                }

                // Backup Month Path
                string nowMonth = DateTime.Today.ToString("yyyy-MM");
                backupPath = Path.Combine(backupPath, nowMonth);

                if (!Directory.Exists(backupPath))
                {
                    Directory.CreateDirectory(backupPath);
                }

                // Backup Date Path
                string nowDate = DateTime.Today.ToString("yyyy-MM-dd");
                backupPath = Path.Combine(backupPath, nowDate);

                if (!Directory.Exists(backupPath))
                {
                    Directory.CreateDirectory(backupPath);
                }

                // BackupFile Path
                string backupFile = Path.Combine(backupPath, fileName);


                // File.Move does not overwrite an existing target, so an older copy of the same
                // name is deleted first.
                if (File.Exists(backupFile))
                {
                    File.Delete(backupFile);
                }

                File.Move(file, backupFile);
                return true;
            }
            catch (Exception ex)
            {
                // Any error in folder creation, delete or move is logged and reported as false; if
                // the move did not happen, the source file stays where it was.
                _Log.Error(string.Format("Except on BackupFile {0} : {1}", file, ex.Message));
                return false;
            }
        }
    }
}
