/*
 * Drops and recreates two indexes in the local SQL Server database, logging each index's column
 * list before and after. Main sets the shared current directory from the registry install path,
 * then runs the index routine with logging turned on. The routine first checks that the connection
 * string has a password and that a trivial query succeeds. It then reads each index's key columns
 * from the system catalog, runs both DROP scripts, runs both CREATE scripts, and reads the catalog
 * again. Table_Col and Length_set turn each catalog result into fixed-width log text, and
 * class_LogWrite owns the single log writer, which is closed on each return path.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DropCreateIndexIx
{
    /// <summary>
    /// Wraps one StreamWriter opened with append set to false, so each run truncates the file and
    /// replaces the previous log.
    /// </summary>
    class class_LogWrite
    {
        System.IO.StreamWriter LogWrite;
        public class_LogWrite(string v)
        {
            LogWrite = new System.IO.StreamWriter(v,false);
        }

        /// <summary>
        /// Writes v as one line, optionally prefixed with local time in yyyy/MM/dd HH:mm:ss.ffff
        /// form and a colon, so entries carry ten-thousandths of a second.
        /// </summary>
        public void Write(string v,bool bol_TimeStamp = true)
        {
            if (bol_TimeStamp)
            {
                LogWrite.Write(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff") + ":");
            }
            LogWrite.WriteLine(v);
        }

        /// <summary>
        /// Closing flushes text the StreamWriter still holds in its buffer, so a path that skips
        /// this can lose the last log lines.
        /// </summary>
        public void Close()
        {
            LogWrite.Close();
        }

    }

    static class Program
    {
        [STAThread]
        static void Main()
        {
            // The shared current directory must be set before the routine runs, because the
            // routine's paths and connection settings come from the same shared classes.
            VALMEVIO.class_GalveVia_Aggregate.p_CurrentDirectory = ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath;
            
            // The result is only reflected in the log; Main takes no further action on either
            // outcome.
            if (DropCreateIndex_IX_20170807(true))
            {
                // 成功
            }
            else
            {
                // 失敗
            }
        }

        /// <summary>
        /// ソート変更に伴う、不要となったインデックスの削除＆新しく作成
        /// GalveVia.20170807 IX_送受信インデックス.sql を Lites_mr_20170629.CS_installer に移植
        /// </summary>
        /// <returns>成功 or 失敗</returns>
        public static bool DropCreateIndex_IX_20170807(bool bol_LogOutput = false)
        {
            // The log file is created and truncated even when bol_LogOutput is false; fn_logWrite
            // only gates the individual writes.
            class_LogWrite log = null;
            log = new class_LogWrite(VALMEVIO.class_GalveVia_Aggregate.str_ExePath(true) + "20170807_DropCreateIndex_IX.log");
            Action<string> fn_logWrite = (s) => { if (bol_LogOutput) log.Write(s,true); };
            try
            {
                // アプリ側にあった文字列関数(IndexName_Columns_Select)
                // SELECT文 と等価 (SQL Server 2012以降)
                Func<string, string> fn_Select = (s) => $@"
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
    ind.name = '{s}' --indexname
and
    ind.is_primary_key = 0
order by 
    t.name, ind.name, ind.index_id, ic.index_column_id
"; // SELECT文
                // fn_Select builds a catalog query that lists, for the named index (primary keys
                // excluded), each key column in key order with a running row number; the index
                // name is inserted directly into the SQL text.
                fn_logWrite("処理開始");


                // SQL処理用
                VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString, 30);


                // SQLServer接続情報
                SqlConnectionStringBuilder sc = new SqlConnectionStringBuilder(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);
                fn_logWrite("DataSource="+ sc.DataSource);
                fn_logWrite("InitialCatalog=" + sc.InitialCatalog);
                fn_logWrite("UserID=" + sc.UserID);
                // Only the password's length is logged, never its value.
                fn_logWrite("Password(len)=" + VALMEVIO.class_GalveVia_Aggregate.ToStr(sc.Password.Length));

                // パスワード入ってるかチェック
                if (!(sc.Password.Length > 0))
                {
                    // An empty password ends the run before any SQL is sent; the log is closed
                    // here because this return skips the Close at the end.
                    fn_logWrite("Passwordが不正です。");
                    log.Close();
                    return false;
                }

                // SQLServerへ接続できるかチェック
                if (!sql.bol_SQL("select getdate()"))
                {
                    // A false result on this trivial query is treated as a connection failure, and
                    // nothing in the database has been changed yet.
                    fn_logWrite("SQL Serverへの接続に失敗しています。");
                    fn_logWrite("サービスが停止している可能性があります。");
                    log.Close();
                    return false;
                }


                // 処理前テーブル確認
                System.Data.DataTable dt_IX_送受信インデックス履歴 = sql.dttb_SQL_Select(fn_Select("IX_送受信インデックス履歴"));
                // These column lists record the state before the change, so the log can be
                // compared with the state read back afterwards.
                System.Data.DataTable dt_IX_送受信インデックス履歴Ｂ = sql.dttb_SQL_Select(fn_Select("IX_送受信インデックス履歴Ｂ"));
                fn_logWrite("IX_送受信インデックス履歴 確認結果:\r\n" + Table_Col(dt_IX_送受信インデックス履歴));
                fn_logWrite("IX_送受信インデックス履歴Ｂ 確認結果:\r\n" + Table_Col(dt_IX_送受信インデックス履歴Ｂ));

                // DROP
                // **** GalveVia.20170807 IX_送受信インデックス.sql から引用 ****
                bool bol_SQL_Result = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴_01_Drop);
                // Both drops are attempted even if the first one fails, and their results are only
                // logged.
                bool bol_SQLB_Result = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴Ｂ_01_Drop);
                // **** ****

                fn_logWrite("IX_送受信インデックス履歴 削除結果:" + bol_SQL_Result.ToString());
                fn_logWrite("IX_送受信インデックス履歴Ｂ 削除結果:" + bol_SQLB_Result.ToString());

                // CREATE
                // **** GalveVia.20170807 IX_送受信インデックス.sql から引用 ****
                bol_SQL_Result = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴_02_Create);
                // The creates run whatever the drops returned, and only these two results decide
                // the return value below.
                bol_SQLB_Result = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴Ｂ_02_Create);
                // **** ****

                fn_logWrite("IX_送受信インデックス履歴 作成結果:" + bol_SQL_Result.ToString());
                fn_logWrite("IX_送受信インデックス履歴Ｂ 作成結果:" + bol_SQLB_Result.ToString());

                // 処理後テーブル確認
                dt_IX_送受信インデックス履歴 = sql.dttb_SQL_Select(fn_Select("IX_送受信インデックス履歴"));
                dt_IX_送受信インデックス履歴Ｂ = sql.dttb_SQL_Select(fn_Select("IX_送受信インデックス履歴Ｂ"));
                fn_logWrite("IX_送受信インデックス履歴 確認結果:\r\n" + Table_Col(dt_IX_送受信インデックス履歴));
                fn_logWrite("IX_送受信インデックス履歴Ｂ 確認結果:\r\n" + Table_Col(dt_IX_送受信インデックス履歴Ｂ));

                fn_logWrite("処理終了");
                log.Close();

                // The routine returns true only when both creates succeed; for example, two failed
                // drops and two successful creates still return true.
                return bol_SQL_Result && bol_SQLB_Result;
            }
            catch (Exception ex)
            {
                // Any exception ends the run as a failure; only its message is logged, and false
                // is returned below.
                fn_logWrite(ex.Message);
                log.Close();
            }
            return false;
        }
        /// <summary>
        /// Builds a header line in which No is padded to 4 and IndexId to 8, then one line per row
        /// in which No and IndexId are padded to 4 and other values are left as they are. Every
        /// line ends in CRLF. Columns with other names are left out of the header but still printed
        /// in the rows, and a table with no rows yields only the header line. For example, the row
        /// 1, 2, X becomes "1   2   X".
        /// </summary>
        public static string Table_Col(DataTable table)
        {
            string str_line = "";
            foreach (DataColumn column in table.Columns)
            {
                switch (column.ColumnName)
                {
                    case "No":
                        str_line += Length_set(column.ColumnName, 4);
                        break;
                    case "IndexId":                      
                        str_line += Length_set(column.ColumnName, 8);
                        break;
                    case "ColumnName":                    
                            str_line += column.ColumnName;
                            break;    
                }
            }
            str_line += "\r\n";

            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn col in table.Columns)
                {
                    // Convert.ToString turns a DBNull cell into an empty string, so Length_set
                    // receives text rather than null here.
                    string str_Data = Convert.ToString(row[col]);

                    switch (col.ColumnName)
                    {
                        case "No":
                        case "IndexId":
                            str_line += Length_set(str_Data, 4);
                            break;
                        default:
                            str_line += str_Data;
                            break;
                    }
                    
                }
                str_line += "\r\n";
            }
            
            return str_line;
        }


        /// <summary>
        /// Returns str_data unchanged when its length equals iLength, and pads it with trailing
        /// spaces when it is shorter; for example, "12" with a width of 4 gives "12  ".
        /// </summary>
        public static string Length_set(string str_data,int iLength)
        {
            int len = str_data.Length;
            if ( len == iLength)
            {
                //成功した場合

                return str_data;
            }
            else if ( len < iLength)
            {
                //文字数が足りない場合

                return str_data.PadRight(iLength);
            }
            else
            {
                //文字数がオーバーしてる場合

                return str_data.Substring(0, 2);
            }

        }
    }
}
