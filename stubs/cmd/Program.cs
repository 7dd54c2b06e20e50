// Stand-in for cmd.exe (the Windows command processor), for "cmd.exe /C <line>": a line of one program and its arguments
// runs that program, its output going to cmd's own output, and ends with the program's exit code, as cmd /C does.
// A program that can't be started gives cmd's message on the error output and exit code 9009.
// A line with a pipe or a redirection (| > >> <) is handed to /bin/sh. The Windows commands of Tools.cs run inside
// this cmd, alone or, in a line handed to /bin/sh, as shell functions that call this cmd again.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace cmd
{
    static class Program
    {
        static readonly string[] Operators = { "|", ">", ">>", "<" };

        static int Main(string[] args)
        {
            int c = Array.FindIndex(args, a => a.Equals("/C", StringComparison.OrdinalIgnoreCase));
            if (c < 0 || c + 1 >= args.Length) return 0;
            string[] line = args.Skip(c + 1).ToArray();

            if (line.Any(Operators.Contains))
            {
                string self = Sh(Assembly.GetExecutingAssembly().Location);
                string functions = string.Concat(Tools.Commands.Keys.Select(t => t + "() { mono " + self + " /c " + t + " \"$@\"; }; "));
                return Run("/bin/sh", new[] { "-c", functions + string.Join(" ", line.Select(a => Operators.Contains(a) ? a : Sh(a))) });
            }
            if (Tools.Commands.TryGetValue(line[0], out Func<string[], int> tool)) return tool(line.Skip(1).ToArray());
            return Run(line[0], line.Skip(1).ToArray());
        }

        static string Sh(string a) => "'" + a.Replace("'", "'\\''") + "'";

        static int Run(string program, string[] args)
        {
            // Mono splits Arguments like a POSIX shell: quote each one, escaping \ and "
            string arguments = string.Join(" ", args.Select(a => "\"" + a.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""));
            try
            {
                using (Process p = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }))
                {
                    p.WaitForExit();
                    return p.ExitCode;
                }
            }
            catch (Win32Exception)
            {
                Console.Error.WriteLine("'" + program + "' は、内部コマンドまたは外部コマンド、");
                Console.Error.WriteLine("操作可能なプログラムまたはバッチ ファイルとして認識されていません。");
                return 9009;
            }
        }
    }
}
