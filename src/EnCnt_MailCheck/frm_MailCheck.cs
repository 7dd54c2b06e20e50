/*
 * Lists the messages held in Program.msgList, one row each with local received time, sender and
 * subject; the rows are rebuilt whenever the form becomes visible, so the view always matches the
 * list at that moment.
 */
using System;
using System.Windows.Forms;

namespace EnCnt_MailCheck
{
    /// <summary>
    /// 受信メール一覧 (Program.msgList: 受信日時・差出人・件名)
    /// </summary>
    public partial class frm_MailCheck : Form
    {
        public frm_MailCheck()
        {
            InitializeComponent();
        }

        // ShowDialog と Visible = true のどちらで表示されても、その時点の一覧を出す
        private void frm_MailCheck_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible) return;

            lsv_Mail.BeginUpdate();
            lsv_Mail.Items.Clear();
            if (Program.msgList != null)
            {
                foreach (MimeKit.MimeMessage mime in Program.msgList)
                {
                    // A null subject is shown as an empty cell rather than failing.
                    lsv_Mail.Items.Add(new ListViewItem(new string[] { mime.Date.LocalDateTime.ToString("yyyy/MM/dd HH:mm:ss"), mime.From.ToString(), mime.Subject ?? "" }));
                }
            }
            lsv_Mail.EndUpdate();
            this.Text = "JalleLio メール一覧 (" + lsv_Mail.Items.Count + "通)";
        }

        private void btn_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
