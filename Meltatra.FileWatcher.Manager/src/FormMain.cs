/*
 * Manages the Windows service named FileWatcher from a small window and a tray icon whose menu
 * mirrors the window's buttons. Each action ends in InitControls, which reads the service status
 * to enable the start and stop controls and set the status text and picture. It also sets the
 * auto-start box from the service's Start value in the registry. Starting and stopping block the
 * UI thread for up to 30 seconds while waiting for the new status, then redraw through
 * InitControls whether they succeed or fail. The _bInit flag is raised while InitControls sets the
 * check box, so its change handler does not write that value back to the registry.
 */
namespace Meltatra.FileWatcher.Manager
{
	using System;
	using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.ServiceProcess;

	public class FormMain : System.Windows.Forms.Form
	{ 
		/// <summary>
		/// True only while InitControls runs; chkAutoStart_CheckedChanged returns at once while it
		/// is set.
		/// </summary>
		private bool _bInit;
		private bool _bClose;
        private MenuItem miExit;
        private ServiceController sm;
        private MenuItem menuItem3;
        private MenuItem miOption;
        private MenuItem miRefreshService;
        private StatusBarPanel sbpStatus;
        private ImageList imgList;
        private StatusBar sbStatus;
        private ContextMenu cmNotify;
        private MenuItem miActivate;
        private MenuItem menuItem1;
        private MenuItem miStartService;
        private MenuItem miStopService;
        private MenuItem menuItem2;
        private NotifyIcon notify;
        private Button btnStartService;
        private Label lblStartService;
        private Label lblStopService;
        private Button btnStopService;
        private PictureBox picStatus;
        private Button btnOption;
        private Button btnRefreshService;
        private CheckBox chkAutoStart;
        private Button btnTest;
        private IContainer components;

