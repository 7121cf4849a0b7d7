/*
 * Shows images from a database for whichever model is current, in pages of one, two or four slots,
 * and moves to the next page on each timer tick. A tick (timer_Tick) or a barcode framed on the
 * serial port (OnReceivedSerial, then ReceiveScan) fetches a fresh DataSet into ModelOpSpecInfo
 * and then calls CheckModel. CheckModel, CheckOpElement, ShowNextPage, DisplayPage and SetImage
 * share the paging fields: the material code, the op element index and count, the image rows, the
 * page index and count, and the split count. OnLoad reconnects the database, starts a background
 * version check that can hand the upgrade to the UI thread, and applies the config; the settings
 * dialog applies it again and turns the timer on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Meltatra.SerialPortManager;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using Meltatra.Windows.Controls;
using System.Drawing;
using System.Security.Cryptography;
using System.Threading;
using System.Data;
using System.Data.SqlClient;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    public partial class FormMain : Form, ISerialPortListener
    {
        /// <summary>
        /// File name of the updater that Upgrade starts; a file named "New." plus this name, if
        /// present, replaces it first.
        /// </summary>
        private const string PROGRAMNAME = "ELROTOR.KD.OpSpecDisplayApp.Updater.exe";


        /// <summary>
        /// Tables[0] holds one row per op element (MaterialCode, MaterialName, OpRouteCode,
        /// OpElementCode, SplitQty) and Tables[1] holds the image rows that CheckOpElement filters
        /// by route and element.
        /// </summary>
        private DataSet _ModelOpSpecInfo = null;
        /// <summary>
        /// Images per page, taken from SplitQty: 1 gives one full-width slot, 2 gives half-width
        /// slots, and 4 also halves the height.
        /// </summary>
        private int _SplitCount = 1;
        /// <summary>
        /// Image rows of Tables[1] for the current op element; pages are cut from this array in
        /// order.
        /// </summary>
        private DataRow[] _ImageInfo = null;
        /// <summary>
        /// Material code now on screen; a different code in a new fetch restarts paging at the
        /// first op element.
        /// </summary>
        private string _MaterialCode = "";
        /// <summary>
        /// Position in the Tables[0] rows and their count; ShowNextPage wraps the index back to 0
        /// after the last row.
        /// </summary>
        private int _OpElementIndex = 0;
        private int _OpElementCount = 0;
        /// <summary>
        /// Page within the current element's images and the number of pages; the index points at
        /// the page to show next.
        /// </summary>
        private int _ImageIndex = 0;
        private int _ImageCount = 0;

        /// <summary>
        /// Downloaded blob bytes, keyed by container/directory/file name and never emptied while
        /// the form lives.
        /// </summary>
        private Dictionary<string, byte[]> _ImageDictionary = new Dictionary<string, byte[]>();

        /// <summary>
        /// Number of slot triples (pbImageN, pnlBackImageN, lblTextN, N = 1..4) that ClearControls
        /// walks.
        /// </summary>
        private const int CONTROL_COUNT = 4;

        public FormMain()
        {
            SQLDataManager.Close();
            InitializeComponent();
            lblVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // If Open throws, CheckUpgrade and ApplyConfig are skipped; if ApplyConfig throws
            // partway, its later steps are skipped too, and the form still loads.
            try
            {
                Open();
                CheckUpgrade();
                ApplyConfig();
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            // Runs after ApplyConfig and sets the same value, so the interval is right even when
            // ApplyConfig threw.
            timer.Interval = Config.Singleton.Interval == 0 ? 1000 : Config.Singleton.Interval;

            // The designer never enables the timer. Polling starts only because the finally block
            // in timer_Tick sets Enabled, so returning here leaves polling off until settings are
            // applied from the settings dialog.
            if (string.IsNullOrEmpty(Config.Singleton.SQLServer.IPAddress)
                || string.IsNullOrEmpty(Config.Singleton.Line.Code)
                || string.IsNullOrEmpty(Config.Singleton.Terminal.TerminalID))
            {
                return;
            }

            // Runs the first tick at once instead of waiting one interval, and its finally block
            // turns the timer on.
            timer_Tick(timer, EventArgs.Empty);
        }

        private void ShowErrorMessage(string message, string caption)
        {
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Stops ticks before the form closes, so no fetch starts while it is going away.
            this.timer.Enabled = false;
            base.OnClosing(e);
        }

        private void Open()
        {
            SQLDataManager.ReConnect();
        }

        public DataSet ModelOpSpecInfo
        {
            get { return _ModelOpSpecInfo; }
            // Each new fetch replaces the old one, and the old DataSet is disposed, so only the
            // latest result is held.
            set
            {
                if (_ModelOpSpecInfo != null)
                {
                    DataSet temp = _ModelOpSpecInfo;
                    _ModelOpSpecInfo = null;
                    temp.Dispose();
                }

                _ModelOpSpecInfo = value;
            }
        }

        private void ReceiveScan(string barcode, string port)
        {
            // A scan goes through the same path as a timer tick, but the barcode is passed to the
            // fetch in place of an empty string.
            Global.WriteLogFile("Scan", string.Format("{0} : {1}", port, barcode));
            ModelOpSpecInfo = SQLDataManager.GetModelOpSpecInfo(barcode);
            this.CheckModel();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            // The timer is off while the fetch and display run, so a slow query cannot overlap the
            // next tick; errors are only logged.
            try
            {
                timer.Enabled = false;
                ModelOpSpecInfo = SQLDataManager.GetModelOpSpecInfo("");
                this.CheckModel();                
            }
            catch(Exception ex)
            {
                Global.WriteLogFile("Error", ex.Message);
            }
            finally
            {
                timer.Enabled = true;
            }
        }

        private void CheckModel()
        {
            // With no rows all four slots are cleared, but _MaterialCode is kept, so if the same
            // model comes back paging continues where it stopped.
            if (ModelOpSpecInfo.Tables[0].Rows.Count > 0)
            {
                string materialCode = ModelOpSpecInfo.Tables[0].Rows[0]["MaterialCode"].ToString();
                // The element count is refreshed on every fetch, even when the model is unchanged.
                _OpElementCount = ModelOpSpecInfo.Tables[0].Rows.Count;
                if (materialCode != _MaterialCode)
                {
                    _MaterialCode = materialCode;
                    lblModelCode.Text = materialCode;
                    lblModelName.Text = ModelOpSpecInfo.Tables[0].Rows[0]["MaterialName"].ToString();
                    _OpElementIndex = 0;
                    // For a new model, the image rows of element 0 are loaded and the page index
                    // is reset, so the ShowNextPage call below shows its first page.
                    this.CheckOpElement();
                }

                // Every call moves one page forward, so with the default interval each page stays
                // up for one second.
                this.ShowNextPage();
            }
            else
            {
                ClearControls();
            }
        }
        
        private void CheckOpElement()
        {
            // _OpElementIndex must be below the row count, which CheckModel and ShowNextPage
            // keep true.
            string opRouteCode = ModelOpSpecInfo.Tables[0].Rows[_OpElementIndex]["OpRouteCode"].ToString();
            string opElementCode = ModelOpSpecInfo.Tables[0].Rows[_OpElementIndex]["OpElementCode"].ToString();
            // SplitQty must parse as an int; int.Parse throws on anything else, and the caller's
            // catch logs it.
            _SplitCount = int.Parse(ModelOpSpecInfo.Tables[0].Rows[_OpElementIndex]["SplitQty"].ToString());
            _ImageInfo = ModelOpSpecInfo.Tables[1].Select(string.Format("OpRouteCode = '{0}' AND OpElementCode = '{1}'", opRouteCode, opElementCode));
            
            // Rounds up: 5 image rows with SplitQty 2 give 5 / 2 = 2 plus 1 for the remainder, so
            // 3 pages, the last holding one image.
            _ImageCount = (_ImageInfo.Length / _SplitCount);
            _ImageCount += ((_ImageInfo.Length % _SplitCount) > 0) ? 1 : 0;
            _ImageIndex = 0;
        }

        private void ShowNextPage()
        {            
            // Once every page of the element has been shown, moves to the next element (wrapping
            // from the last to the first) and loads its image rows. An element with no images
            // gives a page count of 0, so it shows an empty page and is left on the next call.
            if (_ImageCount <= _ImageIndex)
            {
                _ImageIndex = 0;
                _OpElementIndex++;
                if (_OpElementCount <= _OpElementIndex)
                {
                    _OpElementIndex = 0;
                }
                CheckOpElement();
            }

            DisplayPage();
            _ImageIndex++;
        }

        private void DisplayPage()
        {
            // These guards return without clearing, so the previous page stays on screen.
            if (!SQLDataManager.IsOpened) return;
            if (ModelOpSpecInfo == null) return;
            if (string.IsNullOrEmpty(Config.Singleton.Terminal.TerminalID)) return;
            if (ModelOpSpecInfo.Tables.Count <= 0) return;

            ClearControls();


            // Page p fills slot index+1 with row p*_SplitCount+index. With SplitCount 2 and page
            // 1, rows 2 and 3 go to slots 1 and 2; on the last page of 5 rows, only row 4 exists
            // and slot 2 stays empty.
            for (int index = 0; index < _SplitCount; index++)
            {
                int fileRow = (_ImageIndex * _SplitCount) + index;

                if (_ImageInfo.Length > fileRow)
                {
                    SetImage(_ImageInfo, index + 1, fileRow);
                }
            }
        }

        /// <summary>
        /// controlIndex is the 1-based slot number and index is the row in dt. The label text is
        /// set before the image, so a row whose image fails still shows its description.
        /// </summary>
        private void SetImage(DataRow[] dt, int controlIndex, int index)
        {
            Label lbl;
            int h;
            int f;

            PictureBox pbImage = this.FindPictureBox(string.Format("pbImage{0}", controlIndex));
            Panel pnlBackImage = this.FindPanel(string.Format("pnlBackImage{0}", controlIndex));

            if (dt.Length == 0)
            {
                // Image.FromFile keeps the file open until the image is disposed, which
                // ClearControls does.
                string noImageFilePath = Path.Combine(Application.StartupPath, "NoImage.png");
                if (File.Exists(noImageFilePath))
                {
                    try
                    {
                        pbImage.Image = Image.FromFile(noImageFilePath);
                    }
                    catch(Exception ex)
                    {
                        Global.WriteLogFile("Error", ex.Message);
                    }
                }

                return;
            }

            lbl = this.FindLabel(pnlBackImage, string.Format("lblText{0}", controlIndex));
            if (lbl != null)
            {
                lbl.Text = dt[index]["DocumentDesc"].ToString();
            }

            // h is taken off the height of pnlBackgroundImage and f off its width when a slot is
            // sized. At the designer size of 1859x860: SplitCount 1 gives 1859x840, 2 gives
            // 929x840, and 4 gives 929x420.
            h = 20;
            f = 0;

            if (pbImage != null)
            {
                DataRow drImage = dt[index];
                // The image source is chosen by FrameworkVersion: "1.3" reads FileContents; "2.0"
                // reads FileContents when no Azure connection string is set and otherwise
                // downloads the blob. Any other value leaves the picture empty.
                if (Config.Singleton.FrameworkVersion == "1.3")
                {
                    if (!drImage.IsNull("FileContents"))
                    {
                      
                    int w = _SplitCount == 1 ? (pnlBackgroundImage.Width - f) : (pnlBackgroundImage.Width - f) / 2;
                    // Any SplitCount other than 1 gives half width, and only 4 halves the height,
                    // so 2 or 3 give tall half-width slots.
                    int l = _SplitCount == 4 ? (pnlBackgroundImage.Height - h) / 2 : pnlBackgroundImage.Height - h;

                    pnlBackImage.Size = new Size(w, l);

                        // The stream stays open, since the image reads from it for as long as it lives.
                        MemoryStream ms = new MemoryStream((byte[])drImage["FileContents"]);
                        try
                        {
                            pbImage.Image = Image.FromStream(ms);
                        }
                        catch (Exception ex)
                        {
                            Global.WriteLogFile("Error", ex.Message);
                        }
                    }
                }
                else if (Config.Singleton.FrameworkVersion == "2.0")
                {
                    if (string.IsNullOrEmpty(Config.Singleton.AzureConnectionString))
                    {
                        if (!drImage.IsNull("FileContents"))
                        {
                            int w = _SplitCount == 1 ? (pnlBackgroundImage.Width - f) : (pnlBackgroundImage.Width - f) / 2;
                            int l = _SplitCount == 4 ? (pnlBackgroundImage.Height - h) / 2 : pnlBackgroundImage.Height - h;

                            pnlBackImage.Size = new Size(w, l);

                            // The stream stays open, since the image reads from it for as long as it lives.
                            MemoryStream ms = new MemoryStream((byte[])drImage["FileContents"]);
                            try
                            {
                                pbImage.Image = Image.FromStream(ms);
                            }
                            catch (Exception ex)
                            {
                                Global.WriteLogFile("Error", ex.Message);
                            }
                        }
                    }
                    else
                    {
                        if (!drImage.IsNull("AzureFileName"))
                        {
                            int w = _SplitCount == 1 ? (pnlBackgroundImage.Width - f) : (pnlBackgroundImage.Width - f) / 2;
                            int l = _SplitCount == 4 ? (pnlBackgroundImage.Height - h) / 2 : pnlBackgroundImage.Height - h;

                            pnlBackImage.Size = new Size(w, l);

                            try
                            {
                                string azureFileName = drImage["AzureFileName"].ToString();
                                byte[] result;
                                // Downloads are cached by container, directory and file name and
                                // kept for the life of the form, so each blob is fetched once. A
                                // failed download adds nothing, so it is tried again on the next
                                // display.
                                string cacheKey = string.Format("{0}/{1}/{2}", drImage["AzureContainer"], drImage["AzureDirectory"], azureFileName);
                                if (!this._ImageDictionary.TryGetValue(cacheKey, out result))
                                {
                                    AzureFileInfo azureFile = new AzureFileInfo();
                                    azureFile.FileName = azureFileName;
                                    // The request uses lowercased container and directory names,
                                    // but the cache key above uses them as stored.
                                    azureFile.Container = drImage["AzureContainer"].ToString().ToLower();
                                    azureFile.Directory = drImage["AzureDirectory"].ToString().ToLower();

                                    // If the download throws, nothing is added to the cache and
                                    // the error is logged under "Azure".
                                    azureFile = AzureStorageManager.DownloadFile(azureFile);
                                    this._ImageDictionary.Add(cacheKey, azureFile.Data);
                                    pbImage.Image = Image.FromStream(new MemoryStream(azureFile.Data));
                                }
                                else
                                {
                                    pbImage.Image = Image.FromStream(new MemoryStream(result));
                                }

                            }
                            catch (Exception exp)
                            {
                                Global.WriteLogFile("Azure", exp.Message);
                            }
                        }
                    }
                }
            }
        }

        private void ClearControls()
        {
            // Disposing each image before dropping it frees its bitmap, and with it any stream or
            // file the image holds. Slot panel sizes are not reset here.
            for (int index = 0; index < CONTROL_COUNT; index++)
            {
                PictureBox pbImage = this.FindPictureBox(string.Format("pbImage{0}", index + 1));
                if (pbImage != null && pbImage.Image != null)
                {
                    pbImage.Image.Dispose();
                    pbImage.Image = null;
                }

                Panel pnlBackImage = this.FindPanel(string.Format("pnlBackImage{0}", index + 1));
                Label lblText = this.FindLabel(pnlBackImage, string.Format("lblText{0}", index + 1));
                if (lblText != null)
                {
                    lblText.Text = "";
                }
            }
        }

        /// <summary>
        /// Searches the panel and all its children by Name and gives null when there is no match or
        /// the match is not a Label; pnl itself must be non-null.
        /// </summary>
        private Label FindLabel(Panel pnl, string name)
        {
            Control[] ctl = pnl.Controls.Find(name, true);
            if (ctl.Length > 0)
            {
                return ctl[0] as Label;
            }

            return null;
        }

        /// <summary>
        /// Searches the whole slot area, so it finds the picture boxes nested inside the
        /// pnlBackImageN panels.
        /// </summary>
        private PictureBox FindPictureBox(string name)
        {
            Control[] ctl = this.pnlBackgroundImage.Controls.Find(name, true);
            if (ctl.Length > 0)
            {
                return ctl[0] as PictureBox;
            }

            return null;
        }

        private Panel FindPanel(string name)
        {
            Control[] ctl = this.pnlBackgroundImage.Controls.Find(name, true);
            if (ctl.Length > 0)
            {
                return ctl[0] as Panel;
            }

            return null;
        }

        /// <summary>
        /// Frames incoming bytes: the prefix byte empties the port's buffer, the suffix byte
        /// decodes the buffered bytes with the port's encoding and handles them as a scan, and
        /// every other byte is appended. For prefix, 'A', 'B', suffix, the scan is "AB". The buffer
        /// is not emptied at the suffix, so the next frame's prefix is what starts it over.
        /// </summary>
        public void OnReceivedSerial(ReceivedSerialEventArgs e)
        {
            for (int i = 0; i < e.Count; i++)
            {
                if (e.Buffer[i] == Config.Singleton.SerialPort.PackPrefix)
                {
                    e.SerialPort.ClearBuffer();
                }
                else if (e.Buffer[i] == Config.Singleton.SerialPort.PackSuffix)
                {
                    string buf = e.SerialPort.SerialPort.Encoding.GetString(e.SerialPort.Buffer, 0, e.SerialPort.BufferOffset);

                    ReceiveScan(buf, e.SerialPort.Port);
                }
                else
                {
                    e.SerialPort.AddBuffer(e.Buffer[i]);
                }
            }
        }

        private void ApplyConfig()
        {
            // A Windows Forms timer rejects an interval of 0, so 1000 ms is used instead.
            timer.Interval = Config.Singleton.Interval == 0 ? 1000 : Config.Singleton.Interval;
            // The part of MonitorID before the first '.' is the screen index, so "2.x" puts the
            // form at the top-left of the working area of Screen.AllScreens[2]; a non-number or an
            // index out of range throws.
            this.Location = Screen.AllScreens[int.Parse(Config.Singleton.MonitorID.Split('.')[0])].WorkingArea.Location;
            Meltatra.SerialPortManager.SerialManager.Open(Config.Singleton.SerialPort.BaudRate
                , Config.Singleton.SerialPort.ParityBit
                , Config.Singleton.SerialPort.DataBit
                , Config.Singleton.SerialPort.StopBit
                , Config.Singleton.SerialPort.PortName);
            // This form is the listener, so framed bytes from this port come in through
            // OnReceivedSerial.
            Meltatra.SerialPortManager.SerialManager.StartListen(this, true, Config.Singleton.SerialPort.PortName);

            lblTerminalName.Text = Config.Singleton.Terminal.TerminalID;
            ClearControls();
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            // On OK the line name label is set, the config is applied and saved, and the timer is
            // turned on. An exception from ApplyConfig escapes before Save and before the timer
            // starts.
            using (FormSetting frmSetting = new FormSetting())
            {
                if (frmSetting.ShowDialog(this) == DialogResult.OK)
                {
                    lblLineName.Text = Config.Singleton.Line.Name;
                    ApplyConfig();
                    Config.Singleton.Save();
                    timer.Enabled = true;
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }        

        private void pnlImage_SizeChanged(object sender, EventArgs e)
        {
        }

        private void CheckUpgrade()
        {
            // The check runs on its own thread and only when a SQL password is set. It skips the
            // query when SystemCode is empty, and it passes the local ProgramInfo.xml text, or ""
            // when that file is absent, so the server can compare versions.
            if (!string.IsNullOrEmpty(Config.Singleton.SQLServer.Password))
            {
                Thread thread = new Thread(new ThreadStart
                (delegate ()
                {
                    if (!string.IsNullOrEmpty(Config.Singleton.SQLServer.Password))
                    {
                        try
                        {
                            using (SqlConnection conn = new SqlConnection(Config.Singleton.SQLServer.ConnectionString))
                            {
                                conn.Open();

                                if (!string.IsNullOrEmpty(Config.Singleton.SystemCode))
                                {

                                    using (SqlCommand command = new SqlCommand("usp_DoCheckNewVersion", conn))
                                    {
                                        command.CommandType = CommandType.StoredProcedure;
                                        command.Parameters.AddWithValue("@pSystemCode", Config.Singleton.SystemCode);
                                        command.Parameters.AddWithValue("@pPlatform", "Any");
                                        command.Parameters.AddWithValue("@pProgramName", "SmartApp");

                                        string programInfoPath = Path.Combine(Application.StartupPath, "ProgramInfo.xml");
                                        if (File.Exists(programInfoPath))
                                        {

                                            string programInfoXml = File.ReadAllText(programInfoPath);
                                            command.Parameters.AddWithValue("@pFileListXml", programInfoXml);
                                        }
                                        else
                                        {
                                            command.Parameters.AddWithValue("@pFileListXml", "");
                                        }

                                        command.Parameters.AddWithValue("@pTableName", "/ProgramInfo/FileList");
                                        command.Parameters.Add("@pHasNewVersion", SqlDbType.Bit).Direction = ParameterDirection.InputOutput;
                                        command.ExecuteNonQuery();
                                        // The procedure's bit output decides the upgrade; a true
                                        // value runs Upgrade on the UI thread through Invoke,
                                        // which waits until Upgrade returns.
                                        bool hasNewVersion = (bool)command.Parameters["@pHasNewVersion"].Value;

                                        if (hasNewVersion)
                                        {
                                            this.Invoke(new Action(() => { Upgrade(); }));
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString());
                            this.BeginInvoke(new Action(() => { }));
                        }
                    }
                }));
                thread.Start();
            }
        }

        /// <summary>
        /// Asks usp_GetProgramInfo for the program info and file list. If HasNewVersion is set, it
        /// saves them as ProgramInfo.xml, starts the updater and exits. Any failure is shown in an
        /// error box and the app keeps running.
        /// </summary>
        private void Upgrade()
        {
            if (!string.IsNullOrEmpty(Config.Singleton.SQLServer.Password))
            {
                try
                {
                    using (SqlConnection conn = new SqlConnection(Config.Singleton.SQLServer.ConnectionString))
                    {
                        conn.Open();

                        using (SqlCommand command = new SqlCommand("usp_GetProgramInfo", conn))
                        {
                            command.CommandType = CommandType.StoredProcedure;
                            command.Parameters.AddWithValue("@pSystemCode", Config.Singleton.SystemCode);
                            command.Parameters.AddWithValue("@pPlatform", "Any");
                            command.Parameters.AddWithValue("@pProgramName", "SmartApp");

                            string programInfoPath = Path.Combine(Application.StartupPath, "ProgramInfo.xml");
                            string programBakInfoPath = Path.Combine(Application.StartupPath, "ProgramInfo.bak");
                            if (File.Exists(programInfoPath))
                            {

                                string programInfoXml = File.ReadAllText(programInfoPath);
                                command.Parameters.AddWithValue("@pFileListXml", programInfoXml);
                            }
                            else
                            {
                                command.Parameters.AddWithValue("@pFileListXml", "");
                            }

                            using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                            {
                                using (DataSet versionInfo = new DataSet("ProgramInfo"))
                                {
                                    adapter.Fill(versionInfo);

                                    if (versionInfo.Tables.Count > 0 && versionInfo.Tables[0].Rows.Count > 0)
                                    {
                                        DataTable dtProgramInfo = versionInfo.Tables[0];
                                        // Renaming the two result tables gives the written XML the
                                        // ProgramInfo and FileList names; the second table is read
                                        // whenever the first has rows.
                                        dtProgramInfo.TableName = "ProgramInfo";
                                        versionInfo.Tables[1].TableName = "FileList";

                                        if (dtProgramInfo.Rows[0].Field<bool>("HasNewVersion"))
                                        {
                                            if (File.Exists(programInfoPath))
                                            {
                                                // File.Move throws if the target exists, so any old
                                                // backup is deleted before the current
                                                // ProgramInfo.xml is moved to .bak.
                                                if (File.Exists(programBakInfoPath))
                                                {
                                                    File.Delete(programBakInfoPath);
                                                }

                                                File.Move(programInfoPath, programBakInfoPath);
                                            }

                                            // Writing with the schema keeps the column types, so
                                            // the file can be read back as a typed DataSet.
                                            versionInfo.WriteXml(programInfoPath, XmlWriteMode.WriteSchema);

                                            string startPath = Path.Combine(Application.StartupPath, PROGRAMNAME);
                                            string newPath = Path.Combine(Application.StartupPath, string.Format("New.{0}", PROGRAMNAME));
                                            // A pending New.* copy of the updater replaces the
                                            // current updater before it is run, since the running
                                            // app cannot start one that is being replaced.
                                            if (File.Exists(newPath))
                                            {
                                                if (File.Exists(startPath))
                                                {
                                                    File.Delete(startPath);
                                                }
                                                File.Move(newPath, startPath);
                                            }

                                            string executingProgram = Path.GetFileName(Assembly.GetExecutingAssembly().Location);
                                            // The updater gets two quoted arguments: the info file
                                            // name and this executable's file name.
                                            Process.Start(startPath, string.Format("\"{0}\" \"{1}\"", "ProgramInfo.xml", executingProgram));
                                            Application.Exit();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ShowErrorMessage(string.Format("{0}\r\n{1}", ex.Message, ex.StackTrace), "업그레이드 실패!");
                }
            }
        }

        private void btnMinimized_Click(object sender, EventArgs e)
        {
            try
            {
                // The form has no border or control box, so this button is the only way in this
                // file to minimize it.
                this.WindowState = FormWindowState.Minimized;
            }
            catch (Exception ex)
            {
                this.ShowErrorMessage(ex.Message, "btnMinimized_Click");
            }

        }
    }
}
