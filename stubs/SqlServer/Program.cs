// Stand-in for Microsoft SQL Server (the product's local DB and cloud DB), part 1 of 3: a TDS 7.4 server on 127.0.0.1 that
// keeps one SQLite file per database in a data folder and runs each statement the product sends there.
//   dotnet SqlServer.dll --port 14330 --data <dir> --sa <password> [--users <file>] [--init NAME=schema.sql ...]
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStandIn;

/// <summary>
/// Main reads its arguments as flag and value pairs and makes sure the data folder holds a master
/// database file. For each --init NAME=FILE whose database doesn't exist yet, it creates the
/// database and runs the script's GO-separated batches through a Session on it; if any batch
/// recorded an error, it deletes the new file and exits with 1. It then accepts connections on the
/// loopback address without end, running each client on its own background thread. A Session holds
/// one login's SQLite connection, opened with helper functions, a TSQL collation and temporary
/// sys_* views, and turns each statement or RPC into SQLite calls, writing the reply tokens to its
/// output. Identity counters are shared by all sessions through a locked static map.
/// </summary>
static class Program
{
    public static string Data, Sa, Users;

    static int Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        int port = 14330; var inits = new List<string>();
        for (int i = 0; i + 1 < args.Length; i += 2)
            switch (args[i])
            {
                case "--port": port = int.Parse(args[i + 1]); break;
                case "--data": Data = Path.GetFullPath(args[i + 1]); break;
                case "--sa": Sa = args[i + 1]; break;
                case "--users": Users = Path.GetFullPath(args[i + 1]); break;
                case "--init": inits.Add(args[i + 1]); break;
            }
        if (Data == null || Sa == null)
        {
            Console.Error.WriteLine("usage: SqlServer --port N --data DIR --sa PASSWORD [--users FILE] [--init NAME=FILE.sql ...]");
            return 2;
        }
        Directory.CreateDirectory(Data);
        Users ??= Path.Combine(Data, "users.txt");
        if (Session.DbFile("master") == null) using (var m = new SqliteConnection("Data Source=" + Path.Combine(Data, "master.sqlite") + ";Pooling=False")) m.Open();
        foreach (var init in inits)
        {
            string name = init[..init.IndexOf('=')], file = init[(init.IndexOf('=') + 1)..];
            if (Session.DbFile(name) != null) continue;
            var s = new Session("master");
            s.Batch("CREATE DATABASE " + Tsql.Q(name));
            s.Batch("USE " + Tsql.Q(name));
            foreach (var batch in Regex.Split(File.ReadAllText(file), @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                if (!string.IsNullOrWhiteSpace(batch)) s.Batch(batch);
            s.Close();
            if (s.Errors.Count > 0)
            {
                Console.Error.WriteLine(file + ":\n" + string.Join("\n", s.Errors));
                File.Delete(Session.DbFile(name));
                return 1;
            }
        }
        var l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        Console.WriteLine("listening 127.0.0.1:" + port);
        while (true)
        {
            var c = l.AcceptTcpClient();
            c.NoDelay = true;
            new Thread(new Client(c).Run) { IsBackground = true }.Start();
        }
    }
}

/// <summary>Result of one SQLite statement.</summary>
sealed class Res
{
    public List<string> Names = new(), Decl = new();
    public List<object[]> Rows = new();
    public int Changes;
}

/// <summary>One login's state: current database (an open SQLite connection), transaction, SET options.</summary>
sealed class Session
{
    public string Db;
    public SqliteConnection C;
    public W O = new();
    public List<string> Errors = new();
    int tranCount, proc;
    long tranId;
    bool fmtOnly, noCount;
    static long tranIds;
    static readonly Dictionary<string, long> Idents = new();
    Dictionary<string, string> names = new();
    HashSet<string> objects = new();
    long namesVer = -1;
    bool namesFresh;

    public Session(string db) { var f = DbFile(db); C = Open(f); Db = Path.GetFileNameWithoutExtension(f); }

    public void Close() { C?.Dispose(); C = null; }

