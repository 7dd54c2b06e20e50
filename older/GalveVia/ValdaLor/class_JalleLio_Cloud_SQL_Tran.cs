/*
 * Writes rows to SQL Server and records each change in log tables. Insert_Update_from turns the
 * column names, values and SqlDbTypes queued in the inherited lists into one insert or update
 * statement with an OUTPUT clause and runs it. It then writes a t_db_log header row, plus one
 * detail row per column into t_db_pk_log, t_db_image_log or t_db_ntext_log, through the base
 * class's Insert_Update_from. Delete_Row deletes with OUTPUT deleted.* and logs only the primary
 * key values of each removed row. Both methods look up the table's primary key columns in the sys
 * catalog views, and both build each query as a series of assignments to p_str_SQL.
 */
using System;
using System.Reflection;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using GalveVia;
using System.Collections.Generic;
using System.Linq;

namespace ValdaLor
{
    /// <summary> class_JalleLio_Cloud_SQL_Tran /// </summary>
    public class class_JalleLio_Cloud_SQL_Tran : class_SQL_Tran
    {
        #region コンストラクタ

        /// <summary> コンストラクタ </summary>
        /// <param name="ConnectionString"> 接続文字列 </param>
        public class_JalleLio_Cloud_SQL_Tran(string ConnectionString) : base(ConnectionString) { }

        #endregion

        #region 文字列リテラルのエスケープ

        /// <summary> SQL文字列リテラル用に単一引用符をエスケープ </summary>
        private static string str_SqlEscape(string str_value)
        {
            // Doubles every single quote so the value can sit inside a '...' literal, e.g. it's
            // becomes it''s. A null input stays null, and concatenating it yields an empty
            // literal.
            return str_value == null ? null : str_value.Replace("'", "''");
        }

        #endregion

        #region 行の挿入・更新

