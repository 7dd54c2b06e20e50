using System.IO;

namespace MailSendRecive_Registration
{
    public static class DirectoryUtils
    {
        /// <summary>
        /// フォルダが無ければ作る (区切りはこの OS のもの: Mono の Directory.Exists/CreateDirectory は相対パスの「\」を区切りと見ない)
        /// </summary>
        public static DirectoryInfo SafeCreateDirectory(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            return Directory.Exists(path) ? new DirectoryInfo(path) : Directory.CreateDirectory(path);
        }
    }
}
