/*
 * Runs SQL Server statements inside one transaction that the constructor opens; Commit commits it,
 * and disposing without a commit rolls it back. SQL text is built line by line through p_str_SQL:
 * its setter queues a line, and its getter joins the queue once and caches the result. int_SQL,
 * dttb_SQL_Select and Insert_Update_from all run on the single shared _SqlCommand. Insert_Update
 * queues column, value and type entries in three parallel lists, which Insert_Update_from turns
 * into a parameterised INSERT or UPDATE with an OUTPUT clause and then clears. Any failed
 * execution, including a failed open, sets p_bol_ExecuteFailure, and every later execution through
 * these methods is then skipped.
 */
namespace VALMEVIO
{
    // System
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using VALMEVIO.Standard_SQL_Query;

    public class class_SQL_Tran : IDbTransaction,IDisposable
    {
        /// <summary>SQLServer</summary>
        protected SqlConnection _SqlConnection;
        /// <summary>SQLServer</summary>
        protected SqlCommand _SqlCommand;

        /// <summary>
        /// Lines queued by the p_str_SQL setter and not yet joined; the getter empties this list
        /// after joining it.
        /// </summary>
        protected List<string> cls_list_str_FreeSQL = new List<string>();
        private SqlTransaction _TRAN;

        /// <summary>
        /// Holds the joined text: empty means the next p_str_SQL read must rebuild from
        /// cls_list_str_FreeSQL, non-empty means cls_str_SQL is current.
        /// </summary>
        protected System.Text.StringBuilder cls_strb_Query = new System.Text.StringBuilder();
        protected List<string> cls_list_str_ColumnName = new List<string>();
        protected ArrayList cls_aryl_Value = new ArrayList();
        protected List<System.Data.SqlDbType> cls_list_SqlDbType = new List<System.Data.SqlDbType>();

        public IDbConnection Connection { get { return _SqlConnection; } }
        public System.Data.IsolationLevel IsolationLevel { get; set; }
        /// <summary>
        /// Replaced with a new table by each dttb_SQL_Select call and by each Insert_Update_from
        /// call that reaches execution, so a table returned earlier is not overwritten.
        /// </summary>
        public System.Data.DataTable cls_dttb_Result = new DataTable();
        /// <summary>
        /// Set-only and written straight to the shared command, so the timeout applies to every
        /// later statement.
        /// </summary>
        public int CommandTimeout { set { _SqlCommand.CommandTimeout = value; } }


        protected const string strC_ParameterDigit = "00";
        /// <summary>クエリ実行を破綻させるようなエラーが起きたらtrue。</summary>
        public bool p_bol_ExecuteFailure { get; protected set; }
        /// <summary>
        /// Cache of the text last joined by the p_str_SQL getter.
        /// </summary>
        protected string cls_str_SQL { get; set; }//SQL文
        /// <summary>
        /// Read on each access, so a change to class_Developer_LorviDor.bol_SQL_Console takes
        /// effect at once.
        /// </summary>
        protected static bool bolC_Console { get { return class_Developer_LorviDor.bol_SQL_Console; } }
        /// <summary>Exception message you catched</summary>
        public string p_str_Error { get; set; }
        /// <summary>Execute SQL Query. End-User can write / Stack-Inheritly</summary>
        public string p_str_SQL { 
            get {
                // Example: setting "select *" and then "from T" before reading gives both lines,
                // each followed by a newline; a second read returns the cached string while the
                // queue is already empty.
                if (cls_strb_Query.Length == 0) {
                    for (int idx = 0; idx < cls_list_str_FreeSQL.Count; idx++)
                        cls_strb_Query.AppendLine(cls_list_str_FreeSQL[idx]);
                    cls_str_SQL = cls_strb_Query.ToString();
                    cls_list_str_FreeSQL.Clear();
                    return cls_str_SQL;
                }
                return cls_str_SQL;
            }
            set {
                // A write after a read discards the built text, so the next read joins only the
                // lines queued since that read.
                if (cls_strb_Query.Length > 0)
                    cls_strb_Query = new System.Text.StringBuilder();
                cls_list_str_FreeSQL.Add(value);
            }
        }