        /// <summary>  行の挿入・更新  </summary>
        /// <param name="str_TableName"> テーブル名 </param>
        /// <param name="str_where"> 更新時の条件式 </param>
        /// <param name="bol_Console"></param>
        /// <returns></returns>
        public override bool Insert_Update_from(string str_TableName, string str_where = null, bool bol_Console = true)
        {
            // Clears the error from an earlier call, so p_str_Error reflects only this call.
            p_str_Error = null;

            // "列名"の最大桁数を求める
            List<int> list_i = new List<int>();

            // Needs at least one queued column, because Max below has nothing to work on with an
            // empty list. The widths are used only to pad the generated text into aligned columns.
            foreach (string str_x in cls_list_str_ColumnName) 
                list_i.Add(class_GalveVia_Aggregate.LengthB(str_x));

            int i_ColumnNames_Max = list_i.Max();

            //// データベース値変更履歴 ///
            p_str_SQL = @"select";
            // Each assignment to p_str_SQL is used as one more line of the pending statement,
            // which dttb_SQL_Select then runs.
            p_str_SQL = @" cols.name AS 'PK_ColumnName'";
            p_str_SQL = @"from";
            p_str_SQL = @" sys.tables AS TargetTable";
            // The name is compared as-is with sys.tables.name, so only a bare table name finds its
            // primary key columns. The query returns one row per PK column.
            p_str_SQL = @"  INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_SqlEscape(str_TableName) + "'";
            p_str_SQL = @"  INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = @"  INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";
            DataTable dttb_PK = this.dttb_SQL_Select(null);

            // A null str_where selects the insert path; any other value, even an empty string,
            // selects the update path and is appended raw after where.
            if (str_where == null)
            {
                //// t_値履歴 ////
                // insert
                // into [T_値履歴] 

                p_str_SQL = @"insert into";
                // The table name is inserted without escaping, so it must already be a valid SQL
                // identifier.
                p_str_SQL = " " + str_TableName;

                // insert intoのカラム名
                p_str_SQL = @"(";

                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    string str_i = @" " + cls_list_str_ColumnName[i];

                    if (i + 1 < cls_list_str_ColumnName.Count) str_i += ", ";
                    else str_i += "  ";

                    // Pads to the widest name so the trailing comments line up. For example, with
                    // a maximum of 10 and a name of width 4, six spaces are added.
                    for (int j = 0; j < i_ColumnNames_Max - class_GalveVia_Aggregate.LengthB(cls_list_str_ColumnName[i]); j++) str_i += " ";

                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                    {
                        // The "--@NN value" part is an SQL comment that shows the value next to
                        // its column. CR and LF are stripped because a line break would end the
                        // comment and turn the rest of the value into SQL.
                        p_str_SQL = str_i + "--@" + i.ToString(this.strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString().Replace("\r", "").Replace("\n", ""));

                        // A null value is switched to Udt here, before the values loop runs. As a
                        // result it is written as a literal null and no parameter is created for
                        // it.
                        if (cls_aryl_Value[i] == null) cls_list_SqlDbType[i] = SqlDbType.Udt;
                    }
                    else p_str_SQL = str_i;
                }
                // Closes the column list opened above.
                p_str_SQL = ")";

                // output
                // inserted.*

                p_str_SQL = @"output";
                // Returns the new row, with any server-set values, as the result table used for
                // logging.
                p_str_SQL = @" inserted.*";

                // values
                // ( @0, @1 )

                p_str_SQL = @"values";

                string str_Values = " (";

                for (int u = 0; u < cls_list_str_ColumnName.Count; u++)
                {
                    // Non-Udt columns get a placeholder formatted with strC_ParameterDigit, which
                    // matches the parameter names added later. Udt columns get their value's
                    // ToString text inlined as raw SQL.
                    if (cls_list_SqlDbType[u] != SqlDbType.Udt) str_Values += @" @" + u.ToString(this.strC_ParameterDigit) + ",";
                    else str_Values += @" " + (cls_aryl_Value[u] == null ? "null" : cls_aryl_Value[u].ToString()) + ",";
                }
                // Drops the trailing comma left by the loop before closing the list.
                p_str_SQL = (class_GalveVia_Aggregate.Right_Delete(str_Values, 1) + " )");
            }
            else
            {
                // update
                // [T_値履歴] 

                p_str_SQL = @"update";
                p_str_SQL = @" " + str_TableName;

                // set
                // value_path = @0

                p_str_SQL = @"set";

                for (int k = 0; k < cls_list_str_ColumnName.Count; k++)
                {
                    string str_k = @" " + cls_list_str_ColumnName[k] + @" = ";
                    // Only non-null values of non-Udt columns become parameters; everything else
                    // is written inline, with null written as a literal null.
                    if (cls_list_SqlDbType[k] != SqlDbType.Udt && cls_aryl_Value[k] != null) str_k += "@" + k.ToString(this.strC_ParameterDigit);
                    else str_k += cls_aryl_Value[k] == null ? "null" : cls_aryl_Value[k].ToString();

                    if (k + 1 < cls_list_str_ColumnName.Count) str_k += ", ";
                    else str_k += "  ";

                    for (int j = 0; j < i_ColumnNames_Max - class_GalveVia_Aggregate.LengthB(cls_list_str_ColumnName[k]); j++) str_k += " ";

                    if (cls_list_SqlDbType[k] != SqlDbType.Udt)
                    {
                        // As in the insert path, the value is shown in a one-line SQL comment with
                        // line breaks removed.
                        p_str_SQL = str_k + " --@" + k.ToString(this.strC_ParameterDigit) + " " + (cls_aryl_Value[k] == null ? "null" : cls_aryl_Value[k].ToString().Replace("\r", "").Replace("\n", ""));

                        if (cls_aryl_Value[k] == null) cls_list_SqlDbType[k] = SqlDbType.Udt;
                    }
                    else p_str_SQL = str_k;
                }

                // output
                // deleted.* inserted.*

                p_str_SQL = @"output";
                // The result holds the before columns followed by the after columns, in that
                // order; the update log below relies on this layout.
                p_str_SQL = @" deleted.*, inserted.* ";

                // where
                // [列名] = [値];

                p_str_SQL = @"where";
                p_str_SQL = @" " + str_where;
            }

            try
            {
                #region パラメータの追加

                this._SqlCommand.CommandText = p_str_SQL;

                // A failure in any earlier statement leaves p_bol_ExecuteFailure set, so this
                // statement is skipped. The finally block still runs and clears the queued lists.
                if (p_bol_ExecuteFailure)
                {
                    class_Developer_LorviDor.Console_Write("p_bol_ExecuteFailure=true / Skip."
                        + "\r\n\r\n" + this._SqlCommand.CommandText
                        , MethodInfo.GetCurrentMethod());
                    return false;
                }

                // パラメータをシステマチックにセットするのがだるい
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    // The switch works through all queued types; Udt entries, including those
                    // turned from null above, get no parameter.
                    switch (cls_list_SqlDbType[i])
                    {
                        case SqlDbType.Image:
                            // The Image parameter's size is taken from the byte array length. A
                            // null value never reaches this case because it was switched to Udt.
                            this._SqlCommand.Parameters.Add("@" + i.ToString(this.strC_ParameterDigit), cls_list_SqlDbType[i], ((Byte[])cls_aryl_Value[i]).Length).Value = cls_aryl_Value[i];
                            break;

                        case SqlDbType.Udt:
                            break;

                        default:
                            this._SqlCommand.Parameters.Add("@" + i.ToString(this.strC_ParameterDigit), cls_list_SqlDbType[i]).Value = cls_aryl_Value[i];
                            break;
                    }
                }

