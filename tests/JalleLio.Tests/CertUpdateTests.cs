/*
 * Starts the certificate update program through run/start.sh on its own X display, drives its
 * password form and message boxes with xdotool, and then checks the partner key, the 証明書M row and
 * the mail in the test Maildir. Each test lists the mail file names before the run, and Mails
 * later parses only files not in that list. Tests that change a database row put it back in a
 * finally block, and Dispose writes MailCheck.ini back from the bytes read when the test instance
 * was created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using ValdaLor;
using Xunit;

namespace JalleLio.Tests
{
    /// <summary>
    /// JalleLio_CertUpdate_201801 (005 と 010 の2つの版): README の起動コマンド (run/start.sh) で起動し、
    /// パスワード画面とメッセージボックスを xdotool で操作する
    /// </summary>
    public class CertUpdateTests : IDisposable
    {
        /// <summary>
        /// Serial is the key serial the test expects under Partner after a successful update, and
        /// the 証明書M row the update must rewrite.
        /// </summary>
        const string Password = "PASSWORD_PLACEHOLDER", Partner = "テスト取引先", Serial = "3230303032363833";

        // 更新は fn_set_ini_mail で MailCheck.ini を組込みの値から作り直すので、他のテストのために元へ戻す
        static readonly string MailCheckIni = Path.Combine(TestEnv.Install, "MailCheck.ini");
        /// <summary>
        /// Read in the field initializer, so the file is snapshotted before each test case runs,
        /// because xUnit creates a new instance for every case and disposes it afterwards.
        /// </summary>
        readonly byte[] mailCheck = File.ReadAllBytes(MailCheckIni);
        public void Dispose() => File.WriteAllBytes(MailCheckIni, mailCheck);

        /// <summary>
        /// Runs once per version, passed to start.sh after "@" in the program argument.
        /// </summary>
        [Theory]
        [InlineData("005")]
        [InlineData("010")]
        public void WrongPasswordRetried_ThenPartnerCertImported_CertMRebuilt_ReportMailed(string version)
        {
            // 取引先の鍵を消し、証明書Mを古い値にしておく (更新後はどちらも証明書から作り直される)
            Assert.True(class_RSMail_DLL_Declare.DeleteKey(Partner));
            // The key must really be gone, so that the equality asserted after the run proves the
            // update imported it.
            Assert.Null(class_RSMail_DLL_Declare.GetKeySerialNumber(Partner));
            // A known wrong fingerprint, so that the later fingerprint assertion shows the row was
            // rebuilt and not left as it was.
            TestEnv.Sql("update 証明書M set 証明書フィンガプリント = @p0 where シリアルナンバー = @p1", "stale", Serial);
            string[] before = MailNames();

            using (var app = new App(version))
            {
                app.Enter("wrong");
                // With false, counting stops once no box appears for 5 seconds, so exactly one box
                // means only the password error was shown.
                Assert.Equal(1, app.DismissBoxes(false));   // パスワードが異なります。
                Assert.False(app.Exited(2000));              // 画面は残り、再入力できる
                app.Enter(Password);
                Assert.Equal(2, app.DismissBoxes(true));     // 更新結果、完了報告の送信結果
            }

            Assert.Equal(Serial, class_RSMail_DLL_Declare.GetKeySerialNumber(Partner));
            // Single fails if the serial matches no row or more than one.
            DataRow cert = TestEnv.Sql("select * from 証明書M where シリアルナンバー = @p0", Serial).Rows.Cast<DataRow>().Single();
            Assert.Equal("4356FF90DDCB51E1A03DA5689257EDFDF8144A90", cert["証明書フィンガプリント"]);
            Assert.Equal("CertMID_Refresh", cert["更新操作者"]);

            // Single requires exactly one new mail: no report missing and none sent twice.
            Mail mail = Mails(before).Single();
            Assert.Equal("【JalleLio_CertUpdate_201801/WEBCON証明書更新】完了報告", mail.Subject);
            Assert.Contains("「テスト取引先」の証明書を更新しました。", mail.Body);
            Assert.StartsWith("CertMID_Refresh_", mail.FileName);
            // The attachment is decoded as Shift_JIS text (TestEnv.SJIS) before the search.
            Assert.Contains("OK MID=", TestEnv.SJIS.GetString(mail.Attachment));
        }

        [Fact]
        public void NoPartnerOnCinetAddress_SendsFailureReportWithToolLog()
        {
            // 他社Mに CI-NET のアドレスの取引先が無い: 致命的エラーとして失敗報告を送り、終了する
            string address = (string)TestEnv.Sql("select 他社メールアドレス from 他社M where 他社CD = @p0", "1").Rows[0][0];
            // Points the partner row with code 1 at an address that is not the CI-NET one; the
            // original address saved above is restored in finally even when an assertion fails.
            TestEnv.Sql("update 他社M set 他社メールアドレス = @p0 where 他社CD = @p1", "other@example.invalid", "1");
            string[] before = MailNames();
            try
            {
                using (var app = new App("005"))
                {
                    app.Enter(Password);
                    // true waits for the program to exit after the single box, so the failure
                    // report has been sent before the mail is read.
                    Assert.Equal(1, app.DismissBoxes(true));
                }
            }
            finally
            {
                TestEnv.Sql("update 他社M set 他社メールアドレス = @p0 where 他社CD = @p1", address, "1");
            }

            Mail mail = Mails(before).Single();
            Assert.Equal("【JalleLio_CertUpdate_201801/WEBCON証明書更新】×失敗報告", mail.Subject);
            Assert.Contains("他社Mに更新対象企業が存在しませんでした。", mail.Body);
            Assert.Equal("JalleLio_CertUpdate_201801.log", mail.FileName);
        }

        [Fact]
        public void RunningClient_StopsBeforeAnyChange()
        {
            // JalleLio 本体の実行中は更新しない (メッセージの後も画面は残り、メールも送らない)。
            // 本体の代役は SYVOTRO_M_MAIN という名前で自分を起動し直すので、止めるのはこのインストール先のもの
            string exe = Path.Combine(TestEnv.Install, "SYVOTRO_M_MAIN.exe");
            // WaitForExit covers only the mono process started here; the next call waits up to 30
            // seconds for a visible window named exactly SYVOTRO_M_MAIN, on the DISPLAY this test
            // process inherits, since no display is passed.
            Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false }).WaitForExit();
            string[] before = MailNames();
            try
            {
                Assert.NotNull(App.Wait("^SYVOTRO_M_MAIN$", 30000, null));
                using (var app = new App("010"))
                {
                    app.Enter(Password);
                    Assert.Equal(1, app.DismissBoxes(false));
                    Assert.False(app.Exited(2000));
                }
            }
            finally
            {
                // Walks the numeric /proc entries and kills every process whose command line holds
                // this install's exe path; a process that ends during the scan throws and is
                // skipped.
                foreach (string d in Directory.GetDirectories("/proc").Where(d => char.IsDigit(Path.GetFileName(d)[0])))
                    try { if (File.ReadAllText(d + "/cmdline").Contains(exe)) Process.GetProcessById(int.Parse(Path.GetFileName(d))).Kill(); }
                    catch (Exception) { }
            }
            // Checked after the cleanup, so no mail at all may arrive for a refused run.
            Assert.Empty(Mails(before));
        }

        /// <summary>届いたメール (件名、本文、添付1つ; class_Mail の送る形: UTF-8 の B 符号化の件名、base64 の各パート)</summary>
        sealed class Mail
        {
            public string Subject, Body, FileName;
            public byte[] Attachment;

            public Mail(string path)
            {
                // CRLF is turned into LF so that "\n\n" marks the end of the headers; a file with
                // no blank line makes Substring throw.
                string raw = File.ReadAllText(path).Replace("\r\n", "\n");
                string head = raw.Substring(0, raw.IndexOf("\n\n"));
                // Captures the Subject value together with folded continuation lines, those
                // starting with a space or tab.
                string subject = Regex.Match(head, @"^Subject:(.*(\n[ \t].*)*)", RegexOptions.Multiline).Groups[1].Value;
                // Only UTF-8 B encoded-words are decoded and joined, and text outside them is
                // dropped; for example "=?UTF-8?B?44GC?=" gives "あ".
                Subject = string.Concat(Regex.Matches(subject, @"=\?UTF-8\?B\?([^?]*)\?=", RegexOptions.IgnoreCase).Cast<Match>()
                    .Select(m => Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[1].Value))));
                string boundary = Regex.Match(head, "boundary=\"([^\"]+)\"").Groups[1].Value;
                // Skip(1) drops the text before the first boundary, and the part after the closing
                // boundary starts with "--" and is skipped; a part without a filename becomes
                // Body, one with a filename becomes the attachment, the last one winning.
                foreach (string part in raw.Split(new[] { "--" + boundary }, StringSplitOptions.None).Skip(1))
                {
                    int i = part.IndexOf("\n\n");
                    if (i < 0 || part.StartsWith("--")) continue;
                    byte[] data = Convert.FromBase64String(part.Substring(i + 2).Trim());
                    string name = Regex.Match(part.Substring(0, i), "filename=\"([^\"]+)\"").Groups[1].Value;
                    if (name == "") Body = Encoding.UTF8.GetString(data);
                    else { FileName = name; Attachment = data; }
                }
            }
        }

        /// <summary>試験用メールボックス (Maildir の new と cur) のメールの名前 (POP3 で読まれると cur へ移り ":2," 以降が付く)</summary>
        static string[] MailNames() => new[] { "new", "cur" }.SelectMany(d => Directory.GetFiles(Path.Combine(TestEnv.Maildir, d))).ToArray();

        /// <summary>before の後に届いたメール</summary>
        static List<Mail> Mails(string[] before)
        {
            // Drops the ":2,..." suffix added when a mail moves to cur, so a file named
            // "123.host:2,S" still matches "123.host" in the before list.
            Func<string, string> id = f => Path.GetFileName(f).Split(':')[0];
            return MailNames().Where(f => !before.Select(id).Contains(id(f))).Select(f => new Mail(f)).ToList();
        }

        /// <summary>run/start.sh で起動したプログラムを xdotool で操作する (フォームは "JalleLio証明書更新"、メッセージボックスは "JalleLio")</summary>
        sealed class App : IDisposable
        {
            readonly Process p;
            /// <summary>
            /// Both output streams append here from event threads, hence the lock; the text is
            /// shown when the form never appears or the program does not exit.
            /// </summary>
            readonly StringBuilder output = new StringBuilder();
            readonly string form;
            readonly TestEnv.Display display = new TestEnv.Display();

            public App(string version)
            {
                var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(TestEnv.Repo, "run", "start.sh") + "\" JalleLio_CertUpdate_201801@" + version)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                psi.EnvironmentVariables["DISPLAY"] = display.Name;
                p = Process.Start(psi);
                p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                // Up to 60 seconds for a window whose name is JalleLio followed by at least one
                // character, so a message box titled exactly JalleLio does not match; gives up
                // early if the script exits.
                form = Wait("^JalleLio.+$", 60000, p, display.Name) ?? throw new Exception("no form\n" + output);
            }

            string X(string args) => X(args, display.Name);

            /// <summary>
            /// Static so that Wait works without an App; a null display leaves DISPLAY as
            /// inherited.
            /// </summary>
            static string X(string args, string display)
            {
                var psi = new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                if (display != null) psi.EnvironmentVariables["DISPLAY"] = display;
                using (var x = Process.Start(psi))
                {
                    string o = x.StandardOutput.ReadToEnd();
                    x.WaitForExit();
                    return o.Trim();
                }
            }

            /// <summary>名前が name (正規表現) の窓を待つ (p が終わればやめる)</summary>
            public static string Wait(string name, int ms, Process p, string display = null)
            {
                // Polls every 200 ms until a window shows up, the time runs out or p exits; with p
                // null only the timeout ends it.
                for (var sw = Stopwatch.StartNew(); sw.ElapsedMilliseconds < ms && !(p?.HasExited ?? false); Thread.Sleep(200))
                {
                    // xdotool prints one window id per line, so the first line is the first match,
                    // or empty when none.
                    string id = X("search --onlyvisible --name \"" + name + "\"", display).Split('\n')[0];
                    if (id != "") return id;
                }
                return null;
            }

            /// <summary>パスワード欄をクリックして入力し、Enter</summary>
            public void Enter(string text)
            {
                // The --shell output is lines such as X=100 and Y=200, parsed to integers; the
                // click goes 80 and 45 pixels inside the form's top left corner, at the password
                // field.
                var g = X("getwindowgeometry --shell " + form).Split('\n').Select(l => l.Split('=')).ToDictionary(a => a[0], a => int.Parse(a[1]));
                X("mousemove " + (g["X"] + 80) + " " + (g["Y"] + 45) + " click 1");
                X("type --delay 20 " + text);
                X("key Return");
            }

            /// <summary>出たメッセージボックスを Enter で閉じて数える (untilExit: プログラムの終了まで、でなければ次が出なくなるまで)</summary>
            public int DismissBoxes(bool untilExit)
            {
                int count = 0;
                // A null from Wait, by timeout or by the program exiting, ends the count; 120
                // seconds per box when waiting for exit, 5 otherwise.
                for (string box; (box = Wait("^JalleLio$", untilExit ? 120000 : 5000, p, display.Name)) != null; count++)
                {
                    TestEnv.ClickOk(display.Name);
                    // Waits up to 5 seconds (50 × 100 ms) for this box's id to vanish, so the next
                    // Wait does not count the same box again.
                    for (int i = 0; i < 50 && X("search --onlyvisible --name \"^JalleLio$\"").Split('\n').Contains(box); i++) Thread.Sleep(100);
                }
                if (untilExit) Assert.True(Exited(60000), output.ToString());
                return count;
            }

            public bool Exited(int ms) => p.WaitForExit(ms);

            public void Dispose()
            {
                // Kills the program if a test left it running, then waits so the display is closed
                // only after it has ended.
                if (!p.HasExited) p.Kill();
                p.WaitForExit();
                display.Dispose();
            }
        }
    }
}
