// Stand-in for the COM type library IWshRuntimeLibrary (Windows Script Host: WScript.Shell shortcuts).
// A shortcut (.lnk) is written by Save as a small UTF-8 text file of Key=Value lines and read back by
// CreateShortcut on an existing file; it is not the Windows binary .lnk format.
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace IWshRuntimeLibrary
{
    [ProgId("WScript.Shell"), Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8")]
    public class WshShell
    {
        // Loads the shortcut's stored properties when the file exists; nothing is written until Save.
        public object CreateShortcut(string PathLink) => new IWshShortcut(PathLink);
    }

    public class IWshShortcut
    {
        internal IWshShortcut(string fullName)
        {
            FullName = fullName;
            if (!File.Exists(fullName)) return;
            var v = File.ReadAllLines(fullName, Encoding.UTF8).Select(l => l.Split(new[] { '=' }, 2)).Where(a => a.Length == 2)
                        .GroupBy(a => a[0]).ToDictionary(g => g.Key, g => g.First()[1]);
            TargetPath = v.TryGetValue(nameof(TargetPath), out string t) ? t : "";
            WorkingDirectory = v.TryGetValue(nameof(WorkingDirectory), out string w) ? w : "";
            Description = v.TryGetValue(nameof(Description), out string d) ? d : "";
        }

        public string FullName { get; }
        public string TargetPath { get; set; } = "";
        public string WorkingDirectory { get; set; } = "";
        public string Description { get; set; } = "";

        public void Save() =>
            File.WriteAllText(FullName, $"[Shortcut]\nTargetPath={TargetPath}\nWorkingDirectory={WorkingDirectory}\nDescription={Description}\n", new UTF8Encoding(false));
    }
}
