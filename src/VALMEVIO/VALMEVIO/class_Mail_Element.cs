/*
 * Holds the mail settings that class_Mail inherits: a receive server (port 110 by default), a send
 * server (port 25) with its own SMTP login, the mail account, the sender address and a timeout in
 * seconds (30). Recv and Send are fixed objects whose fields are edited in place.
 */
namespace VALMEVIO
{
    /// <summary>
    /// メール設定 (受信/送信サーバー、アカウント、SMTP認証アカウント)
    /// </summary>
    public class class_Mail_Element
    {
        /// <summary>サーバー名とポート</summary>
        public class class_Server
        {
            public string Server { get; set; }
            public int PORT { get; set; }
        }

        /// <summary>SMTP認証のアカウント</summary>
        public class class_SMTP
        {
            public string Account { get; set; }
            public string Password { get; set; }
        }

        /// <summary>送信サーバー (SMTP認証アカウント付き)</summary>
        public class class_Send : class_Server
        {
            public class_SMTP SMTP { get; } = new class_SMTP();
        }

        /// <summary>受信サーバー (POP3)</summary>
        public class_Server Recv { get; } = new class_Server { PORT = 110 };
        /// <summary>送信サーバー (SMTP)</summary>
        public class_Send Send { get; } = new class_Send { PORT = 25 };

        /// <summary>メールアカウント (POP3)</summary>
        public string Account { get; set; }
        /// <summary>メールパスワード (POP3)</summary>
        public string Password { get; set; }
        /// <summary>メールアドレス (差出人)</summary>
        public string Address { get; set; }
        /// <summary>通信のタイムアウト (秒)</summary>
        public int TimeOut { get; set; } = 30;

        private bool bol_SMTP_Same;
        /// <summary>
        /// SMTP認証にメールアカウントを使う。true にした時点で Send.SMTP へ写し、送信時も Account/Password を使う。
        /// </summary>
        public bool p_bol_SMTP_Same
        {
            get { return bol_SMTP_Same; }
            set
            {
                bol_SMTP_Same = value;
                // Values are copied only at the moment the flag is set to true, so later changes
                // to Account or Password are not copied, though bol_Auth reads them directly while
                // the flag is set. Setting it to false leaves the copied values in Send.SMTP.
                if (value)
                {
                    Send.SMTP.Account = Account;
                    Send.SMTP.Password = Password;
                }
            }
        }
    }
}
