/*
 * Builds and runs SQL Server statements through one connection-string builder, keeping state from
 * one call to the next. Text is queued line by line through p_str_SQL and joined on the first
 * read. Query methods either take their text directly or fall back to that queued text.
 * Insert_Update queues column, value and type triples, and Insert_Update_from turns them into an
 * annotated insert or update with an output clause, binds them, runs it and always clears the
 * queue. Most query methods log failures, store the message in p_str_Error and return null, false
 * or -2. The nested class_EditInterface fills a table, lets callers edit it and writes changes
 * back.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Reflection;
using qm = VALMEVIO.Standard_SQL_Query.QueryMR;
using dc = VALMEVIO.class_GalveVia_Aggregate;

namespace VALMEVIO {
	public class class_SQL  {

		protected const string strC_ParameterDigit = "00";

		/// <summary>
		/// Filled only by the p_str_ConnectionString setter and reset when that value is blank;
		/// bol_Restore reads the database name from here.
		/// </summary>
		public struct_DatabaseElement cls_s_DB;

		/// <summary>
		/// Column metadata for every table, loaded only by the string constructor when the console
		/// flag is on; Insert_Update_from uses it to annotate each column line.
		/// </summary>
		private DataTable dttb_AllColumns;

		protected static bool bolC_Console { get { return class_Developer_LorviDor.bol_SQL_Console; } }

		public bool p_bol_Standby { get; set; }

		/// <summary>
		/// The connection string exactly as passed in, while p_str_ConnectionString returns the
		/// builder's normalized text; dttb_GetSchema and str_DBCC_Check use this raw copy.
		/// </summary>
		string str_ConnectionString;
		public string p_str_ConnectionString {
			get {
				return scs_Connection.ConnectionString;
			}
			// The builder parses the value first, so a malformed string throws before any field
			// here changes.
			set {
				scs_Connection.ConnectionString = value;
				str_ConnectionString = value;
				p_bol_Standby = !string.IsNullOrWhiteSpace(value);

				if (p_bol_Standby) {
					cls_s_DB.p_str_Server = scs_Connection.DataSource;
					cls_s_DB.p_str_DataBase = scs_Connection.InitialCatalog;
					cls_s_DB.p_str_User = scs_Connection.UserID;
					cls_s_DB.p_str_Password = scs_Connection.Password;
				}
				else
					cls_s_DB = new struct_DatabaseElement();
			}
		}

		/// <summary>
		/// Declared below the property, but field initializers run before any constructor body, so
		/// the setter always finds a builder.
		/// </summary>
		public SqlConnectionStringBuilder scs_Connection = new SqlConnectionStringBuilder();

		/// <summary>
		/// Row count returned by the last successful Fill in dts_SQL_Select.
		/// </summary>
		public int p_int_Fill_Result { get; set; }

		/// <summary>
		/// Stored in the builder, so changing it rewrites the connection string; dts_SQL_Select and
		/// int_SQL also use it as the command timeout.
		/// </summary>
		public int p_int_Timeout {
			get { return scs_Connection.ConnectTimeout; }
			set { scs_Connection.ConnectTimeout = value; }
		}

		/// <summary>
		/// Message of the last caught exception; several methods reset it to null on success.
		/// </summary>
		public string p_str_Error { get; set; }

		protected string cls_str_SQL { get; set; }

		/// <summary>
		/// These three lists run in parallel: index i in each describes one queued column, and a
		/// type of Udt marks a value written inline rather than bound.
		/// </summary>
		protected List<string> cls_list_str_ColumnName = new List<string>();

		protected System.Collections.ArrayList cls_aryl_Value = new System.Collections.ArrayList();

		protected List<SqlDbType> cls_list_SqlDbType = new List<SqlDbType>();

		protected List<string> cls_list_str_FreeSQL = new List<string>();

		/// <summary>
		/// Non-empty means the queued lines were already joined; the next append discards it so the
		/// next read rebuilds.
		/// </summary>
		protected StringBuilder cls_strb_Query = new StringBuilder();

		/// <summary>
		/// Hold the results of the last Insert_Update_from or dttb_SQL_SelectWhere.
		/// </summary>
		public DataSet cls_dts_Result = new DataSet();

		public DataTable cls_dttb_Result = new DataTable();

		public class_SQL() { }
		/// <summary>
		/// The timeout is applied after the connection string, so it overrides any Connect Timeout
		/// inside that string.
		/// </summary>
		public class_SQL(string str_ConnectionString, int int_Timeout = 30) {
			this.p_str_ConnectionString = str_ConnectionString;
			this.p_int_Timeout = int_Timeout;

			// A failure here is logged by dttb_SQL_Select and leaves dttb_AllColumns null, which
			// turns annotation off.
			if (class_Developer_LorviDor.bol_SQL_Console)
				this.dttb_AllColumns = this.dttb_SQL_Select(qm.GetColumnNameList_AllTables);
		}

		/// <summary>
		/// Writes append a line; the first read joins and consumes the queue, and later reads
		/// return the cached text until the next write. Setting "update" and then " T" reads back
		/// as "update" and " T" on separate lines; a later write starts a new statement.
		/// </summary>
		public string p_str_SQL {
			set {
				if (cls_strb_Query.Length > 0)
					cls_strb_Query = new StringBuilder();

				cls_list_str_FreeSQL.Add(value);
			}
			get {
				if (cls_strb_Query.Length == 0) {
					for (var a = 0;a < cls_list_str_FreeSQL.Count;a++)
						cls_strb_Query.AppendLine(cls_list_str_FreeSQL[a]);

					cls_str_SQL = cls_strb_Query.ToString();

					cls_list_str_FreeSQL.Clear();

					return cls_str_SQL;
				}
				else
					return cls_str_SQL;
			}
		}

		/// <summary>
		/// Queues a SQL comment naming the caller, such as "-- Orders.cs[42]Save --"; with a
		/// MethodBase, the namespace and type are added before the member name.
		/// </summary>
		public void Init_SQL([System.Runtime.CompilerServices.CallerFilePath] string FilePath = null, [System.Runtime.CompilerServices.CallerLineNumber] int LineNumber = 0,[System.Runtime.CompilerServices.CallerMemberName] string MemberName = null, MethodBase mb = null) {
			if(mb == null) {
				this.p_str_SQL = string.Format("-- {0}[{1}]{2} --", Path.GetFileName(FilePath), LineNumber, MemberName);
				return;
			}

			this.p_str_SQL = string.Format("-- {0}[{1}]{2}.{3}.{4} --", Path.GetFileName(FilePath), LineNumber, mb.DeclaringType.Namespace, mb.DeclaringType.Name, MemberName);
		}

		public MethodBase p_mb_SQL { set{ this.p_str_SQL = "-- " + class_Developer_LorviDor.fnInfo(value) + " --"; } }

		/// <summary>
		/// CR/LF at both ends are trimmed before formatting, so literal braces in Query must be
		/// doubled.
		/// </summary>
		public void str_SQL(string Query, params object[] obj_Args) {
			p_str_SQL = string.Format(Query.Trim('\r', '\n'), obj_Args);
		}

		/// <summary>
		/// Leading "[" and trailing "]" are stripped and then re-added, so "Name" and "[Name]" both
		/// become "[Name]".
		/// </summary>
		public void Insert_Update(string str_ColumnName, object obj_Value, SqlDbType _SqlDbType = SqlDbType.NVarChar) {
			if(cls_strb_Query.Length > 0)
				cls_strb_Query = new StringBuilder();

			cls_list_str_ColumnName.Add("[" + str_ColumnName.Trim('[').Trim(']') + "]");

			// A null is stored as the text "null" with type Udt, so it is written into the
			// statement inline and never bound.
			if (obj_Value == null) {
				cls_aryl_Value.Add("null");
				cls_list_SqlDbType.Add(SqlDbType.Udt);
				return;
			}

			cls_aryl_Value.Add(obj_Value);
			cls_list_SqlDbType.Add(_SqlDbType);
		}

		/// <summary>
		/// A null str_where produces an insert; otherwise an update whose where clause is appended
		/// verbatim. The output clause makes the statement return rows, which land in
		/// cls_dts_Result and cls_dttb_Result.
		/// </summary>
		public virtual bool Insert_Update_from(string str_TableName, string str_where= null, bool bol_Console = true) {
			var intColNameMaxLength = new List<int>();

			foreach (var i in cls_list_str_ColumnName)
				intColNameMaxLength.Add(i.LengthB());
			
			// Longest column name, used to pad each line into aligned columns; with nothing
			// queued, Max throws before the try block, so the queue is left as it is.
			var aryLength = intColNameMaxLength.Max();

			var narrow_MaxLength = 0;
			var ary_Dttb_Info = new Dictionary<string, string>();

			// Matches rows by table name after the same ToLower and ToNarrow on both sides. Each
			// column gets text such as "[nvarchar 100 50 NN]", where NN marks a non-nullable
			// column.
			if (class_Developer_LorviDor.bol_SQL_Console && dttb_AllColumns != null) {
					var ary_Dttb_Table_Info = dttb_AllColumns.AsEnumerable().Where(
						w => w.Field<string>("table_name").ToLower().ToNarrow() == str_TableName.ToLower().ToNarrow()).Select(
						s => new { column_name = s.Field<string>("column_name").ToLower().ToNarrow(),
							info = string.Format("[{0} {1} {2}{3}]", s["data_type"],s["length"],s["prec"], s.Field<int>("isnullable") == 1 ? "" : " NN")
					}
					).ToArray();

				intColNameMaxLength = new List<int>();
				
				foreach (var i in ary_Dttb_Table_Info) {
					try {
						// A duplicate column name makes Add throw; it is logged and skipped, so
						// the first entry wins.
						ary_Dttb_Info.Add(i.column_name, i.info);
						intColNameMaxLength.Add(i.info.LengthB());
                       
                    } catch (Exception e) { class_Developer_LorviDor.Console_Write(i.column_name + " / " + i.info, e); }
                }


                // Pad width for the annotations: the longest text plus one, or 1 when the table
                // was not found.
                narrow_MaxLength = intColNameMaxLength.DefaultIfEmpty().Max() + 1;
			}

			if (str_where == null) {
				p_str_SQL =  "insert into";
				p_str_SQL =  " " + str_TableName;
				p_str_SQL =  "(";
				for(var i = 0;i < cls_list_str_ColumnName.Count; i++){
					var column_str = " " + cls_list_str_ColumnName[i];
					var column_tr = "--";
					column_tr +=
						class_Developer_LorviDor.bol_SQL_Console && dttb_AllColumns != null
						? (ary_Dttb_Info.TryGetValue(cls_list_str_ColumnName[i].ToLower().ToNarrow().Delete("[", "]"), out var info) ? info : "")
						.PadRight(narrow_MaxLength)
						: "";

					if (i + 1 < cls_list_str_ColumnName.Count)
						column_str += ", ";
					else
						column_str += "  ";

					for (var j = 0; j < aryLength - cls_list_str_ColumnName[i].LengthB(); j++)
						column_str += " ";

					// The bound value is echoed after "--@nn" as a trailing comment. CR and LF are
					// removed because a line break would end the comment and turn the rest of the
					// value into SQL.
					if (cls_list_SqlDbType[i] != SqlDbType.Udt) {
						p_str_SQL = column_str + column_tr
							+ "--@" + i.ToString(strC_ParameterDigit)+ " "
							+ (cls_aryl_Value[i] == null ? "null"
							: cls_aryl_Value[i].ToString().Replace("\r", "").Replace("\n", ""));

						// A null that entered the list without going through Insert_Update is
						// switched to Udt, so the values list writes it inline and the binding
						// loop skips it.
						if (cls_aryl_Value[i] == null)
							cls_list_SqlDbType[i] = SqlDbType.Udt;
					}
					else {
						p_str_SQL = column_str + column_tr;
					}
				}

				p_str_SQL = ")";
				// "output inserted.*" makes Fill receive the inserted rows, giving dts a first
				// table.
				p_str_SQL = "output";
				p_str_SQL = " inserted.*";
				p_str_SQL =  "values";
				// With three columns where the second is null, this builds " ( @00, null, @02,"
				// before Right_Delete(1) and " )" finish it.
				var str = " (";
				for(var i = 0;i < cls_list_str_ColumnName.Count;i++)
					if(cls_list_SqlDbType[i] != SqlDbType.Udt)
						str = str + " @" + i.ToString(strC_ParameterDigit)+ ",";
					else
						str = str + " " + (cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString())+ ",";

				p_str_SQL = str.Right_Delete(1) + " )";
			}
			else {
				// Each line reads " [Col] = @nn" or " [Col] = null"; the output clause returns the
				// old and new column values side by side for each updated row.
				p_str_SQL =  "update";
				p_str_SQL =  " " + str_TableName;
				p_str_SQL =  "set";
				for(var i = 0;i < cls_list_str_ColumnName.Count; i++) {
					var str = " " + cls_list_str_ColumnName[i] + " = ";

					var column_tr = "--";
					column_tr +=
						class_Developer_LorviDor.bol_SQL_Console && dttb_AllColumns != null
						? (ary_Dttb_Info.TryGetValue(cls_list_str_ColumnName[i].ToLower().ToNarrow().Delete("[", "]"), out var info) ? info : "")
						.PadRight(narrow_MaxLength)
						: "";

					if (cls_list_SqlDbType[i] != SqlDbType.Udt)
						str = str + "@" + i.ToString(strC_ParameterDigit);
					else
						str += cls_aryl_Value[i] == null ? "null" : cls_aryl_Value[i].ToString();

					if (i + 1 < cls_list_str_ColumnName.Count)
						str += ", ";
					else
						str += "  ";

					for (var j = 0; j < aryLength - cls_list_str_ColumnName[i].LengthB(); j++)
						str += " ";

					if (cls_list_SqlDbType[i] != SqlDbType.Udt) {
						p_str_SQL = str + column_tr + " --@" + i.ToString(strC_ParameterDigit) + " " + (cls_aryl_Value[i] == null ? "null"
							: cls_aryl_Value[i].ToString().Replace("\r", "").Replace("\n", ""));

						if (cls_aryl_Value[i] == null)
							cls_list_SqlDbType[i] = SqlDbType.Udt;
					}
					else {
						p_str_SQL = str + column_tr;
					}
				}

				p_str_SQL = "output";
				p_str_SQL = " deleted.*, inserted.* ";
				p_str_SQL = "where";
				p_str_SQL = " " + str_where;
			}

			try {
				using (var sqlCon = new SqlConnection(p_str_ConnectionString)) {
					// Reading p_str_SQL here joins the queued lines; the catch block below logs
					// the same cached text.
					using (var sqlCom = new SqlCommand(p_str_SQL, sqlCon)) {
						for(var i = 0;i < cls_list_str_ColumnName.Count; i++) {
							switch (cls_list_SqlDbType[i]) {
								// Udt entries were written inline, so they get no parameter.
								case SqlDbType.Udt:
									break;
								// Image values must be byte[]; the array length becomes the
								// parameter size, and any other type throws and is reported as a
								// failure.
								case SqlDbType.Image:
									sqlCom.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]
										, ((byte[])cls_aryl_Value[i]).Length).Value = cls_aryl_Value[i];
									break;

								default:
									sqlCom.Parameters.Add("@" + i.ToString(strC_ParameterDigit), cls_list_SqlDbType[i]).Value = cls_aryl_Value[i];
									break;
							}
						}

						using (var sqlAdp = new SqlDataAdapter(sqlCom)) {
							sqlCon.Open();
							var dts = new DataSet();
							var int_Fill = sqlAdp.Fill(dts);
							cls_dts_Result = dts;
							cls_dttb_Result = dts.Tables[0];

							if (bolC_Console & bol_Console)
								class_Developer_LorviDor.Console_Write("Insert_Update_from Success. (" + int_Fill + ")" + Environment.NewLine + Environment.NewLine + p_str_SQL);

							return true;
						}
					}
				}
			}
			catch (Exception e) {
				// The logged connection string has its password masked by
				// str_ConnectionString_ForLog.
				if (bol_Console) class_Developer_LorviDor.Console_Write( "Insert_Update_from " + Environment.NewLine + Environment.NewLine + " ↓Failure Query↓ "
						+ Environment.NewLine + Environment.NewLine + p_str_SQL
						+ Environment.NewLine + Environment.NewLine + " ***** " + Environment.NewLine
						+ "  Connection : " + str_ConnectionString_ForLog(p_str_ConnectionString) + " " + Environment.NewLine, e);

				p_str_Error = e.Message;
				return false;
			}
			finally {
				// Runs after success and failure alike, so the next Insert_Update always starts
				// with an empty queue.
				cls_list_str_ColumnName.Clear();
				cls_aryl_Value.Clear();
				cls_list_SqlDbType.Clear();
				cls_strb_Query = new StringBuilder();
			}

		}

		/// <summary>
		/// Discards queued columns without running anything; lines queued through p_str_SQL are
		/// left in place.
		/// </summary>
		public void Insert_Update_ReSet() {
			cls_list_str_ColumnName = new List<string>();
			cls_aryl_Value.Clear();
			cls_list_SqlDbType.Clear();

			cls_strb_Query = new StringBuilder();

		}

		/// <summary>
		/// Returns false when class_ArgsCheck rejects the value. Otherwise it returns true as soon
		/// as int_CountString finds any of the five keywords in the upper-cased value.
		/// </summary>
		protected bool bol_SQL_keyword(string str_Value) {
			if (!(new class_ArgsCheck("str_SQL_WordCheck").bol_string_check(str_Value)))
				return false;

			var ary_keywords = new List<string>();
			ary_keywords.Add("CURRENT_TIMESTAMP");
			ary_keywords.Add("GETDATE");
			ary_keywords.Add("GETUTCDATE");
			ary_keywords.Add("DATEADD");
			ary_keywords.Add("SELECT");

			foreach(var a in ary_keywords)
				if (str_Value.ToUpper().int_CountString(a) > 0)
					return true;
			return false;
		}

		/// <summary>
		/// Returns null when the server, user or password fails class_ArgsCheck; the database name
		/// is not checked, and AttachDBFilename is set only when given.
		/// </summary>
		public static string str_SQL_Server_ConnectionString(string str_Server_Name, string str_DataBase_Name, string str_User_Name, string str_User_Pass, int int_Connect_Timeout = 30, string AttachDBFilename = null) {
			if (!(new class_ArgsCheck("str_SQL_Server_ConnectionString")	.bol_check(str_Server_Name, str_User_Name, str_User_Pass)))
				return null;

			var scs = new SqlConnectionStringBuilder();
			scs.DataSource = str_Server_Name;
			scs.InitialCatalog = str_DataBase_Name;
			scs.UserID = str_User_Name;
			scs.Password = str_User_Pass;
			scs.ConnectTimeout = int_Connect_Timeout;
			if (!string.IsNullOrEmpty(AttachDBFilename))
				scs.AttachDBFilename = AttachDBFilename;

			return scs.ConnectionString;
		}

		/// <summary>
		/// Replaces a non-empty password with asterisks for logging; null is parsed as empty, and
		/// unparseable input returns an empty string so the catch blocks that call this do not
		/// throw again.
		/// </summary>
		protected static string str_ConnectionString_ForLog(string str_Connection) {
			try {
				var scs = new SqlConnectionStringBuilder(str_Connection ?? string.Empty);
				if (!string.IsNullOrEmpty(scs.Password))
					scs.Password = "*****";

				return scs.ConnectionString;
			}
			catch (Exception) {
				return string.Empty;
			}
		}

		/// <summary>
		/// Bracket-quotes an identifier and doubles closing brackets: "a]b" becomes "[a]]b]". Null
		/// passes through.
		/// </summary>
		private static string str_QuoteName(string str_Name) {
			return str_Name == null ? null : "[" + str_Name.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Doubles single quotes for a string literal: "O'Neil" becomes "O''Neil".
		/// </summary>
		private static string str_EscapeLiteral(string str_Value) {
			return str_Value == null ? null : str_Value.Replace("'", "''");
		}

		/// <summary>
		/// db is filled inside the lambda and returned only when class_Developer_LorviDor.Try
		/// reports true; otherwise the result is null. Fill opens and closes the connection itself.
		/// </summary>
		public DataTable dttb_exec_StoredProcedure(string str_ProcedureName, class_dttb_exec_Parameters cls_p = null) {
			DataTable db = new DataTable();

			if (class_Developer_LorviDor.Try(() => {
				using (var sqlCon = new SqlConnection(this.p_str_ConnectionString)) {
					using (var sqlCom = new SqlCommand(str_ProcedureName, sqlCon)) {
						using (var sqlAdp = new SqlDataAdapter(sqlCom)) {
							sqlCom.CommandType = CommandType.StoredProcedure;
							if (cls_p != null)
								sqlCom.Parameters.AddRange(cls_p.sqc.ToArray());

							sqlAdp.Fill(db);
							return true;
						}
					}
				}
			}, MethodBase.GetCurrentMethod()
			)) return db;
			else return null;

		}

		public class class_dttb_exec_Parameters {
			public List<SqlParameter> sqc = new List<SqlParameter>();

			public class_dttb_exec_Parameters() { }
			public class_dttb_exec_Parameters(string parameterName, object value) {
				sqc.Add(new SqlParameter(parameterName, value));
			}

			public void Add(string s ,object o) {
				sqc.Add(new SqlParameter(s, o));

			}
		}

		/// <summary>
		/// A null query falls back to the queued p_str_SQL text and consumes it. Without args the
		/// query is used unformatted, so braces need no escaping; with args it goes through
		/// string.Format.
		/// </summary>
		private string QF(string str_Query, params object[] args) {
			if (str_Query == null)
				return p_str_SQL;
			else
				if (args.Length == 0)
					return str_Query;
				else
					return string.Format(str_Query, args);
		}

		/// <summary> SELECT </summary>
		public DataSet dts_SQL_Select(string str_Query = null, params object[] args) {
			// Fill opens and closes the connection itself. Success sets p_int_Fill_Result and
			// clears p_str_Error; failure always logs, whatever the console flag, and returns
			// null.
			return dc.T_FunctionWatch<DataSet>(() => {
				str_Query = QF(str_Query, args);

				using (var sqlCon = new SqlConnection()) {
					using (var sqlAdp = new SqlDataAdapter()) {
						using (var sqlCom = new SqlCommand()) {
							sqlCon.ConnectionString = p_str_ConnectionString;
							sqlCom.Connection = sqlCon;
							sqlCom.CommandType = CommandType.Text;
							sqlCom.CommandText = str_Query;
							sqlCom.CommandTimeout = this.p_int_Timeout;
							var dts = new DataSet();
							sqlAdp.SelectCommand = sqlCom;
							try {
								p_int_Fill_Result = sqlAdp.Fill(dts);
								if (bolC_Console) class_Developer_LorviDor.Console_Write("Success. (" + p_int_Fill_Result + ")" + Environment.NewLine + Environment.NewLine + str_Query);
								p_str_Error = null;
								return dts;
							}
							catch (Exception e) {
								class_Developer_LorviDor.Console_Write( "↓Failure Query↓ "
										+ Environment.NewLine + Environment.NewLine + sqlCom.CommandText
										+ Environment.NewLine + Environment.NewLine + " ***** " + Environment.NewLine
										+ "  Connection : " + str_ConnectionString_ForLog(p_str_ConnectionString) + " " + Environment.NewLine, e);
								p_str_Error = e.Message;
								return null;
							}
						}
					}
				}
			}, "SQL_Select");
		}

		public DataTable dttb_SQL_Select(string str_Query = null, params object[] args) {
			try {
				// A null DataSet or one with no tables throws here, and the exception is caught,
				// so callers see null in both cases.
				return dts_SQL_Select(str_Query, args).Tables[0];
			}
			catch (Exception e) {
				class_Developer_LorviDor.Console_Write(e);
				return null;
			}
		}

		public DataTable dttb_SQL_SelectWhere(string TableName, string ColumnName, object Value, SqlDbType ValueSqlDbType ) {
			string str_Query = string.Format("select * from {0} where {1} = @ThisValue", TableName, ColumnName);

			try {
				using (var sqlCon = new SqlConnection(p_str_ConnectionString)) {
					using (var sqlCom = new SqlCommand(str_Query, sqlCon)) {
						sqlCom.Parameters.Add("@ThisValue", ValueSqlDbType).Value = Value;
						using (var sqlAdp = new SqlDataAdapter(sqlCom)) {
							sqlCon.Open();
							var dts = new DataSet();
							sqlAdp.Fill(dts);
							cls_dts_Result = dts;
							cls_dttb_Result = dts.Tables[0];
							return cls_dttb_Result;
						}
					}
				}
			}
			catch (Exception e) {
				if (bolC_Console) class_Developer_LorviDor.Console_Write( "Insert_Update_from " + Environment.NewLine + Environment.NewLine + " ↓Failure Query↓ "
						+ Environment.NewLine + Environment.NewLine + str_Query
						+ Environment.NewLine + Environment.NewLine + " ***** " + Environment.NewLine
						+ "  Connection : " + str_ConnectionString_ForLog(p_str_ConnectionString) + " " + Environment.NewLine, e);

				p_str_Error = e.Message;
				return null;
			}
		}




		public DataRow dtr_SQL_Select(string str_Query = null, params object[] args) {
			try {
				// An empty result throws on Rows[0] and returns null, so null means either failure
				// or no rows.
				return dts_SQL_Select(str_Query, args).Tables[0].Rows[0];
			}
			catch (Exception e) {
				class_Developer_LorviDor.Console_Write(e);

				return null;
			}
		}

		/// <summary>
		/// FillSchema with SchemaType.Source returns the table's columns and key information
		/// without reading rows.
		/// </summary>
		public DataTable dttb_GetSchema(string str_TableOrViewName) {
			var str_Method = "dttb_GetSchema";
			var str_Query = "select * from " + str_TableOrViewName;

			return dc.T_FunctionWatch<DataTable>(() => {
				using (var sqlCon = new SqlConnection(this.p_str_ConnectionString)) {
					using (var sqlAdp = new SqlDataAdapter(str_Query, sqlCon)) {
						try {
							var dttb = new DataTable();
							dttb = sqlAdp.FillSchema(dttb, SchemaType.Source);
							if (bolC_Console) class_Developer_LorviDor.Console_Write( str_Method +" Success. (" + this.p_int_Fill_Result + ")" + Environment.NewLine + Environment.NewLine + str_Query);
							this.p_str_Error = null;
							return dttb;
						}
						catch (Exception e) {
							class_Developer_LorviDor.Console_Write(str_Method + " " + Environment.NewLine + Environment.NewLine + " ↓Failure Query↓ "
									+ Environment.NewLine + Environment.NewLine + str_Query
									+ Environment.NewLine + Environment.NewLine + " ***** " + Environment.NewLine
									+ "  Connection : " + str_ConnectionString_ForLog(this.str_ConnectionString) + " " + Environment.NewLine, e);
							this.p_str_Error = e.Message;
							return null;
						}
					}
				}
			}, str_Method);
		}

		/// <summary>
		/// The cast is an unboxing cast and needs the exact type. SQL NULL (DBNull) or a mismatch
		/// returns null: count(*) yields an int, so asking for long returns null.
		/// </summary>
		public T? SQL_Result_OneCell<T>(string str_Query = null, params object[] args) where T : struct {
			try {
				return (T)dts_SQL_Select(str_Query, args).Tables[0].Rows[0][0];
			}
			catch (Exception e) {
				class_Developer_LorviDor.Console_Write(e);
				return null;
			}
		}

		/// <summary>
		/// Same rule as above, but returns Default on failure or no rows, and accepts reference
		/// types as well.
		/// </summary>
		public T SQL_Result_OneCell2<T>(T Default,string str_Query = null, params object[] args) {
			try {
				return (T)dts_SQL_Select(str_Query, args).Tables[0].Rows[0][0];
			}
			catch (Exception e) {
				class_Developer_LorviDor.Console_Write(e);
				return Default;
			}
		}

		/// <summary>
		/// A SQL NULL comes back as DBNull.Value; null means failure or no rows.
		/// </summary>
		public object SQL_Result_OneCell(string str_Query = null, params object[] args) {
			try {
				return dts_SQL_Select(str_Query, args).Tables[0].Rows[0][0];
			}
			catch (Exception e) {
				class_Developer_LorviDor.Console_Write(e);
				return null;
			}
		}

		/// <summary>
		/// Any count other than -2 counts as success, including the -1 that ExecuteNonQuery returns
		/// for statements other than insert, update and delete.
		/// </summary>
		public bool bol_SQL(string str_Query = null, params object[] args) {
			return int_SQL(str_Query, args) != -2;
		}

		/// <summary> error : return -2; </summary>
		public int int_SQL(string str_Query = null, params object[] args) {
			// -2 is used because ExecuteNonQuery itself only returns -1 or a count of zero or
			// more. It is returned when dc.IsNullOrWhiteSpace reports true for the query and
			// connection string, or when execution throws.
			return dc.T_FunctionWatch<int>(() => {
				str_Query = QF(str_Query, args);

				if (dc.IsNullOrWhiteSpace(str_Query, p_str_ConnectionString))
					return -2;

				using (var sqlCon = new SqlConnection()) {
					sqlCon.ConnectionString = p_str_ConnectionString;

					using (var sqlCom = sqlCon.CreateCommand()) {
						sqlCom.CommandText = str_Query;
						sqlCom.CommandTimeout = this.p_int_Timeout;
						try {
							sqlCon.Open();
							var int_Affect_rows = sqlCom.ExecuteNonQuery();
							
							if (bolC_Console) class_Developer_LorviDor.Console_Write("bol_SQL Success. (" + int_Affect_rows + ")" + Environment.NewLine + Environment.NewLine + sqlCom.CommandText);
							this.p_str_Error = null;
							return int_Affect_rows;
						}
						catch (Exception e) {
							class_Developer_LorviDor.Console_Write("bol_SQL" + Environment.NewLine + Environment.NewLine + " ↓Failure Query↓ "
									+ Environment.NewLine + Environment.NewLine + sqlCom.CommandText
									+ Environment.NewLine + Environment.NewLine + " ***** " + Environment.NewLine
									+ "  Connection : " + str_ConnectionString_ForLog(sqlCon.ConnectionString) + " " + Environment.NewLine, e);
							this.p_str_Error = e.Message;
							return -2;
						}
					}
				}
			}, "int_SQL");
		}

		public bool bol_BackUp(string str_ToPath = null, bool SINGLE_USER = false) {

			// Runs against master with the same server and credentials, because a database cannot
			// be backed up or restored through a connection to itself.
			var scs = new SqlConnectionStringBuilder(scs_Connection.ConnectionString);
			scs.InitialCatalog = "master";
			var sql = new class_SQL(scs.ConnectionString, 30);

			if (string.IsNullOrEmpty(str_ToPath))
				str_ToPath = dc.p_str_GetPath_DeskTop + scs_Connection.InitialCatalog + ".bak";

			// Rolls back other sessions' open transactions, then immediately returns the database
			// to multi-user, both before the backup starts.
			if (SINGLE_USER) {
				sql.bol_SQL("ALTER DATABASE {0} SET SINGLE_USER WITH ROLLBACK IMMEDIATE", str_QuoteName(scs_Connection.InitialCatalog));
				sql.bol_SQL("ALTER DATABASE {0} SET MULTI_USER", str_QuoteName(scs_Connection.InitialCatalog));
			}

			// For catalog Sales this runs BACKUP DATABASE [Sales] TO DISK = '…Sales.bak' WITH
			// FORMAT, NAME = 'Full Backup of Sales'.
			return sql.bol_SQL("BACKUP DATABASE {0} TO DISK = '{1}' WITH FORMAT, NAME = 'Full Backup of {2}'", str_QuoteName(scs_Connection.InitialCatalog), str_EscapeLiteral(str_ToPath), str_EscapeLiteral(scs_Connection.InitialCatalog));
		}

		/// <summary>
		/// Takes the database name from cls_s_DB, which only the p_str_ConnectionString setter
		/// fills; WITH REPLACE overwrites an existing database of that name.
		/// </summary>
		public bool bol_Restore(string str_FromPath, bool SINGLE_USER = false) {
			var sql = new class_SQL(new SqlConnectionStringBuilder(scs_Connection.ConnectionString) { InitialCatalog = "master" }.ConnectionString);

			if (SINGLE_USER) {
				sql.bol_SQL("ALTER DATABASE {0} SET SINGLE_USER WITH ROLLBACK IMMEDIATE", str_QuoteName(cls_s_DB.p_str_DataBase));
				sql.bol_SQL("ALTER DATABASE {0} SET MULTI_USER", str_QuoteName(cls_s_DB.p_str_DataBase));
			}

			return sql.bol_SQL("RESTORE DATABASE {0} FROM DISK = N'{1}' WITH REPLACE", str_QuoteName(cls_s_DB.p_str_DataBase), str_EscapeLiteral(str_FromPath));
		}

		public List<string> strL_GetTableNameList() {
			// A failed query leaves dttb null, so the loop throws a NullReferenceException to the
			// caller.
			var dttb = this.dttb_SQL_Select(string.Format(qm.GetTableList));
			var ary = new List<string>();
			foreach (DataRow item in dttb.Rows)
				ary.Add(item[0].ToString());

			return ary;
		}

		public List<string> strL_GetColumnNameList(string str_TableName) {
			var dttb = this.dttb_SQL_Select(string.Format(qm.GetColumnNameList, str_TableName));

			var ary = new List<string>();

			foreach (DataRow item in dttb.Rows) 
				ary.Add(item["column_name"].ToString());

			return ary;
		}

		public List<string> strL_GetLogicalColumnNameList(string str_TableName) {
			var dttb = this.dttb_SQL_Select(string.Format(qm.GetLogicalColumnNameList, str_TableName));

			var ary = new List<string>();

			foreach (DataRow item in dttb.Rows) 
				ary.Add(item[0].ToString());

			return ary;
		}

		/// <summary>
		/// Pairs physical and logical column names by position and returns null when the counts
		/// differ. With Id mapped to Code, the line reads "[Id] as 'Code'", or "[Id] as 'Code_Id'"
		/// with AddPhysicalName. The "go" lines are batch separators for client tools, so the
		/// script cannot run as a single command.
		/// </summary>
		public string str_GetQuery_LogicalView(string str_TableName, bool AddPhysicalName = false) {
			var lv = "lv_" + str_TableName;

			var c = this.strL_GetColumnNameList(str_TableName);
			var c1 = this.strL_GetLogicalColumnNameList(str_TableName);

			if (c.Count != c1.Count)
				return null;

			var sb = new class_Standard_Instance.StringBuilder_MR();

			sb.AppendLine("if exists (select 1 from sysobjects where id = object_id('{0}'))", lv);
			sb.AppendLine(" drop view " + lv);
			sb.AppendLine("go");
			sb.AppendLine("");
			sb.AppendLine("create view " + lv);
			sb.AppendLine("as");
			sb.AppendLine(" select");

			for (var i = 0; i < c.Count; i++){
				if (AddPhysicalName)
					sb.Append("  [{0}] as '{1}_{2}'", c[i], c1[i], c[i]);
				else {
					sb.Append("  [{0}] as '{1}'", c[i], c1[i]);
				}

				// Adds a comma after every column except the last; the bare AppendLine below ends
				// the last line.
				if(c.Count - 1 != i)
				sb.AppendLine(",");
			}
			sb.AppendLine();
			sb.AppendLine(" from " + str_TableName);
			
			sb.AppendLine("go");

			return sb.ToString();
		}

		/// <summary>
		/// Overwrites LogicalView.sql on the desktop using code page 932, then optionally opens it
		/// through dc.int_ProcessStart.
		/// </summary>
		public void fn_CreateText_LogicalView_ToDesktop(bool ShowNotepad = false) {
			var str_Path = dc.p_str_GetPath_DeskTop + "LogicalView.sql";

			using (var sr = new StreamWriter(str_Path, false, Encoding.GetEncoding(932))) {
				sr.WriteLine(this.str_GetQuery_LogicalView(false));
			}

			if (ShowNotepad)
				dc.int_ProcessStart("notepad", str_Path);
		}

		/// <summary>
		/// Covers every user table in sysobjects, in name order. A table whose name counts do not
		/// match still adds an empty line plus the separator.
		/// </summary>
		public string str_GetQuery_LogicalView(bool AddPhysicalName = false) {
			var dttb = this.dttb_SQL_Select("select * from sysobjects where xtype = 'u' order by name");

			if (!dttb.IsReady(1))
				return null;

			var sb = new StringBuilder();
			foreach (DataRow nr in dttb.Rows) {
				sb.AppendLine(this.str_GetQuery_LogicalView(nr["name"].ToString(), AddPhysicalName));
				sb.AppendLine(" -- /////////////////////////////////////////////////////////");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Runs CHECKDB twice: first through a reader that prints each MessageText to the console,
		/// then through dttb_SQL_Select. It returns the first message whose RefDbId is 0, or null
		/// on any failure, including a RefDbId column that is not smallint.
		/// </summary>
		public string str_DBCC_Check(string str_DB_Name) {

			using (var sqlCon = new SqlConnection()) {
				using (var sqlCom = sqlCon.CreateCommand()) {
					sqlCon.ConnectionString = this.str_ConnectionString ?? this.p_str_ConnectionString;
					sqlCom.CommandText = "DBCC CHECKDB(" + str_DB_Name + ") WITH TABLERESULTS, ALL_ERRORMSGS";
					try {
						sqlCon.Open();
						var sr = sqlCom.ExecuteReader();

						while (sr.Read())
							Console.WriteLine(sr["MessageText"]);
					}
					catch (Exception e) {
						class_Developer_LorviDor.Console_Write("bol_SQL" + Environment.NewLine + Environment.NewLine + " ↓Failure Query↓ "
								+ Environment.NewLine + Environment.NewLine + sqlCom.CommandText
								+ Environment.NewLine + Environment.NewLine + " ***** " + Environment.NewLine
								+ "  Connection : " + str_ConnectionString_ForLog(sqlCon.ConnectionString) + " " + Environment.NewLine, e);
						p_str_Error = e.Message;
					}
				}
			}

			var dttb = dttb_SQL_Select("DBCC CHECKDB(" + str_DB_Name + ") WITH TABLERESULTS, ALL_ERRORMSGS");
			string str;
			try {
				str = dttb.AsEnumerable().Where(w => w.Field<Int16>("RefDbId") == 0).Select(s => s.Field<string>("MessageText")).ToArray()[0];
			}
			catch (Exception e) {
				class_Developer_LorviDor.Console_Write("str_DBCC_Check", e);
				str = null;
			}

			return str;
		}

		public static int int_dttb_max(DataTable dttb_Target, string str_ColumnName) {
			// The DataTable filter keeps every row holding the column's maximum: values 3, 7, 7
			// give two rows, and the first one's 7 is parsed. An empty table returns 0.
			var ary_Row = dttb_Target.Select(str_ColumnName + " = max(" + str_ColumnName + ")");

			foreach (var dtr in ary_Row)
				return dc.int_Parse(dtr[str_ColumnName].ToString());

			return 0;
		}

		public static DataRow[] dtr_dtt_LIKE(DataTable dttb_Target, string str_ColumnName, string str_Search) {
			// Only quotes are escaped, so * and % in the search text still act as filter
			// wildcards.
			return dttb_Target.Select(str_ColumnName + " like '%" + str_EscapeLiteral(str_Search) + "%'");
		}

		public static int int_dtt_Count(DataTable dttb_Target, string str_ColumnName, string str_Search) {
			// Compares ToString output exactly, so DBNull turns into "" and searching "" counts
			// both nulls and empty strings.
			return dttb_Target.AsEnumerable().Where(w => w[str_ColumnName].ToString() == str_Search).Select(x => x).Count();
		}

		public static IEnumerable<string> strI_GO_SplitSqlStatements(string str_Query) {
			// IgnorePatternWhitespace drops the spaces inside the pattern, so a separator is a
			// line holding only GO, in any case, optionally followed by a "--" comment. "select
			// 1", a "go" line and "select 2" give two statements; "GO 5" is not split.
			return Regex.Split(str_Query, @"^\s*GO\s* ($ | \-\- .*$)", RegexOptions.Multiline | RegexOptions.IgnorePatternWhitespace | RegexOptions.IgnoreCase)
				.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x.Trim('\r', '\n', ' '));
		}

		/// <summary>
		/// cls_dttb_Edit is filled from a select, and SqlCommandBuilder builds the insert, update
		/// and delete commands when Save runs. Update and delete commands need the select to return
		/// a primary key or unique column.
		/// </summary>
		public class class_EditInterface : IDisposable{
			public DataTable cls_dttb_Edit;

			private SqlConnection sqlCon;
			private SqlDataAdapter sqlAdp;
			private SqlCommandBuilder sqlcomb;
			private class_SQL sql;

			public int UpdateBatchSize { get { return sqlAdp.UpdateBatchSize; } set { sqlAdp.UpdateBatchSize = value; } }

			/// <summary>
			/// An empty query falls back to c.p_str_SQL and consumes its queued lines. A failed
			/// Fill is logged and leaves the table empty instead of throwing.
			/// </summary>
			public class_EditInterface(class_SQL c, string str_SelectQuery = null) {
				if(string.IsNullOrWhiteSpace(str_SelectQuery))
					str_SelectQuery = c.p_str_SQL;

				this.sql = c;
				this.cls_dttb_Edit = new DataTable();
				this.sqlCon = new SqlConnection(c.p_str_ConnectionString);
				this.sqlAdp = new SqlDataAdapter(str_SelectQuery, sqlCon);
				this.sqlcomb = new SqlCommandBuilder(sqlAdp);
				this.UpdateBatchSize = 200;
				// Makes the generated commands bracket table and column names.
				this.sqlcomb.QuotePrefix = "[";
                this.sqlcomb.QuoteSuffix = "]";
                



				try {
					sqlAdp.Fill(this.cls_dttb_Edit);

				} catch (Exception e) { class_Developer_LorviDor.Console_Write("class_EditInterface", e); }
				
				// A zero-row update would make Update throw DBConcurrencyException; marking the
				// row skipped lets the rest continue. Single-row batches also log every field
				// value of the failed row.
				sqlAdp.RowUpdated += delegate (object s, SqlRowUpdatedEventArgs e) {
					if (e.RecordsAffected == 0) {
						e.Status = UpdateStatus.SkipCurrentRow;
						if (e.Errors != null) {
							var sb = new StringBuilder();

							sb.AppendLine(e.Command.CommandText);

							if (e.RowCount == 1) {
								for (var i = 0; i < e.Row.ItemArray.Count(); i++)
									sb.AppendLine(e.Row[i].ToString());
							}

							class_Developer_LorviDor.Console_Write(sb.ToString(), e.Errors);
						}
					}
				};
			}

			/// <summary>
			/// A positive argument replaces the batch size, 200 by default; the result is the count
			/// from Update.
			/// </summary>
			public int Save(int int_QueryExecutePerformance = -1) {
				if (int_QueryExecutePerformance > 0)
					UpdateBatchSize = int_QueryExecutePerformance;

				return dc.T_FunctionWatch<int>(() => {
				return sqlAdp.Update(cls_dttb_Edit);
				}, "Save");
			}

			/// <summary>
			/// Copies every row of cls_dttb_Edit into TableName with explicit identity values, one
			/// command per row. Each command switches IDENTITY_INSERT on, inserts and switches it
			/// off. Inside this method dc names a DataColumn and hides the dc alias.
			/// </summary>
			public int IDENTITY_INSERT(string TableName) {
				var cols = this.sql.dttb_GetSchema(TableName).Columns;

				var str_insertQuery = "insert into " + TableName + " (";

				foreach (DataColumn dc in cols) {
					str_insertQuery += dc.ColumnName + ",";
				}

				str_insertQuery = str_insertQuery.Right_Delete(1) + ") values (";

				foreach (DataColumn dc in cols) {
					str_insertQuery += "@" + dc.ColumnName + ",";
				}

				str_insertQuery = str_insertQuery.Right_Delete(1) + ");";

				// The connection stays open until Dispose; calling this method a second time
				// throws because Open is called on a connection that is already open.
				sqlCon.Open();

				foreach (DataRow dr in this.cls_dttb_Edit.Rows) {

					using (SqlCommand cmdInsert = new SqlCommand("SET IDENTITY_INSERT " + TableName + " ON; "
						+ str_insertQuery + " SET IDENTITY_INSERT " + TableName + " OFF;"
						, sqlCon)) {
						foreach (DataColumn dc in cols) {
							cmdInsert.Parameters.AddWithValue(("@" + dc.ColumnName), dr[dc.ColumnName]);
						}
						cmdInsert.ExecuteNonQuery();
					}
				}
				return 0;
			}

			/// <summary>
			/// Repeated Dispose calls do nothing after the first; with no finalizer, the disposing
			/// argument is always true.
			/// </summary>
			private bool disposedValue = false;
			protected virtual void Dispose(bool disposing) {
				if (!this.disposedValue) {
					if (disposing) {
						this.cls_dttb_Edit.Dispose();
						this.sqlCon.Dispose();
						this.sqlAdp.Dispose();
						this.sqlcomb.Dispose();
					}

					this.disposedValue = true;
				}
			}

			#region IDisposable Support
			
			public void Dispose() {
				this.Dispose(true);
			}
			#endregion

		}

		/// <summary>
		/// A value type, so setting properties through the cls_s_DB field changes that field in
		/// place; it holds the password exactly as parsed.
		/// </summary>
		public struct struct_DatabaseElement {
			public string p_str_Server { get; set; }
			public string p_str_DataBase { get; set; }
			public string p_str_User { get; set; }
			public string p_str_Password { get; set; }
		}
	}
}