                #endregion

                //実行
                using (SqlDataAdapter sda = new SqlDataAdapter(this._SqlCommand))
                {
                    // Fill gathers the rows returned by the OUTPUT clause; i_Rec is the number of
                    // rows written.
                    this.cls_dttb_Result = new DataTable();

                    // 結果件数を結果を取得
                    int i_Rec = sda.Fill(this.cls_dttb_Result);

                    // The single & evaluates both flags; the message is written only when both are
                    // true.
                    if (class_SQL_Tran.bolC_Console & bol_Console)
                        class_Developer_LorviDor.Console_Write("Insert_Update_from Success. (" + i_Rec .ToString() + ")"
                            + "\r\n\r\n" + this.p_str_SQL, null);
                }
            }
            catch (Exception er)
            {
                // Sets the sticky failure flag that makes later calls skip execution.
                p_bol_ExecuteFailure = true;

                if (bol_Console) class_Developer_LorviDor.Console_Write("Insert_Update_from "
                    + "\r\n\r\n ↓Failure Query↓ "
                    + "\r\n\r\n" + this.p_str_SQL
                    + "\r\n\r\n ***** "
                    + "\r\n  Connection : " + this._SqlConnection.DataSource + " \r\n"
                    , er, null);

                p_str_Error = er.Message;

                return false;
            }
            finally
            {
                // Runs on success, failure and the early skip alike, so the next statement starts
                // with empty lists, an empty query buffer and no parameters.
                cls_list_str_ColumnName.Clear();
                cls_aryl_Value.Clear();
                cls_list_SqlDbType.Clear();
                cls_strb_Query = new System.Text.StringBuilder();
                this._SqlCommand.Parameters.Clear();
            }

            // Copies the result first, because the base Insert_Update_from calls below replace
            // cls_dttb_Result; it is restored at the end.
            DataTable dttb_result = cls_dttb_Result.Copy();

            //クエリ構築
            p_str_SQL = "insert into t_db_log";
            p_str_SQL = "  ( updated_by, instruction, table_name )";
            p_str_SQL = "output";
            p_str_SQL = " inserted.*";
            p_str_SQL = "values";
            // Records the user, the operation and the table. The returned db_log_id ties all
            // detail rows of this change together.
            p_str_SQL = " ( N'" + str_SqlEscape(class_InformationGet.p_str_Get_UserName) + @"', N'" + (str_where == null ? @"insert" : @"update") + "', N'" + str_SqlEscape(str_TableName) + "' )";
            DataTable dttb_LogID = this.dttb_SQL_Select(null);
            // Expects the insert to return a row whose db_log_id converts to long; any other type
            // makes the cast throw.
            long lo_log_id = (long)dttb_LogID.Rows[0]["db_log_id"];

            cls_list_str_ColumnName.Clear();
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();

            // "column_name"の最大桁数を求める
            i_ColumnNames_Max = 0;

            foreach (DataColumn dc in dttb_result.Columns)
            {
                // Widths here use character count, unlike LengthB above.
                if (i_ColumnNames_Max < dc.ColumnName.Length) i_ColumnNames_Max = dc.ColumnName.Length;
            }

            class_ArgsCheck args = new class_ArgsCheck("Insert_Update_from");

