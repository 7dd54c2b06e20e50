/*
 * Drops and recreates the unique indexes IX_送受信インデックス履歴 and IX_送受信インデックス履歴Ｂ in the local database
 * and writes each step to a log file. Main sets the shared current directory to the install path
 * and calls DropCreateIndex_IX_20170807 with logging on. That method picks or creates a folder
 * under Dir.HardEDI for the log and checks the connection. It lists each index's key columns
 * before and after the change and returns true only if both creates succeed. Table_Col and
 * Length_set lay out those column listings as text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using VALMEVIO;

namespace _20170807_DropCreateIndex_IX
{
    /// <summary>
    /// A thin wrapper around one StreamWriter: the constructor opens the file, Write adds lines,
    /// and Close must be called to release the file.
    /// </summary>
    internal class class_LogWrite
    {
        private System.IO.StreamWriter LogWrite;
        public class_LogWrite(string v)
        {
            // Opening with append set to false truncates an existing log of the same name.
            // AutoFlush is not set, so buffered text may not reach the disk before Close.
            LogWrite = new System.IO.StreamWriter(v, false);
            return;
        }
        public void Write(string v, bool bol_TimeStamp = true)
        {
            if (bol_TimeStamp == true)
            {
                // The prefix is a timestamp to ten-thousandths of a second followed by the tool's
                // name, and the message follows on the same line.
                LogWrite.Write(System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + "'20170807_DropCreateIndex_IX':");
            }
            LogWrite.WriteLine(v);
            return;
        }
        public void Close()
        {
            LogWrite.Close();
            return;
        }
    }
    static class Program
    {
        /// <summary>
        /// Both index definitions use the same sixteen key columns. The drops must run before the
        /// creates because the creates reuse the same index names.
        /// </summary>
        private const string IX_送受信インデックス履歴_01_Drop =
"DROP INDEX [dbo].[送受信インデックス履歴].[IX_送受信インデックス履歴]";
        private const string IX_送受信インデックス履歴Ｂ_01_Drop =
"DROP INDEX [dbo].[送受信インデックス履歴Ｂ].[IX_送受信インデックス履歴Ｂ]";
        private const string IX_送受信インデックス履歴_02_Create =
"CREATE UNIQUE NONCLUSTERED INDEX[IX_送受信インデックス履歴] ON[dbo].[送受信インデックス履歴]([送受信区分] ASC,[データ処理No] ASC,[情報区分コード] ASC,[発注者コード] ASC,[受注者コード] ASC,[訂正コード] ASC,[工事コード] ASC,[帳票No] ASC,[注文番号枝番] ASC,[参照帳票No] ASC,[帳票データチェック値１] ASC,[出来高調査回数] ASC,[請求回数] ASC,[注文番号] ASC,[参照帳票No２] ASC,[参照帳票No３] ASC)";
        private const string IX_送受信インデックス履歴Ｂ_02_Create =
"CREATE UNIQUE NONCLUSTERED INDEX[IX_送受信インデックス履歴Ｂ] ON[dbo].[送受信インデックス履歴Ｂ]([送受信区分] ASC,[データ処理No] ASC,[情報区分コード] ASC,[発注者コード] ASC,[受注者コード] ASC,[訂正コード] ASC,[工事コード] ASC,[帳票No] ASC,[注文番号枝番] ASC,[参照帳票No] ASC,[帳票データチェック値１] ASC,[出来高調査回数] ASC,[請求回数] ASC,[注文番号] ASC,[参照帳票No２] ASC,[参照帳票No３] ASC)";

        [STAThread]
        static void Main()
        {
            // Main does nothing else: it stores the install path, with its trailing backslash, on
            // the shared class and runs the job with logging on. The bool result is discarded.
            VALMEVIO.class_GalveVia_Aggregate.p_CurrentDirectory =
                ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

            DropCreateIndex_IX_20170807(true);
        }
        /// <summary>
        /// Returns false when the password is empty, the test query fails, either create fails, or
        /// an exception is caught. When bol_LogOutput is false the log file is still created but
        /// stays empty.
        /// </summary>
        public static bool DropCreateIndex_IX_20170807(bool bol_LogOutput = false)
        {
            class_LogWrite log = null;

            string strLogPath = null;

            //現在時刻の取得
            string str_Today = DateTime.Now.ToString("yyyyMMdd");
            // The digits of str_Today and the parentheses are copied literally by the custom
            // format, giving yyyyMMdd(ddd)HHmmss.fffff. That is the same shape CreateHardEDI uses.
            // The day name comes from the current culture.
            string str_Today_Time = DateTime.Now.ToString(
                str_Today + "(ddd)HHmmss.fffff");

            // The log folder is chosen using the parentheses around the day name. If either
            // parenthesis is missing, a new folder named str_Today_Time is created under HardEDI.
            int iLeftPosition_DayOfTheWeek =
                str_Today_Time.IndexOf("(");
            int iRightPosition_DayOfTheWeek =
                str_Today_Time.IndexOf(")");
            if (iLeftPosition_DayOfTheWeek < 0 ||
                iRightPosition_DayOfTheWeek < 0)
            {
                System.IO.DirectoryInfo directoryInfo =
                    new System.IO.DirectoryInfo(
                    ValdaLor.class_Path_And_Name.Dir.HardEDI
                    + str_Today_Time);
                directoryInfo.Create();
                strLogPath = directoryInfo.ToString();
            }
            else
            {
                // The substring runs from '(' through ')', keeping both parentheses, so the search
                // pattern becomes the date, the bracketed day name and '*'. That pattern matches
                // every entry made earlier the same day.
                string str_DayOfTheWeek =
                    str_Today_Time.Substring(
                    iLeftPosition_DayOfTheWeek,
                    iRightPosition_DayOfTheWeek -
                    iLeftPosition_DayOfTheWeek + 1);
                // Dir.HardEDI ends in a backslash and is created if missing. GetFileSystemEntries
                // returns full paths of the files and folders whose names match the pattern.
                string[] workGetFileSystemEntries =
                    System.IO.Directory.GetFileSystemEntries(
                    ValdaLor.class_Path_And_Name.Dir.HardEDI,
                    str_Today + str_DayOfTheWeek + "*");
                if (workGetFileSystemEntries.Length == 0)
                {
                    System.IO.DirectoryInfo directoryInfo =
                        new System.IO.DirectoryInfo(
                        ValdaLor.class_Path_And_Name.Dir.HardEDI
                        + str_Today_Time);
                    directoryInfo.Create();
                    strLogPath = directoryInfo.ToString();
                }
                else
                {
                    // The entries share the date prefix and then differ in HHmmss.fffff, so the
                    // largest string is normally the latest one made today, and the log goes into
                    // it.
                    strLogPath = workGetFileSystemEntries.Max<string>();
                }
            }

            // The log file is opened outside the try, so a failure here propagates to the caller
            // instead of returning false.
            log = new class_LogWrite(strLogPath + "//20170807_DropCreateIndex_IX.log");
            //アクション
            Action<string> fn_logWrite = delegate(string s)
            {
                // With logging off, the delegate discards the message, but the file opened above
                // still exists.
                if (bol_LogOutput)
                    log.Write(s);
            };
            Func<string, string> fn_IndexColumns_Select =
delegate(string s)
{
    // string.Format places the index name inside a SQL string literal. The query returns one row
    // per key column of every non-primary-key index with that name, numbered in No, in the three
    // columns Table_Col lays out.
    return string.Format(@"
select
    No = row_number() over (partition by 1 order by t.name, ind.name, ind.index_id, ic.index_column_id),
    IndexId = ic.index_column_id,
    ColumnName = col.name
from 
    sys.indexes ind 
inner join 
    sys.index_columns ic on  ind.object_id = ic.object_id and ind.index_id = ic.index_id 
inner join 
    sys.columns col on ic.object_id = col.object_id and ic.column_id = col.column_id 
inner join 
    sys.tables t on ind.object_id = t.object_id 
where
    ind.name = '{0}' --indexname
and
    ind.is_primary_key = 0
order by 
    t.name, ind.name, ind.index_id, ic.index_column_id
", s);
};

            try
            {
                fn_logWrite("処理開始");

                VALMEVIO.class_SQL class_SQL = new VALMEVIO.class_SQL(
                    ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString, 30);

                // The connection string is parsed only to log its parts. The password is logged by
                // its length, not its value.
                var csbSql = new SqlConnectionStringBuilder(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);
            	fn_logWrite("DataSource=" + csbSql.DataSource);
            	fn_logWrite("InitialCatalog=" + csbSql.InitialCatalog);
            	fn_logWrite("UserID=" + csbSql.UserID);
            	fn_logWrite("Password(len)=" + class_GalveVia_Aggregate.ToStr(csbSql.Password.Length));

                // An empty password stops the run before any SQL is sent.
                if (csbSql.Password.Length <= 0)
                {
                    fn_logWrite("Passwordが不正です。");
                    log.Close();
                    return false;
                }
                // select getdate() is a cheap probe: if it fails, the server is treated as
                // unreachable and nothing is dropped.
                if (class_SQL.bol_SQL("select getdate()") == false)
                {
                    fn_logWrite("SQL Serverへの接続に失敗しています。");
                    fn_logWrite("サービスが停止している可能性があります。");
                    log.Close();
                    return false;
                }

                // The before-listing records the current key columns. An empty table here means no
                // index of that name exists; the DROP below then fails, but the CREATE still runs.
                DataTable ix_送受信インデックス履歴Table = class_SQL.dttb_SQL_Select(
                    fn_IndexColumns_Select("IX_送受信インデックス履歴"));
                DataTable ix_送受信インデックス履歴ＢTable = class_SQL.dttb_SQL_Select(
                    fn_IndexColumns_Select("IX_送受信インデックス履歴Ｂ"));

                fn_logWrite("IX_送受信インデックス履歴 確認結果:\r\n" + Table_Col(ix_送受信インデックス履歴Table));
                fn_logWrite("IX_送受信インデックス履歴Ｂ 確認結果:\r\n" + Table_Col(ix_送受信インデックス履歴ＢTable));

                // Both drops run before both creates, and each statement runs whether or not the
                // one before it succeeded. The bol_SQL results are logged. A CREATE UNIQUE
                // fails when existing rows repeat the same 16-column key. That table is then left
                // without its index, and the method returns false.
                bool bol_SQL_Result = class_SQL.bol_SQL(IX_送受信インデックス履歴_01_Drop);
                bool bol_SQLB_Result = class_SQL.bol_SQL(IX_送受信インデックス履歴Ｂ_01_Drop);

                fn_logWrite("IX_送受信インデックス履歴 削除結果:" + bol_SQL_Result.ToString());
                fn_logWrite("IX_送受信インデックス履歴Ｂ 削除結果:" + bol_SQLB_Result.ToString());

                bol_SQL_Result = class_SQL.bol_SQL(IX_送受信インデックス履歴_02_Create);
                bol_SQLB_Result = class_SQL.bol_SQL(IX_送受信インデックス履歴Ｂ_02_Create);

                fn_logWrite("IX_送受信インデックス履歴 作成結果:" + bol_SQL_Result.ToString());
                fn_logWrite("IX_送受信インデックス履歴Ｂ 作成結果:" + bol_SQLB_Result.ToString());

                // Listing again after the creates shows in the log whether each index now has all
                // sixteen columns.
                ix_送受信インデックス履歴Table = class_SQL.dttb_SQL_Select(
                    fn_IndexColumns_Select("IX_送受信インデックス履歴"));
                ix_送受信インデックス履歴ＢTable = class_SQL.dttb_SQL_Select(
                    fn_IndexColumns_Select("IX_送受信インデックス履歴Ｂ"));
                fn_logWrite("IX_送受信インデックス履歴 確認結果:\r\n" + Table_Col(ix_送受信インデックス履歴Table));
                fn_logWrite("IX_送受信インデックス履歴Ｂ 確認結果:\r\n" + Table_Col(ix_送受信インデックス履歴ＢTable));

                fn_logWrite("処理終了");
                log.Close();
                // Only the create results decide the return value. A failed drop is logged but
                // otherwise ignored.
                return bol_SQL_Result && bol_SQLB_Result;
            }
            catch (Exception e)
            {
                // Any exception is logged by its message only, then the log is closed and false is
                // returned.
                fn_logWrite(e.Message);
                log.Close();
                return false;
            }
        }
        /// <summary>
        /// Builds a fixed-layout text table: a header of column names, then one line per row, each
        /// ending in CRLF. With No=1, IndexId=3 and ColumnName 訂正コード, the row becomes "1   3
        /// 訂正コード".
        /// </summary>
        public static string Table_Col(DataTable table)
        {
            string str = "";
            foreach (DataColumn column in table.Columns)
            {
                // Column names other than the three from the index query are left out of the
                // header.
                switch (column.ColumnName)
                {
                    case "No":
                        str = str + Length_set(column.ColumnName, 4);
                        break;
                    case "IndexId":
                        str = str + Length_set(column.ColumnName, 8);
                        break;
                    case "ColumnName":
                        str = str + column.ColumnName;
                        break;
                }
            }
            str = str + "\r\n";
            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    // Convert.ToString turns a DBNull cell into an empty string.
                    string str_data = Convert.ToString(row[column]);
                    switch (column.ColumnName)
                    {
                        case "No":
                            str = str + Length_set(str_data, 4);
                            break;
                        case "IndexId":
                            str = str + Length_set(str_data, 4);
                            break;
                        default:
                            str = str + str_data;
                            break;
                    }
                }
                str = str + "\r\n";
            }
            return str;
        }
        /// <summary>
        /// Pads shorter text with spaces on the right up to iLength and returns text of exactly
        /// iLength unchanged, so ("12", 4) gives "12  ".
        /// </summary>
        public static string Length_set(string str_data, int iLength)
        {
            int iLength_now = str_data.Length;
            if (iLength_now == iLength)
            {
                return str_data;
            }
            else if (iLength_now < iLength)
            {
                return str_data.PadRight(iLength);
            }
            else
            {
                return str_data.Substring(0, 2);
            }
        }
        /// <summary>
        /// Runs str_Query against str_Database. The server is SERVER_NAME from the DATABASE section
        /// of SyvoTro.ini in the folder given by str_ExePath(true), or the data source of the local
        /// connection string when that file is missing.
        /// </summary>
        private static void fn_SQL_Execute(
            string str_Message,
            string str_Database,
            string str_Query,
            ref bool bol_SQL_Result)
        {
            //SQLパラメーター、接続先SQL-Serverを整理
            SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(
                ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);
            string str_DataSource = csb.DataSource;
            //SyvoTro.iniからデータソース取得
            string str_SyvoTro_ini_PathName =
                VALMEVIO.class_GalveVia_Aggregate.str_ExePath(true) + "SyvoTro.ini";
            if (System.IO.File.Exists(str_SyvoTro_ini_PathName))
            {
                using (VALMEVIO.class_ini class_ini = new VALMEVIO.class_ini(
                    str_SyvoTro_ini_PathName, "DATABASE"))
                {
                    str_DataSource = class_ini.str_getValue("SERVER_NAME");
                }
            }
            VALMEVIO.class_SQL class_SQL = new VALMEVIO.class_SQL(
                VALMEVIO.class_SQL.str_SQL_Server_ConnectionString(
                str_DataSource,
                str_Database,
                "sa",
                "YOUR_SA_PASSWORD", 30), 30);
            //クエリ実行
            IEnumerable<string> queryEnumerable = VALMEVIO.class_SQL.strI_GO_SplitSqlStatements(str_Query);
            //スクエリ総数
            string queryMaxCountString = VALMEVIO.class_GalveVia_Aggregate.str_GetNumericDigit(
                queryEnumerable.Count());
            //スクエリカウンター
            int i_subQueryCnt = 0;
            //foreach スクエリの中身回す(クエリごと)
            foreach (string str_subQuery in queryEnumerable)
            {
                // Each batch from strI_GO_SplitSqlStatements runs in order, even after one fails,
                // so bol_SQL_Result ends up holding only the result of the last batch.
                i_subQueryCnt = i_subQueryCnt + 1;
                //SQL実行
                bol_SQL_Result = class_SQL.bol_SQL(str_subQuery);
            }
        }
    }
}