        public void Init_SQL([System.Runtime.CompilerServices.CallerLineNumber]int lineNumber = 0, [System.Runtime.CompilerServices.CallerMemberName] string caller = null, [System.Runtime.CompilerServices.CallerFilePath]string file = null) {
            // Queues an SQL line comment for the call site, such as
            // --Orders.cs[00042]09:15:03.120'Save'--, so that logged statements can be traced; the
            // compiler fills the three caller parameters.
            p_str_SQL = string.Format("--{0}[{1}]{2}'{3}'--", System.IO.Path.GetFileName(file), lineNumber.ToString("00000"), System.DateTime.Now.ToString("HH:mm:ss.fff"), caller);
        }
        /// <summary>Insert_OR_Update_Sql_Server のために添加する要素</summary>
        /// <param name="str_ColumnName">項目名：ノーマライズされているならそのまま貼り付けてもいい、[],''は必要とみなすだけ</param>
        /// <param name="obj_Value">値</param>
        /// <param name="_SqlDbType">System.Data.SqlDbType ,デフォルトNVarChar</param>
        public void Insert_Update(string str_ColumnName, object obj_Value, SqlDbType _SqlDbType=SqlDbType.NVarChar)
        {
            // Starting a column set also drops any cached built text, as the p_str_SQL setter
            // does.
            if (cls_strb_Query.Length > 0)
                cls_strb_Query = new System.Text.StringBuilder();
            // Brackets are stripped and then re-added, so "Name", "[Name]" and "[Name" all become
            // "[Name]".
            cls_list_str_ColumnName.Add("[" + str_ColumnName.Trim(new char[] { '[' }).Trim(new char[] { ']' }) + "]");
            cls_aryl_Value.Add(obj_Value);
            cls_list_SqlDbType.Add(_SqlDbType);
        }
        /// <summary>
        /// With no query text it consumes the lines queued through p_str_SQL; with no args the text
        /// is used verbatim, so braces need no escaping; otherwise string.Format fills {0}, {1} and
        /// so on.
        /// </summary>
        private string QF(string str_Query, params object[] args) {
            if (str_Query == null)
                return p_str_SQL;
            if (args.Length == 0)
                return str_Query;
            return string.Format(str_Query, args); 
        }
        /// <summary>
        /// -2 is the only failure value; -1 from ExecuteNonQuery, for example under SET NOCOUNT ON,
        /// still counts as success.
        /// </summary>
        public bool bol_SQL(string str_Query = null, params object[] args) {
            return (int_SQL(str_Query, args) != -2);
        }
        public int int_SQL(string str_Query = null, params object[] args) {
            // The work is the local function func, which is passed with this method's MethodBase
            // to class_GalveVia_Aggregate.T_FunctionWatch, and that call's result is returned.
            return class_GalveVia_Aggregate.T_FunctionWatch(func, MethodBase.GetCurrentMethod());
            int func() {
                p_str_Error = null;
                _SqlCommand.CommandText = QF(str_Query, args);
                // Once any earlier statement has failed, no further statement is executed through
                // this object; the text is only logged.
                if (p_bol_ExecuteFailure)
                {
                    class_Developer_LorviDor.Console_Write("p_bol_ExecuteFailure=true / Skip.\r\n\r\n" + _SqlCommand.CommandText);
                    return -2;
                }
                try
                {
                    int int_Count = _SqlCommand.ExecuteNonQuery();
                    if (bolC_Console)
                        class_Developer_LorviDor.Console_Write(
                        "bol_SQL Success. (" + int_Count.ToString() + ")" +
                        "\r\n\r\n" +
                        _SqlCommand.CommandText);
                    p_str_Error = null;
                    return int_Count;
                }
                catch (System.Exception ex)
                {
                    // Setting the flag makes all later calls skip, so a partly failed transaction
                    // goes no further.
                    p_bol_ExecuteFailure = true;
                    class_Developer_LorviDor.Console_Write(
                        "bol_SQL" +
                        "\r\n\r\n ↓Failure Query↓ \r\n\r\n" +
                        _SqlCommand.CommandText +
                        "\r\n\r\n ***** \r\n  Connection : " + _SqlConnection.ConnectionString + " \r\n",
                        ex);
                    p_str_Error = ex.Message;
                    return -2;
                }
            }
        }
        /// <summary>Insert_OR_Update_Sql_Server で添加した値をINSERT / UPDATE。</summary>
        /// <param name="str_TableName">テーブル名：ノーマライズされているならそのまま貼り付けてもいい、[],''は必要とみなすだけ</param>
        /// <param name="str_where">whereの値</param>
        /// <param name="bol_Console">更新する場合trueならエラーログ以外をコンソール出力しない</param>
        public virtual bool Insert_Update_from(string str_TableName, string str_where = null, bool bol_Console = true)
        {
            p_str_Error = null;
            return class_GalveVia_Aggregate.T_FunctionWatch(func, MethodBase.GetCurrentMethod());
            bool func() { 
                // LengthB of the longest column name sets the padding width that aligns the
                // trailing --@ comments; Max throws on an empty list, so at least one
                // Insert_Update call must come first.
                System.Collections.Generic.List<int> LIST = new System.Collections.Generic.List<int>();
                foreach (string str in cls_list_str_ColumnName)
                {
                    LIST.Add(str.LengthB());
                }
                int int_MAX = LIST.Max();
                // A null str_where selects INSERT; any other value, even an empty one, selects
                // UPDATE, with str_where placed verbatim after where.
                if (str_where == null)
                {
                    // Each assignment queues one line, and reading p_str_SQL at CommandText later
                    // joins them into the statement.
                    p_str_SQL = "insert into";
                    p_str_SQL = " " + str_TableName;
                    p_str_SQL = "(";
                    for (int int_idx = 0; int_idx < cls_list_str_ColumnName.Count; int_idx++)
                    {
                        string str_SQL = " " + cls_list_str_ColumnName[int_idx];
                        if (int_idx + 1 < cls_list_str_ColumnName.Count)
                            str_SQL += ", ";
                        else
                            str_SQL += "  ";
                        // Example: if LengthB is 4 for [Id] and 6 for [Name], [Id] gets two extra
                        // spaces, so both comments start in the same column.
                        for (int int_idx2 = 0; int_idx2 < int_MAX - cls_list_str_ColumnName[int_idx].LengthB(); int_idx2++)
                            str_SQL += " ";
                        // SqlDbType.Udt marks a value that is written into the SQL text through
                        // ToString instead of being sent as a parameter.
                        if (cls_list_SqlDbType[int_idx] != SqlDbType.Udt)
                        {
                            // The --@nn comment shows the value in logs, and newlines are removed
                            // because the comment only lasts to the end of its line. A null value
                            // is switched to Udt so that it is written as a literal null and no
                            // parameter is added.
                            p_str_SQL = str_SQL + "--@" + int_idx.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[int_idx] == null ? "null" : cls_aryl_Value[int_idx].ToString().Replace("\r", "").Replace("\n", ""));
                            if (cls_aryl_Value[int_idx] == null)
                                cls_list_SqlDbType[int_idx] = SqlDbType.Udt;
                        }
                        else
                            p_str_SQL = str_SQL;
                    }
                    p_str_SQL = ")";
                    // OUTPUT inserted.* returns the new rows, which Fill loads into
                    // cls_dttb_Result.
                    p_str_SQL = "output";
                    p_str_SQL = " inserted.*";
                    p_str_SQL = "values";
                    string str_Values = " (";
                    // Example: the values 5, null and a Udt-typed "getdate()" give " ( @00, null,
                    // getdate()," before Right_Delete(1) and " )" form the last line.
                    for (int int_idx = 0; int_idx < cls_list_str_ColumnName.Count; int_idx++)
                        if (cls_list_SqlDbType[int_idx] != SqlDbType.Udt)
                            str_Values += " @" + int_idx.ToString(strC_ParameterDigit) + ",";
                        else
                            str_Values += " " + (cls_aryl_Value[int_idx] == null ? "null" : cls_aryl_Value[int_idx].ToString()) + ",";
                    p_str_SQL = str_Values.Right_Delete(1) + " )";
                }
                else
                {
                    p_str_SQL = "update";
                    p_str_SQL = " " + str_TableName;
                    p_str_SQL = "set";
                    for (int int_idx = 0; int_idx < cls_list_str_ColumnName.Count; int_idx++)
                    {
                        string str_SQL = " " + cls_list_str_ColumnName[int_idx] + " = ";

                        // Unlike the INSERT branch, this branch checks for null directly, so a
                        // null value is written as a literal null in the same pass.
                        if (cls_list_SqlDbType[int_idx] != SqlDbType.Udt && cls_aryl_Value[int_idx] != null)
                            str_SQL += "@" + int_idx.ToString(strC_ParameterDigit);
                        else
                            str_SQL += cls_aryl_Value[int_idx] == null ? "null" : cls_aryl_Value[int_idx].ToString();

                        if (int_idx + 1 < cls_list_str_ColumnName.Count)
                            str_SQL += ", ";
                        else
                            str_SQL += "  ";
                        for (int int_idx2 = 0; int_idx2 < int_MAX - cls_list_str_ColumnName[int_idx].LengthB(); int_idx2++)
                            str_SQL += " ";
                        if (cls_list_SqlDbType[int_idx] != SqlDbType.Udt)
                        {
                            p_str_SQL = str_SQL + " --@" + int_idx.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[int_idx] == null ? "null" : cls_aryl_Value[int_idx].ToString().Replace("\r", "").Replace("\n", ""));
                            // The null-to-Udt switch keeps the parameter loop below from adding an
                            // @nn parameter for a null value.
                            if (cls_aryl_Value[int_idx] == null)
                                cls_list_SqlDbType[int_idx] = SqlDbType.Udt;
                        }
                        else
                            p_str_SQL = str_SQL;
                    }
                    p_str_SQL = "output";
                    // OUTPUT returns the old and new column values side by side in each row of
                    // cls_dttb_Result.
                    p_str_SQL = " deleted.*, inserted.* ";
                    p_str_SQL = "where";
                    p_str_SQL = " " + str_where;
                }

