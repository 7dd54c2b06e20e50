// Stand-in for the COM type library Shell32 (Windows shell: Shell.NameSpace, Folder.ParseName, FolderItem.GetLink).
// Links are the shortcut files written by the IWshRuntimeLibrary stand-in.
using System.IO;

namespace Shell32
{
    public class Shell
    {
        public Folder NameSpace(object vDir) => Directory.Exists(vDir as string) ? new Folder((string)vDir) : null;
    }

    public class Folder
    {
        readonly string path;

        internal Folder(string path) { this.path = path; }

        public FolderItem ParseName(string bName) { string p = Path.Combine(path, bName); return File.Exists(p) || Directory.Exists(p) ? new FolderItem(p) : null; }
    }

    public class FolderItem
    {
        readonly string path;

        internal FolderItem(string path) { this.path = path; }

        // The link object of a shortcut file; throws for a file that is not one, as the shell does.
        public object GetLink => path.EndsWith(".lnk", System.StringComparison.OrdinalIgnoreCase) && File.Exists(path)
            ? new ShellLinkObject(path) : throw new System.NotImplementedException("Not a link: " + path);

        // The folder object of a folder item; null for a file.
        public object GetFolder => Directory.Exists(path) ? new Folder(path) : null;
    }

    public class ShellLinkObject
    {
        readonly IWshRuntimeLibrary.IWshShortcut link;

        internal ShellLinkObject(string path) { link = (IWshRuntimeLibrary.IWshShortcut)new IWshRuntimeLibrary.WshShell().CreateShortcut(path); }

        public string Path => link.TargetPath;
    }
}
