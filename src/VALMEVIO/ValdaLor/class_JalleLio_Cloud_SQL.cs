/*
 * Runs SQL Server insert, update and delete statements and records each change in history tables:
 * one t_db_log row per operation holding the user, the instruction and the table name, plus
 * per-column rows in t_db_pk_log, t_db_image_log or t_db_ntext_log keyed by that row's db_log_id.
 * Insert_Update_from takes the column names, values and SqlDbTypes held in the cls_list_ fields
 * and runs the statement with an OUTPUT clause. It then empties those lists and refills them to
 * write the history through the base class. Delete_Row logs only the primary-key values of deleted
 * rows, and struct_date_log_Get reads that key history back to find the first and latest entry for
 * one key. Each statement is written clause by clause through assignments to p_str_SQL before the
 * call that runs it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime;
using System.Data;
using System.Data.SqlClient;
using VALMEVIO;

namespace ValdaLor
{
    /// <summary>
    /// Overrides the base Insert_Update_from to add change history, and adds row deletion and
    /// key-history lookup. All of them share the connection string and the column, value and type
    /// lists from class_SQL.
    /// </summary>
    public class class_JalleLio_Cloud_SQL : VALMEVIO.class_SQL
    {
        /// <summary>
        /// Standby is true only for a non-null, non-empty string, so "" gives false; no connection
        /// is opened here.
        /// </summary>
        public class_JalleLio_Cloud_SQL(string str_ConnectionString)
        {
            p_str_ConnectionString = str_ConnectionString;
            p_bol_Standby =
                !(p_str_ConnectionString == null || p_str_ConnectionString == "");
        }

        //SQL 文字列リテラル用にシングルクォートを重ねる。
        private static string str_Escape(string str_Value)
        {
            // Null passes through as null. O'Hara becomes O''Hara, so the value cannot close the
            // surrounding '...' literal early.
            return str_Value == null ? null : str_Value.Replace("'", "''");
        }

        //SQL 行コメント用に改行を取り除く。
        private static string str_Comment_Value(object obj_Value)
        {
            // CR and LF become spaces so the value stays on its -- comment line; a newline would
            // end the comment, and the rest would be read as SQL. "a\r\nb" becomes "a  b".
            return obj_Value == null
                ? "null"
                : obj_Value.ToString().Replace("\r", " ").Replace("\n", " ");
        }

        /// <summary>
        /// Inserts when str_where is null; otherwise updates, with str_where used as the WHERE
        /// text. The steps are: look up the PK columns, build and run the statement with
        /// parameters, write a t_db_log row, write per-column history, clear the lists and store
        /// the output. Returns false only when the main statement throws.
        /// </summary>
        public override bool Insert_Update_from(
            string str_TableName, string str_where = null, bool bol_Console = true)
        {
            DataSet dts_Get;
            DataTable dttb_Get;

            dts_Get = new DataSet();
            dttb_Get = new DataTable();

            //(値履歴)
            List<int> list_digit = new List<int>();
            foreach (string str_value in cls_list_str_ColumnName)
            {
                list_digit.Add(VALMEVIO.class_GalveVia_Aggregate.LengthB(str_value));
            }
            // Max throws on an empty list, so at least one column must be staged before calling.
            int int_Max = list_digit.Max();

            //PK判別を用意しておく。
            #region PK?
            p_str_SQL = "select"; 
            p_str_SQL = " cols.name AS 'PK_ColumnName'";
            p_str_SQL = "from"; 
            p_str_SQL=" sys.tables AS TargetTable";
            p_str_SQL = "  INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = "  INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = "  INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";
            DataTable dt_PK_ColumName = dttb_SQL_Select(); 
            #endregion

            //
            //Insert_Update_from 本体
            //

            #region Before
            #region Insert
            if (str_where == null)
            {
                // Builds insert into table ( columns ) output inserted.* values ( ... ); the table
                // name is inserted unchanged.
                p_str_SQL = "insert into";
                p_str_SQL = " " + str_TableName;

                #region cls_list_str_ColumnName
                p_str_SQL = "(";
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    string str_Contents =
                        " " + cls_list_str_ColumnName[i];

                    if (i + 1 < cls_list_str_ColumnName.Count)
                        str_Contents += ", ";
                    else
                        str_Contents += "  ";

                    // Pads each name to the widest one: with int_Max 11, a column of width 4 gets
                    // 7 spaces.
                    for (int j = 0;
                        j < int_Max - class_GalveVia_Aggregate.LengthB(cls_list_str_ColumnName[i]);
                        j++)
                    {
                        str_Contents += " ";
                    }

                    // Non-Udt columns get a -- note with their parameter name and value for
                    // reading the logged query; Udt columns have no parameter to note.
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                        p_str_SQL = str_Contents + "--@" + i.ToString(strC_ParameterDigit) + " "
                            + str_Comment_Value(cls_aryl_Value[i]);
                    else
                        p_str_SQL = str_Contents;
                }
                p_str_SQL = ")";
                #endregion

                // OUTPUT returns the stored row, including values the server filled in, and that
                // row becomes dttb_Get and the source of the history.
                p_str_SQL = "output";
                p_str_SQL = " inserted.*";

                #region aryl_Value
                p_str_SQL = "values";

                string str_Value_Contents = " (";
                // Udt values go into the text through ToString, and all other columns become
                // parameters. For three columns where the second is Udt with value X, the list is
                // a parameter, X's text, then a parameter.
                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                        str_Value_Contents += " @" + i.ToString(strC_ParameterDigit) + ",";
                    else
                        str_Value_Contents += " " + cls_aryl_Value[i].ToString() + ",";
                }
                // Right_Delete with 1 is applied to text that ends in a trailing comma, before "
                // )" closes the list.
                p_str_SQL = class_GalveVia_Aggregate.Right_Delete(str_Value_Contents, 1)
                    + " )";
                #endregion
            }
            #endregion

            #region Update
            else
            {
                // Only null selects insert, so an empty str_where still builds an update, with an
                // empty where clause.
                p_str_SQL = "update";
                p_str_SQL = " " + str_TableName;

                #region cls_list_str_ColumnName
                p_str_SQL = "set";

                for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                {
                    string str_Contents =
                        " " + cls_list_str_ColumnName[i] + " = ";

                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                        str_Contents += "@" + i.ToString(strC_ParameterDigit);
                    else
                        str_Contents += cls_aryl_Value[i].ToString();

                    if (i + 1 < cls_list_str_ColumnName.Count)
                        str_Contents += ", ";
                    else
                        str_Contents += "  ";

                    for (int j = 0;
                        j < int_Max - class_GalveVia_Aggregate.LengthB(cls_list_str_ColumnName[i]);
                        j++)
                    {
                        str_Contents += " ";
                    }

                    if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                        p_str_SQL = str_Contents + " --@" + i.ToString(strC_ParameterDigit) + " "
                            + str_Comment_Value(cls_aryl_Value[i]);
                    else
                        p_str_SQL = str_Contents;
                }
                #endregion

                // The output puts each row's old values in the first half of the columns and its
                // new values in the second half; the update history loop depends on this split.
                p_str_SQL = "output";
                p_str_SQL = " deleted.*, inserted.* ";
                p_str_SQL = "where";
                p_str_SQL = " " + str_where;
            }
            #endregion


            #endregion

            //
            // [Insert_Update_from]
            //

            #region Insert_Update_from
            try
            {
                using (SqlConnection sc = new SqlConnection(p_str_ConnectionString))
                {
                    using (SqlCommand command = new SqlCommand(p_str_SQL, sc))
                    {
                        #region SQL Allocate Pameter
                        // Index i ties the name, type and value lists together, so all three must
                        // have the same length and order. The name "@" plus i formatted with
                        // strC_ParameterDigit matches the text built above.
                        for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                        {
                            switch(cls_list_SqlDbType[i])
                            {
                                case SqlDbType.Udt:
                                    break;

                                // Image parameters take the array length as size. A value that is
                                // not byte[] throws a cast exception, and null throws
                                // NullReferenceException; both land in the catch and return false.
                                case SqlDbType.Image:
                                    command.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]
                                        ,((byte[])cls_aryl_Value[i]).Length
                                        ).Value = cls_aryl_Value[i];

                                    break;

                                default:
                                    command.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]).Value = cls_aryl_Value[i];
                                    break;
                            }
                        }
                        // The timeout comes from p_int_Timeout for every run of the main
                        // statement.
                        command.CommandTimeout = p_int_Timeout;
                        #endregion

                        using (SqlDataAdapter sda = new SqlDataAdapter(command))
                        {
                            sc.Open();
                            sda.Fill(dts_Get);

                            // Tables[0] holds the OUTPUT rows; only Rows[0] is logged later, even
                            // when str_where matches several rows.
                            dttb_Get = dts_Get.Tables[0];

                            // The non-short-circuit & needs both flags true before the success
                            // query is printed.
                            if (bolC_Console & bol_Console)
                                class_Developer_LorviDor.Console_Write("Insert_Update_from Success.\r\n\r\n" + p_str_SQL);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the query goes to the console only when bol_Console is set, and the
                // message is kept in p_str_Error. The return comes before any history is written
                // and before the lists are cleared, so the staged columns stay in place.
                if (bol_Console)
                    class_Developer_LorviDor.Console_Write(
                        "Insert_Update_from \r\n\r\n ↓Failure Query↓ \r\n\r\n" + p_str_SQL
                        + "\r\n\r\n ***** \r\n"
                        + "  Connection : " + str_ConnectionString_ForLog(p_str_ConnectionString) + " \r\n"
                        , ex);
                p_str_Error = ex.Message;
                return false;
            }
            #endregion

            //
            // [値の履歴保存]
            //

            #region insert into t_db_log(操作)
            p_str_SQL = "insert into t_db_log";
            p_str_SQL = "  ( updated_by, instruction, table_name )";
            p_str_SQL = "output";
            p_str_SQL = " inserted.*";
            p_str_SQL = "values";
            // The instruction is "insert" or "update", chosen the same way as above, and the user
            // name is escaped. The output row's db_log_id is unboxed straight to long, which needs
            // a bigint column; that id keys every history row written below.
            p_str_SQL = " ( N'" + str_Escape(class_InformationGet.p_str_Get_UserName) + "', "
                + "N'" + ((str_where == null) ? "insert" : "update") + "', "
                + "N'" + str_Escape(str_TableName) 
                + "' )";

            //t_db_logにInsertしたときの、IDENTITYの値
            long lng_db_log_id =
                (long)dttb_SQL_Select()
                    .Rows[0]["db_log_id"];
            #endregion 

            #region 値の履歴保存本体
            // Emptied so each history insert starts from nothing staged; dttb_Get already holds
            // the row that was written.
            cls_list_str_ColumnName.Clear();
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();
            #region "(値履歴"
            // Width recomputed from the output column names, by character count, for the console
            // explanation.
            int_Max = 0;
            foreach (DataColumn dc_c in dttb_Get.Columns)
            {
                if (int_Max < dc_c.ColumnName.Length )
                    int_Max = dc_c.ColumnName.Length;
            }
            #endregion
            // History is written only when the check accepts dttb_Get; otherwise it is skipped and
            // the method still returns true.
            if (new class_ArgsCheck(
                    "Insert_Update_from"
                ).bol_DataTable_check(dttb_Get))
            {
                if (str_where == null)
                {
                    #region Insert

                    // The header is built before the loop because str_TableName is reassigned to a
                    // history table name for each column.
                    string str_Explain = "Insert To " + str_TableName + " [T_値履歴]\r\n\r\n";
                    
                    // For each column of the inserted row, db_log_id and column_name are staged
                    // with one value. A PK column stages pk_value into t_db_pk_log, a Byte[]
                    // column stages image_value into t_db_image_log, and any other column stages
                    // ntext_value into t_db_ntext_log. The PK test comes first, so a binary key
                    // goes to t_db_pk_log.
                    for (int i = 0; i < dttb_Get.Columns.Count
                    ; i++)
                    {
                        string str_space = "";
                        string str_Column = dttb_Get.Columns[i].ColumnName;
                        string str_PK = null;

                        // Linear scan over the PK names; a match ends it.
                        for(int j = 0; j < dt_PK_ColumName.Rows.Count; j++)
                        {
                            if (dt_PK_ColumName.Rows[j]["PK_ColumnName"].ToString()
                                == str_Column)
                            {
                                str_PK = "(PK)";
                                break;
                            }
                        }

                        Insert_Update("db_log_id", lng_db_log_id);
                        Insert_Update("column_name", str_Column);

                        if (str_PK != null)
                        {
                            Insert_Update("pk_value", dttb_Get.Rows[0][i]);
                            str_TableName = "t_db_pk_log";
                        }
                        else if (dttb_Get.Columns[i].DataType.Name == "Byte[]")
                        {
                            Insert_Update("image_value", dttb_Get.Rows[0][i], SqlDbType.Image);
                            str_TableName = "t_db_image_log";
                        }
                        else
                        {
                            Insert_Update("ntext_value", dttb_Get.Rows[0][i]);
                            str_TableName = "t_db_ntext_log";
                        }

                        str_space = str_Column;
                        for (int j = 0; j < int_Max - str_Column.Length; j++)
                        {
                            str_space += " ";
                        }

                        // The base call writes the staged values without console output. Its
                        // result only sets ok or NG!! in the text and never changes the return
                        // value; a null str_PK adds nothing.
                        str_Explain += str_space + " : "
                            + str_PK
                            + (
                                base.Insert_Update_from(str_TableName, null, false)
                                ? "ok" : "NG!!"
                            ) + "\r\n";
                    }

                    // Right_Delete with 2 is applied to text that ends in \r\n.
                    if(class_Developer_LorviDor.bol_SQL_Console)
                        class_Developer_LorviDor.Console_Write(class_GalveVia_Aggregate.Right_Delete(str_Explain,2));

                    #endregion
                }
                else
                {
                    #region Update

                    string str_Explain = "Update To " + str_TableName + " [T_値履歴]\r\n\r\n";

                    //左側が変更前、右側が変更後。
                    for (int i = 0; i < dttb_Get.Columns.Count / 2
                        ; i++)
                    {
                        string str_space = "";
                        string str_Column_Old = dttb_Get.Columns[i].ColumnName;
                        string str_Column_New = dttb_Get.Columns[i + dttb_Get.Columns.Count / 2].ColumnName;

                        string str_PK = null;

                        for (int j = 0; j < dt_PK_ColumName.Rows.Count; j++)
                        {
                            if (dt_PK_ColumName.Rows[j]["PK_ColumnName"].ToString()
                                == str_Column_Old)
                            {
                                str_PK = "(PK)";
                                break;
                            }
                        }

                        Insert_Update("db_log_id", lng_db_log_id);
                        Insert_Update("column_name", str_Column_Old);

                        // Key columns are logged with their old value on every update, so
                        // struct_date_log_Get also finds updates for that key.
                        if (str_PK != null)
                        {
                            Insert_Update("pk_value", dttb_Get.Rows[0][i]);
                            str_TableName = "t_db_pk_log";

                            str_space = str_Column_Old;
                            for (int k = 0; k < int_Max - str_Column_Old.Length; k++)
                            {
                                str_space += " ";
                            }

                            str_Explain += str_space + " : "
                                + str_PK
                                + (
                                    base.Insert_Update_from(str_TableName, null, false)
                                    ? "ok" : "NG!!"
                                ) + "\r\n";
                        }

                        else
                        {
                            // Compares column names, not values, of column i and its partner.
                            if (str_Column_Old != str_Column_New)
                            {
                                if (dttb_Get.Columns[i].DataType.Name == "Byte[]")
                                {
                                    Insert_Update("image_value", dttb_Get.Rows[0][i], SqlDbType.Image);
                                    str_TableName = "t_db_image_log";
                                }
                                else
                                {
                                    Insert_Update("ntext_value", dttb_Get.Rows[0][i]);
                                    str_TableName = "t_db_ntext_log";
                                }

                                str_space = str_Column_Old;
                                for (int j = 0; j < int_Max - str_Column_Old.Length; j++)
                                {
                                    str_space += " ";
                                }

                                str_Explain += str_space + " : "
                                    + str_PK
                                    + (
                                        base.Insert_Update_from(str_TableName, null, false)
                                        ? "ok" : "NG!!"
                                    ) + "\r\n";

                            }
                            else
                            {
                                // When the names match, the staged db_log_id and column_name are
                                // dropped so they do not carry into the next column's row.
                                cls_list_str_ColumnName.Clear();
                                cls_aryl_Value.Clear();
                                cls_list_SqlDbType.Clear();
                            }
                        }
                    }

                    if (class_Developer_LorviDor.bol_SQL_Console)
                        class_Developer_LorviDor.Console_Write(class_GalveVia_Aggregate.Right_Delete(str_Explain, 2));

                    #endregion
                }
            }
            #endregion

            //
            // ■ クリア
            //

            cls_list_str_ColumnName.Clear();
            // The final reset runs after the history writes and replaces cls_strb_Query. Callers
            // read the main statement's output rows from cls_dts_Result and cls_dttb_Result.
            cls_aryl_Value.Clear();
            cls_list_SqlDbType.Clear();
            cls_strb_Query = new StringBuilder();

            cls_dts_Result = dts_Get;
            cls_dttb_Result = dttb_Get;
            //失敗したら上の Catch でもう返ってる。
            return true;
        }


        //
        //db_log 、　値履歴は保存しない。
        //
        //完全な、Where が必要。
        //
        public bool Delete_Row(string str_TableName, string str_where = "")
        {
            // Deletes with OUTPUT deleted.*. The default "" omits the where clause, so every row
            // in the table is deleted.
            p_str_SQL = "-- Delete_Row --";

            p_str_SQL = "delete from";
            p_str_SQL = " " + str_TableName;
            p_str_SQL = "output";
            p_str_SQL = " deleted.*";

            if (str_where!="")
            {
                p_str_SQL = "where";
                p_str_SQL = " " + str_where;
            }

            DataTable dttb_Get_del_Row = dttb_SQL_Select();

            // A null table returns false before anything is logged.
            if (dttb_Get_del_Row == null)
                return false;

            //現在の消す予定のテーブルのPK判定
            p_str_SQL = "select";
            // The PK lookup runs after the delete; a table without a primary key gets t_db_log
            // rows only.
            p_str_SQL = " cols.name AS 'PK_ColumnName'";
            p_str_SQL = "from";
            p_str_SQL = " sys.tables AS TargetTable";
            p_str_SQL = " INNER JOIN sys.key_constraints AS key_const ON TargetTable.object_id = key_const.parent_object_id AND key_const.type = 'PK' AND TargetTable.name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = " INNER JOIN sys.index_columns AS idx_cols ON key_const.parent_object_id = idx_cols.object_id AND key_const.unique_index_id  = idx_cols.index_id";
            p_str_SQL = " INNER JOIN sys.columns AS cols ON idx_cols.object_id = cols.object_id AND idx_cols.column_id = cols.column_id";
            DataTable dt_PK_ColumName = dttb_SQL_Select();

            #region 値履歴保存(db_log)
            // One t_db_log entry per deleted row. Three deleted rows in a table with one key
            // column give three t_db_log rows and three t_db_pk_log rows.
            for (int i = 0; i < dttb_Get_del_Row.Rows.Count; i++)
            {
                p_str_SQL = "-- Delete_Row --";
                p_str_SQL = "insert into t_db_log";
                p_str_SQL = " ( updated_by, instruction, table_name )";
                p_str_SQL = "output";
                p_str_SQL = " inserted.*";

                p_str_SQL = "values";
                p_str_SQL = " ( N'" + str_Escape(class_InformationGet.p_str_Get_UserName) + "', " +
                    "N'delete', " +
                    "N'" + str_Escape(str_TableName)
                    + "' )";

                long lng_db_log_id =
                    (long)dttb_SQL_Select()
                        .Rows[0]["db_log_id"];

                // Each output column is checked against each PK name; the break after a successful
                // insert ends the scan for that column.
                for (int j = 0; j < dttb_Get_del_Row.Columns.Count; j++)
                {
                    for (int k = 0; k < dt_PK_ColumName.Rows.Count; k++)
                    {
                        string str_Column = dttb_Get_del_Row.Columns[j].ToString();
                        string str_PK_Column = dt_PK_ColumName.Rows[k]["PK_ColumnName"].ToString();

                        if (str_Column == str_PK_Column)
                        {
                            p_str_SQL = "-- Delete_Row --";
                            p_str_SQL = "insert into t_db_pk_log";
                            p_str_SQL = " ( db_log_id, column_name, pk_value )";

                            p_str_SQL = "values";
                            // The key is stored as its ToString text, with the column name and
                            // value escaped, under the numeric log id.
                            p_str_SQL = " ( " + lng_db_log_id
                                + ",'" + str_Escape(str_PK_Column) + "' "
                                + ",'" + str_Escape(dttb_Get_del_Row.Rows[i][j].ToString()) + "' )";

                            if(bol_SQL())
                            {
                                break;
                            }

                            // Returns false at once: the rows are already deleted, earlier log
                            // rows stay, and later rows go unlogged.
                            return false;
                        }
                    }
                }
            }
            #endregion

            // Also true when no row matched.
            return true;
        }
    
        /// <summary>
        /// Filled by struct_date_log_Get. The DateTime fields hold the parsed values and the string
        /// fields hold display text.
        /// </summary>
        public struct struct_date_log
        {
            //対象ＰＫの新規登録日、最終登録日の登録者情報、
            //対象ＰＫの新規登録日、対象の正確な登録日。

            /// <summary>
            /// 対象はＰＫ
            /// 新規登録日
            /// </summary>
            public DateTime dtt_First_created;
            /// <summary>
            /// 対象はＰＫ
            /// 新規登録日
            /// </summary>
            public string str_First_created;
            /// <summary>
            /// 対象はＰＫ
            /// 新規登録者
            /// </summary>
            public string str_First_updated_by;
            /// <summary>
            /// 対象はＰＫ
            /// 最新登録日
            /// </summary>
            public DateTime dtt_Last_created;

            /// <summary>
            /// 対象はＰＫ
            /// 最新登録日
            /// </summary>
            public string str_Last_created;
            /// <summary>
            /// 対象はＰＫ
            /// 最新登録者
            /// </summary>
            public string str_Last_updated_by;
        }
        /// <summary>
        /// Looks up history rows matching the table, the PK column and the key text from any
        /// instruction that wrote t_db_pk_log: insert, update or delete.
        /// </summary>
        public struct_date_log struct_date_log_Get(string str_TableName , string str_PK_ColumnName , string str_PK_Value)
        {
            p_str_SQL = "with NumberingTable as";
            p_str_SQL = "(";
            p_str_SQL = " select";
            p_str_SQL = "  created,";
            p_str_SQL = "  updated_by,";
            // Numbering both ways marks the oldest and newest entry: for ids 3, 7 and 9, id 3 gets
            // RowNumber1 = 1 and id 9 gets RowNumber2 = 1.
            p_str_SQL = "  ROW_NUMBER() over (order by t_db_log.db_log_id asc) as RowNumber1,";
            p_str_SQL = "  ROW_NUMBER() over (order by t_db_log.db_log_id desc) as RowNumber2";
            p_str_SQL = " from";
            p_str_SQL = "  t_db_pk_log";
            p_str_SQL = "  inner join t_db_log on t_db_log.db_log_id = t_db_pk_log.db_log_id";
            p_str_SQL = " where";
            p_str_SQL = "  table_name = '" + str_Escape(str_TableName) + "'";
            p_str_SQL = "  and";
            p_str_SQL = "   column_name = '" + str_Escape(str_PK_ColumnName) + "' ";
            p_str_SQL = "  and";
            p_str_SQL = "   pk_value = N'" + str_Escape(str_PK_Value) + "'";
            p_str_SQL = ")";

            p_str_SQL = "select";
            p_str_SQL = " created,";
            p_str_SQL = " updated_by";
            p_str_SQL = "from";
            p_str_SQL = " NumberingTable ";
            p_str_SQL = "where";
            p_str_SQL = "  RowNumber1 = 1 --Rows[0] : First!!";
            p_str_SQL = " or";
            p_str_SQL = "  RowNumber2 = 1 --Rows[1] : Last!!";
            p_str_SQL = "order by";
            p_str_SQL = " RowNumber1";

            // Returns 0, 1 or 2 rows, ordered oldest first.
            DataTable dttb_Get = dttb_SQL_Select();
            struct_date_log str_struct_date;
            str_struct_date = new struct_date_log();

            // With no history, the dates keep the DateTime default, the text shows a placeholder
            // and the names are empty.
            if (dttb_Get.Rows.Count == 0)
            {
                str_struct_date.dtt_First_created = new DateTime();
                str_struct_date.str_First_created = "(登録無し)";
                str_struct_date.str_First_updated_by = "";

                str_struct_date.dtt_Last_created = new DateTime();
                str_struct_date.str_Last_created = "(登録無し)";
                str_struct_date.str_Last_updated_by = "";
            }
            else
            {
                // With a single entry, that row meets both conditions and comes back once, so
                // index 0 serves as both first and last.
                int int_Last_Num = (dttb_Get.Rows.Count == 1) ? 0 : 1;

                str_struct_date.dtt_First_created =
                    class_GalveVia_Aggregate.dtt_Parse(dttb_Get.Rows[0]["created"]);
                // ddd gives the day name of the current culture.
                str_struct_date.str_First_created =
                    str_struct_date.dtt_First_created.ToString("yyyy/M/d (ddd) H:mm");
                str_struct_date.str_First_updated_by = dttb_Get.Rows[0]["updated_by"].ToString();

                str_struct_date.dtt_Last_created =
                    class_GalveVia_Aggregate.dtt_Parse(dttb_Get.Rows[int_Last_Num]["created"]);
                str_struct_date.str_Last_created = 
                    str_struct_date.dtt_Last_created.ToString("yyyy/M/d (ddd) H:mm");
                str_struct_date.str_Last_updated_by = dttb_Get.Rows[int_Last_Num]["updated_by"].ToString();
            }

            return str_struct_date;
        }
    }
}
