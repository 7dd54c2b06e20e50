/*
 * Overwrites five .ini files in the connector folder under the install path read from the
 * local-machine registry, using text embedded as resources and encoded as Shift_JIS. If that
 * folder is missing, the run only logs that there was nothing to update. Each file's full content
 * is also copied into a per-run log, between start and end marker lines.
 */
using System;
using System.Text;
using System.Windows.Forms;


namespace Genecon_Setting
{
    class Program
    {
        static void Main(string[] args)
        {            
            // The 14-digit yyyyMMddHHmmss stamp gives each run in a different second its own log
            // file name; two runs in the same second would get the same name.
            string logName = "Genecon_Setting_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
            ValdaLor.class_HardEDI log = new ValdaLor.class_HardEDI(logName);
            string installPath;
            using (Microsoft.Win32.RegistryKey regkey_CSK = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\GarroBex Corp.\\JalleLio") )
            {
                // The registry key and value must exist, or this throws before any logging starts.
                installPath = regkey_CSK.GetValue("InstallPath").ToString();
            }

            // The connector folder existing is the only sign that it is installed. If it is
            // missing, nothing is written.
            if (!System.IO.Directory.Exists(installPath + "\\GeneCon\\212060000000"))
            {
                log.Write("---Genecon_Setting.exe iniファイル更新対象無し---");
                return;
            }
            System.Text.Encoding sjisEnc = System.Text.Encoding.GetEncoding("Shift_JIS");

            log.Write("---Genecon_Setting.exe iniファイル更新開始---");

            string str_InControl = Genecon_Setting.Properties.Resources.Input_Control;
            // Each file is overwritten (append false) in Shift_JIS. WriteLine adds a trailing
            // newline after the template text.
            System.IO.StreamWriter SW = new System.IO.StreamWriter(installPath + "\\GeneCon\\212060000000\\Input_Control.ini", false, sjisEnc);
            SW.WriteLine(str_InControl);
            SW.Close();
            // Logged after Close, so the log holds exactly the resource text, without the newline
            // that WriteLine added to the file.
            log.Write(str_InControl);

            // The remaining four files follow the same write, close and log steps. An exception in
            // any step stops the run, leaving earlier files already replaced and no end marker
            // logged.
            string str_MessageFlow = Genecon_Setting.Properties.Resources.Message_Flow;
            SW = new System.IO.StreamWriter(installPath + "\\GeneCon\\212060000000\\Message_Flow.ini", false, sjisEnc);
            SW.WriteLine(str_MessageFlow);
            SW.Close();
            log.Write(str_MessageFlow);

            string str_MessageInfo = Genecon_Setting.Properties.Resources.Message_Info;
            SW = new System.IO.StreamWriter(installPath + "\\GeneCon\\212060000000\\Message_Info.ini", false, sjisEnc);
            SW.WriteLine(str_MessageInfo);
            SW.Close();
            log.Write(str_MessageInfo);

            string str_Schedule = Genecon_Setting.Properties.Resources.Schedule;
            SW = new System.IO.StreamWriter(installPath + "\\GeneCon\\212060000000\\Schedule.ini", false, sjisEnc);
            SW.WriteLine(str_Schedule);
            SW.Close();
            log.Write(str_Schedule);

            string str_SoukanCheck = Genecon_Setting.Properties.Resources.Soukan_Check;
            SW = new System.IO.StreamWriter(installPath + "\\GeneCon\\212060000000\\Soukan_Check.ini", false, sjisEnc);
            SW.WriteLine(str_SoukanCheck);
            SW.Close();
            log.Write(str_SoukanCheck);

            log.Write("---Genecon_Setting.exe iniファイル更新終了---");
            return;
        }
    }
}
