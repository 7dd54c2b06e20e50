/*
 * A password-gated form that checks preconditions and imports a bundled PKCS#7 certificate for
 * each partner row whose trimmed mail address matches a fixed address and whose stored key serial
 * differs from a fixed serial. It then runs shared refresh and ini steps and mails a success or
 * failure report before closing the application. The OK button runs fn_Main synchronously:
 * bol_Check fills the jisha row, the tasha table and the Mail fields that bol_CertUpdate and
 * fn_SendMail_And_End read later. Every failure routed through fn_CriticalError also ends in
 * fn_SendMail_And_End, whose finally block closes the form and exits, while FormClosing treats a
 * disabled password box as busy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VALMEVIO;

namespace JalleLio_CertUpdate_201801
{
    public partial class frm_CertUpdate : Form
    {
        #region 定数

        /// <summary>検証用パスワードを一時的に表示する時の処理時間</summary>
        const int p_int_PW_MaskDele_WaitTime = 5000;

        /// <summary>完了報告</summary>
        private class MailContent
        {
            /// <summary>完了報告タイトル</summary>
            public string Title;

            /// <summary>CENS番号</summary>
            public string CensNo;

            /// <summary>自社CD</summary>
            public string CompanyCode;

            /// <summary>自社名</summary>
            public string CompanyName;

            /// <summary>PC名</summary>
            public string PC_Name;

            /// <summary>UUID</summary>
            public string UUID;

            /// <summary>処理結果メッセージ</summary>
            public string Message;

            /// <summary>メール受信結果</summary>
            public int RecvCount;

            /// <summary>完了報告用データを取得します。</summary>
            public MailContent()
            {
                // These literal placeholder texts stay in the report body if a failure is reported
                // before bol_Check reads the ini file and 自社M, e.g. a missing-registry error mails
                // "CensNo / CompanyCode / CompanyName".
                this.CensNo = "CensNo";
                this.CompanyCode = "CompanyCode";
                this.CompanyName = "CompanyName";

                this.PC_Name = VALMEVIO.class_InformationGet.p_str_Get_ComputerName_NetBIOSName;
                this.UUID = VALMEVIO.class_InformationGet.p_str_Get_UUID;
                // -2 marks that no POP3 count was taken. Only the primary send path replaces it,
                // so reports sent through the fallback because the registry or jisha is missing
                // still show -2.
                this.RecvCount = -2;
            }
        }
        #endregion

        #region 変数

        /// <summary>完了報告用</summary>
        MailContent Mail = new MailContent();

        /// <summary>自社M</summary>
        DataRow jisha;

        /// <summary>他社M</summary>
        DataTable tasha;

        #endregion

        #region プロパティ

        /// <summary>パスワードを一時的に表示処理中か</summary>
        bool p_bol_PW_MaskDel { get; set; }

        /// <summary>メール送信先アドレス</summary>
        string strC_MailTo
        {
            get { return JalleLio_CertUpdate_201801.Properties.Settings.Default.strC_MailTo; }
        }

        /// <summary>検証用パスワード</summary>
        string strC_Password
        {
            get { return JalleLio_CertUpdate_201801.Properties.Settings.Default.strC_Password; }
        }

        #endregion

        #region ログクラス

        /// <summary>ログクラス</summary>
        ValdaLor.class_HardEDI log = new ValdaLor.class_HardEDI("JalleLio_CertUpdate_201801.log");

        #endregion

        /// <summary>コンストラクタ</summary>
        public frm_CertUpdate()
        {
            this.InitializeComponent();
            this.Icon = Properties.Resources.JalleLio;
        }

        #region フォームコントロールイベント

        #region フォームイベント

        //Form Loadイベント
        private void frm_CertUpdate_Load(object sender, EventArgs e)
        {
            // Capping input at the expected length means a longer entry can never be typed; an
            // equal-length mismatch is still caught by the exact comparison in bol_Check.
            this.txt_Password.MaxLength = this.strC_Password.Length;
            VALMEVIO.class_From_Control_DefaultSettings.this_ESC_Close(this);
            this.TopMost = true;
        }

        //Form Shownイベント
        private void frm_CertUpdate_Shown(object sender, EventArgs e)
        {
            this.Update();
        }

        //Form FormClosingイベント
        private void frm_CertUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Enabled==falseの場合、処理中の為、Cancel==trueにして終了を不可にする
            e.Cancel = !this.txt_Password.Enabled;
            if (e.Cancel)
                VALMEVIO.class_GalveVia_Aggregate.MsgBox_W("処理中です。" + VALMEVIO.class_Standard_Const.CRLF +
                                                         "今しばらくお待ちください。" + VALMEVIO.class_Standard_Const.CRLF +
                                                         VALMEVIO.class_Standard_Const.CRLF +
                                                         "(処理が終わると自動で閉じます。)");

            // This runs even when the close was cancelled above, and the log folder is removed
            // only when no file at all was written into it.
            if (!Directory.EnumerateFiles(this.log.DirName, "*.*").Any())
                VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(this.log.DirName, false, true, false);
        }

        #endregion

        #region ラベルイベント

        //ダブルクリックで検証用パスワードを表示する
        private void lbl_Main_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The flag blocks a second reveal while a timer is pending, so overlapping workers
            // cannot re-mask the box at different times.
            if (!this.p_bol_PW_MaskDel && 
                VALMEVIO.class_GalveVia_Aggregate.bol_MsgBox_YesNo_Q("パスワードを一時的に表示しますか？"))
            {
                this.p_bol_PW_MaskDel = true;
                // '\0' as PasswordChar shows the text in clear. Update repaints at once because
                // this handler is still running on the UI thread.
                this.txt_Password.PasswordChar = '\0';
                this.Update();

                #region 一定時間後にパスワードを再度マスクする

                BackgroundWorker worker = new BackgroundWorker();
                // Sleeping on a worker thread keeps the UI responsive for the 5000 ms.
                // RunWorkerCompleted is raised on the UI thread that started the worker, so
                // touching the text box there needs no Invoke.
                worker.DoWork += (ss, ee) =>
                {
                    System.Threading.Thread.Sleep(p_int_PW_MaskDele_WaitTime);
                };

                worker.RunWorkerCompleted += (ss, ee) =>
                {
                    this.txt_Password.PasswordChar = '*';
                    this.p_bol_PW_MaskDel = false;
                };

                worker.RunWorkerAsync();

                #endregion
            }
        }

        #endregion

        #region ボタンイベント

        /// <summary>OKボタンイベント</summary>
        private void btn_OK_Click(object sender, EventArgs e)
        {
            this.TopMost = false;

            //コントロール禁止
            this.txt_Password.Enabled = false;
            // Disabling the password box is also what makes FormClosing cancel any close while
            // fn_Main runs. Update paints the disabled state before the blocking call.
            this.btn_OK.Enabled = false;
            this.Update();

            // Runs on the UI thread. The re-enabling below serves the early returns that keep the
            // form open (wrong password, a running process, a stopped service); every
            // fn_CriticalError path has already asked the form to close.
            this.fn_Main();

            //コントロール許可
            this.txt_Password.Enabled = true;
            this.btn_OK.Enabled = true;
        }

        #endregion

        #region TEXTBOXイベント

        //パスワードテキスト移行時にEnterを押されたらOkボタンをクリックさせる
        private void txt_Password_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                this.btn_OK.PerformClick();
        }

        #endregion

        #endregion

        #region 関数

        /// <summary>メイン処理</summary>
        private void fn_Main()
        {
            #region 事前チェック
            // The order matters: bol_Check loads tasha, jisha and the Mail fields that the later
            // steps and the report read.
            if (!this.bol_Check()) return;
            #endregion

            #region 証明書更新処理
            if (!this.bol_CertUpdate()) return;
            #endregion

            #region 一括更新処理
            // Reached only when bol_CertUpdate found at least one matching row and none of its
            // lines reported a failure.
            ValdaLor.class_Share.CertMID_Refresh(this.log);
            ValdaLor.class_Share.fn_set_ini();
            ValdaLor.class_Share.fn_set_ini_mail();
            #endregion

            #region 完了報告
            this.Mail.Title = "【JalleLio_CertUpdate_201801/WEBCON証明書更新】完了報告";
            // true lets fn_SendMail_And_End show message boxes and attach the newest log whose
            // path contains CertMID_Refresh.
            this.fn_SendMail_And_End(true);
            #endregion
        }

        #region 事前チェック
        /// <summary>事前チェック</summary>
        private bool bol_Check()
        {
            //検証用パスワードが誤り
            if (this.txt_Password.Text != this.strC_Password)
            {
                VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("パスワードが異なります。");
                this.txt_Password.Clear();
                this.txt_Password.Focus();
                return false;
            }

            //レジストリが存在しない
            if (string.IsNullOrWhiteSpace(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath))
            {
                // fn_CriticalError has already mailed a failure report and closed the form, so
                // this false only stops fn_Main.
                this.fn_CriticalError("レジストリが存在しません。");
                return false;
            }

            //カレントディレクトリをJalleLioのInstallPathにする(相対パス実行する為)
            VALMEVIO.class_GalveVia_Aggregate.p_CurrentDirectory = ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

            //JalleLio設定ファイルが存在しない
            if (!File.Exists(ValdaLor.class_Path_And_Name.Ini.SyvoTro))
            {
                this.fn_CriticalError("JalleLio設定ファイルが存在しません。");
                return false;
            }

            //IniFile読み込み
            this.Mail.CensNo = new VALMEVIO.class_ini(ValdaLor.class_Path_And_Name.Ini.SyvoTro, "Agreement").str_getValue("CensNo");

            //プロセスを取得し、名前がEUUCW_M_MAIN or SYVOTRO_M_LAUNCHER or SYVOTRO_C_LAUNCHERだった場合処理を中止,ユーザー向けメッセージボックス
            foreach (Process prc in Process.GetProcesses(Environment.MachineName))
                //Monoはプロセス名を読む時に取得するため、一覧取得後に終了したプロセスは例外になる(実行中ではないので飛ばす)
                if (VALMEVIO.class_Developer_LorviDor.Try(() => prc.ProcessName != null))
                foreach (string str_Element in new string[] { "SYVOTRO_M_MAIN", "SYVOTRO_M_LAUNCHER", "SYVOTRO_C_LAUNCHER" })
                    if (prc.ProcessName.ToUpper().IndexOf(str_Element) >= 0)
                    {
                        // The first process whose upper-cased name contains any of the three names
                        // stops the check. Matching is by substring, so a process named
                        // SYVOTRO_M_MAIN2 also matches.
                        VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("JalleLio実行中です。" + VALMEVIO.class_Standard_Const.CRLF + "JalleLioを終了して再度実行して下さい。" + VALMEVIO.class_Standard_Const.CRLF + VALMEVIO.class_Standard_Const.CRLF + prc.ProcessName);
                        return false;
                    }

            //ODBC接続前確認
            if (!ValdaLor.class_Share.IsLocalSqlServiceRunning())
            {
                // This and the running-process return skip fn_CriticalError, so no report is
                // mailed and the form stays open for another try.
                VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("サービスが停止しています。" + VALMEVIO.class_Standard_Const.CRLF +
                                                         VALMEVIO.class_Standard_Const.CRLF +
                                                         "この問題は、JalleLioを起動し" + VALMEVIO.class_Standard_Const.CRLF +
                                                         "サービス(SQL Server)を開始する事により改善します。");
                                                     return false;
            }

            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString, 30);

            #region 自社M取得

            // The aliases swap the server names: the stored 受信サーバー comes back as 送信サーバー and the
            // stored 送信サーバー as 受信サーバー, while the ports keep their own names. fn_SendMail_And_End
            // reads the aliased names. Rows with 自社CD '0' are excluded.
            const string SQL_CMDTEXT_00 =
                @"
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
 SMTPパスワード
from
 自社M
where
 自社CD <> '0'
                ";
            DataTable dt_jisha = sql.dttb_SQL_Select(SQL_CMDTEXT_00);
            if (dt_jisha == null || dt_jisha.Rows.Count == 0) { this.fn_CriticalError("自社Mの取得に失敗しました。", sql.p_str_Error); return false; }
            // Only the first remaining row is used when several exist.
            this.jisha = dt_jisha.Rows[0];

            this.Mail.CompanyCode = VALMEVIO.class_GalveVia_Aggregate.ToStr(this.jisha["自社CD"]);
            this.Mail.CompanyName = VALMEVIO.class_GalveVia_Aggregate.ToStr(this.jisha["自社名"]);
            #endregion

            #region 他社M取得
            const string SQL_CMDTEXT_01 = @"select 他社CD, 他社証明書標準企業CD, 他社名, 他社メールアドレス from 他社M where 他社CD <> '0'";
            this.tasha = sql.dttb_SQL_Select(SQL_CMDTEXT_01);
            // Every partner row except 他社CD '0' is later checked in bol_CertUpdate; an empty table
            // is treated as a fatal error.
            if (this.tasha == null || this.tasha.Rows.Count == 0) { this.fn_CriticalError("他社Mの取得に失敗しました。", sql.p_str_Error); return false; }
            #endregion

            #region 証明書一時保管場所再作成

            //現在保存されている証明書を全て削除
            if (!class_GalveVia_Aggregate.bol_File_And_Directory_Delete(ValdaLor.class_Path_And_Name.Dir.Certs))
            {
                // Emptying and recreating the folder means the .p7b files found there later are
                // only the ones written in this run.
                this.fn_CriticalError("証明書一時保管場所の削除に失敗しました。");
                return false;
            }

            //証明書一時保管場所を作成
            if (!class_GalveVia_Aggregate.bol_CreateDirectory(ValdaLor.class_Path_And_Name.Dir.Certs))
            {
                this.fn_CriticalError("証明書一時保管場所の作成に失敗しました。");
                return false;
            }

            #endregion

            return true;
        }
        #endregion

        #region 証明書更新処理
        /// <summary>証明書更新の有無確認と更新</summary>
        private bool bol_CertUpdate()
        {
            // Collects one line per matching partner; the text decides the outcome after the loop.
            class_Standard_Instance.StringBuilder_MR strb = new class_Standard_Instance.StringBuilder_MR();

            //他社M件数分ループし、MailAddressと他社メールアドレスが一致するか確認する
            foreach (DataRow row in this.tasha.Rows)
                new Action<string, string, byte[]>((MailAddress, NewSerialNo, cert_data) =>
                {
                    // The lambda is built and invoked once per row with the same three fixed
                    // arguments, so only the row's own column values differ. Column values are
                    // trimmed, so an address stored with trailing spaces still matches.
                    Func<string, string> str_Column = (s) => { return class_GalveVia_Aggregate.ToStr(row[s]).Trim(); };

                    //一致した場合証明書を保存する
                    if (str_Column("他社メールアドレス") == MailAddress)
                    {
                        #region 証明書更新有無の確認と証明書の保存
                        //取得した証明書の方が新しい
                        if (ValdaLor.class_RSMail_DLL_Declare.GetKeySerialNumber(str_Column("他社名")) != NewSerialNo)
                        {
                            #region 証明書の保存
                            //証明書一時保存場所
                            string str_CertPath = ValdaLor.class_Path_And_Name.Dir.Certs + NewSerialNo + ".p7b";

                            // The file is named after the new serial and placed in the freshly
                            // emptied Certs folder. The import runs only if the bytes were
                            // written.
                            if (VALMEVIO.class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(cert_data, str_CertPath))
                            {
                                // An empty or whitespace result from the import counts as success.
                                // Any other text is appended to the report as the error detail.
                                string result = ValdaLor.class_RSMail_DLL_Declare.RSMailImportPKCS7(str_CertPath, str_Column("他社名"));

                                if (string.IsNullOrWhiteSpace(result))
                                    strb.AppendLine("「{0}」の証明書を更新しました。", str_Column("他社名"));
                                else
                                {
                                    strb.AppendLine("「{0}」の証明書更新に失敗しました。", str_Column("他社名"));
                                    strb.AppendLine(result);
                                }
                            }
                            else
                                strb.AppendLine("「{0}」の証明書保存に失敗しました。", str_Column("他社名"));
                            #endregion
                        }
                        //取得した証明書が最新の物だった場合
                        else
                            strb.AppendLine("「{0}」の証明書は既に最新です。", str_Column("他社名"));
                        #endregion
                    }
                })("asp@webcon-cinet.jp", "3230303032363833", Properties.Resources._117330000000_FUJITSUMARKETING);

            // Delete is applied with the token list before the message is tested and shown. The 失敗
            // test below relies on the failure lines added in the loop.
            this.Mail.Message = class_GalveVia_Aggregate.Delete(strb.ToString(), new string[] { "株式会社" });

            //更新対象先が無かった場合
            if (string.IsNullOrWhiteSpace(this.Mail.Message))
            {
                // Empty text means no row's address matched, because every matching row adds at
                // least one line.
                this.log.Write(class_GalveVia_Aggregate.ToStr(strb));
                this.fn_CriticalError("他社Mに更新対象企業が存在しませんでした。");
                return false;
            }
            //証明書更新に失敗した企業が存在する場合
            else if (class_GalveVia_Aggregate.bol_Including(this.Mail.Message, "失敗"))
            {
                // Any line containing 失敗 fails the whole run, even if other rows were updated.
                // Such a line comes from a save failure, an import failure, or import error text
                // that contains the word.
                this.log.Write(class_GalveVia_Aggregate.ToStr(strb));
                this.fn_CriticalError("証明書の更新が1件以上失敗しています。");
                return false;
            }

            class_GalveVia_Aggregate.MsgBox_I(this.Mail.Message);
            return true;
        }
        #endregion

        #region 致命的エラー
        /// <summary>致命的なエラーが発生した時</summary>
        /// <param name="str_Message">概要</param>
        /// <param name="Error">エラー詳細</param>
        private void fn_CriticalError(string str_Message, string Error = "")
        {
            VALMEVIO.class_GalveVia_Aggregate.MsgBox_E(str_Message + VALMEVIO.class_Standard_Const.CRLF + "致命的なエラーです。" + VALMEVIO.class_Standard_Const.CRLF + "pelravioまでお問い合わせ下さい。");
            this.Mail.Title = "【JalleLio_CertUpdate_201801/WEBCON証明書更新】×失敗報告";
            // Error defaults to empty, so the body then ends with the summary followed by a line
            // break.
            this.Mail.Message = str_Message + VALMEVIO.class_Standard_Const.CRLF + Error;
            // With false, the report step shows no further boxes and attaches the newest log whose
            // path contains this tool's own name. It always ends by closing the form and calling
            // Application.Exit.
            this.fn_SendMail_And_End(false);
        }
        #endregion

        /// <summary>メール本文</summary>
        private string str_Context()
        {
            // Fills seven placeholders: {0}-{2} hold the sender identity from bol_Check, {3}-{4}
            // hold machine data, {5} holds the result text and {6} holds RecvCount, e.g. -2 when
            // no POP3 count was taken.
            string str_Result = string.Format("差出人 : {0} / {1} / {2}" + VALMEVIO.class_Standard_Const.CRLF + 
                                    VALMEVIO.class_Standard_Const.CRLF +
                                    "PC名：{3}" + VALMEVIO.class_Standard_Const.CRLF + 
                                    "UUID：{4}" + VALMEVIO.class_Standard_Const.CRLF +
                                    VALMEVIO.class_Standard_Const.CRLF +
                                    "{5}" + VALMEVIO.class_Standard_Const.CRLF +
                                    VALMEVIO.class_Standard_Const.CRLF +
                                    "※このメールは自動送信です。" + VALMEVIO.class_Standard_Const.CRLF +
                                    VALMEVIO.class_Standard_Const.CRLF +
                                    "{6}", 
                                    this.Mail.CensNo, 
                                    this.Mail.CompanyCode, 
                                    this.Mail.CompanyName, 
                                    this.Mail.PC_Name, 
                                    this.Mail.UUID, 
                                    this.Mail.Message,
                                    this.Mail.RecvCount);

            // Each call logs the body, so a failed primary send followed by the fallback logs it
            // twice.
            this.log.Write(str_Result);
            return str_Result;
        }

        /// <summary>メール送信後、処理を終了します</summary>
        /// <param name="bol_MessageBox">完了報告メッセージボックス処理実行</param>
        private void fn_SendMail_And_End(bool bol_MessageBox)
        {
            // The try statement is the body of the using, so finally reads m.p_str_CommandLog
            // before the mail object is disposed.
            using(VALMEVIO.class_Mail m = new class_Mail())
                try
                {
                    //ATTACH送信データクリアをfalseに切り替え
                    m.p_bol_Attach_SendClear = false;
                    m.TimeOut = 120;

                    #region ファイル選別
                    // Success reports pick logs whose path contains CertMID_Refresh; failure
                    // reports pick this tool's own log.
                    Func<string, bool> f_JalleLio_CertUpdate_201801_Log_Select = delegate(string w)
                    {
                        if (bol_MessageBox)
                            return class_GalveVia_Aggregate.bol_Including(w, "CertMID_Refresh");
                        else
                            return class_GalveVia_Aggregate.bol_Including(w, "JalleLio_CertUpdate_201801");
                    };
                    #endregion

                    // Searches all subfolders, sorts full paths descending as text and attaches
                    // only the first. Between a_2.log and a_10.log, a_2.log comes first because
                    // '2' sorts after '1'. Nothing is attached when no path matches.
                    List<string> list_str_FilePath = Directory.EnumerateFiles(ValdaLor.class_Path_And_Name.Dir.HardEDI, "*.log", SearchOption.AllDirectories)
                                                              .Where(f_JalleLio_CertUpdate_201801_Log_Select)
                                                              .OrderByDescending(o => o)
                                                              .Select(s => s).ToList();
                    if (list_str_FilePath.Any())
                        m.bol_Send_AddAttach(list_str_FilePath[0]);


                    //自社の送信設定が使えない場合の代替送信
                    Action fn_AlternativeSend = () =>
                    {
                        //--- テスト用サーバー情報（App.config） ---
                        m.Send.Server = JalleLio_CertUpdate_201801.Properties.Settings.Default.strC_SmtpServer;
                        m.Send.PORT = JalleLio_CertUpdate_201801.Properties.Settings.Default.intC_SmtpPort;
                        m.Account = JalleLio_CertUpdate_201801.Properties.Settings.Default.strC_SmtpAccount;
                        m.Password = JalleLio_CertUpdate_201801.Properties.Settings.Default.strC_SmtpPassword;
                        m.Address = JalleLio_CertUpdate_201801.Properties.Settings.Default.strC_SmtpAddress;
                        m.p_bol_SMTP_Same = true;
                        //--- テスト用サーバー情報（ここまで） ---

                        if (m.bol_Send_SMTP_AUTH(strC_MailTo, Mail.Title, str_Context(), true))
                        {
                            // The fallback always sends with SMTP AUTH using the App.config
                            // account and never reads 自社M, so it can report even when the database
                            // was never read.
                            if (bol_MessageBox)
                                VALMEVIO.class_GalveVia_Aggregate.MsgBox_I("完了報告をpelravio宛に送信しました。");
                        }
                        else
                        {
                            if (bol_MessageBox)
                            {
                               VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("完了報告の送信に失敗しました。" + VALMEVIO.class_Standard_Const.CRLF + "お手数ですが、pelravioまでご連絡ください。");
                                // The network check only adds a hint after a failed send; no retry
                                // follows.
                                if (!VALMEVIO.class_InformationGet.p_bol_Network) VALMEVIO.class_GalveVia_Aggregate.MsgBox_W("ネットワークに接続されていませんでした。" + VALMEVIO.class_Standard_Const.CRLF + "ネットワークに接続する事で解決する可能性があります。");
                            }
                        }
                    };

                    #region SMTP情報設定

                    //レジストリが存在しない場合
                    if (string.IsNullOrWhiteSpace(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath))
                    {
                        // A return inside try still runs finally, so the form closes on every
                        // path.
                        fn_AlternativeSend();
                        return;
                    }

                    //自社Mが無い場合(接続エラー等)
                    if (this.jisha == null)
                    {
                        fn_AlternativeSend();
                        return;
                    }

                    // Recv and Send read the aliased columns from bol_Check's query, so
                    // Recv.Server holds the stored 送信サーバー value.
                    m.Recv.Server = class_GalveVia_Aggregate.ToStr(this.jisha["受信サーバー"]);
                    m.Recv.PORT = class_GalveVia_Aggregate.int_Parse(this.jisha["受信ポート"]);
                    m.Send.Server = class_GalveVia_Aggregate.ToStr(this.jisha["送信サーバー"]);
                    m.Send.PORT = class_GalveVia_Aggregate.int_Parse(this.jisha["送信ポート"]);
                    m.Account = class_GalveVia_Aggregate.ToStr(this.jisha["メールアカウント"]);
                    // Both passwords pass through str_Decryption_S before use.
                    m.Password = ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(class_GalveVia_Aggregate.ToStr(this.jisha["メールパスワード"]));
                    m.Address = class_GalveVia_Aggregate.ToStr(this.jisha["メールアドレス"]);
                    m.Send.SMTP.Account = class_GalveVia_Aggregate.ToStr(this.jisha["SMTPユーザID"]);
                    m.Send.SMTP.Password = ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(class_GalveVia_Aggregate.ToStr(this.jisha["SMTPパスワード"]));
                    #endregion

                    //メール受信件数取得
                    this.Mail.RecvCount = m.int_POP3(class_Mail.e_GetType.LIST);

                    //メール送信
                    if ((class_GalveVia_Aggregate.ToStr(this.jisha["SMTP認証"]) == "1" &&
                         m.bol_Send_SMTP_AUTH(this.strC_MailTo, this.Mail.Title, str_Context(), true)) ||
                        (class_GalveVia_Aggregate.ToStr(this.jisha["SMTP認証"]) != "1" &&
                         m.bol_Send_SMTP(this.strC_MailTo, this.Mail.Title, str_Context(), true)))
                    {
                        // The SMTP認証 value picks the method: exactly "1" uses AUTH, and anything
                        // else, empty included, uses plain SMTP. Short-circuiting means only one
                        // primary send is attempted.
                        if (bol_MessageBox)
                            VALMEVIO.class_GalveVia_Aggregate.MsgBox_I("完了報告をpelravio宛に送信しました。");
                    }
                    //メール送信でエラーが出た場合
                    else
                    {
                        // A failed primary send is retried once through the fallback.
                        fn_AlternativeSend();
                        return;
                    }
                }
                catch (Exception e)
                {
                    // Exceptions, including those from the fallback, are swallowed here; failure
                    // reports show nothing.
                    if (bol_MessageBox)
                        VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("メッセージ処理でエラーが発生しました。" + e.Message);
                }
                finally
                {
                    #region ログ保存

                    //メールログフォルダー作成成功
                    if (class_GalveVia_Aggregate.bol_CreateDirectory(this.log.DirName + "MailLog", true) &&
                        this.log.SaveText("p_str_CommandLog.txt", m.p_str_CommandLog))
                    {
                        // The command log is saved, moved into MailLog, zipped into DebugLog, and
                        // then MailLog is removed, in that order, so only the archive remains.
                        File.Move(this.log.DirName + "p_str_CommandLog.txt", this.log.DirName + "MailLog" + @"\" + "p_str_CommandLog.txt");
                        VALMEVIO.class_GalveVia_Aggregate.zip_Compression(this.log.DirName + "MailLog", this.log.DirName + "DebugLog");
                        VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(this.log.DirName + "MailLog");
                    }

                    #endregion

                    // Re-enabling must come before Close. FormClosing cancels whenever the
                    // password box is disabled, so Close would otherwise show the busy message and
                    // leave the form open.
                    this.btn_OK.Enabled = true;
                    this.txt_Password.Enabled = true;
                    this.Close();
                    // Exit asks the message loop to end; the call stack still unwinds normally
                    // back through fn_Main and btn_OK_Click.
                    Application.Exit();
                }
        }
        #endregion
    }
}
