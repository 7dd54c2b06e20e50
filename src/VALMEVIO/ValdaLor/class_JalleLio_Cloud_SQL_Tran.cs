/*
 * Extends a SQL transaction base class so that inserts, updates and deletes also write an audit
 * trail. Insert_Update_from takes the column names, values and SqlDbTypes queued in the shared
 * lists and builds one insert or update with an OUTPUT clause. It runs that statement, then turns
 * the returned rows into one t_db_log header row and per-column rows in t_db_pk_log,
 * t_db_image_log or t_db_ntext_log. Delete_Row deletes with OUTPUT deleted.* and logs only the
 * primary-key values of each removed row. Both methods look up the table's primary-key columns
 * from the sys catalog views to decide which columns count as keys.
 */
using System;
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.IO.Compression;
using System.Data.Common;
using System.Transactions;
using System.Linq;
using System.Management;
using VALMEVIO;

namespace ValdaLor
{
    /// <summary>
    /// JalleLio - クラウドSQL用トランザクションクラス
    /// </summary>
    public class class_JalleLio_Cloud_SQL_Tran : VALMEVIO.class_SQL_Tran
    {
        /// <summary>
        /// JalleLio - クラウドSQL用トランザクションクラス
        /// </summary>
        /// <param name="ConnectionString">接続文字列</param>
        public class_JalleLio_Cloud_SQL_Tran(string ConnectionString) : base(ConnectionString)
        {

        }

        /// <summary>
        /// SQL文字列リテラル用にシングルクォートをエスケープする
        /// </summary>
        /// <param name="str_Value">値</param>
        private static string str_Escape(string str_Value)
        {
            // A null value becomes an empty string, and each single quote is doubled so the value
            // can sit inside a '...' literal; for example O'Neil becomes O''Neil.
            return str_Value == null ? "" : str_Value.Replace("'", "''");
        }

        /// <summary>
        /// 挿入・修正処理 - cls_list_str_ColumnNameを挿入・修正する。
        /// </summary>
        /// <param name="str_TableName">テーブル名</param>
        /// <param name="str_where">where句（null指定で挿入モード）</param>
        /// <param name="bol_Console">コンソールに挙動を出力</param>
        public override bool Insert_Update_from(string str_TableName, string str_where = null, bool bol_Console = true)
        {
            // エラーリセット
            p_str_Error = null;

            ///////////
            // 最大 //
            /////////

            // 最大数の取得
            List<int> list_int_Length = new List<int>();
            // These widths are used only to pad the generated SQL so that the trailing "--@n
            // value" comments line up. If no column was queued, Max() below throws
            // InvalidOperationException before the try block is reached.
            foreach (string s in cls_list_str_ColumnName)
            {
                list_int_Length.Add(VALMEVIO.class_GalveVia_Aggregate.LengthB(s));
            }

            int int_Max = list_int_Length.Max();

            // プライマリーキー列の取得
            p_str_SQL = "select";
            // The query is assigned to p_str_SQL one line at a time. It returns one row per
            // primary-key column of str_TableName, or no rows when the table has no primary key,
            // in which case no column is later marked (PK).
            p_str_SQL = " cols.name AS 'PK_ColumnName'";
            p_str_SQL = "from";
            p_str_SQL = " sys.tables AS TargetTable";
            p_str_SQL = "  INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = "  INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = "  INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";

            DataTable dttb_PK = dttb_SQL_Select();
            
            // insert
            if (str_where == null)
            {
                // This is insert mode, chosen when str_where is null. Each column line carries a
                // trailing SQL comment with its parameter name and its value, with line breaks
                // removed.
                p_str_SQL = "insert into";
                p_str_SQL = " " + str_TableName;
                p_str_SQL = "(";
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    string _head = " " + cls_list_str_ColumnName[i];

                    if (i + 1 < cls_list_str_ColumnName.Count)
                        _head += ", ";
                    else
                        _head += "  ";

                    // The pad is int_Max minus this name's LengthB. For example, if LengthB gives
                    // 2 for "id" and 4 for "name", then "id" gets 2 extra spaces and "name" gets
                    // none.
                    for (int s = 0; s < int_Max - cls_list_str_ColumnName[i].LengthB(); s++) _head += " ";

                    // Udt acts as a marker meaning "write the value inline, not as a parameter". A
                    // null value is switched to Udt here, after its comment is written, so the
                    // values loop below writes a literal null and the binding loop skips it.
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                    {
                        p_str_SQL = _head + "--@" + i.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString().Replace("\r", "").Replace("\n", ""));
                        if (cls_aryl_Value[i] == null)
                            cls_list_SqlDbType[i] = SqlDbType.Udt;
                    }
                    else
                        p_str_SQL = _head;
                }
                p_str_SQL = ")";
                p_str_SQL = "output";
                p_str_SQL = " inserted.*";
                p_str_SQL = "values";

