namespace ELROTOR.KD.OpSpecDisplayApp
{
    partial class FormSetting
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
            this.pgConfig = new System.Windows.Forms.PropertyGrid();
            this.pnlRight = new System.Windows.Forms.Panel();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblWorkCenter = new System.Windows.Forms.Label();
            this.btnConnect = new System.Windows.Forms.Button();
            this.cboLine = new System.Windows.Forms.ComboBox();
            this.pgTerminal = new Meltatra.Windows.Controls.PagingGrid();
            this.lblTerminal = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tmrConnect = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pgTerminal)).BeginInit();
            this.pnlRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // pgConfig
            // 
            this.pgConfig.Dock = System.Windows.Forms.DockStyle.Left;
            this.pgConfig.Name = "pgConfig";
            this.pgConfig.Size = new System.Drawing.Size(420, 560);
            this.pgConfig.TabIndex = 0;
            // 
            // pnlRight
            // 
            this.pnlRight.Controls.Add(this.lblCompany);
            this.pnlRight.Controls.Add(this.lblWorkCenter);
            this.pnlRight.Controls.Add(this.btnConnect);
            this.pnlRight.Controls.Add(this.cboLine);
            this.pnlRight.Controls.Add(this.pgTerminal);
            this.pnlRight.Controls.Add(this.lblTerminal);
            this.pnlRight.Controls.Add(this.lblStatus);
            this.pnlRight.Controls.Add(this.btnOk);
            this.pnlRight.Controls.Add(this.btnCancel);
            this.pnlRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.TabIndex = 1;
            // 
            // lblCompany
            // 
            this.lblCompany.Location = new System.Drawing.Point(12, 12);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(250, 23);
            // 
            // lblWorkCenter
            // 
            this.lblWorkCenter.Location = new System.Drawing.Point(12, 40);
            this.lblWorkCenter.Name = "lblWorkCenter";
            this.lblWorkCenter.Size = new System.Drawing.Size(250, 23);
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(280, 12);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(100, 27);
            this.btnConnect.TabIndex = 1;
            this.btnConnect.Text = "&Connect";
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // cboLine
            // 
            this.cboLine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboLine.Location = new System.Drawing.Point(12, 72);
            this.cboLine.Name = "cboLine";
            this.cboLine.Size = new System.Drawing.Size(368, 23);
            this.cboLine.TabIndex = 2;
            this.cboLine.SelectedIndexChanged += new System.EventHandler(this.cboLine_SelectedIndexChanged);
            // 
            // pgTerminal
            // 
            this.pgTerminal.Location = new System.Drawing.Point(12, 104);
            this.pgTerminal.Name = "pgTerminal";
            this.pgTerminal.Size = new System.Drawing.Size(368, 340);
            this.pgTerminal.TabIndex = 3;
            this.pgTerminal.SelectionChanged += new System.EventHandler(this.pgTerminal_SelectionChanged);
            // 
            // lblTerminal
            // 
            this.lblTerminal.Location = new System.Drawing.Point(12, 452);
            this.lblTerminal.Name = "lblTerminal";
            this.lblTerminal.Size = new System.Drawing.Size(368, 23);
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 480);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(368, 23);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(200, 515);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(85, 30);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "&OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(295, 515);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 30);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "&Cancel";
            // 
            // tmrConnect
            // 
            this.tmrConnect.Interval = 500;
            this.tmrConnect.Tick += new System.EventHandler(this.tmrConnect_Tick);
            // 
            // FormSetting
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(812, 560);
            this.Controls.Add(this.pnlRight);
            this.Controls.Add(this.pgConfig);
            this.Name = "FormSetting";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setting";
            ((System.ComponentModel.ISupportInitialize)(this.pgTerminal)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PropertyGrid pgConfig;
        private System.Windows.Forms.Panel pnlRight;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblWorkCenter;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.ComboBox cboLine;
        private Meltatra.Windows.Controls.PagingGrid pgTerminal;
        private System.Windows.Forms.Label lblTerminal;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Timer tmrConnect;
    }
}
