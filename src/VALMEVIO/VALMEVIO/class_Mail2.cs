/*
 * Downloads every POP3 message with RETR into dttb_Mail and returns the row count. Each message
 * becomes one row holding its header and body plus decoded From, To, Subject, date and MIME type.
 * The table and the transcript are cleared at the start of each call, and no DELE is ever sent.
 * Failures are written to the developer log together with the transcript and give -1.
 */
using System;
using System.Text;

namespace VALMEVIO
{
    /// <summary>
    /// POP3 で全メールを RETR し、dttb_Mail (MR.Mail) の行にする。サーバーのメールは消さない。
    /// </summary>
    public class class_Mail2 : GalveVia.class_Mail_Element
    {
        /// <summary>POP3 で取るもの</summary>
        public enum e_GetDbType
        {
            /// <summary>全メール本体 (RETR)</summary>
            RETR,
        }

        /// <summary>通信のタイムアウト (秒)</summary>
        private const int int_TimeOut = 60;

        private readonly StringBuilder sb_Log = new StringBuilder();

        /// <summary>受信したメール (int_POP3 のたびに作り直す)</summary>
        public db.MR.MailDataTable dttb_Mail { get; } = new db.MR.MailDataTable();

        /// <summary>受信したメールの件数。失敗は -1</summary>
        public int int_POP3(e_GetDbType e)
        {
            dttb_Mail.Clear();
            sb_Log.Clear();
            try
            {
                using (var s = class_Mail_Session.Pop3_Login(p_str_Recv_Server, p_int_Recv_PORT, p_str_Account, p_str_Password, int_TimeOut, sb_Log))
                {
                    int count = s.int_Stat();
                    // A failed STAT is turned into an exception, so it reaches the catch and
                    // returns -1.
                    if (count < 0) throw new InvalidOperationException("STAT 失敗: " + s.p_str_LastLine);
                    for (int i = 1; i <= count; i++)
                    {
                        // A refused RETR skips that message, so mail_index keeps the server's
                        // number and the rows can have gaps.
                        if (!s.bol_Pop("RETR " + i)) continue;
                        byte[] byt = s.byt_Multiline();
                        string full = class_Mail_Mime.str_Text(byt);
                        // The first blank line ends the header: "H\r\n\r\nB" gives header "H" and
                        // content "B". With no blank line, everything is header and content is
                        // empty.
                        int sep = full.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                        string header = sep < 0 ? full : full.Substring(0, sep);

                        db.MR.MailRow row = dttb_Mail.NewMailRow();
                        row.mail_index = i;
                        // size counts the received bytes after dot-unstuffing, with CRLF line
                        // ends, not the length of the decoded text.
                        row.size = byt.Length;
                        row.full_text = full;
                        row.header = header;
                        row.content = sep < 0 ? "" : full.Substring(sep + 4);
                        row.from = class_Mail_Mime.str_Decode(class_Mail_Mime.str_Field(header, "From")) ?? "";
                        row.to = class_Mail_Mime.str_Decode(class_Mail_Mime.str_Field(header, "To")) ?? "";
                        row.subject = class_Mail_Mime.str_Decode(class_Mail_Mime.str_Field(header, "Subject")) ?? "";
                        DateTime? date = class_Mail_Mime.dtt_Date(class_Mail_Mime.str_Field(header, "Date"));
                        // date stays unset when the Date header is missing or cannot be parsed.
                        if (date.HasValue) row.date = date.Value;
                        // MIME の型 (Content-Type が無ければ既定の text/plain)
                        row.mime = (class_Mail_Mime.str_Field(header, "Content-Type") ?? "text/plain").Split(';')[0].Trim().ToLowerInvariant();
                        dttb_Mail.AddMailRow(row);
                    }
                    s.Pop3_Quit();
                    return dttb_Mail.Rows.Count;
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("POP3 受信失敗", new object[] { ex.Message, sb_Log.ToString() });
                return -1;
            }
        }
    }
}
