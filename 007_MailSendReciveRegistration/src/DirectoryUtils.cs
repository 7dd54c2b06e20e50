using System.IO;

namespace MailSendRecive_Registration
{
    public static class DirectoryUtils
    {
        /// <summary>
        /// フォルダが無ければ作る
        /// </summary>
        public static DirectoryInfo SafeCreateDirectory(string path) => Directory.Exists(path) ? new DirectoryInfo(path) : Directory.CreateDirectory(path);
    }
}
