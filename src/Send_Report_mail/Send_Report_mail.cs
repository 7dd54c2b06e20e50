/*
 * Builds and sends an installer report mail as soon as the class is constructed. The constructor
 * formats the current time three ways and creates a log object and a class_SuccessMailSend that
 * uses it. It then fills in the mail's titles, and the body only for updates, and sends the mail.
 * Separate private checks scan log files in a directory for success markers and turn the result
 * into an exit_code. GetCodeMsg turns an exit_code into a Japanese label.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Smdn;
using VALMEVIO;

namespace Send_Report_mail
{
    public class Send_Report_mail
    {
        /// <summary>
        /// GetCode only ever yields _true or _false, so none of the checks here produce _none.
        /// </summary>
        private enum exit_code
        {
            _true = 0,
            _false = 1,
            _none = 2
        }
        private string dt { get; set; }
        private string dt1 { get; set; }
        private string dt2 { get; set; }
        class_SuccessMailSend sm;
        private exit_code GetCode(bool r) => r ? exit_code._true : exit_code._false;

        /// <summary>
        /// Any value outside the three members returns an empty string.
        /// </summary>
        private string GetCodeMsg(exit_code e)
        {

            switch (e)
            {
                case exit_code._true:
                    return "成功";
                case exit_code._false:
                    return "失敗";
                case exit_code._none:
                    return "未実行";
                default:
                    return "";

            }

        }

        /// <summary>
        /// The body message is set only when the first argument equals "UPDATE" exactly
        /// (case-sensitive); with no arguments or any other value, only the titles are filled in.
        /// </summary>
        public Send_Report_mail(string[] inst_kind)
        {
            dt = class_GalveVia_Aggregate.ToString4(DateTime.Now);
            dt2 = class_GalveVia_Aggregate.ToString5(DateTime.Now);
            dt1 = class_GalveVia_Aggregate.ToString6(DateTime.Now);
            int start = dt1.IndexOf("(");
            int last = dt1.IndexOf(")");
            // The result keeps the text from the first '(' through the first ')', brackets
            // included: "ab(cd)ef" gives start 2 and last 5, so Substring(2, 4) returns "(cd)".
            string dt_sub = dt1.Substring(start, last - start + 1);
            string[] macAdd = { "" };
            ValdaLor.class_HardEDI log = new ValdaLor.class_HardEDI();
            sm = new class_SuccessMailSend(log);
            sm.Mail.failure_Title = "【JalleLioインストーラ】実行報告rev" + ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.Version;
            if (inst_kind.Length > 0 && inst_kind[0].Equals("UPDATE"))
            {
             sm.Mail.Message = string.Format("JalleLio Version : {0}\r\n\r\n" +
                "             差分インストーラは終了しました。",
                ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.Version,
                0, 0, 0
);
            }
            sm.Mail.Title = "【JalleLioインストーラ】実行報告rev" + ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.Version;
            if (sm != null) sm.SendMail();

        }


        //差分用
        private exit_code _BackUp(string File_Max_Fullpath1)
        {
            // Returns _true as soon as a line of Log.txt in the given directory contains
            // ":backup:True". A missing file returns _false without reading anything.
            var check = false;
            if (File.Exists(File_Max_Fullpath1 + @"//Log.txt" ))
            {
                using (StreamReader reader = new StreamReader(File_Max_Fullpath1 + @"//Log.txt"))
                {
                    while (!reader.EndOfStream)
                    {
                        var str_Line = reader.ReadLine();
                        if (str_Line.Contains(":backup:True"))
                        {
                            if (str_Line != "")
                            {
                                check = true;
                                break;
                            }
                        }
                    }

                }
                return GetCode(check);
            }
            else
            {
                return GetCode(check);
            }
        }

        private exit_code _034(string File_Max_Fullpath1)
        {
            // Same line scan as _BackUp, but the marker is "_034:True".
            var check = false;
            if (File.Exists(File_Max_Fullpath1 + @"//Log.txt"))
            {
                using (StreamReader reader = new StreamReader(File_Max_Fullpath1 + @"//Log.txt"))
                {
                    while (!reader.EndOfStream)
                    {
                        var str_Line = reader.ReadLine();
                        if (str_Line.Contains("_034:True"))
                        {
                            if (str_Line != "")
                            {
                                check = true;
                                break;
                            }
                        }
                    }

                }
                return GetCode(check);
            }
            else
            {
                return GetCode(check);
            }
        }


        private exit_code _066(string File_Max_Fullpath1)
        {
            // Directory.GetFileSystemEntries throws if the directory does not exist. If no entries
            // match the pattern, the result is _false.
            var logs = Directory.GetFileSystemEntries(File_Max_Fullpath1, "20170807_DropCreateIndex_IX*.log");
            if (logs.Length == 0)
            {
                return GetCode(false);
            }
            // Max compares the full path strings, so the file with the greatest name among the
            // matches is read.
            var path = logs.Max();
            using (StreamReader sr = new StreamReader(path))
            {
                string content = sr.ReadToEnd();

                int int_CreatedCount = content.Count("作成結果:True");


                // The result is _true only when the marker occurs exactly twice. For example, 1 or
                // 3 occurrences both give _false.
                if (int_CreatedCount == 2)
                {
                    return GetCode(true);
                }
                else
                {
                    return GetCode(false);
                }
            }
        }


    }
}
