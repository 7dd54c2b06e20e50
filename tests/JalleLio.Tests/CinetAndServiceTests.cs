/*
 * Tests the wrapper's CI-NET mail commands, service_run, global_ip and ssp_adduser by starting
 * SYVOTRO_M_WRAPPER as a separate process and then checking the databases, files, processes and
 * registry it touches. The CI-NET tests build a signed and encrypted CII mail with openssl and
 * drop it either into the shared SMTP/maildir test mailbox or into Temp/RecvMail. They wrap each
 * run in an Smc object so that a conversion definition exists for the information code. Tests that
 * change shared state (mailbox files, registry keys, spawned processes) undo it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using ValdaLor;
using VALMEVIO;
using Xunit;

namespace JalleLio.Tests
{
    /// <summary>
    /// SYVOTRO_M_WRAPPER の cinetMailReceiveAndSave・cinetFunc (CI-NET メールの受信と変換)、ssp_adduser、service_run、global_ip
    /// </summary>
    public class CinetAndServiceTests
    {
        /// <summary>
        /// Written into tag 1013 of every generated CII message; the tests expect it back unchanged
        /// in column x1013 after the Shift_JIS conversion.
        /// </summary>
        const string Kanji = "テスト工事";

        static string Local => class_Share.p_str_Local_JalleLio_ConnectionString;

        [Fact]
        public void CinetMailReceiveAndSave_StoresTheMailsTheCinetRowsAndTheAck()
        {
            // The unique number goes into tag 3, so the one t_cint0301 row from this run can be
            // found through x3.
            string no = Unique(), plain = "JalleLio test " + no;
            byte[] cii;
            string mail = CinetMail("0301", no, out cii);
            // Lists every message file in the maildir's new and cur folders; both are scanned
            // because a message may be moved between them.
            Func<IEnumerable<string>> files = () => new[] { "new", "cur" }.SelectMany(d => Directory.GetFiles(Path.Combine(TestEnv.Maildir, d)));
            // Maildir file names gain a ":flags" suffix when the state of a message changes, so
            // only the part before ':' is used to compare files across snapshots.
            Func<string, string> id = f => Path.GetFileName(f).Split(':')[0];
            // Snapshot taken before sending, so the finally block deletes only the two mails this
            // test adds.
            string[] before = files().Select(id).ToArray();
            try
            {
                Send(mail);
                Send("From: test@localhost\r\nTo: jallelio@localhost\r\nSubject: " + plain + "\r\n\r\nCI-NET ではないメール\r\n");
                // Smc only exists for the run, so the conversion definition is removed again
                // unless it was already there.
                using (new Smc("0301"))
                    Assert.Contains("End.", TestEnv.Start("SYVOTRO_M_WRAPPER", "cinetMailReceiveAndSave").output);

                // 受信したメール: 全部 t_mail_breakdown へ、CI-NET として処理できたものだけ ci_net
                DataRow cint = TestEnv.Query(Local, "select * from t_cint0301 where x3 = @p0", no).Rows.Cast<DataRow>().Single();
                // The row is reached through the mail_id of the converted CII row, which ties the
                // breakdown row to the CI-NET mail rather than to the plain one.
                DataRow m = TestEnv.Query(Local, "select * from t_mail_breakdown where mail_id = @p0", cint["mail_id"]).Rows[0];
                Assert.Equal("CINT0301", m["subject"]);
                Assert.True((bool)m["ci_net"]);
                Assert.False((bool)TestEnv.Query(Local, "select ci_net from t_mail_breakdown where subject = @p0", plain).Rows[0][0]);
                DataRow overview = TestEnv.Query(Local, "select * from t_mail_overview where mail_overview_id = @p0", m["mail_overview_id"]).Rows[0];
                Assert.NotEqual(DBNull.Value, overview["end_date"]);
                // At least 2 and not exactly 2, because the shared mailbox may still hold mails
                // left by other tests.
                Assert.True((int)overview["mail_count"] >= 2);

                // CI-NET の行: 鑑の値 (漢字項目は Shift_JIS の変換ファイルを経て) と、同じ値をタグ名で持つ t_ci_net_mail_info
                Assert.Equal(Kanji, cint["x1013"]);
                DataRow info = TestEnv.Query(Local, "select * from t_ci_net_mail_info where mail_id = @p0", cint["mail_id"]).Rows[0];
                // Only the columns named after a tag (x...) are compared; id and link columns
                // differ between the two tables.
                foreach (DataColumn c in info.Table.Columns.Cast<DataColumn>().Where(c => c.ColumnName.StartsWith("x")))
                    Assert.Equal(cint[c.ColumnName], info[c.ColumnName]);
                Assert.Contains("multipart/signed", (string)TestEnv.Query(Local, "select clear_signature_data from t_ci_net_clear_signature where ci_net_mail_info_id = @p0", info["ci_net_mail_info_id"]).Rows[0][0]);

                // HardEDI の実行フォルダ: 取り出した CII メッセージ、ACK と、それを受けた送信用受信確認メッセージ (9001)
                string dir = Directory.GetDirectories(Path.Combine(TestEnv.Install, "HardEDI"))
                    .Single(d => File.Exists(Path.Combine(d, "_3rdMailFile_MultiPert.txt")) && File.ReadAllBytes(Path.Combine(d, "_3rdMailFile_MultiPert.txt")).SequenceEqual(cii));
                Assert.Contains("117330000000", File.ReadAllText(Path.Combine(dir, "_4thMailFile_Ack.txt")));
                string receipt = Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(dir, "_6thMailFile_Ack.txt")));
                // Offset 95 of the outgoing receipt holds its information code, 9001 for a receipt
                // confirmation.
                Assert.Equal("9001", receipt.Substring(95, 4));
                // The receipt has to echo the first 129 bytes of the received CII header at offset
                // 258.
                Assert.Equal(Encoding.ASCII.GetString(cii, 0, 129), receipt.Substring(258, 129));
            }
            finally
            {
                // 受信は RETR だけでサーバーに残るので、送った2通を消す (メールボックスは他のテストと共用)
                foreach (string f in files().Where(f => !before.Contains(id(f)))) File.Delete(f);
            }
        }

        [Fact]
        public void CinetFunc_TranslatesTheMailLeftInRecvMail()
        {
            // Files placed in Temp/RecvMail are treated by cinetFunc as mail that was already
            // received, so no mail server is involved.
            string no = Unique(), dir = Path.Combine(TestEnv.Install, "Temp", "RecvMail");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "1"), CinetMail("0301", no, out _));
            using (new Smc("0301"))
                Assert.Contains("End.", TestEnv.Start("SYVOTRO_M_WRAPPER", "cinetFunc").output);

            DataRow cint = TestEnv.Query(Local, "select * from t_cint0301 where x3 = @p0", no).Rows.Cast<DataRow>().Single();
            // A message taken from RecvMail has no mail row, so its mail_id is stored as -1.
            Assert.Equal(-1L, cint["mail_id"]);
            Assert.Equal(Kanji, cint["x1013"]);

            // 署名の後で書き換えられた (署名の検証に失敗する) メールは登録しない
            string bad = Unique();
            // Changing only the case of the content type after signing makes the signed bytes
            // differ, so the signature check fails.
            File.WriteAllText(Path.Combine(dir, "1"), CinetMail("0301", bad, out _, signed => signed.Replace("application/octet-stream", "application/Octet-Stream")));
            using (new Smc("0301"))
                TestEnv.Start("SYVOTRO_M_WRAPPER", "cinetFunc");
            // The run's exit status is not checked; all that matters is that no row was registered
            // for the tampered number.
            Assert.Empty(TestEnv.Query(Local, "select * from t_cint0301 where x3 = @p0", bad).Rows);
        }

        [Fact]
        public void ServiceRun_StartsTheServiceWhoseNamesBothMatch()
        {
            // The random arg makes the sleep command line unique, so Sleepers finds only the
            // process started by this test.
            string name = "JLTest" + Unique(), arg = new Random().Next(100000, 999999).ToString(), key = @"SYSTEM\CurrentControlSet\Services\" + name;
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue("DisplayName", "JalleLio テストサービス");
                k.SetValue("ServiceName", name);
                // The service is run through its ImagePath, so a plain /bin/sleep process stands
                // in for a real service and shows up in /proc.
                k.SetValue("ImagePath", "/bin/sleep " + arg);
                k.Flush();
            }
            Func<string, string> xml = display => new class_ServiceRun_XmlArgs { DisplayName = display, ServiceName = name }.GetThisSerialize;
            try
            {
                // The display name differs while the service name matches, and no process may
                // start; both names have to match.
                TestEnv.Start("SYVOTRO_M_WRAPPER", "service_run", xml("JalleLio 別のサービス"));
                Assert.Empty(Sleepers(arg));
                TestEnv.Start("SYVOTRO_M_WRAPPER", "service_run", xml("JalleLio テストサービス"));
                Assert.Single(Sleepers(arg));
            }
            finally
            {
                // Cleanup kills any sleep process that was started and removes the whole service
                // key.
                foreach (Process p in Sleepers(arg)) p.Kill();
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }

        [Fact]
        public void GlobalIp_WritesTheWanAddressIntoTheRunLogRowNamed()
        {
            string cloud = class_Share.p_str_Cloud_JalleLio_ConnectionString;
            // Two rows share the same censno; only the one whose id is passed in the XML may
            // receive the address.
            Func<long> newRow = () => (long)TestEnv.Query(cloud, "insert into t_run_log (censno, start_time) output inserted.run_log_id values (@p0, getdate())", "1234567").Rows[0][0];
            long id = newRow(), other = newRow();
            // Binding to port 0 makes the OS choose a free port, which is read and released for
            // the stub to use.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            using (Process page = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"\"{TestEnv.Repo}/stubs/checkip/checkip.py\" {port}") { UseShellExecute = false }))
                try
                {
                    // Waits at most 100 × 100 ms = 10 s for the stub to start accepting
                    // connections.
                    for (int i = 0; i < 100 && !Answers(port); i++) Thread.Sleep(100);
                    // The stub is passed as http_proxy, so the wrapper's lookup of its global
                    // address goes to the local page, which reports 127.0.0.1.
                    using (Process p = Launch("http://127.0.0.1:" + port, "SYVOTRO_M_WRAPPER", "global_ip", new class_GlobalIP_XmlArgs { p_lng_run_log_id = id }.GetThisSerialize))
                    {
                        string output = p.StandardOutput.ReadToEnd();
                        p.WaitForExit();
                        Assert.Contains("Result : True", output);
                    }
                }
                finally { page.Kill(); }

            // Ordered by run_log_id, so row 0 is id and row 1 is other, because other was inserted
            // later.
            DataTable t = TestEnv.Query(cloud, "select run_log_id, global_ip, global_ip_host_name from t_run_log where run_log_id in (@p0, @p1) order by run_log_id", id, other);
            Assert.Equal("127.0.0.1", t.Rows[0]["global_ip"]);
            Assert.Equal(Dns.GetHostEntry("127.0.0.1").HostName, t.Rows[0]["global_ip_host_name"]);
            Assert.Equal(DBNull.Value, t.Rows[1]["global_ip"]);
        }

        [Fact]
        public void SspAddUser_AddsTheJalleLioLogin()
        {
            // The same server and database as the local connection string, but logging in as the
            // JALLELIO user that ssp_adduser is expected to create.
            var login = new SqlConnectionStringBuilder(Local) { UserID = "JALLELIO", Password = "JALLELIO" }.ConnectionString;
            bool ok = false;
            // フォームは結果を表示したまま残るので、ログインできるようになったら閉じる (プロセスを終わらせる)
            using (Process p = Launch(null, "SYVOTRO_M_WRAPPER", "ssp_adduser"))
                try
                {
                    // Polls every 500 ms for up to 60 s and stops early once the login works or
                    // once the wrapper exits.
                    for (int i = 0; i < 120 && !ok && !p.HasExited; i++)
                    {
                        Thread.Sleep(500);
                        // Each failed login raises SqlException, which only means the user is not
                        // there yet.
                        try { using (var c = new SqlConnection(login)) c.Open(); ok = true; } catch (SqlException) { }
                    }
                }
                finally { if (!p.HasExited) p.Kill(); }
            Assert.True(ok);
        }

        #region " 試験用の CI-NET メール "
        /// <summary>
        /// 取引先 (117330000000) から自社 (222205000004) への CII メッセージ: 251 バイトのヘッダー、
        /// 2 バイトタグの鑑 (t_cintNNNN の列のタグ、x3 が no、x1013 が漢字)、トレーラー
        /// </summary>
        static byte[] Cii(string infoCode, string no)
        {
            // Body layout: 0xF0, then each tag as 2 big-endian bytes, a 1-byte length and the
            // value, closed by 0xFE.
            var body = new List<byte> { 0xF0 };
            foreach (int tag in Tags(infoCode).Keys.OrderBy(t => t))
            {
                // Code page 50220 is ISO-2022-JP, whose kanji output begins with a 3-byte ESC $ B
                // sequence; skipping that and taking 2 bytes per character leaves the bare
                // double-byte codes (5 characters → 10 bytes).
                byte[] v = tag == 1013 ? Encoding.GetEncoding(50220).GetBytes(Kanji).Skip(3).Take(Kanji.Length * 2).ToArray()
                         : Encoding.ASCII.GetBytes(tag == 1 ? DateTime.Now.ToString("yyyyMMddHHmm") : tag == 2 ? infoCode : tag == 3 ? no : "V" + tag);
                // A single length byte limits each value to 255 bytes, which every generated value
                // stays under.
                body.AddRange(new[] { (byte)(tag >> 8), (byte)tag, (byte)v.Length }.Concat(v));
            }
            body.Add(0xFE);
            // The 2-byte length is taken before the insert, so it counts only the F0…FE body and
            // not the "B00001" prefix or the length bytes themselves.
            body.InsertRange(0, Encoding.ASCII.GetBytes("B00001").Concat(new[] { (byte)(body.Count >> 8), (byte)body.Count }));

            // Pads with spaces or cuts to exactly 251 bytes, the fixed record size.
            Func<IEnumerable<byte>, byte[]> record = b => b.Concat(Enumerable.Repeat((byte)' ', 251)).Take(251).ToArray();
            var m = new List<byte>(record(Encoding.ASCII.GetBytes(string.Format("1A0{0,24}117330000000{0,24}222205000004CII 1.51{0,12}{1}{0,18}{2}", "", infoCode, DateTime.Now.ToString("yyyyMMddHHmm")))));
            // Each data record is '1' followed by up to 250 body bytes; a 300-byte body gives two
            // records.
            for (int i = 0; i < body.Count; i += 250) m.AddRange(record(new[] { (byte)'1' }.Concat(body.Skip(i).Take(250))));
            // At this point m holds the header and the data records, so m.Count / 251 - 1 is the
            // number of data records; with two data records, 753 / 251 - 1 = 2.
            m.AddRange(record(Encoding.ASCII.GetBytes(string.Format("1C{0:00000}{1:000000000000000}{2:000000000000000}", m.Count / 251 - 1, 1, 0))));
            return m.ToArray();
        }

        /// <summary>t_cintNNNN の列 (x&lt;タグ&gt;) → smc の属性 (漢字は K)</summary>
        static Dictionary<int, string> Tags(string infoCode)
            => new class_SQL(Local).dttb_GetSchema("t_cint" + infoCode).Columns.Cast<DataColumn>().Skip(2)
                .ToDictionary(c => int.Parse(c.ColumnName.Substring(1)), c => c.ColumnName == "x1013" ? " K" : "");

        /// <summary>CII を multipart/mixed に入れ、取引先の鍵でクリア署名し、自社の証明書へ暗号化したメール (openssl)</summary>
        static string CinetMail(string infoCode, string no, out byte[] cii, Func<string, string> afterSigning = null)
        {
            // The out parameter hands back the exact CII bytes, so callers can recognise the copy
            // that the receiver extracts.
            cii = Cii(infoCode, no);
            string dir = Path.Combine(Path.GetTempPath(), "jl-cinet-" + Guid.NewGuid().ToString("N")), data = Path.Combine(TestEnv.Repo, "tests", "data") + "/";
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(dir + "/mixed", "Content-Type: multipart/mixed; boundary=\"cii\"\r\n\r\n--cii\r\nContent-Type: application/octet-stream\r\n"
                    + "Content-Transfer-Encoding: base64\r\n\r\n" + Convert.ToBase64String(cii, Base64FormattingOptions.InsertLineBreaks) + "\r\n--cii--\r\n");
                // -binary keeps the CRLF line endings as they are, so the signature covers the
                // exact bytes that afterSigning may change.
                Openssl($"smime -sign -binary -signer {data}partner.pem -inkey {data}partner.key -in {dir}/mixed -out {dir}/signed");
                // Runs between signing and encryption, so a change made here gets encrypted but no
                // longer matches the signature.
                if (afterSigning != null) File.WriteAllText(dir + "/signed", afterSigning(File.ReadAllText(dir + "/signed")));
                Openssl($"smime -encrypt -binary -aes256 -from asp@webcon-cinet.jp -to jallelio@localhost -subject CINT{infoCode} -in {dir}/signed -out {dir}/mail {data}own.pem");
                return File.ReadAllText(dir + "/mail");
            }
            finally { Directory.Delete(dir, true); }
        }

        static void Openssl(string args)
        {
            using (Process p = Process.Start(new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                // The openssl error text becomes the assertion message when openssl fails.
                Assert.True(p.ExitCode == 0, err);
            }
        }

        /// <summary>ETDLL の変換定義 ETRADE\&lt;情報区分&gt;.smc (鑑を t_cintNNNN の列の順に): 無ければ作り、終わったら消す</summary>
        sealed class Smc : IDisposable
        {
            readonly string path;
            readonly bool made;
            public Smc(string infoCode)
            {
                path = Path.Combine(TestEnv.Install, "ETRADE", infoCode + ".smc");
                // made records whether this instance created the file, so Dispose never deletes a
                // definition that was already installed.
                if (made = !File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // Each line is a tag number, followed by " K" for the kanji tag.
                    File.WriteAllLines(path, Tags(infoCode).Select(t => t.Key + t.Value));
                }
            }
            public void Dispose() { if (made) File.Delete(path); }
        }
        #endregion

        #region " 手段 "
        /// <summary>
        /// Time to the millisecond plus three random digits, to keep numbers apart within and
        /// between runs.
        /// </summary>
        static string Unique() => DateTime.Now.ToString("HHmmssfff") + new Random().Next(100, 999);

        /// <summary>試験用メールボックスへ SMTP (127.0.0.1:2525) で送る</summary>
        static void Send(string mail)
        {
            using (var c = new TcpClient("127.0.0.1", 2525))
            {
                var s = c.GetStream();
                var r = new StreamReader(s, Encoding.ASCII);
                // With a null line nothing is sent, and only the server's greeting is read.
                Func<string, string> say = line =>
                {
                    byte[] b = Encoding.UTF8.GetBytes(line + "\r\n");
                    if (line != null) s.Write(b, 0, b.Length);
                    string x;
                    while ((x = r.ReadLine()).Length > 3 && x[3] == '-') ;
                    return x;
                };
                say(null);
                foreach (string line in new[] { "HELO localhost", "MAIL FROM:<asp@webcon-cinet.jp>", "RCPT TO:<jallelio@localhost>", "DATA" }) say(line);
                // Line endings become CRLF, any line starting with '.' gets an extra dot, and a
                // lone "." ends DATA; the server has to accept the message with 250.
                Assert.StartsWith("250", say(mail.Replace("\r\n", "\n").Replace("\n", "\r\n").Replace("\r\n.", "\r\n..").TrimEnd() + "\r\n."));
                say("QUIT");
            }
        }

        /// <summary>run/start.sh を TestEnv.Start と同じ引数で、http_proxy を足して起動する (終わりは待たない)</summary>
        static Process Launch(string httpProxy, string program, params string[] args)
        {
            // Every argument is wrapped in single quotes, and each embedded quote becomes '\'' so
            // that bash passes the argument through unchanged.
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(TestEnv.Repo, "run", "start.sh") + "\" " + program + " " + string.Join(" ", args.Select(a => "'" + a.Replace("'", "'\\''") + "'")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // C.UTF-8 together with UTF-8 standard output lets Japanese text in the output be read
            // back correctly.
            psi.EnvironmentVariables["LANG"] = "C.UTF-8";
            if (httpProxy != null) psi.EnvironmentVariables["http_proxy"] = httpProxy;
            return Process.Start(psi);
        }

        static bool Answers(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; }
        }

        /// <summary>service_run が起動したサービス (ImagePath の /bin/sleep &lt;arg&gt;)</summary>
        static Process[] Sleepers(string arg)
            => Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(d => d.All(char.IsDigit))
                .Where(d => { try { return File.ReadAllText("/proc/" + d + "/cmdline") == "/bin/sleep\0" + arg + "\0"; } catch (IOException) { return false; } })
                .Select(d => Process.GetProcessById(int.Parse(d))).ToArray();
        #endregion
    }
}
