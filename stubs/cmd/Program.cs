// Stand-in for cmd.exe (the Windows command processor), for "cmd.exe /C <program> [args]" only: runs the program
// with the arguments, its output going to cmd's own output, and ends with the program's exit code, as cmd /C does.
// A program that can't be started gives cmd's message on the error output and exit code 9009.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace cmd
{
    static class Program
    {
        static int Main(string[] args)
        {
            int c = Array.FindIndex(args, a => a.Equals("/C", StringComparison.OrdinalIgnoreCase));
            if (c < 0 || c + 1 >= args.Length) return 0;

            // Mono splits Arguments like a POSIX shell: quote each one, escaping \ and "
            string arguments = string.Join(" ", args.Skip(c + 2).Select(a => "\"" + a.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""));
            try
            {
                using (Process p = Process.Start(new ProcessStartInfo(args[c + 1], arguments) { UseShellExecute = false }))
                {
                    p.WaitForExit();
                    return p.ExitCode;
                }
            }
            catch (Win32Exception)
            {
                Console.Error.WriteLine("'" + args[c + 1] + "' は、内部コマンドまたは外部コマンド、");
                Console.Error.WriteLine("操作可能なプログラムまたはバッチ ファイルとして認識されていません。");
                return 9009;
            }
        }
    }
}
