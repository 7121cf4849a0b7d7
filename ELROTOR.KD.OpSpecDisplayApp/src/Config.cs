/*
 * Keeps the program's settings in one shared instance that is loaded lazily and stored with
 * XmlSerializer in Config.xml beside the executable. The first read of Singleton loads the file,
 * or builds the defaults when the file is absent. Reload swaps in a freshly read instance, and
 * Save writes the current instance back. The Category, Description and Browsable attributes shape
 * how a PropertyGrid shows the settings, and nested objects such as SQLServerInfo expand there
 * through PublicTypeConverter.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    /// <summary>
    /// The program's settings, kept in Config.xml beside the program. Without the file the
    /// defaults apply; Save writes the file.
    /// </summary>
    public class Config
    {
        /// <summary>
        /// Null until Singleton is first read, then replaced by Reload; a reference taken before
        /// Reload keeps the old values.
        /// </summary>
        private static Config _Singleton;

        public static Config Singleton
        {
            // Loads only once, so every later read returns the same object, and edits made through
            // it (for example from a PropertyGrid) are seen everywhere until Reload.
            get { return _Singleton ?? (_Singleton = Load()); }
        }

        public static string FilePath
        {
            // StartupPath is the executable's folder, so the file follows the program rather than
            // the current working directory.
            get { return Path.Combine(Application.StartupPath, "Config.xml"); }
        }

        [Category("Database")]
        public SQLServerInfo SQLServer { get; set; } = new SQLServerInfo();

        [Category("Database")]
        [Description("Framework version of the database: 1.3 or 2.0")]
        public string FrameworkVersion { get; set; } = "2.0";

        [Category("Database")]
        public string SystemCode { get; set; } = "";

        [Category("Database")]
        public string CompanyCode { get; set; } = "";

        [Category("Database")]
        public string WorkCenterCode { get; set; } = "";

        [Category("Database")]
        [Description("Blob storage connection string; empty reads images from the database")]
        public string AzureConnectionString { get; set; } = "";

        /// <summary>
        /// Hidden from the PropertyGrid because FormSetting fills Line and Terminal by picking from
        /// database lists.
        /// </summary>
        [Category("Terminal")]
        [Browsable(false)]
        public LineInfo Line { get; set; } = new LineInfo();

        [Category("Terminal")]
        [Browsable(false)]
        public TerminalInfo Terminal { get; set; } = new TerminalInfo();

        [Category("Terminal")]
        public SerialPortInfo SerialPort { get; set; } = new SerialPortInfo();

        [Category("Display")]
        [Description("Polling interval (ms)")]
        public int Interval { get; set; } = 5000;

        [Category("Display")]
        [Description("Index of the monitor to show the window on")]
        public string MonitorID { get; set; } = "0";

        public void Save()
        {
            using (StreamWriter writer = new StreamWriter(FilePath))
            {
                // Writes the public read/write properties; ConnectionString is skipped because it
                // has XmlIgnore and no setter.
                new XmlSerializer(typeof(Config)).Serialize(writer, this);
            }
        }

        /// <summary>
        /// Reads the settings file again, dropping changes that were not saved.
        /// </summary>
        public static void Reload()
        {
            _Singleton = Load();
        }

        private static Config Load()
        {
            // With no file, the initializer defaults are returned, and nothing is written until
            // Save.
            if (!File.Exists(FilePath))
            {
                return new Config();
            }

            using (StreamReader reader = new StreamReader(FilePath))
            {
                // XmlSerializer sets only the elements it finds, so a setting missing from an
                // older file keeps its initializer default.
                return (Config)new XmlSerializer(typeof(Config)).Deserialize(reader);
            }
        }
    }

    [TypeConverter(typeof(PublicTypeConverter))]
    public class SQLServerInfo
    {
        [Description("Server address, with the port after a comma")]
        public string IPAddress { get; set; } = "";
        public string Database { get; set; } = "SmartFramework";
        public string UserID { get; set; } = "";
        [PasswordPropertyText(true)]
        public string Password { get; set; } = "";

        [XmlIgnore]
        [Browsable(false)]
        public string ConnectionString
        {
            // Built from the parts on each read; for example, IPAddress "host,1433" and Database
            // "SmartFramework" give "Data Source=host,1433;Initial Catalog=SmartFramework;User
            // ID=...".
            get { return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3}", IPAddress, Database, UserID, Password); }
        }

        public override string ToString()
        {
            // This is the text a PropertyGrid shows on the collapsed SQLServer row.
            return IPAddress;
        }
    }

    public class LineInfo
    {
        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
    }

    public class TerminalInfo
    {
        public string TerminalID { get; set; } = "";
    }
}
