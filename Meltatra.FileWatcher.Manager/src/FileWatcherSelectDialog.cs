/*
 * Lists the file-watcher plug-ins found in the watcher folder and lets the user pick one. On load
 * it scans the DLLs there and keeps only assemblies marked with AssemblyFileWatcherAttribute. For
 * each concrete FileWatcherBase subclass it creates one instance and stores it in a list row's
 * Tag, beside a display name and description. Choosing a row by double-click, the Ok button or
 * Enter copies that instance to SelectedWatcher and closes the dialog with OK. Cancel or Escape
 * closes with Cancel and leaves SelectedWatcher as it was, so callers read it only after
 * ShowDialog returns OK.
 */
namespace Meltatra.FileWatcher.Manager
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;
    using Meltatra.FileWatcher.Core;
    using Meltatra.Windows.Forms;

    public class FileWatcherSelectDialog : Form
    {
        /// <summary>
        /// Null until a row is chosen, unless a caller assigned a value through the setter.
        /// </summary>
        private FileWatcherBase _SelectedWatcher;
        private IContainer components;
        private Panel pnlBottom;
        private ListView lvWatchers;
        private Button btnCancel;
        private Button btnOk;
        private ColumnHeader chName;
        private ColumnHeader chDescription;


        public FileWatcherBase SelectedWatcher
        {
            get { return _SelectedWatcher; }
            set { _SelectedWatcher = value; }
        }

        public FileWatcherSelectDialog()
        {
            InitializeComponent();
        }

        #region "Event Handling"

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only the folder itself is searched; DLLs in its subfolders are not listed.
            var files = Directory.GetFiles(FileWatcherManager.WatcherPath, "*.dll");

            foreach (var file in files)
            {
                // A file that is not a loadable assembly, or whose types cannot be read, is
                // reported and skipped, so the remaining plug-ins still list.
                try
                {
                    var assembly = AssemblyLoader.LoadAssembly(file);

                    // Assemblies without the assembly-level marker are passed over without reading
                    // their types.
                    if (assembly.IsDefined(typeof(AssemblyFileWatcherAttribute)))
                    {
                        foreach (var type in assembly.GetTypes())
                        {
                            // Abstract classes cannot be instantiated, and only FileWatcherBase
                            // subclasses can be handed back as a selection.
                            if (type.IsSubclassOf(typeof(FileWatcherBase)) == false || type.IsAbstract == true)
                            {
                                continue;
                            }

                            try
                            {
                                // The instance is built now so the dialog can return a ready
                                // object. A type without a public parameterless constructor throws
                                // here, and only that type is reported and skipped.
                                var watcher = Activator.CreateInstance(type) as FileWatcherBase;

                                var attribute = type.GetCustomAttribute<FileWatcherAttribute>();

                                var name = type.Name;
                                // Without a FileWatcherAttribute both columns show the type name,
                                // so a class DiskWatcher gives the row "DiskWatcher" |
                                // "DiskWatcher".
                                var description = type.Name;

                                if (attribute != null)
                                {
                                    name = attribute.Name;
                                    description = attribute.Description;
                                }

                                var viewItem = this.lvWatchers.Items.Add(name);
                                viewItem.SubItems.Add(description);

                                viewItem.Tag = watcher;
                            }
                            catch (Exception ex)
                            {
                                MessageBoxEx.ShowError(this, ex.Message, "Except on Load Service");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBoxEx.ShowError(this, ex.Message, "Except on Load Service");
                }
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.OnSelect();
        }

        #endregion

        #region "Method"

        /// <summary>
        /// Uses the focused row. With no focused row nothing is set and the dialog stays open,
        /// because the Ok button carries no DialogResult of its own. Setting DialogResult is what
        /// closes the modal form.
        /// </summary>
        private void OnSelect()
        {
            if (lvWatchers.FocusedItem != null)
            {
                this._SelectedWatcher = lvWatchers.FocusedItem.Tag as FileWatcherBase;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        #endregion


        private void lvWatchers_DoubleClick(object sender, EventArgs e)
        {
            OnSelect();
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.lvWatchers = new System.Windows.Forms.ListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chDescription = new System.Windows.Forms.ColumnHeader();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Controls.Add(this.btnOk);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 383);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(405, 40);
            this.pnlBottom.TabIndex = 0;
            // 
            // lvWatchers
            // 
            this.lvWatchers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chDescription});
            this.lvWatchers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvWatchers.FullRowSelect = true;
            this.lvWatchers.GridLines = true;
            this.lvWatchers.HideSelection = false;
            this.lvWatchers.Location = new System.Drawing.Point(0, 0);
            this.lvWatchers.MultiSelect = false;
            this.lvWatchers.Name = "lvWatchers";
            this.lvWatchers.Size = new System.Drawing.Size(405, 383);
            this.lvWatchers.TabIndex = 1;
            this.lvWatchers.UseCompatibleStateImageBehavior = false;
            this.lvWatchers.View = System.Windows.Forms.View.Details;
            this.lvWatchers.DoubleClick += new System.EventHandler(this.lvWatchers_DoubleClick);
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 150;
            // 
            // chDescription
            // 
            this.chDescription.Text = "Description";
            this.chDescription.Width = 150;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(107, 9);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "&Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(223, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // FileWatcherSelectDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(405, 423);
            this.Controls.Add(this.lvWatchers);
            this.Controls.Add(this.pnlBottom);
            this.Name = "FileWatcherSelectDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "File Watcher Selector";
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        
    }
}
