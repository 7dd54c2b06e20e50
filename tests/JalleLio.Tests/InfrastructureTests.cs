/*
 * Runs the product's database, RSMail key store, machine information, service control and mail
 * code against the local machine. Each test creates the tables, registry keys, certificates or
 * messages it needs and removes them in a finally block. The SQL tests follow one pattern: queue
 * column values with Insert_Update, then run Insert_Update_from, which inserts, or updates when
 * given a where clause, and leaves its OUTPUT rows in cls_dttb_Result. The mail tests read server
 * settings from the 自社M row and send a message to the account's own address, then read it back
 * over POP3.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using ValdaLor;
using VALMEVIO;
using Xunit;

namespace JalleLio.Tests
{
    /// <summary>
    /// ローカルDB・RSMailの鍵ストア・レジストリ・メールボックスを書き換えるので、他のテストと並行させない
    /// </summary>
    [CollectionDefinition("Infrastructure", DisableParallelization = true)]
    public class InfrastructureCollection { }

    /// <summary>
    /// 基盤の代役の上で製品のコード: class_SQL (SQL Server)、RSMail の鍵、WMI・サービス、SMTP/POP3
    /// </summary>
    [Collection("Infrastructure")]
    public class InfrastructureTests
    {
        /// <summary>
        /// Serial numbers that GetKeySerialNumber is expected to return for the own key and for the
        /// partner certificate installed in the test environment.
        /// </summary>
        const string OwnSerial = "4A4C000000000001", PartnerSerial = "3230303032363833";

        /// <summary>
        /// Each call builds a fresh class_SQL on the local connection string, so tests never share
        /// queued columns or a previous p_str_Error.
        /// </summary>
        static class_SQL LocalSql() => new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString);

        // ---- issue 3: class_SQL against the SQL Server stand-in ----

        [Fact]
        public void Sql_InsertUpdateOutput_JoinSelect_BackupRestore()
        {
            var sql = LocalSql();
            // The backup file name is unique per run and lives in the temp folder, and the finally
            // block deletes it.
            string bak = Path.Combine(Path.GetTempPath(), "JALLELIO_" + Guid.NewGuid().ToString("N") + ".bak");
            // These drops are not asserted because the tables usually do not exist; they only
            // clear leftovers from an interrupted run.
            sql.bol_SQL("DROP TABLE t_test_a");
            sql.bol_SQL("DROP TABLE t_test_b");
            // Passing p_str_Error as the message shows the server's own error text when a CREATE
            // fails. The cnt default of 0 lets the insert check below see a default value that was
            // never queued.
            Assert.True(sql.bol_SQL("CREATE TABLE [dbo].[t_test_a] ([id] [int] NOT NULL PRIMARY KEY, [name] [nvarchar](20) NULL, [updated] [datetime] NULL, [cnt] [int] NULL DEFAULT ((0)))"), sql.p_str_Error);
            Assert.True(sql.bol_SQL("CREATE TABLE [dbo].[t_test_b] ([a_id] [int] NOT NULL, [note] [nvarchar](40) NULL)"), sql.p_str_Error);
            try
            {
                // insert: OUTPUT inserted.* gives the stored row with its defaults
                sql.Insert_Update("id", 1, SqlDbType.Int);
                sql.Insert_Update("name", "テスト", SqlDbType.NVarChar);
                // A null value with no type queued still stores NULL, which the assertion on
                // updated below checks as DBNull.
                sql.Insert_Update("updated", null);
                // With no where argument Insert_Update_from inserts. The OUTPUT row is read back
                // with Single, which also asserts that exactly one row came out.
                Assert.True(sql.Insert_Update_from("t_test_a"), sql.p_str_Error);
                DataRow ins = sql.cls_dttb_Result.Rows.Cast<DataRow>().Single();
                Assert.Equal("テスト", ins["name"]);
                Assert.Equal(DBNull.Value, ins["updated"]);
                Assert.Equal(0, ins["cnt"]);
                sql.Insert_Update("id", 1, SqlDbType.Int);
                // Only id is queued this time; reusing primary key 1 makes the call return false
                // rather than throw, and p_str_Error is filled.
                Assert.False(sql.Insert_Update_from("t_test_a"));   // the key is taken
                Assert.NotNull(sql.p_str_Error);

                // update: OUTPUT deleted.*, inserted.* gives old and new values side by side
                var when = new DateTime(2024, 4, 1, 9, 30, 0);
                sql.Insert_Update("name", "更新後");
                sql.Insert_Update("updated", when, SqlDbType.DateTime);
                // Because of the where argument this is an UPDATE. Old and new columns have the
                // same names, so the second set comes back with a "1" suffix: name holds the old
                // value and name1 the new one.
                Assert.True(sql.Insert_Update_from("t_test_a", "id = 1"), sql.p_str_Error);
                DataRow upd = sql.cls_dttb_Result.Rows.Cast<DataRow>().Single();
                Assert.Equal("テスト", upd["name"]);
                Assert.Equal("更新後", upd["name1"]);
                Assert.Equal(when, upd["updated1"]);

                // an update that hits nothing succeeds with no rows (bol_Set_p12 tells "not transferred" by it)
                sql.Insert_Update("name", "x");
                // No row has id 99, so the call still returns true and the OUTPUT table is empty.
                Assert.True(sql.Insert_Update_from("t_test_a", "id = 99"));
                Assert.Equal(0, sql.cls_dttb_Result.Rows.Count);

                sql.Insert_Update("a_id", 1, SqlDbType.Int);
                sql.Insert_Update("note", "付記", SqlDbType.NVarChar);
                Assert.True(sql.Insert_Update_from("t_test_b"), sql.p_str_Error);

                // The lambda reruns the same join. Init_SQL clears the statement, and each
                // p_str_SQL assignment adds one more fragment, so the four lines together make one
                // query. A failing query returns the error text, and a query with no matching rows
                // returns an empty string.
                Func<string> joined = () =>
                {
                    sql.Init_SQL();
                    sql.p_str_SQL = "select a.name, b.note";
                    sql.p_str_SQL = "from t_test_a a";
                    sql.p_str_SQL = "inner join t_test_b b on b.a_id = a.id";
                    sql.p_str_SQL = "where a.id = 1";
                    DataTable t = sql.dttb_SQL_Select();
                    return t == null ? sql.p_str_Error : string.Join("|", t.Rows.Cast<DataRow>().Select(r => r["name"] + "/" + r["note"]));
                };
                Assert.Equal("更新後/付記", joined());

                // backup, spoil the data, restore: the data comes back
                Assert.True(sql.bol_BackUp(bak));
                Assert.True(File.Exists(bak));
                Assert.True(sql.bol_SQL("DELETE FROM t_test_b"));
                Assert.True(sql.bol_SQL("UPDATE t_test_a SET name = N'壊れ'"));
                Assert.Equal("", joined());
                // Restoring with the second argument true brings back both the name and the note
                // row.
                Assert.True(sql.bol_Restore(bak, true));
                Assert.Equal("更新後/付記", joined());
                // A backup path that does not exist makes the restore return false.
                Assert.False(sql.bol_Restore(bak + ".missing"));
            }
            finally
            {
                sql.bol_SQL("DROP TABLE t_test_a");
                sql.bol_SQL("DROP TABLE t_test_b");
                File.Delete(bak);
            }
        }

        [Fact]
        public void Sql_FailingStatements_AreReportedAsFailed()
        {
            var sql = LocalSql();
            // A failing statement returns false, and the error text names the missing table.
            Assert.False(sql.bol_SQL("select * from t_no_such_table"));
            Assert.Contains("t_no_such_table", sql.p_str_Error);
            // When a select fails, dttb_SQL_Select returns null rather than an empty table.
            Assert.Null(sql.dttb_SQL_Select("select no_such_column from 自社M"));
            Assert.NotNull(sql.p_str_Error);
        }

        /// <summary>
        /// The subclass exposes the state of the base class's _SqlConnection, so the test can check
        /// what Commit leaves behind.
        /// </summary>
        class Tran : VALMEVIO.class_SQL_Tran
        {
            public Tran() : base(class_Share.p_str_Local_JalleLio_ConnectionString) { }
            public ConnectionState State => _SqlConnection.State;
        }

        /// <summary>
        /// The same probe for the GalveVia transaction class, so both implementations are held to
        /// the same rule.
        /// </summary>
        class OldTran : GalveVia.class_SQL_Tran
        {
            public OldTran() : base(class_Share.p_str_Local_JalleLio_ConnectionString) { }
            public ConnectionState State => _SqlConnection.State;
        }

        [Fact]
        public void SqlTran_UpdateToNull_CommitClosesTheConnection()
        {
            var sql = LocalSql();
            sql.bol_SQL("DROP TABLE t_test_tran");
            Assert.True(sql.bol_SQL("CREATE TABLE [dbo].[t_test_tran] ([id] [int] NOT NULL PRIMARY KEY, [name] [nvarchar](20) NULL)"), sql.p_str_Error);
            try
            {
                Assert.True(sql.bol_SQL("INSERT INTO t_test_tran VALUES (1, N'a'), (2, N'b')"));
                var tran = new Tran();
                // Queuing null sets the column to NULL inside the transaction.
                tran.Insert_Update("name", null);
                Assert.True(tran.Insert_Update_from("t_test_tran", "id = 1"), tran.p_str_Error);
                Assert.True(tran.Commit());
                // After Commit the connection is expected to be Closed, not just returned to Open.
                Assert.Equal(ConnectionState.Closed, tran.State);

                var old = new OldTran();
                old.Insert_Update("name", null);
                Assert.True(old.Insert_Update_from("t_test_tran", "id = 2"));
                Assert.True(old.Commit());
                Assert.Equal(ConnectionState.Closed, old.State);
                // Two NULL rows prove that both transactions' updates were committed.
                Assert.Equal(2, sql.dttb_SQL_Select("select * from t_test_tran where name is null").Rows.Count);
            }
            finally { sql.bol_SQL("DROP TABLE t_test_tran"); }
        }

        // ---- issue 4: RSMail certificate store, wrapper checks ----

        [Fact]
        public void RSMail_ImportThenSerialNumber()
        {
            // a partner certificate under a name of its own, removed afterwards
            const string name = "試験用取引先";
            // RSMailImportPKCS7 returns null on success and error text otherwise. The certificate
            // is imported under a separate name so that the installed partner entry is not
            // touched.
            Assert.Null(class_RSMail_DLL_Declare.RSMailImportPKCS7(Path.Combine(TestEnv.Install, "Setup", "TestPartner.der"), name));
            try
            {
                // The lookup sits in try so that DeleteKey in the finally block runs even if the
                // serial does not match.
                Assert.Equal(PartnerSerial, class_RSMail_DLL_Declare.GetKeySerialNumber(name));
            }
            finally { Assert.True(class_RSMail_DLL_Declare.DeleteKey(name)); }
            // Once the key is deleted, a lookup by its name returns null.
            Assert.Null(class_RSMail_DLL_Declare.GetKeySerialNumber(name));
            // The partner entry installed with the setup keeps the same serial, so removing the
            // test name did not disturb it.
            Assert.Equal(PartnerSerial, class_RSMail_DLL_Declare.GetKeySerialNumber("テスト取引先"));

            // the own key: a wrong PIN is refused before the installed key is removed; the right one re-imports it
            string p12 = Path.Combine(TestEnv.Install, "Setup", "JalleLioTest.p12");
            // With a wrong PIN the import returns error text naming CryptographicException. The
            // next line shows that the own key is still installed afterwards.
            Assert.Contains("CryptographicException", class_RSMail_DLL_Declare.RSMailImportPKCS12(p12, "WrongPin"));
            Assert.Equal(OwnSerial, class_RSMail_DLL_Declare.GetKeySerialNumber());
            // The right PIN re-imports the own key (null means success), and GetKeySerialNumber
            // without a name still reports the own serial.
            Assert.Null(class_RSMail_DLL_Declare.RSMailImportPKCS12(p12, "OwnPin1234"));
            Assert.Equal(OwnSerial, class_RSMail_DLL_Declare.GetKeySerialNumber());
        }

        [Fact]
        public void Wrapper_DecryptsPassword_AndRSMailTestSucceeds()
        {
            // The value is encrypted in this process and decrypted by the wrapper program, so both
            // sides must agree on the scheme. The output must hold the plain text followed by a
            // line break.
            string enc = class_JalleLio_DLL_Declare.str_Encryption_S("Plain#2024");
            var r = TestEnv.Start("SYVOTRO_M_WRAPPER", "str_Decryption_S", enc);
            Assert.Equal(0, r.code);
            Assert.Contains("Plain#2024" + Environment.NewLine, r.output);

            // The rsmailtest command prints the result of RSMailInit, and the test looks for its
            // success text.
            r = TestEnv.Start("SYVOTRO_M_WRAPPER", "rsmailtest");
            Assert.Contains("RSMailInit:成功", r.output);
        }

        // ---- issue 5: WMI, services, SMTP/POP3 ----

        [Fact]
        public void InformationGet_ReadsThisMachine()
        {
            string dmi = "/sys/class/dmi/id/product_uuid";
            // The expected UUID is the DMI product UUID, or the machine-id file when DMI is
            // absent, without hyphens and upper-cased so that it matches uuid with its hyphens
            // removed.
            string id = File.ReadAllText(File.Exists(dmi) ? dmi : "/etc/machine-id").Trim().Replace("-", "").ToUpperInvariant();
            string uuid = class_InformationGet.p_str_Get_UUID;
            Assert.True(Guid.TryParse(uuid, out _), uuid);
            Assert.Equal(id, uuid.Replace("-", ""));
            Assert.Equal(File.ReadAllText("/proc/sys/kernel/hostname").Trim(), class_InformationGet.p_str_Get_ComputerName_NetBIOSName);
            // btime in /proc/stat is the boot time in Unix seconds. It is turned into local time
            // to compare with the value the product parses.
            long btime = long.Parse(File.ReadAllLines("/proc/stat").First(l => l.StartsWith("btime ")).Substring(6));
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(btime).LocalDateTime, class_InformationGet.p_dtt_Get_OS_LastBootUpTime);   // WMI の日時は文字列
        }

        [Fact]
        public void LocalSqlService_StoppedThenStarted()
        {
            const string key = @"SYSTEM\CurrentControlSet\Services\MSSQLSERVER", display = "SQL Server (MSSQLSERVER)";
            // The loop walks up from the service key and records the highest ancestor that does
            // not exist yet. The finally block deletes only that subtree; if every parent exists,
            // top stays the service key itself.
            string top = key;
            for (string p = key; p.Contains("\\");)
                using (var k = Registry.LocalMachine.OpenSubKey(p = p.Substring(0, p.LastIndexOf('\\'))))
                    if (k == null) top = p;
            Assert.True(class_Share.IsLocalSqlServiceRunning());   // no SQL Server service registered: not refused
            using (var k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue("DisplayName", display);
                // A two-minute sleep as the image keeps the started service in the Running state
                // during the asserts.
                k.SetValue("ImagePath", "/bin/sleep 120");
            }
            try
            {
                // Once the SQL Server service is registered but not running, the check reports
                // false.
                Assert.False(class_Share.IsLocalSqlServiceRunning());
                // The service is started by its display name.
                Assert.True(class_GalveVia_Aggregate.bol_StartService(display));
                Assert.True(class_Share.IsLocalSqlServiceRunning());
            }
            finally
            {
                // Any service still running under that display name is stopped before the registry
                // tree is removed.
                foreach (var s in ServiceController.GetServices(Environment.MachineName).Where(s => s.DisplayName == display && s.Status == ServiceControllerStatus.Running))
                    s.Stop();
                Registry.LocalMachine.DeleteSubKeyTree(top);
            }
        }

        /// <summary>インストールの 自社M のメール設定 (cinetMailReceiveAndSave と同じ読み方)</summary>
        static DataRow Jisha() => LocalSql().dttb_SQL_Select("select * from 自社M where 自社ＣＤ <> '0'").Rows[0];

        /// <summary>
        /// Builds a class_Mail2 reader from the same receive settings. The password is passed in
        /// because the stored one is encrypted.
        /// </summary>
        static class_Mail2 Receiver(DataRow j, string password) => new class_Mail2
        {
            p_str_Recv_Server = j["受信サーバー"].ToStr().Trim(),
            p_int_Recv_PORT = j["受信ポート"].int_Parse(),
            p_str_Account = j["メールアカウント"].ToStr().Trim(),
            p_str_Password = password,
            p_str_Address = j["自社メールアドレス"].ToStr().Trim(),
        };

        [Fact]
        public void Mail_SentOverSmtp_IsReadBackOverPop3()
        {
            DataRow j = Jisha();
            // The mail password is stored encrypted in 自社M and is decrypted before use.
            string address = j["自社メールアドレス"].ToStr().Trim(), password = class_JalleLio_DLL_Declare.str_Decryption_S(j["メールパスワード"].ToStr().Trim());
            // A GUID in the subject picks this test's message out of anything else in the mailbox.
            string subject = "報告 " + Guid.NewGuid().ToString("N");
            string messageId = null;
            using (var m = new class_Mail { Account = j["メールアカウント"].ToStr().Trim(), Password = password, Address = address, p_bol_SMTP_Same = true })
            {
                m.Send.Server = j["送信サーバー"].ToStr().Trim();
                m.Send.PORT = j["送信ポート"].int_Parse();
                m.Recv.Server = j["受信サーバー"].ToStr().Trim();
                m.Recv.PORT = j["受信ポート"].int_Parse();
                // Attaching a temp file makes the message multipart/mixed, which the received row
                // is checked for below.
                string attach = Path.GetTempFileName();
                File.WriteAllText(attach, "添付");
                Assert.True(m.bol_Send_AddAttach(attach));
                Assert.True(m.bol_Send_SMTP_AUTH(address, subject, "本文\r\n二行目", true), m.p_str_CommandLog);
                File.Delete(attach);
                // The command log masks the AUTH credentials, and the decrypted password must not
                // appear anywhere in it.
                Assert.Contains("AUTH PLAIN ********", m.p_str_CommandLog);
                Assert.DoesNotContain(password, m.p_str_CommandLog);
                try
                {
                    // A HEADER fetch must find at least one message, and the log must carry this
                    // message's Subject line.
                    Assert.True(m.int_POP3(class_Mail.e_GetType.HEADER) >= 1, m.p_str_CommandLog);
                    Assert.Contains("Subject: " + subject, m.p_str_CommandLog);

                    var recv = Receiver(j, password);
                    // RETR fills dttb_Mail with typed MailRow rows, and the test's message is
                    // picked out by its unique subject.
                    Assert.True(recv.int_POP3(class_Mail2.e_GetDbType.RETR) >= 1);
                    var row = recv.dttb_Mail.Rows.Cast<VALMEVIO.db.MR.MailRow>().Single(r => r.subject == subject);
                    // The Message-ID is kept so that the finally block deletes only this message's
                    // file; if it stays empty, nothing is deleted.
                    messageId = Regex.Match(row.header, @"^Message-ID: *(\S+)", RegexOptions.Multiline | RegexOptions.IgnoreCase).Groups[1].Value;
                    Assert.Equal(address, row.from);
                    Assert.Equal(address, row.to);
                    Assert.Equal("multipart/mixed", row.mime);
                    // The Date header must fall within five minutes before now and one minute
                    // after.
                    Assert.InRange(row.date, DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(1));
                    Assert.Contains("filename=", row.content);
                }
                finally
                {
                    // the mail leaves the test mailbox again
                    foreach (string f in Directory.GetFiles(TestEnv.Maildir, "*", SearchOption.AllDirectories))
                        if (!string.IsNullOrEmpty(messageId) && File.ReadAllText(f).Contains(messageId)) File.Delete(f);
                }
            }
        }

        [Fact]
        public void Pop3_WrongPassword_Fails()
        {
            DataRow j = Jisha();
            using (var m = new class_Mail { Account = j["メールアカウント"].ToStr().Trim(), Password = "WrongPop3" })
            {
                m.Recv.Server = j["受信サーバー"].ToStr().Trim();
                m.Recv.PORT = j["受信ポート"].int_Parse();
                // A refused login makes int_POP3 return -1, and the PASS command is logged masked.
                Assert.Equal(-1, m.int_POP3(class_Mail.e_GetType.LIST));
                Assert.Contains("PASS ********", m.p_str_CommandLog);
                Assert.DoesNotContain("WrongPop3", m.p_str_CommandLog);
            }
        }
    }
}
