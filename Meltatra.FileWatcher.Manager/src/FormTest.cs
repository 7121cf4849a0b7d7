/*
 * Runs the saved watcher inside this window's process and shows its log4net output in a text box.
 * OnLoad attaches a TextBoxAppender to the root logger and loads the watcher. Start and Stop call
 * the watcher and swap which button is enabled. Closing the window stops a running watcher and
 * detaches the appender.
 */
namespace Meltatra.FileWatcher.Manager
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using log4net;
    using log4net.Layout;
    using log4net.Repository.Hierarchy;
    using Meltatra.FileWatcher.Core;
    using Meltatra.Windows.Forms;

    /// <summary>
    /// Runs the saved watcher in this process and shows its log.
    /// </summary>
    public class FormTest : Form
    {
        private FileWatcherBase _Watcher;
        private TextBoxAppender _Appender;
        private IContainer components;
        private Panel pnlBottom;
        private TextBox txtLog;
        private Button btnStart;
        private Button btnStop;

        public FormTest()
        {
            InitializeComponent();
        }

        #region "Event Handling"

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _Appender = new TextBoxAppender(this.txtLog);
            _Appender.MaxLine = 1000;
            _Appender.Layout = new PatternLayout("%date %-5level %logger - %message%newline");
            // ActivateOptions applies the layout and MaxLine set above; the appender then goes on
            // the root logger so events from loggers below it reach the box.
            _Appender.ActivateOptions();

            Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository();
            hierarchy.Root.AddAppender(_Appender);
            // Marking the repository configured lets log4net emit events even though no
            // configuration file was loaded.
            hierarchy.Configured = true;

            try
            {
                _Watcher = FileWatcherManager.Load();
            }
            catch (Exception ex)
            {
                MessageBoxEx.ShowError(this, ex.Message, "Except on Load Setting");
            }

            // Start stays disabled when nothing was loaded, so the Start and Stop handlers only
            // run with a loaded watcher.
            this.btnStart.Enabled = _Watcher != null;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stop is enabled exactly while the watcher runs, so it serves as the running flag
            // here.
            if (this.btnStop.Enabled)
            {
                _Watcher.Stop();
            }

            ((Hierarchy)LogManager.GetRepository()).Root.RemoveAppender(_Appender);
            base.OnClosed(e);
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            _Watcher.Start();
            this.btnStart.Enabled = false;
            this.btnStop.Enabled = true;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            _Watcher.Stop();
            this.btnStart.Enabled = true;
            this.btnStop.Enabled = false;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnStart);
            this.pnlBottom.Controls.Add(this.btnStop);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(640, 40);
            // 
            // txtLog
            // 
            this.txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtLog.WordWrap = false;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(9, 9);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 23);
            this.btnStart.TabIndex = 1;
            this.btnStart.Text = "&Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(90, 9);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 23);
            this.btnStop.TabIndex = 2;
            this.btnStop.Text = "S&top";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // FormTest
            // 
            this.ClientSize = new System.Drawing.Size(640, 400);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.pnlBottom);
            this.Name = "FormTest";
            this.ShowIcon = false;
            this.Text = "File Watcher Test";
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