                try
                {
                    // Reading p_str_SQL here joins the queued lines and empties the queue.
                    _SqlCommand.CommandText = p_str_SQL;
                    // The skip still runs the finally block, so queued columns are cleared even
                    // when nothing executes.
                    if (p_bol_ExecuteFailure)
                    {
                        class_Developer_LorviDor.Console_Write("p_bol_ExecuteFailure=true / Skip.\r\n\r\n" + _SqlCommand.CommandText);
                        return false;
                    }
                    for (int idx = 0; idx < cls_list_str_ColumnName.Count; idx++)
                    {
                        switch (cls_list_SqlDbType[idx])
                        {
                        case SqlDbType.Udt:
                            continue;
                        case SqlDbType.Image:
                            // Image parameters are sized from the byte array length, so an
                            // Image-typed value must be a byte[]; any other type throws here and
                            // lands in the catch.
                            _SqlCommand.Parameters.Add("@" + idx.ToString(strC_ParameterDigit), cls_list_SqlDbType[idx], ((byte[])cls_aryl_Value[idx]).Length).Value = cls_aryl_Value[idx];
                            continue;
                        default:
                            _SqlCommand.Parameters.Add("@" + idx.ToString(strC_ParameterDigit), cls_list_SqlDbType[idx]).Value = cls_aryl_Value[idx];
                            continue;
                        };
                    }
                    // Fill is used rather than ExecuteNonQuery because the OUTPUT clause returns
                    // rows; its count is the number of rows loaded.
                    using (System.Data.SqlClient.SqlDataAdapter SqlDataAdapter = new System.Data.SqlClient.SqlDataAdapter(_SqlCommand))
                    {
                        cls_dttb_Result = new System.Data.DataTable();
                        Int32 int_count = SqlDataAdapter.Fill(cls_dttb_Result);
                        // Success is logged only when both the global switch and bol_Console are
                        // true.
                        if (bolC_Console & bol_Console)
                            class_Developer_LorviDor.Console_Write(
                                "Insert_Update_from Success. (" + int_count.ToString() + ")" +
                                "\r\n\r\n" +
                                p_str_SQL);
                        return true;
                    }
                }
                catch (System.Exception ex)
                {
                    p_bol_ExecuteFailure = true;
                    // With bol_Console false the failure is not logged either, but the flag and
                    // p_str_Error are still set.
                    if (bol_Console)
                        class_Developer_LorviDor.Console_Write(
                            "Insert_Update_from " +
                            "\r\n\r\n ↓Failure Query↓ \r\n\r\n" +
                            p_str_SQL +
                            "\r\n\r\n ***** \r\n  Connection : " + _SqlConnection.ConnectionString + " \r\n",
                            ex);
                    p_str_Error = ex.Message;
                    return false;
                }
                finally
                {
                    // Clearing all pending state on success, failure or skip readies the object
                    // for the next Insert_Update sequence; the new builder makes the next
                    // p_str_SQL read start from an empty queue.
                    cls_list_str_ColumnName.Clear();
                    cls_aryl_Value.Clear();
                    cls_list_SqlDbType.Clear();
                    cls_strb_Query = new System.Text.StringBuilder();
                    _SqlCommand.Parameters.Clear();
                }
            }
        }
        /// <summary>
        /// Returns the filled table, or null on a skip or a failure; after a failure p_str_Error
        /// holds the message.
        /// </summary>
        public DataTable dttb_SQL_Select(string str_Query = null, params object[] args) {
            p_str_Error = null;
            cls_dttb_Result = new System.Data.DataTable();
            return class_GalveVia_Aggregate.T_FunctionWatch(func, MethodBase.GetCurrentMethod());
            System.Data.DataTable func() {
                using (System.Data.SqlClient.SqlDataAdapter SqlDataAdapter = new System.Data.SqlClient.SqlDataAdapter(_SqlCommand))
                {
                    // CommandType is set to Text on each call because every method shares the same
                    // command.
                    _SqlCommand.CommandType = CommandType.Text;
                    _SqlCommand.CommandText = QF(str_Query, args);
                    if (p_bol_ExecuteFailure)
                    {
                        class_Developer_LorviDor.Console_Write("p_bol_ExecuteFailure=true / Skip.\r\n\r\n" + _SqlCommand.CommandText);
                        return null;
                    }
                    try
                    {
                        Int32 int_count = SqlDataAdapter.Fill(cls_dttb_Result);
                        if (bolC_Console)
                            class_Developer_LorviDor.Console_Write(
                                "Success. (" + int_count.ToString() + ")" +
                                "\r\n\r\n" +
                                str_Query);
                        return cls_dttb_Result;
                    }
                    catch (System.Exception ex)
                    {
                        p_bol_ExecuteFailure = true;
                        class_Developer_LorviDor.Console_Write(
                            "↓Failure Query↓ \r\n\r\n" +
                            _SqlCommand.CommandText +
                            "\r\n\r\n ***** \r\n  Connection : " + _SqlConnection.ConnectionString + " \r\n",
                            ex);
                        p_str_Error = ex.Message;
                        return null;
                    }
                }
            }
        }

        ///==========
        public class_SQL_Tran(string ConnectionString)
        {
            // The command is created once and reused by every execution method.
            this._SqlConnection = new SqlConnection(ConnectionString);
            this._SqlCommand = this._SqlConnection.CreateCommand();
            try
            {
                _SqlConnection.Open();
                // The transaction name carries a millisecond timestamp, and all statements on
                // _SqlCommand run inside this transaction.
                _TRAN = _SqlConnection.BeginTransaction("class_SQL_Tran_" + System.DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                _SqlCommand.Transaction = _TRAN;
                p_bol_ExecuteFailure = false;
            }
            catch (System.Exception e) {
                // A failed open or begin is not rethrown; it sets p_bol_ExecuteFailure so every
                // execution method skips.
                class_Developer_LorviDor.Console_Write(e);
                p_bol_ExecuteFailure = true;
            }
        }

        /// <summary>
        /// Unlike the public Commit, this neither sets rollbackedValue nor disposes.
        /// </summary>
        void System.Data.IDbTransaction.Commit() { _TRAN.Commit(); }

        /// <summary>
        /// Commits the database transaction.
        /// </summary>
        public bool Commit()
        {
            // It commits even when p_bol_ExecuteFailure is set; either way the finally disposes
            // the connection, so the object cannot run further statements.
            try
            {
                _TRAN.Commit();
                // Marking the transaction done stops the Rollback inside Dispose from touching it;
                // if Commit throws, the flag stays false and Dispose attempts a rollback.
                rollbackedValue = true;
                return true;
            }
            catch (System.Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// Rolls back a transaction from a pending state.
        /// </summary>
        public void Rollback()
        {
            // Delegates to Rollback(true), which acts only once.
            Rollback(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Runs once; disposing without a prior Commit rolls the transaction back, so leaving a
            // using block without Commit discards the work.
            if (!this.disposedValue)
            {
                if (disposing)
                {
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

        private bool disposedValue = false;

        private bool rollbackedValue = false;

        /// <summary>
        /// Rollback(false) only marks the transaction as done, without calling
        /// SqlTransaction.Rollback.
        /// </summary>
        protected virtual void Rollback(bool rollbacking)
        {
            if (!this.rollbackedValue)
            {
                if (rollbacking)
                {
                    try
                    {
                        // A failed rollback is only logged, and the transaction is still marked as
                        // rolled back.
                        _TRAN.Rollback();
                    }
                    catch (System.Exception ex)
                    {
                        class_Developer_LorviDor.Console_Write(ex);
                    }
                }
                rollbackedValue = true;
            }
        }
    }
}
