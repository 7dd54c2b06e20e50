/*
 * Sends a report mail at the end of a run and, when a database read fails, a failure report
 * instead. SendMail first runs bol_Check, which reads the census number from an ini file and the
 * company and partner rows from the local database into the shared fields Mail, jisha and tasha.
 * It then calls fn_SendMail_And_End, which attaches the newest matching log file and sends through
 * MailSendSSL using the company's own mail settings. It falls back to a fixed mailbox when those
 * settings are unavailable or that send fails. Afterwards the command log is saved, zipped into
 * DebugLog and its work folder deleted. IniFile and the static helpers read ini values through
 * kernel32 profile functions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using Smdn;
using System.Net.Sockets;
using System.IO;
using ValdaLor;
using VALMEVIO;
using System.Net.NetworkInformation;
using MailKit.Net.Smtp;
using MimeKit;


using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using MailKit;
namespace Send_Report_mail
{
    /// <summary>
    /// 処理が成功した際、メール送信します。
    /// ※処理が失敗した際、エラーログを見返すために使います。
    /// </summary>
    public class class_SuccessMailSend
    {
        /// <summary>
        /// Log writer shared by str_Context and the finally block of fn_SendMail_And_End; its
        /// DirName decides where the mail command log is saved and zipped.
        /// </summary>
        class_HardEDI log;

        // RSMail.ini の読込用
        public static IniFile IniSettings;

        /// <summary>
        /// Holds the subject, sender details and body fields that str_Context formats;
        /// fn_CriticalError swaps Title for failure_Title before sending.
        /// </summary>
        public class MailContent //メールレポート送信先情報管理クラス
        {
            /// <summary>
            /// メールの件名
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// 失敗時の件名
            /// </summary>
            public string failure_Title { get; set; }

            /// <summary>
            /// センサス番号
            /// </summary>
            public string CensNo { get; set; }
            /// <summary>
            /// 自社CD
            /// </summary>
            public string CompanyCode { get; set; }
            /// <summary>
            /// 自社名
            /// </summary>
            public string CompanyName { get; set; }
            /// <summary>
            /// PC名(HOST名)
            /// </summary>
            public string PC_Name { get; set; }
            /// <summary>
            /// UUID
            /// </summary>
            public string UUID { get; set; }
            /// <summary>
            /// エラー文
            /// </summary>
            public string Message { get; set; }
            /// <summary>
            /// 受信件数
            /// </summary>
            public int RecvCount { get; set; }

            // 添付ファイルパス
            public List<string> AttachFilePaths;

            /// <summary>
            /// CompanyCode and CompanyName keep these literal texts until bol_Check reads 自社M, so a
            /// failure report sent when that read fails carries them unchanged.
            /// </summary>
            public MailContent()
            {
                Title = "JalleLio App実行完了報告";
                failure_Title = "JalleLio App実行失敗報告";
                CensNo = "CensNo";
                CompanyCode = "CompanyCode";
                CompanyName = "CompanyName";
                // PC name and UUID are read once, when the content object is built, not at send
                // time.
                PC_Name = class_InformationGet.p_str_Get_ComputerName_NetBIOSName;
                UUID = class_InformationGet.p_str_Get_UUID;
                RecvCount = 0;
                AttachFilePaths = new List<string>();
            }
        }

        // 報告メールの宛先
        private string strC_MailTo => global::Send_Report_mail.Properties.Settings.Default.strC_MailTo;

        // 送信するメールの情報を詰め込むクラス
        public MailContent Mail { get; set; }

        // 自社Mと他社Mのデータ
        DataRow jisha = null;
        /// <summary>
        /// Both stay null until bol_Check's queries return rows; fn_SendMail_And_End treats a null
        /// jisha as the signal to use the fixed fallback mailbox.
        /// </summary>
        DataTable tasha = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public class_SuccessMailSend(class_HardEDI log = null)
        {
            // A caller can pass its own log writer so report lines land in its log; without one a
            // new writer is created.
            if (log == null)
                this.log = new class_HardEDI();
            else
                this.log = log;

            Mail = new MailContent();
        }

        /// <summary>
        /// メールレポート用メール送信
        /// </summary>
        public void SendMail()
        {
            // 自社メールアドレスと他社メールアドレスを「自社M」と「他社M」から取得します。
            if (!bol_Check())
                return;

            // true makes the send path show message boxes for success and failure; the failure
            // path from fn_CriticalError passes false instead.
            fn_SendMail_And_End(true);
            

        }

        /// <summary>
        /// メール送信前に チェック
        /// </summary>
        /// <returns></returns>
        private bool bol_Check()
        {

            // Copies the registered install path into class_GalveVia_Aggregate.p_CurrentDirectory
            // before the ini and database reads that follow.
            class_GalveVia_Aggregate.p_CurrentDirectory = ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

            // センサス番号をアプリ-INIから取得
            Mail.CensNo = new class_ini(ValdaLor.class_Path_And_Name.Ini.SyvoTro, "Agreement").str_getValue("CensNo");

            // One helper serves both queries, so sql.p_str_Error reports whichever query failed
            // last. The first query swaps the server columns in its aliases, so jisha["送信サーバー"]
            // later reads the stored 受信サーバー column and the reverse.
            class_SQL sql = new class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString, 30);
            //自社Mから自社CD、自社名とメール設定を取得
            DataTable dt_自社M = sql.dttb_SQL_Select(@"
select
 自社CD,
 自社名,
 受信サーバー as 送信サーバー,
 受信ポート,
 送信サーバー as 受信サーバー,
 送信ポート,
 メールアカウント,
 メールパスワード,
 自社メールアドレス as メールアドレス,
 POP_BEFORE_SMTP,
 SMTP認証,
 SMTPユーザID,
 SMTPパスワード,
 SMTPSSL認証,
 独自ドメイン署名 
from
 自社M
where
 自社CD <> '0'
                ");
            // A null table and an empty table both count as failure; fn_CriticalError sends a
            // failure report before false is returned, so SendMail sends nothing further.
            if (dt_自社M == null || dt_自社M.Rows.Count == 0)
            {
                fn_CriticalError("自社Mの取得に失敗しました。", sql.p_str_Error);
                return false;
            }
            // Only the first row is used, even when several rows have a 自社CD other than '0'.
            jisha = dt_自社M.Rows[0];
            Mail.CompanyCode = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["自社CD"]);
            Mail.CompanyName = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["自社名"]);

            //他社Mを取得
            tasha = sql.dttb_SQL_Select(@"select 他社CD, 他社証明書標準企業CD, 他社名, 他社メールアドレス from 他社M where 他社CD <> '0'");
            // A 他社M with no rows besides 他社CD '0' stops the send the same way a missing 自社M does.
            if (tasha == null || tasha.Rows.Count == 0)
            {
                fn_CriticalError("他社Mの取得に失敗しました。", sql.p_str_Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// エラー時に表示
        /// </summary>
        /// <param name="Error"></param>
        private void fn_CriticalError(string str_Message, string Error = "")
        {
            class_GalveVia_Aggregate.MsgBox_E(str_Message + "\r\n" +
                    "致命的なエラーです。\r\npelravioまでお問い合わせ下さい。");

            // Title is overwritten in place, so Mail keeps the failure subject afterwards; Message
            // becomes the caller's text, a line break, then the SQL error text.
            Mail.Title = Mail.failure_Title;
            Mail.Message = str_Message + "\r\n" + Error;

            // false suppresses the send-result message boxes, since the error box above has
            // already been shown.
            fn_SendMail_And_End(false);
        }

        /// <summary>
        /// status_textを作成
        /// </summary>
        /// <returns></returns>
        private string str_Context()
        {
            // Placeholders 0 to 6 map to CensNo, CompanyCode, CompanyName, PC_Name, UUID, Message
            // and RecvCount; the count ends the body and stays 0 unless a caller sets it.
            var context = string.Format("差出人 : {0} / {1} / {2}\r\n\r\nPC名：{3}\r\nUUID：{4}\r\n\r\n{5}\r\n\r\n※このメールは自動送信です。\r\n\r\n{6}",
                Mail.CensNo, Mail.CompanyCode, Mail.CompanyName, Mail.PC_Name, Mail.UUID, Mail.Message, Mail.RecvCount);


            // Each call writes the body to the log, so a company send that falls back to the fixed
            // mailbox logs it twice.
            log.Write(context);

            return context;
        }

        /// <summary>
        /// メール送信 ＆ アプリケーション終了
        /// </summary>
        private void fn_SendMail_And_End(bool bol_MessageBox)
        {

            // The using block disposes m only after the finally block has read m.p_str_CommandLog.
            using (class_Mail m = new class_Mail())
            {
                try
                {

                    m.p_bol_Attach_SendClear = false;
                    m.TimeOut = 45;

                    var SearchWord = "Genecon_Setting";
                    if (bol_MessageBox)
                        SearchWord = "Genecon_Setting";


                    // The whole HardEDI tree is scanned once to see whether any path contains
                    // "Genecon_Setting"; log files are searched only when one does.
                    string[] files = Directory.GetFiles(ValdaLor.class_Path_And_Name.Dir.HardEDI, "*", System.IO.SearchOption.AllDirectories);

                    bool exist = false;
                    foreach (var f in files)
                    {
                        if (f.Contains("Genecon_Setting"))
                        {
                            exist = true;
                        }
                    }

                    // "DUMMY" is the exact marker MailSendSSL compares against to skip attaching,
                    // so the two must match.
                    var path = "DUMMY";

                    if (exist)
                    {

                         // Matching .log paths are sorted descending as whole path strings and
                         // only the first is attached; when file names carry a sortable date, such
                         // as 20240102 against 20240101, the later one comes first.
                         var log_list = Directory.EnumerateFiles(ValdaLor.class_Path_And_Name.Dir.HardEDI, "*.log", SearchOption.AllDirectories)
                                 .AsEnumerable()
                                 .Where(w => class_GalveVia_Aggregate.bol_Including(w, SearchWord)) // 検索条件指定
                                 
                                 .Select(o => o)                   // どの列を取得するか選択
                                 .OrderByDescending(s => s)         // どの列を基準に並び変えるか選択
                                 .ToList(); 
                        // ↑ ファイルパスのリストが帰ってきます。


                        if (log_list.Any())
                        {
                            // The chosen path is also kept in path, which MailSendSSL uses to
                            // attach the file to the message it builds.
                            m.bol_Send_AddAttach(log_list[0]);

                            path = log_list[0];
                        }

                    }

                   
                    // Sends to a fixed server and account with SSL on connect ("1") and default
                    // certificate checking ("0"). It runs when no install path is registered, when
                    // jisha is null, or when the company send fails.
                    Action fn_母艦へ送信 = () =>
                    {
                        m.Send.Server = "mail.biglobe.ne.jp";
                        m.Send.PORT = 465;
                        m.Account = "test01%mailreport.example";
                        m.Password = "<MAIL_PASSWORD>";
                        m.Address = "test01@mailreport.example";

                        m.p_bol_SMTP_Same = true;

                        // メール送信後
                        if (MailSendSSL(m.Account, m.Password, m.Send.Server, m.Send.PORT.ToString(), m.Address, strC_MailTo, Mail.Title, str_Context(), "1","0", path))
                        {
                            if (bol_MessageBox)
                            {
                                // 送信成功
                                class_GalveVia_Aggregate.MsgBox_I("完了報告をpelravio宛に送信しました。");
                            }
                        }
                        else
                        {
                            if (bol_MessageBox)
                            {
                                // 送信失敗
                                class_GalveVia_Aggregate.MsgBox_E(
@"完了報告の送信に失敗しました。
お手数ですが、pelravioまでご連絡ください。");

                                // The network hint appears only after a failed fallback send, and
                                // only when class_InformationGet.p_bol_Network is false.
                                if (!class_InformationGet.p_bol_Network)
                                    class_GalveVia_Aggregate.MsgBox_W(
@"ネットワークに接続されていませんでした。
ネットワークに接続する事で解決する可能性があります。");
                            }

                        }
                    };

                    // With no registered install path the fallback is used straight away; the
                    // return still runs the finally block, so the command log is saved.
                    if (String.IsNullOrWhiteSpace(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath))
                    {
                        fn_母艦へ送信();
                        return;
                    }

                    // jisha is null when this runs from fn_CriticalError after the 自社M read
                    // failed, so the company settings cannot be used.
                    if (jisha == null)
                    {
                        fn_母艦へ送信();
                        return;
                    }

                    // These values are stored on m, but MailSendSSL below is passed values read
                    // again from jisha, not these m properties.
                    m.Recv.Server = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["受信サーバー"]);
                    m.Recv.PORT = VALMEVIO.class_GalveVia_Aggregate.int_Parse(jisha["受信ポート"]);
                    m.Send.Server = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["送信サーバー"]);
                    m.Send.PORT = VALMEVIO.class_GalveVia_Aggregate.int_Parse(jisha["送信ポート"]);
                    m.Account = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["メールアカウント"]);
                    // The mail and SMTP passwords pass through str_Decryption_S before use, both
                    // here and in the MailSendSSL call.
                    m.Password = ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["メールパスワード"]));
                    m.Address = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["メールアドレス"]);

                    // MailSendSSL authenticates with the SMTP user ID and password, and the send
                    // server has CR and LF removed before it is used as the host name.
                    m.Send.SMTP.Account = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["SMTPユーザID"]);
                    m.Send.SMTP.Password = ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["SMTPパスワード"]));

                    // メール送信後

                    if (MailSendSSL(VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["SMTPユーザID"]), ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["SMTPパスワード"])),
                        VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["送信サーバー"]).Replace("\r","").Replace("\n", ""),
                        VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["送信ポート"]),
                        VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["メールアドレス"]),
                        strC_MailTo, Mail.Title, str_Context(), VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["SMTPSSL認証"]), VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["独自ドメイン署名"]), path))
                    {
                        if (bol_MessageBox)
                            // 送信成功
                            class_GalveVia_Aggregate.MsgBox_I("完了報告をpelravio宛に送信しました。");

                    }
                    else
                    {
                        // Any failure of the company send, including connect or login errors
                        // caught inside MailSendSSL, retries once through the fallback, which
                        // shows its own messages.
                        fn_母艦へ送信();
                    }


                }
                catch (Exception ex)
                {
                    // Exceptions from the file scan, attaching or sending are shown only when
                    // bol_MessageBox is true; otherwise they are dropped, and the finally block
                    // still runs.
                    if (bol_MessageBox)
                        class_GalveVia_Aggregate.MsgBox_E("メッセージ処理でエラーが発生しました。" + ex.Message);
                }
                finally
                {
                    // コマンドログ出力先
                    if (class_GalveVia_Aggregate.bol_CreateDirectory(log.DirName + "MailLog", true))
                    {
                        // .Logファイル(Send側)を Log フォルダに保存
                        if (log.SaveText("p_str_CommandLog.txt", m.p_str_CommandLog))
                        {
                            // .Logファイル(Send側)を MailLogフォルダに移動
                            File.Move(log.DirName + "p_str_CommandLog.txt", log.DirName + @"MailLog\p_str_CommandLog.txt");
                            // After the move, the MailLog folder is zipped into DebugLog and then
                            // deleted, so the command log is kept only inside that archive.
                            VALMEVIO.class_GalveVia_Aggregate.zip_Compression(log.DirName + "MailLog", log.DirName + "DebugLog");
                            VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(log.DirName + "MailLog");
                            
                        }
                    }
                }
            }

        }

        /// <summary>
        /// MailKitでメール送信（添付ファイルは "DUMMY" 以外の場合のみ）
        /// </summary>
        /// <returns>送信成功 or 失敗</returns>
        private bool MailSendSSL(string ID, string Pass, string Host, string Port, string From, string To, string Subject, string Body, string SMTPSSL, string Ddomain, string AttachPath)
        {
            // result becomes true only after Send and Disconnect both return. Any exception from
            // connecting, port parsing, authenticating, opening the attachment or sending gives
            // false.
            bool result = false;
            try
            {
                using (var client = new MailKit.Net.Smtp.SmtpClient())
                {
                    // MailKit's Timeout is in milliseconds, so each network operation may take up
                    // to 30 seconds.
                    client.Timeout = 30000;
                    // Port is trimmed before int.Parse; a non-numeric port throws there and the
                    // method returns false.
                    Port = class_GalveVia_Aggregate.TRIM(Port);

                    // 独自ドメイン署名の場合は証明書を検証しない
                    if (Ddomain.Equals("1"))
                        client.ServerCertificateValidationCallback = (s, c, h, e) => true;

                    // SMTPSSL "1" selects TLS from the start, "2" STARTTLS when the server offers
                    // it, and any other value, including empty, a plain connection.
                    if (SMTPSSL.Equals("1"))
                        client.Connect(Host, int.Parse(Port), MailKit.Security.SecureSocketOptions.SslOnConnect);
                    else if (SMTPSSL.Equals("2"))
                        client.Connect(Host, int.Parse(Port), MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable);
                    else
                        client.Connect(Host, int.Parse(Port), MailKit.Security.SecureSocketOptions.None);

                    // 認証方式をIniから取得
                    string iniPath;
                    if (File.Exists(@"C:\JalleLio\RSMail.ini"))
                        iniPath = @"C:\JalleLio\RSMail.ini";
                    else
                        iniPath = @"C:\JalleLio\RSMail.ini";

                    // The ini is read again on every call; a missing file or key yields an empty
                    // string, which leaves every mechanism the server offers in place.
                    IniSettings = new IniFile(iniPath);
                    string algorithm = class_GalveVia_Aggregate.ToStr(IniSettings["network", "VerifyAlgorithm"]);
                    // "PLAIN" removes the two MD5 challenge mechanisms, and "CRAM-MD5" removes
                    // PLAIN and DIGEST-MD5. Mechanisms not named here, such as LOGIN, stay
                    // available for Authenticate to choose from.
                    if (algorithm == "PLAIN")
                    {
                        client.AuthenticationMechanisms.Remove("CRAM-MD5");
                        client.AuthenticationMechanisms.Remove("DIGEST-MD5");
                    }
                    else if (algorithm == "CRAM-MD5")
                    {
                        client.AuthenticationMechanisms.Remove("PLAIN");
                        client.AuthenticationMechanisms.Remove("DIGEST-MD5");
                    }

                    client.Authenticate(ID, Pass);

                    var message = new MimeMessage();
                    // Both addresses get an empty display name, and the report goes to the single
                    // To address from settings.
                    message.From.Add(new MailboxAddress("", From));
                    message.To.Add(new MailboxAddress("", To));
                    message.Subject = Subject;

                    var builder = new BodyBuilder();
                    builder.TextBody = Body;

                    // ログファイルを添付
                    if (AttachPath != "DUMMY")
                    {
                        // The log goes out as a text/log part, Base64-encoded, under the file's
                        // own name.
                        var attach = new MimePart("text", "log");
                        attach.Content = new MimeContent(File.OpenRead(AttachPath), ContentEncoding.Default);
                        attach.ContentDisposition = new ContentDisposition("attachment");
                        attach.ContentTransferEncoding = ContentEncoding.Base64;
                        attach.FileName = Path.GetFileName(AttachPath);
                        builder.Attachments.Add(attach);
                    }

                    message.Body = builder.ToMessageBody();

                    client.Send(message);
                    client.Disconnect(true);
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Wraps the kernel32 profile functions for one ini path; reads return at most 255
        /// characters, because the 256-character buffer includes the terminator.
        /// </summary>
        public class IniFile
        {
            private string filePath;

            [DllImport("KERNEL32.DLL")]
            private static extern int GetPrivateProfileString(
        string lpApplicationName,
         string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedstring,
             int nSize,
            string lpFileName);

            [DllImport("KERNEL32.DLL")]
            private static extern int WritePrivateProfileString(
    string lpApplicationName,
     string lpKeyName,
        string lpstring,
        string lpFileName);

            public IniFile(string filePath)
            {
                this.filePath = filePath;
            }

            /// <summary>
            /// The getter returns an empty string for a missing section or key; the setter writes
            /// straight through to the file.
            /// </summary>
            public string this[string section, string key]
            {
                get
                {
                    StringBuilder sb = new StringBuilder(256);
                    GetPrivateProfileString(section, key, string.Empty, sb, sb.Capacity, filePath);
                    return sb.ToString();
                }
                set
                {
                    WritePrivateProfileString(section, key, value, filePath);
                }
            }

            /// <summary>
            /// Works like the indexer's getter, but returns the caller's default when the key is
            /// missing.
            /// </summary>
            public string GetValue(string section, string key, string defaultvalue)
            {
                StringBuilder sb = new StringBuilder(256);
                GetPrivateProfileString(section, key, defaultvalue, sb, sb.Capacity, filePath);
                return sb.ToString();
            }
        }

        // WindowsAPIでファイルに保存されている設定を読み込む staticメソッド
        /// <summary>
        /// Ini読込
        /// </summary>
        /// <param name="section">セクション名</param>
        /// <param name="key">キー名</param>
        /// <param name="fileName">.Iniの絶対パス</param>
        /// <returns>Iniファイルのセクション内のキーを取得する</returns>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileString")]
        public static extern uint GetPrivateProfileString(
         string lpAppName,
         string lpKeyName,
         string lpDefault,
         StringBuilder lpReturnedString,
         uint nSize,
         string lpFileName);
        /// <summary>
        /// These static declarations and helpers read any ini path directly, without an IniFile
        /// instance.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "GetPrivateProfileInt")]
        public static extern uint GetPrivateProfileInt(
         string lpAppName,
         string lpKeyName,
         int nDefault,
         string lpFileName);
        /// <summary>
        /// IniのGetPrivateProfileStringを使って、 string変数を読み込む 
        /// </summary>
        /// <param name="section">セクション名</param>
        /// <param name="key">キー名</param>
        /// <param name="fileName">.Iniの絶対パス</param>
        /// <returns>string</returns>
        public static string GetValueString(string section, string key, string fileName)
        {
            // The 1024-character buffer returns up to 1023 characters; a missing key gives an
            // empty string.
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(section, key, "", temp, Convert.ToUInt32(temp.Capacity), fileName);

            return temp.ToString();
        }
        /// <summary>
        /// IniのGetPrivateProfileIntを使って、 int変数を読み込む 
        /// </summary>
        /// <param name="section">セクション名</param>
        /// <param name="key">キー名</param>
        /// <param name="fileName">.Iniの絶対パス</param>
        /// <returns>int</returns>
        public static int GetValueInt(string section, string key, string fileName)
        {
            StringBuilder temp = new StringBuilder(1024);

            // 0 is passed as the default, so a missing key and a stored 0 read the same.
            return (int)GetPrivateProfileInt(section, key, 0, fileName);
        }
    }
}
