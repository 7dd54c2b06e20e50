using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace certficate_relation_repair
{
    /// <summary>
    /// Reads the own-company master (自社M) and the other-company master (他社M) and fills Mail with the
    /// company code and name. If a read fails, Mail gets the failure title and message instead.
    /// </summary>
    public class class_SuccessMailSend
    {
        ValdaLor.class_HardEDI log;

        string strC_MailTo => Properties.Settings.Default.strC_MailTo;

        public MailContent Mail { get; set; }

        /// <summary>自社M</summary>
        DataRow jisha = null;
        /// <summary>他社M</summary>
        DataTable tasha = null;

        /// <summary>
        /// Mail is created here, so its default title and placeholder values apply until a caller
        /// overwrites them.
        /// </summary>
        public class_SuccessMailSend(ValdaLor.class_HardEDI log = null)
        {
            if (log == null)
                log = new ValdaLor.class_HardEDI();
            else
                this.log = log;

            Mail = new MailContent();
        }

        public void SendMail()
        {
            if (!bol_Check())
                return;
        }

        /// <summary>
        /// マスタのチェック。
        /// </summary>
        /// <returns>true:正常終了</returns>
        private bool bol_Check()
        {
            //静的クラスを使用するにあたりコンソールアプリなどテーブル構成定義書が読み込まれていないアプリで使うのでここでカレントディレクトリを再取得
            VALMEVIO.class_GalveVia_Aggregate.p_CurrentDirectory = ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

            VALMEVIO.class_SQL c = new VALMEVIO.class_SQL(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString);

            // The aliases swap the send and receive servers, so the column 送信サーバー in the result
            // holds the table's 受信サーバー, and the other way round.
            string sql = @"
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
            DataTable dt = c.dttb_SQL_Select(sql);

            // A null table and an empty table are both treated as failure. Only the first row is
            // used, even when several companies other than '0' exist.
            if (dt == null || dt.Rows.Count == 0)
            {
                fn_CriticalError("自社Mの取得に失敗しました。", c.p_str_Error);
                return false;
            }
            else
                jisha = dt.Rows[0];

            Mail.CompanyCode = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["自社CD"]);
            Mail.CompanyName = VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha["自社名"]);

            // tasha is assigned before the check, so it keeps the returned table even when that
            // table is empty.
            dt = c.dttb_SQL_Select("select 他社CD, 他社証明書標準企業CD, 他社名, 他社メールアドレス from 他社M where 他社CD <> '0'");
            this.tasha = dt;
            if (dt == null || dt.Rows.Count == 0)
            {
                fn_CriticalError("他社Mの取得に失敗しました。", c.p_str_Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows an error dialog, then switches Mail to the failure title. The message becomes the
        /// given text, a line break and the SQL error text, which may be empty.
        /// </summary>
        private void fn_CriticalError(string str_Message, string Error = "")
        {
            VALMEVIO.class_GalveVia_Aggregate.MsgBox_E(str_Message + "\r\n" + "致命的なエラーです。" + "\r\nサンプルシステムズまでお問い合わせ下さい。");

            Mail.Title = Mail.failure_Title;
            Mail.Message = str_Message + "\r\n" + Error;
        }



        /// <summary>
        /// The report fields. The literal strings are placeholders that stay in the report unless a
        /// caller replaces them.
        /// </summary>
        public class MailContent
        {
            public MailContent()
            {
                Title = "JalleLio App実行完了報告";
                failure_Title = "JalleLio App実行失敗報告";
                RalsarenNo = "RalsarenNo";
                CompanyCode = "CompanyCode";
                CompanyName = "CompanyName";
                PC_Name = VALMEVIO.class_InformationGet.p_str_Get_ComputerName_NetBIOSName;
                UUID = VALMEVIO.class_InformationGet.p_str_Get_UUID;
                // Stays -2 unless a caller sets it.
                RecvCount = -2;
                AttachFilePaths = new List<string>();
            }

            public string Title { get; set; }

            public string failure_Title { get; set; }

            public string RalsarenNo { get; set; }

            public string CompanyCode { get; set; }

            public string CompanyName { get; set; }

            public string PC_Name { get; set; }

            public string UUID { get; set; }

            public string Message { get; set; }

            public List<string> AttachFilePaths;

            public int RecvCount { get; set; }
        }
    }
}
