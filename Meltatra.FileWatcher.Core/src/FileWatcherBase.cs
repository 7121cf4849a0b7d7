using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Threading;

namespace Meltatra.FileWatcher.Core
{
    /// <summary>
    /// A watcher scans WatchPath every ScanInterval milliseconds and hands the files found to
    /// OnFileScanned. A host calls Start and Stop.
    /// </summary>
    public abstract class FileWatcherBase
    {
        private Timer _ScanTimer;
        private int _Scanning;

        [Category("Watcher")]
        [Description("Folder to scan")]
        [Editor(typeof(UIFolderSelectEditor), typeof(UITypeEditor))]
        public string WatchPath { get; set; }

        [Category("Watcher")]
        [Description("File pattern to scan")]
        public string FileFilter { get; set; } = "*.*";

        [Category("Watcher")]
        [Description("Scan interval (ms)")]
        public int ScanInterval { get; set; } = 1000;

        public void Start()
        {
            OnStart();
        }

        public void Stop()
        {
            OnStop();
        }

        protected virtual void OnStart()
        {
            _ScanTimer = new Timer(Scan, null, 0, ScanInterval);
        }

        protected virtual void OnStop()
        {
            if (_ScanTimer != null)
            {
                _ScanTimer.Dispose();
                _ScanTimer = null;
            }
        }

        protected abstract void OnFileScanned(string[] files);

        private void Scan(object state)
        {
            // A scan still running makes the next tick skip, so no file is handed twice at once.
            if (Interlocked.Exchange(ref _Scanning, 1) == 1) return;

            try
            {
                if (Directory.Exists(WatchPath))
                {
                    string[] files = Directory.GetFiles(WatchPath, FileFilter);

                    if (files.Length > 0)
                    {
                        Array.Sort(files, StringComparer.Ordinal);
                        OnFileScanned(files);
                    }
                }
            }
            finally
            {
                _Scanning = 0;
            }
        }
    }
}
