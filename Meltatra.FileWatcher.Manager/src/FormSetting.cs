/*
 * Lets the user choose a watcher plug-in and edit its properties in a PropertyGrid before saving
 * it. On load the grid shows whatever FileWatcherManager.Load returns. Select Watcher swaps in the
 * object picked in FileWatcherSelectDialog without saving it. OK saves the grid's object through
 * FileWatcherManager.Save and closes the form only when that call returns.
 */
namespace Meltatra.FileWatcher.Manager
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Meltatra.FileWatcher.Core;
    using Meltatra.Windows.Forms;

    /// <summary>
    /// Picks the watcher plug-in and edits its settings; OK saves both through FileWatcherManager.
    /// </summary>
    public class FormSetting : Form
    {
        private IContainer components;
        private Panel pnlBottom;
        private PropertyGrid pgWatcher;
        private Button btnSelect;
        private Button btnOk;
        private Button btnCancel;

        public FormSetting()
        {
            InitializeComponent();
        }

        #region "Event Handling"

        /// <summary>
        /// Shows the saved watcher, if any.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                // If loading fails, the error is shown and the grid stays empty, so OK then asks
                // for a watcher.
                this.pgWatcher.SelectedObject = FileWatcherManager.Load();
            }
            catch (Exception ex)
            {
                MessageBoxEx.ShowError(this, ex.Message, "Except on Load Setting");
            }
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            using (FileWatcherSelectDialog dialog = new FileWatcherSelectDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.pgWatcher.SelectedObject = dialog.SelectedWatcher;
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The as-cast turns an empty grid, or any object that is not a FileWatcherBase, into
            // null, which is rejected below.
            FileWatcherBase watcher = this.pgWatcher.SelectedObject as FileWatcherBase;

            if (watcher == null)
            {
                MessageBoxEx.ShowError(this, "Select a watcher first.", "Setting");
                return;
            }

            try
            {
                FileWatcherManager.Save(watcher);
                // DialogResult is set only after Save returns, so a failed save shows its error
                // and keeps the form open with the edits intact.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBoxEx.ShowError(this, ex.Message, "Except on Save Setting");
            }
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
            this.pgWatcher = new System.Windows.Forms.PropertyGrid();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnSelect);
            this.pnlBottom.Controls.Add(this.btnOk);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(405, 40);
            // 
            // pgWatcher
            // 
            this.pgWatcher.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgWatcher.Name = "pgWatcher";
            this.pgWatcher.TabIndex = 0;
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(9, 9);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(120, 23);
            this.btnSelect.TabIndex = 1;
            this.btnSelect.Text = "&Select Watcher";
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(239, 9);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "&Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(320, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "&Cancel";
            // 
            // FormSetting
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(405, 480);
            this.Controls.Add(this.pgWatcher);
            this.Controls.Add(this.pnlBottom);
            this.Name = "FormSetting";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "File Watcher Setting";
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
