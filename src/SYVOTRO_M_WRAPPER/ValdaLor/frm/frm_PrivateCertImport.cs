/*
 * Imports a new PKCS#12 certificate. Load shows the current expiry date from the database and
 * starts timer_CD_Check, which polls CD drives for a .p12 file; the user may also pick one with
 * btn_OpenDialog. Either way its bytes go into byteA_p12_file and btn_Import is enabled.
 * btn_Import_Click checks the file and PIN, writes the bytes into the Certs folder and runs
 * fn_Import_DoWork through bgw_Run. That fills dttb_Result from class_Share.bol_Set_p12, and the
 * completion handler shows the table, deletes the temporary file and writes the log.
 * frm_FormClosing is attached only once the import starts, and it blocks closing until
 * p_bol_ImportEnd is set.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.DirectoryServices;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;

// MR
using VALMEVIO;

namespace ValdaLor.frm
{
    public partial class frm_PrivateCertImport : Form
    {
        /// <summary>
        /// Built by fn_Initialize_fcDi_crsc. It is disposed and rebuilt after the import, once the
        /// border has become sizable.
        /// </summary>
        private class_From_Control_DefaultSettings_instance.Control_Resize_SizeLocation_Change fcDi_crsc;

        /// <summary>
        /// Step 0 to 3 of the "reading" animation shown in txt_newCert_p12_Path while no
        /// certificate is found.
        /// </summary>
        int p_int_DotCount { get; set; }

        bool p_bol_Manual { get; set; }
        string p_str_p12_Path { get; set; }
        /// <summary>
        /// A copy of the PIN taken on the UI thread, so that fn_Import_DoWork does not read txt_PIN
        /// from the background.
        /// </summary>
        string str_PIN { get; set; }
        DataTable dttb_Result;

        /// <summary>
        /// Counts result rows marked NG or Check; 0 gives the "all succeeded" summary.
        /// </summary>
        int p_int_ProbremCount { get; set; }
        bool p_bol_ImportEnd { get; set; }

        /// <summary>
        /// False while the PIN is shown unmasked, so a second double-click during the 5 seconds is
        /// ignored.
        /// </summary>
        bool p_bol_Mask { get; set; }

        /// <summary>
        /// Raw bytes of the chosen .p12 file, from the CD scan or the file dialog; every later step
        /// uses these bytes, not the path text.
        /// </summary>
        byte[] byteA_p12_file = null;

        public frm_PrivateCertImport()
        {
            InitializeComponent();
            // label1 is laid out in the designer but is never shown.
            label1.Visible = false;
            this.Icon = SYVOTRO_M_WRAPPER.Properties.Resources.JalleLio;
            VALMEVIO.class_From_Control_DefaultSettings.this_ESC_Close(this);
            // Removes the designer's sample text so the PIN box starts empty.
            txt_PIN.Clear();
        }

        private void frm_PrivateCertImport_Load(object sender, EventArgs e)
        {
            class_Share.bol_SetCurrentDirectory();

            // Stops the form from being resized smaller than its designed size.
            this.MinimumSize = this.Size;
            fn_Initialize_fcDi_crsc();

            fn_SetText_Cert_ValidTo();

            p_int_DotCount = 0;
            p_bol_Mask = true;

            // With the designer interval of 1000 ms, the CD scan runs once a second until a file
            // is found.
            timer_CD_Check.Start();

            // The result grid stays hidden until the import completes.
            _splitContainer.Panel2Collapsed = true;
        }

        void fn_Initialize_fcDi_crsc()
        {
            // Registers the controls with the new fcDi_crsc object, each with factor 1.0. The
            // split container uses Add_HW; the labels, text boxes and buttons use Add_T, Add_W and
            // Add_TL.
            fcDi_crsc = new class_From_Control_DefaultSettings_instance.Control_Resize_SizeLocation_Change(this);
            // _splitContainer
            fcDi_crsc.Add_HW(_splitContainer, 1.0f);
            // lbl_oldCert_valid_to
            fcDi_crsc.Add_T(lbl_oldCert_valid_to, 1.0f);
            // txt_oldCert_valid_to
            fcDi_crsc.Add_T(txt_oldCert_valid_to, 1.0f);
            fcDi_crsc.Add_W(txt_oldCert_valid_to, 1.0f);
            // lbl_newCert_p12_Path
            fcDi_crsc.Add_T(lbl_newCert_p12_Path, 1.0f);
            // txt_newCert_p12_Path
            fcDi_crsc.Add_T(txt_newCert_p12_Path, 1.0f);
            fcDi_crsc.Add_W(txt_newCert_p12_Path, 1.0f);

            // lbl_PIN
            fcDi_crsc.Add_T(lbl_PIN, 1.0f);
            // txt_PIN
            fcDi_crsc.Add_T(txt_PIN, 1.0f);
            fcDi_crsc.Add_W(txt_PIN, 1.0f);
            // btn_OpenDialog
            fcDi_crsc.Add_TL(btn_OpenDialog, 1.0f);
            // btn_Import
            fcDi_crsc.Add_TL(btn_Import, 1.0f);
            // btn_Close
            fcDi_crsc.Add_TL(btn_Close, 1.0f);
        }

        private void frm_PrivateCertImport_Shown(object sender, EventArgs e)
        {
            // Keeps the form above other windows.
            this.TopMost = true;
            this.WindowState = FormWindowState.Normal;
        }

        void fn_SetText_Cert_ValidTo()
        {
            class_SQL cls_SQL = new VALMEVIO.class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString);
            // Reads one cell: the expiry of the 証明書M row whose パスフレーズ is not empty. Null or empty
            // means no such row or a failed read.
            string temp = VALMEVIO.class_GalveVia_Aggregate.ToStr(cls_SQL.SQL_Result_OneCell("select 終了有効期限 from 証明書M where len(パスフレーズ) > 0"));
            if (string.IsNullOrEmpty(temp)) txt_oldCert_valid_to.Text = "データベースから読み込めませんでした。";
            else
            {
                DateTime temp_2 = VALMEVIO.class_GalveVia_Aggregate.dtt_Parse(temp);
                // TimeSpan.Days truncates toward zero. Expiry 36 hours ahead shows 1; expiry 12
                // hours past shows 0.
                txt_oldCert_valid_to.Text = string.Format("{0}   (あと {1} 日)", VALMEVIO.class_GalveVia_Aggregate.ToString7(temp_2), (temp_2 - DateTime.Now).Days);
            }
        }

        private void timer_CD_Check_Tick(object sender, EventArgs e)
        {
            foreach (var t_Drive in Environment.GetLogicalDrives())
            {
                // DriveInfo is built from the first character of the drive root string, the drive
                // letter.
                var t_DriveInfo = new DriveInfo(t_Drive.Left(1));
                if (t_DriveInfo.DriveType == DriveType.CDRom && t_DriveInfo.IsReady)
                {
                    // Searches all folders of a ready CD drive. The first .p12 found wins, and the
                    // return ends the scan for good, since the timer is stopped.
                    foreach (var file in Directory.EnumerateFiles(t_DriveInfo.RootDirectory.FullName, "*.p12", SearchOption.AllDirectories))
                    {
                        byteA_p12_file = VALMEVIO.class_GalveVia_Aggregate.byteA_Load_From_BinaryFile(file);

                        txt_newCert_p12_Path.Text = file;
                        timer_CD_Check.Stop();
                        btn_Import.Enabled = true;
                        return;
                    }
                }
            }
            // Reached only when no CD holds a .p12. The placeholder keeps its leading "(", which
            // btn_OpenDialog_Click checks.
            switch (p_int_DotCount) {
                case 0: txt_newCert_p12_Path.Text = "(読み込み中   )セットされていません。"; break;
                case 1: txt_newCert_p12_Path.Text = "(読み込み中.  )セットされていません。"; break;
                case 2: txt_newCert_p12_Path.Text = "(読み込み中.. )セットされていません。"; break;
                case 3: txt_newCert_p12_Path.Text = "(読み込み中...)セットされていません。"; break;
            }
            p_int_DotCount++;
            // Wraps the counter so the dots cycle 0, 1, 2, 3, 0.
            if (p_int_DotCount == 4) p_int_DotCount = 0;
        }

        private void btn_OpenDialog_Click(object sender, EventArgs e)
        {
            // Stops the scan so it cannot overwrite a manual choice while the dialog is open.
            timer_CD_Check.Stop();
            string temp = VALMEVIO.class_GalveVia_Aggregate.str_OpenFileDialog(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, null, "新しい電子証明書を選択");
            if (string.IsNullOrEmpty(temp))
            {
                // On cancel, scanning resumes only if no file has been found yet, shown by the
                // placeholder text starting with "(".
                if (txt_newCert_p12_Path.Text.Left(1) == "(") timer_CD_Check.Start();
            }
            else
            {
                byteA_p12_file = VALMEVIO.class_GalveVia_Aggregate.byteA_Load_From_BinaryFile(temp);
                p_bol_Manual = true;
                btn_Import.Enabled = true;
                txt_newCert_p12_Path.Text = temp;
            }
        }

        private void txt_PIN_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // p_bol_Mask blocks a second reveal while one is running.
            if (p_bol_Mask && VALMEVIO.class_GalveVia_Aggregate.bol_MsgBox_OKCancel_Q("一時的にパスワードを表示しますか？\r\n※5秒後、再び非表示にします。", "JalleLio", MessageBoxIcon.Question))
            {
                p_bol_Mask = false;
                txt_PIN.PasswordChar = '\0';
                // The background step only sleeps 5 seconds. The completion handler puts the mask
                // back.
                VALMEVIO.class_GalveVia_Aggregate.bgw_Run(
                    (ss, ee) => Thread.Sleep(5000),
                    (ss, ee) =>
                    {
                        txt_PIN.PasswordChar = '*';
                        p_bol_Mask = true;
                    }, true);
            }
        }

        private void btn_Import_Click(object sender, EventArgs e)
        {
            try
            {
                // Opening the certificate here checks the file and PIN before any folder or file
                // is changed; the object itself is discarded.
                X509Certificate2 new_Cert = new X509Certificate2(byteA_p12_file, txt_PIN.Text);
            }
            catch (Exception ex)
            {
                // Known failures are matched by their exact localized exception messages. Any
                // other message is shown as it is.
                switch (ex.Message)
                {
                    case "要求されたオブジェクトが見つかりません。\r\n": class_GalveVia_Aggregate.MsgBox_E("インポートできません。\r\n証明書ファイルが存在しません。\r\n"); break;
                    case "指定されたネットワーク パスワードが間違っています。\r\n": class_GalveVia_Aggregate.MsgBox_E("インポートできません。\r\nPIN(パスワード)が間違っています。\r\n"); break;
                    default: class_GalveVia_Aggregate.MsgBox_E("インポートできません。\r\n" + ex.Message); break;
                }
                return;
            }
            if (byteA_p12_file == null || byteA_p12_file.Length == 0)
            {
                VALMEVIO.class_GalveVia_Aggregate.MsgBox_W("電子証明書を正しく読み込めていません。");
                return;
            }
            var cls_HardEDI = new class_HardEDI("frm_PrivateCertImport.log");

            // フォルダ再作成
            VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(class_Path_And_Name.Dir.Certs, false, true, false);
            // The Certs folder is deleted and recreated, so p_cert.p12 is the only file in it when
            // bol_Set_p12 runs.
            VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(class_Path_And_Name.Dir.Certs, true);

            p_str_p12_Path = class_Path_And_Name.Dir.Certs + "p_cert.p12";
            VALMEVIO.class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(byteA_p12_file, p_str_p12_Path);

            str_PIN = txt_PIN.Text;

            txt_Result.Text = "インポート処理中です。しばらくお待ち下さい。";
            // Attached only now, so before an import the form closes without a prompt.
            this.FormClosing += new FormClosingEventHandler(frm_FormClosing);
            btn_Import.Enabled = false;
            btn_OpenDialog.Enabled = false;
            btn_Close.Enabled = true;

            txt_PIN.ReadOnly = true;

            dttb_Result = new DataTable();
            dttb_Result.Columns.Add("実行内容", typeof(string));
            dttb_Result.Columns.Add("実行結果", typeof(string));
            dttb_Result.Columns.Add("備考", typeof(string));

            // fn_Import_DoWork runs in the background. The lambda below runs when it finishes and
            // updates the form.
            VALMEVIO.class_GalveVia_Aggregate.bgw_Run(fn_Import_DoWork,
                (ss, ee) =>
                {
                    // The summary reports either success or the number of NG/Check rows, with a
                    // timestamp and the window title.
                    txt_Result.Text = string.Format("処理結果 {0}\r\n-----------------------------------------------------------------------\r\n{1}\r\n{2}(この画面)を閉じると、秘密鍵のインポート処理を終了します。\r\n", VALMEVIO.class_GalveVia_Aggregate.ToString7(DateTime.Now), p_int_ProbremCount == 0 ? "全て成功しました。" : VALMEVIO.class_GalveVia_Aggregate.ToStr(p_int_ProbremCount) + "件確認項目があります。", Text);
                    dgv_Result.DataSource = dttb_Result;
                    _splitContainer.Panel2Collapsed = false;

                    // 2段表示が可能なセルはDataSource後に設定しないと反映されない
                    dgv_Result.Columns["備考"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;

                    dgv_Result.fn_AutoSizeColumn("備考");
                    dgv_Result.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

                    dgv_Result.Columns["実行結果"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

                    dgv_Result.CurrentCell = null;

                    // The old fcDi_crsc is disposed here. It is rebuilt below after the border
                    // changes to Sizable.
                    fcDi_crsc.Dispose();

                    // Deletes the temporary copy of the .p12 written before the import.
                    class_GalveVia_Aggregate.bol_File_And_Directory_Delete(p_str_p12_Path, false, true, false);

                    cls_HardEDI.WriteMO(txt_Result.Text);

                    // From now on frm_FormClosing asks for confirmation instead of refusing to
                    // close.
                    p_bol_ImportEnd = true;
                    this.MaximizeBox = true;

                    txt_Result.ScrollBars = ScrollBars.Vertical;
                    txt_Result.WordWrap = true;
                    this.FormBorderStyle = FormBorderStyle.Sizable;
                    txt_Result.Text = VALMEVIO.class_GalveVia_Aggregate.TrimEnd(txt_Result.Text, "\r\n");
                    txt_Result.Select(0, 0);

                    fn_Initialize_fcDi_crsc();

                    // The 500 ms background wait delays fn_Resize_RunWorkerCompleted, which
                    // enlarges the form.
                    VALMEVIO.class_GalveVia_Aggregate.bgw_Run((sss, eee) => { Thread.Sleep(500); }, fn_Resize_RunWorkerCompleted, true);
                }, true);
        }

        /// <summary>
        /// インポート本体(バックグラウンド)：class_Share.bol_Set_p12 の結果を段階ごとに dttb_Result へ入れる
        /// </summary>
        void fn_Import_DoWork(object ss, DoWorkEventArgs ee)
        {
            class_Share.e_Set_p12_Result r;
            string str_Note = "";
            try
            {
                X509Certificate2 new_Cert = new X509Certificate2(byteA_p12_file, str_PIN);
                str_Note = string.Format("シリアルナンバー {0}\r\n有効期限 {1}", new_Cert.SerialNumber, VALMEVIO.class_GalveVia_Aggregate.ToString7(new_Cert.NotAfter));
                // The issuer O= value and an owner string built from the subject are passed on
                // together with the file path and PIN.
                r = class_Share.bol_Set_p12(p_str_p12_Path, str_PIN, dataChangeHakko(new_Cert.Issuer), dataChangeOwner(new_Cert.Subject));
            }
            catch (Exception ex)
            {
                // PINが違う(証明書を開けない)、発行機関・所有者が想定の形でない証明書など
                VALMEVIO.class_Developer_LorviDor.Console_Write(ex);
                // A CryptographicException (a wrong PIN or unreadable file) maps to
                // p12_PasswordError. Any other exception maps to p12_DataFileError, including a
                // subject that dataChangeOwner cannot parse.
                r = ex is System.Security.Cryptography.CryptographicException ? class_Share.e_Set_p12_Result.p12_PasswordError : class_Share.e_Set_p12_Result.p12_DataFileError;
                str_Note = ex.Message;
            }

            // 失敗した段階：0 ファイル/PIN、1 RSMail、2 証明書M、3 (なし)
            int int_Failed = r == class_Share.e_Set_p12_Result.Success_PublicKeyTransfer ? 3 : r == class_Share.e_Set_p12_Result.p12_RSMailError ? 1 : r < class_Share.e_Set_p12_Result.p12_DataFileError ? 2 : 0;
            string[] strA_Work = { "証明書ファイル・PINの確認", "RSMailへの登録・KEYMANAGEへの保存", "証明書M(自社)の書き換え" };
            for (int n = 0; n < strA_Work.Length; n++)
            {
                // Stages before int_Failed are OK and stages after it are None. The failed stage
                // is Check for Success_PublicKeyNotTransfer and NG otherwise. For p12_RSMailError
                // the rows are OK, NG, None, and the problem count becomes 1.
                e_Result e = n < int_Failed ? e_Result.OK : n > int_Failed ? e_Result.None : r == class_Share.e_Set_p12_Result.Success_PublicKeyNotTransfer ? e_Result.Check : e_Result.NG;
                if (e == e_Result.NG || e == e_Result.Check) p_int_ProbremCount++;
                // The failed stage's remark starts with the result name. Stage 0 also gets
                // str_Note, which holds the serial and expiry or the exception message.
                dttb_Result.Rows.Add(strA_Work[n], e.ToString(), (n == int_Failed ? r.ToString() + "\r\n" : "") + (n == 0 ? str_Note : ""));
            }
        }

        void fn_Resize_RunWorkerCompleted(object sss, RunWorkerCompletedEventArgs eee)
        {
            // A fixed size, applied after the import so the result grid has room.
            this.Size = new Size(650, 700);
        }

        /// <summary>
        /// The result-column values of dttb_Result, written through ToString.
        /// </summary>
        enum e_Result
        {
            OK,
            NG,
            Check,
            None
        }

        private void dgv_Result_Leave(object sender, EventArgs e)
        {
            // Clears the grid selection when focus leaves, so no row stays highlighted.
            dgv_Result.CurrentCell = null;
        }

        private void frm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (p_bol_ImportEnd)
            {
                // After the import, the form closes only if the user confirms.
                e.Cancel = !VALMEVIO.class_GalveVia_Aggregate.bol_MsgBox_OKCancel_Q("この画面を閉じますか？", null, MessageBoxIcon.Question);
            }
            else 
            {
                // While the import is running, closing is always refused.
                e.Cancel = true;
                VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("処理中です。完了までお待ち下さい。");
            }
        }

        private void btn_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        public static string dataChangeHakko(String recv)
        {
            String returnhakkomotoNM = "";
            int holdIndex = 0;
            int holdCommaIndex = 0;
            int conut = 0;
            //O ~ ,の間　切り出し
            holdIndex = recv.IndexOf("O=");
            holdCommaIndex = recv.IndexOf(",", holdIndex);
            conut = holdCommaIndex - holdIndex;
            // A comma must follow the O= value; with none, IndexOf returns -1 and Substring
            // throws.
            returnhakkomotoNM = recv.Substring(holdIndex + 2, conut - 2);

            return returnhakkomotoNM;
        }

        public static string dataChangeOwner(string recv)
        {
            String returnOwnerNM = "";
            String strCN = "";
            String strtmpA = "";
            String strtmpB = "";
            String strOUCPN = "OU=CPN-";
            String str9_14 = "";
            String strCPN = "";
            String strOUCompanyCode = "OU=CompanyCode-";
            String str9_24 = "";
            String strCC = "";
            String strE = "E=";
            String str0_2 = "";
            String strMail = "";
            String strSUM = "";
            int ArrayLen = 0;
            int i = 0;



            // 結果をリストで得る
            string[] results = recv.Split(',');
            // The subject is split on commas, and each part is trimmed before its prefix is
            // checked.
            ArrayLen = results.Length;
            strSUM = VALMEVIO.class_GalveVia_Aggregate.TRIM(results);
            for (i = 0; i < ArrayLen; i++) 
            {
                strtmpA = results[i];
                strtmpA = strtmpA.Trim();
                // A part shorter than three characters after trimming makes Substring throw.
                // fn_Import_DoWork catches that as p12_DataFileError.
                strtmpB = strtmpA.Substring(0, 3);
                //OUの場合
                if (strtmpB.Equals("OU="))
                {
                    if (results[i].Length > 7) 
                    {
                        strtmpA = results[i];
                        strtmpA = strtmpA.Trim();
                        // "OU=CPN-" is 7 characters; a matching part is kept whole and its prefix
                        // is removed later.
                        str9_14 = strtmpA.Substring(0, 7);

                        if (strOUCPN.Equals(str9_14)) 
                        {
                            strCPN = results[i];
                            strCPN = strCPN.Trim();
                        }
                    }

                    if (results[i].Length > 15)
                    {
                        strtmpA = results[i];
                        strtmpA = strtmpA.Trim();
                        // "OU=CompanyCode-" is 15 characters. A later matching part replaces an
                        // earlier one.
                        str9_24 = strtmpA.Substring(0, 15);

                        if (strOUCompanyCode.Equals(str9_24))
                        {
                            strCC = results[i];
                            strCC = strCC.Trim();
                        }
                    }
                }

                if (strtmpB.Equals("CN="))
                {
                    strCN = results[i];
                    strCN = strCN.Trim();
                }

                if (results[i].Length > 2)
                {
                    strtmpA = results[i];
                    strtmpA = strtmpA.Trim();
                    strtmpA = strtmpA.Substring(0, 2);
                    if (strE.Equals(strtmpA))
                    {
                        strMail = results[i];
                        strMail = strMail.Trim();
                    }
                }
            }

            int strCPNLen = strCPN.Length;
            int strCCLen = strCC.Length;
            int strMailLen = strMail.Length;

            if (strCPN != "")
            {
                returnOwnerNM = returnOwnerNM + strCC.Substring(15, strCCLen - 15) + " / " + strCPN.Substring(7, strCPNLen - 7) + " / " + strMail.Substring(2, strMailLen - 2);
            }
            else
            {
                returnOwnerNM = returnOwnerNM + strCC.Substring(15, strCCLen - 15) + " / " + strCN.Substring(3) + " / " + strMail.Substring(2, strMailLen - 2);
            }
            

            // The combined string is cut to its first 128 characters.
            if (returnOwnerNM.Length > 128)
            {
                strSUM = returnOwnerNM.Substring(0, 128);
            }
            else
            {
                strSUM = returnOwnerNM;
            }
            return strSUM;
        }
    }
}
