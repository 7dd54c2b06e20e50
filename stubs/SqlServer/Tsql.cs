// Stand-in for Microsoft SQL Server (part 2 of 3): reads T-SQL and rewrites it into SQLite SQL.
// Only the constructs the product's SQL uses are rewritten; everything else goes to SQLite as written.
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Lexes T-SQL into tokens, splits a batch into statements and rewrites each into SQLite text
/// instead of running it as SQL Server would. Tr works on a copy of the tokens, and FixList renames
/// select items in place from the last select list back, so earlier indexes stay valid while later
/// lists change length. Emit then quotes names through the session, turns TOP into LIMIT, drops
/// dbo., maps sys. names to sys_ ones and renames some functions.
/// </summary>
enum TK { W, I, S, N, V, O, X }   // word, [quoted] identifier, 'string', number, @variable, operator, 0x binary

sealed class Tok
{
    public TK K; public string S; public int P, E;
    public Tok(TK k, string s, int p = 0, int e = 0) { K = k; S = s; P = p; E = e; }
    public bool Is(string w) => K == TK.W && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
    public bool Op(string o) => K == TK.O && S == o;
    public override string ToString() => S;
}

sealed class SqlErr : Exception
{
    public int Num, Cls;
    public SqlErr(int num, string msg, int cls = 16) : base(msg) { Num = num; Cls = cls; }
}

