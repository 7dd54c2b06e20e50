/*
 * Runs one TCP connection for line-based SMTP or POP3 and writes every line sent or received to a
 * caller-supplied StringBuilder. Reads go through a BufferedStream, while writes go straight to
 * the NetworkStream. SMTP callers pair Write with int_Reply through int_Command. POP3 callers use
 * bol_Pop and then lst_Multiline or byt_Multiline, and a multi-line answer must be read fully
 * before the next command. class_Mail_Mime decodes header fields and dates and encodes subjects
 * and file names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace VALMEVIO
{
    /// <summary>
    /// SMTP/POP3 の1回の接続 (TcpClient)。送受信した行をコマンドログへ書く。class_Mail と class_Mail2 が使う。
    /// </summary>
    internal sealed class class_Mail_Session : IDisposable
    {
        private readonly TcpClient tcp = new TcpClient();
        private readonly NetworkStream ns;
        private readonly BufferedStream bs;
        private readonly StringBuilder sb_Log;

        /// <summary>POP3 の最後の応答行</summary>
        public string p_str_LastLine { get; private set; }

        public class_Mail_Session(string str_Server, int int_Port, int int_TimeOut_Sec, StringBuilder sb_Log)
        {
            this.sb_Log = sb_Log;
            // Seconds become milliseconds with a minimum of one second: 0 or -5 give 1000, and 30
            // gives 30000.
            int ms = Math.Max(1, int_TimeOut_Sec) * 1000;
            Log("*", string.Format("CONNECT {0}:{1}", str_Server, int_Port));
            try
            {
                // The connect is waited on with the timeout. On expiry or error the client is
                // closed, and an AggregateException from Wait is unwrapped so callers see the
                // underlying error, such as an unknown host.
                if (!tcp.ConnectAsync(str_Server, int_Port).Wait(ms))
                    throw new TimeoutException(string.Format("{0}:{1} への接続がタイムアウトしました。", str_Server, int_Port));
            }
            catch (Exception ex)
            {
                tcp.Close();
                if (ex is AggregateException) throw ex.InnerException;
                throw;
            }
            // The same timeout then applies to every blocking send and receive, so a silent server
            // makes a read throw instead of waiting forever.
            tcp.ReceiveTimeout = tcp.SendTimeout = ms;
            ns = tcp.GetStream();
            bs = new BufferedStream(ns);
        }

        public void Log(string str_Direction, string str_Text)
            => sb_Log.AppendFormat("{0:yyyy/MM/dd HH:mm:ss.fff} {1} {2}\r\n", DateTime.Now, str_Direction, str_Text);

        #region - 行の送受信 -
        /// <summary>1行 (CRLF 抜き) をバイトのまま読む</summary>
        private byte[] byt_ReadLine()
        {
            var ms = new MemoryStream();
            int b;
            // Reads up to LF only, and a trailing CR is removed afterwards, so both CRLF and bare
            // LF line ends work; end of stream before a LF throws, even mid-line.
            while ((b = bs.ReadByte()) != '\n')
            {
                if (b < 0) throw new IOException("サーバーが接続を閉じました。");
                ms.WriteByte((byte)b);
            }
            byte[] line = ms.ToArray();
            return line.Length > 0 && line[line.Length - 1] == '\r' ? line.Take(line.Length - 1).ToArray() : line;
        }

        private string str_ReadLine()
        {
            string line = Encoding.UTF8.GetString(byt_ReadLine());
            Log("<", line);
            return line;
        }

        /// <summary>1行送る。str_LogText はログに残す文字 (パスワードを伏せる時に使う)</summary>
        public void Write(string str_Line, string str_LogText = null)
        {
            Log(">", str_LogText ?? str_Line);
            byte[] b = Encoding.UTF8.GetBytes(str_Line + "\r\n");
            ns.Write(b, 0, b.Length);
        }
        #endregion

        #region - SMTP -
        /// <summary>SMTP 応答 (複数行可) を読み、コードを返す。str_Text は各行のコードの後ろ</summary>
        public int int_Reply(out string str_Text)
        {
            var lines = new List<string>();
            string line;
            do
            {
                line = str_ReadLine();
                // The text after each line's code and separator is kept: "250-AUTH PLAIN" adds
                // "AUTH PLAIN", and a line of four characters or fewer adds an empty string.
                lines.Add(line.Length > 4 ? line.Substring(4) : "");
            } while (line.Length > 3 && line[3] == '-');
            str_Text = string.Join("\n", lines);
            int code;
            return line.Length >= 3 && int.TryParse(line.Substring(0, 3), out code) ? code : -1;
        }

        public int int_Reply() { string s; return int_Reply(out s); }

        public int int_Command(string str_Command, string str_LogText = null)
        {
            string s;
            return int_Command(str_Command, out s, str_LogText);
        }

        public int int_Command(string str_Command, out string str_Text, string str_LogText = null)
        {
            Write(str_Command, str_LogText);
            return int_Reply(out str_Text);
        }

        /// <summary>DATA 本文を送る (ドット・スタッフィング)。終端の "." は含めない</summary>
        public void Write_Data(string str_Message)
        {
            Log(">", string.Format("({0} bytes)", str_Message.Length));
            var sb = new StringBuilder();
            foreach (string line in str_Message.Split(new[] { "\r\n" }, StringSplitOptions.None))
                sb.Append(line.StartsWith(".") ? "." : "").Append(line).Append("\r\n");
            byte[] b = Encoding.UTF8.GetBytes(sb.ToString());
            ns.Write(b, 0, b.Length);
        }
        #endregion

        #region - POP3 -
        /// <summary>POP3 コマンドを送り (null なら送らず) 応答が +OK か</summary>
        public bool bol_Pop(string str_Command, string str_LogText = null)
        {
            // A null command only reads a line, which is how the server greeting is taken right
            // after connecting.
            if (str_Command != null) Write(str_Command, str_LogText);
            p_str_LastLine = str_ReadLine();
            return p_str_LastLine.StartsWith("+OK", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>POP3 複数行応答 ("." まで) の各行 (ドットを戻したもの)</summary>
        public List<byte[]> lst_Multiline()
        {
            var lines = new List<byte[]>();
            long total = 0;
            // The loop ends at a line that is exactly "."; other lines lose one leading dot, so
            // ".." becomes "." and ".x" becomes "x".
            for (byte[] line = byt_ReadLine(); !(line.Length == 1 && line[0] == '.'); line = byt_ReadLine())
            {
                if (line.Length > 1 && line[0] == '.') line = line.Skip(1).ToArray();
                lines.Add(line);
                total += line.Length + 2;
            }
            Log("<", string.Format("({0} lines, {1} bytes)", lines.Count, total));
            return lines;
        }

        /// <summary>複数行応答を CRLF でつないだバイト列</summary>
        public byte[] byt_Multiline()
        {
            var ms = new MemoryStream();
            foreach (byte[] line in lst_Multiline())
            {
                ms.Write(line, 0, line.Length);
                ms.WriteByte((byte)'\r');
                ms.WriteByte((byte)'\n');
            }
            return ms.ToArray();
        }

        /// <summary>接続して USER/PASS でログインする。失敗は例外</summary>
        public static class_Mail_Session Pop3_Login(string str_Server, int int_Port, string str_Account, string str_Password, int int_TimeOut_Sec, StringBuilder sb_Log)
        {
            var s = new class_Mail_Session(str_Server, int_Port, int_TimeOut_Sec, sb_Log);
            try
            {
                // The greeting, USER and PASS are checked in that order and stop at the first
                // answer that is not +OK; the log records "PASS ********" in place of the
                // password.
                if (s.bol_Pop(null) && s.bol_Pop("USER " + str_Account) && s.bol_Pop("PASS " + str_Password, "PASS ********"))
                    return s;
                string err = s.p_str_LastLine;
                // QUIT is sent before throwing, and the catch below then disposes the session so
                // the socket is closed on any failure after connecting.
                s.Pop3_Quit();
                throw new IOException("POP3 ログイン失敗: " + err);
            }
            catch
            {
                s.Dispose();
                throw;
            }
        }

        /// <summary>STAT のメール件数 (-1: 失敗)</summary>
        public int int_Stat()
        {
            int count;
            // STAT is answered as "+OK count size", and the second space-separated token is the
            // count: "+OK 3 1200" gives 3, while a missing or non-numeric token gives -1.
            return bol_Pop("STAT") && int.TryParse(p_str_LastLine.Split(' ').ElementAtOrDefault(1), out count) ? count : -1;
        }

        public void Pop3_Quit()
        {
            try { bol_Pop("QUIT"); } catch (Exception ex) { Log("!", ex.Message); }
        }
        #endregion

        public void Dispose()
        {
            Log("*", "CLOSE");
            tcp.Close();
        }
    }

    /// <summary>
    /// メールヘッダーの読み書き (RFC 2047 B/Q、ISO-2022-JP・Shift_JIS・UTF-8、日付)
    /// </summary>
    internal static class class_Mail_Mime
    {
        /// <summary>
        /// Matches an encoded word =?charset?B or Q?text?= containing no spaces or '?' inside; the
        /// groups are the charset, the encoding letter and the text.
        /// </summary>
        private static readonly Regex rgx_Word = new Regex(@"=\?([^?\s]+)\?([BbQq])\?([^?\s]*)\?=");
        private static readonly Regex rgx_Fold = new Regex(@"\r?\n(?=[ \t])");
        /// <summary>
        /// Captures day, the first three letters of the month, year, hour, minute, optional seconds
        /// and an optional numeric or named zone; a leading weekday is skipped because the pattern
        /// starts with a digit.
        /// </summary>
        private static readonly Regex rgx_Date = new Regex(@"(\d{1,2})\s+([A-Za-z]{3})[A-Za-z]*\s+(\d{2,4})\s+(\d{1,2}):(\d{2})(?::(\d{2}))?\s*([+-]\d{4}|[A-Za-z]+)?");

        /// <summary>文字コード名から Encoding (分からなければ UTF-8)</summary>
        public static Encoding enc_Get(string str_Charset)
        {
            // Quotes, surrounding spaces and anything from '*' on are removed and the name is
            // lower-cased, and several Windows Japanese aliases map to shift_jis.
            string cs = (str_Charset ?? "").Trim().Trim('"').Split('*')[0].ToLowerInvariant();
            if (cs == "windows-31j" || cs == "cp932" || cs == "x-sjis" || cs == "sjis" || cs == "ms932") cs = "shift_jis";
            try { return Encoding.GetEncoding(cs); }
            catch (ArgumentException) { return Encoding.UTF8; }
        }

        /// <summary>受信したバイト列を文字列に (UTF-8 として正しくなければ Shift_JIS)</summary>
        public static string str_Text(byte[] byt)
        {
            // The strict decoder throws on invalid UTF-8 instead of inserting replacement
            // characters, and that exception is what triggers the fallback.
            try { return new UTF8Encoding(false, true).GetString(byt); }
            catch (DecoderFallbackException) { return enc_Get("shift_jis").GetString(byt); }
        }

        /// <summary>ヘッダー部から項目の値 (折り返しを戻したもの)。無ければ null</summary>
        public static string str_Field(string str_Header, string str_Name)
        {
            // The header is unfolded first; the first line whose name matches case-insensitively
            // wins, so a duplicated field returns only its first value.
            foreach (string line in rgx_Fold.Replace(str_Header ?? "", "").Split('\n'))
            {
                int i = line.IndexOf(':');
                if (i > 0 && string.Equals(line.Substring(0, i).Trim(), str_Name, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(i + 1).TrimEnd('\r').Trim();
            }
            return null;
        }

        /// <summary>ヘッダー値の復号 (エンコード語 B/Q、生の ISO-2022-JP)</summary>
        public static string str_Decode(string str_Value)
        {
            if (str_Value == null) return null;
            str_Value = rgx_Fold.Replace(str_Value, "");
            // A value holding ESC but only ASCII characters is taken as raw ISO-2022-JP and
            // decoded as a whole before encoded words are handled.
            if (str_Value.IndexOf('\x1b') >= 0 && str_Value.All(c => c < 0x80))
                str_Value = enc_Get("iso-2022-jp").GetString(Encoding.ASCII.GetBytes(str_Value));

            var sb = new StringBuilder();
            var buf = new List<byte>();
            string str_Charset = null;
            int pos = 0;
            bool bol_Word = false;
            Action flush = () =>
            {
                if (buf.Count > 0) sb.Append(enc_Get(str_Charset).GetString(buf.ToArray()));
                buf.Clear();
            };
            foreach (Match m in rgx_Word.Matches(str_Value))
            {
                string between = str_Value.Substring(pos, m.Index - pos);
                // 隣り合うエンコード語の間の空白は捨て、同じ文字コードならバイトをつないでから復号する
                bool bol_Adjacent = bol_Word && between.Trim().Length == 0;
                // A charset change or intervening text flushes the pending bytes first; joining
                // matters because a multibyte character may be split across two words.
                if (!bol_Adjacent || !string.Equals(m.Groups[1].Value, str_Charset, StringComparison.OrdinalIgnoreCase)) flush();
                if (!bol_Adjacent) sb.Append(between);
                str_Charset = m.Groups[1].Value;
                byte[] byt = byt_Word(m.Groups[2].Value, m.Groups[3].Value);
                if (byt == null)
                {
                    flush();
                    sb.Append(m.Value);
                }
                else buf.AddRange(byt);
                bol_Word = true;
                pos = m.Index + m.Length;
            }
            flush();
            return sb.Append(str_Value.Substring(pos)).ToString();
        }

        private static byte[] byt_Word(string str_Type, string str_Text)
        {
            if (str_Type.ToUpperInvariant() == "B")
            {
                // Missing '=' padding is added first, so "abc" becomes "abc=", and a word that
                // still fails to decode is kept verbatim.
                try { return Convert.FromBase64String(str_Text.PadRight((str_Text.Length + 3) / 4 * 4, '=')); }
                catch (FormatException) { return null; }
            }
            var list = new List<byte>();
            for (int i = 0; i < str_Text.Length; i++)
            {
                // Q encoding: '_' is a space, "=XX" with two hex digits is one byte, and any other
                // character is taken as its low byte, so "=4" at the end stays literal.
                if (str_Text[i] == '_') list.Add(0x20);
                else if (str_Text[i] == '=' && i + 2 < str_Text.Length && Uri.IsHexDigit(str_Text[i + 1]) && Uri.IsHexDigit(str_Text[i + 2]))
                {
                    list.Add(Convert.ToByte(str_Text.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else list.Add((byte)str_Text[i]);
            }
            return list.ToArray();
        }

        /// <summary>RFC 2822 の日付をローカル時刻に (読めなければ null)</summary>
        public static DateTime? dtt_Date(string str_Value)
        {
            Match m = rgx_Date.Match(str_Value ?? "");
            if (!m.Success) return null;
            // The month is found from its first three letters; an unknown name gives 0, which
            // makes the DateTimeOffset constructor throw so null is returned.
            int month = Array.IndexOf("jan feb mar apr may jun jul aug sep oct nov dec".Split(' '), m.Groups[2].Value.ToLowerInvariant()) + 1;
            int year = int.Parse(m.Groups[3].Value);
            // Two-digit years below 50 become 20xx and the rest 19xx: 24 gives 2024 and 98 gives
            // 1998.
            if (year < 100) year += year < 50 ? 2000 : 1900;
            string zone = m.Groups[7].Value.ToUpperInvariant();
            TimeSpan offset = TimeSpan.Zero;
            if (zone.StartsWith("+") || zone.StartsWith("-"))
                offset = new TimeSpan(int.Parse(zone.Substring(1, 2)), int.Parse(zone.Substring(3, 2)), 0);
            if (zone.StartsWith("-")) offset = offset.Negate();
            if (zone == "JST") offset = TimeSpan.FromHours(9);
            try
            {
                // Out-of-range parts such as day 32 or hour 25 throw ArgumentException, which is
                // caught below as null.
                return new DateTimeOffset(year, month, int.Parse(m.Groups[1].Value), int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value),
                                          m.Groups[6].Success ? int.Parse(m.Groups[6].Value) : 0, offset).LocalDateTime;
            }
            catch (ArgumentException) { return null; }
        }

        /// <summary>ヘッダー値の符号化 (ASCII 以外を含めば UTF-8 の B エンコード語、45 バイトずつ)</summary>
        public static string str_Encode(string str_Value)
        {
            str_Value = str_Value ?? "";
            if (str_Value.All(c => c >= 0x20 && c < 0x7f)) return str_Value;
            var words = new List<string>();
            for (int start = 0, len; start < str_Value.Length; start += len)
            {
                len = 0;
                while (start + len < str_Value.Length)
                {
                    // A surrogate pair advances as one step, so no chunk splits a character.
                    int step = char.IsHighSurrogate(str_Value[start + len]) && start + len + 1 < str_Value.Length ? 2 : 1;
                    // Each chunk grows until the next character would pass 45 UTF-8 bytes, and the
                    // first character is always taken. 45 bytes give 60 base64 characters, so each
                    // encoded word is at most 72 characters long.
                    if (len > 0 && Encoding.UTF8.GetByteCount(str_Value.Substring(start, len + step)) > 45) break;
                    len += step;
                }
                words.Add("=?UTF-8?B?" + Convert.ToBase64String(Encoding.UTF8.GetBytes(str_Value.Substring(start, len))) + "?=");
            }
            return string.Join("\r\n ", words);
        }
    }
}
