/*
 * Tests for the shared library layer: reading, writing and merging Shift JIS ini files, install
 * paths read from the registry, run-folder logs, SQL Server connection strings, and password
 * encryption. Most checks read back through the same library call that wrote the value, so a test
 * passes only when both directions agree. The ini test drives one class_ini instance through set,
 * merge and delete on one temp file, so each later assert depends on the earlier writes.
 */
using System;
using System.IO;
using System.Linq;
using ValdaLor;
using VALMEVIO;
using Xunit;

namespace JalleLio.Tests
{
    /// <summary>
    /// ライブラリの基盤: iniファイル、インストール先のパス、実行ログ、接続文字列、パスワード暗号
    /// </summary>
    public class LibraryTests
    {
        [Fact]
        public void Ini_ReadsWritesAndMergesShiftJis()
        {
            string path = Path.GetTempFileName();
            // The sample has a quoted value, a commented-out key, a blank line and a second
            // section. This checks that quotes are stripped and that a line starting with ";" is
            // not read as a key.
            File.WriteAllText(path, "[自社]\r\n名前 = \"テスト建設\"\r\n; コメント=x\r\n\r\n[B]\r\nk=1\r\n", TestEnv.SJIS);

            var ini = new class_ini(path, "自社");
            Assert.Equal("テスト建設", ini.str_getValue("名前"));
            Assert.Equal("", ini.str_getValue("コメント"));
            // Section "b" and key "K" find "[B]" and "k=1", so lookups ignore case.
            Assert.Equal(1, new class_ini(path, "b").int_getValue("K"));

            ini.fn_setValue("住所", "東京");
            ini.fn_setValue("新規", "値", 5);
            Assert.Equal("東京", ini.str_getValue("住所"));
            Assert.Equal(new[] { "自社", "B", "新規" }, ini.strA_getSectionList());

            // 既存の値は残し、無いキーとセクションだけを加えて、セクション名順に並べる
            string merged = class_ini.str_Merge("[B]\r\nk=9\r\nadd=2\r\n[A]\r\nx=1\r\n", class_ini.e_ArgsType.Content, path, class_ini.e_ArgsType.FilePath, class_ini.e_SortType.Section);
            Assert.Equal(1, new class_ini(path, "B").int_getValue("k"));
            Assert.Equal("2", new class_ini(path, "B").str_getValue("add"));
            // Sections are sorted by name: the ASCII names come first, then the kanji names in
            // character order.
            Assert.Equal(new[] { "A", "B", "新規", "自社" }, new class_ini(path, null).strA_getSectionList());
            Assert.Contains("住所=東京", File.ReadAllText(path, TestEnv.SJIS));
            Assert.Equal(merged + "\r\n", File.ReadAllText(path, TestEnv.SJIS));

            ini.fn_Section_Delete("自社");
            // After a section is deleted, a lookup returns an empty string, not null.
            Assert.Equal("", ini.str_getValue("名前"));
        }

        [Fact]
        public void InstallPaths_ComeFromRegistry()
        {
            string install = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;
            // The registry value may use backslashes and a trailing separator. Both are normalised
            // before comparing with the Linux run folder.
            Assert.Equal(Path.GetFullPath(TestEnv.Install), Path.GetFullPath(install.Replace('\\', '/')).TrimEnd('/'));
            Assert.True(File.Exists(class_Path_And_Name.Ini.SyvoTro));
            Assert.Null(class_Path_And_Name.Mak.LMIS);
            Assert.Equal("JalleLio", class_Path_And_Name.GetRegistory.JalleLio.ProgramFolder);
        }

        [Fact]
        public void HardEDI_WritesRunFolderLog()
        {
            var log = new class_HardEDI("test.log");
            Assert.StartsWith(class_Path_And_Name.Dir.HardEDI, log.DirName);
            Assert.EndsWith("\\", log.DirName);
            log.Write("backup:{0}", true);
            log.WriteLMO("OK MID={0}", 3);
            Assert.True(log.SaveText("p_str_CommandLog.txt", "ログ"));

            string[] lines = File.ReadAllLines(log.FullPath, TestEnv.SJIS);
            // Write puts a timestamp with milliseconds before the formatted text, so true is
            // rendered as "True". WriteLMO writes the text bare.
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d\.\d{3} backup:True$", lines[0]);
            Assert.Equal("OK MID=3", lines[1]);
            Assert.Equal("ログ", File.ReadAllText(log.DirName + "p_str_CommandLog.txt", TestEnv.SJIS));
        }

        [Fact]
        public void SqlConnectionString_IsBuiltAndParsedBack()
        {
            // The server includes a comma port, and the password contains a semicolon. The
            // parse-back checks that the semicolon survives quoting. A null user makes the builder
            // return null.
            string conn = class_SQL.str_SQL_Server_ConnectionString("127.0.0.1,14330", "JALLELIO", "sa", "pw;x", 15);
            Assert.Null(class_SQL.str_SQL_Server_ConnectionString("127.0.0.1", "JALLELIO", null, "pw"));

            var sql = new class_SQL(conn);
            Assert.Equal("127.0.0.1,14330", sql.cls_s_DB.p_str_Server);
            Assert.Equal("JALLELIO", sql.cls_s_DB.p_str_DataBase);
            Assert.Equal("sa", sql.cls_s_DB.p_str_User);
            Assert.Equal("pw;x", sql.cls_s_DB.p_str_Password);
        }

        [Fact]
        public void Password_EncryptionRoundTrips_AndLocalConnectionComesFromInstall()
        {
            // The S and C functions form two separate encrypt/decrypt pairs. Each pair must
            // round-trip, including Japanese text.
            string enc = class_JalleLio_DLL_Declare.str_Encryption_S("JalleLio#Sa1");
            Assert.NotEqual("JalleLio#Sa1", enc);
            Assert.Equal("JalleLio#Sa1", class_JalleLio_DLL_Declare.str_Decryption_S(enc));
            Assert.Equal("パス", class_JalleLio_DLL_Declare.str_Decryption_C(class_JalleLio_DLL_Declare.str_Encryption_C("パス")));

            // The local connection string comes from the install folder's settings. Its catalog
            // differs from the cloud one.
            var b = new System.Data.SqlClient.SqlConnectionStringBuilder(class_Share.p_str_Local_JalleLio_ConnectionString);
            Assert.Equal("JALLELIO", b.InitialCatalog);
            Assert.Equal("<SA_PASSWORD>", b.Password);
            Assert.Equal("JalleLioCloud", new System.Data.SqlClient.SqlConnectionStringBuilder(class_Share.p_str_Cloud_JalleLio_ConnectionString).InitialCatalog);
        }
    }
}
