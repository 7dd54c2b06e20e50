// Stand-in for SYVOTRO_M_MAIN.exe, the product's main program that SYVOTRO_M_LAUNCHER starts after login and
// activates when it already runs (not in this repository). It only shows a window saying it was started,
// with the arguments it was given.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SYVOTRO_M_MAIN
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Mono names another process after its runtime binary (/proc/<pid>/exe: mono-sgen), while the launcher
            // looks for a process whose name holds SYVOTRO_M_MAIN: so under Mono this program runs itself again
            // through a copy of the runtime named SYVOTRO_M_MAIN (made once, beside this exe).
            string str_Runtime = Process.GetCurrentProcess().MainModule.FileName;
            if (Type.GetType("Mono.Runtime") != null && Path.GetFileName(str_Runtime) != "SYVOTRO_M_MAIN")
            {
                string str_Copy = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SYVOTRO_M_MAIN");
                if (!File.Exists(str_Copy))
                {
                    string str_Temp = str_Copy + "." + Process.GetCurrentProcess().Id;
                    File.Copy(str_Runtime, str_Temp);
                    try { File.Move(str_Temp, str_Copy); } catch (IOException) { File.Delete(str_Temp); }
                }
                Process.Start(new ProcessStartInfo(str_Copy,
                    string.Join(" ", new[] { typeof(Program).Assembly.Location }.Concat(args).Select(a => "\"" + a + "\"")))
                    { UseShellExecute = false });
                return;
            }

            Application.Run(new Form
            {
                Text = "SYVOTRO_M_MAIN",
                ClientSize = new System.Drawing.Size(360, 120),
                StartPosition = FormStartPosition.CenterScreen,
                Controls =
                {
                    new Label
                    {
                        Dock = DockStyle.Fill,
                        TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                        Text = "SYVOTRO_M_MAIN started.\r\nargs: " + (args.Length == 0 ? "(none)" : string.Join(" ", args))
                    }
                }
            });
        }
    }
}
