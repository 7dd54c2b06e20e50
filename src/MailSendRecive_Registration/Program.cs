/*
 * Runs RegAsm.exe from the current runtime's directory on a fixed DLL path through cmd.exe, and
 * saves what it prints to a log file. The log folder under the HardEDI path is prepared first,
 * because the log is only written after the process output has been read. Then the command line is
 * built, the process is started with standard output redirected, the output is read in full and
 * tidied, the log is written, and the program waits for the process to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace MailSendRecive_Registration
{
    class Program
    {
        static void Main()
        {
            string __strMailSendRecive = @"C:\JalleLio\MailSendRecive.dll";
            string __srtPath = @"C:\JalleLio\HardEDI";
            if (!File.Exists(__strMailSendRecive))
            {
                __strMailSendRecive = @"C:\JalleLio\MailSendRecive.dll";
                __srtPath = @"C:\JalleLio\HardEDI";
            }

            // ハードEDIパスがあるか存在チェック
            DirectoryUtils.SafeCreateDirectory(__srtPath);

            // ハードEDIパスに消費税パスがあるか存在チェック
            __srtPath = __srtPath + @"\shouhizei";
            DirectoryUtils.SafeCreateDirectory(__srtPath);

            // With the fixed paths the log lands at
            // C:\JalleLio\HardEDI\shouhizei\MailSendRecive_Registration.log.
            __srtPath = __srtPath + @"\MailSendRecive_Registration.log";

            // RegAsm.exeファイルのパス
            string __strRegAsmPath = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "RegAsm.exe");

            // 新規のプロセスを作成
            Console.WriteLine("[" + __strRegAsmPath + "]");
            Process __process = new Process();
            __process.StartInfo.FileName = __strRegAsmPath;

            StringBuilder __sb = new StringBuilder(128);

            // コマンドプロンプト呼び出し
            __process.StartInfo.FileName = "cmd.exe";

            __process.StartInfo.Verb = "runas";          // runasコマンド（管理者として実行）
            __process.StartInfo.UseShellExecute = false; // シェルを使用しない（これわからない）

            // コマンド指定してプロセス開始
            #region = 動く  =================================================
            string __strArguments = " /C " + __strRegAsmPath + " " + "\"" + __strMailSendRecive + "\"";
            #endregion = 動く =================================================

            // The DLL path is quoted because "JalleLio" contains a space. /C makes cmd exit when
            // RegAsm finishes.
            __process.StartInfo.Arguments = __strArguments;

            // 標準出力を取得（重要）
            __process.StartInfo.RedirectStandardOutput = true;

            __process.Start();

            // 実行結果を取得
            // パフォーマンス的に推奨される呼び方をするとデッドロックが発生する場合があるので）バッファーあふれを避けるため、
            // 出力ストリームの ReadToEnd を親プロセスの WaitForExit より先に呼び出す （ただし、これも場合による。絶対じゃない）
            // https://docs.microsoft.com/ja-jp/dotnet/api/system.diagnostics.processstartinfo.redirectstandardoutput?redirectedfrom=MSDN&view=net-5.0
            StreamReader __reader = __process.StandardOutput;
            // ReadToEnd blocks until cmd.exe closes its output, which happens when RegAsm ends.
            string __strOutput = __reader.ReadToEnd();
            // Only the exact sequence is rewritten, so "a\r\r\nb" becomes "a\nb", while a plain
            // "\r\n" stays as it is.
            __strOutput = __strOutput.Replace("\r\r\n", "\n");
            // WriteAllText replaces any earlier log, so only the latest run is kept.
            File.WriteAllText(__srtPath, __strOutput);

            // The exit code is not read, so a failed registration shows only in the logged output.
            __process.WaitForExit();

            // 開放
            __process.Close();
        }  ///end///Main///
    }
}
