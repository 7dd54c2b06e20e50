// Stand-in for the WMI provider behind System.Management: the instances of the Win32 classes the product reads
// (and the wmic stand-in in stubs/cmd lists),
// with values read from this Linux machine. A value the machine does not tell is null, as WMI gives it.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    /// <summary>
    /// Builds WMI-shaped property dictionaries from Linux files: one per ready drive for
    /// Win32_LogicalDisk and a single one for each of five other classes. Any other class name
    /// throws a ManagementException, where WMI serves many more classes. Values are read afresh on
    /// every call, and an empty or unreadable file gives null.
    /// </summary>
    static class Wmi
    {
        internal static List<Dictionary<string, object>> Instances(string className)
        {
            var p = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (className.Equals("win32_logicaldisk", StringComparison.OrdinalIgnoreCase))    // one instance a file system Mono lists
                return DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
                {
                    ["DeviceID"] = d.Name, ["Caption"] = d.Name, ["FileSystem"] = d.DriveFormat, ["VolumeName"] = d.VolumeLabel,
                    ["DriveType"] = (uint)(d.DriveType == DriveType.Removable ? 2 : d.DriveType == DriveType.Network ? 4 : d.DriveType == DriveType.CDRom ? 5 : 3),
                    ["Size"] = (ulong)d.TotalSize, ["FreeSpace"] = (ulong)d.TotalFreeSpace,
                }).ToList();
            switch (className.ToLowerInvariant())
            {
                case "win32_computersystemproduct":
                    p["UUID"] = Uuid();
                    p["Name"] = Read("/sys/class/dmi/id/product_name");
                    p["Vendor"] = Read("/sys/class/dmi/id/sys_vendor");
                    p["IdentifyingNumber"] = Read("/sys/class/dmi/id/product_serial");
                    break;
                case "win32_computersystem":
                    p["Name"] = Environment.MachineName;
                    p["Manufacturer"] = Read("/sys/class/dmi/id/sys_vendor");
                    p["Model"] = Read("/sys/class/dmi/id/product_name");
                    break;
                case "win32_bios":
                    p["SerialNumber"] = Read("/sys/class/dmi/id/product_serial");
                    break;
                case "win32_operatingsystem":
                    var os = (Read("/etc/os-release") ?? "").Split('\n').Select(l => l.Split(new[] { '=' }, 2)).Where(a => a.Length == 2)
                                                          .ToDictionary(a => a[0], a => a[1].Trim('"'));
                    os.TryGetValue("PRETTY_NAME", out string caption);
                    p["Caption"] = caption;
                    p["Version"] = Read("/proc/sys/kernel/osrelease");
                    p["BuildNumber"] = Read("/proc/sys/kernel/version");
                    p["SystemDrive"] = "/";
                    long btime = long.Parse(Lines("/proc/stat").First(l => l.StartsWith("btime ")).Substring(6));
                    p["LastBootUpTime"] = CimDate(DateTimeOffset.FromUnixTimeSeconds(btime).ToLocalTime());
                    var mem = Lines("/proc/meminfo").Select(l => l.Split(':')).ToDictionary(a => a[0], a => ulong.Parse(a[1].Trim().Split(' ')[0]));
                    p["TotalVisibleMemorySize"] = mem["MemTotal"];      // kB, as WMI
                    p["FreePhysicalMemory"] = mem["MemAvailable"];
                    p["TotalVirtualMemorySize"] = mem["MemTotal"] + mem["SwapTotal"];
                    p["FreeVirtualMemory"] = mem["MemAvailable"] + mem["SwapFree"];
                    p["SizeStoredInPagingFiles"] = mem["SwapTotal"];
                    p["FreeSpaceInPagingFiles"] = mem["SwapFree"];
                    p["TotalSwapSpaceSize"] = mem["SwapTotal"];
                    break;
                case "win32_processor":
                    var cpu = Lines("/proc/cpuinfo").Select(l => l.Split(new[] { ':' }, 2)).Where(a => a.Length == 2)
                                                    .Select(a => new { k = a[0].Trim(), v = a[1].Trim() }).ToList();
                    string name = cpu.FirstOrDefault(c => c.k == "model name")?.v ?? Read("/proc/sys/kernel/arch");
                    p["Name"] = p["Caption"] = p["Description"] = name;
                    // Every logical CPU is folded into this one instance, where WMI gives one
                    // Win32_Processor instance per processor socket.
                    p["DeviceID"] = "CPU0";
                    p["NumberOfLogicalProcessors"] = (uint)cpu.Count(c => c.k == "processor");
                    uint cores = (uint)Directory.GetDirectories("/sys/devices/system/cpu", "cpu*")
                        .Select(d => Read(d + "/topology/physical_package_id") + "/" + Read(d + "/topology/core_id")).Where(s => s != "/").Distinct().Count();
                    p["NumberOfCores"] = cores;
                    string mhz = cpu.FirstOrDefault(c => c.k == "cpu MHz")?.v;
                    string khz = Read("/sys/devices/system/cpu/cpu0/cpufreq/cpuinfo_max_freq");
                    p["MaxClockSpeed"] = khz != null ? (uint?)(uint.Parse(khz) / 1000) : mhz != null ? (uint?)(uint)double.Parse(mhz, Globalization.CultureInfo.InvariantCulture) : null;
                    // Cache sizes come from cpu0 alone, so a machine with several sockets still
                    // reports one CPU's cache.
                    p["L2CacheSize"] = Cache("2");
                    p["L3CacheSize"] = Cache("3");
                    break;
                default:
                    throw new ManagementException("Invalid class");
            }
            return new List<Dictionary<string, object>> { p };
        }

        // SMBIOS UUID where the firmware gives one, else the systemd machine id in UUID form; upper case as WMI.
        static string Uuid()
        {
            string id = Read("/sys/class/dmi/id/product_uuid") ?? Read("/etc/machine-id") ?? Read("/var/lib/dbus/machine-id");
            if (id == null) return null;
            if (id.Length == 32) id = id.Insert(20, "-").Insert(16, "-").Insert(12, "-").Insert(8, "-");
            return id.ToUpperInvariant();
        }

        // KB of the level's unified cache of cpu0, as WMI's L2CacheSize/L3CacheSize.
        static uint? Cache(string level)
        {
            const string dir = "/sys/devices/system/cpu/cpu0/cache";
            if (!Directory.Exists(dir)) return null;
            string size = Directory.GetDirectories(dir, "index*").Where(d => Read(d + "/level") == level).Select(d => Read(d + "/size")).FirstOrDefault();
            if (size == null) return null;
            uint n = uint.Parse(size.TrimEnd('K', 'M'));
            return size.EndsWith("M") ? n * 1024 : n;
        }

        static string CimDate(DateTimeOffset t) =>
            t.ToString("yyyyMMddHHmmss.ffffff") + (t.Offset < TimeSpan.Zero ? "-" : "+") + Math.Abs((int)t.Offset.TotalMinutes).ToString("000");

        static string Read(string path)
        {
            try { string s = File.ReadAllText(path).Trim(); return s.Length == 0 ? null : s; }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { return null; }
        }

        static IEnumerable<string> Lines(string path) => File.ReadAllLines(path);
    }
}
