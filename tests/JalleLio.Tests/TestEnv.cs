/*
 * Helpers shared by the tests: locating the repository and run folder, querying the local
 * database, and starting programs through run/start.sh. A private Xvfb display is optional, and OK
 * buttons on it can be clicked with xdotool. StartClickingOk ties these together: it opens a
 * Display, clicks OK once a second from a timer, runs the program, then disposes the timer before
 * the display. Start quotes every argument for bash, forces a UTF-8 locale, and gives the program
 * five minutes before killing it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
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
        /// <summary>
        /// Code page 932 is the Shift JIS encoding the ini and log files are written in.
        /// </summary>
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

        /// <summary>
        /// JALLELIO_RUN overrides the default .run-test folder inside the repository.
        /// </summary>
        public static string Run => Environment.GetEnvironmentVariable("JALLELIO_RUN") ?? Path.Combine(Repo, ".run-test");
        public static string Install => Path.Combine(Run, "JalleLio");

        /// <summary>試験用メールボックス (jallelio) の Maildir</summary>
        public static string Maildir => Path.Combine(Run, "mail", "mail", "jallelio", "Maildir");

        /// <summary>ローカルDBへの SQL (値はパラメータ @p0, @p1, ...)</summary>
        public static DataTable Sql(string sql, params object[] values) => Query(ValdaLor.class_Share.p_str_Local_JalleLio_ConnectionString, sql, values);

        public static DataTable Query(string connection, string sql, params object[] values)
        {
            using (var c = new SqlConnection(connection))
            using (var cmd = new SqlCommand(sql, c))
            {
                // Values bind in order as @p0, @p1 and so on. The adapter opens and closes the
                // connection itself.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                var t = new DataTable();
                new SqlDataAdapter(cmd).Fill(t);
                return t;
            }
        }

        /// <summary>
        /// プログラム専用の X 画面 (Xvfb)。他のテストの窓にキー・クリックを取られないようにする
        /// </summary>
        public sealed class Display : IDisposable
        {
            readonly Process xvfb;
            public readonly string Name;

            public Display()
            {
                // Starts at display 60 and skips any number whose socket or lock file already
                // exists, so displays in use are left alone.
                int n = 60;
                while (File.Exists("/tmp/.X11-unix/X" + n) || File.Exists("/tmp/.X" + n + "-lock")) n++;
                Name = ":" + n;
                xvfb = Process.Start(new ProcessStartInfo("Xvfb", Name + " -screen 0 1024x768x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardError = true });
                // Waits up to 100 × 100 ms (10 s) for the socket, then continues even if it never
                // appeared.
                for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++) System.Threading.Thread.Sleep(100);
            }

            public void Dispose()
            {
                if (!xvfb.HasExited) xvfb.Kill();
                xvfb.WaitForExit();
                // The number comes from Name, so ":61" gives the files X61 and .X61-lock.
                File.Delete("/tmp/.X11-unix/X" + Name.Substring(1));
                File.Delete("/tmp/.X" + Name.Substring(1) + "-lock");
            }
        }

        /// <summary>
        /// 開いているダイアログやメッセージボックスの OK ボタンをマウスで押す (フォーカスに頼らない。無ければ何もしない)
        /// </summary>
        public static void ClickOk(string display)
        {
            // For each visible window titled exactly OK, xwininfo gives left, top, width and
            // height in that order, and the mouse clicks the centre. For example, 100, 200, 80, 30
            // gives a click at 140, 215.
            string script = "for w in $(xdotool search --onlyvisible --name '^OK$'); do set -- $(xwininfo -id $w | awk '/Absolute upper-left|Width:|Height:/ {print $NF}'); xdotool mousemove $(($1 + $3 / 2)) $(($2 + $4 / 2)) click 1; done";
            var psi = new ProcessStartInfo("bash", "-c \"" + script + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["DISPLAY"] = display;
            using (var p = Process.Start(psi)) p.WaitForExit();
        }

        /// <summary>
        /// run/start.sh でプログラムを起動し、終了コード・標準出力・標準エラーを返す
        /// </summary>
        public static (int code, string output, string error) Start(string program, params string[] args) => Start(null, program, args);

        /// <summary>
        /// 専用の画面でプログラムを起動し、出てくるダイアログ・メッセージボックスを OK で閉じ続ける
        /// </summary>
        public static (int code, string output, string error) StartClickingOk(string program, params string[] args)
        {
            using (var display = new Display())
            using (new System.Threading.Timer(_ => ClickOk(display.Name), null, 2000, 1000))
                return Start(display.Name, program, args);
        }

        static (int code, string output, string error) Start(string display, string program, string[] args)
        {
            // Each argument is wrapped in single quotes, with an inner quote written as '\'' so
            // bash passes it unchanged. For example, it's becomes 'it'\''s'. The program name is
            // not quoted.
            var psi = new ProcessStartInfo("bash", "\"" + Path.Combine(Repo, "run", "start.sh") + "\" " + program + " " + string.Join(" ", Array.ConvertAll(args, a => "'" + a.Replace("'", "'\\''") + "'")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // The C.UTF-8 locale makes the script's output match the UTF-8 decoding set for
            // standard output.
            psi.EnvironmentVariables["LANG"] = "C.UTF-8";
            if (display != null) psi.EnvironmentVariables["DISPLAY"] = display;
            using (var p = Process.Start(psi))
            {
                // Standard error is read asynchronously while standard output is read to the end.
                // This way neither full pipe can stall the child.
                var err = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                // After 300000 ms (5 minutes) the process is killed, and the program name is
                // reported in a TimeoutException.
                if (!p.WaitForExit(300000)) { p.Kill(); throw new TimeoutException(program); }
                return (p.ExitCode, output, err.Result);
            }
        }
    }
}
