/*
 * Holds one mail account's settings: receive and send servers with their ports, login, address,
 * whether SMTP needs authentication, and a separate SMTP login pair.
 */
using System.Data.SqlClient;

namespace GalveVia
{
    public class class_Mail_Element
    {
        public string p_str_Recv_Server { get; set; }
        public int p_int_Recv_PORT { get; set; }
        public string p_str_Send_Server { get; set; }
        public int p_int_Send_PORT { get; set; }
        public string p_str_Account { get; set; }
        public string p_str_Password { get; set; }
        public string p_str_Address { get; set; }
        public bool p_bol_SMTP_Authentication { get; set; }

        private bool bol_SMTP_Same;
        public bool p_bol_SMTP_Same
        {
            get { return bol_SMTP_Same; }
            set
            {
                bol_SMTP_Same = value;
                // The copy is taken only at this moment, so set p_str_Account and p_str_Password
                // first; later edits to them don't reach the SMTP pair, and false leaves the pair
                // as is.
                if (value)
                {
                    p_str_SMTP_Account = p_str_Account;
                    p_str_SMTP_Password = p_str_Password;
                }
            }
        }
        public string p_str_SMTP_Account { get; set; }
        public string p_str_SMTP_Password { get; set; }
    }
}