                // Columns still bound as parameters become @n, and Udt columns are written inline
                // through ToString or as null.
                string _Value = " (";

                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                        _Value += " @" + i.ToString(strC_ParameterDigit) + ",";
                    else
                        _Value += " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString()) + ",";

                // The loop leaves a trailing comma on _Value; Right_Delete(1) is applied to it
                // before the closing parenthesis.
                p_str_SQL = _Value.Right_Delete(1) + " )";
                
            }
            // Update
            else
            {
                // Update mode puts str_where into the statement as given.
                p_str_SQL = "update";
                p_str_SQL = " " + str_TableName;
                p_str_SQL = "set";
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    string _head = " " + cls_list_str_ColumnName[i] + " = ";

                    // Only non-null, non-Udt values become parameters. Null values are written as
                    // the literal null, and Udt values are written through ToString.
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt && cls_aryl_Value[i] != null)
                        _head += "@" + i.ToString(strC_ParameterDigit);
                    else
                        _head += cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString();

                    if (i + 1 < cls_list_str_ColumnName.Count)
                        _head += ", ";
                    else
                        _head += "  ";

                    for (int s = 0; s < int_Max - cls_list_str_ColumnName[i].LengthB(); s++) _head += " ";

                    // The same marking as in insert mode applies: a null turns its type into Udt
                    // so that no parameter is bound for it.
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                    {
                        p_str_SQL = _head + " --@" + i.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString().Replace("\r", "").Replace("\n", ""));
                        if (cls_aryl_Value[i] == null)
                            cls_list_SqlDbType[i] = SqlDbType.Udt;
                    }
                    else
                        p_str_SQL = _head;
                }
                // The OUTPUT clause returns every old column followed by every new column. For a
                // 3-column table the result has 6 columns, and the logging below relies on this
                // half-and-half order.
                p_str_SQL = "output";
                p_str_SQL = " deleted.*, inserted.* ";
                p_str_SQL = "where";
                p_str_SQL = " " + str_where;
            }

            try
            {
                // CommandText is set before the failure check so the skip message can show the
                // statement.
                _SqlCommand.CommandText = p_str_SQL;

                // After an earlier failure the flag stays set, so the call does nothing and
                // returns false. The finally block still clears the queued columns and parameters.
                if (p_bol_ExecuteFailure)
                {
                    class_Developer_LorviDor.Console_Write("p_bol_ExecuteFailure=true / Skip.\r\n\r\n" + _SqlCommand.CommandText);
                    return false;
                }

                // Parameter names are formatted the same way as the @n placeholders in the SQL
                // text, so each value binds to its own column.
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    switch (cls_list_SqlDbType[i])
                    {
                        case SqlDbType.Udt:
                            continue;
                        case SqlDbType.Image:
                            // Image parameters get the byte array's length as their size. A null
                            // image never reaches this cast because nulls were already turned into
                            // Udt.
                            _SqlCommand.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i], ((byte[])cls_aryl_Value[i]).Length).Value = cls_aryl_Value[i];
                            break;
                        default:
                            _SqlCommand.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]).Value = cls_aryl_Value[i];
                            break;
                    }
                }

                using (SqlDataAdapter sqlDA = new SqlDataAdapter(_SqlCommand)) // コマンド実行してデータテーブルに入れる
                {
                    cls_dttb_Result = new DataTable();
                    // Fill runs the statement and returns the number of rows, which for a single
                    // insert is the one row produced by OUTPUT inserted.*.
                    int int_Value = sqlDA.Fill(cls_dttb_Result);
                    if (bolC_Console && bol_Console)
                        class_Developer_LorviDor.Console_Write("Insert_Update_from Success. (" + int_Value.ToString() + ")\r\n\r\n" + p_str_SQL);
                }
            }
            catch (Exception ex) // エラー ************************************************
            {
                // Setting this flag makes every later call skip at the check above.
                p_bol_ExecuteFailure = true; // エラーを立てる

                if (bol_Console)
                    class_Developer_LorviDor.Console_Write("Insert_Update_from \r\n\r\n ↓Failure Query↓ \r\n\r\n" + p_str_SQL + "\r\n\r\n ***** \r\n  Connection : " + _SqlConnection.ConnectionString + " \r\n", ex);

                // The message is kept for the caller in p_str_Error, which was reset at the start
                // of the call.
                p_str_Error = ex.Message;

                return false;
            }
            finally
            {
                // 値をクリアする
                cls_list_str_ColumnName.Clear();
                // The queued lists and parameters are cleared on success, on failure and on the
                // skip path, so the next call starts empty.
                cls_aryl_Value.Clear();
                cls_list_SqlDbType.Clear();
                cls_strb_Query = new StringBuilder();

                // 追加したパラメータを削除する
                _SqlCommand.Parameters.Clear();
            }


            // This copy holds the statement's output while the log statements run; cls_dttb_Result
            // is restored from it near the end.
            DataTable dttb_result = cls_dttb_Result.Copy();


            // ログ
            p_str_SQL = "insert into t_db_log";
            p_str_SQL = "  ( updated_by, instruction, table_name )";
            p_str_SQL = "output";
            p_str_SQL = " inserted.*";
            p_str_SQL = "values";
            // One header row is written per call, with the user name and table name escaped and
            // written as N'' Unicode literals. The db_log_id read from its OUTPUT row links all
            // the per-column rows written below.
            p_str_SQL = " ( N'" + str_Escape(class_InformationGet.p_str_Get_UserName) + "', N'" + (str_where == null ? "insert" : "update") + "', N'" + str_Escape(str_TableName) + "' )";

            // db_log_idを取得する
            long db_log_id = (long)dttb_SQL_Select().Rows[0]["db_log_id"];

            // The lists must be empty before the Insert_Update calls below queue the columns of
            // each log row.
            cls_list_str_ColumnName.Clear();
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();

            // 最大数を取得する
            int_Max = 0;
            // int_Max is recomputed here as the longest result column name in characters, and is
            // used only to align the console summary.
            foreach (DataColumn item in dttb_result.Columns)
            {
                if (int_Max < item.ColumnName.Length)
                    int_Max = item.ColumnName.Length;
            }

            // 値を挿入する
            class_ArgsCheck cls_ArgsCheck = new class_ArgsCheck("Insert_Update_from");
            // Logging runs only when this check on the result table passes; otherwise the data
            // change stands with no per-column log.
            if (cls_ArgsCheck.bol_DataTable_check(dttb_result))
            {
                // 挿入してログを記録する
                if (str_where == null)
                {

                    // Only row 0 is logged here, because a single insert returns one row.
                    string str_Head = "Insert To " + str_TableName + " [T_値履歴]\r\n\r\n";

                    for (int i = 0; i < dttb_result.Columns.Count; i++)
                    {
                        string str_Space = "";

                        string column = dttb_result.Columns[i].ColumnName;

                        string str_PK = null;


                        for (int j = 0; j < dttb_PK.Rows.Count; j++)
                        {
                            if (dttb_PK.Rows[j]["PK_ColumnName"].ToString() == column)
                            {
                                str_PK = "(PK)";
                                break;
                            }
                        }

                        // Every column writes one log row carrying db_log_id and the column name.
                        // The value column and the target table depend on the column's kind.
                        Insert_Update("db_log_id", db_log_id);
                        Insert_Update("column_name", column);

                        if (str_PK != null)
                        {
                            Insert_Update("pk_value", dttb_result.Rows[0][i]);

                            // str_TableName is reused as the target log table. Primary-key columns
                            // go to t_db_pk_log, byte[] columns to t_db_image_log, and all other
                            // columns to t_db_ntext_log.
                            str_TableName = "t_db_pk_log";
                        }
                        else
                        {
                            //指定列がバイナリ型かどうかの判定
                            if (dttb_result.Columns[i].DataType.Name == "Byte[]")
                            {
                                Insert_Update("image_value", dttb_result.Rows[0][i], SqlDbType.Image);

                                str_TableName = "t_db_image_log";
                            }
                            else
                            {
                                Insert_Update("ntext_value", dttb_result.Rows[0][i]);
                                str_TableName = "t_db_ntext_log";
                            }

                        }

                        str_Space = column;
                        for (int j = 0; j < int_Max - column.Length; j++) str_Space += " ";

                        // base.Insert_Update_from is called, not this override, so writing a log
                        // row does not itself start more logging. A null str_PK adds nothing to
                        // the string, giving lines such as "name : ok" or "id : (PK)ok".
                        str_Head += str_Space + " : " + str_PK + (base.Insert_Update_from(str_TableName, null, false) ? "ok" : "NG!!") + "\r\n";
                    }

                    if (class_Developer_LorviDor.bol_SQL_Console)
                        class_Developer_LorviDor.Console_Write(str_Head.Right_Delete(2));
                }
                // 修正してログを記録する
                else
                {

                    // Each row the update touched is processed. Column i is the old value and
                    // column i plus half the column count is the new value.
                    string str_Head = "Update To " + str_TableName + " [T_値履歴]\r\n\r\n";

                    // 条件に合った行ごと (前半が変更前、後半が変更後の値)
                    for (int r = 0; r < dttb_result.Rows.Count; r++)
                    for (int i = 0; i < dttb_result.Columns.Count / 2; i++)
                    {

                        string str_Space = "";

                        string column = dttb_result.Columns[i].ColumnName;
                        // With 3 columns per side, the old value of column 0 is at index 0 and its
                        // new value is at index 3.
                        object obj_Value_After = dttb_result.Rows[r][i + dttb_result.Columns.Count / 2];

                        string str_PK = null;

                        for (int j = 0; j < dttb_PK.Rows.Count; j++)
                        {
                            if (dttb_PK.Rows[j]["PK_ColumnName"].ToString() == column)
                            {
                                str_PK = "(PK)";
                                break;
                            }
                        }

                        Insert_Update("db_log_id", db_log_id);
                        Insert_Update("column_name", column);

                        if (str_PK != null)
                        {
                            // A primary-key column is logged even when its value did not change,
                            // so every logged row can be matched to its key.
                            Insert_Update("pk_value", dttb_result.Rows[r][i]);

                            str_TableName = "t_db_pk_log";

                            str_Space = column;
                            for (int j = 0; j < int_Max - column.Length; j++) str_Space += " ";

                            str_Head += str_Space + " : " + str_PK + (base.Insert_Update_from(str_TableName, null, false) ? "ok" : "NG!!") + "\r\n";
                        }
                        else if (!Equals(dttb_result.Rows[r][i], obj_Value_After))
                        {
                            //指定列がバイナリ型かどうかの判定
                            if (dttb_result.Columns[i].DataType.Name == "Byte[]")
                            {
                                // The value logged here is the old, pre-update value, read from
                                // the first half of the row.
                                Insert_Update("image_value", dttb_result.Rows[r][i], SqlDbType.Image);

                                str_TableName = "t_db_image_log";
                            }
                            else
                            {
                                Insert_Update("ntext_value", dttb_result.Rows[r][i]);
                                str_TableName = "t_db_ntext_log";
                            }

                            str_Space = column;
                            for (int j = 0; j < int_Max - column.Length; j++) str_Space += " ";

                            str_Head += str_Space + " : " + str_PK + (base.Insert_Update_from(str_TableName, null, false) ? "ok" : "NG!!") + "\r\n";
                        }
                        else
                        {
                            // 値をクリアする
                            cls_list_str_ColumnName.Clear();
                            cls_aryl_Value.Clear();
                            cls_list_SqlDbType.Clear();
                        }
                    }

                    if (class_Developer_LorviDor.bol_SQL_Console)
                        class_Developer_LorviDor.Console_Write(str_Head.Right_Delete(2));

                }
            }
            
            // 値を更新する
            cls_dttb_Result = dttb_result.Copy();

            // 値をクリアする
            cls_list_str_ColumnName.Clear();
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();
            cls_strb_Query = new StringBuilder();


            // The method returns true even when some log rows reported NG, because those results
            // appear only in the console summary.
            return true;
        }


        /// <summary>
        /// 行削除処理
        /// </summary>
        /// <param name="str_TableName">テーブル名</param>
        /// <param name="str_where">where句（空白指定で全削除）</param>
        public bool Delete_Row(string str_TableName, string str_where = "")
        {
            // 削除処理
            p_str_SQL = "-- Delete_Row --";
            // An empty str_where leaves out the where clause, so every row in the table is
            // deleted.
            p_str_SQL = "delete from";
            p_str_SQL = " " + str_TableName;
            p_str_SQL = "output";
            p_str_SQL = " deleted.*";

            if (str_where != "")
            {
                p_str_SQL = "where";
                p_str_SQL = " " + str_where;
            }

            DataTable dttb_result = dttb_SQL_Select();
            // When the delete query gives null, the method returns false before any logging.
            if (dttb_result == null)
                return false;

            // プライマリーキーと紐付けてペア待遇にする
            p_str_SQL = "select";
            p_str_SQL = " cols.name AS 'PK_ColumnName'";
            p_str_SQL = "from";
            p_str_SQL = " sys.tables AS TargetTable";
            // This is the same primary-key lookup as in Insert_Update_from, and it is used to pick
            // which deleted columns are logged.
            p_str_SQL = " INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = " INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = " INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";

            DataTable dttb_PK = dttb_SQL_Select();

            // ログ処理
            for (int i = 0; i < dttb_result.Rows.Count; i++)
            {
                // Unlike insert and update, a delete writes one t_db_log header row for each
                // deleted row.
                p_str_SQL = "-- Delete_Row --";
                p_str_SQL = "insert into t_db_log";
                p_str_SQL = " ( updated_by, instruction, table_name )";
                p_str_SQL = "output";
                p_str_SQL = " inserted.*";
                p_str_SQL = "values";
                p_str_SQL = " ( N'" + str_Escape(class_InformationGet.p_str_Get_UserName) + "', N'delete', N'" + str_Escape(str_TableName) + "' )";

                // db_log_idを取得する
                long db_log_id = (long)dttb_SQL_Select().Rows[0]["db_log_id"];

                // 記録する、プライマリーキーは専用のテーブル。
                for (int j = 0; j < dttb_result.Columns.Count; j++)
                {
                    // Only columns that match a primary-key name are logged; the other deleted
                    // values are not recorded.
                    for (int x = 0; x < dttb_PK.Rows.Count; x++)
                    {
                        string str_Columns = dttb_result.Columns[j].ToString();
                        string str_PKColumns = dttb_PK.Rows[x]["PK_ColumnName"].ToString();
                        if (str_Columns == str_PKColumns)
                        {
                            p_str_SQL = "-- Delete_Row --";
                            p_str_SQL = "insert into t_db_pk_log";
                            p_str_SQL = " ( db_log_id, column_name, pk_value )";
                            p_str_SQL = "values";
                            // The key value is turned into text with ToString and escaped, then
                            // written as a literal rather than as a parameter.
                            p_str_SQL = " ( " + db_log_id.ToString() + ",'" + str_Escape(str_PKColumns) + "' ,'" + str_Escape(dttb_result.Rows[i][j].ToString()) + "' )";

                            // The break ends the key search for this column once its row is
                            // written. The first failed log insert returns false, and the
                            // remaining rows and columns are not logged.
                            if (bol_SQL())
                            {
                                break;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                // 記録終わり。
            }
            // The method returns true when the delete and every key log insert succeed, including
            // when no rows matched.
            return true;
        }
    }
}
