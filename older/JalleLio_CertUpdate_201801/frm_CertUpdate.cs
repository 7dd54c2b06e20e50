/*
 * Runs a one-shot, password-gated certificate update from a small WinForms form. Pressing OK, or
 * Enter in the password box, calls fn_Main, which runs bol_Check, then bol_CertUpdate, then the
 * shared refresh steps, and finally reports by mail. bol_Check fills the shared fields jisha
 * (first own-company row), tasha (partner rows) and Mail, which bol_CertUpdate, str_Context and
 * fn_SendMail_And_End read later, so it must run first. Both the success path and fn_CriticalError
 * end in fn_SendMail_And_End, which closes the form and calls Application.Exit.
 * txt_Password.Enabled doubles as the busy flag that FormClosing checks.
 */
using VALMEVIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace JalleLio_CertUpdate_201801
{
	public partial class frm_CertUpdate : Form
	{
		public frm_CertUpdate()
		{
			InitializeComponent();
			this.Icon = Properties.Resources.JalleLio;
		}

		/// <summary>
		/// 証明書更新処理のメイン関数。
		/// </summary>
		private void fn_Main()
		{
			// A wrong password, a running JalleLio process or a stopped service return false here
			// with only a dialog, so the user can retry. The other failures have already gone
			// through fn_CriticalError, which mails and exits.
			if (!bol_Check())
			{
				return;
			}
			if (!bol_CertUpdate())
			{
				return;
			}
			// Reached only when no import reported 失敗. The three shared refresh steps run in this
			// order before the success mail.
			ValdaLor.class_Share.CertMID_Refresh(p_log);
			ValdaLor.class_Share.fn_set_ini();
			ValdaLor.class_Share.fn_set_ini_mail();
			Mail.Title = "【JalleLio_CertUpdate_201801/WEBCON証明書更新】完了報告";
			// Passing true makes the send path show result dialogs and attach the newest-sorted
			// log whose path contains CertMID_Refresh.
			fn_SendMail_And_End(true);
		}

		/// <summary>
		/// 証明書更新に必要な事前チェック。
		/// </summary>
		/// <returns></returns>
		private bool bol_Check()
		{
			// This is an exact, case-sensitive match. The MaxLength set in Load already caps the
			// input at the configured password's length.
			if (txt_Password.Text != strC_Password)
			{
				class_GalveVia_Aggregate.MsgBox_E("パスワードが異なります。");
				txt_Password.Clear();
				txt_Password.Focus();
				return false;
			}
			if (string.IsNullOrWhiteSpace(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath))
			{
				fn_CriticalError("レジストリが存在しません。", "");
				return false;
			}
			class_GalveVia_Aggregate.p_CurrentDirectory = ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath;
			if (!File.Exists(ValdaLor.class_Path_And_Name.Ini.SyvoTro))
			{
				fn_CriticalError("JalleLio設定ファイルが存在しません。", "");
				return false;
			}
			// CensNo is read from the Agreement section of that ini. Until this line Mail.CensNo
			// holds the literal placeholder set by MailContent.
			Mail.CensNo = new class_ini(ValdaLor.class_Path_And_Name.Ini.SyvoTro, "Agreement").str_getValue("CensNo");
			foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses(Environment.MachineName))
			{
				// Mono reads a process name only when asked; a process that ended after the list was
				// taken then throws, and no longer blocks the run.
				if (!class_Developer_LorviDor.Try(() => process.ProcessName != null)) continue;
				// Names are upper-cased and matched as substrings, so any process whose name
				// merely contains one of these blocks the run.
				string[] array = new string[]
				{
					"SYVOTRO_M_MAIN",
					"SYVOTRO_M_LAUNCHER",
					"SYVOTRO_C_LAUNCHER"
				};
				int index = 0;
				while (index < array.Length)
				{
					string s = array[index];
					if (process.ProcessName.ToUpper().IndexOf(s) >= 0)
					{
						class_GalveVia_Aggregate.MsgBox_E("JalleLio実行中です。" + Environment.NewLine + "JalleLioを終了して再度実行して下さい。" + Environment.NewLine + Environment.NewLine + process.ProcessName);
						return false;
					}
					index++;
				}
			}
			// This is checked before any query, so a stopped local SQL Server gives a retryable
			// dialog instead of a failure mail.
			if (!ValdaLor.class_Share.IsLocalSqlServiceRunning())
			{
				class_GalveVia_Aggregate.MsgBox_E("サービスが停止しています。" + Environment.NewLine + Environment.NewLine + "この問題は、JalleLioを起動し" + Environment.NewLine + "サービス(SQL Server)を開始する事により改善します。");
				return false;
			}
			class_SQL classSql = new class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString, 30);
			// Columns are placed by index. The column 受信サーバー comes back under the alias 送信サーバー,
			// 送信サーバー under 受信サーバー, and 自社メールアドレス under メールアドレス. fn_SendMail_And_End reads the row
			// by these aliases. Rows with 自社CD '0' are excluded.
			DataTable dataTable = classSql.dttb_SQL_Select(string.Format("\r\nselect\r\n {0},\r\n {1},\r\n {2} as 送信サーバー,\r\n {3},\r\n {4} as 受信サーバー,\r\n {5},\r\n {6},\r\n {7},\r\n {8} as メールアドレス,\r\n {9},\r\n {10},\r\n {11},\r\n {12}\r\nfrom\r\n 自社M\r\nwhere\r\n 自社CD <> '0'\r\n                ", new object[]
			{
				"自社CD",
				"自社名",
				"受信サーバー",
				"受信ポート",
				"送信サーバー",
				"送信ポート",
				"メールアカウント",
				"メールパスワード",
				"自社メールアドレス",
				"POP_BEFORE_SMTP",
				"SMTP認証",
				"SMTPユーザID",
				"SMTPパスワード"
			}), new object[0]);
			if (dataTable == null || dataTable.Rows.Count == 0)
			{
				fn_CriticalError("自社Mの取得に失敗しました。", classSql.p_str_Error);
				return false;
			}
			// When several rows remain, only the first is used. It is kept in jisha for the mail
			// settings later.
			this.jisha = dataTable.Rows[0];
			this.Mail.CompanyCode = class_GalveVia_Aggregate.ToStr(this.jisha["自社CD"], null);
			this.Mail.CompanyName = class_GalveVia_Aggregate.ToStr(this.jisha["自社名"], null);
			// {0} appears twice, so the filter is on 他社CD, excluding code '0'.
			this.tasha = classSql.dttb_SQL_Select(string.Format("select {0}, {1}, {2}, {3} from 他社M where {0} <> '0'", new object[]
			{
				"他社CD",
				"他社証明書標準企業CD",
				"他社名",
				"他社メールアドレス"
			}), new object[0]);
			if (this.tasha == null || this.tasha.Rows.Count == 0)
			{
				fn_CriticalError("他社Mの取得に失敗しました。", classSql.p_str_Error);
				return false;
			}
			// The certificate work directory is deleted and recreated before any .p7b file is
			// written into it.
			if (!class_GalveVia_Aggregate.bol_File_And_Directory_Delete(ValdaLor.class_Path_And_Name.Dir.Certs, false, true, false))
			{
				fn_CriticalError("証明書一時保管場所の削除に失敗しました。", "");
				return false;
			}
			if (!class_GalveVia_Aggregate.bol_CreateDirectory(ValdaLor.class_Path_And_Name.Dir.Certs, true))
			{
				fn_CriticalError("証明書一時保管場所の作成に失敗しました。", "");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 証明書更新。
		/// </summary>
		/// <returns></returns>
		private bool bol_CertUpdate()
		{
			// Collects one report line per matched partner. The joined text becomes Mail.Message
			// and decides the outcome below.
			class_Standard_Instance.StringBuilder_MR strb = new class_Standard_Instance.StringBuilder_MR();
			foreach (DataRow row in this.tasha.Rows)
			{
				// Runs once per 他社M row. Only a row whose trimmed 他社メールアドレス equals the passed
				// address is touched; other rows add nothing.
				Action<string, string, byte[]> action = delegate(string MailAddress, string NewSerialNo, byte[] cert_data)
				{
					Func<string, string> str_Column = (string s) => class_GalveVia_Aggregate.ToStr(row[s], null).Trim();
					if (str_Column("他社メールアドレス") == MailAddress)
					{
						// If the key serial already stored under that partner name equals the new
						// serial, the import is skipped and only a note is added.
						if (ValdaLor.class_RSMail_DLL_Declare.GetKeySerialNumber(str_Column("他社名"), true) == NewSerialNo)
						{
							strb.AppendLine("「{0}」の証明書は既に最新です。", new object[]
							{
								str_Column("他社名")
							});
							return;
						}
						// The certificate bytes are written as <serial>.p7b in the work directory,
						// and the import then reads that file under the partner name.
						string str_CertPath = ValdaLor.class_Path_And_Name.Dir.Certs + NewSerialNo + ".p7b";
						if (class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(cert_data, str_CertPath))
						{
							string result = ValdaLor.class_RSMail_DLL_Declare.RSMailImportPKCS7(str_CertPath, str_Column("他社名"), true);
							// An empty or whitespace result from the import means success. Any
							// other text is appended below as the error detail.
							if (string.IsNullOrWhiteSpace(result))
							{
								strb.AppendLine("「{0}」の証明書を更新しました。", new object[]
								{
									str_Column("他社名")
								});
								return;
							}
							strb.AppendLine("「{0}」の証明書更新に失敗しました。", new object[]
							{
								str_Column("他社名")
							});
							strb.AppendLine(result);
							return;
						}
						else
						{
							// A write failure goes straight to fn_CriticalError, which mails and
							// exits, and it adds no line to strb.
							this.fn_CriticalError(string.Format("「{0}」の証明書保存に失敗しました。", str_Column("他社名")), "");
						}
					}
				};
				// Every row receives the same address, serial and embedded certificate, so the
				// address test inside the action decides which partners are updated.
				action("asp@webcon-cinet.jp", "3230303032363833", JalleLio_CertUpdate_201801.Properties.Resources._117330000000_PELMERA);
			}
			// Every occurrence of 株式会社 is removed from the report text before it is shown and
			// mailed.
			this.Mail.Message = strb.ToString().Delete(new string[]
			{
				"株式会社"
			});
			// Empty means that no 他社M row carried the matching address.
			if (string.IsNullOrWhiteSpace(this.Mail.Message))
			{
				this.p_log.Write(strb.ToStr(null), 325, "bol_CertUpdate", "C:\\Users\\user01\\Documents\\TFS\\JalleLio\\JalleLio_Projects\\CS\\JalleLio_CertUpdate_201801\\frm_CertUpdate.cs", new object[0]);
				this.fn_CriticalError("他社Mに更新対象企業が存在しませんでした。", "");
				return false;
			}
			// The test runs on the text, so 失敗 anywhere in it counts as a failure, including
			// inside an appended import error string.
			if (this.Mail.Message.bol_Including("失敗"))
			{
				this.p_log.Write(strb.ToStr(null), 331, "bol_CertUpdate", "C:\\Users\\user01\\Documents\\TFS\\JalleLio\\JalleLio_Projects\\CS\\JalleLio_CertUpdate_201801\\frm_CertUpdate.cs", new object[0]);
				this.fn_CriticalError("証明書の更新が1件以上失敗しています。", "");
				return false;
			}
			// Shows the per-partner summary before fn_Main continues.
			this.Mail.Message.MsgBox_I(new object[0]);
			return true;
		}

		/// <summary>
		/// メール本文の組み立て。
		/// </summary>
		/// <returns>メール本文</returns>
		private string str_Context()
		{
			// Built at send time, so RecvCount already holds the POP3 LIST count when the
			// own-company path has run.
			string str_Result = string.Format("差出人 : {0} / {1} / {2}\r\n\r\nPC名：{3}\r\nUUID：{4}\r\n\r\n{5}\r\n\r\n※このメールは自動送信です。\r\n\r\n{6}", new object[]
			{
				this.Mail.CensNo,
				this.Mail.CompanyCode,
				this.Mail.CompanyName,
				this.Mail.PC_Name,
				this.Mail.UUID,
				this.Mail.Message,
				this.Mail.RecvCount
			});
			this.p_log.Write(str_Result, 362, "str_Context", "C:\\Users\\user01\\Documents\\TFS\\JalleLio\\JalleLio_Projects\\CS\\JalleLio_CertUpdate_201801\\frm_CertUpdate.cs", new object[0]);
			return str_Result;
		}

		/// <summary>
		/// エラー発生時のメール処理。
		/// </summary>
		/// <param name="str_Message">メッセージ</param>
		/// <param name="Error">エラー文章</param>
		private void fn_CriticalError(string str_Message, string Error = "")
		{
			// The dialog is shown here because the send below is called with false and shows no
			// dialogs of its own.
			class_GalveVia_Aggregate.MsgBox_E(str_Message + Environment.NewLine + "致命的なエラーです。" + Environment.NewLine + "エグザンプルシステムズまでお問い合わせ下さい。");
			this.Mail.Title = "【JalleLio_CertUpdate_201801/WEBCON証明書更新】×失敗報告";
			// Error carries the SQL error text where a caller passes it; otherwise it is empty and
			// leaves a trailing line break.
			this.Mail.Message = str_Message + Environment.NewLine + Error;
			// Closes the form and calls Application.Exit. The caller's false return still flows
			// back up through fn_Main.
			this.fn_SendMail_And_End(false);
		}

		/// <summary>
		/// メールを送信して終了。
		/// </summary>
		private void fn_SendMail_And_End(bool bol_MessageBox)
		{
			// Sends through the company's own mail settings when they were loaded, otherwise or on
			// failure through the fixed fallback account in fn_AlternativeSend.
			using (class_Mail m = new class_Mail())
			{
                try
                {
                    m.p_bol_Attach_SendClear = false;
                    m.TimeOut = 120;
                    // On success the attached log is one whose path contains CertMID_Refresh; on
                    // failure it is one containing this program's name.
                    string SearchWord = "JalleLio_CertUpdate_201801";
                    if (bol_MessageBox)
                    {
                        SearchWord = "CertMID_Refresh";
                    }
                    // Searches all subdirectories. Descending order makes list[0] the lexically
                    // greatest matching path.
                    IEnumerable<string> enum_str_FilePath = from w in System.IO.Directory.EnumerateFiles(ValdaLor.class_Path_And_Name.Dir.HardEDI, "*.log", System.IO.SearchOption.AllDirectories)
                                                            where w.bol_Including(SearchWord)
                                                            orderby w descending
                                                            select w;
                    List<string> list_str_FilePath = (from s in enum_str_FilePath
                                                      select s).ToList<string>();
                    // When no log matches, the mail is sent without an attachment.
                    if (list_str_FilePath.Any<string>())
                    {
                        m.bol_Send_AddAttach(list_str_FilePath[0]);
                    }
                    // This fallback is used when there is no install path, no jisha row, or the
                    // own-company send returns false. It sets a fixed server, port 587 and account
                    // on the same class_Mail and always sends through SMTP AUTH.
                    Action fn_AlternativeSend = delegate ()
                    {
                        m.Send.Server = "mail.mailhost.example";
                        m.Send.PORT = 587;
                        m.Account = "test01%mailhost.example";
                        m.Password = "MAIL_PASSWORD_PLACEHOLDER";
                        m.Address = "test01@mailhost.example";
                        m.p_bol_SMTP_Same = true;
                        if (m.bol_Send_SMTP_AUTH(strC_MailTo, this.Mail.Title, this.str_Context(), true))
                        {
                            // On the failure path (false), no dialog is shown for either outcome.
                            if (!bol_MessageBox)
                            {
                                return;
                            }
                            "完了報告をエグザンプルシステムズ宛に送信しました。".MsgBox_I(new object[0]);
                        }
                        else
                        {
                            if (bol_MessageBox)
                            {
                                ("完了報告の送信に失敗しました。" + Environment.NewLine + "お手数ですが、エグザンプルシステムズまでご連絡ください。").MsgBox_E();
                                if (!class_InformationGet.p_bol_Network)
                                {
                                    ("ネットワークに接続されていませんでした。" + Environment.NewLine + "ネットワークに接続する事で解決する可能性があります。").MsgBox_W();
                                }
                            }
                        }
                    };
                    // With no install path, bol_Check stopped before any mail settings were read.
                    if (string.IsNullOrWhiteSpace(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath))
                    {
                        fn_AlternativeSend();
                        return;
                    }
                    // jisha is null when bol_Check stopped before the 自社M query succeeded.
                    if (this.jisha == null)
                    {
                        fn_AlternativeSend();
                        return;
                    }
                    m.Recv.Server = class_GalveVia_Aggregate.ToStr(this.jisha["受信サーバー"], null);
                    m.Recv.PORT = class_GalveVia_Aggregate.int_Parse(this.jisha["受信ポート"]);
                    m.Send.Server = class_GalveVia_Aggregate.ToStr(this.jisha["送信サーバー"], null);
                    m.Send.PORT = class_GalveVia_Aggregate.int_Parse(this.jisha["送信ポート"]);
                    m.Account = class_GalveVia_Aggregate.ToStr(this.jisha["メールアカウント"], null);
                    // Both stored passwords are passed through str_Decryption_S before use.
                    m.Password = ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(class_GalveVia_Aggregate.ToStr(this.jisha["メールパスワード"], null));
                    m.Address = class_GalveVia_Aggregate.ToStr(this.jisha["メールアドレス"], null);
                    m.Send.SMTP.Account = class_GalveVia_Aggregate.ToStr(this.jisha["SMTPユーザID"], null);
                    m.Send.SMTP.Password = ValdaLor.class_JalleLio_DLL_Declare.str_Decryption_S(class_GalveVia_Aggregate.ToStr(this.jisha["SMTPパスワード"], null));
                    // The POP3 LIST call runs before sending, and its count is placed in the body
                    // through str_Context.
                    this.Mail.RecvCount = m.int_POP3(class_Mail.e_GetType.LIST);
                    string smtpAuth = class_GalveVia_Aggregate.ToStr(this.jisha["SMTP認証"], null);
                    // SMTP認証 equal to "1" selects SMTP AUTH; any other value, including empty,
                    // uses plain SMTP. A false result from either leads to one fallback attempt.
                    if ((smtpAuth == "1" && m.bol_Send_SMTP_AUTH(strC_MailTo, this.Mail.Title, this.str_Context(), true)) || (smtpAuth != "1" && m.bol_Send_SMTP(strC_MailTo, this.Mail.Title, this.str_Context(), true)))
                    {
                        if (bol_MessageBox)
                        {
                            "完了報告をエグザンプルシステムズ宛に送信しました。".MsgBox_I(new object[0]);
                        }
                    }
                    else
                    {
                        fn_AlternativeSend();
                    }
                }
                catch (Exception ex)
                {
                    // An exception anywhere above skips the fallback. It is shown only on the
                    // success path, and finally still closes the application.
                    if (bol_MessageBox)
                    {
                        ("メッセージ処理でエラーが発生しました。" + ex.Message).MsgBox_E();
                    }
                }
                finally
                {
                    // The mail command log is saved, moved into MailLog, zipped into DebugLog, and
                    // then MailLog is deleted. If the directory creation or the save fails, all of
                    // these steps are skipped.
                    if (class_GalveVia_Aggregate.bol_CreateDirectory(this.p_log.DirName + "MailLog", true) && this.p_log.SaveText("p_str_CommandLog.txt", m.p_str_CommandLog, null))
                    {
                        File.Move(this.p_log.DirName + "p_str_CommandLog.txt", this.p_log.DirName + "MailLog\\p_str_CommandLog.txt");
                        class_GalveVia_Aggregate.zip_Compression(this.p_log.DirName + "MailLog", this.p_log.DirName + "DebugLog");
                        class_GalveVia_Aggregate.bol_File_And_Directory_Delete(this.p_log.DirName + "MailLog", false, true, false);
                    }
                    // Both controls are re-enabled before Close because FormClosing cancels while
                    // txt_Password is disabled. Without this, the close would be refused.
                    this.btn_OK.Enabled = true;
                    this.txt_Password.Enabled = true;
                    base.Close();
                    Application.Exit();
                }
			}
		}

		private void frm_CertUpdate_Load(object sender, EventArgs e)
		{
			// Input longer than the configured password cannot be typed.
			this.txt_Password.MaxLength = this.strC_Password.Length;
			class_From_Control_DefaultSettings.this_ESC_Close(this);
			base.TopMost = true;
		}

		private void frm_CertUpdate_Shown(object sender, EventArgs e)
		{
			this.Update();
		}

		private void txt_Password_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.btn_OK.PerformClick();
			}
		}

		private void btn_OK_Click(object sender, EventArgs e)
		{
			// The controls are disabled for the run. fn_Main runs synchronously on the UI thread,
			// so Update repaints them before the work blocks it.
			base.TopMost = false;
			this.txt_Password.Enabled = false;
			this.btn_OK.Enabled = false;
			this.Update();
			this.fn_Main();
			// Reached when fn_Main returns without ending the application, for example after a
			// wrong password, so the user can try again.
			this.txt_Password.Enabled = true;
			this.btn_OK.Enabled = true;
		}

		private void frm_CertUpdate_FormClosing(object sender, FormClosingEventArgs e)
		{
			// A disabled txt_Password means a run is in progress, so closing is refused.
			e.Cancel = !this.txt_Password.Enabled;
			if (e.Cancel)
			{
				class_GalveVia_Aggregate.MsgBox_W("処理中です。" + Environment.NewLine + "今しばらくお待ちください。" + Environment.NewLine + Environment.NewLine + "(処理が終わると自動で閉じます。)");
			}
			// This cleanup runs even when closing was cancelled and removes the log directory only
			// when it holds no files.
			if (!Directory.EnumerateFiles(this.p_log.DirName, "*.*").Any<string>())
			{
				class_GalveVia_Aggregate.bol_File_And_Directory_Delete(this.p_log.DirName, false, true, false);
			}
		}

		private void lbl_Main_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// p_bol_PW_MaskDel blocks a second reveal while one is already active.
			if (this.p_bol_PW_MaskDel || !class_GalveVia_Aggregate.bol_MsgBox_YesNo_Q("パスワードを一時的に表示しますか？", null, MessageBoxIcon.Question))
			{
				return;
			}
			this.p_bol_PW_MaskDel = true;
			this.txt_Password.PasswordChar = '\0';
			this.Update();
			// The worker only waits 5000 ms. Because it is started on the UI thread,
			// RunWorkerCompleted runs there and can mask the box again directly.
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += delegate (object ss, DoWorkEventArgs ee)
			{
				Thread.Sleep(5000);
			};
			backgroundWorker.RunWorkerCompleted += delegate (object ss, RunWorkerCompletedEventArgs ee)
			{
				this.txt_Password.PasswordChar = '*';
				this.p_bol_PW_MaskDel = false;
			};
			backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// Holds the values collected for the report mail. The constructor's placeholder strings
		/// stay in the body when bol_Check fails before replacing them.
		/// </summary>
		private class MailContent
		{
			public string Title;

			public string CensNo;

			public string CompanyCode;

			public string CompanyName;

			public string PC_Name;

			public string UUID;

			public string Message;

			public int RecvCount;

			public MailContent()
			{
				CensNo = "CensNo";
				CompanyCode = "CompanyCode";
				CompanyName = "CompanyName";
				PC_Name = class_InformationGet.p_str_Get_ComputerName_NetBIOSName;
				UUID = class_InformationGet.p_str_Get_UUID;
				// -2 stays in the body unless int_POP3 on the own-company path overwrites it.
				RecvCount = -2;
			}
		}
	}
}