            if (args.bol_DataTable_check(dttb_result))
            {
                if (str_where == null)
                {
                    // For an insert, only the first result row is logged, one detail row per
                    // column.
                    string str_Info = "Insert To " + str_TableName + " [T_値履歴]" + "\r\n\r\n";
                    
                    // 編集ログ
                    for (int col = 0; col < dttb_result.Columns.Count; col++)
                    {
                        string str_name = "";
                        string str_column_name = dttb_result.Columns[col].ColumnName;
                        string str_PK = null;
                        
                        // PK列がどうかを調べる
                        for (int i = 0; i < dttb_PK.Rows.Count; i++)
                        {
                            if (dttb_PK.Rows[i]["PK_ColumnName"].ToString() == str_column_name)
                            {
                                str_PK = "(PK)";
                                break;
                            }
                        }

                        //@db_log_id
                        this.Insert_Update("db_log_id", lo_log_id, SqlDbType.NVarChar);
                        //@column_name
                        this.Insert_Update("column_name", str_column_name, SqlDbType.NVarChar);

                        //@***_value
                        if (str_PK != null)
                        {
                            this.Insert_Update("pk_value", dttb_result.Rows[0][col], SqlDbType.NVarChar);
                            // str_TableName is reused from here on to hold the target log table,
                            // so it no longer holds the caller's table.
                            str_TableName = "t_db_pk_log";
                        }
                        else
                        {
                            // Columns holding byte arrays go to the image log; all other non-PK
                            // values are logged as text.
                            if (dttb_result.Columns[col].DataType.Name == "Byte[]")
                            {
                                this.Insert_Update("image_value", dttb_result.Rows[0][col], SqlDbType.Image);
                                str_TableName = "t_db_image_log";
                            }
                            else
                            {
                                this.Insert_Update("ntext_value", dttb_result.Rows[0][col], SqlDbType.NVarChar);
                                str_TableName = "t_db_ntext_log";
                            }
                        }

                        str_name = str_column_name;

                        for (int j = 0; j < i_ColumnNames_Max - str_column_name.Length; j++) str_name += " ";

                        // Calling base rather than this avoids re-entering this override, so the
                        // log inserts are not themselves logged. The result is recorded as ok or
                        // NG!! in the summary.
                        str_Info += str_name + " : " + str_PK + (base.Insert_Update_from(str_TableName, null, false) ? "ok" : "NG!!") + "\r\n";
                    }

                    // Right_Delete removes the final line break before the summary is shown.
                    if (class_Developer_LorviDor.bol_SQL_Console) class_Developer_LorviDor.Console_Write(class_GalveVia_Aggregate.Right_Delete(str_Info, 2), null);
                }
                else
                {
                    String str_Info = "Update To " + str_TableName + " [T_値履歴]" + "\r\n\r\n";
                    
                    // dttb_result.Columns.Count セルのカウント数で　絡んじゃったので　半分計算use / light(変更前) dark(変更後)
                    for (int r = 0; r < dttb_result.Rows.Count; r++)
                    for (int col = 0; col < dttb_result.Columns.Count / 2; col++)
                    {
                        string str_name = "";

                        string str_column_name = dttb_result.Columns[col].ColumnName;
                        object obj_Value_After = dttb_result.Rows[r][col + dttb_result.Columns.Count / 2];

                        string str_PK = null;

                        for (int i = 0; i < dttb_PK.Rows.Count; i++)
                        {
                            if (dttb_PK.Rows[i]["PK_ColumnName"].ToString()== str_column_name)
                            {
                                str_PK = "(PK)";
                                break;
                            }
                        }

                        //@db_log_id
                        this.Insert_Update("db_log_id", lo_log_id, SqlDbType.NVarChar);
                        //@column_name
                        this.Insert_Update("column_name", str_column_name, SqlDbType.NVarChar);

                        // PK columns are always logged with their before value, whether they
                        // changed or not.
                        if (str_PK != null)
                        {
                            this.Insert_Update("pk_value", dttb_result.Rows[r][col], SqlDbType.NVarChar);
                            str_TableName = "t_db_pk_log";
                            str_name = str_column_name;
                            for (int j = 0; j < i_ColumnNames_Max - str_column_name.Length; j++) str_name += " ";
                            str_Info += str_name + " : " + str_PK + (base.Insert_Update_from(str_TableName, null, false) ? "ok" : "NG!!") + "\r\n";
                        }
                        else if(!Equals(dttb_result.Rows[r][col], obj_Value_After))
                        {
                            if (dttb_result.Columns[col].DataType.Name== "Byte[]")
                            {
                                this.Insert_Update("image_value", dttb_result.Rows[r][col], SqlDbType.Image);
                                str_TableName = "t_db_image_log";
                            }
                            else
                            {
                                this.Insert_Update("ntext_value", dttb_result.Rows[r][col], SqlDbType.NVarChar);
                                str_TableName = "t_db_ntext_log";
                            }
                            str_name = str_column_name;
                            for (int j = 0; j < i_ColumnNames_Max - str_column_name.Length; j++) str_name += " ";
                            str_Info += str_name + " : " + str_PK + (base.Insert_Update_from(str_TableName, null, false) ? "ok" : "NG!!") + "\r\n";
                        }
                        else
                        {
                            // Insert_Update has already queued db_log_id and column_name for this
                            // column; clearing them stops those entries from carrying over into
                            // the next column's log insert.
                            cls_list_str_ColumnName.Clear();
                            cls_aryl_Value.Clear();
                            cls_list_SqlDbType.Clear();
                        }
                    }

                    if (class_Developer_LorviDor.bol_SQL_Console) class_Developer_LorviDor.Console_Write(class_GalveVia_Aggregate.Right_Delete(str_Info, 2), null);
                }
            }

