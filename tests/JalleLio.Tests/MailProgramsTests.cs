/*
 * Exercises the mail tools end to end against a local SMTP server on port 2525 and the test
 * Maildir. The resident checker is loaded by reflection from its exe, so its static fields (timer,
 * tray icon, message list) are read and replaced directly. Each test that edits an ini file first
 * saves its raw bytes and writes them back in finally. Each test that swaps the static form_timer
 * puts the original back. Mails sent here carry the Mark header, so Mine can find and delete only
 * them and the notice mails.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Windows.Forms;
using ValdaLor;
using VALMEVIO;
using Xunit;

namespace JalleLio.Tests
{
    /// <summary>
    /// メールの道具: EnCnt_MailCheck (008) のメールチェック・お知らせメール・設定画面、MailSendRecive (006) の例、その登録 (007)。
    /// 試験用のメールボックスを使い、自分が入れたメールは終わりに消す。
    /// </summary>
    public class MailProgramsTests
    {
        const string Own = "jallelio@localhost", Partner = "asp@webcon-cinet.jp", Mark = "X-MailProgramsTests";
        /// <summary>
        /// Config is the build configuration folder, the parent of the framework folder. For
        /// example, ".../bin/Debug/net48/" is trimmed to ".../bin/Debug/net48", and its directory
        /// name yields "Debug". Bin uses it to reach sibling projects built the same way.
        /// </summary>
        static readonly string Config = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')));
        static string Bin(string dir, string file) => Path.Combine(TestEnv.Repo, dir, "bin", Config, "net48", file);
        static string Ini(string name) => Path.Combine(TestEnv.Install, name);

        // EnCnt_MailCheck.exe をそのまま読み込む (Program は internal、常駐フォーム ResidentTest は private)
        static readonly Type P = Assembly.LoadFrom(Bin("src/EnCnt_MailCheck", "EnCnt_MailCheck.exe")).GetType("EnCnt_MailCheck.Program");
        static object Get(string field) => P.GetField(field).GetValue(null);
        /// <summary>
        /// Find searches nested controls too. Indexing [0] throws when no control has the name.
        /// </summary>
        static T Ctl<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        public MailProgramsTests()
        {
            // プログラムは C:\JalleLio\... を名指しする: 実行フォルダと同じく、カレントの C: を実行フォルダへのリンクにする
            string link = Path.Combine(Environment.CurrentDirectory, "C:");
            // The link is only created when missing. ln -sfn replaces a stale link rather than
            // nesting a new one inside it.
            if (!Directory.Exists(link)) Process.Start("ln", "-sfn \"" + TestEnv.Run + "\" \"" + link + "\"").WaitForExit();
        }

        static void Send(string from, string subject)
        {
            using (var smtp = new SmtpClient("127.0.0.1", 2525))
            using (var m = new MailMessage(from, Own, subject, "本文"))
            {
                m.Headers.Add(Mark, "1");
                smtp.Send(m);
            }
        }

        // このテストが入れたメール (印付き) と、お知らせメール (送信先 notice@localhost) の中身。消すこともできる
        static string[] Mine(bool delete = false)
        {
            // A file in new or cur counts when it has the Mark header or was addressed to the
            // notice recipient. Its texts are read before any delete, so the caller still gets
            // them.
            var files = new[] { "new", "cur" }.SelectMany(d => Directory.GetFiles(Path.Combine(TestEnv.Maildir, d)))
                .Where(f => { string t = File.ReadAllText(f); return t.Contains(Mark + ":") || t.Contains("X-RcptTo: notice@localhost"); }).ToArray();
            string[] texts = files.Select(File.ReadAllText).ToArray();
            if (delete) Array.ForEach(files, File.Delete);
            return texts;
        }

        /// <summary>
        /// 常駐フォームを起動の通りに作る (アイコン、ini、タイマー、最初のチェック)。新着の一覧が開けば、その行を取って閉じる。
        /// </summary>
        static string[] Resident()
        {
            string[] rows = null;
            var close = new Timer { Interval = 200 };
            // A WinForms timer ticks only while messages are pumped. The rows are therefore
            // captured while constructing the form runs its own message loop with the new-mail
            // list open. If that list never becomes visible, rows stays null.
            close.Tick += (s, e) =>
            {
                var f = (Form)Get("frm_mail");
                if (f == null || !f.Visible) return;
                // Each row is column 1 and column 2 joined by a space, the "sender subject" form
                // the asserts use.
                rows = Ctl<ListView>(f, "lsv_Mail").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " " + i.SubItems[2].Text).ToArray();
                close.Stop();
                f.Close();
            };
            close.Start();
            // The nested form type is private, so CreateInstance is told to accept a non-public
            // constructor.
            var resident = (Form)Activator.CreateInstance(P.GetNestedType("ResidentTest", BindingFlags.NonPublic), true);
            close.Stop();
            ((Timer)Get("form_timer")).Stop();
            var icon = (NotifyIcon)Get("icon");
            icon.Visible = false;
            resident.Dispose();
            return rows;
        }

        [Fact]
        public void MailCheck_CountsMailsNotFromOwnCompany_AndListsThem()
        {
            try
            {
                Send(Own, "自社のメール");
                Send("other@localhost", "他社のメール");
                string[] rows = Resident();

                Assert.Contains(Own + " 自社のメール", rows);
                Assert.Contains("other@localhost 他社のメール", rows);
                // Items are read late-bound. From.ToString gives the sender address compared with
                // Own.
                var list = ((IEnumerable)Get("msgList")).Cast<dynamic>().Select(m => (string)m.From.ToString()).ToList();
                Assert.Equal(list.Count, (int)Get("mailCnt"));
                Assert.Equal(list.Count, rows.Length);
                int others = list.Count(f => f != Own);
                // The own-company mail is in the list but not in the icon text. For example, with
                // one own and one other mail, the list holds 2 while the icon says 1 (plus any
                // other mail already in the box).
                Assert.True(others < list.Count);
                Assert.Equal("JalleLio新着ﾒｰﾙﾁｪｯｸ\r\n「メールが" + others + "通届いています」", ((NotifyIcon)Get("icon")).Text);
            }
            finally { Mine(true); }
        }

        [Fact]
        public void MailCheck_TimerNotANumber_SaysSettingsInvalidAndStaysResident()
        {
            // The raw bytes are kept, so the file is restored exactly, Shift JIS encoding
            // included.
            byte[] check = File.ReadAllBytes(Ini("MailCheck.ini"));
            object timer = Get("form_timer");
            try
            {
                new class_ini(Ini("MailCheck.ini"), "MailCheck").fn_setValue("Timer", "");
                // A fresh, stopped timer replaces the program's timer. If it is still disabled
                // afterwards, the invalid setting kept the timed check from starting.
                P.GetField("form_timer").SetValue(null, new Timer());
                // 「設定ファイルが無効です」を OK で閉じる
                using (new System.Threading.Timer(_ => TestEnv.ClickOk(Environment.GetEnvironmentVariable("DISPLAY")), null, 2000, 1000))
                    Resident();
                Assert.False(((Timer)Get("form_timer")).Enabled);   // 定時のチェックは始めない
            }
            finally
            {
                P.GetField("form_timer").SetValue(null, timer);
                File.WriteAllBytes(Ini("MailCheck.ini"), check);
            }
        }

        [Fact]
        public void TrayMenu_StartsTheLauncher_WhichShowsItsLogin()
        {
            // The resident form must be built first, so the static tray icon and its menu exist.
            Resident();
            var item = ((NotifyIcon)Get("icon")).ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "JalleLioを起動(&E)");
            // This snapshot ensures that only launcher processes started by the click are counted
            // and killed.
            int[] before = Launchers();
            item.PerformClick(); // C:\JalleLio\SYVOTRO_M_LAUNCHER.exe

            string[] windows = new string[0];
            int[] started = new int[0];
            // Polls every 500 ms, up to 60 times (about 30 s), for the login window title. xdotool
            // lists every window name on the display.
            for (int i = 0; i < 60 && !windows.Contains("JalleLio ログイン"); i++)
            {
                System.Threading.Thread.Sleep(500);
                started = Launchers().Except(before).ToArray();
                var psi = new ProcessStartInfo("xdotool", "search --name . getwindowname %@") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = System.Text.Encoding.UTF8 };
                using (var p = Process.Start(psi)) windows = p.StandardOutput.ReadToEnd().Split('\n');
            }
            // The launchers are killed before the asserts, so a failed assert does not leave them
            // running.
            Array.ForEach(started, id => Process.GetProcessById(id).Kill());
            Assert.Single(started);
            Assert.Contains("JalleLio ログイン", windows);
        }

        // 走っているランチャー (mono の引数に SYVOTRO_M_LAUNCHER.exe があるプロセス)
        static int[] Launchers() => Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(n => n.All(char.IsDigit)).Where(n =>
        {
            // A process that exits between listing /proc and reading its cmdline throws a subclass
            // of IOException. That process is skipped.
            try { return File.ReadAllText("/proc/" + n + "/cmdline").Contains("SYVOTRO_M_LAUNCHER.exe"); } catch (IOException) { return false; }
        }).Select(int.Parse).ToArray();

        [Fact]
        public void NotificationEmail_SendsNoticeForCintMailOnce_AndRemembersIt()
        {
            // The program records sent notices in MailSetting.ini, so the file is restored
            // afterwards to keep later runs sending.
            byte[] setting = File.ReadAllBytes(Ini("MailSetting.ini"));
            try
            {
                // The subject code selects the CI-NET kind. Only this one, from the partner, is
                // expected in the notice.
                Send(Partner, "CINT0305");
                Send(Own, "CINT0502");      // 自社からの CI-NET は知らせない
                Send(Partner, "CINT9001");  // 知らせない種類
                Resident();                 // 新着があるのでお知らせメールを送る
                P.GetMethod("NotificationEmail").Invoke(null, null); // 同じメールの 2 度目は送らない

                // Exactly one notice mail after two checks shows that the second call skipped the
                // already-sent mail.
                string notice = Assert.Single(Mine(), t => t.Contains("X-RcptTo: notice@localhost"));
                // The line gives the kind name, sender with display name, and the received-time
                // label, joined by tabs. The time itself is not compared, because it varies per
                // run.
                string line = "建築見積依頼\t From:テスト取引先 <" + Partner + ">\t 受信日時:";
                Assert.Contains(line, notice);
                Assert.DoesNotContain("確定注文", notice);
                // The sent line is stored under SentMail. Matching against that stored line is
                // what lets a later check skip the mail.
                Assert.Contains(line, new class_ini(Ini("MailSetting.ini"), "SentMail").str_getValue("SentMail"));
            }
            finally
            {
                File.WriteAllBytes(Ini("MailSetting.ini"), setting);
                Mine(true);
            }
        }

        [Fact]
        public void SettingsForms_SaveWhatTheyEdit()
        {
            byte[] check = File.ReadAllBytes(Ini("MailCheck.ini")), setting = File.ReadAllBytes(Ini("MailSetting.ini"));
            object timer = Get("form_timer");
            try
            {
                // A running 10-minute timer stands in for the program's timer. Saving 3 minutes
                // must change it to 3 × 60000 = 180000 ms and leave it enabled.
                var running = new Timer { Interval = 600000 };
                P.GetField("form_timer").SetValue(null, running);
                var f = (Form)Activator.CreateInstance(P.Assembly.GetType("EnCnt_MailCheck.frm_Settings"));
                f.Show();
                Assert.Equal("JalleLioPop3", Ctl<TextBox>(f, "txt_Password").Text);
                Ctl<NumericUpDown>(f, "nud_Timer").Value = 3;
                // The surrounding spaces are expected to be trimmed on save.
                Ctl<TextBox>(f, "txt_PopServer").Text = " pop.example.test ";
                Ctl<TextBox>(f, "txt_Password").Text = "NewPass9";
                Ctl<ComboBox>(f, "cmb_SmtpSSL").SelectedIndex = 2;
                Ctl<CheckBox>(f, "chk_APOP").Checked = true;
                Ctl<Button>(f, "btn_Save").PerformClick();

                // The two-argument lookups read other sections of the same file. Port and
                // SmtpPassword are untouched by the edit, so they keep their earlier values.
                var ini = new class_ini(Ini("MailCheck.ini"), "MComp1");
                Assert.Equal("3", ini.str_getValue("MailCheck", "Timer"));
                Assert.Equal("pop.example.test", ini.str_getValue("PopServer"));
                Assert.Equal("1110", ini.str_getValue("Port"));
                Assert.Equal("NewPass9", class_JalleLio_DLL_Declare.str_Decryption_S(ini.str_getValue("Password")));
                Assert.Equal("JalleLioPop3", class_JalleLio_DLL_Declare.str_Decryption_S(ini.str_getValue("SmtpPassword")));
                Assert.Equal("2", ini.str_getValue("SmtpSSL"));
                Assert.Equal("1", ini.str_getValue("Auth", "APOP"));
                Assert.Equal(180000, running.Interval);
                Assert.True(running.Enabled);
                running.Stop();

                var m = (Form)Activator.CreateInstance(P.Assembly.GetType("EnCnt_MailCheck.frm_MailSettings"));
                m.Show();
                var grid = Ctl<DataGridView>(m, "dgv_Target");
                // Grid row 0 holds Target1. Editing row 1 is saved under Target2, so grid rows map
                // to keys numbered from 1.
                Assert.Equal("notice@localhost", grid.Rows[0].Cells[1].Value);
                grid.Rows[1].Cells[1].Value = "boss@localhost";
                Ctl<Button>(m, "btn_Save").PerformClick();
                Assert.Equal("boss@localhost", new class_ini(Ini("MailSetting.ini"), "MailTarget").str_getValue("Target2"));
            }
            finally
            {
                P.GetField("form_timer").SetValue(null, timer);
                File.WriteAllBytes(Ini("MailCheck.ini"), check);
                File.WriteAllBytes(Ini("MailSetting.ini"), setting);
            }
        }

        [Fact]
        public void MailSendReciveExample_SendsReceivesAndDeletesBothMails()
        {
            // The arguments are host, SMTP port, POP port, user, password and address. Each step
            // prints "Name: code", where 0 means success.
            var (code, output, error) = TestEnv.Start("MailSendRecive_Example", "127.0.0.1", "2525", "1110", "jallelio", "JalleLioPop3", Own);

            Assert.True(output.Contains("SendMail(通知): 0") && output.Contains("SendMail(S/MIME): 0"), output + error);
            Assert.Matches(@"RecvMail\(\d+\): 0 通知メール", output);
            Assert.Contains("  本文: 新しいメールが届いています。", output);   // 転送の符号化を解いた本文
            Assert.Matches(@"RecvMail\(\d+\): 0 S/MIMEメール", output);
            Assert.Contains("S/MIME 内容: S/MIME 本文のテスト", output);
            // No delete line may show a code starting with anything other than 0.
            Assert.DoesNotMatch(@"DelMail\(\d+\): [^0]", output);
            Assert.Contains("GetErrorInfo(パスワード誤り): 420 ユーザ認証でエラーが発生しました。", output);
            // The log name carries today's date. The password must appear only masked.
            string log = File.ReadAllText(Path.Combine(TestEnv.Run, "MailSendReceive_" + DateTime.Now.ToString("yyyyMMdd") + ".log"), TestEnv.SJIS);
            Assert.Contains("SmtpLogin：Pwd：********", log);
            Assert.DoesNotContain("JalleLioPop3", log);
        }

        [Fact]
        public void MailSendRecive_ReportsConnectAndLoginErrors()
        {
            // The library is loaded from its dll and called late-bound. Result code and message
            // come back through ref arguments.
            dynamic mail = Activator.CreateInstance(Assembly.LoadFrom(Bin("src/MailSendRecive", "MailSendRecive.dll")).GetType("MailSendRecive.MailSendRecive"));
            string code = "", info = "", detail = "";

            // Nothing listens on port 1, so the SMTP login must fail with the connect code 110. A
            // wrong password gives 120. The POP connect failure gives 410.
            mail.SmtpLogin("127.0.0.1", 1, 0, "jallelio", "JalleLioPop3", "PLAIN", 0, 0, ref code, ref info);
            Assert.Equal("110", code);
            mail.SmtpLogin("127.0.0.1", 2525, 0, "jallelio", "wrong", "PLAIN", 0, 0, ref code, ref info);
            Assert.Equal("120", code);
            mail.GetErrorInfo(ref code, ref info, ref detail);
            Assert.Equal(("120", "認証に失敗しました。"), (code, info));
            Assert.NotEqual("", detail);
            mail.PopLogin(Own, "127.0.0.1", 1, 0, "jallelio", "JalleLioPop3", 0, 0, 0, ref code, ref info);
            Assert.Equal("410", code);
        }

        [Fact]
        public void Registration_WritesLogWithRegisteredClass()
        {
            string log = Path.Combine(TestEnv.Install, "HardEDI", "shouhizei", "MailSendRecive_Registration.log");
            // Deleting the log first ensures that its content comes from this run only.
            File.Delete(log);

            var (code, output, error) = TestEnv.Start("MailSendRecive_Registration");

            Assert.True(code == 0, output + error);
            string text = File.ReadAllText(log);
            Assert.Contains("Registered type MailSendRecive.MailSendRecive (ProgId MailSendRecive.MailSendRecive, CLSID {", text);
            using (var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"MailSendRecive.MailSendRecive\CLSID"))
                Assert.Contains((string)key.GetValue(""), text);
            Assert.DoesNotContain(Directory.GetDirectories(TestEnv.Run), d => d.Contains("\\")); // 「C:\JalleLio\HardEDI」という名のフォルダを作らない
        }
    }
}
