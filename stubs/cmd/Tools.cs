// Stand-ins for the Windows commands that the product runs through cmd.exe to dump a machine's settings (get_settings):
// "reg query <key> [/s]", "find <text>", "systeminfo", "wmic <alias>" and "dxdiag /t <file>". Each prints facts it
// reads from this machine: the registry is Mono's (MONO_REGISTRY_PATH), the WMI classes come from the System.Management
// stand-in beside this cmd (/sys, /proc, /etc), the display facts from the X server (xdpyinfo).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace cmd
{
    /// <summary>
    /// Maps each command name, matched without regard to case, to a function that takes the words
    /// after it and returns the exit code; systeminfo and dxdiag share SystemFacts and Print. Only
    /// the commands and forms the get_settings dump uses are handled: reg accepts only query, and
    /// wmic only the aliases logicaldisk and csproduct.
    /// </summary>
    static class Tools
    {
        internal static readonly Dictionary<string, Func<string[], int>> Commands = new Dictionary<string, Func<string[], int>>(StringComparer.OrdinalIgnoreCase)
        {
            ["reg"] = Reg,
            ["find"] = Find,
            ["systeminfo"] = a => { Print(SystemFacts()); return 0; },
            ["wmic"] = Wmic,
            ["dxdiag"] = DxDiag,
        };

        // reg query <key> [/s]: the key's values and subkeys (with /s, every subkey's values, as reg prints them)
        static int Reg(string[] args)
        {
            if (args.Length < 2 || !args[0].Equals("query", StringComparison.OrdinalIgnoreCase))
            {
                Console.Error.WriteLine("ERROR: Invalid syntax.");
                return 1;
            }
            int sep = args[1].IndexOf('\\');
            string hive = (sep < 0 ? args[1] : args[1].Substring(0, sep)).ToUpperInvariant();
            RegistryKey root = hive == "HKEY_LOCAL_MACHINE" || hive == "HKLM" ? Registry.LocalMachine
                             : hive == "HKEY_CURRENT_USER" || hive == "HKCU" ? Registry.CurrentUser
                             : hive == "HKEY_CLASSES_ROOT" || hive == "HKCR" ? Registry.ClassesRoot
                             : hive == "HKEY_USERS" || hive == "HKU" ? Registry.Users : null;
            using (RegistryKey key = sep < 0 ? root : root?.OpenSubKey(args[1].Substring(sep + 1)))
            {
                if (key == null)
                {
                    Console.Error.WriteLine("ERROR: The system was unable to find the specified registry key or value.");
                    return 1;
                }
                Query(key, args[1], args.Skip(2).Any(a => a.Equals("/s", StringComparison.OrdinalIgnoreCase)));
            }
            return 0;
        }

        static void Query(RegistryKey key, string path, bool all)
        {
            Console.WriteLine();
            Console.WriteLine(path);
            foreach (string name in key.GetValueNames())
            {
                object v = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                string data = v is string[] m ? string.Join("\\0", m) : v is byte[] b ? string.Concat(b.Select(x => x.ToString("X2")))
                            : v is int || v is long ? "0x" + Convert.ToInt64(v).ToString("x") : v?.ToString();
                Console.WriteLine("    " + (name == "" ? "(既定)" : name) + "    " + TypeName(key.GetValueKind(name)) + "    " + data);
            }
            if (!all) Console.WriteLine();
            foreach (string sub in key.GetSubKeyNames())
            {
                if (!all) { Console.WriteLine(path + "\\" + sub); continue; }
                using (RegistryKey k = key.OpenSubKey(sub)) Query(k, path + "\\" + sub, true);
            }
        }

        static string TypeName(RegistryValueKind kind) =>
            kind == RegistryValueKind.String ? "REG_SZ" : kind == RegistryValueKind.ExpandString ? "REG_EXPAND_SZ"
            : kind == RegistryValueKind.DWord ? "REG_DWORD" : kind == RegistryValueKind.QWord ? "REG_QWORD"
            : kind == RegistryValueKind.MultiString ? "REG_MULTI_SZ" : kind == RegistryValueKind.Binary ? "REG_BINARY" : "REG_NONE";

        // find "<text>": the lines of the standard input that hold the text
        static int Find(string[] args)
        {
            // Options beginning with "/" are skipped and have no effect, so find /I still matches
            // case-sensitively here, unlike Windows find, where /I ignores case. With no search
            // text, First throws instead of printing find's parameter-format error.
            string text = args.First(a => !a.StartsWith("/"));
            bool found = false;
            for (string line; (line = Console.In.ReadLine()) != null;)
                if (line.Contains(text)) { Console.WriteLine(line); found = true; }
            return found ? 0 : 1;
        }

        // wmic <alias>: every instance of the alias's WMI class, one line each under a header of the property names
        static int Wmic(string[] args)
        {
            var aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["logicaldisk"] = "Win32_LogicalDisk", ["csproduct"] = "Win32_ComputerSystemProduct" };
            if (args.Length == 0 || !aliases.TryGetValue(args[0], out string cls))
            {
                Console.Error.WriteLine((args.Length == 0 ? "" : args[0]) + " - エイリアスが見つかりません。");
                return 1;
            }
            var rows = new ManagementClass(cls).GetInstances().Cast<ManagementBaseObject>()
                .Select(o => o.Properties.Cast<PropertyData>().ToDictionary(p => p.Name, p => p.Value?.ToString() ?? "")).ToList();
            string[] names = rows.SelectMany(r => r.Keys).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToArray();
            int[] widths = names.Select(n => rows.Select(r => r.TryGetValue(n, out string v) ? v.Length : 0).Concat(new[] { n.Length }).Max() + 2).ToArray();
            Console.WriteLine(string.Concat(names.Select((n, i) => n.PadRight(widths[i]))));
            foreach (var r in rows) Console.WriteLine(string.Concat(names.Select((n, i) => (r.TryGetValue(n, out string v) ? v : "").PadRight(widths[i]))));
            return 0;
        }

        // dxdiag /t <file>: this machine's system and display facts written to the file
        static int DxDiag(string[] args)
        {
            int t = Array.FindIndex(args, a => a.Equals("/t", StringComparison.OrdinalIgnoreCase));
            if (t < 0 || t + 1 >= args.Length) return 0;
            var display = new List<KeyValuePair<string, string>>();
            try
            {
                using (Process p = Process.Start(new ProcessStartInfo("xdpyinfo") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
                {
                    string[] keys = { "name of display", "vendor string", "vendor release number", "number of screens", "dimensions", "resolution", "depth of root window" };
                    foreach (string line in p.StandardOutput.ReadToEnd().Split('\n'))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && keys.Contains(line.Substring(0, colon).Trim())) display.Add(Fact(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
                    }
                    p.WaitForExit();
                }
            }
            catch (System.ComponentModel.Win32Exception) { }
            using (var w = new StreamWriter(args[t + 1]))
            {
                Console.SetOut(w);
                // Only these two sections are written, while Windows dxdiag /t writes further
                // sections such as sound and input devices.
                Console.WriteLine("------------------\nSystem Information\n------------------");
                Print(SystemFacts());
                Console.WriteLine("---------------\nDisplay Devices\n---------------");
                Print(display);
            }
            return 0;
        }

        static List<KeyValuePair<string, string>> SystemFacts()
        {
            ManagementBaseObject os = Instance("Win32_OperatingSystem"), cs = Instance("Win32_ComputerSystem"), cpu = Instance("Win32_Processor");
            return new List<KeyValuePair<string, string>>
            {
                Fact("ホスト名", Environment.MachineName),
                Fact("OS 名", os["Caption"]?.ToString()),
                Fact("OS バージョン", os["Version"]?.ToString()),
                Fact("システム製造元", cs["Manufacturer"]?.ToString()),
                Fact("システム モデル", cs["Model"]?.ToString()),
                Fact("システムの種類", RuntimeInformation.OSArchitecture.ToString().ToUpperInvariant() + "-based PC"),
                Fact("プロセッサ", cpu["NumberOfLogicalProcessors"] + " プロセッサ: " + cpu["Name"]),
                Fact("物理メモリの合計", Convert.ToUInt64(os["TotalVisibleMemorySize"]) / 1024 + " MB"),
                Fact("利用できる物理メモリ", Convert.ToUInt64(os["FreePhysicalMemory"]) / 1024 + " MB"),
            };
        }

        static ManagementBaseObject Instance(string cls) => new ManagementClass(cls).GetInstances().Cast<ManagementBaseObject>().First();

        static KeyValuePair<string, string> Fact(string name, string value) => new KeyValuePair<string, string>(name, value);

        // "name:" padded to 27 columns, then the value; a full-width character takes two columns
        static void Print(IEnumerable<KeyValuePair<string, string>> facts)
        {
            foreach (var f in facts) Console.WriteLine((f.Key + ":").PadRight(27 - f.Key.Count(c => c > 0xFF)) + f.Value);
        }
    }
}