            // Restores the inserted or updated rows so the caller sees them rather than the last
            // log insert's result.
            this.cls_dttb_Result = dttb_result.Copy();
            cls_list_str_ColumnName.Clear();
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();
            cls_strb_Query = new System.Text.StringBuilder();

            // Returns true once the main statement has run, even if some log rows reported NG!!.
            return true;
        }

        #endregion

        #region 行の削除

        /// <summary>
        /// 行の削除
        /// </summary>
        /// <param name="str_TableName"></param>
        /// <param name="str_where"></param>
        /// <returns></returns>
        public bool Delete_Row(string str_TableName, string str_where = "")
        {
            // Deletes the rows and logs only their primary key values, one t_db_log entry per
            // deleted row.
            p_str_SQL = "-- Delete_Row --";
            p_str_SQL = "delete from";
            p_str_SQL = " " + str_TableName;
            p_str_SQL = "output";
            p_str_SQL = " deleted.*";

            // With the default empty condition no where clause is added, so every row of the table
            // is deleted.
            if (str_where != "")
            {
                p_str_SQL = "where";
                p_str_SQL = " " + str_where;
            }

            // A null result is treated as failure, and no log rows are written.
            DataTable dttb = this.dttb_SQL_Select(null);
            if (dttb == null) return false;

            p_str_SQL = "select";
            p_str_SQL = " cols.name AS 'PK_ColumnName'";
            p_str_SQL = "from";
            p_str_SQL = " sys.tables AS TargetTable";
            p_str_SQL = " INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_SqlEscape(str_TableName) + "'";
            p_str_SQL = " INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = " INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";
            DataTable dttb_PK = this.dttb_SQL_Select(null);
            
            // Each deleted row gets its own t_db_log header, unlike the update path, which shares
            // one header across rows.
            for (int row = 0; row < dttb.Rows.Count; row++)
            {
            #region 変更履歴

                //クエリ構築
                p_str_SQL = "-- Delete_Row --";
                p_str_SQL = "insert into t_db_log";
                p_str_SQL = " ( updated_by, instruction, table_name )";
                p_str_SQL = "output";
                p_str_SQL = " inserted.*";
                p_str_SQL = "values";
                p_str_SQL = " ( N'" + str_SqlEscape(class_InformationGet.p_str_Get_UserName) + @"', N'delete', N'" + str_SqlEscape(str_TableName) + "' )";
                DataTable dttb_LogID = this.dttb_SQL_Select(null);
                long lo_log_id = (long)dttb_LogID.Rows[0]["db_log_id"];

                for (int col = 0; col < dttb.Columns.Count; col++)
                {
                    // Nested loops match each result column against every PK name; break stops at
                    // the first match.
                    for (int i = 0; i < dttb_PK.Rows.Count; i++)
                    {
                        string str_Column = dttb.Columns[col].ToString();
                        string str_PK = dttb_PK.Rows[i]["PK_ColumnName"].ToString();

                        if (str_Column == str_PK)
                        {
                            //クエリ構築
                            p_str_SQL = "-- Delete_Row --";
                            p_str_SQL = "insert into t_db_pk_log";
                            p_str_SQL = " ( db_log_id, column_name, pk_value )";
                            p_str_SQL = "values";
                            // The log id is written as a numeric literal, and the PK value as an
                            // escaped string literal taken from its ToString text.
                            p_str_SQL = " ( " + lo_log_id.ToString()+",'" + str_SqlEscape(str_PK) + "' ,'" + str_SqlEscape(dttb.Rows[row][col].ToString()) + "' )";

                            // Returning here leaves the delete done and the remaining PK columns
                            // and rows unlogged.
                            if (!this.bol_SQL(null)) return false;

                            break;
                            
                        }
                            
                    }
                }
            #endregion
            }
            return true;
        }
        #endregion

    }
}
