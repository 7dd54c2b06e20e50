/*
 * Wraps one SqlConnection and one SqlTransaction begun in the constructor, and runs every
 * statement on a shared command tied to that transaction. SQL text is collected line by line
 * through the p_str_SQL setter and joined by its getter. Insert_Update_from turns the columns
 * queued by Insert_Update into an insert or update with an output clause, whose rows land in
 * cls_dttb_Result. After any failed execution, later statements are skipped. Commit commits then
 * disposes, and Dispose rolls back unless a commit or rollback already ran.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using VALMEVIO;

namespace GalveVia
{
    public class class_SQL_Tran : IDbTransaction
    {
        public System.Data.IDbConnection Connection
        {
            get { return _SqlConnection; }
        }
        public IsolationLevel IsolationLevel { get; set; }
        public int CommandTimeout
        {
            set { _SqlCommand.CommandTimeout = value; }
        }

        /// <summary>
        /// Set false only when the constructor opens the connection and begins the transaction; a
        /// failed open or any failed execution sets it true, and it is never reset, so each execute
        /// method checks it and skips.
        /// </summary>
        public bool p_bol_ExecuteFailure { get; protected set; }
        protected List<string> cls_list_str_FreeSQL = new List<string>();

        /// <summary>
        /// Empty means the pending lines are not joined yet; once the getter fills it, the next
        /// setter call or Insert_Update replaces it so a fresh statement starts.
        /// </summary>
        protected StringBuilder cls_strb_Query = new StringBuilder();
        protected string cls_str_SQL { get; set; }

        protected static Boolean bolC_Console { get { return class_Developer_LorviDor.bol_SQL_Console; } }
        protected const string strC_ParameterDigit = "00";

        public string p_str_Error { get; set; }

        public string p_str_SQL
        {
            get
            {
                // The first read after writes joins every pending line with a trailing newline,
                // caches the text and empties the list; e.g. writes 'update', ' T', 'set' read
                // back as three lines. Later reads return the cache until the next write.
                if (cls_strb_Query.Length == 0)
                {
                    for (int i = 0; i < cls_list_str_FreeSQL.Count; i++)
                        cls_strb_Query.AppendLine(cls_list_str_FreeSQL[i]);
                    cls_str_SQL = cls_strb_Query.ToString();
                    cls_list_str_FreeSQL.Clear();
                    return cls_str_SQL;
                }
                else
                {
                    return cls_str_SQL;
                }
            }
            set
            {
                // A write after a read drops the built text so this value begins a new statement;
                // writes before any read keep adding to the same one.
                if (cls_strb_Query.Length > 0)
                    cls_strb_Query = new StringBuilder();

                cls_list_str_FreeSQL.Add(value);
            }
        }

        /// <summary>
        /// 쿼리문에 대한 주석을 설정합니다.
        /// </summary>
        public void Init_SQL([CallerLineNumber] int lineNumber = 0, [CallerMemberName] string caller = null, [CallerFilePath] string file = null)
        {
            p_str_SQL = string.Format(
                "--{0}[{1}]{2}'{3}'--",
                System.IO.Path.GetFileName(file),
                lineNumber.ToString("00000"),
                System.DateTime.Now.ToString("HH:mm:ss.fff")
                , caller
                );
        }

        /// <summary>
        /// Parallel lists: entry i of each is one queued column, its value and its SqlDbType, and i
        /// becomes that column's parameter name.
        /// </summary>
        protected List<string> cls_list_str_ColumnName = new List<string>();
        protected ArrayList cls_aryl_Value = new ArrayList();
        protected List<SqlDbType> cls_list_SqlDbType = new List<SqlDbType>();

        /// <summary>
        /// Queues one column for the next Insert_Update_from; brackets are stripped then re-added,
        /// so 'Name' and '[Name]' both become [Name].
        /// </summary>
        public void Insert_Update(string str_ColumnName, object obj_Value, SqlDbType _SqlDbType = SqlDbType.NVarChar)
        {
            // Built text is discarded here, but lines still pending, such as an Init_SQL header,
            // stay and are joined ahead of the generated statement.
            if (cls_strb_Query.Length > 0)
                cls_strb_Query = new StringBuilder();

            cls_list_str_ColumnName.Add("[" + str_ColumnName.Trim('[').Trim(']') + "]");
            cls_aryl_Value.Add(obj_Value);
            cls_list_SqlDbType.Add(_SqlDbType);
        }

        protected SqlConnection _SqlConnection;
        protected SqlCommand _SqlCommand;
        private SqlTransaction _TRAN;

        private string str_LogConnectionString
        {
            get
            {
                SqlConnectionStringBuilder _Builder = new SqlConnectionStringBuilder(_SqlConnection.ConnectionString);
                _Builder.Remove("Password");
                return _Builder.ConnectionString;
            }
        }

        /// <summary>
        /// If open or BeginTransaction throws, the error is logged and the failure flag set, so the
        /// object still exists but every execute call skips and Commit returns false.
        /// </summary>
        public class_SQL_Tran(String ConnectionString)
        {
            _SqlConnection = new SqlConnection(ConnectionString);
            _SqlCommand = _SqlConnection.CreateCommand();

            try
            {
                _SqlConnection.Open();
                // The transaction name is class_SQL_Tran_ plus the current time as
                // yyyyMMddHHmmssfff; binding the command to it puts every statement inside this
                // transaction.
                _TRAN = _SqlConnection.BeginTransaction("class_SQL_Tran_" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                _SqlCommand.Transaction = _TRAN;
                p_bol_ExecuteFailure = false;
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e, MethodBase.GetCurrentMethod());
                p_bol_ExecuteFailure = true;
            }
        }

        /// <summary>
        /// The interface Commit only commits: exceptions propagate and nothing is disposed, unlike
        /// the public Commit.
        /// </summary>
        void IDbTransaction.Commit()
        {
            _TRAN.Commit();
        }
        /// <summary>
        /// On success rollbackedValue is set so the Dispose in finally skips the rollback; on
        /// failure false is returned and Dispose still attempts one. Either way the connection is
        /// released.
        /// </summary>
        public Boolean Commit()
        {
            try
            {
                _TRAN.Commit(); rollbackedValue = true; return true;
            }
            catch (Exception e) { class_Developer_LorviDor.Console_Write(e, MethodBase.GetCurrentMethod()); return false; }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// Rolls back at most once; after a commit or an earlier rollback this does nothing. The
        /// connection stays open until Dispose.
        /// </summary>
        public void Rollback()
        {
            Rollback(true);
        }

        private bool disposedValue = false;

        /// <summary>
        /// Rollback runs before the command and connection are released, so disposing an
        /// uncommitted object undoes its work; disposedValue makes repeat calls no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    //관리되는 상태(관리되는 개체)를 삭제합니다.
                    Rollback();
                    _SqlCommand.Dispose();
                    _SqlConnection.Dispose();
                }
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }

        private bool rollbackedValue = false;

        /// <summary>
        /// The flag is set even when rollbacking is false or the rollback throws, so only one
        /// attempt is made.
        /// </summary>
        protected virtual void Rollback(bool rollbacking)
        {
            if (!this.rollbackedValue)
            {
                if (rollbacking)
                {
                    try { _TRAN.Rollback(); }
                    catch (Exception e) { class_Developer_LorviDor.Console_Write(e, MethodBase.GetCurrentMethod()); }
                }
                rollbackedValue = true;
            }
        }

        /// <summary>
        /// A null query means the text assembled through p_str_SQL, with args ignored; with no args
        /// the text is used as is, so literal braces survive; otherwise values are formatted in as
        /// text, e.g. ('select * from T where id={0}', 5) gives 'select * from T where id=5'.
        /// </summary>
        private string QF(string str_Query, params object[] args)
        {
            if (str_Query == null)
                return p_str_SQL;

            else if (args.Length == 0)
                return str_Query;

            return string.Format(str_Query, args);
        }
        /// <summary>
        /// True for any count except -2, including 0 and the -1 that ExecuteNonQuery returns for
        /// statements without a row count.
        /// </summary>
        public Boolean bol_SQL(string str_Query = null, params object[] args) => !(int_SQL(str_Query, args) == -2);
        public int int_SQL(string str_Query = null, params object[] args)
        {
            //성공하면 행의 수가 표시됩니다.
            //실패하면 -2가 표시 됩니다.
            return class_GalveVia_Aggregate.T_FunctionWatch(() =>
            {
                p_str_Error = null;

                // SQL문을 준비한다.
                _SqlCommand.CommandText = QF(str_Query, args);

                if (p_bol_ExecuteFailure)
                {
                    #region Console
                    class_Developer_LorviDor.Console_Write(
                    "p_bol_ExecuteFailure=true / Skip." + "\r\n" + "\r\n" + _SqlCommand.CommandText
                    , MethodInfo.GetCurrentMethod()
                    );
                    #endregion
                    return -2;
                }
                else
                {
                    try
                    {
                        // The result is the affected row count; the change stays inside the
                        // transaction until Commit.
                        int i = _SqlCommand.ExecuteNonQuery();

                        #region Console
                        if (bolC_Console)
                            class_Developer_LorviDor.Console_Write(
                                "bol_SQL Success. (" + i.ToString() + ")" + "\r\n" + "\r\n" + _SqlCommand.CommandText
                                );
                        #endregion

                        p_str_Error = null;
                        return i;// executed OK
                    }
                    catch (Exception e)
                    {
                        // Setting the flag stops every later statement on this object from
                        // running.
                        p_bol_ExecuteFailure = true;
                        #region Console
                        class_Developer_LorviDor.Console_Write(
                                    "bol_SQL" + "\r\n" + "\r\n"
                                    + " ↓Failure Query↓ " + "\r\n"
                                    + "\r\n" + _SqlCommand.CommandText + "\r\n" + "\r\n" + " ***** " + "\r\n"
                                    + "  Connection : " + str_LogConnectionString + " " + "\r\n"
                            , e
                        );
                        #endregion
                        p_str_Error = e.Message;
                        return -2;
                    }
                }
            }, MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Null str_where builds an insert; otherwise an update with str_where pasted in verbatim
        /// as the condition. With nothing queued, Max() throws before the try, so the queue is not
        /// cleared. Returns true when the statement ran, false on skip or error.
        /// </summary>
        public virtual bool Insert_Update_from(string str_TableName, string str_where = null, bool bol_Console = true)
        {
            p_str_Error = null;
            return class_GalveVia_Aggregate.T_FunctionWatch(() =>
            {
                #region [ Setting Max Char length ]
                // Column lines are padded with spaces up to the largest LengthB among the names,
                // so the trailing --@nn comments line up.
                List<int> l_int_MaxLength = new List<int>();
                foreach (string str_Column_Name in cls_list_str_ColumnName)
                {
                    l_int_MaxLength.Add(class_GalveVia_Aggregate.LengthB(str_Column_Name));
                }

                int i_MaxLength = l_int_MaxLength.Max();
                #endregion

                if (str_where == null)
                {
                    #region [ Insert Type ]

                    #region [ Append Column Name ]
                    // Each write adds one line, so every column sits on its own line and its --
                    // comment ends at that line break instead of swallowing the SQL after it.
                    p_str_SQL = "insert into";
                    p_str_SQL = " " + str_TableName;
                    p_str_SQL = "(";

                    for (int i = 0; i < (cls_list_str_ColumnName.Count); i++)
                    {
                        string str = " " + cls_list_str_ColumnName[i];

                        if ((i + 1) < cls_list_str_ColumnName.Count)
                            str += ", ";
                        else
                            str += "  ";

                        for (int j = 0; j < (i_MaxLength - class_GalveVia_Aggregate.LengthB(cls_list_str_ColumnName[i])); j++) str += " ";

                        // Udt marks a value written into the SQL text instead of bound as a
                        // parameter: a caller-chosen Udt column is written inline, and a null
                        // value is switched to Udt so it is written as null.
                        if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                        {
                            // Line breaks are removed from the echoed value so it cannot end the
                            // -- comment early and become SQL.
                            p_str_SQL = str + "--@" + i.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString().Replace("\r", "").Replace("\n", ""));

                            if (cls_aryl_Value[i] == null)
                                cls_list_SqlDbType[i] = SqlDbType.Udt;
                        }
                        else
                            p_str_SQL = str;
                    }
                    p_str_SQL = ")";
                    #endregion

                    p_str_SQL = "output";
                    p_str_SQL = " inserted.*";
                    p_str_SQL = "values";
                    {
                        // Runs after the column loop, so values switched to Udt there are written
                        // inline; every item ends with a comma, and the text goes through
                        // Right_Delete(str, 1) before ' )' is added.
                        string str = " (";

                        for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                        {
                            if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                                str += " @" + i.ToString(strC_ParameterDigit) + ",";
                            else
                                str += " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString()) + ",";
                        }

                        p_str_SQL = class_GalveVia_Aggregate.Right_Delete(str, 1) + " )";
                    }
                    #endregion
                }
                else
                {
                    #region [ Update Type ]

                    #region [ Append Column Name = Value ]
                    p_str_SQL = "update";
                    p_str_SQL = " " + str_TableName;
                    p_str_SQL = "set";

                    for (int i = 0; i < (cls_list_str_ColumnName.Count); i++)
                    {
                        string str = " " + cls_list_str_ColumnName[i] + " = ";

                        // Null values become literal null here even for non-Udt types, because
                        // their type is only switched to Udt further down.
                        if (cls_list_SqlDbType[i] != SqlDbType.Udt && cls_aryl_Value[i] != null)
                            str += "@" + i.ToString(strC_ParameterDigit);
                        else
                            str += cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString();

                        if ((i + 1) < cls_list_str_ColumnName.Count)
                            str += ", ";
                        else
                            str += "  ";

                        for (int j = 0; j < (i_MaxLength - class_GalveVia_Aggregate.LengthB(cls_list_str_ColumnName[i])); j++) str += " ";

                        if (cls_list_SqlDbType[i] != SqlDbType.Udt)
                        {
                            p_str_SQL = str + " --@" + i.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString().Replace("\r", "").Replace("\n", ""));

                            if (cls_aryl_Value[i] == null)
                                cls_list_SqlDbType[i] = SqlDbType.Udt;
                        }
                        else
                            p_str_SQL = str;
                    }
                    #endregion

                    p_str_SQL = "output";
                    // The output clause returns each updated row's old and new values side by
                    // side, so cls_dttb_Result holds deleted columns followed by inserted ones.
                    p_str_SQL = " deleted.*, inserted.* ";
                    p_str_SQL = "where";
                    p_str_SQL = " " + str_where;
                    #endregion
                }

                try
                {
                    // SQL문을 준비한다.
                    _SqlCommand.CommandText = p_str_SQL;

                    if (p_bol_ExecuteFailure)
                    {
                        #region Console
                        class_Developer_LorviDor.Console_Write(
                        "p_bol_ExecuteFailure=true / Skip." + "\r\n" + "\r\n" + _SqlCommand.CommandText
                        , MethodInfo.GetCurrentMethod()
                        );
                        #endregion
                        return false;
                    }
                    else
                    {
                        #region Parameter, Value
                        // Binds @nn for each non-Udt entry; Image values must be byte[] because
                        // the size comes from the array length, and Udt entries are skipped
                        // because they are already in the text.
                        for (int i = 0; i < cls_list_str_ColumnName.Count; i++)
                        {
                            switch (cls_list_SqlDbType[i])
                            {
                                case SqlDbType.Image:
                                    _SqlCommand.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i], ((byte[])cls_aryl_Value[i]).Length).Value = cls_aryl_Value[i];
                                    break;

                                case SqlDbType.Udt:
                                    break;

                                default:
                                    _SqlCommand.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]).Value = cls_aryl_Value[i];
                                    break;
                            }
                        }
                        #endregion

                        // Fill runs the statement so the output rows are captured in a new
                        // cls_dttb_Result; i is the number of rows loaded.
                        using (SqlDataAdapter _SqlDataAdapter = new SqlDataAdapter(_SqlCommand))
                        {
                            cls_dttb_Result = new DataTable();

                            //Execute
                            int i = _SqlDataAdapter.Fill(cls_dttb_Result);

                            #region Console
                            if (bolC_Console & bol_Console)
                                class_Developer_LorviDor.Console_Write(
                                    "Insert_Update_from Success. (" + i.ToString() + ")" + "\r\n" + "\r\n" + p_str_SQL
                                    );
                            #endregion

                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    p_bol_ExecuteFailure = true;
                    #region Console
                    // Unlike int_SQL, the failure is logged only when bol_Console is true, but the
                    // flag and p_str_Error are set regardless.
                    if (bol_Console)
                        class_Developer_LorviDor.Console_Write(
                                "Insert_Update_from " + "\r\n" + "\r\n"
                                + " ↓Failure Query↓ " + "\r\n"
                                + "\r\n" + p_str_SQL + "\r\n" + "\r\n" + " ***** " + "\r\n"
                                + "  Connection : " + str_LogConnectionString + " " + "\r\n"
                                , e
                            );
                    #endregion

                    p_str_Error = e.Message;
                    return false;
                }
                finally
                {

                    // Runs on success, failure and skip, so the next statement starts with no
                    // queued columns, no built text and no bound parameters.
                    cls_list_str_ColumnName.Clear();
                    cls_aryl_Value.Clear();
                    cls_list_SqlDbType.Clear();
                    cls_strb_Query = new StringBuilder();
                    _SqlCommand.Parameters.Clear();
                }
            }, MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Result of the latest select or Insert_Update_from; each run assigns a new table, so
        /// tables returned earlier are not overwritten.
        /// </summary>
        public DataTable cls_dttb_Result = new DataTable();

        /// <summary>
        /// Returns the filled table, or null when skipped or failed; it reads through the shared
        /// command inside the transaction, so it sees this object's uncommitted changes.
        /// </summary>
        public DataTable dttb_SQL_Select(string str_Query = null, params object[] args)
        {
            p_str_Error = null;
            cls_dttb_Result = new DataTable();

            return class_GalveVia_Aggregate.T_FunctionWatch(() =>
            {
                using (SqlDataAdapter _SqlDataAdapter = new SqlDataAdapter(_SqlCommand))
                {
                    // SQL문을 준비한다.
                    _SqlCommand.CommandType = CommandType.Text;
                    _SqlCommand.CommandText = QF(str_Query, args);

                    if (p_bol_ExecuteFailure)
                    {
                        #region Console
                        class_Developer_LorviDor.Console_Write(
                        "p_bol_ExecuteFailure=true / Skip." + "\r\n" + "\r\n" + _SqlCommand.CommandText
                        , MethodInfo.GetCurrentMethod()
                        );
                        #endregion
                        return null;
                    }
                    else
                    {
                        try
                        {
                            {
                                int i = _SqlDataAdapter.Fill(cls_dttb_Result);

                                #region Console
                                if (bolC_Console)
                                    class_Developer_LorviDor.Console_Write(
                                            "Success. (" + i.ToString() + ")" + "\r\n" + "\r\n" + str_Query
                                            );
                                #endregion

                                return cls_dttb_Result;
                            }
                        }
                        catch (Exception e)
                        {
                            p_bol_ExecuteFailure = true;
                            #region Console
                            class_Developer_LorviDor.Console_Write(
                            "↓Failure Query↓ " + "\r\n"
                            + "\r\n" + _SqlCommand.CommandText + "\r\n" + "\r\n" + " ***** " + "\r\n"
                            + "  Connection : " + str_LogConnectionString + " " + "\r\n"
                                , e
                            );
                            #endregion

                            p_str_Error = e.Message;
                            return null;
                        }
                    }
                }
            }, MethodInfo.GetCurrentMethod());
        }
    }

}