        public FormMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region "Windows Forms Designer generated code "

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.miExit = new System.Windows.Forms.MenuItem();
            this.sm = new System.ServiceProcess.ServiceController();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miOption = new System.Windows.Forms.MenuItem();
            this.miRefreshService = new System.Windows.Forms.MenuItem();
            this.sbpStatus = new System.Windows.Forms.StatusBarPanel();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.sbStatus = new System.Windows.Forms.StatusBar();
            this.cmNotify = new System.Windows.Forms.ContextMenu();
            this.miActivate = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miStartService = new System.Windows.Forms.MenuItem();
            this.miStopService = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.notify = new System.Windows.Forms.NotifyIcon(this.components);
            this.btnStartService = new System.Windows.Forms.Button();
            this.lblStartService = new System.Windows.Forms.Label();
            this.lblStopService = new System.Windows.Forms.Label();
            this.btnStopService = new System.Windows.Forms.Button();
            this.picStatus = new System.Windows.Forms.PictureBox();
            this.btnOption = new System.Windows.Forms.Button();
            this.btnRefreshService = new System.Windows.Forms.Button();
            this.chkAutoStart = new System.Windows.Forms.CheckBox();
            this.btnTest = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // miExit
            // 
            this.miExit.Index = 8;
            this.miExit.Text = "E&xit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // sm
            // 
            this.sm.ServiceName = "FileWatcher";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 7;
            this.menuItem3.Text = "-";
            // 
            // miOption
            // 
            this.miOption.Index = 5;
            this.miOption.Text = "&Option";
            this.miOption.Click += new System.EventHandler(this.btnOption_Click);
            // 
            // miRefreshService
            // 
            this.miRefreshService.Index = 6;
            this.miRefreshService.Text = "&Refresh";
            this.miRefreshService.Click += new System.EventHandler(this.btnRefreshService_Click);
            // 
            // sbpStatus
            // 
            this.sbpStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.sbpStatus.Name = "sbpStatus";
            this.sbpStatus.Width = 217;
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "");
            this.imgList.Images.SetKeyName(1, "");
            this.imgList.Images.SetKeyName(2, "");
            this.imgList.Images.SetKeyName(3, "");
            // 
            // sbStatus
            // 
            this.sbStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sbStatus.Location = new System.Drawing.Point(0, 192);
            this.sbStatus.Name = "sbStatus";
            this.sbStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.sbpStatus});
            this.sbStatus.ShowPanels = true;
            this.sbStatus.Size = new System.Drawing.Size(234, 22);
            this.sbStatus.TabIndex = 16;
            // 
            // cmNotify
            // 
            this.cmNotify.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miActivate,
            this.menuItem1,
            this.miStartService,
            this.miStopService,
            this.menuItem2,
            this.miOption,
            this.miRefreshService,
            this.menuItem3,
            this.miExit});
            // 
            // miActivate
            // 
            this.miActivate.Index = 0;
            this.miActivate.Text = "&Open Service Manager";
            this.miActivate.Click += new System.EventHandler(this.miActivate_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.Text = "-";
            // 
            // miStartService
            // 
            this.miStartService.Index = 2;
            this.miStartService.Text = "&Start Service";
            this.miStartService.Click += new System.EventHandler(this.btnStartService_Click);
            // 
            // miStopService
            // 
            this.miStopService.Index = 3;
            this.miStopService.Text = "Sto&p Service";
            this.miStopService.Click += new System.EventHandler(this.btnStopService_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4;
            this.menuItem2.Text = "-";
            // 
            // notify
            // 
            this.notify.ContextMenu = this.cmNotify;
            this.notify.Icon = ((System.Drawing.Icon)(resources.GetObject("notify.Icon")));
            this.notify.Text = "Network Server";
            this.notify.Visible = true;
            this.notify.DoubleClick += new System.EventHandler(this.notify_DoubleClick);
            // 
            // btnStartService
            // 
            this.btnStartService.Enabled = false;
            this.btnStartService.ImageIndex = 0;
            this.btnStartService.ImageList = this.imgList;
            this.btnStartService.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnStartService.Location = new System.Drawing.Point(72, 8);
            this.btnStartService.Name = "btnStartService";
            this.btnStartService.Size = new System.Drawing.Size(48, 40);
            this.btnStartService.TabIndex = 31;
            this.btnStartService.Click += new System.EventHandler(this.btnStartService_Click);
            // 
            // lblStartService
            // 
            this.lblStartService.AutoSize = true;
            this.lblStartService.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblStartService.Location = new System.Drawing.Point(136, 24);
            this.lblStartService.Name = "lblStartService";
            this.lblStartService.Size = new System.Drawing.Size(76, 12);
            this.lblStartService.TabIndex = 32;
            this.lblStartService.Text = "Start Service";
            this.lblStartService.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblStopService
            // 
            this.lblStopService.AutoSize = true;
            this.lblStopService.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblStopService.Location = new System.Drawing.Point(136, 64);
            this.lblStopService.Name = "lblStopService";
            this.lblStopService.Size = new System.Drawing.Size(76, 12);
            this.lblStopService.TabIndex = 33;
            this.lblStopService.Text = "Stop Service";
            this.lblStopService.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnStopService
            // 
            this.btnStopService.Enabled = false;
            this.btnStopService.ImageIndex = 1;
            this.btnStopService.ImageList = this.imgList;
            this.btnStopService.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnStopService.Location = new System.Drawing.Point(72, 48);
            this.btnStopService.Name = "btnStopService";
            this.btnStopService.Size = new System.Drawing.Size(48, 40);
            this.btnStopService.TabIndex = 34;
            this.btnStopService.Click += new System.EventHandler(this.btnStopService_Click);
            // 
            // picStatus
            // 
            this.picStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.picStatus.Location = new System.Drawing.Point(8, 24);
            this.picStatus.Name = "picStatus";
            this.picStatus.Size = new System.Drawing.Size(53, 64);
            this.picStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picStatus.TabIndex = 35;
            this.picStatus.TabStop = false;
            // 
            // btnOption
            // 
            this.btnOption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOption.ImageIndex = 2;
            this.btnOption.ImageList = this.imgList;
            this.btnOption.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOption.Location = new System.Drawing.Point(8, 108);
            this.btnOption.Name = "btnOption";
            this.btnOption.Size = new System.Drawing.Size(112, 48);
            this.btnOption.TabIndex = 36;
            this.btnOption.Text = "&Option";
            this.btnOption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnOption.Click += new System.EventHandler(this.btnOption_Click);
            // 
            // btnRefreshService
            // 
            this.btnRefreshService.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnRefreshService.ImageIndex = 3;
            this.btnRefreshService.ImageList = this.imgList;
            this.btnRefreshService.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnRefreshService.Location = new System.Drawing.Point(120, 108);
            this.btnRefreshService.Name = "btnRefreshService";
            this.btnRefreshService.Size = new System.Drawing.Size(112, 48);
            this.btnRefreshService.TabIndex = 37;
            this.btnRefreshService.Text = "&Refresh";
            this.btnRefreshService.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnRefreshService.Click += new System.EventHandler(this.btnRefreshService_Click);
            // 
            // chkAutoStart
            // 
            this.chkAutoStart.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chkAutoStart.Location = new System.Drawing.Point(8, 164);
            this.chkAutoStart.Name = "chkAutoStart";
            this.chkAutoStart.Size = new System.Drawing.Size(224, 24);
            this.chkAutoStart.TabIndex = 39;
            this.chkAutoStart.Text = "Start Service With Window";
            this.chkAutoStart.CheckedChanged += new System.EventHandler(this.chkAutoStart_CheckedChanged);
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(8, 192);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(224, 26);
            this.btnTest.TabIndex = 40;
            this.btnTest.Text = "&Test";
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // FormMain
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(234, 244);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.chkAutoStart);
            this.Controls.Add(this.btnRefreshService);
            this.Controls.Add(this.btnOption);
            this.Controls.Add(this.picStatus);
            this.Controls.Add(this.btnStopService);
            this.Controls.Add(this.lblStopService);
            this.Controls.Add(this.lblStartService);
            this.Controls.Add(this.btnStartService);
            this.Controls.Add(this.sbStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.Text = "File Watcher Service";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMain_Closing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before the first window is created, or
            // SetCompatibleTextRenderingDefault throws.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }

        #region "Method"

        private void InitControls()
		{
			try
			{
				_bInit = true;
				// Start is allowed only from Stopped and Stop only from Running, so pending states
				// such as StartPending disable both.
				this.btnStartService.Enabled = this.miStartService.Enabled =
					sm.Status == ServiceControllerStatus.Stopped;

                btnStopService.Enabled = miStopService.Enabled =
					sm.Status == ServiceControllerStatus.Running;

				switch (sm.Status)
				{
					case ServiceControllerStatus.Stopped:
						sbpStatus.Text = "Stopped Service";
						picStatus.Image = ImageResourcecs.StopStatus;
						break;
					case ServiceControllerStatus.Running:
						sbpStatus.Text = "Running Service";
						picStatus.Image = ImageResourcecs.StartStatus;
						break;
					default:
						sbpStatus.Text = "Service is inactive";
						picStatus.Image = ImageResourcecs.DisableStatus;
						break;
				}

				Microsoft.Win32.RegistryKey theKey, theSubKey;
				theKey = Microsoft.Win32.Registry.LocalMachine;
				theSubKey = theKey.OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\FileWatcher");

				if (theSubKey != null)
				{
					object objValue = theSubKey.GetValue("Start");
					// A Start value of 2 means automatic start and checks the box; 3 (manual) or 4
					// (disabled) clears it. A missing key or value leaves the box as it was.
					if (objValue != null)
						this.chkAutoStart.Checked = (int)objValue == 2;

					theSubKey.Close();
				}

				if (theKey != null)
				{
					theKey.Close();
				}

                _bInit = false;
			}
			catch (Exception ex)
			{
				// Reading Status fails when no service by that name is installed. The buttons then
				// keep their last state while the status reads inactive.
				MessageBox.Show(ex.Message);
				_bInit = false;
				sbpStatus.Text = "Service is inactive";
				picStatus.Image = ImageResourcecs.DisableStatus;
			}
		}//private void InitControls()

		private void StartServer()
		{
			try
			{
				// Disabled before the blocking wait so a second click cannot queue another start.
				// InitControls enables it again from the real status.
				btnStartService.Enabled = false;
				sm.Start();
				TimeSpan tm = new TimeSpan(0, 0, 0, 30, 0);
				// If Running is not reached within 30 seconds, WaitForStatus throws a timeout
				// exception. The catch reports it and redraws from whatever status the service
				// reached.
				sm.WaitForStatus(ServiceControllerStatus.Running, tm);
                InitControls();
			}
			catch (Exception ex)
			{
				Meltatra.Windows.Forms.MessageBoxEx.ShowError(this, ex.Message, "Except on Start");
				InitControls();
			}
		}//private void StartServer()

		private void StopServer()
		{
			try
			{
				// Same pattern as StartServer, waiting up to 30 seconds for Stopped.
				btnStopService.Enabled = false;
				sm.Stop();
				TimeSpan tm = new TimeSpan(0, 0, 0, 30, 0);
				sm.WaitForStatus(ServiceControllerStatus.Stopped, tm);
                InitControls();
            }
			catch (Exception ex)
			{
				Meltatra.Windows.Forms.MessageBoxEx.ShowError(this, ex.Message, "Except on Stop");
				InitControls();
			}
		}//private void StopServer()

        #endregion
		
    

		#region "User event"

		protected override void WndProc(ref Message m)
		{
			switch(m.Msg)
			{
				// Records that the session is ending and still passes the message on to the base
				// handler.
				case 0x0016 : // WM_ENDSESSION
					_bClose = true;
					break;
				default:
					break;
			}

			base.WndProc (ref m);
		}
    
		private void FormMain_Load(object sender, EventArgs e)
		{
			InitControls();
		}

		private void FormMain_Closing(object sender, CancelEventArgs e)
		{
		}

		private void btnStartService_Click(object sender, EventArgs e)
		{
			StartServer();
		}

		private void btnStopService_Click(object sender, EventArgs e)
		{
			StopServer();
		}

		private void btnOption_Click(object sender, EventArgs e)
		{
			FormSetting frm = new FormSetting();
			frm.ShowDialog(this);
			// The settings form is modal, so it is disposed only after the user closes it.
			frm.Dispose();
		}

		private void btnRefreshService_Click(object sender, EventArgs e)
		{
			// The controller keeps the status it last read; a change made outside this window
			// shows only after Refresh.
			sm.Refresh();
			InitControls();
		}

		private void chkAutoStart_CheckedChanged(object sender, EventArgs e)
		{
			if (_bInit) return;

			// Writing HKLM needs administrator rights; a refused write is reported and the box
			// shows the stored value again.
			try
			{
				Microsoft.Win32.RegistryKey theKey, theSubKey;
				theKey = Microsoft.Win32.Registry.LocalMachine;
				theSubKey = theKey.CreateSubKey("SYSTEM\\CurrentControlSet\\Services\\FileWatcher");

				if (theSubKey != null)
				{
					// Checked writes 2 (automatic start) and unchecked writes 3 (manual start),
					// the values InitControls reads back.
					theSubKey.SetValue("Start", this.chkAutoStart.Checked ? 2 : 3);
					theSubKey.Close();
				}

				if (theKey != null)
				{
					theKey.Close();
				}
			}
			catch (Exception ex)
			{
				Meltatra.Windows.Forms.MessageBoxEx.ShowError(this, ex.Message, "Except on Auto Start");
				InitControls();
			}
		}//private void chkAutoStart_CheckedChanged(object sender, System.EventArgs e)


		private void notify_DoubleClick(object sender, EventArgs e)
		{
			Show();
			// Double-clicking the tray icon restores the window; the menu's Open item also brings
			// it to the front.
			WindowState = FormWindowState.Normal;
		}

		private void miActivate_Click(object sender, EventArgs e)
		{
			Show();
			WindowState = FormWindowState.Normal;
			BringToFront();
		}

		private void miExit_Click(object sender, EventArgs e)
		{
			this._bClose = true;
			Close();
		}

		private void btnTest_Click(object sender, EventArgs e)
		{
			FormTest frm = new FormTest();
			// Shown modeless, so the main window stays usable while the test form is open.
			frm.Show();
		}

		#endregion
	}
}