    public static string DbFile(string name) =>
        Directory.GetFiles(Program.Data, "*.sqlite").FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));

    public static bool CheckLogin(string user, string pass) =>
        user.Equals("sa", StringComparison.OrdinalIgnoreCase) ? pass == Program.Sa
        : File.Exists(Program.Users) && File.ReadAllLines(Program.Users).Any(l => l.IndexOf(':') is var i && i > 0
            && l[..i].Trim().Equals(user, StringComparison.OrdinalIgnoreCase) && l[(i + 1)..] == pass);

    // ---- values -------------------------------------------------------------------------------------------------
    public static string DtS(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    public static bool IsDt(string s) => Regex.IsMatch(s, @"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$");
    public static DateTime Dt(object v) => v is DateTime d ? d
        : DateTime.TryParse(Str(v), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d
        : DateTime.TryParseExact(Str(v), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d
        : throw new SqlErr(241, "Conversion failed when converting date and/or time from character string.");
    public static string Str(object v) => v switch
    {
        null => null, string s => s, DateTime d => DtS(d), bool b => b ? "1" : "0",
        byte[] b => Convert.ToHexString(b), IFormattable f => f.ToString(null, CultureInfo.InvariantCulture), _ => v.ToString(),
    };
    /// <summary>
    /// The strings 'true' and 'false' give 1 and 0, and a decimal string such as '2.7' is truncated
    /// to 2. SQL Server raises error 245 when converting either kind of string to int.
    /// </summary>
    public static long Long(object v) => v switch
    {
        long l => l, bool b => b ? 1 : 0, double d => (long)d,
        string s => s.Trim().ToLowerInvariant() is "true" ? 1 : s.Trim().ToLowerInvariant() is "false" ? 0
            : long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var l) ? l
            : decimal.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var m) ? (long)m
            : throw new SqlErr(245, $"Conversion failed when converting the nvarchar value '{s}' to data type int."),
        _ => Convert.ToInt64(v, CultureInfo.InvariantCulture),
    };

    // ---- SQLite ---------------------------------------------------------------------------------------------------
    SqliteConnection Open(string file)
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString());
        c.Open();
        raw.sqlite3_db_config(c.Handle, raw.SQLITE_DBCONFIG_DQS_DML, 0, out int _);
        raw.sqlite3_db_config(c.Handle, raw.SQLITE_DBCONFIG_DQS_DDL, 0, out int _);
        c.CreateCollation("TSQL", (a, b) => string.CompareOrdinal(Tsql.Fold(a), Tsql.Fold(b)));
        c.CreateFunction("getdate", () => DtS(DateTime.Now));
        c.CreateFunction("tsql_len", (object v) => v == null ? null : (long?)Str(v).TrimEnd(' ').Length, true);
        c.CreateFunction("tsql_datetime", (object v) => v == null ? null : DtS(Dt(v)), true);
        c.CreateFunction("tsql_type", (string decl, long what) => SysType(decl)[what], true);
        c.CreateFunction("tsql_ident", (string table, string col) => Ident(c, file, table, col));
        Run(c, "PRAGMA busy_timeout = 30000");
        var types = string.Join(",", SysTypeNames.Select(n => $"('{n}',{string.Join(",", SysType(Regex.IsMatch(n, "char|binary") ? n + "(" + (n.StartsWith('n') ? 4000 : 8000) + ")" : n))})"));
        foreach (var v in new[] {
            "sys_objects AS SELECT rowid AS object_id, name COLLATE TSQL AS name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END COLLATE TSQL AS type, CASE type WHEN 'table' THEN 'USER_TABLE' ELSE 'VIEW' END AS type_desc, 1 AS schema_id, 0 AS parent_object_id, 0 AS is_ms_shipped FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite!_%' ESCAPE '!' AND name NOT LIKE '!_!_%' ESCAPE '!'",
            "sys_tables AS SELECT * FROM sys_objects WHERE type = 'U'",
            "sys_views AS SELECT * FROM sys_objects WHERE type = 'V'",
            "sys_columns AS SELECT o.object_id, p.name COLLATE TSQL AS name, p.cid + 1 AS column_id, tsql_type(p.type, 0) AS system_type_id, tsql_type(p.type, 4) AS user_type_id, tsql_type(p.type, 1) AS max_length, tsql_type(p.type, 2) AS precision, tsql_type(p.type, 3) AS scale, 1 - p.\"notnull\" AS is_nullable, p.dflt_value LIKE '%tsql_ident%' AS is_identity FROM sys_objects o JOIN pragma_table_info(o.name) p",
            $"sys_types AS SELECT column1 COLLATE TSQL AS name, column2 AS system_type_id, column6 AS user_type_id, column3 AS max_length, column4 AS precision, column5 AS scale, 1 AS is_nullable FROM (VALUES {types})",
            "sys_indexes AS SELECT o.object_id, CASE l.origin WHEN 'pk' THEN 'PK_' || o.name ELSE l.name END COLLATE TSQL AS name, CASE l.origin WHEN 'pk' THEN 1 ELSE 1 + i.rowid END AS index_id, CASE l.origin WHEN 'pk' THEN 1 ELSE 2 END AS type, CASE l.origin WHEN 'pk' THEN 'CLUSTERED' ELSE 'NONCLUSTERED' END AS type_desc, l.\"unique\" AS is_unique, l.origin = 'pk' AS is_primary_key, l.origin = 'u' AS is_unique_constraint, l.name AS sqlite_name FROM sys_tables o JOIN pragma_index_list(o.name) l JOIN main.sqlite_master i ON i.type = 'index' AND i.name = l.name",
            "sys_index_columns AS SELECT x.object_id, x.index_id, c.seqno + 1 AS index_column_id, c.cid + 1 AS column_id, c.seqno + 1 AS key_ordinal, c.\"desc\" AS is_descending_key, 0 AS is_included_column FROM sys_indexes x JOIN pragma_index_xinfo(x.sqlite_name) c WHERE c.\"key\" = 1",
            "sys_key_constraints AS SELECT name, object_id * 1000 + index_id AS object_id, object_id AS parent_object_id, CASE WHEN is_primary_key THEN 'PK' ELSE 'UQ' END COLLATE TSQL AS type, CASE WHEN is_primary_key THEN 'PRIMARY_KEY_CONSTRAINT' ELSE 'UNIQUE_CONSTRAINT' END AS type_desc, index_id AS unique_index_id, 1 AS schema_id FROM sys_indexes WHERE is_primary_key OR is_unique_constraint",
            "sys_extended_properties AS SELECT 0 AS class, 0 AS major_id, 0 AS minor_id, '' AS name, NULL AS value WHERE 0",   // none: no sp_addextendedproperty here
            "sysobjects AS SELECT name, object_id AS id, type AS xtype, type, 1 AS uid, 0 AS parent_obj FROM sys_objects",
            "syscolumns AS SELECT object_id AS id, name, column_id AS colid, system_type_id AS xtype, user_type_id AS xusertype, max_length AS length, precision AS prec, scale, is_nullable AS isnullable FROM sys_columns",
            "systypes AS SELECT name, system_type_id AS xtype, user_type_id AS xusertype, max_length AS length, precision AS prec, scale FROM sys_types" })
            Run(c, "CREATE TEMP VIEW " + v);
        return c;
    }

    static readonly string[] SysTypeNames = ["image", "text", "uniqueidentifier", "date", "tinyint", "smallint", "int", "smalldatetime", "real", "money", "datetime", "float", "ntext", "bit", "decimal", "numeric", "bigint", "varbinary", "varchar", "binary", "char", "nvarchar", "nchar", "sysname"];

    /// <summary>SQL Server's system_type_id, max_length, precision, scale, user_type_id of a declared column type.</summary>
    static long[] SysType(string decl)
    {
        var m = Regex.Match(Regex.Replace((decl ?? "").ToLowerInvariant(), @"\s+max$", "(max)"), @"^\s*(\w+)\s*(?:\(\s*(max|\d+)\s*(?:,\s*(\d+))?\s*\))?");
        string n = m.Groups[1].Value, a = m.Groups[2].Value;
        long len = a == "max" ? -1 : a == "" ? 1 : long.Parse(a), sc = m.Groups[3].Value == "" ? 0 : long.Parse(m.Groups[3].Value);
        long[] r = n switch
        {
            "image" => [34, 16, 0, 0], "text" => [35, 16, 0, 0], "uniqueidentifier" => [36, 16, 0, 0], "date" => [40, 3, 10, 0],
            "tinyint" => [48, 1, 3, 0], "smallint" => [52, 2, 5, 0], "int" => [56, 4, 10, 0], "smalldatetime" => [58, 4, 16, 0],
            "real" => [59, 4, 24, 0], "money" => [60, 8, 19, 4], "datetime" => [61, 8, 23, 3], "float" => [62, 8, 53, 0],
            "ntext" => [99, 16, 0, 0], "bit" => [104, 1, 1, 0], "bigint" => [127, 8, 19, 0],
            "decimal" or "numeric" => [n == "decimal" ? 106 : 108, a == "" || len > 28 ? 17 : len > 19 ? 13 : len > 9 ? 9 : 5, a == "" ? 18 : len, sc],
            "varbinary" => [165, len, 0, 0], "varchar" => [167, len, 0, 0], "binary" => [173, len, 0, 0], "char" => [175, len, 0, 0],
            "nvarchar" => [231, len < 0 ? -1 : len * 2, 0, 0], "nchar" => [239, len * 2, 0, 0], "sysname" => [231, 256, 0, 0],
            _ => [0, 0, 0, 0],
        };
        return [.. r, n == "sysname" ? 256 : r[0]];
    }

    /// <summary>
    /// The next identity value is one more than the larger of the column's current maximum and the
    /// last value this process handed out for the table. The seed and increment of IDENTITY(seed,
    /// increment) are skipped when the column is created, so an empty table declared
    /// IDENTITY(100,5) gets 1, then 2. SQL Server instead starts at 100 and steps by 5. The counter
    /// lives only in memory, so after a restart it starts again from the column's maximum.
    /// </summary>
    static long Ident(SqliteConnection c, string file, string table, string col)
    {
        long max = Run(c, $"SELECT max({Tsql.Q(col)}) FROM {Tsql.Q(table)}").Rows[0][0] is long m ? m : 0;
        lock (Idents)
        {
            string key = file + "|" + table.ToUpperInvariant();
            Idents.TryGetValue(key, out var cur);
            return Idents[key] = Math.Max(cur, max) + 1;
        }
    }

    static void ClearIdents(string file, string table = "")
    {
        lock (Idents) foreach (var k in Idents.Keys.Where(k => k.StartsWith(file + "|" + table.ToUpperInvariant())).ToList()) Idents.Remove(k);
    }

    public static Res Run(SqliteConnection c, string sql, IDictionary<string, object> p = null)
    {
        var db = c.Handle; var r = new Res();
        if (raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt st) != raw.SQLITE_OK) throw Fail(db);
        using (st)
        {
            if (st.IsInvalid) return r;
            for (int i = 1; i <= raw.sqlite3_bind_parameter_count(st); i++)
            {
                object v = null;
                string name = raw.sqlite3_bind_parameter_name(st, i).utf8_to_string();
                if (p == null || !p.TryGetValue(name, out v)) throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".", 15);
                _ = v switch
                {
                    null or DBNull => raw.sqlite3_bind_null(st, i),
                    string s => raw.sqlite3_bind_text(st, i, s),
                    byte[] b => raw.sqlite3_bind_blob(st, i, b),
                    double or float or decimal => raw.sqlite3_bind_double(st, i, Convert.ToDouble(v, CultureInfo.InvariantCulture)),
                    DateTime d => raw.sqlite3_bind_text(st, i, DtS(d)),
                    Guid g => raw.sqlite3_bind_text(st, i, g.ToString().ToUpperInvariant()),
                    TimeSpan t => raw.sqlite3_bind_text(st, i, t.ToString()),
                    _ => raw.sqlite3_bind_int64(st, i, Long(v)),
                };
            }
            int n = raw.sqlite3_column_count(st);
            for (int i = 0; i < n; i++)
            {
                r.Names.Add(raw.sqlite3_column_name(st, i).utf8_to_string());
                r.Decl.Add(raw.sqlite3_column_decltype(st, i).utf8_to_string());
            }
            int rc;
            while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW)
            {
                var row = new object[n];
                for (int i = 0; i < n; i++)
                    row[i] = raw.sqlite3_column_type(st, i) switch
                    {
                        raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, i),
                        raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, i),
                        raw.SQLITE_TEXT => raw.sqlite3_column_text(st, i).utf8_to_string(),
                        raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, i).ToArray(),
                        _ => null,
                    };
                r.Rows.Add(row);
            }
            if (rc != raw.SQLITE_DONE) throw Fail(db);
            r.Changes = raw.sqlite3_changes(db);
        }
        return r;
    }

    Res Run(string sql, IDictionary<string, object> p = null) => Run(C, sql, p);

    /// <summary>SQLite's error as SQL Server reports the same failure.</summary>
    static SqlErr Fail(sqlite3 db)
    {
        string m = raw.sqlite3_errmsg(db).utf8_to_string();
        Match x;
        if ((x = Regex.Match(m, "^no such (?:table|view): (?:main\\.)?(.*)$")).Success) return new SqlErr(208, $"Invalid object name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(m, "^no such column: \"?([^\"]*)")).Success) return new SqlErr(207, $"Invalid column name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(m, "^no such index: (.*)$")).Success) return new SqlErr(3701, $"Cannot drop the index '{x.Groups[1].Value}', because it does not exist or you do not have permission.", 11);
        if ((x = Regex.Match(m, "^(?:table|view|index) \"?(.*?)\"? already exists$")).Success) return new SqlErr(2714, $"There is already an object named '{x.Groups[1].Value}' in the database.");
        if ((x = Regex.Match(m, "^UNIQUE constraint failed: ([^.]*)\\.(.*)$")).Success) return new SqlErr(2627, $"Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo.{x.Groups[1].Value}'. The duplicate key columns are ({x.Groups[2].Value}).", 14);
        if ((x = Regex.Match(m, "^NOT NULL constraint failed: ([^.]*)\\.(.*)$")).Success) return new SqlErr(515, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table '{x.Groups[1].Value}'; column does not allow nulls. INSERT fails.");
        if (Regex.IsMatch(m, "^table .* has \\d+ columns but \\d+ values were supplied$|values for \\d+ columns$")) return new SqlErr(213, "Column name or number of supplied values does not match table definition.");
        if ((x = Regex.Match(m, "^near \"(.*)\": syntax error$")).Success) return new SqlErr(102, $"Incorrect syntax near '{x.Groups[1].Value}'.", 15);
        return new SqlErr(50000, m);
    }

    // ---- names: matched ignoring case and width, as the product's collation does ---------------------------------------
    Dictionary<string, string> Names()
    {
        if (namesFresh) return names;
        namesFresh = true;
        long ver = (long)Run("PRAGMA schema_version").Rows[0][0];
        if (ver == namesVer) return names;
        names = new(); objects = new();
        foreach (var r in Run("SELECT m.name, m.type, p.name FROM main.sqlite_master m LEFT JOIN pragma_table_info(m.name) p ON m.type IN ('table','view') WHERE m.type IN ('table','view','index')").Rows)
        {
            string o = (string)r[0];
            names.TryAdd(Tsql.Fold(o), o);
            if ((string)r[1] != "index") objects.Add(Tsql.Fold(o));
            if (r[2] is string col) names.TryAdd(Tsql.Fold(col), col);
        }
        namesVer = ver;
        return names;
    }

    public string Resolve(string w) => Names().TryGetValue(Tsql.Fold(w), out var r) ? r : w;
    public bool IsObject(string w) { Names(); return objects.Contains(Tsql.Fold(w)); }

    List<(string name, string type)> Cols(string table)
    {
        var r = Run($"SELECT name, type FROM pragma_table_info({Tsql.Lit(table)})").Rows.Select(x => ((string)x[0], (string)x[1])).ToList();
        return r.Count > 0 ? r : throw new SqlErr(208, $"Invalid object name '{table}'.");
    }

    // ---- batches ------------------------------------------------------------------------------------------------------
    public void Batch(string sql) => Guard(() => RunToks(Tsql.Lex(sql), sql, null), 0xFD);

    public void Rpc(string name, List<(string n, object v)> ps) => Guard(() =>
    {
        proc++;
        try
        {
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var sql = (string)ps[0].v;
                RunToks(Tsql.Lex(sql), sql, ps.Skip(2).ToDictionary(x => x.n, x => x.v, StringComparer.OrdinalIgnoreCase));
            }
            else Call(name, ps.Select(x => (x.n, x.v)).ToList());
        }
        finally { proc--; }
        // The return status sent is always 0, whereas SQL Server sends the value of the
        // procedure's RETURN.
        O.B(0x79); O.I32(0);
        O.Done(0xFE, 0, 0xE0, 0);
    }, 0xFE);

    void Guard(Action a, int doneToken)
    {
        try { a(); }
        catch (Exception e) { Error(e); O.Done(doneToken, 2, 0, 0); }
        if (!O.AnyDone) O.Done(0xFD, 0, 0, 0);
    }

    void Error(Exception e)
    {
        var x = e as SqlErr ?? (e.InnerException as SqlErr) ?? new SqlErr(50000, e.Message);
        Errors.Add(x.Num + ": " + x.Message);
        O.Error(x.Num, x.Cls, x.Message);
    }

    // a failing statement reports its error and the batch goes on with the next one, as most SQL Server errors do
    void RunToks(List<Tok> toks, string src, IDictionary<string, object> p)
    {
        foreach (var st in Tsql.Split(toks))
            try { Exec(st, src, p); }
            catch (Exception e) { Error(e); O.Done(proc > 0 ? 0xFF : 0xFD, 2, 0, 0); }
    }

    void Done(int cmd, long count = -1) => O.Done(proc > 0 ? 0xFF : 0xFD, count >= 0 && !noCount ? 0x10 : 0, cmd, Math.Max(count, 0));

    void Send(List<string> names, List<string> types, List<object[]> rows)
    {
        if (names.Count == 0) return;
        var tt = names.Select((_, i) => TT.Of(types[i], rows, i)).ToArray();
        O.B(0x81); O.U16(names.Count);
        for (int i = 0; i < names.Count; i++) { O.I32(0); O.U16(1); tt[i].Info(O); O.BStr(names[i]); }
        foreach (var row in rows) { O.B(0xD1); for (int i = 0; i < tt.Length; i++) tt[i].Val(O, row[i]); }
    }

    void Exec(List<Tok> t, string src, IDictionary<string, object> p)
    {
        namesFresh = false;
        string w1 = t.Count > 1 ? t[1].S.ToUpperInvariant() : "";
        switch (t[0].S.ToUpperInvariant())
        {
            case "SELECT": case "WITH": Generic(t, p, 0xC1); break;
            case "INSERT":
                if (!t[1].Is("INTO")) t.Insert(1, new Tok(TK.W, "INTO"));
                Dml(t, p, 0xC3, 2);
                break;
            case "UPDATE": Dml(t, p, 0xC5, 1); break;
            case "DELETE":
                if (!t[1].Is("FROM")) t.Insert(1, new Tok(TK.W, "FROM"));
                Dml(t, p, 0xC4, 2);
                break;
            case "TRUNCATE":
                {
                    string table = Resolve(Last(t, 2, out _));
                    Run("DELETE FROM " + Tsql.Q(table));
                    ClearIdents(C.DataSource, table);
                    Done(0);
                    break;
                }
            case "DROP":
                if (w1 == "INDEX")
                {
                    int on = Tsql.Find(t, 2, "ON");
                    var parts = t.Skip(2).Take((on < 0 ? t.Count : on) - 2).Where(x => !x.Op(".")).ToList();
                    Run("DROP INDEX " + Tsql.Q(Resolve(on < 0 ? parts[^1].S : parts[0].S)));
                }
                else if (w1 is "PROC" or "PROCEDURE") Run("DELETE FROM __procs WHERE name = " + Tsql.Lit(Last(t, 2, out _)));
                else Run(Tsql.Tr(t, this));
                Done(0);
                break;
            case "CREATE": Create(t, src); Done(0); break;
            case "ALTER":
                // ALTER DATABASE is accepted and changes nothing, unlike in SQL Server.
                if (w1 != "DATABASE") Run(Tsql.Tr(t, this));
                Done(0);
                break;
            case "EXEC": case "EXECUTE": Exec(t, p); break;
            case "BACKUP": case "RESTORE": Backup(t); Done(0); break;
            case "USE": Use(Last(t, 1, out _)); break;
            case "SET":
                // Only FMTONLY and NOCOUNT take effect; any other SET option is accepted and
                // ignored.
                if (w1 == "FMTONLY") fmtOnly = t[2].Is("ON");
                if (w1 == "NOCOUNT") noCount = t[2].Is("ON");
                break;
            case "BEGIN":
                if (w1 is "TRAN" or "TRANSACTION") { BeginTran(); Done(0); }
                break;
            case "COMMIT": EndTran(true, false); Done(0); break;
            case "ROLLBACK": EndTran(false, false); Done(0); break;
            // PRINT sends nothing back, whereas SQL Server returns its text to the client as an
            // informational message.
            case "END": case "GO": case "PRINT": break;
            default: throw new SqlErr(102, $"Incorrect syntax near '{t[0].S}'.", 15);
        }
    }

    /// <summary>Last part of the dotted name starting at t[i]; end is the index after it.</summary>
    static string Last(List<Tok> t, int i, out int end)
    {
        if (t[i].Is("TABLE")) i++;
        string n = t[i].S;
        while (i + 2 < t.Count && t[i + 1].Op(".")) { i += 2; n = t[i].S; }
        end = i + 1;
        return n;
    }

    void Generic(List<Tok> t, IDictionary<string, object> p, int cmd)
    {
        var hints = new List<string>();
        var r = Run(Tsql.Tr(t, this, hints), p);
        if (r.Names.Count > 0)
        {
            if (fmtOnly) r.Rows.Clear();
            bool useHints = hints.Count == r.Names.Count && !hints.Contains("*");
            Send(r.Names, r.Decl.Select((d, i) => (useHints ? hints[i] : null) ?? d).ToList(), r.Rows);
            Done(0xC1, r.Rows.Count);
        }
        else Done(cmd, r.Changes);
    }

    // INSERT/UPDATE/DELETE; an OUTPUT clause becomes RETURNING (and a read of the old rows for deleted.* of an UPDATE)
    void Dml(List<Tok> t, IDictionary<string, object> p, int cmd, int nameAt)
    {
        if (fmtOnly) return;
        int o = Tsql.Find(t, nameAt, "OUTPUT");
        if (o < 0) { Generic(t, p, cmd); return; }
        string table = Resolve(Last(t, nameAt, out _));
        int e = Tsql.Find(t, o, "VALUES", "SELECT", "DEFAULT", "WHERE", "FROM");
        if (e < 0) e = t.Count;
        var items = Tsql.Commas(t, o + 1, e).Select(it =>
        {
            int dot = it.FindIndex(x => x.Op("."));
            string src = it[0].S.ToLowerInvariant(), col = it[dot + 1].S;
            string alias = it.Count > dot + 2 ? it[^1].S : col;
            return (src, col: col == "*" ? "*" : Resolve(col), alias);
        }).ToList();
        var body = t.Take(o).Concat(t.Skip(e)).ToList();
        var cols = Cols(table);
        string list = string.Join(", ", cols.Select(c => Tsql.Q(c.name)));
        Dictionary<long, object[]> old = null;
        bool tx = cmd == 0xC5 && items.Any(x => x.src == "deleted") && tranCount == 0;
        if (tx) Run("SAVEPOINT tsql_output");
        try
        {
            if (cmd == 0xC5 && items.Any(x => x.src == "deleted"))
            {
                int w = Tsql.Find(body, 1, "WHERE");
                old = Run($"SELECT rowid, {list} FROM {Tsql.Q(table)} " + (w < 0 ? "" : Tsql.Emit(body, w, body.Count, this)), p).Rows.ToDictionary(r => (long)r[0]);
            }
            var res = Run(Tsql.Tr(body, this) + " RETURNING rowid, " + list, p);
            var names = new List<string>(); var types = new List<string>(); var rows = res.Rows.Select(_ => new List<object>()).ToList();
            foreach (var (src, col, alias) in items)
                for (int c = 0; c < cols.Count; c++)
                {
                    if (col != "*" && cols[c].name != col) continue;
                    names.Add(col == "*" ? cols[c].name : alias); types.Add(cols[c].type);
                    for (int r = 0; r < rows.Count; r++)
                        rows[r].Add(src == "deleted" && old != null ? old[(long)res.Rows[r][0]][c + 1] : res.Rows[r][c + 1]);
                }
            if (tx) Run("RELEASE tsql_output");
            Send(names, types, rows.Select(r => r.ToArray()).ToList());
            Done(cmd, rows.Count);
        }
        catch { if (tx) { Run("ROLLBACK TO tsql_output"); Run("RELEASE tsql_output"); } throw; }
    }

    void Create(List<Tok> t, string src)
    {
        int i = 1;
        bool unique = t[i].Is("UNIQUE");
        if (unique) i++;
        if (t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED")) i++;
        switch (t[i].S.ToUpperInvariant())
        {
            case "DATABASE":
                {
                    string name = t[i + 1].S;
                    if (DbFile(name) != null) throw new SqlErr(1801, $"Database '{name}' already exists. Choose a different database name.");
                    using var c = Open(Path.Combine(Program.Data, name + ".sqlite"));
                    break;
                }
            case "TABLE": CreateTable(t, i + 1); break;
            case "INDEX":
                {
                    string ix = t[i + 1].S;
                    int on = Tsql.Find(t, i, "ON");
                    string table = Resolve(Last(t, on + 1, out int end));
                    int close = Tsql.Match(t, end);
                    Run($"CREATE {(unique ? "UNIQUE " : "")}INDEX {Tsql.Q(ix)} ON {Tsql.Q(table)} {Tsql.Emit(t, end, close + 1, this)}");
                    break;
                }
            case "VIEW":
                {
                    string name = Last(t, i + 1, out int end);
                    Run($"CREATE VIEW {Tsql.Q(name)} AS {Tsql.Tr(t.Skip(end + 1).ToList(), this)}");
                    break;
                }
            case "PROC": case "PROCEDURE":
                {
                    string name = Last(t, i + 1, out int end);
                    int a = Tsql.Find(t, end, "AS");
                    Run("CREATE TABLE IF NOT EXISTS __procs (name TEXT COLLATE TSQL PRIMARY KEY, params TEXT, body TEXT)");
                    Run("INSERT INTO __procs VALUES (@n, @p, @b)", new Dictionary<string, object> {
                        ["@n"] = name, ["@p"] = a > end ? src[t[end].P..t[a].P] : "", ["@b"] = src[t[a].E..t[^1].E] });
                    break;
                }
            default: throw new SqlErr(102, $"Incorrect syntax near '{t[i].S}'.", 15);
        }
    }

    void CreateTable(List<Tok> t, int i)
    {
        string table = Last(t, i, out int open);
        var defs = new List<string>();
        foreach (var d in Tsql.Commas(t, open + 1, Tsql.Match(t, open)))
        {
            int k = d[0].Is("CONSTRAINT") ? 2 : 0;
            if (d[k].Is("PRIMARY") || d[k].Is("UNIQUE"))
            {
                int a = d.FindIndex(x => x.Op("("));
                defs.Add((d[k].Is("PRIMARY") ? "PRIMARY KEY " : "UNIQUE ") + Tsql.Emit(d, a, Tsql.Match(d, a) + 1, this));
                continue;
            }
            // FOREIGN KEY and CHECK constraints are dropped from the table definition, so they are
            // never enforced, unlike in SQL Server.
            if (d[k].Is("FOREIGN") || d[k].Is("CHECK")) continue;
            int te = d.Count > 2 && d[2].Op("(") ? Tsql.Match(d, 2) + 1 : 2;
            string col = d[0].S, type = Tsql.TypeText(d, 1, te);
            var sb = new StringBuilder(Tsql.Q(col) + " " + type.Replace("(max)", " max"));
            if (Regex.IsMatch(type, "char|text|sysname|xml")) sb.Append(" COLLATE TSQL");
            for (k = te; k < d.Count; k++)
            {
                if (d[k].Is("IDENTITY")) { sb.Append($" DEFAULT (tsql_ident({Tsql.Lit(table)}, {Tsql.Lit(col)}))"); if (k + 1 < d.Count && d[k + 1].Op("(")) k = Tsql.Match(d, k + 1); }
                else if (d[k].Is("NOT")) { sb.Append(" NOT NULL"); k++; }
                else if (d[k].Is("PRIMARY")) { sb.Append(" PRIMARY KEY"); k++; }
                else if (d[k].Is("UNIQUE")) sb.Append(" UNIQUE");
                else if (d[k].Is("CONSTRAINT") || d[k].Is("COLLATE")) k++;
                else if (d[k].Is("DEFAULT"))
                {
                    int e = d[k + 1].Op("(") ? Tsql.Match(d, k + 1) : d[k + 1].Op("-") ? k + 2 : k + 1;
                    sb.Append(" DEFAULT " + (d[k + 1].Op("(") ? "" : "(") + Tsql.Emit(d, k + 1, e + 1, this) + (d[k + 1].Op("(") ? "" : ")"));
                    k = e;
                }
            }
            defs.Add(sb.ToString());
        }
        Run($"CREATE TABLE {Tsql.Q(table)} ({string.Join(", ", defs)})");
    }

    // EXEC name args; the procedure body is run with its parameters replaced by the values given
    void Exec(List<Tok> t, IDictionary<string, object> p)
    {
        int i = 1;
        if (t[i].K == TK.V && t[i + 1].Op("=")) i += 2;
        string name = Last(t, i, out int end);
        var args = Tsql.Commas(t, end, t.Count).Where(a => a.Count > 0).Select(a =>
        {
            string n = a.Count > 2 && a[0].K == TK.V && a[1].Op("=") ? a[0].S : "";
            // OUTPUT and OUT marks are dropped and no output value is ever sent back, while SQL
            // Server returns each output parameter's final value to the caller.
            var v = a.Skip(n == "" ? 0 : 2).Where(x => !x.Is("OUTPUT") && !x.Is("OUT")).ToList();
            object val = v[0].K switch
            {
                TK.S => v[0].S, TK.X => Convert.FromHexString(v[0].S.Length % 2 == 1 ? "0" + v[0].S : v[0].S),
                TK.V => p != null && p.TryGetValue(v[0].S, out var pv) ? pv : null,
                TK.N => v[0].S.Contains('.') ? decimal.Parse(v[0].S, CultureInfo.InvariantCulture) : long.Parse(v[0].S, CultureInfo.InvariantCulture),
                TK.O when v[0].S == "-" => -decimal.Parse(v[1].S, CultureInfo.InvariantCulture),
                _ => null,
            };
            return (n, val);
        }).ToList();
        proc++;
        try { Call(name, args); } finally { proc--; }
        O.B(0x79); O.I32(0);
        O.Done(0xFE, 0, 0xE0, 0);
    }

    void Call(string name, List<(string n, object v)> args)
    {
        switch (name.ToLowerInvariant())
        {
            case "sp_addlogin":
                {
                    string login = Str(args[0].v), pwd = args.Count > 1 ? Str(args[1].v) ?? "" : "";
                    lock (Idents)
                    {
                        if (login.Equals("sa", StringComparison.OrdinalIgnoreCase) || (File.Exists(Program.Users)
                            && File.ReadAllLines(Program.Users).Any(l => l.Split(':')[0].Trim().Equals(login, StringComparison.OrdinalIgnoreCase))))
                            throw new SqlErr(15025, $"The server principal '{login}' already exists.");
                        File.AppendAllText(Program.Users, login + ":" + pwd + "\n");
                    }
                    Done(0);
                    return;
                }
            // no permission model here: every login may use every database
            case "sp_grantdbaccess": case "sp_adduser": case "sp_addrolemember": case "sp_addsrvrolemember": Done(0); return;
        }
        var pr = IsObject("__procs") ? Run("SELECT params, body FROM __procs WHERE name = @n", new Dictionary<string, object> { ["@n"] = name }) : new Res();
        if (pr.Rows.Count == 0) throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
        var decl = Tsql.Lex((string)pr.Rows[0][0]);
        var vals = new Dictionary<string, Tok>(StringComparer.OrdinalIgnoreCase);
        int pos = 0;
        for (int k = 0; k < decl.Count; k++)
        {
            if (decl[k].K != TK.V) continue;
            string pn = decl[k].S;
            int eq = k + 1; while (eq < decl.Count && decl[eq].K != TK.V && !decl[eq].Op("=")) eq++;
            var named = args.FirstOrDefault(a => a.n.Equals(pn, StringComparison.OrdinalIgnoreCase));
            object v = named.n != null ? named.v : pos < args.Count && args[pos].n == "" ? args[pos].v : null;
            pos++;
            vals[pn] = named.n == null && pos > args.Count && eq < decl.Count && decl[eq].Op("=") ? decl[eq + 1] : Literal(v);
        }
        var body = Tsql.Lex((string)pr.Rows[0][1]).Select(x => x.K == TK.V && vals.TryGetValue(x.S, out var lit) ? lit : x).ToList();
        RunToks(body, (string)pr.Rows[0][1], null);
    }

    static Tok Literal(object v) => v switch
    {
        null or DBNull => new Tok(TK.W, "NULL"),
        string or DateTime or Guid => new Tok(TK.S, Str(v)),
        byte[] b => new Tok(TK.X, Convert.ToHexString(b)),
        _ => new Tok(TK.N, Str(v)),
    };

    // BACKUP DATABASE x TO DISK = 'file' / RESTORE DATABASE x FROM DISK = 'file': a copy of the SQLite database
    void Backup(List<Tok> t)
    {
        string db = t[2].S;
        int disk = t.FindIndex(x => x.Is("DISK"));
        string path = t[disk + 2].S.Replace('\\', '/');
        string file = DbFile(db) ?? throw new SqlErr(911, $"Database '{db}' does not exist. Make sure that the name is entered correctly.");
        bool restore = t[0].Is("RESTORE");
        if (restore && !File.Exists(path))
            throw new SqlErr(3201, $"Cannot open backup device '{t[disk + 2].S}'. Operating system error 2(The system cannot find the file specified.).");
        if (!restore)
        {
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
                throw new SqlErr(3201, $"Cannot open backup device '{t[disk + 2].S}'. Operating system error 3(The system cannot find the path specified.).");
            File.Delete(path);
        }
        using var from = Open(restore ? path : file);
        using var to = Open(restore ? file : path);
        from.BackupDatabase(to);
        if (restore) ClearIdents(file);
    }

    void Use(string db)
    {
        string file = DbFile(db) ?? throw new SqlErr(911, $"Database '{db}' does not exist. Make sure that the name is entered correctly.");
        if (tranCount > 0) throw new SqlErr(3902, "USE is not supported inside a transaction here.");
        string old = Db;
        Close(); C = Open(file); Db = Path.GetFileNameWithoutExtension(file); namesVer = -1; namesFresh = false;
        O.Env(1, Db, old);
    }

    public void ResetTo(string db)
    {
        fmtOnly = noCount = false;
        if (!string.Equals(db, Db, StringComparison.OrdinalIgnoreCase)) { Close(); C = Open(DbFile(db)); Db = db; namesVer = -1; namesFresh = false; }
    }

    public void BeginTran()
    {
        if (tranCount++ > 0) return;
        Run("BEGIN");
        tranId = Interlocked.Increment(ref tranIds);
        O.EnvTran(8, tranId);
    }

    /// <summary>COMMIT/ROLLBACK: tm is a whole-transaction request of the TDS transaction manager; env false is a silent reset.</summary>
    public void EndTran(bool commit, bool tm, bool env = true)
    {
        if (tranCount == 0)
        {
            if (!env) return;
            throw commit ? new SqlErr(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.")
                : new SqlErr(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        }
        if (commit && !tm && --tranCount > 0) return;
        tranCount = 0;
        if (raw.sqlite3_get_autocommit(C.Handle) == 0) Run(commit ? "COMMIT" : "ROLLBACK");
        if (env) O.EnvTran(commit ? 9 : 10, tranId);
    }
}
