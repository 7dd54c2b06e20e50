/*
 * Runs SYVOTRO_M_WRAPPER's certificate commands through TestEnv.Start and checks their output, the
 * key store through class_RSMail_DLL_Declare and the 証明書M rows. Form tests load the built wrapper
 * or launcher assembly into this process and build a form on a dedicated STA thread, where a timer
 * closes each message box and records its text. Get, Set and Call reach private members by
 * reflection: a field first, then a property of that name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using ValdaLor;
using Xunit;

namespace JalleLio.Tests
{
    /// <summary>
    /// SYVOTRO_M_WRAPPER の証明書コマンドと自社の秘密鍵のインポート画面、SYVOTRO_M_LAUNCHER のログイン画面
    /// </summary>
    public class CertificateAndLauncherTests
    {
        const string OwnSerial = "4A4C000000000001", PartnerSerial = "3230303032363833", Pin = "OwnPin1234";
        /// <summary>
        /// Instance members of any visibility, so private fields and event handlers of the forms
        /// are found.
        /// </summary>
        const BindingFlags B = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static string OwnP12 => Path.Combine(TestEnv.Repo, "tests", "data", "own.p12");
        /// <summary>
        /// Carriage returns are removed so the assertions can match lines with "\n" alone.
        /// </summary>
        static string Wrapper(params string[] args) => TestEnv.Start("SYVOTRO_M_WRAPPER", args).output.Replace("\r", "");

        [Fact]
        public void SetP12_ImportsOwnKey_SerialAndPassphraseReadBack_WrongPinAndMissingFileRefused()
        {
            // The expected output has nothing after "Result:" on that line.
            Assert.Contains("RSMailImportPKCS12/Result:\n", Wrapper("set_p12", OwnP12, Pin));
            Assert.Equal(OwnSerial, class_RSMail_DLL_Declare.GetKeySerialNumber());
            // RSMail が鍵と一緒に持つパスフレーズ (RSMail形式) も、証明書Mの自社行のパスフレーズ (CCCom形式) も PIN に戻る
            string rsmail = File.ReadAllLines(Path.Combine(TestEnv.Install, "KEYMANAGE", "RSMailPass.def")).Single(l => l.StartsWith(OwnSerial + "=")).Substring(OwnSerial.Length + 1);
            // StartsWith with Pin and a newline requires the first line of the decrypted output to
            // be exactly the PIN.
            Assert.StartsWith(Pin + "\n", Wrapper("RSMailDecryptPasswd", rsmail));
            // Trailing whitespace of the stored column value is cut before decrypting.
            Assert.StartsWith(Pin + "\n", Wrapper("str_Decryption_S", ((string)CertRows(OwnSerial)[0]["パスフレーズ"]).TrimEnd()));

            // A wrong PIN and a missing file are told apart by the exception type the wrapper
            // prints after ErrMsg.
            Assert.Contains("ErrMsg:CryptographicException", Wrapper("set_p12", OwnP12, "WrongPin"));
            Assert.Contains("ErrMsg:IOException", Wrapper("set_p12", OwnP12 + ".none", Pin));
            // 取り込めないときは登録済みの鍵を消さない
            Assert.Equal(OwnSerial, class_RSMail_DLL_Declare.GetKeySerialNumber());
        }

        [Fact]
        public void SetP7_ImportsPartnerCertificate_UnderCompanyName()
        {
            string p7b = Path.Combine(TestEnv.Repo, "src", "JalleLio_CertUpdate_201801", "Resources", "_117330000000_FUJITSUMARKETING.p7b");
            Assert.Contains("RSMailImportPKCS7/Result:\n", Wrapper("set_p7", p7b, "テスト取引先"));
            // The Result line must hold exactly the partner's serial, so a different or empty
            // serial fails.
            Assert.Contains("Result:" + PartnerSerial + "\n", Wrapper("GetKeySerialNumber", "テスト取引先"));
            Assert.True(File.Exists(Path.Combine(TestEnv.Install, "KEYMANAGE", PartnerSerial + ".der")));
        }

        [Fact]
        public void CertAzureToLocal_BringsCloudCertificates_AndRebuildsCertM()
        {
            // Two seconds earlier than now, so rows stamped within those seconds before the call
            // still pass the 更新日 check.
            DateTime start = DateTime.Now.AddSeconds(-2);
            string output = Wrapper("fn_Cert_Azure_To_Local");
            Assert.Contains("JalleLioテスト建設 bol_Set_p12/Result:Success_PublicKeyTransfer", output);
            Assert.Contains("テスト取引先 RSMailImportPKCS7/Result:\n", output);
            // Both the own row and the partner row must have been rewritten by this run.
            foreach (string serial in new[] { OwnSerial, PartnerSerial })
            {
                DataRow row = CertRows(serial).Single();
                Assert.Equal("CertMID_Refresh", row["更新操作者"]);
                Assert.True((DateTime)row["更新日"] >= start);
            }
            // Decrypted in this process rather than through the wrapper command.
            Assert.Equal(Pin, class_JalleLio_DLL_Declare.str_Decryption_S(((string)CertRows(OwnSerial)[0]["パスフレーズ"]).TrimEnd()));
        }

        [Fact]
        public void PrivateCertImport_Worker_ImportsChosenP12_RewritesOwnCertRow()
        {
            DateTime start = DateTime.Now.AddSeconds(-2);
            var (result, problems) = ImportWorker(Pin);
            Assert.Equal(new[] { "OK", "OK", "OK" }, result.Rows.Cast<DataRow>().Select(r => (string)r["実行結果"]));
            // The first result row's note starts with the serial read from the chosen file.
            Assert.StartsWith("シリアルナンバー " + OwnSerial, (string)result.Rows[0]["備考"]);
            Assert.Equal(0, problems);

            DataRow row = CertRows(OwnSerial).Single();
            Assert.Equal("bol_Set_p12", row["更新操作者"]);
            Assert.True((DateTime)row["更新日"] >= start);
            Assert.Equal("JalleLio Test Kensetsu", row["証明書発行機関"]);
            Assert.Equal("222205000004 / JLTEST / jallelio@localhost", row["所有者"]);
            Assert.Equal(Pin, class_JalleLio_DLL_Declare.str_Decryption_S(((string)row["パスフレーズ"]).TrimEnd()));
            Assert.True(File.Exists(Path.Combine(TestEnv.Install, "KEYMANAGE", OwnSerial + ".p12")));

            // 件名の E= が先頭でなく ", " の後にあっても所有者の形になる
            string owner = null;
            OnUiThread(() =>
            {
                // The form is only created and disposed here; dataChangeOwner is invoked with a
                // null target, so it is called as a static method.
                using (Form f = New("src/SYVOTRO_M_WRAPPER", "SYVOTRO_M_WRAPPER", "ValdaLor.frm.frm_PrivateCertImport"))
                    owner = (string)f.GetType().GetMethod("dataChangeOwner").Invoke(null, new object[] { "CN=JalleLio Test, OU=CompanyCode-222205000004, OU=CPN-JLTEST, E=jallelio@localhost" });
            });
            Assert.Equal("222205000004 / JLTEST / jallelio@localhost", owner);
        }

        [Fact]
        public void PrivateCertImport_Worker_WrongPinIsReportedAsPasswordError()
        {
            var (result, problems) = ImportWorker("WrongPin");
            // A wrong PIN marks only the first step NG and the other two None, counts one problem,
            // and leaves the registered key as it was.
            Assert.Equal(new[] { "NG", "None", "None" }, result.Rows.Cast<DataRow>().Select(r => (string)r["実行結果"]));
            Assert.StartsWith("p12_PasswordError", (string)result.Rows[0]["備考"]);
            Assert.Equal(1, problems);
            Assert.Equal(OwnSerial, class_RSMail_DLL_Declare.GetKeySerialNumber());
        }

        [Fact]
        public void Launcher_Login_WrongPasswordStays_RightOneStartsMainAndCloses()
        {
            // Ids of main processes already running, so that only those started by this login are
            // counted.
            int[] before = MainProcesses().Select(p => p.Id).ToArray();
            List<string> shown = OnUiThread(() =>
            {
                Form f = New("src/SYVOTRO_M_LAUNCHER", "SYVOTRO_M_LAUNCHER", "SYVOTRO_M_LAUNCHER.frm_Main");
                f.Show();
                // Fills both text boxes and calls the click handler directly, with the form as
                // sender.
                Action<string, string> login = (id, password) =>
                {
                    ((TextBox)Get(f, "txt_UserID")).Text = id;
                    ((TextBox)Get(f, "txt_Password")).Text = password;
                    Call(f, "pic_Login_Click", f, EventArgs.Empty);
                };
                login("1", "tanto2");
                Assert.False(f.IsDisposed);
                // A refused login keeps the form open and clears the password box.
                Assert.Equal("", ((TextBox)Get(f, "txt_Password")).Text);
                login("1", "tanto1");
                Assert.True(f.IsDisposed);
            });
            // Only the refused login showed a box; the successful one closed the form without any.
            Assert.Equal(new[] { "ユーザーIDまたはパスワードが違います。" }, shown);

            // 本体 (代役) は Mono の上で自分を SYVOTRO_M_MAIN という名前で起動し直す: それが1つだけ現れる
            List<Process> started;
            // Polls once a second for up to 30 seconds; every new process found is killed before
            // the count is asserted, so a failure does not leave them running.
            var sw = Stopwatch.StartNew();
            do
            {
                Thread.Sleep(1000);
                started = MainProcesses().Where(p => !before.Contains(p.Id)).ToList();
            } while (started.Count == 0 && sw.Elapsed.TotalSeconds < 30);
            started.ForEach(p => p.Kill());
            Assert.Single(started);
        }

        /// <summary>証明書Mの行 (シリアルナンバーで)</summary>
        static DataRow[] CertRows(string serial)
        {
            using (var a = new SqlDataAdapter("select * from 証明書M where シリアルナンバー = @serial", class_Share.p_str_Local_JalleLio_ConnectionString))
            {
                a.SelectCommand.Parameters.AddWithValue("@serial", serial);
                var t = new DataTable();
                a.Fill(t);
                return t.Rows.Cast<DataRow>().ToArray();
            }
        }

        /// <summary>
        /// インポート画面の取込み処理 fn_Import_DoWork を、インポート開始ボタンが用意するもの (選んだ p12 の内容と作業用の写し、PIN、結果表) で動かす
        /// </summary>
        static (DataTable result, int problems) ImportWorker(string pin)
        {
            var result = new DataTable();
            foreach (string c in new[] { "実行内容", "実行結果", "備考" }) result.Columns.Add(c);
            int problems = -1;
            // The worker gets both the bytes of own.p12 and the path of this temporary copy; the
            // copy is deleted afterwards.
            string p12 = Path.GetTempFileName();
            File.Copy(OwnP12, p12, true);
            OnUiThread(() =>
            {
                using (Form f = New("src/SYVOTRO_M_WRAPPER", "SYVOTRO_M_WRAPPER", "ValdaLor.frm.frm_PrivateCertImport"))
                {
                    Set(f, "byteA_p12_file", File.ReadAllBytes(OwnP12));
                    Set(f, "p_str_p12_Path", p12);
                    Set(f, "str_PIN", pin);
                    Set(f, "dttb_Result", result);
                    // The DoWork handler runs synchronously on the UI thread, with null sender and
                    // arguments, instead of on a background worker.
                    Call(f, "fn_Import_DoWork", null, null);
                    problems = (int)Get(f, "p_int_ProbremCount");
                }
            });
            File.Delete(p12);
            return (result, problems);
        }

        /// <summary>ランチャーと同じ見方で SYVOTRO_M_MAIN の走っているプロセス (一覧の後で終わったものは飛ばす)</summary>
        static List<Process> MainProcesses() => Process.GetProcesses().Where(p =>
        {
            // ProcessName throws for a process that ended after the list was taken; such a process
            // is skipped. The name is upper-cased and searched, so any name containing
            // SYVOTRO_M_MAIN counts.
            try { return p.ProcessName.ToUpper().IndexOf("SYVOTRO_M_MAIN") >= 0; } catch (InvalidOperationException) { return false; }
        }).ToList();

        /// <summary>ビルド済みのプログラム (このテストと同じ構成) のフォームを作る</summary>
        static Form New(string dir, string exe, string type)
        {
            // The configuration folder name: for a base directory like .../bin/Debug/net48/,
            // trimming the slash and taking the parent gives .../bin/Debug, whose name is Debug.
            string config = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')));
            // GetType with true throws if the type is missing; the form is built with its
            // parameterless constructor.
            return (Form)Activator.CreateInstance(Assembly.LoadFrom(Path.Combine(TestEnv.Repo, dir, "bin", config, "net48", exe + ".exe")).GetType(type, true));
        }

        static object Get(object o, string name)
        {
            FieldInfo f = o.GetType().GetField(name, B);
            // A field is preferred; if neither a field nor a property has the name, GetProperty
            // returns null and the call throws.
            return f != null ? f.GetValue(o) : o.GetType().GetProperty(name, B).GetValue(o);
        }

        static void Set(object o, string name, object value)
        {
            FieldInfo f = o.GetType().GetField(name, B);
            if (f != null) f.SetValue(o, value); else o.GetType().GetProperty(name, B).SetValue(o, value);
        }

        static void Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, B).Invoke(o, args);

        /// <summary>
        /// 画面の操作を専用のスレッドで行い、その間に出たメッセージボックスを閉じて、その文を返す
        /// </summary>
        static List<string> OnUiThread(Action action)
        {
            var shown = new List<string>();
            Exception error = null;
            var thread = new Thread(() =>
            {
                // The Windows Forms timer ticks only while this thread pumps messages, as inside a
                // modal message box; each tick closes every open box and records its text from the
                // private field msgbox_text.
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(x => x.GetType().Name == "MessageBoxForm").ToList())
                    {
                        shown.Add((string)box.GetType().GetField("msgbox_text", B).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                // The exception is kept and rethrown on the test thread after Join, since one
                // escaping this thread would not fail the test.
                try { action(); } catch (Exception ex) { error = ex; } finally { timer.Dispose(); }
            });
            // Windows Forms needs a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(120000));
            // Exceptions from reflection calls arrive wrapped in TargetInvocationException; the
            // inner one is rethrown with its own stack trace.
            if (error != null) ExceptionDispatchInfo.Capture(error is TargetInvocationException ? error.InnerException : error).Throw();
            return shown;
        }
    }
}
