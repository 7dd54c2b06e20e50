/*
 * Loads the POP, SMTP, authentication and check-timer settings from MailCheck.ini into the
 * dialog's controls, and writes them back when Save is pressed. Passwords are decrypted with
 * str_Decryption_S on load and encrypted with str_Encryption_S on save. Reads go through
 * Program.IniFile and writes through class_ini. After writing, Save also pushes the POP server,
 * port and pop-up flag into static fields on Program, and restarts Program.form_timer if it
 * exists.
 */
using System;
using System.Windows.Forms;
using VALMEVIO;
using ValdaLor;

namespace EnCnt_MailCheck
{
    /// <summary>
    /// 新着メールチェックの設定 (MailCheck.ini [MailCheck] [MComp1] [Auth])
    /// </summary>
    public partial class frm_Settings : Form
    {
        /// <summary>
        /// Load and save both use this one path, so whatever Save writes is what the next dialog
        /// shows.
        /// </summary>
        private const string str_ini = @"C:\JalleLio\MailCheck.ini";

        public frm_Settings()
        {
            InitializeComponent();

            Program.IniFile ini = new Program.IniFile(str_ini);
            // dec_Value keeps the designer default when the key is missing, non-numeric or outside
            // the control's range.
            nud_Timer.Value = dec_Value(nud_Timer, ini["MailCheck", "Timer"]);
            // Only the exact text "ON" checks the box; Save writes back "ON" or "OFF".
            chk_PopUp.Checked = ini["MailCheck", "PopUp"] == "ON";

            txt_PopServer.Text = ini["MComp1", "PopServer"];
            nud_Port.Value = dec_Value(nud_Port, ini["MComp1", "Port"]);
            txt_Account.Text = ini["MComp1", "Account"];
            txt_Password.Text = class_JalleLio_DLL_Declare.str_Decryption_S(ini["MComp1", "Password"]);
            // Only "1" counts as on, here and for SSLCheck; Save writes "1" or "0".
            chk_PopSSL.Checked = ini["MComp1", "PopSSL"] == "1";
            chk_SSLCheck.Checked = ini["MComp1", "SSLCheck"] == "1";
            // Program: APOP は "0" か空で使わない、SMTP認証は "0" 以外で行う
            chk_APOP.Checked = ini["Auth", "APOP"] != "0" && ini["Auth", "APOP"] != "";

            txt_SmtpServer.Text = ini["MComp1", "SmtpServer"];
            nud_SmtpPort.Value = dec_Value(nud_SmtpPort, ini["MComp1", "SmtpPort"]);
            txt_SmtpAccount.Text = ini["MComp1", "SmtpAccount"];
            txt_SmtpPassword.Text = class_JalleLio_DLL_Declare.str_Decryption_S(ini["MComp1", "SmtpPassword"]);
            // If parsing fails, int_SmtpSSL is 0.
            int.TryParse(ini["MComp1", "SmtpSSL"], out int int_SmtpSSL);
            // An index outside the list falls back to 0. For example, "5" with three items selects
            // item 0.
            cmb_SmtpSSL.SelectedIndex = int_SmtpSSL >= 0 && int_SmtpSSL < cmb_SmtpSSL.Items.Count ? int_SmtpSSL : 0;
            // Any value other than "0" checks the box, including a missing or empty key.
            chk_SmtpAUTH.Checked = ini["MComp1", "SmtpAUTH"] != "0";
            cmb_VerifyAlgorithm.Text = ini["Auth", "VerifyAlgorithm"];
        }

        /// <summary>
        /// ini の数値 (無い・範囲外は既定値のまま)
        /// </summary>
        private static decimal dec_Value(NumericUpDown nud, string str_Value)
        {
            // With Minimum 1 and Maximum 60, "90" or "abc" returns the control's current value,
            // and "15" returns 15.
            return int.TryParse(str_Value, out int i) && i >= nud.Minimum && i <= nud.Maximum ? i : nud.Value;
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            // Calls with two arguments write the keys that the constructor reads from [MComp1].
            class_ini ini = new class_ini(str_ini, "MComp1");
            ini.fn_setValue("MailCheck", "Timer", (int)nud_Timer.Value);
            ini.fn_setValue("MailCheck", "PopUp", chk_PopUp.Checked ? "ON" : "OFF");

            ini.fn_setValue("PopServer", txt_PopServer.Text.Trim());
            ini.fn_setValue("Port", (int)nud_Port.Value);
            ini.fn_setValue("PopSSL", chk_PopSSL.Checked ? "1" : "0");
            ini.fn_setValue("SSLCheck", chk_SSLCheck.Checked ? "1" : "0");
            ini.fn_setValue("Account", txt_Account.Text.Trim());
            // Passwords are not trimmed, so leading and trailing spaces are encrypted and kept.
            ini.fn_setValue("Password", class_JalleLio_DLL_Declare.str_Encryption_S(txt_Password.Text));
            ini.fn_setValue("SmtpServer", txt_SmtpServer.Text.Trim());
            ini.fn_setValue("SmtpPort", (int)nud_SmtpPort.Value);
            // A SelectedIndex of -1 (nothing selected) is stored as -1, which the next load turns
            // into 0.
            ini.fn_setValue("SmtpSSL", cmb_SmtpSSL.SelectedIndex);
            ini.fn_setValue("SmtpAUTH", chk_SmtpAUTH.Checked ? "1" : "0");
            ini.fn_setValue("SmtpAccount", txt_SmtpAccount.Text.Trim());
            ini.fn_setValue("SmtpPassword", class_JalleLio_DLL_Declare.str_Encryption_S(txt_SmtpPassword.Text));

            ini.fn_setValue("Auth", "APOP", chk_APOP.Checked ? "1" : "0");
            ini.fn_setValue("Auth", "VerifyAlgorithm", cmb_VerifyAlgorithm.Text.Trim());

            // 常駐側の値を新しい設定にし、タイマーを新しい間隔(分)で掛け直す
            Program.popUp = chk_PopUp.Checked ? "ON" : "OFF";
            // Only the server, port and pop-up flag are pushed to Program. The other values reach
            // the resident side only through the ini file.
            Program.Server = txt_PopServer.Text.Trim();
            Program.Port = (int)nud_Port.Value;
            // If the timer has not been created, only the ini file changes.
            if (Program.form_timer != null)
            {
                Program.form_timer.Stop();
                // The field is in minutes and Interval is in milliseconds, so 5 minutes gives
                // 300000. Stopping before Start makes the new interval count from now.
                Program.form_timer.Interval = (int)nud_Timer.Value * 60000;
                Program.form_timer.Start();
            }

            // The caller can tell a save from a cancel by this result; Cancel closes without
            // writing anything.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
