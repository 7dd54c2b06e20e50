/*
 * Sends mail through a hand-run SMTP dialogue and counts POP3 messages, recording the whole
 * exchange in sb_Log. Attachments are queued with bol_Send_AddAttach. A send builds the full MIME
 * text first, then opens a class_Mail_Session and goes through the greeting, EHLO or HELO,
 * optional AUTH, MAIL FROM, RCPT TO for each address, DATA and the closing dot. Exceptions are
 * logged and turned into false or -1 rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace VALMEVIO
{
    /// <summary>
    /// SMTP 送信 (添付付き MIME) と POP3 件数確認。送受信の内容は p_str_CommandLog に残る。
    /// </summary>
    public class class_Mail : class_Mail_Element, IDisposable
    {
        /// <summary>POP3 で取るもの</summary>
        public enum e_GetType
        {
            /// <summary>LIST の件数</summary>
            LIST,
            /// <summary>全メールのヘッダー (TOP n 0) をログに残し、件数</summary>
            HEADER,
        }

        private readonly List<string> list_Attach = new List<string>();
        /// <summary>
        /// Shared with every session this object opens, so one transcript grows across all sends
        /// and POP3 calls; nothing here clears it.
        /// </summary>
        private readonly StringBuilder sb_Log = new StringBuilder();

        /// <summary>送受信したコマンドと応答 (パスワードは伏せる)</summary>
        public string p_str_CommandLog => sb_Log.ToString();

        /// <summary>送信 (成否によらず) の後に添付ファイルの一覧を空にする</summary>
        public bool p_bol_Attach_SendClear { get; set; } = true;

        /// <summary>添付ファイルを加える。ファイルが無ければ false</summary>
        public bool bol_Send_AddAttach(string str_FilePath)
        {
            // Existence is checked only here; a file deleted before sending makes
            // File.ReadAllBytes in str_MIME throw, and that is logged and fails the send.
            if (string.IsNullOrEmpty(str_FilePath) || !File.Exists(str_FilePath))
            {
                Log("!", "添付ファイルがありません: " + str_FilePath);
                return false;
            }
            list_Attach.Add(str_FilePath);
            return true;
        }

        /// <summary>SMTP認証ありで送る (サーバーが AUTH を示さなければ認証なしで送る)</summary>
        /// <param name="bol_Attach">加えた添付ファイルを付ける</param>
        public bool bol_Send_SMTP_AUTH(string str_To, string str_Subject, string str_Body, bool bol_Attach)
            => bol_Send(str_To, str_Subject, str_Body, bol_Attach, true);

        /// <summary>SMTP認証なしで送る</summary>
        /// <param name="bol_Attach">加えた添付ファイルを付ける</param>
        public bool bol_Send_SMTP(string str_To, string str_Subject, string str_Body, bool bol_Attach)
            => bol_Send(str_To, str_Subject, str_Body, bol_Attach, false);

        /// <summary>POP3 で件数を得る。失敗は -1</summary>
        public int int_POP3(e_GetType e)
        {
            try
            {
                using (var s = class_Mail_Session.Pop3_Login(Recv.Server, Recv.PORT, Account, Password, TimeOut, sb_Log))
                {
                    int count = -1;
                    if (e == e_GetType.LIST)
                    {
                        // Each non-empty line of the LIST listing counts as one message, so a
                        // three-line listing gives 3.
                        if (s.bol_Pop("LIST")) count = s.lst_Multiline().Count(l => l.Length > 0);
                    }
                    else
                    {
                        count = s.int_Stat();
                        for (int i = 1; i <= count; i++)
                        {
                            // Messages are numbered from 1, and TOP n 0 asks for the header only;
                            // a single refused TOP makes the whole result -1.
                            if (!s.bol_Pop("TOP " + i + " 0"))
                            {
                                count = -1;
                                break;
                            }
                            string header = class_Mail_Mime.str_Text(s.byt_Multiline());
                            s.Log("*", string.Format("[{0}] From: {1} / Subject: {2} / Date: {3}", i,
                                class_Mail_Mime.str_Decode(class_Mail_Mime.str_Field(header, "From")),
                                class_Mail_Mime.str_Decode(class_Mail_Mime.str_Field(header, "Subject")),
                                class_Mail_Mime.str_Field(header, "Date")));
                        }
                    }
                    s.Pop3_Quit();
                    return count;
                }
            }
            catch (Exception ex)
            {
                Log("!", ex.Message);
                return -1;
            }
        }

        private void Log(string str_Direction, string str_Text)
            => sb_Log.AppendFormat("{0:yyyy/MM/dd HH:mm:ss.fff} {1} {2}\r\n", DateTime.Now, str_Direction, str_Text);

        #region - SMTP -
        private bool bol_Send(string str_To, string str_Subject, string str_Body, bool bol_Attach, bool bol_AUTH)
        {
            try
            {
                // Addresses may be separated by commas or semicolons and written as "Name <addr>":
                // "A <a@x>; b@y" gives a@x and b@y, and entries that end up empty are dropped.
                List<string> list_To = (str_To ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                                                     .Select(str_Addr).Where(a => a.Length > 0).ToList();
                if (!list_To.Any())
                {
                    Log("!", "宛先がありません。");
                    return false;
                }
                // The header's To line uses the text as given, while RCPT uses the extracted
                // addresses. The message is built before connecting, so an unreadable attachment
                // fails before any network traffic.
                string str_Message = str_MIME(str_To, str_Subject, str_Body, bol_Attach ? list_Attach : new List<string>());

                using (var s = new class_Mail_Session(Send.Server, Send.PORT, TimeOut, sb_Log))
                {
                    // Every failure path goes through this, so the server gets QUIT before the
                    // using block closes the socket.
                    Func<bool> fail = () => { s.int_Command("QUIT"); return false; };
                    if (s.int_Reply() != 220) return fail();

                    string str_Host = Dns.GetHostName(), str_Ehlo;
                    // HELO is tried only when EHLO is not answered with 250; str_Ehlo then holds
                    // whichever reply text succeeded, and bol_Auth searches it for AUTH.
                    if (s.int_Command("EHLO " + str_Host, out str_Ehlo) != 250 && s.int_Command("HELO " + str_Host, out str_Ehlo) != 250)
                        return fail();
                    if (bol_AUTH && !bol_Auth(s, str_Ehlo)) return fail();

                    if (s.int_Command("MAIL FROM:<" + str_Addr(Address) + ">") != 250) return fail();
                    foreach (string to in list_To)
                    {
                        int code = s.int_Command("RCPT TO:<" + to + ">");
                        // 251 also accepts a recipient; any other code aborts the whole send, even
                        // if earlier recipients were accepted.
                        if (code != 250 && code != 251) return fail();
                    }
                    if (s.int_Command("DATA") != 354) return fail();
                    // Write_Data dot-stuffs each line; the "." sent next through int_Command ends
                    // the data, and its reply code confirms acceptance.
                    s.Write_Data(str_Message);
                    if (s.int_Command(".") != 250) return fail();
                    s.int_Command("QUIT");
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log("!", ex.Message);
                return false;
            }
            finally
            {
                // This runs on success, failure and exceptions alike, so a retry must add its
                // attachments again.
                if (p_bol_Attach_SendClear) list_Attach.Clear();
            }
        }

        /// <summary>
        /// EHLO の応答が示す AUTH (PLAIN / LOGIN) で認証する。AUTH が示されなければ認証せずに続ける
        /// (認証を求めないサーバー)。認証アカウントは p_bol_SMTP_Same か Send.SMTP.Account が空ならメールアカウント。
        /// </summary>
        private bool bol_Auth(class_Mail_Session s, string str_Ehlo)
        {
            // The AUTH keyword line is matched by its fifth character, so "AUTH PLAIN LOGIN" and
            // "AUTH=LOGIN" match but "AUTHX" does not. int_Reply has already removed the code
            // prefixes and joined lines with \n.
            string line = str_Ehlo.Split('\n').FirstOrDefault(l => l.StartsWith("AUTH", StringComparison.OrdinalIgnoreCase) && (l.Length == 4 || l[4] == ' ' || l[4] == '='));
            if (line == null)
            {
                s.Log("*", "サーバーが AUTH を示さないため、認証なしで送信します。");
                return true;
            }
            // Skipping five characters drops "AUTH " or "AUTH=": "AUTH PLAIN LOGIN" gives [PLAIN,
            // LOGIN].
            string[] mechs = line.Substring(Math.Min(5, line.Length)).ToUpperInvariant().Split(' ');
            bool bol_Mail = p_bol_SMTP_Same || string.IsNullOrEmpty(Send.SMTP.Account);
            string user = (bol_Mail ? Account : Send.SMTP.Account) ?? "";
            string pass = (bol_Mail ? Password : Send.SMTP.Password) ?? "";
            Func<string, string> b64 = t => Convert.ToBase64String(Encoding.UTF8.GetBytes(t));

            // PLAIN wins when both are offered. User and password go base64-encoded as NUL, user,
            // NUL, password in one line, the log records "AUTH PLAIN ********" in their place, and
            // 235 means authenticated.
            if (mechs.Contains("PLAIN"))
                return s.int_Command("AUTH PLAIN " + b64("\0" + user + "\0" + pass), "AUTH PLAIN ********") == 235;
            // LOGIN sends user and password as separate base64 lines; each step must be answered
            // by 334 before the final 235.
            if (mechs.Contains("LOGIN"))
                return s.int_Command("AUTH LOGIN") == 334 && s.int_Command(b64(user)) == 334 && s.int_Command(b64(pass), "********") == 235;
            s.Log("!", "対応する認証方式がありません: " + line);
            return false;
        }

        /// <summary>"名前 &lt;addr&gt;" から addr</summary>
        private static string str_Addr(string str_Value)
        {
            string v = (str_Value ?? "").Trim();
            // Searching for '>' from the '<' position stops an earlier '>' from matching. Without
            // a pair the trimmed input is returned, so "a@x" stays "a@x".
            int i = v.IndexOf('<'), j = v.IndexOf('>', Math.Max(i, 0));
            return i >= 0 && j > i ? v.Substring(i + 1, j - i - 1).Trim() : v;
        }

        /// <summary>MIME のメール (UTF-8 base64 本文、添付があれば multipart/mixed)</summary>
        private string str_MIME(string str_To, string str_Subject, string str_Body, List<string> list_File)
        {
            var sb = new StringBuilder();
            Action<string> h = l => sb.Append(l).Append("\r\n");
            Func<byte[], string> b64 = b => Convert.ToBase64String(b, Base64FormattingOptions.InsertLineBreaks) + "\r\n";
            DateTime now = DateTime.Now;
            TimeSpan off = TimeZoneInfo.Local.GetUtcOffset(now);
            string from = str_Addr(Address);

            // TimeSpan custom formats drop the sign, so it is written separately: an offset of
            // -05:00 gives "-0500". The invariant culture keeps day and month names in English.
            h("Date: " + now.ToString("ddd, dd MMM yyyy HH:mm:ss ", CultureInfo.InvariantCulture) + (off < TimeSpan.Zero ? "-" : "+") + off.ToString("hhmm"));
            h("From: " + from);
            h("To: " + str_To);
            h("Subject: " + class_Mail_Mime.str_Encode(str_Subject));
            h("Message-ID: <" + Guid.NewGuid().ToString("N") + "@" + (from.Contains("@") ? from.Substring(from.IndexOf('@') + 1) : "localhost") + ">");
            h("MIME-Version: 1.0");
            // Line ends are first unified to \n and then to CRLF, so mixed input becomes CRLF
            // throughout before base64 encoding.
            string text = b64(Encoding.UTF8.GetBytes((str_Body ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n")));
            if (list_File.Count == 0)
            {
                h("Content-Type: text/plain; charset=UTF-8");
                h("Content-Transfer-Encoding: base64");
                h("");
                sb.Append(text);
                return sb.ToString();
            }
            // Base64 output never contains '-' or '_', so this boundary cannot occur inside any
            // part.
            string boundary = "----=_" + Guid.NewGuid().ToString("N");
            h("Content-Type: multipart/mixed; boundary=\"" + boundary + "\"");
            h("");
            h("--" + boundary);
            h("Content-Type: text/plain; charset=UTF-8");
            h("Content-Transfer-Encoding: base64");
            h("");
            sb.Append(text);
            foreach (string file in list_File)
            {
                // Backslashes become slashes so GetFileName strips Windows-style folders too;
                // non-ASCII names become UTF-8 encoded words.
                string name = class_Mail_Mime.str_Encode(Path.GetFileName(file.Replace('\\', '/')));
                h("--" + boundary);
                h("Content-Type: application/octet-stream; name=\"" + name + "\"");
                h("Content-Disposition: attachment; filename=\"" + name + "\"");
                h("Content-Transfer-Encoding: base64");
                h("");
                sb.Append(b64(File.ReadAllBytes(file)));
            }
            h("--" + boundary + "--");
            return sb.ToString();
        }
        #endregion

        public void Dispose()
        {
            list_Attach.Clear();
        }
    }
}
