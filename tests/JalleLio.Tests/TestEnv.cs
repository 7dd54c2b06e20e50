using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace JalleLio.Tests
{
    /// <summary>
    /// run/test.sh が用意した実行フォルダ (JALLELIO_RUN) と、プログラムを README の起動コマンドで動かす手段
    /// </summary>
    static class TestEnv
    {
        public static readonly Encoding SJIS = Encoding.GetEncoding(932);

        public static string Repo
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "JalleLio.sln"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static string Run => Environment.GetEnvironmentVariable("JALLELIO_RUN") ?? Path.Combine(Repo, ".run-test");
        public static string Install => Path.Combine(Run, "JalleLio");

        /// <summary>
        /// 開いているダイアログやメッセージボックスの OK ボタンをマウスで押す (フォーカスに頼らない。無ければ何もしない)
        /// </summary>
        public static void ClickOk()
        {
            string script = "for w in $(xdotool search --onlyvisible --name '^OK$'); do set -- $(xwininfo -id $w | awk '/Absolute upper-left|Width:|Height:/ {print $NF}'); xdotool mousemove $(($1 + $3 / 2)) $(($2 + $4 / 2)) click 1; done";
            using (var p = Process.Start(new ProcessStartInfo("bash", "-c \"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
                p.WaitForExit();
        }

        /// <summary>
        /// run/start.sh でプログラムを起動し、終了コード・標準出力・標準エラーを返す
        /// </summary>
        public static (int code, string output, string error) Start(string program, params string[] args)
        {
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(Repo, "run", "start.sh") + "\" " + program + " " + string.Join(" ", Array.ConvertAll(args, a => "'" + a.Replace("'", "'\\''") + "'")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            psi.EnvironmentVariables["LANG"] = "C.UTF-8";
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(300000)) { p.Kill(); throw new TimeoutException(program); }
                return (p.ExitCode, output, err.Result);
            }
        }
    }
}
