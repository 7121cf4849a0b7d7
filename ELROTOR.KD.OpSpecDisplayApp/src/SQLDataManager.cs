/*
 * Keeps one shared SQL Server connection that is opened asynchronously and rebuilt whenever it
 * closes, and runs the stored procedures that read model operation specs, company, work-center,
 * line and terminal data. Open calls Connect, which creates the connection once, hooks its state
 * changes and starts opening it; any failure goes through ReConnect, which drops the connection
 * and calls Open again. GetModelOpSpecInfo opens its own connection per call, while the other
 * queries run on the shared one. Every query reads its procedure name prefix and parameters from
 * Config.Singleton, so the configuration must be loaded before any call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Threading.Tasks;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    public static class SQLDataManager
    {
        #region MEMBER

        /// <summary>
        /// Null before the first Open and after each Close; Connect sets it again with a fresh
        /// object.
        /// </summary>
        private static SqlConnection _Connection;

        #endregion

        #region SQL DB CONNECTION METHOD //

        static SQLDataManager()
        {
            
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it or see its exceptions. A failure
        /// is logged and then leads to ReConnect after a wait that does not hold the calling thread,
        /// so a login that fails at once does not loop on the UI thread.
        /// </summary>
        public async static void Open()
        {
            try
            {
                // Both a synchronous throw from Connect, such as a malformed connection string
                // being rejected when it is assigned, and a faulted open task end up in this
                // catch.
                await Connect();
            }
            catch (Exception ex)
            {
                Global.WriteLogFile("Error", ex.Message);

                // 접속 실패시 재접속 일정 간격으로 시도
                await Task.Delay(1);
                // ReConnect closes the current connection and calls Open again, so each failed
                // attempt starts another attempt.
                ReConnect();
            }
        }

        /// <summary>
        /// DB 서버가 접속 되어 있는지 여부
        /// </summary>
        public static bool IsOpened
        {
            // Connecting, Broken and Closed states all read as false, as does having no connection
            // object.
            get { return (_Connection != null && _Connection.State == ConnectionState.Open); }
        }

        private static Task Connect()
        {
            // A new object is built only when the field is null, so each connection object gets
            // the StateChange handler exactly once.
            if (_Connection == null)
            {
                _Connection = new SqlConnection();
                // The connection string is read at creation time, so a changed configuration takes
                // effect only after Close or ReConnect.
                _Connection.ConnectionString = Config.Singleton.SQLServer.ConnectionString;
                _Connection.StateChange += (s, e) => 
                {
                    /// 연결 상태 체크
                    /// 연결 실패시 Reconnect 해준다.
                    // A connection that Close has let go of is no longer _Connection, so its
                    // closing does not reconnect.
                    if (s == _Connection && _Connection.State == ConnectionState.Closed)
                    {
                        ReConnect();
                    }
                };
            }

            // The task is returned without being awaited here; Open awaits it, so an open failure
            // reaches Open's catch.
            return _Connection.OpenAsync();
        }

        /// <summary>
        /// DB 서버 연결 종료
        /// </summary>
        public static void Close()
        {
            if (_Connection != null)
            {
                // The field is cleared before Close so that the StateChange event raised by this
                // Close sees a sender other than _Connection and does not start ReConnect.
                SqlConnection connection = _Connection;
                _Connection = null;
                connection.Close();
                connection.Dispose();
            }
        }

        /// <summary>
        /// DB 서버 재연결 시도
        /// </summary>
        public static void ReConnect()
        {
            // 커넥션 자원 반환
            Close();
            /// 간섭을 피하기 위하여 일정시간 Sleep Time 를 준다.
            Thread.Sleep(1);
            /// 다시 Connection 시도
            Open();
        }

        #endregion

        #region 프로시져 실행 //

        /// <summary>
        /// Model Work Operation Element 정보 
        /// </summary>
        public static DataSet GetModelOpSpecInfo(string barcode)
        {
            // The schema is added only for FrameworkVersion "2.0": the name then becomes
            // "MES.usp_SmartApp_GetModelWorkOpElement", and for any other version the bare name is
            // used.
            string schema = "MES";
            string sprocName = "usp_SmartApp_GetModelWorkOpElement";

            if (Config.Singleton.FrameworkVersion == "2.0")
            {
                sprocName = string.Format("{0}.{1}", schema, sprocName);
            }

            // This query uses its own connection built from the same connection string, so it does
            // not depend on the state of the shared connection. Fill opens the connection and
            // closes it again.
            using (SqlConnection connection = new SqlConnection(Config.Singleton.SQLServer.ConnectionString))
            {
                using (SqlCommand command = new SqlCommand(sprocName, connection))
                {
                    using(SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        using (DataSet dataSet = new DataSet())
                        {
                            command.CommandType = CommandType.StoredProcedure;

                            // @pSystemCode is sent only under "2.0", the same condition that adds
                            // the schema prefix.
                            if (Config.Singleton.FrameworkVersion == "2.0")
                            {
                                command.Parameters.AddWithValue("@pSystemCode", Config.Singleton.SystemCode);
                            }

                            // The terminal comes from configuration, unlike GetTerminalInfo, which
                            // takes the ID as an argument.
                            command.Parameters.AddWithValue("@pTerminalID", Config.Singleton.Terminal.TerminalID);
                            command.Parameters.AddWithValue("@pBarcode", barcode);
                            // Fill adds one table for each result set the procedure returns, which
                            // is why a DataSet is filled here rather than a single DataTable.
                            adapter.Fill(dataSet);

                            return dataSet;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the company data; the only parameter is the system code, and it is sent only under
        /// "2.0".
        /// </summary>
        public static DataTable GetCompanyInfo()
        {
            string schema = "MES";
            string sprocName = "usp_SmartApp_GetCompanyInfo";

            if (Config.Singleton.FrameworkVersion == "2.0")
            {
                sprocName = string.Format("{0}.{1}", schema, sprocName);
            }

            // These queries use the shared _Connection, which is null when the link is down, so
            // they depend on IsOpened being true. If the connection is closed, Fill opens it and
            // then closes it again.
            using (SqlCommand command = new SqlCommand(sprocName, _Connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    using (DataTable dataTable = new DataTable())
                    {
                        command.CommandType = CommandType.StoredProcedure;

                        if (Config.Singleton.FrameworkVersion == "2.0")
                        {
                            command.Parameters.AddWithValue("@pSystemCode", Config.Singleton.SystemCode);
                        }

                        adapter.Fill(dataTable);

                        return dataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the work center that matches the configured company and work center codes; these
        /// parameters are sent for every FrameworkVersion.
        /// </summary>
        public static DataTable GetWorkCenterInfo()
        {
            string schema = "MES";
            string sprocName = "usp_SmartApp_GetWorkCenterInfo";

            if (Config.Singleton.FrameworkVersion == "2.0")
            {
                sprocName = string.Format("{0}.{1}", schema, sprocName);
            }

            using (SqlCommand command = new SqlCommand(sprocName, _Connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    using (DataTable dataTable = new DataTable())
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@pCompanyCode", Config.Singleton.CompanyCode);
                        command.Parameters.AddWithValue("@pWorkCenterCode", Config.Singleton.WorkCenterCode);

                        adapter.Fill(dataTable);

                        return dataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the lines of the configured work center.
        /// </summary>
        public static DataTable GetLineInfo()
        {
            string schema = "MES";
            string sprocName = "usp_SmartApp_GetLineInfo";

            if (Config.Singleton.FrameworkVersion == "2.0")
            {
                sprocName = string.Format("{0}.{1}", schema, sprocName);
            }

            using (SqlCommand command = new SqlCommand(sprocName, _Connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    using (DataTable dataTable = new DataTable())
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@pWorkCenterCode", Config.Singleton.WorkCenterCode);

                        adapter.Fill(dataTable);

                        return dataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the terminals of the configured work center and line.
        /// </summary>
        public static DataTable GetTerminalList()
        {
            string schema = "MES";
            string sprocName = "usp_SmartApp_GetTerminalList";

            if (Config.Singleton.FrameworkVersion == "2.0")
            {
                sprocName = string.Format("{0}.{1}", schema, sprocName);
            }

            using (SqlCommand command = new SqlCommand(sprocName, _Connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    using (DataTable dataTable = new DataTable())
                    {
                        command.CommandType = CommandType.StoredProcedure;
                        command.Parameters.AddWithValue("@pWorkCenterCode", Config.Singleton.WorkCenterCode);
                        // The terminal list is filtered by the currently configured line, so
                        // Config.Singleton.Line must already be set.
                        command.Parameters.AddWithValue("@pLineCode", Config.Singleton.Line.Code);

                        adapter.Fill(dataTable);

                        return dataTable;
                    }
                }
            }
        }

        /// <summary>
        /// Reads a single terminal chosen by the caller's ID; under "2.0" the system code is sent
        /// as well.
        /// </summary>
        public static DataTable GetTerminalInfo(string terminalID)
        {
            string schema = "MES";
            string sprocName = "usp_SmartApp_GetTerminalInfo";

            if (Config.Singleton.FrameworkVersion == "2.0")
            {
                sprocName = string.Format("{0}.{1}", schema, sprocName);
            }

            using (SqlCommand command = new SqlCommand(sprocName, _Connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    using (DataTable dataTable = new DataTable())
                    {
                        command.CommandType = CommandType.StoredProcedure;

                        if (Config.Singleton.FrameworkVersion == "2.0")
                        {
                            command.Parameters.AddWithValue("@pSystemCode", Config.Singleton.SystemCode);
                        }

                        command.Parameters.AddWithValue("@pTerminalID", terminalID);
                        adapter.Fill(dataTable);

                        return dataTable;
                    }
                }
            }
        }

        #endregion
    }
}
