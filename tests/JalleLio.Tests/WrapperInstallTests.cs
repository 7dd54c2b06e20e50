/*
 * Runs the SYVOTRO_M_WRAPPER executable as a child process, one command per run, and checks what
 * it leaves in the Mono registry files, the ini files under the install folder, the special
 * folders and the SQL database. Run returns the child's console output. Keep, the registry-file
 * helpers and the try/finally blocks snapshot and put back the files, keys and rows the tests
 * change. The collection is not run in parallel because every test works on the same install
 * folder, registry and database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ValdaLor;
using VALMEVIO;
using Xunit;

namespace JalleLio.Tests
{
    // レジストリ・ini・DB 全体の復元を扱うので、他のテストと並行させない
    [CollectionDefinition("WrapperInstall", DisableParallelization = true)]
    public class WrapperInstallCollection { }

    // SYVOTRO_M_WRAPPER のインストーラ・データベースのコマンド (run/start.sh SYVOTRO_M_WRAPPER <コマンド>)
    [Collection("WrapperInstall")]
    public class WrapperInstallTests
    {
        /// <summary>
        /// Output is normalized from CRLF to LF so expected strings can use "\n" alone;
        /// get_settings below calls TestEnv.Start directly because it checks the raw "\r\n".
        /// </summary>
        static string Run(params string[] args) => TestEnv.Start("SYVOTRO_M_WRAPPER", args).output.Replace("\r\n", "\n");

        /// <summary>
        /// The tests build paths by appending straight to this value (install + "EasyEDI"), so they
        /// rely on it ending with a backslash.
        /// </summary>
        static string InstallReg => class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

        static string I(string file) => Path.Combine(TestEnv.Install, file);

        /// <summary>
        /// A fresh class_ini is opened per read, so each call sees what the child process last
        /// wrote to disk.
        /// </summary>
        static string Ini(string path, string section, string key) => new class_ini(path, section).str_getValue(key);

        // ファイルの中身を控え、Dispose で元に戻す (無かったファイルは消す)
        sealed class Keep : IDisposable
        {
            /// <summary>
            /// Maps each path to its bytes at construction, or to null when the file did not exist
            /// then.
            /// </summary>
            readonly Dictionary<string, byte[]> saved;
            public Keep(params string[] files) => saved = files.ToDictionary(f => f, f => File.Exists(f) ? File.ReadAllBytes(f) : null);
            /// <summary>
            /// Files that existed get their old bytes back; files that were absent are deleted,
            /// which also removes anything the command created at those paths.
            /// </summary>
            public void Dispose() { foreach (var s in saved) if (s.Value != null) File.WriteAllBytes(s.Key, s.Value); else File.Delete(s.Key); }
        }

        // Mono のレジストリ (MONO_REGISTRY_PATH) のキーの値ファイル。子プロセスの書込みはこのファイルで見る
        static string RegValues(string key) => Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", key.ToLower().Replace('\\', '/'), "values.xml");

        /// <summary>
        /// Returns null when the key has no values.xml or no value element with that name; with
        /// duplicate names the first one wins.
        /// </summary>
        static string RegValue(string key, string name) =>
            File.Exists(RegValues(key)) ? XDocument.Load(RegValues(key)).Root.Elements("value").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value : null;

        /// <summary>
        /// Takes alternating name/value arguments; with an odd count the last name is dropped by
        /// the integer division (5 arguments give 2 pairs).
        /// </summary>
        static void SetRegValues(string key, params string[] nameValues)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(RegValues(key)));
            // Overwrites the whole values.xml, so any other values under the key are lost, and
            // every value is written with type string.
            new XElement("values", Enumerable.Range(0, nameValues.Length / 2).Select(i =>
                new XElement("value", new XAttribute("name", nameValues[2 * i]), new XAttribute("type", "string"), nameValues[2 * i + 1]))).Save(RegValues(key));
        }

        /// <summary>
        /// Checks what SetRegistry writes under the JalleLio key and under the key named by
        /// strC_Contract, and that it removes the Baltimore-Technologies key.
        /// </summary>
        [Fact]
        public void SetRegistry_WritesTheKeysTheReadersRead()
        {
            const string jl = class_Path_And_Name.GetRegistory.strC_JalleLio, contract = class_Path_And_Name.GetRegistory.strC_Contract;
            // The key's folder, not its values.xml, is checked, because deleting the subkey tree
            // removes the whole directory.
            string baltimore = Path.GetDirectoryName(RegValues(@"SOFTWARE\Baltimore-Technologies"));
            // Read before Keep so the later asserts compare against the value as it was before the
            // test touched it.
            string install = RegValue(jl, "InstallPath");
            using (new Keep(RegValues(jl), RegValues(contract)))
            {
                // 値が InstallPath だけでも既定値で補い、Contract の場所を書き、Baltimore のキーを消す
                SetRegValues(jl, "InstallPath", install + "\\");
                // With the Contract values file gone, the only way InstallPathName can appear is
                // for SetRegistry to write it.
                File.Delete(RegValues(contract));
                // Creates the Baltimore key so that the first run has something to delete and must
                // not print the missing-subkey message.
                SetRegValues(@"SOFTWARE\Baltimore-Technologies", "x", "1");
                Assert.DoesNotContain("Cannot delete a subkey tree", Run("SetRegistry"));
                // The value comes back equal to the one read before the test, so the backslash
                // appended above does not survive.
                Assert.Equal(install, RegValue(jl, "InstallPath"));
                Assert.Equal("JalleLio", RegValue(jl, "ProgramFolder"));
                // Version must match the assembly version of the built Release executable, not a
                // fixed string.
                Assert.Equal(AssemblyName.GetAssemblyName(TestEnv.Repo + "/src/SYVOTRO_M_WRAPPER/bin/Release/net48/SYVOTRO_M_WRAPPER.exe").Version.ToString(), RegValue(jl, "Version"));
                Assert.Equal(Path.Combine(install, "Contract"), RegValue(contract, "InstallPathName"));
                Assert.False(Directory.Exists(baltimore));

                // 既にある値はそのまま書き戻す。Baltimore のキーが無いことは知らせるだけで止めない
                SetRegValues(jl, "InstallPath", install, "ProgramFolder", "JalleLio2", "Version", "1.0");
                // The key was deleted by the first run, so this run reports it missing, yet the
                // output still yields the values below.
                Assert.Contains("SetRegistry : Cannot delete a subkey tree because the subkey does not exist.", Run("SetRegistry"));
                // ProgramFolder keeps the value already stored, while Version is replaced and so
                // must differ from "1.0".
                Assert.Equal("JalleLio2", RegValue(jl, "ProgramFolder"));
                Assert.NotEqual("1.0", RegValue(jl, "Version"));
            }
        }

        /// <summary>
        /// Covers set_ini, which rebuilds the ini files under the install folder, and
        /// fn_set_ini_mail, which rewrites MailCheck.ini from the 自社M and 他社M tables.
        /// </summary>
        [Fact]
        public void SetIni_MergesTemplatesAndSetsPaths_SetIniMail_RebuildsMailCheckFromDb()
        {
            string[] inis = { "SyvoTro.ini", "RSMail.ini", "CinetAPI.ini", "EDITRL.ini", "MSDE_DBTOOL.INI", "MailCheck.ini", "CONTRACT/EDITRL.ini", "CONTRACT/RSMail.ini" };
            using (new Keep(inis.Select(I).ToArray()))
            {
                string syvoTro = I("SyvoTro.ini"), mailCheck = I("MailCheck.ini");
                // Removing the section, setting a wrong PATH and emptying CinetAPI.ini make every
                // assert below prove that set_ini restored the value.
                new class_ini(syvoTro, null).fn_Section_Delete("SYVOTRO_M_LAUNCHER");
                new class_ini(syvoTro, "JALLELIO").fn_setValue("PATH", "old");
                File.WriteAllText(I("CinetAPI.ini"), "");
                Assert.Contains("End.", Run("set_ini"));

                string install = InstallReg;
                Assert.Equal("30", Ini(syvoTro, "SYVOTRO_M_LAUNCHER", "HardEDI_DeleteCount"));
                Assert.Equal("127.0.0.1,14330", Ini(syvoTro, "DATABASE", "SERVER_NAME"));
                // PATH drops the trailing backslash while SENDROOT keeps it: if InstallReg is
                // C:\X\, PATH is C:\X and SENDROOT is C:\X\EasyEDI.
                Assert.Equal(install.TrimEnd('\\'), Ini(syvoTro, "JALLELIO", "PATH"));
                Assert.Equal(install + "EasyEDI", Ini(syvoTro, "JALLELIO", "SENDROOT"));
                Assert.Equal(install + "EasyEDI", Ini(I("CinetAPI.ini"), "Folder", "RootPath"));
                // EDITRL.ini is read as Shift_JIS; the CONTRACT copy points at the ETRADE folder
                // under CONTRACT instead.
                Assert.Contains("OWN=\"" + install + "ETRADE\"", File.ReadAllText(I("EDITRL.ini"), TestEnv.SJIS));
                Assert.Contains("OWN=\"" + install + "CONTRACT\\ETRADE\"", File.ReadAllText(I("CONTRACT/EDITRL.ini"), TestEnv.SJIS));

                // MailCheck.ini は作り直す: 古い取引先の節は消え、自社M (1件) と他社M から書く
                new class_ini(mailCheck, "OComp9").fn_setValue("Name", "旧取引先");
                Assert.Contains("End.", Run("fn_set_ini_mail"));
                // The expected values come from the same filters the command is checked against: a
                // code other than '0' and 削除区分 '0'.
                var own = TestEnv.Sql("select 自社名, 送信サーバー, 自社メールアドレス from 自社M where 自社ＣＤ <> '0' and 削除区分 = '0'");
                var others = TestEnv.Sql("select 他社名, 他社メールアドレス from 他社M where 他社CD <> '0' and 削除区分 = '0' order by 他社CD");
                Assert.Equal(1, own.Rows.Count);
                // Own-company fields are compared after Trim, while the other companies' addresses
                // below are compared untrimmed.
                Assert.Equal(own.Rows[0][0].ToString().Trim(), Ini(mailCheck, "MComp1", "Name"));
                Assert.Equal(own.Rows[0][1].ToString().Trim(), Ini(mailCheck, "MComp1", "PopServer"));
                Assert.Equal(own.Rows[0][2].ToString().Trim(), Ini(mailCheck, "MComp1", "Address"));
                Assert.Equal("110", Ini(mailCheck, "MComp1", "Port"));
                // OComp sections are numbered from 1 in 他社CD order, so row i maps to section
                // OComp(i+1).
                Assert.Equal(others.Rows.Count.ToString(), Ini(mailCheck, "MailCheck", "OCompCount"));
                for (int i = 0; i < others.Rows.Count; i++)
                    Assert.Equal(others.Rows[i][1].ToString(), Ini(mailCheck, "OComp" + (i + 1), "Address"));
                // The OComp9 section added before the run must be gone, showing the file is
                // rebuilt rather than merged.
                Assert.DoesNotContain("OComp9", new class_ini(mailCheck, null).strA_getSectionList());
            }
        }

        /// <summary>
        /// Checks the shortcut commands for the program folder (p), startup (s) and desktop (d),
        /// and the combined set_shortcut.
        /// </summary>
        [Fact]
        public void SetShortcut_WritesLnkAndUrlFilesIntoTheSpecialFolders()
        {
            // Mono はスタートアップを空で返すので、コードの付ける「\」でファイルシステムの根になる
            string startup = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "/";
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string program = I("JalleLio");
            string[] startupLinks = { "自動改ざんチェック.lnk", "スケジュールバックアップ.lnk", "新着メールチェック.lnk" };
            string[] desktopLinks = { "JalleLio.lnk", "操作ガイド.lnk", "(JalleLio)遠隔サポートサービス.url" };
            // The desktop folder is created if missing and removed at the end only when this test
            // created it.
            bool makeDesktop = !Directory.Exists(desktop);
            Directory.CreateDirectory(desktop);
            desktopLinks = desktopLinks.Select(f => Path.Combine(desktop, f)).ToArray();
            using (new Keep(startupLinks.Select(f => startup + f).Concat(desktopLinks).ToArray()))
            {
                string install = InstallReg;
                // With no desktop shortcuts present, set_shortcut_d has nothing of its own to
                // remove, hence the "[U]lnk : 0" count below.
                foreach (string f in desktopLinks) File.Delete(f);

                // プログラムフォルダ: Mono は CommonPrograms を空で返すので、インストール先の下に作られる
                Assert.Contains("[P] → " + program + "\\\nSuccess.", Run("set_shortcut_p"));
                Assert.Contains("TargetPath=" + install + "SYVOTRO_R_LAUNCHER.exe\n", File.ReadAllText(Path.Combine(program, "JalleLio.lnk")));
                // The .url file's URL line must carry the text of NecessaryFile/Remote.mak.
                Assert.Contains("URL=" + File.ReadAllText(I("NecessaryFile/Remote.mak")), File.ReadAllText(Path.Combine(program, "遠隔サポートサービス.url")));

                Assert.Contains("Success.", Run("set_shortcut_s"));
                foreach (string f in startupLinks) Assert.True(File.Exists(startup + f), f);
                // WorkingDirectory is the install path without its trailing backslash.
                Assert.Contains("WorkingDirectory=" + install.TrimEnd('\\') + "\n", File.ReadAllText(startup + "新着メールチェック.lnk"));

                Assert.Contains("[U]lnk : 0", Run("set_shortcut_d"));

                // 全部を作り直す: 前のデスクトップのショートカット (リンク先・URLで照合) を消してから作る
                string all = Run("set_shortcut");
                // Three Success lines for the three places, and one lnk and one url removed: the
                // desktop shortcuts left by set_shortcut_d above.
                Assert.Equal(3, Regex.Matches(all, "Success.").Count);
                Assert.Contains("[U]lnk : 1\n", all);
                Assert.Contains("[U]url : 1\n", all);
                foreach (string f in desktopLinks) Assert.True(File.Exists(f), f);
            }
            Directory.Delete(program, true);
            if (makeDesktop) Directory.Delete(desktop, false);
        }

        /// <summary>
        /// All three commands end in the exception Main prints, and none of them reaches "End.".
        /// </summary>
        [Fact]
        public void KillCommands_StopAtTheOleDbConnectionOfTheKillList()
        {
            // Access (OleDb) は Mono に無い: 一覧の TableAdapter が接続を作るところで止まり、Main が例外を表示する
            foreach (string command in new[] { "kill", "kill_all", "rerun_TaskApp" })
            {
                string output = Run(command);
                Assert.Contains("OleDb is not implemented.", output);
                Assert.Contains("m_kill_listTableAdapter.InitConnection", output);
                Assert.DoesNotContain("End.", output);
            }
        }

        /// <summary>
        /// DeleteHardEDI trims the HardEDI folder to the count in SyvoTro.ini;
        /// MoveFileDataComplete_CreateFile writes a one-line marker file.
        /// </summary>
        [Fact]
        public void DeleteHardEDI_KeepsTheNewestFolders_MoveFileDataComplete_WritesTheMarker()
        {
            string hardEDI = I("HardEDI"), syvoTro = I("SyvoTro.ini");
            // The three 1900 names sort before the other folders and the 2999 name after them, so
            // deleting by name order must take 00001 and 00002 first.
            string[] mine = { "19000101(Mon)000000.00001", "19000101(Mon)000000.00002", "19000101(Mon)000000.00003", "29991231(Fri)235959.99999" };
            foreach (string d in mine) Directory.CreateDirectory(Path.Combine(hardEDI, d));
            using (new Keep(syvoTro))
            {
                // 保持数 = 今の数 - 2: 名前順で古い 2 つだけが消える
                int keep = Directory.GetDirectories(hardEDI).Length - 2;
                new class_ini(syvoTro, "SYVOTRO_M_LAUNCHER").fn_setValue("HardEDI_DeleteCount", keep.ToString());
                Assert.Contains("End.", Run("DeleteHardEDI"));
                Assert.Equal(keep, Directory.GetDirectories(hardEDI).Length);
                Assert.Equal(new[] { false, false, true, true }, mine.Select(d => Directory.Exists(Path.Combine(hardEDI, d))));
            }
            // Only the two survivors of mine are left to remove.
            foreach (string d in mine.Skip(2)) Directory.Delete(Path.Combine(hardEDI, d), true);

            // 目印のファイルは毎回作り直す (UTF-32、1 行)
            string marker = I("Setup/logs/MoveFileDataComplete_CreateFile");
            // Run twice: a single line after the second run shows the file is rewritten, not
            // appended to.
            for (int i = 0; i < 2; i++)
            {
                Assert.Contains("End.", Run("MoveFileDataComplete_CreateFile"));
                string[] lines = File.ReadAllLines(marker, System.Text.Encoding.UTF32);
                Assert.Single(lines);
                // The line holds a yyyy/MM/dd HH:mm:ss timestamp, the source file and line, the
                // method name and a fixed message.
                Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d class_Share\.cs\(\d+\) fn_MoveFileDataComplete_CreateFile : このファイルは「SYVOTRO_M_WRAPPER\.exe」によって作成されました。$", lines[0]);
            }
        }

        /// <summary>
        /// insert_NendM inserts 年度M rows taking each ID from the ID管理 counter for 年度M.
        /// </summary>
        [Fact]
        public void InsertNendM_AddsFiscalYearsThroughTheIdCounter()
        {
            // The current milliseconds modulo 5000 give a year from 3000 to 7999 (1234 gives
            // 4234), so the names are unlikely to clash with real rows.
            int year = 3000 + (int)(DateTime.Now.Ticks / 10000 % 5000);
            // Six names: year to year+3 from the first run and year+10, year+11 from the second.
            string[] names = Enumerable.Range(year, 4).Concat(new[] { year + 10, year + 11 }).Select(y => y.ToString()).ToArray();
            Func<int> counter = () => Convert.ToInt32(TestEnv.Sql("select IDカウンタ from ID管理 where テーブル名称 = '年度M'").Rows[0][0]);
            try
            {
                int id = counter();
                // Arguments are start year and count: four years give four dots, then True.
                Assert.Equal("\n....True\n\nEnd.\n", Run("insert_NendM", year.ToString(), "4"));
                // A third argument of 1 switches to January-start years, so two years give two
                // dots.
                Assert.Equal("\n..True\n\nEnd.\n", Run("insert_NendM", (year + 10).ToString(), "1", "2"));
                // With no count nothing is inserted, and the ID counter check below confirms it.
                Assert.Equal("\n\nEnd.\n", Run("insert_NendM", year.ToString()));

                var t = TestEnv.Sql("select 年度ID, 年度名称, 年度From, 年度To from 年度M where 年度名称 in (@p0, @p1, @p2, @p3, @p4, @p5) order by 年度ID", names);
                Assert.Equal(6, t.Rows.Count);
                // Each of the six rows took one counter step, in insertion order: IDs id+1 through
                // id+6.
                Assert.Equal(id + 6, counter());
                for (int i = 0; i < 6; i++)
                {
                    int y = int.Parse(names[i]);
                    Assert.Equal(new object[] { id + 1 + i, names[i] }, new[] { t.Rows[i][0], t.Rows[i][1].ToString().Trim() });
                    // 4月始まりは翌年3月末まで、1月始まりはその年の12月末まで
                    Assert.Equal(i < 4 ? new DateTime(y, 4, 1) : new DateTime(y, 1, 1), t.Rows[i][2]);
                    Assert.Equal(i < 4 ? new DateTime(y + 1, 3, 31) : new DateTime(y, 12, 31), t.Rows[i][3]);
                }
            }
            finally
            {
                TestEnv.Sql("delete from 年度M where 年度名称 in (@p0, @p1, @p2, @p3, @p4, @p5)", names);
            }
        }

        /// <summary>
        /// Takes a backup, changes ID管理, restores, and checks the table is back to the backup
        /// state.
        /// </summary>
        [Fact]
        public void BackupAndRestore_BringBackTheLocalDatabase()
        {
            // A random file name in the temp folder keeps runs from reusing an old backup.
            string bak = Path.Combine(Path.GetTempPath(), "wrapper-" + Guid.NewGuid().ToString("N") + ".bak");
            try
            {
                TestEnv.Sql("insert into ID管理 (テーブル名称, IDカウンタ) values (@p0, 1)", "WrapperBackup");
                Assert.Contains("Backup : True", Run("backup", bak));
                // Both an insert and an update follow the backup, so the restore must undo each of
                // them.
                TestEnv.Sql("insert into ID管理 (テーブル名称, IDカウンタ) values (@p0, 2)", "WrapperRestore");
                TestEnv.Sql("update ID管理 set IDカウンタ = 9 where テーブル名称 = @p0", "WrapperBackup");

                Assert.Contains("Restore : True", Run("restore", bak));
                var t = TestEnv.Sql("select テーブル名称, IDカウンタ from ID管理 where テーブル名称 like 'Wrapper%'");
                // Only the row present at backup time remains, with its counter back at 1, not 9.
                Assert.Equal(1, t.Rows.Count);
                Assert.Equal("WrapperBackup", t.Rows[0][0]);
                Assert.Equal(1, t.Rows[0][1]);

                // 書けない場所・無いファイル
                Assert.Contains("Backup : False", Run("backup", Path.Combine(Path.GetTempPath(), "no-such-folder", "x.bak")));
                Assert.Contains("Restore : False", Run("restore", bak + ".missing"));
            }
            finally
            {
                // The like pattern removes every row the test added, including one left by a
                // failed restore.
                TestEnv.Sql("delete from ID管理 where テーブル名称 like 'Wrapper%'");
                File.Delete(bak);
            }
        }

        /// <summary>
        /// GENPON writes each 原本 row's clear-signature bytes to a file in a new time-stamped folder
        /// under the chosen folder.
        /// </summary>
        [Fact]
        public void Genpon_ExportsEachClearSignatureToTheChosenFolder()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), genpon = Path.Combine(desktop, "GENPON");
            bool makeDesktop = !Directory.Exists(desktop);
            Directory.CreateDirectory(genpon);
            // Folders present before the run are excluded so the new export folder can be found.
            string[] before = Directory.GetDirectories(genpon);
            // Next free IDs are max + 1, or 1 on an empty table, so the inserted rows cannot
            // collide.
            int index = (int)TestEnv.Sql("select isnull(max(原本インデックスＩＤ), 0) + 1 from 原本インデックス").Rows[0][0];
            int id = (int)TestEnv.Sql("select isnull(max(原本ＩＤ), 0) + 1 from 原本").Rows[0][0];
            byte[] signed = { 0x4D, 0x49, 0x4D, 0x45, 0x0D, 0x0A, 0x82, 0xA0 }, other = { 0x41, 0x42 };
            try
            {
                TestEnv.Sql("insert into 原本インデックス (原本インデックスＩＤ, データ作成日, 情報区分コード) values (@p0, '20240401', '0101')", index);
                // The second row has no 原本インデックス, so its file name keeps only the ID and leaves
                // the other fields empty.
                TestEnv.Sql("insert into 原本 (原本ＩＤ, 原本インデックスＩＤ, クリア署名部ファイルイメージ) values (@p0, @p1, @p2), (@p3, null, @p4)", id, index, signed, id + 1, other);

                // フォルダの選択画面 (既定はデスクトップ) を OK で決める
                Assert.Contains("End.", TestEnv.StartClickingOk("SYVOTRO_M_WRAPPER", "GENPON").output);

                string dir = Assert.Single(Directory.GetDirectories(genpon).Except(before));
                Assert.Matches(@"/GENPON/\d{14}$", dir);
                // File names are ID_index_date_code.txt: with id 5 and index 3 this is
                // 5_3_20240401_0101.txt, and the unlinked row gives 6___.txt.
                Assert.Equal(signed, File.ReadAllBytes(Path.Combine(dir, id + "_" + index + "_20240401_0101.txt")));
                Assert.Equal(other, File.ReadAllBytes(Path.Combine(dir, (id + 1) + "___.txt")));
                // One file per 原本 row in the whole table, not just the two inserted here.
                Assert.Equal(TestEnv.Sql("select count(*) from 原本").Rows[0][0], Directory.GetFiles(dir).Length);
            }
            finally
            {
                TestEnv.Sql("delete from 原本 where 原本ＩＤ in (@p0, @p1); delete from 原本インデックス where 原本インデックスＩＤ = @p2", id, id + 1, index);
                foreach (string d in Directory.GetDirectories(genpon).Except(before)) Directory.Delete(d, true);
                if (makeDesktop) Directory.Delete(desktop, true);
            }
        }

        /// <summary>
        /// keyget prints the stored passphrase; the decrypt commands must return what the matching
        /// library encryption calls encoded.
        /// </summary>
        [Fact]
        public void Keyget_AndDecryptCommands_PrintThePassphrases()
        {
            // インストール時に set_p12 で登録した自社の秘密鍵のパスフレーズ (run/prepare.sh)
            Assert.Equal("OwnPin1234\n\nEnd.\n", Run("keyget"));
            Assert.StartsWith("Jalle#Pass9\n", Run("str_Decryption_S", class_JalleLio_DLL_Declare.str_Encryption_S("Jalle#Pass9")));
            Assert.StartsWith("Pop3#Pass\n", Run("RSMailDecryptPasswd", class_RSMail_DLL_Declare.RSMailEncryptPasswd("Pop3#Pass")));
            // The 36-byte string checks that decryption keeps the longest input without cutting
            // it.
            const string longest = "Pop3#Pass-0123456789-0123456789-0123";   // 36 バイト: 受け取る最長
            Assert.StartsWith(longest + "\n", Run("RSMailDecryptPasswd", class_RSMail_DLL_Declare.RSMailEncryptPasswd(longest)));
        }

        /// <summary>
        /// Test-only key under Uninstall, created for get_settings to list and deleted in the
        /// finally block.
        /// </summary>
        const string Uninstall = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\WrapperInstallTests";

        /// <summary>
        /// Checks attach_replace on 添付技術資料情報 and the five report files that get_settings writes.
        /// </summary>
        [Fact]
        public void AttachReplace_AndGetSettings_RunAsWritten()
        {
            string[] paths = { @"C:\JalleLio\技術資料\図面.pdf", @"D:\旧\仕様.pdf" };
            string dir = Path.Combine(Path.GetTempPath(), "wrapper-settings-" + Guid.NewGuid().ToString("N"));
            try
            {
                for (int i = 0; i < 2; i++)
                    TestEnv.Sql("insert into 添付技術資料情報 (技術資料コード, データシーケンスNo, 送信前対象パス) values ('WRAPPERTEST001', @p0, @p1)", "0000" + i, paths[i]);
                // 置換は C:\JalleLio を C:\JalleLio へ (書かれたとおり): 全行が通り、値は変わらない
                Assert.Equal("\nEnd.\n", Run("attach_replace"));
                // The stored paths must be exactly as inserted, in データシーケンスNo order.
                Assert.Equal(paths, TestEnv.Sql("select 送信前対象パス from 添付技術資料情報 where 技術資料コード = 'WRAPPERTEST001' order by データシーケンスNo").AsEnumerable().Select(r => r[0]));

                // get_settings は ComSpec (cmd の代役) で Windows のコマンド (の代役) を流し、>> でフォルダへ書かせる
                using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(Uninstall))
                {
                    key.SetValue("DisplayName", "設定出力テスト");
                    key.SetValue("Publisher", "JalleLio");
                    // Flushed so that the child process can read the key from the registry files.
                    key.Flush();
                }
                Directory.CreateDirectory(dir);
                var r = TestEnv.Start("SYVOTRO_M_WRAPPER", "get_settings", dir);
                // The output is taken raw here, so the first line keeps its CRLF.
                Assert.Equal("\r\nEnd.\n", r.output);
                // Exactly these five files, compared in ordinal name order.
                Assert.Equal(new[] { "ProgramList.txt", "csproduct.txt", "dxdiag.txt", "logicaldisk.txt", "systeminfo.txt" },
                             Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                string[] programs = File.ReadAllLines(Path.Combine(dir, "ProgramList.txt"));
                Assert.Contains("    DisplayName    REG_SZ    設定出力テスト", programs);
                // Every line of ProgramList.txt contains DisplayName, so only DisplayName entries
                // are listed.
                Assert.All(programs, l => Assert.Contains("DisplayName", l));
                Assert.Matches("(?m)^ホスト名: +" + Regex.Escape(Environment.MachineName) + "$", File.ReadAllText(Path.Combine(dir, "systeminfo.txt")));
                // A header row, then a row for the root volume with DriveType 3.
                Assert.Matches(@"^Caption +DeviceID +DriveType +FileSystem +FreeSpace +Size +VolumeName *\n(.*\n)*/ +/ +3 ", File.ReadAllText(Path.Combine(dir, "logicaldisk.txt")));
                Assert.Contains("UUID", File.ReadAllText(Path.Combine(dir, "csproduct.txt")));
                Assert.Contains("dimensions:", File.ReadAllText(Path.Combine(dir, "dxdiag.txt")));
            }
            finally
            {
                // false means no exception if the key was never created.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(Uninstall, false);
                TestEnv.Sql("delete from 添付技術資料情報 where 技術資料コード = 'WRAPPERTEST001'");
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// No argument gives empty output with no End.; an unknown word prints a message; the three
        /// reserved words print only a blank line and End.
        /// </summary>
        [Fact]
        public void Dispatch_NoArgumentsUnknownWordAndReservedWords()
        {
            Assert.Equal("", Run());
            Assert.Equal("認識しません。\n\nEnd.\n", Run("set_shortcut_x"));
            foreach (string word in new[] { "2170001_SetRegAndEnv", "2170001_SetFiles_CreateDelete", "2170001_SetDB" })
                Assert.Equal("\nEnd.\n", Run(word));
        }
    }
}
