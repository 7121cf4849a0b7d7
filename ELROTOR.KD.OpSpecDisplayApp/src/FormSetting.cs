/*
 * Edits the shared Config instance in place. The PropertyGrid writes straight into
 * Config.Singleton, and so do the line and terminal picked from database lists. Closing with
 * anything other than OK reloads the file, which throws away every one of those edits. The Connect
 * button asks SQLDataManager to reconnect, and a 500 ms timer polls IsOpened until the connection
 * opens, then fills the lists again. The _Loading flag keeps selection events raised while lists
 * are filled by code from overwriting the saved line or terminal.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Meltatra.Windows.Controls;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    /// <summary>
    /// Edits the settings: a PropertyGrid for them, and the line and terminal picked from the
    /// database. OK keeps the changes (FormMain applies and saves them); Cancel reads the saved
    /// settings back.
    /// </summary>
    public partial class FormSetting : Form
    {
        /// <summary>
        /// True while code fills the combo box or grid; the selection handlers return early while
        /// it is set.
        /// </summary>
        private bool _Loading;

        public FormSetting()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The grid edits the shared instance itself, not a copy.
            pgConfig.SelectedObject = Config.Singleton;
            lblTerminal.Text = Config.Singleton.Terminal.TerminalID;
            LoadInfo();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stops polling, so a tick after the form closes cannot call LoadInfo on it.
            tmrConnect.Stop();

            if (this.DialogResult != DialogResult.OK)
            {
                // Cancel or closing the window: the saved file replaces every in-place edit,
                // including the line and terminal picked here.
                Config.Reload();
            }

            base.OnFormClosed(e);
        }

        /// <summary>
        /// Names the company and work center and lists the lines, then the chosen line's terminals.
        /// </summary>
        private void LoadInfo()
        {
            // Without a connection, only the status changes; the lists keep whatever they showed
            // before.
            if (!SQLDataManager.IsOpened)
            {
                lblStatus.Text = "Database is not connected";
                return;
            }

            try
            {
                // Set before binding, because setting DataSource and SelectedValue raises
                // SelectedIndexChanged.
                _Loading = true;
                lblStatus.Text = "";
                lblCompany.Text = FirstValue(SQLDataManager.GetCompanyInfo(), "CompanyName");
                lblWorkCenter.Text = FirstValue(SQLDataManager.GetWorkCenterInfo(), "WorkCenterName");

                cboLine.DisplayMember = "LineName";
                cboLine.ValueMember = "LineCode";
                cboLine.DataSource = SQLDataManager.GetLineInfo();
                cboLine.SelectedValue = Config.Singleton.Line.Code;

                LoadTerminals();
            }
            catch (Exception ex)
            {
                // Errors are shown and logged instead of thrown, and finally still clears
                // _Loading.
                lblStatus.Text = ex.Message;
                Global.WriteLogFile("Error", ex.Message);
            }
            finally
            {
                _Loading = false;
            }
        }

        private void LoadTerminals()
        {
            pgTerminal.SetPagingGrid(SQLDataManager.GetTerminalList());

            foreach (DataGridViewRow row in pgTerminal.Rows)
            {
                // Compares as strings, so the row whose TerminalID equals the saved one is
                // selected and the others are cleared.
                row.Selected = row.Cells["TerminalID"].Value.ToString() == Config.Singleton.Terminal.TerminalID;
            }
        }

        private static string FirstValue(DataTable table, string column)
        {
            // An empty table gives "", so the label goes blank instead of throwing.
            return table.Rows.Count > 0 ? table.Rows[0][column].ToString() : "";
        }

        private void cboLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataRowView line = cboLine.SelectedItem as DataRowView;

            // Ignored during loading so that binding does not replace the saved line with the
            // list's first entry.
            if (_Loading || line == null) return;

            Config.Singleton.Line.Code = line["LineCode"].ToString();
            Config.Singleton.Line.Name = line["LineName"].ToString();

            try
            {
                _Loading = true;
                // Refilled under _Loading so the refresh does not store a terminal by itself.
                LoadTerminals();
            }
            finally
            {
                _Loading = false;
            }
        }

        private void pgTerminal_SelectionChanged(object sender, EventArgs e)
        {
            // MultiSelect is off on the grid, so SelectedRows holds at most one row.
            if (_Loading || pgTerminal.SelectedRows.Count == 0) return;

            DataTable terminal = SQLDataManager.GetTerminalInfo(pgTerminal.SelectedRows[0].Cells["TerminalID"].Value.ToString());

            // The terminal is stored only when the database finds it; otherwise the previous
            // choice stays.
            if (terminal.Rows.Count > 0)
            {
                Config.Singleton.Terminal.TerminalID = terminal.Rows[0]["TerminalID"].ToString();
                lblTerminal.Text = Config.Singleton.Terminal.TerminalID;
            }
        }

        /// <summary>
        /// Connects again with the server settings as edited, and lists again once connected.
        /// </summary>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            lblStatus.Text = "Connecting...";
            SQLDataManager.ReConnect();
            // The timer keeps ticking until IsOpened is true or the form closes.
            tmrConnect.Start();
        }

        private void tmrConnect_Tick(object sender, EventArgs e)
        {
            if (SQLDataManager.IsOpened)
            {
                tmrConnect.Stop();
                LoadInfo();
            }
        }
    }
}
