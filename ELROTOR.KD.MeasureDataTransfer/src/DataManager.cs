/*
 * Keeps one SQL Server connection open in the background and uses it to send measurement lines to
 * a stored procedure. Start disposes any old connection and builds a new one. The new connection's
 * StateChange handler reopens it five seconds after each close unless Stop was called. Start hands
 * the first Open to a BackgroundWorker, so it returns before the link is up. On every open the
 * handler asks the server for its time and sets the Windows clock from it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using log4net;
using System.Runtime.InteropServices;
using System.Threading;

namespace ELROTOR.KD.MeasureDataTransfer
{
    public class DataManager
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetLocalTime(ref SYSTEMTIME systemtime);

        /// <summary>
        /// Shared by Open and DoProcessTerminalData. A .NET lock is reentrant, so the StateChange
        /// handler that Open raises on the same thread also runs under it.
        /// </summary>
        object _SyncObject = new object();

        private SqlConnection _Connection;
        private bool _IsStop;

        public string ConnectionString { get; set; }
        public ILog Logger { get; set; }
        public bool IsConnected { get { return this._Connection != null && this._Connection.State == ConnectionState.Open; } }

        private int _UtcOffset;

        /// <summary>
        /// The old connection must be closed and disposed before Initialize replaces the field.
        /// ReConnect comes last because it opens the new field on another thread.
        /// </summary>
        public void Start(string connectionString, int utcOffset)
        {
            _UtcOffset = utcOffset;
            Logger = LogManager.GetLogger("DataManager");
            ConnectionString = connectionString;

            _IsStop = false;

            Close();
            Initialize();
            ReConnect();
        }

        public void Stop()
        {
            _IsStop = true;
            Close();
        }

        private void Initialize()
        {
            _Connection = new SqlConnection(ConnectionString);
            _Connection.StateChange += new StateChangeEventHandler(
                (s, e) =>
                {
                    if (e.CurrentState == ConnectionState.Closed)
                    {
                        Logger.Debug("Database Closed");

                        if (!_IsStop)
                        {
                            Thread.Sleep(5000);
                            ReConnect();
                        }
                    }

                    if (e.CurrentState == ConnectionState.Open)
                    {
                        Logger.Debug("Database Opened");

                        // Runs inside the StateChange handler on every open, under Open's lock,
                        // so each reconnect resyncs the local clock from the server before
                        // DoProcessTerminalData, which waits on that lock, sends a line.
                        using (SqlCommand cmd = new SqlCommand("MES.usp_SmartApp_GetDateTime", _Connection))
                        using (SqlDataAdapter adapter = new SqlDataAdapter(cmd))
                        {
                            DataTable dtResult = new DataTable();

                            cmd.CommandType = CommandType.StoredProcedure;
                            cmd.Parameters.AddWithValue("@pUtcOffset", _UtcOffset);

                            // Fill sits outside the try, so only a parse error or a refused
                            // SetLocalTime is logged here; a failing query leaves the handler with
                            // its exception.
                            adapter.Fill(dtResult);

                            try
                            {
                                // Parses the "Now" column of the first row as returned by the
                                // procedure; an empty result or unparsable text lands in the catch
                                // and the clock stays unchanged, as does a refused SetLocalTime.
                                if (!SetLocalTime(DateTime.Parse(dtResult.Rows[0]["Now"].ToString())))
                                {
                                    throw new Win32Exception(Marshal.GetLastWin32Error());
                                }

                                Logger.Debug("Set DateTime");
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex.Message);
                            }
                        }
                    }
                }
                );
        }

        private void Open()
        {
            lock (_SyncObject)
            {
                // Only a Closed connection is opened, so a reconnect queued after another one
                // already succeeded finds it Open and does nothing.
                if (_Connection.State == ConnectionState.Closed)
                {
                    Logger.Debug("Database Open Start");

                    try
                    {
                        _Connection.Open();
                    }
                    catch (Exception ex)
                    {
                        // A failed open is logged, waits five seconds and queues another attempt,
                        // so retries repeat about every five seconds until the server answers. The
                        // new worker waits on the lock until this call releases it.
                        Logger.Debug(string.Format("Database Exception : {0}", ex.ToString()));

                        Thread.Sleep(5000);
                        ReConnect();
                    }
                }
            }
        }

        /// <summary>
        /// Sequential layout keeps the eight 16-bit fields in declaration order, the order the
        /// Win32 SYSTEMTIME read by SetLocalTime expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SYSTEMTIME
        {
            public short year;
            public short month;
            public short dayOfWeek;
            public short day;
            public short hour;
            public short minute;
            public short second;
            public short milliseconds;
        }

        /// <summary>
        /// Copies each DateTime part into the struct, e.g. 14:05:30.250 becomes hour 14, minute 5,
        /// second 30, milliseconds 250; dayOfWeek stays zero. Returns the Win32 result, which is
        /// false when the clock was not set.
        /// </summary>
        public static bool SetLocalTime(DateTime dateTime)
        {
            SYSTEMTIME st = new SYSTEMTIME();
            st.year = (short)dateTime.Year;
            st.month = (short)dateTime.Month;
            st.day = (short)dateTime.Day;
            st.hour = (short)dateTime.Hour;
            st.minute = (short)dateTime.Minute;
            st.second = (short)dateTime.Second;
            st.milliseconds = (short)dateTime.Millisecond;

            return SetLocalTime(ref st); 
        } 

        /// <summary>
        /// Closing an open connection raises StateChange, so a caller that wants no reconnect must
        /// set _IsStop first, as Stop does. Afterwards the field is null and IsConnected stays
        /// false until Initialize runs.
        /// </summary>
        private void Close()
        {
            if (_Connection != null)
            {
                if (_Connection.State == ConnectionState.Open)
                {
                    _Connection.Close();
                }

                _Connection.Dispose();
                _Connection = null;
            }
        }

        private void ReConnect()
        {
            Logger.Debug("Reconnect");
            
            BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += new DoWorkEventHandler(
                (s, e) =>
                    {
                        this.Open();
                    }
                );

            worker.RunWorkerAsync();
        }
        
        /// <summary>
        /// Sends one line in its own transaction on the shared connection. BeginTransaction is
        /// outside the try, so a closed connection throws straight to the caller with nothing to
        /// roll back.
        /// </summary>
        public void DoProcessTerminalData(string systemCode, string terminalID, string data, string fileName, DateTime now)
        {
            lock (_SyncObject)
            using (SqlCommand cmd = new SqlCommand("MES.usp_SmartApp_DoMakeMeasureData", _Connection))
            using (SqlTransaction tran = _Connection.BeginTransaction())
            {
                cmd.Transaction = tran;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@pSystemCode", systemCode);
                cmd.Parameters.AddWithValue("@pTerminalID", terminalID);
                cmd.Parameters.AddWithValue("@pFileName", fileName);
                cmd.Parameters.AddWithValue("@pUtcOffset", _UtcOffset);
                cmd.Parameters.AddWithValue("@pData", data);
                cmd.Parameters.AddWithValue("@pProcessDateTime", now);

                try
                {
                    cmd.ExecuteNonQuery();
                    tran.Commit();
                }
                catch (Exception ex1)
                {
                    try
                    {
                        tran.Rollback();
                    }
                    catch
                    {
                    }

                    throw ex1;
                }
            }
        }
    }
}
