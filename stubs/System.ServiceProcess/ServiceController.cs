// Stand-in for System.ServiceProcess.ServiceController (Windows Service Control Manager), which throws under Mono.
// Services are the keys under HKLM\SYSTEM\CurrentControlSet\Services\<name> in Mono's registry
// (values DisplayName, ImagePath; Mono keeps key names lower-cased, so an optional value ServiceName gives the
// name's own case). Start runs ImagePath (detached from the caller's console) and keeps the process id in the value ProcessId;
// the service is Running while that process lives. Only the members the product calls.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1, StartPending = 2, StopPending = 3, Running = 4, ContinuePending = 5, PausePending = 6, Paused = 7
    }

    public class ServiceController
    {
        const string ServicesKey = @"SYSTEM\CurrentControlSet\Services";

        readonly string key;

        ServiceController(string key) { this.key = key; }

        public string ServiceName => Value("ServiceName") as string ?? key;

        public string DisplayName => Value("DisplayName") as string ?? ServiceName;

        public static ServiceController[] GetServices(string machineName)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(ServicesKey))
                return k == null ? new ServiceController[0]
                    : k.GetSubKeyNames().Where(n => { using (var s = k.OpenSubKey(n)) return s.GetValue("ImagePath") != null; })
                       .Select(n => new ServiceController(n)).ToArray();
        }

        public ServiceControllerStatus Status => Process() != null ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;

        public void Start()
        {
            if (Process() != null) throw new InvalidOperationException($"Service {ServiceName} is already running.");
            string exe = Image(out string args) ?? throw new InvalidOperationException($"Service {ServiceName} has no ImagePath.");
            // A service has no console of its caller: sh gives it /dev/null as standard input and output and execs it
            // (the same process; a .exe through mono, as Mono's Process.Start runs one).
            string run = exe.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? "mono " : "";
            var p = System.Diagnostics.Process.Start(new ProcessStartInfo("/bin/sh",
                $"-c 'exec {run}\"$0\" \"$@\" </dev/null >/dev/null 2>&1' \"{exe.Replace('\\', '/')}\" {args}") { UseShellExecute = false });
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(ServicesKey + "\\" + key, true))
                k.SetValue("ProcessId", p.Id);
        }

        public void Stop()
        {
            Process p = Process() ?? throw new InvalidOperationException($"Service {ServiceName} is not running.");
            p.Kill();
            p.WaitForExit();
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            while (Status != desiredStatus) Thread.Sleep(250);
        }

        // ImagePath split into program and arguments: "C:\dir\x.exe" -a b  or  /dir/x -a b
        string Image(out string args)
        {
            string image = (Value("ImagePath") as string)?.Trim();
            args = "";
            if (string.IsNullOrEmpty(image)) return null;
            int end = image.StartsWith("\"") ? image.IndexOf('"', 1) : image.IndexOf(' ');
            if (end < 0) return image.Trim('"');
            args = image.Substring(end + 1).Trim();
            return image.Substring(0, end).Trim('"');
        }

        object Value(string name)
        {
            using (RegistryKey k = Registry.LocalMachine.OpenSubKey(ServicesKey + "\\" + key))
                return k?.GetValue(name);
        }

        // The process started by Start, while it lives (not a zombie, same program as ImagePath).
        Process Process()
        {
            if (!(Value("ProcessId") is int pid)) return null;
            try
            {
                string stat = File.ReadAllText($"/proc/{pid}/stat");
                if (stat.Substring(stat.LastIndexOf(')') + 2, 1) == "Z") return null;
                string cmd = File.ReadAllText($"/proc/{pid}/cmdline").Replace('\0', ' ');
                string exe = Path.GetFileName((Image(out _) ?? "").Replace('\\', '/'));
                return cmd.Contains(exe) ? System.Diagnostics.Process.GetProcessById(pid) : null;
            }
            catch (IOException) { return null; }
            catch (ArgumentException) { return null; }
        }
    }
}
