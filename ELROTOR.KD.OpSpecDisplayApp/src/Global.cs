using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Meltatra.Windows.Controls;

namespace ELROTOR.KD.OpSpecDisplayApp
{
    /// <summary>
    /// 설명 : Global 정적 클래스, 전역적으로 사용하는 Helper 함수을 정의함 (Extention 함수 정의 시에는 클래스 명을 ~Ex로 하여 사용)
    /// </summary>
    public static class Global
    {
        #region Extention //

        /// <summary>
        /// PagingGrid DataSource 에 새로운 DataTable을 할당하기전 이전에 사용하거나 할당되어 있던
        /// DataTable의 자원을 전부 Free 시키고 할당한다. (설정, 설정 해제시 모두 사용 가능)
        /// </summary>
        public static void SetPagingGrid(this PagingGrid pg, DataTable dt)
        {
            // Any DataTable already bound is detached and disposed before the new one is bound, so
            // passing null only unbinds the grid. If the old source is not a DataTable, odt is
            // null.
            if (pg.DataSource != null)
            {
                var odt = pg.DataSource as DataTable;
                pg.DataSource = null;
                odt.Dispose();
            }
            pg.DataSource = dt;
        }
        #endregion

        #region Helper Method //

        /// <summary>
        /// Log 기록
        /// </summary>
        /// <param name="folder">Log 폴더명(Root폴더)</param>
        /// <param name="data">기록할 Log 내용</param>
        public static void WriteLogFile(string folder, string data)
        {
            // The timestamp string is sliced by position: characters 0-3 give the year, 5-6 the
            // month and 0-9 the date, e.g. "2024-03-15 08:30:00" gives
            // Logs\folder\2024\03\2024-03-15.txt (with the platform's separator).
            string log = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string filePath = Path.Combine(Application.StartupPath, "Logs", folder, log.Substring(0, 4), log.Substring(5, 2));

            string fullPath = Path.Combine(filePath, string.Format("{0}.txt", log.Substring(0, 10)));

            // CreateDirectory also creates any missing parent folders, so the year and month
            // folders appear on the first write of each month.
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }

            // 경로 지정해 주고 true 붙이면 이어 씁니다.
            using (StreamWriter outputFile = new StreamWriter(fullPath, true))
            {
                // Each line is the data followed by a comma and the timestamp. A comma inside data
                // is not escaped.
                outputFile.WriteLine(string.Format("{0},{1}", data, log));
                outputFile.Close();
            }
        }

        #endregion

        #region GLOBAL MEMBER

        public static List<ViewInfo> ViewList = new List<ViewInfo>();

        #endregion
    }
}
