namespace ELROTOR.KD.OpSpecDisplayApp
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.pnlBottom = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlMain = new Meltatra.Windows.Controls.TransparentContainer();
            this.pnlBackgroundImage = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlBackImage1 = new System.Windows.Forms.Panel();
            this.pbImage1 = new System.Windows.Forms.PictureBox();
            this.lblText1 = new System.Windows.Forms.Label();
            this.pnlBackImage2 = new System.Windows.Forms.Panel();
            this.pbImage2 = new System.Windows.Forms.PictureBox();
            this.lblText2 = new System.Windows.Forms.Label();
            this.pnlBackImage3 = new System.Windows.Forms.Panel();
            this.pbImage3 = new System.Windows.Forms.PictureBox();
            this.lblText3 = new System.Windows.Forms.Label();
            this.pnlBackImage4 = new System.Windows.Forms.Panel();
            this.pbImage4 = new System.Windows.Forms.PictureBox();
            this.lblText4 = new System.Windows.Forms.Label();
            this.pnlTop = new Meltatra.Windows.Controls.TransparentContainer();
            this.lblTerminalName = new Meltatra.Windows.Controls.TransparentControl();
            this.lblModelCode = new Meltatra.Windows.Controls.TransparentControl();
            this.lblModelName = new Meltatra.Windows.Controls.TransparentControl();
            this.lblVersion = new Meltatra.Windows.Controls.TransparentControl();
            this.btnClose = new Meltatra.Windows.Controls.TransparentControl();
            this.btnMinimized = new Meltatra.Windows.Controls.TransparentControl();
            this.btnSetting = new Meltatra.Windows.Controls.TransparentControl();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblLineName = new Meltatra.Windows.Controls.TransparentControl();
            this.pnlMain.SuspendLayout();
            this.pnlBackgroundImage.SuspendLayout();
            this.pnlBackImage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage1)).BeginInit();
            this.pnlBackImage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage2)).BeginInit();
            this.pnlBackImage3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage3)).BeginInit();
            this.pnlBackImage4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage4)).BeginInit();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // pnlBottom
            // 
            this.pnlBottom.AutoSize = true;
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 1080);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(1920, 0);
            this.pnlBottom.TabIndex = 3;
            this.pnlBottom.Visible = false;
            this.pnlBottom.SizeChanged += new System.EventHandler(this.pnlImage_SizeChanged);
            // 
            // pnlMain
            // 
            this.pnlMain.Background = ((System.Drawing.Image)(resources.GetObject("pnlMain.Background")));
            this.pnlMain.Controls.Add(this.pnlBackgroundImage);
            this.pnlMain.Controls.Add(this.pnlTop);
            this.pnlMain.Controls.Add(this.lblLineName);
            this.pnlMain.Controls.Add(this.pnlBottom);
            this.pnlMain.DisabledBackground = ((System.Drawing.Image)(resources.GetObject("pnlMain.DisabledBackground")));
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.MouseDownBackground = ((System.Drawing.Image)(resources.GetObject("pnlMain.MouseDownBackground")));
            this.pnlMain.MouseOverBackground = ((System.Drawing.Image)(resources.GetObject("pnlMain.MouseOverBackground")));
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(1920, 1080);
            this.pnlMain.TabIndex = 0;
            // 
            // pnlBackgroundImage
            // 
            this.pnlBackgroundImage.BackColor = System.Drawing.Color.Transparent;
            this.pnlBackgroundImage.Controls.Add(this.pnlBackImage1);
            this.pnlBackgroundImage.Controls.Add(this.pnlBackImage2);
            this.pnlBackgroundImage.Controls.Add(this.pnlBackImage3);
            this.pnlBackgroundImage.Controls.Add(this.pnlBackImage4);
            this.pnlBackgroundImage.Location = new System.Drawing.Point(31, 196);
            this.pnlBackgroundImage.Name = "pnlBackgroundImage";
            this.pnlBackgroundImage.Size = new System.Drawing.Size(1859, 860);
            this.pnlBackgroundImage.TabIndex = 14;
            // 
            // pnlBackImage1
            // 
            this.pnlBackImage1.Controls.Add(this.pbImage1);
            this.pnlBackImage1.Controls.Add(this.lblText1);
            this.pnlBackImage1.Location = new System.Drawing.Point(3, 3);
            this.pnlBackImage1.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBackImage1.Name = "pnlBackImage1";
            this.pnlBackImage1.Size = new System.Drawing.Size(950, 440);
            this.pnlBackImage1.TabIndex = 0;
            // 
            // pbImage1
            // 
            this.pbImage1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage1.Location = new System.Drawing.Point(0, 0);
            this.pbImage1.Name = "pbImage1";
            this.pbImage1.Size = new System.Drawing.Size(950, 409);
            this.pbImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage1.TabIndex = 2;
            this.pbImage1.TabStop = false;
            // 
            // lblText1
            // 
            this.lblText1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblText1.Font = new System.Drawing.Font("굴림", 12F);
            this.lblText1.ForeColor = System.Drawing.Color.White;
            this.lblText1.Location = new System.Drawing.Point(0, 409);
            this.lblText1.Name = "lblText1";
            this.lblText1.Size = new System.Drawing.Size(950, 31);
            this.lblText1.TabIndex = 1;
            this.lblText1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBackImage2
            // 
            this.pnlBackImage2.Controls.Add(this.pbImage2);
            this.pnlBackImage2.Controls.Add(this.lblText2);
            this.pnlBackImage2.Location = new System.Drawing.Point(3, 449);
            this.pnlBackImage2.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBackImage2.Name = "pnlBackImage2";
            this.pnlBackImage2.Size = new System.Drawing.Size(950, 440);
            this.pnlBackImage2.TabIndex = 1;
            // 
            // pbImage2
            // 
            this.pbImage2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage2.Location = new System.Drawing.Point(0, 0);
            this.pbImage2.Name = "pbImage2";
            this.pbImage2.Size = new System.Drawing.Size(950, 409);
            this.pbImage2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage2.TabIndex = 2;
            this.pbImage2.TabStop = false;
            // 
            // lblText2
            // 
            this.lblText2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblText2.Font = new System.Drawing.Font("굴림", 12F);
            this.lblText2.ForeColor = System.Drawing.Color.White;
            this.lblText2.Location = new System.Drawing.Point(0, 409);
            this.lblText2.Name = "lblText2";
            this.lblText2.Size = new System.Drawing.Size(950, 31);
            this.lblText2.TabIndex = 1;
            this.lblText2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBackImage3
            // 
            this.pnlBackImage3.Controls.Add(this.pbImage3);
            this.pnlBackImage3.Controls.Add(this.lblText3);
            this.pnlBackImage3.Location = new System.Drawing.Point(3, 895);
            this.pnlBackImage3.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBackImage3.Name = "pnlBackImage3";
            this.pnlBackImage3.Size = new System.Drawing.Size(950, 440);
            this.pnlBackImage3.TabIndex = 2;
            // 
            // pbImage3
            // 
            this.pbImage3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage3.Location = new System.Drawing.Point(0, 0);
            this.pbImage3.Name = "pbImage3";
            this.pbImage3.Size = new System.Drawing.Size(950, 409);
            this.pbImage3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage3.TabIndex = 3;
            this.pbImage3.TabStop = false;
            // 
            // lblText3
            // 
            this.lblText3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblText3.Font = new System.Drawing.Font("굴림", 12F);
            this.lblText3.ForeColor = System.Drawing.Color.White;
            this.lblText3.Location = new System.Drawing.Point(0, 409);
            this.lblText3.Name = "lblText3";
            this.lblText3.Size = new System.Drawing.Size(950, 31);
            this.lblText3.TabIndex = 1;
            this.lblText3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlBackImage4
            // 
            this.pnlBackImage4.Controls.Add(this.pbImage4);
            this.pnlBackImage4.Controls.Add(this.lblText4);
            this.pnlBackImage4.Location = new System.Drawing.Point(3, 1341);
            this.pnlBackImage4.Margin = new System.Windows.Forms.Padding(0);
            this.pnlBackImage4.Name = "pnlBackImage4";
            this.pnlBackImage4.Size = new System.Drawing.Size(950, 440);
            this.pnlBackImage4.TabIndex = 3;
            // 
            // pbImage4
            // 
            this.pbImage4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbImage4.Location = new System.Drawing.Point(0, 0);
            this.pbImage4.Name = "pbImage4";
            this.pbImage4.Size = new System.Drawing.Size(950, 409);
            this.pbImage4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage4.TabIndex = 2;
            this.pbImage4.TabStop = false;
            // 
            // lblText4
            // 
            this.lblText4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblText4.Font = new System.Drawing.Font("굴림", 12F);
            this.lblText4.ForeColor = System.Drawing.Color.White;
            this.lblText4.Location = new System.Drawing.Point(0, 409);
            this.lblText4.Name = "lblText4";
            this.lblText4.Size = new System.Drawing.Size(950, 31);
            this.lblText4.TabIndex = 1;
            this.lblText4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lblTerminalName);
            this.pnlTop.Controls.Add(this.lblModelCode);
            this.pnlTop.Controls.Add(this.lblModelName);
            this.pnlTop.Controls.Add(this.lblVersion);
            this.pnlTop.Controls.Add(this.btnClose);
            this.pnlTop.Controls.Add(this.btnMinimized);
            this.pnlTop.Controls.Add(this.btnSetting);
            this.pnlTop.Controls.Add(this.flowLayoutPanel1);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(1920, 158);
            this.pnlTop.TabIndex = 13;
            // 
            // lblTerminalName
            // 
            this.lblTerminalName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.lblTerminalName.ForeColor = System.Drawing.Color.White;
            this.lblTerminalName.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            this.lblTerminalName.Location = new System.Drawing.Point(1263, 9);
            this.lblTerminalName.Name = "lblTerminalName";
            this.lblTerminalName.Size = new System.Drawing.Size(398, 20);
            this.lblTerminalName.TabIndex = 14;
            this.lblTerminalName.Text = "TerminalName";
            // 
            // lblModelCode
            // 
            this.lblModelCode.Font = new System.Drawing.Font("Tahoma", 32F, System.Drawing.FontStyle.Bold);
            this.lblModelCode.ForeColor = System.Drawing.Color.White;
            this.lblModelCode.Location = new System.Drawing.Point(36, 98);
            this.lblModelCode.Name = "lblModelCode";
            this.lblModelCode.Size = new System.Drawing.Size(755, 42);
            this.lblModelCode.TabIndex = 13;
            // 
            // lblModelName
            // 
            this.lblModelName.Font = new System.Drawing.Font("Tahoma", 32F, System.Drawing.FontStyle.Bold);
            this.lblModelName.ForeColor = System.Drawing.Color.White;
            this.lblModelName.Location = new System.Drawing.Point(843, 98);
            this.lblModelName.Name = "lblModelName";
            this.lblModelName.Size = new System.Drawing.Size(1044, 42);
            this.lblModelName.TabIndex = 13;
            // 
            // lblVersion
            // 
            this.lblVersion.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.lblVersion.ForeColor = System.Drawing.Color.White;
            this.lblVersion.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            this.lblVersion.Location = new System.Drawing.Point(195, 12);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(230, 17);
            this.lblVersion.TabIndex = 12;
            // 
            // btnClose
            // 
            this.btnClose.CaptureMouseDown = true;
            this.btnClose.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            this.btnClose.Location = new System.Drawing.Point(1862, 9);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(33, 31);
            this.btnClose.TabIndex = 12;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnMinimized
            // 
            this.btnMinimized.CaptureMouseDown = true;
            this.btnMinimized.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.btnMinimized.ForeColor = System.Drawing.Color.White;
            this.btnMinimized.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            this.btnMinimized.Location = new System.Drawing.Point(1800, 5);
            this.btnMinimized.Name = "btnMinimized";
            this.btnMinimized.Size = new System.Drawing.Size(39, 36);
            this.btnMinimized.TabIndex = 12;
            this.btnMinimized.Click += new System.EventHandler(this.btnMinimized_Click);
            // 
            // btnSetting
            // 
            this.btnSetting.CaptureMouseDown = true;
            this.btnSetting.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.btnSetting.ForeColor = System.Drawing.Color.White;
            this.btnSetting.HorizontalAlignment = System.Drawing.StringAlignment.Far;
            this.btnSetting.Location = new System.Drawing.Point(1741, 6);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(39, 36);
            this.btnSetting.TabIndex = 12;
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 158);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1920, 0);
            this.flowLayoutPanel1.TabIndex = 3;
            this.flowLayoutPanel1.Visible = false;
            // 
            // lblLineName
            // 
            this.lblLineName.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold);
            this.lblLineName.ForeColor = System.Drawing.Color.White;
            this.lblLineName.Location = new System.Drawing.Point(511, 91);
            this.lblLineName.Name = "lblLineName";
            this.lblLineName.Size = new System.Drawing.Size(173, 46);
            this.lblLineName.TabIndex = 12;
            // 
            // FormMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1920, 1080);
            this.ControlBox = false;
            this.Controls.Add(this.pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.pnlBackgroundImage.ResumeLayout(false);
            this.pnlBackImage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage1)).EndInit();
            this.pnlBackImage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage2)).EndInit();
            this.pnlBackImage3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage3)).EndInit();
            this.pnlBackImage4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImage4)).EndInit();
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.FlowLayoutPanel pnlBottom;
        private Meltatra.Windows.Controls.TransparentContainer pnlMain;
        private Meltatra.Windows.Controls.TransparentControl lblLineName;
        private Meltatra.Windows.Controls.TransparentContainer pnlTop;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel pnlBackgroundImage;
        private System.Windows.Forms.Panel pnlBackImage1;
        private System.Windows.Forms.Label lblText1;
        private System.Windows.Forms.Panel pnlBackImage2;
        private System.Windows.Forms.Label lblText2;
        private System.Windows.Forms.Panel pnlBackImage3;
        private System.Windows.Forms.Label lblText3;
        private System.Windows.Forms.Panel pnlBackImage4;
        private System.Windows.Forms.Label lblText4;
        private Meltatra.Windows.Controls.TransparentControl lblVersion;
        private Meltatra.Windows.Controls.TransparentControl btnSetting;
        private Meltatra.Windows.Controls.TransparentControl btnClose;
        private Meltatra.Windows.Controls.TransparentControl lblModelName;
        private Meltatra.Windows.Controls.TransparentControl lblModelCode;
        private System.Windows.Forms.PictureBox pbImage1;
        private System.Windows.Forms.PictureBox pbImage2;
        private System.Windows.Forms.PictureBox pbImage3;
        private System.Windows.Forms.PictureBox pbImage4;
        private Meltatra.Windows.Controls.TransparentControl btnMinimized;
        private Meltatra.Windows.Controls.TransparentControl lblTerminalName;
    }
}
