/*
 * Collects startup notifications as code and detail pairs and echoes each one to the console log.
 */
using System.Collections.Generic;

namespace ValdaLor
{
    /// <summary>
    /// 起動時の通知 (番号と詳細) を溜める
    /// </summary>
    public class class_t_notification_log
    {
        public List<KeyValuePair<int, string>> list_Notification = new List<KeyValuePair<int, string>>();

        public void Add(int int_Code, string str_Detail = null)
        {
            // Keeps insertion order and allows repeated codes and a null detail.
            list_Notification.Add(new KeyValuePair<int, string>(int_Code, str_Detail));
            VALMEVIO.class_Developer_LorviDor.Console_Write(string.Format("通知 {0} {1}", int_Code, str_Detail));
        }
    }
}
