/*
 * Reads and writes a Shift_JIS ini file by loading all of its lines, editing the list in memory
 * and rewriting the whole file with CRLF endings. Each public call rereads the file, and the
 * instance keeps only the path and the default section used by the overloads without a section
 * argument. Private helpers find a section header, the end of its body (the next header or the end
 * of the list) and a key line inside that range, skipping lines that start with ';'. The static
 * merge uses the same helpers on line lists built from files or from raw text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace VALMEVIO
{
    /// <summary>
    /// iniファイル(Shift_JIS)の読み書き。セクション名・キー名は大文字小文字を区別しない。
    /// </summary>
    public class class_ini : IDisposable
    {
        public enum e_ArgsType { Content, FilePath }
        public enum e_SortType { None, Section }

        /// <summary>
        /// The same code page is used for reading and writing, so text round-trips through one
        /// encoding.
        /// </summary>
        private static readonly Encoding enc_SJIS = Encoding.GetEncoding(932);

        public string p_str_ini_FullPath { get; set; }
        public string p_str_Section { get; set; }

        public class_ini(string str_ini_FullPath, string str_Section)
        {
            p_str_ini_FullPath = str_ini_FullPath;
            p_str_Section = str_Section;
        }

        #region - 読込 -
        public string str_getValue(string str_Key) => str_getValue(p_str_Section, str_Key);

        /// <summary>
        /// 値を取得する。無ければ空文字。前後の空白と囲みの二重引用符は除く。
        /// </summary>
        public string str_getValue(string str_Section, string str_Key)
        {
            List<string> lines = Read(p_str_ini_FullPath);
            int idx = int_KeyLine(lines, str_Section, str_Key);
            if (idx < 0) return "";
            // The value starts after the first '=', so later '=' signs stay in it: `Path = "a=b" `
            // trims to "a=b" and then loses its quotes to give a=b.
            string value = lines[idx].Substring(lines[idx].IndexOf('=') + 1).Trim();
            // Quotes are removed only as a matching pair at both ends; a lone '"' of length 1 is
            // returned unchanged.
            return value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"' ? value.Substring(1, value.Length - 2) : value;
        }

        /// <summary>
        /// A missing key and non-numeric text both yield 0.
        /// </summary>
        public int int_getValue(string str_Key) => int.TryParse(str_getValue(str_Key), out int i) ? i : 0;

        public string[] strA_getSectionList() => Read(p_str_ini_FullPath).Select(str_SectionName).Where(s => s != null).ToArray();
        #endregion//読込 -

        #region - 書込 -
        public void fn_setValue(string str_Key, object obj_Value) => fn_setValue(p_str_Section, str_Key, obj_Value);

        /// <summary>
        /// 値を書き込む。セクション・キーが無ければ追加する。
        /// </summary>
        public void fn_setValue(string str_Section, string str_Key, object obj_Value)
        {
            List<string> lines = Read(p_str_ini_FullPath);
            // Convert.ToString turns null into an empty string, giving "Key=". An existing line is
            // replaced whole, so its old spacing and quotes are not kept.
            string str_Line = str_Key + "=" + Convert.ToString(obj_Value);
            int idx = int_KeyLine(lines, str_Section, str_Key);
            if (idx >= 0)
                lines[idx] = str_Line;
            else
            {
                int int_Section = int_SectionLine(lines, str_Section);
                if (int_Section < 0)
                {
                    lines.Add("[" + str_Section + "]");
                    lines.Add(str_Line);
                }
                else
                {
                    // セクション末尾(空行を除く)の次へ追加
                    int int_End = int_SectionEnd(lines, int_Section);
                    while (int_End > int_Section + 1 && lines[int_End - 1].Trim() == "") int_End--;
                    lines.Insert(int_End, str_Line);
                }
            }
            // Write throws on a null or empty path, while Read treats a null path as an empty
            // file.
            Write(p_str_ini_FullPath, lines);
        }

        public void fn_Section_Delete(string str_Section)
        {
            List<string> lines = Read(p_str_ini_FullPath);
            int int_Section = int_SectionLine(lines, str_Section);
            if (int_Section < 0) return;
            // Removes the header and every line up to the next header, comments and blank lines
            // included; only the first matching section goes.
            lines.RemoveRange(int_Section, int_SectionEnd(lines, int_Section) - int_Section);
            Write(p_str_ini_FullPath, lines);
        }
        #endregion//書込 -

        #region - マージ -
        /// <summary>
        /// ini1 の内容を ini2 へマージする。ini2 に既にあるキーの値は残し、無いセクション・キーだけを加える。
        /// ini2 がファイルなら結果をそのファイルへ書き込む。戻り値はマージ結果の内容。
        /// </summary>
        public static string str_Merge(string str_ini1, e_ArgsType e_ini1, string str_ini2, e_ArgsType e_ini2, e_SortType e_Sort)
        {
            // Text input is split on LF after CRLF is turned into LF; null text becomes a single
            // empty line.
            Func<string, e_ArgsType, List<string>> load = (s, e) => e == e_ArgsType.FilePath ? Read(s) : (s ?? "").Replace("\r\n", "\n").Split('\n').ToList();
            List<string> from = load(str_ini1, e_ini1), to = load(str_ini2, e_ini2);

            string str_Section = null;
            foreach (string line in from)
            {
                string name = str_SectionName(line);
                if (name != null)
                {
                    str_Section = name;
                    if (int_SectionLine(to, name) < 0) to.Add(line.Trim());
                    continue;
                }
                int eq = line.IndexOf('=');
                // Lines before any header, lines without '=' or starting with it, and comment
                // lines are skipped.
                if (str_Section == null || eq <= 0 || line.TrimStart().StartsWith(";")) continue;
                // Keys already in ini2 keep ini2's value, and a key repeated within ini1 is added
                // only once.
                if (int_KeyLine(to, str_Section, line.Substring(0, eq).Trim()) >= 0) continue;
                int int_Section = int_SectionLine(to, str_Section);
                int int_End = int_SectionEnd(to, int_Section);
                while (int_End > int_Section + 1 && to[int_End - 1].Trim() == "") int_End--;
                to.Insert(int_End, line.Trim());
            }

            if (e_Sort == e_SortType.Section)
            {
                // セクションより前の行はそのまま先頭に残し、セクションは名前順に並べる
                int first = to.FindIndex(l => str_SectionName(l) != null);
                if (first >= 0)
                {
                    var sections = new List<List<string>>();
                    for (int i = first; i < to.Count; i = int_SectionEnd(to, i))
                        sections.Add(to.GetRange(i, int_SectionEnd(to, i) - i).Where(l => l.Trim() != "").ToList());
                    List<string> sorted = to.Take(first).ToList();
                    // OrderBy is stable, so same-named sections keep their relative order; names
                    // compare ignoring case, and a blank line follows each section.
                    foreach (var s in sections.OrderBy(s => str_SectionName(s[0]), StringComparer.OrdinalIgnoreCase))
                    {
                        sorted.AddRange(s);
                        sorted.Add("");
                    }
                    to = sorted;
                }
            }

            if (e_ini2 == e_ArgsType.FilePath) Write(str_ini2, to);
            // The returned text has no trailing line break, unlike the written file.
            return string.Join("\r\n", to);
        }
        #endregion//マージ -

        #region - 内部 -
        /// <summary>
        /// 行の一覧 (無ければ空)。Mono (MONO_IOMAP) の File.Exists は「\」区切りのパスを見付けないため、開いて確かめる。
        /// </summary>
        private static List<string> Read(string str_Path)
        {
            if (str_Path == null) return new List<string>();
            // A missing file or folder reads as an empty list; other IO errors propagate.
            try { return File.ReadAllLines(str_Path, enc_SJIS).ToList(); }
            catch (FileNotFoundException) { return new List<string>(); }
            catch (DirectoryNotFoundException) { return new List<string>(); }
        }

        private static void Write(string str_Path, List<string> lines)
        {
            if (string.IsNullOrEmpty(str_Path)) throw new ArgumentException("iniファイルのパスがありません。");
            File.WriteAllText(str_Path, string.Join("\r\n", lines) + "\r\n", enc_SJIS);
        }

        private static string str_SectionName(string str_Line)
        {
            string s = str_Line.Trim();
            // The name is trimmed inside the brackets, so "[ Main ]" matches "main" in the
            // case-insensitive lookups.
            return s.StartsWith("[") && s.EndsWith("]") ? s.Substring(1, s.Length - 2).Trim() : null;
        }

        private static int int_SectionLine(List<string> lines, string str_Section)
            => lines.FindIndex(l => string.Equals(str_SectionName(l), str_Section, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// セクションの次のセクション行(無ければ行数)
        /// </summary>
        private static int int_SectionEnd(List<string> lines, int int_Section)
        {
            int i = int_Section + 1;
            while (i < lines.Count && str_SectionName(lines[i]) == null) i++;
            return i;
        }

        private static int int_KeyLine(List<string> lines, string str_Section, string str_Key)
        {
            int int_Section = int_SectionLine(lines, str_Section);
            if (int_Section < 0) return -1;
            for (int i = int_Section + 1; i < int_SectionEnd(lines, int_Section); i++)
            {
                int eq = lines[i].IndexOf('=');
                // eq > 0 rejects lines starting with '='; the key is compared trimmed and ignoring
                // case, and the first match wins.
                if (eq > 0 && !lines[i].TrimStart().StartsWith(";") && string.Equals(lines[i].Substring(0, eq).Trim(), str_Key, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }
        #endregion//内部 -

        /// <summary>
        /// Nothing is released, because every read and write opens and closes the file within the
        /// call.
        /// </summary>
        public void Dispose() { }
    }
}