static class Tsql
{
    static readonly HashSet<string> Kws = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","FROM","WHERE","AND","OR","NOT","NULL","IS","IN","EXISTS","LIKE","BETWEEN","AS","ON","JOIN","INNER","LEFT",
        "RIGHT","OUTER","CROSS","FULL","GROUP","BY","ORDER","HAVING","ASC","DESC","DISTINCT","ALL","UNION","EXCEPT","INTERSECT",
        "CASE","WHEN","THEN","ELSE","END","INSERT","INTO","VALUES","UPDATE","SET","DELETE","CREATE","TABLE","VIEW","INDEX",
        "UNIQUE","PRIMARY","KEY","DEFAULT","CONSTRAINT","CHECK","DROP","WITH","OVER","PARTITION","ROWS","RANGE","UNBOUNDED",
        "PRECEDING","FOLLOWING","CURRENT","ROW","COLLATE","ESCAPE" };
    static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","INSERT","UPDATE","DELETE","TRUNCATE","CREATE","DROP","ALTER","EXEC","EXECUTE","BACKUP","RESTORE","USE","SET",
        "DECLARE","BEGIN","COMMIT","ROLLBACK","SAVE","PRINT","WITH","END","GO" };
    static readonly HashSet<string> ListEnd = new(StringComparer.OrdinalIgnoreCase) {
        "FROM","WHERE","GROUP","ORDER","HAVING","UNION","EXCEPT","INTERSECT","INTO","OPTION" };

    public static bool Kw(Tok t) => t.K == TK.W && Kws.Contains(t.S);
    static bool IsName(Tok t) => t.K == TK.I || (t.K == TK.W && !Kw(t));
    public static string Q(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
    public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        char At(int k) => k < n ? s[k] : '\0';
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && At(i + 1) == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && At(i + 1) == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
            int p = i;
            if ((c == 'N' || c == 'n') && At(i + 1) == '\'') { i++; c = '\''; }
            if (c == '\'' || c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : c;
                var sb = new StringBuilder();
                for (i++; i < n; i++)
                {
                    if (s[i] == close) { if (At(i + 1) == close) { sb.Append(close); i++; } else break; }
                    else sb.Append(s[i]);
                }
                i++;
                r.Add(new Tok(c == '\'' ? TK.S : TK.I, sb.ToString(), p, i));
            }
            else if (c == '0' && (At(i + 1) == 'x' || At(i + 1) == 'X'))
            {
                i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                r.Add(new Tok(TK.X, s[(p + 2)..i], p, i));
            }
            else if (char.IsAsciiDigit(c) || (c == '.' && char.IsAsciiDigit(At(i + 1))))
            {
                while (i < n && (char.IsAsciiDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && (char.IsAsciiDigit(At(i + 1)) || At(i + 1) == '-' || At(i + 1) == '+')) { i += 2; while (i < n && char.IsAsciiDigit(s[i])) i++; }
                r.Add(new Tok(TK.N, s[p..i], p, i));
            }
            else if (c == '@' || WordChar(c))
            {
                i++; while (i < n && (WordChar(s[i]) || s[i] == '@')) i++;
                r.Add(new Tok(c == '@' ? TK.V : TK.W, s[p..i], p, i));
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                int len = two is "<>" or "!=" or ">=" or "<=" or "!<" or "!>" ? 2 : 1;
                i += len;
                r.Add(new Tok(TK.O, s.Substring(p, len), p, i));
            }
        }
        return r;
    }

    static bool WordChar(char c) => char.IsAsciiLetterOrDigit(c) || c == '_' || c == '#' || c == '$' || (c > 127 && !char.IsWhiteSpace(c));

    public static int Match(List<Tok> t, int i)
    {
        for (int d = 0; i < t.Count; i++)
        {
            if (t[i].Op("(")) d++;
            else if (t[i].Op(")") && --d == 0) return i;
        }
        throw new SqlErr(102, "Incorrect syntax near '('.");
    }

    /// <summary>Index of the first word among <paramref name="words"/> at paren depth 0 from a, or -1.</summary>
    public static int Find(List<Tok> t, int a, params string[] words)
    {
        for (int i = a, d = 0; i < t.Count; i++)
        {
            if (t[i].Op("(")) d++;
            else if (t[i].Op(")")) d--;
            else if (d == 0 && t[i].K == TK.W && words.Any(t[i].Is)) return i;
        }
        return -1;
    }

    /// <summary>Splits t[a..b) at commas of depth 0.</summary>
    public static List<List<Tok>> Commas(List<Tok> t, int a, int b)
    {
        var r = new List<List<Tok>>(); var cur = new List<Tok>();
        for (int i = a, d = 0; i < b; i++)
        {
            if (t[i].Op("(")) d++; else if (t[i].Op(")")) d--;
            if (d == 0 && t[i].Op(",")) { r.Add(cur); cur = new(); } else cur.Add(t[i]);
        }
        if (cur.Count > 0 || r.Count > 0) r.Add(cur);
        return r;
    }

    /// <summary>Splits a batch into statements: at ';' and where a new statement keyword starts one.</summary>
    public static List<List<Tok>> Split(List<Tok> t)
    {
        var r = new List<List<Tok>>(); var cur = new List<Tok>();
        int d = 0, cases = 0; bool main = false, set = false;
        for (int i = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (d == 0 && k.Op(";")) { if (cur.Count > 0) r.Add(cur); cur = new(); main = set = false; cases = 0; continue; }
            if (d == 0 && cur.Count > 0 && k.K == TK.W && Starts.Contains(k.S)
                && !(cur[0].Is("CREATE") || cur[0].Is("ALTER")))
            {
                var f = cur[0]; var prev = cur[^1]; bool split = true;
                switch (k.S.ToUpperInvariant())
                {
                    case "SELECT":
                        split = !(prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")) && !((f.Is("INSERT") || f.Is("WITH")) && !main);
                        break;
                    case "INSERT": case "UPDATE": case "DELETE": split = !(f.Is("WITH") && !main); break;
                    case "SET": split = !(f.Is("UPDATE") && !set); break;
                    case "WITH": split = i + 2 < t.Count && (t[i + 1].K == TK.W || t[i + 1].K == TK.I) && (t[i + 2].Is("AS") || t[i + 2].Op("(")); break;
                    case "END": split = cases == 0; break;
                }
                if (split) { r.Add(cur); cur = new(); main = set = false; cases = 0; }
            }
            if (k.Op("(")) d++; else if (k.Op(")")) d--;
            else if (k.Is("CASE")) cases++;
            else if (k.Is("END") && cases > 0) cases--;
            else if (d == 0 && cur.Count > 0 && (k.Is("SELECT") || k.Is("VALUES") || k.Is("INSERT") || k.Is("UPDATE") || k.Is("DELETE"))) main = true;
            else if (d == 0 && cur.Count > 0 && k.Is("SET")) set = true;
            cur.Add(k);
        }
        if (cur.Count > 0) r.Add(cur);
        return r;
    }

    /// <summary>T-SQL tokens to SQLite text. hints gets one type (or null, or "*") per item of the main select list.</summary>
    public static string Tr(List<Tok> t, Session s, List<string> hints = null)
    {
        t = new List<Tok>(t);
        int main = -1;
        for (int i = 0, d = 0; i < t.Count && main < 0; i++)
        {
            if (t[i].Op("(")) d++; else if (t[i].Op(")")) d--; else if (d == 0 && t[i].Is("SELECT")) main = i;
        }
        for (int i = t.Count - 1; i >= 0; i--)
            if (t[i].Is("SELECT")) FixList(t, i, s, i == main ? hints ?? new() : null);
        return Emit(t, 0, t.Count, s);
    }

    // select lists: "name = expr" becomes "expr AS name"; in the main list a column written in another width or case keeps
    // its written name and an expression without a name gets an empty one, as SQL Server names them.
    static void FixList(List<Tok> t, int sel, Session s, List<string> hints)
    {
        int i = sel + 1;
        if (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
        if (i < t.Count && t[i].Is("TOP")) { i++; i = i < t.Count && t[i].Op("(") ? Match(t, i) + 1 : i + 1; if (i < t.Count && t[i].Is("PERCENT")) i++; }
        var items = new List<(int a, int b)>();
        int a = i;
        for (int d = 0; i < t.Count; i++)
        {
            var k = t[i];
            if (k.Op("(")) d++;
            else if (k.Op(")")) { if (d == 0) break; d--; }
            else if (d == 0 && k.Op(",")) { items.Add((a, i)); a = i + 1; }
            else if (d == 0 && k.K == TK.W && ListEnd.Contains(k.S)) break;
        }
        items.Add((a, i));
        var hs = new List<string>();
        for (int n = items.Count - 1; n >= 0; n--)
        {
            var (x, y) = items[n];
            var it = FixItem(t.GetRange(x, y - x), s, hints != null, out var h);
            hs.Insert(0, h);
            t.RemoveRange(x, y - x); t.InsertRange(x, it);
        }
        hints?.AddRange(hs);
    }

    static List<Tok> FixItem(List<Tok> it, Session s, bool main, out string hint)
    {
        hint = null;
        if (it.Count >= 3 && IsName(it[0]) && it[1].Op("="))
            it = it.Skip(2).Append(new Tok(TK.W, "AS")).Append(new Tok(TK.I, it[0].S)).ToList();
        if (!main || it.Count == 0) return it;
        if (it[^1].Op("*")) { hint = "*"; return it; }
        bool bare = (it.Count == 1 && IsName(it[0])) || (it.Count == 3 && IsName(it[0]) && it[1].Op(".") && IsName(it[2]));
        if (bare)
        {
            string w = it[^1].S;
            if (s.Resolve(w) != w) it.AddRange([new Tok(TK.W, "AS"), new Tok(TK.I, w)]);
            return it;
        }
        if (it[0].K == TK.W && it.Count > 1 && it[1].Op("("))
        {
            int j = Match(it, 1);
            switch (it[0].S.ToUpperInvariant())
            {
                case "CAST": { int asI = Find(it, 2, "AS"); if (asI > 0 && asI < j) hint = TypeText(it, asI + 1, j); break; }
                case "COUNT": case "LEN": hint = "int"; break;
                case "ROW_NUMBER": hint = "bigint"; break;
                case "GETDATE": hint = "datetime"; break;
                case "RTRIM": case "LTRIM": case "REPLACE": hint = "nvarchar(4000)"; break;
            }
        }
        var last = it[^1];
        bool alias = it.Count >= 2 && (it[^2].Is("AS") || (IsName(last) && !(it[^2].K == TK.O && it[^2].S != ")")));
        if (!alias) it.AddRange([new Tok(TK.W, "AS"), new Tok(TK.I, "")]);
        return it;
    }

    public static string TypeText(List<Tok> t, int a, int b) =>
        t[a].S.ToLowerInvariant() + (a + 1 < b && t[a + 1].Op("(") ? "(" + string.Join(",", t.Skip(a + 2).Take(b - a - 3).Where(x => !x.Op(",")).Select(x => x.S.ToLowerInvariant())) + ")" : "");

    /// <summary>
    /// Only the type's base name picks the SQLite cast, so lengths, precision and scale written in
    /// the type have no effect.
    /// </summary>
    static string CastSql(string expr, string type)
    {
        string n = type.Split('(')[0];
        if (n is "datetime" or "smalldatetime" or "date" or "datetime2") return "tsql_datetime(" + expr + ")";
        // SQLite's CAST to INTEGER turns text such as '1.5' into 1, where SQL Server fails that
        // conversion with an error.
        if (n is "int" or "bigint" or "smallint" or "tinyint" or "bit") return "CAST(" + expr + " AS INTEGER)";
        // decimal(p,s) and money become REAL with no rounding to the scale, unlike SQL Server,
        // where CAST(1.555 AS decimal(5,2)) gives 1.56.
        if (n is "decimal" or "numeric" or "float" or "real" or "money") return "CAST(" + expr + " AS REAL)";
        if (n is "varbinary" or "binary" or "image") return "CAST(" + expr + " AS BLOB)";
        // A length such as varchar(3) is dropped, so nothing is cut short, unlike SQL Server,
        // where CAST('abcdef' AS varchar(3)) gives 'abc'.
        return "CAST(" + expr + " AS TEXT)";
    }

    public static string Emit(List<Tok> t, int a, int b, Session s)
    {
        var o = new StringBuilder();
        var lim = new Dictionary<int, string>();
        int d = 0;
        for (int i = a; i < b; i++)
        {
            var k = t[i]; var nx = i + 1 < b ? t[i + 1] : null; var pv = i > a ? t[i - 1] : null;
            switch (k.K)
            {
                case TK.S: o.Append(Lit(k.S)); break;
                case TK.N: case TK.V: o.Append(k.S); break;
                case TK.X: o.Append("X'" + (k.S.Length % 2 == 1 ? "0" : "") + k.S + "'"); break;
                case TK.O:
                    if (k.S == "(") d++;
                    else if (k.S == ")") { if (lim.Remove(d, out var l)) o.Append(" LIMIT " + l + " "); d--; }
                    o.Append(k.S); break;
                default:
                    if (k.S.Equals("dbo", StringComparison.OrdinalIgnoreCase) && nx != null && nx.Op(".")) { i++; continue; }
                    if (k.S.Equals("sys", StringComparison.OrdinalIgnoreCase) && nx != null && nx.Op(".") && i + 2 < b) { o.Append("sys_" + t[i + 2].S.ToLowerInvariant()); i += 2; break; }
                    if (k.Is("TOP"))
                    {
                        if (nx.Op("(")) { int j = Match(t, i + 1); lim[d] = Emit(t, i + 2, j, s); i = j; }
                        else { lim[d] = nx.S; i++; }
                        continue;
                    }
                    if (k.Is("AS") && nx != null && nx.K is TK.S or TK.I or TK.W && !Kw(nx)) { o.Append("AS " + Q(nx.S)); i++; break; }
                    if (Kw(k)) { o.Append(k.S.ToUpperInvariant()); break; }
                    if (k.K == TK.W && nx != null && nx.Op("(") && !s.IsObject(k.S)
                        && !(pv != null && (pv.Is("INTO") || pv.Is("TABLE") || pv.Is("ON") || pv.Is("FROM") || pv.Is("JOIN") || pv.Is("UPDATE"))))
                    { i = Func(t, i, s, o); break; }
                    o.Append(Q(s.Resolve(k.S))); break;
            }
            o.Append(' ');
        }
        foreach (var l in lim.Values) o.Append("LIMIT " + l);
        return o.ToString();
    }

    static int Func(List<Tok> t, int i, Session s, StringBuilder o)
    {
        int j = Match(t, i + 1);
        string name = t[i].S.ToUpperInvariant();
        switch (name)
        {
            case "CAST":
                {
                    int asI = -1;
                    for (int k = i + 2, d = 0; k < j; k++) { if (t[k].Op("(")) d++; else if (t[k].Op(")")) d--; else if (d == 0 && t[k].Is("AS")) asI = k; }
                    o.Append(CastSql(Emit(t, i + 2, asI, s), TypeText(t, asI + 1, j)));
                    return j;
                }
            case "GETDATE": o.Append("getdate"); break;
            case "LEN": o.Append("tsql_len"); break;
            case "ISNULL": o.Append("ifnull"); break;
            default: o.Append(t[i].S); break;
        }
        o.Append('(').Append(Emit(t, i + 2, j, s)).Append(')');
        return j;
    }

    /// <summary>Width/case/kana folding of SQL Server's Japanese_CI_AS (trailing spaces ignored), used for names and the TSQL collation.</summary>
    public static string Fold(string s)
    {
        var sb = new StringBuilder(s.Length);
        foreach (char c0 in s)
        {
            // Halfwidth katakana such as U+FF71 are left as they are, unlike Japanese_CI_AS, which
            // is width-insensitive and treats them as equal to full-width katakana.
            char c = c0 >= '\uFF01' && c0 <= '\uFF5E' ? (char)(c0 - 0xFEE0) : c0 == '\u3000' ? ' ' : c0 >= '\u3041' && c0 <= '\u3096' ? (char)(c0 + 0x60) : c0;
            sb.Append(char.ToUpperInvariant(c));
        }
        return sb.ToString().TrimEnd(' ');
    }
}
