/*
 * Edits the ten notification recipient addresses kept in the MailTarget section of a fixed INI
 * file. The constructor loads Target1 to Target10 into numbered grid rows; saving validates every
 * non-blank address first, so one bad entry writes nothing.
 */
using System;
using System.Windows.Forms;
using VALMEVIO;

namespace EnCnt_MailCheck
{
    /// <summary>
    /// お知らせメールの送信先 (MailSetting.ini [MailTarget] Target1～Target10)
    /// </summary>
    public partial class frm_MailSettings : Form
    {
        private const string str_ini = @"C:\JalleLio\MailSetting.ini";
        private const int int_TargetCount = 10;

        public frm_MailSettings()
        {
            InitializeComponent();

            Program.IniFile ini = new Program.IniFile(str_ini);
            for (int i = 1; i <= int_TargetCount; i++)
            {
                dgv_Target.Rows.Add(i, ini["MailTarget", "Target" + i]);
            }
        }

        private void btn_Save_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited so its text is validated and saved.
            dgv_Target.EndEdit();
            foreach (DataGridViewRow row in dgv_Target.Rows)
            {
                // Convert.ToString turns an empty cell's null into an empty string before Trim;
                // blank addresses pass and are saved as empty values.
                string address = Convert.ToString(row.Cells[col_Address.Index].Value).Trim();
                if (address != "" && !Program.IsValidMailAddress(address))
                {
                    MessageBox.Show("メールアドレスが正しくありません。\r\n送信先" + row.Cells[col_No.Index].Value + " : " + address, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    dgv_Target.CurrentCell = row.Cells[col_Address.Index];
                    return;
                }
            }

            class_ini ini = new class_ini(str_ini, "MailTarget");
            foreach (DataGridViewRow row in dgv_Target.Rows)
            {
                // The key comes from the No column, so row No 3 writes Target3.
                ini.fn_setValue("Target" + row.Cells[col_No.Index].Value, Convert.ToString(row.Cells[col_Address.Index].Value).Trim());
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
