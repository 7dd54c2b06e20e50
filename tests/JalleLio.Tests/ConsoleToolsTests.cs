/*
 * Runs the console maintenance tools (index rebuild in two variants, certificate relation repair,
 * GeneCon ini setup and the report mail) against the test install. Each test first puts the
 * database, ini or registry into a known state, starts the tool, and then checks both the log text
 * and the resulting data. Most log files are found as the newest match under HardEDI, because the
 * tools write into per-run folders there. The report mail is fetched back from the test POP3 box.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using ValdaLor;
using VALMEVIO;
using Xunit;

namespace JalleLio.Tests
{
    /// <summary>
    /// コンソールの道具: インデックスの作り直し (001・011)、証明書関連の修復 (002)、報告メール (011)、GeneCon の ini (010)
    /// </summary>
    public class ConsoleToolsTests
    {
        const string IX = "IX_送受信インデックス履歴", IXB = "IX_送受信インデックス履歴Ｂ";
        /// <summary>
        /// Expected column order of both indexes after a successful rebuild, in the order the log
        /// lists them.
        /// </summary>
        static readonly string[] IxColumns = { "送受信区分", "データ処理No", "情報区分コード", "発注者コード", "受注者コード", "訂正コード", "工事コード", "帳票No", "注文番号枝番", "参照帳票No", "帳票データチェック値１", "出来高調査回数", "請求回数", "注文番号", "参照帳票No２", "参照帳票No３" };

        static string HardEDI => Path.Combine(TestEnv.Install, "HardEDI");

        /// <summary>
        /// Picks the newest match by write time, because every run can leave its own copy in a
        /// different HardEDI subfolder.
        /// </summary>
        static string Newest(string pattern) =>
            Directory.GetFiles(HardEDI, pattern, SearchOption.AllDirectories).OrderBy(File.GetLastWriteTimeUtc).Last();

        static object Sql(string query)
        {
            using (var c = new SqlConnection(class_Share.p_str_Local_JalleLio_ConnectionString))
            using (var cmd = new SqlCommand(query, c))
            {
                c.Open();
                // Returns the first column of the first row, or null when the statement produces
                // no rows.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>ログの「(index) 確認結果:」の表ごとの列名 (処理前、処理後の順)</summary>
        static string[][] Checks(string log, string index) =>
            Regex.Matches(log, Regex.Escape(index) + @" 確認結果:\r?\nNo  IndexId ColumnName\r?\n((?:\d+ +\d+ +\S+\r?\n)*)").Cast<Match>()
                .Select(m => Regex.Matches(m.Groups[1].Value, @"\d+ +\d+ +(\S+)").Cast<Match>().Select(c => c.Groups[1].Value).ToArray())
                .ToArray();

        static (int code, string output, string error) Start(string program, params string[] args)
        {
            var r = TestEnv.Start(program, args);
            // The test fails right away on a nonzero exit code and shows the tool's stderr.
            Assert.True(r.code == 0, program + ": " + r.error);
            return r;
        }

        [Fact]
        public void DropCreateIndex001_RecreatesBothIndexes_LogInTheDaysRunFolder()
        {
            // Runs twice, so the second pass shows that the log from the first run was replaced
            // and not appended to.
            for (int run = 0; run < 2; run++)
            {
                Start("_20170807_DropCreateIndex_IX");
                string log = File.ReadAllText(Newest("20170807_DropCreateIndex_IX.log"));

                // 既存のログは上書き (1回分だけ)
                Assert.Single(Regex.Matches(log, "処理開始").Cast<Match>());
                Assert.Contains("'20170807_DropCreateIndex_IX':処理終了", log);
                foreach (string ix in new[] { IX, IXB })
                {
                    Assert.Contains(ix + " 削除結果:True", log);
                    Assert.Contains(ix + " 作成結果:True", log);
                    string[][] checks = Checks(log, ix);
                    // One block for the check before the drop and one for the check after the
                    // create.
                    Assert.Equal(2, checks.Length);
                    Assert.Equal(IxColumns, checks[0]);
                    Assert.Equal(IxColumns, checks[1]);
                }
            }

            // SQL Server に届かない: そう書いたログが残る
            string ini = Path.Combine(TestEnv.Install, "SyvoTro.ini");
            // The raw bytes are saved and written back, so the ini is restored exactly whatever
            // class_ini changes.
            byte[] saved = File.ReadAllBytes(ini);
            try
            {
                // Port 1 on the loopback address is unreachable, which forces the
                // connection-failure path.
                new class_ini(ini, "DATABASE").fn_setValue("SERVER_NAME", "127.0.0.1,1");
                // The tool still has to exit with 0 and report the failure in its log.
                Start("_20170807_DropCreateIndex_IX");
            }
            finally { File.WriteAllBytes(ini, saved); }
            Assert.Contains("サービスが停止している可能性があります。", File.ReadAllText(Newest("20170807_DropCreateIndex_IX.log")));
        }

        [Fact]
        public void DropCreateIndexIx011_RebuildsAlteredAndMissingIndexes_LogBesideLibrary()
        {
            // 列の違うインデックスと、無いインデックスから
            Sql("DROP INDEX [dbo].[送受信インデックス履歴].[" + IX + "]");
            // Recreated with only two columns, so the first check has to show these two columns.
            Sql("CREATE NONCLUSTERED INDEX [" + IX + "] ON [dbo].[送受信インデックス履歴] ([送受信区分] ASC, [データ処理No] ASC)");
            // The missing index makes the drop of IXB report False, while its create still has to
            // succeed.
            Sql("DROP INDEX [dbo].[送受信インデックス履歴Ｂ].[" + IXB + "]");

            Start("DropCreateIndexIx");
            // Takes the build configuration from the test output path: ".../bin/Debug/net48/"
            // becomes ".../bin/Debug", and its name "Debug" is used to find the tool's output
            // folder.
            string config = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')));
            string log = File.ReadAllText(Path.Combine(TestEnv.Repo, "src/DropCreateIndexIx/bin", config, "net48/20170807_DropCreateIndex_IX.log"));

            Assert.Contains(IX + " 削除結果:True", log);
            Assert.Contains(IXB + " 削除結果:False", log);
            Assert.Contains(IX + " 作成結果:True", log);
            Assert.Contains(IXB + " 作成結果:True", log);
            string[][] ix = Checks(log, IX), ixb = Checks(log, IXB);
            Assert.Equal(new[] { "送受信区分", "データ処理No" }, ix[0]);
            Assert.Empty(ixb[0]);
            Assert.Equal(IxColumns, ix[1]);
            Assert.Equal(IxColumns, ixb[1]);
            Assert.EndsWith(":処理終了", log.TrimEnd());
        }

        [Fact]
        public void CertRelationRepair_InsertsDemolitionRowAndRebuildsCertMaster_ChecksPass()
        {
            // 解体の行が無く、取引先の証明書の種類と ID管理 が狂った状態から
            Sql("DELETE FROM [dbo].[許可工事業種Ｍ] WHERE [許可業種コード] = N'0029'");
            // Type 9 hides the partner certificates, and the finally block changes them back in
            // case the repair did not.
            Sql("UPDATE [dbo].[証明書M] SET [証明書タイプ] = 9 WHERE [証明書タイプ] = 1");
            Sql("UPDATE [dbo].[ID管理] SET [IDカウンタ] = 99 WHERE [テーブル名称] = N'証明書Ｍ'");
            try
            {
                Start("certficate_relation_repair");
                string path = Newest("certficate_relation_repair.log");
                // The repair log is written in Shift_JIS.
                string[] log = File.ReadAllLines(path, TestEnv.SJIS);

                Assert.EndsWith(" _034: q_034_01=True q_034_02=True q_034_03=True", log[0]);
                Assert.EndsWith(" _034:True", log[1]);
                // 修復 (class_Share.CertMID_Refresh) のログは同じ実行フォルダに別ファイルで、その名前が最後の行
                string refresh = Assert.Single(Directory.GetFiles(Path.GetDirectoryName(path), "CertMID_Refresh_*.log"));
                Assert.EndsWith(Path.GetFileName(refresh), log[2]);
                Assert.Contains("処理後：調整後データの確認", File.ReadAllText(refresh, TestEnv.SJIS));

                Assert.Equal(1, Convert.ToInt32(Sql("SELECT COUNT(*) FROM [dbo].[許可工事業種Ｍ] WHERE [許可業種コード] = N'0029' AND [許可業種名称] LIKE N'解体工事業%'")));
                Assert.Equal(0, Convert.ToInt32(Sql("SELECT COUNT(*) FROM [dbo].[証明書M] WHERE [証明書タイプ] = 9")));
                Assert.Equal(Convert.ToInt32(Sql("SELECT MAX([証明書MID]) FROM [dbo].[証明書M]")),
                    Convert.ToInt32(Sql("SELECT [IDカウンタ] FROM [dbo].[ID管理] WHERE [テーブル名称] = N'証明書Ｍ'")));
            }
            finally
            {
                Sql("UPDATE [dbo].[証明書M] SET [証明書タイプ] = 1 WHERE [証明書タイプ] = 9");
            }

            // インストール先が無い: 報告を作る前に止まり、落ちない
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GarroBex Corp.\JalleLio", true))
            {
                object install = k.GetValue("InstallPath");
                // Points the install path at a folder that does not exist; the run must still end
                // with exit code 0.
                k.SetValue("InstallPath", install + "_none");
                k.Flush();
                try { Start("certficate_relation_repair"); }
                finally { k.SetValue("InstallPath", install); k.Flush(); }
            }
        }

        [Fact]
        public void GeneconSetting_WritesFiveIniFiles_OnlyWhenConnectorFolderExists()
        {
            string dir = Path.Combine(TestEnv.Install, "GeneCon", "212060000000");
            Start("Genecon_Setting");
            // Without the connector folder the tool only logs that there is nothing to update and
            // creates no folder.
            Assert.EndsWith(" ---Genecon_Setting.exe iniファイル更新対象無し---\r\n", File.ReadAllText(Newest("Genecon_Setting_*.log"), TestEnv.SJIS));
            Assert.False(Directory.Exists(dir));

            Directory.CreateDirectory(dir);
            try
            {
                Start("Genecon_Setting");
                string log = File.ReadAllText(Newest("Genecon_Setting_*.log"), TestEnv.SJIS);
                Assert.Contains(" ---Genecon_Setting.exe iniファイル更新開始---", log);
                Assert.EndsWith(" ---Genecon_Setting.exe iniファイル更新終了---\r\n", log);
                string[] names = { "Input_Control", "Message_Flow", "Message_Info", "Schedule", "Soukan_Check" };
                // Ordinal sort makes the order of the file names match the names array, whatever
                // order the file system lists them in.
                Assert.Equal(names, Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal));
                foreach (string name in names)
                {
                    // Shift_JIS の ini、書いた中身はログにも
                    string text = File.ReadAllText(Path.Combine(dir, name + ".ini"), TestEnv.SJIS).TrimEnd();
                    Assert.Contains("[" + name + "]", text);
                    // The whole file content has to appear in the log.
                    Assert.Contains(text, log);
                }
                Assert.Contains("取込制御", File.ReadAllText(Path.Combine(dir, "Input_Control.ini"), TestEnv.SJIS));
            }
            finally
            {
                // Removes the entire GeneCon tree this test created, so the next test sees no
                // connector folder again.
                Directory.Delete(Path.Combine(TestEnv.Install, "GeneCon"), true);
            }
        }

        [Fact]
        public void SendReportMail_Update_MailsReportWithNewestGeneconLog()
        {
            // Runs Genecon_Setting first, so there is a fresh log for the report mail to attach.
            Start("Genecon_Setting");
            string genecon = Newest("Genecon_Setting_*.log");

            // 送信完了のメッセージボックスを OK で閉じる
            var r = TestEnv.StartClickingOk("Send_Report_mail", "UPDATE");
            Assert.True(r.code == 0, r.error);

            // The attachment's file name picks this report out of other mails in the shared box,
            // and Pop3Take deletes it after reading.
            string mail = Pop3Take("filename=" + Path.GetFileName(genecon));
            Assert.NotNull(mail);
            Assert.Contains("To: info@support.example", mail);
            Assert.Contains("From: jallelio@localhost", mail);
            string censNo = new class_ini(class_Path_And_Name.Ini.SyvoTro, "Agreement").str_getValue("CensNo");
            Assert.Contains("差出人 : " + censNo + " / 1 / JalleLioテスト建設", mail);
            Assert.Contains("PC名：" + Environment.MachineName, mail);
            Assert.Contains("UUID：" + class_InformationGet.p_str_Get_UUID, mail);
            Assert.Contains("差分インストーラは終了しました。", mail);
            // Captures the base64 body that follows the attachment's header lines and the blank
            // line after them.
            string b64 = Regex.Match(mail, "filename=" + Regex.Escape(Path.GetFileName(genecon)) + @"(?:\r\n.+)*\r\n\r\n([A-Za-z0-9+/=\r\n]+)").Groups[1].Value;
            Assert.Equal(File.ReadAllBytes(genecon), Convert.FromBase64String(b64));
        }

        /// <summary>試験用メールボックス (POP3 127.0.0.1:1110) から text を含むメールを1通読んで消す。無ければ null</summary>
        static string Pop3Take(string text)
        {
            using (var c = new TcpClient("127.0.0.1", 1110))
            {
                var s = c.GetStream();
                var r = new StreamReader(s, Encoding.UTF8);
                Func<string, string> cmd = line =>
                {
                    if (line != null) { byte[] b = Encoding.ASCII.GetBytes(line + "\r\n"); s.Write(b, 0, b.Length); }
                    string answer = r.ReadLine();
                    Assert.StartsWith("+OK", answer);
                    return answer;
                };
                cmd(null);
                cmd("USER jallelio");
                cmd("PASS JalleLioPop3");
                string found = null;
                // Counts down from the newest message number given by STAT and stops at the first
                // mail that contains the text.
                for (int i = int.Parse(cmd("STAT").Split(' ')[1]); i > 0 && found == null; i--)
                {
                    cmd("RETR " + i);
                    var sb = new StringBuilder();
                    // Reads until the lone "." and removes the extra leading dot from lines that
                    // start with one.
                    for (string l; (l = r.ReadLine()) != "."; ) sb.Append(l.StartsWith(".") ? l.Substring(1) : l).Append("\r\n");
                    // DELE only marks the message; it is removed when the QUIT below is sent.
                    if (sb.ToString().Contains(text)) { found = sb.ToString(); cmd("DELE " + i); }
                }
                cmd("QUIT");
                return found;
            }
        }
    }
}
