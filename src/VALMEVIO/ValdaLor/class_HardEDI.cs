/*
 * Appends timestamped log lines to a file in the directory returned by
 * class_Path_And_Name.Dir.CreateHardEDI, using Shift JIS (code page 932), and can save extra text
 * files into that same directory. Every Write overload ends in WriteMO, which opens, appends to
 * and closes the file on each call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace ValdaLor
{
    /// <summary>
    /// 1回の実行のログ。HardEDI の下に実行ごとのフォルダを作り、その中へ書く。
    /// </summary>
    public class class_HardEDI
    {
        private static readonly Encoding enc_SJIS = Encoding.GetEncoding(932);

        /// <summary>
        /// 実行フォルダ (末尾は \)
        /// </summary>
        public string DirName { get; private set; }
        public string FileName { get; private set; }
        public string FullPath
        {
            // This is plain concatenation, so DirName must end with a separator.
            get { return DirName + FileName; }
            set
            {
                // Splits at the last slash or backslash, so C:\logs\run.log gives C:\logs\ and
                // run.log. A value with no separator gives i = -1, an empty DirName and the whole
                // value as FileName.
                int i = value.LastIndexOfAny(new[] { '\\', '/' });
                DirName = value.Substring(0, i + 1);
                FileName = value.Substring(i + 1);
            }
        }

        /// <summary>
        /// 既定のファイル名は起動したプログラム名 + ".log"
        /// </summary>
        public class_HardEDI() : this((Assembly.GetEntryAssembly()?.GetName().Name ?? "HardEDI") + ".log") { }

        public class_HardEDI(string str_FileName)
        {
            DirName = class_Path_And_Name.Dir.CreateHardEDI();
            FileName = str_FileName;
        }

        /// <summary>
        /// Prefixes the local time, to the millisecond, followed by a space.
        /// </summary>
        public void Write(string str_Text) => WriteMO(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") + str_Text);

        public void Write(string str_Format, params object[] args) => Write(string.Format(str_Format, args));

        /// <summary>
        /// 呼び出し元の行・メソッド・ファイル付き
        /// </summary>
        public void Write(string str_Text, int int_Line, string str_Member, string str_File, params object[] args)
            => Write(string.Format("{0}({1}) {2} : {3}", str_File.Substring(str_File.LastIndexOfAny(new[] { '\\', '/' }) + 1), int_Line, str_Member, args.Length == 0 ? str_Text : string.Format(str_Text, args)));

        /// <summary>
        /// 日時を付けずにそのまま書く
        /// </summary>
        public void WriteLMO(string str_Text, params object[] args) => WriteMO(args.Length == 0 ? str_Text : string.Format(str_Text, args));

        public void WriteMO(string str_Text) => File.AppendAllText(FullPath, str_Text + "\r\n", enc_SJIS);

        /// <summary>
        /// 実行フォルダへ別ファイルとして保存する
        /// </summary>
        public bool SaveText(string str_FileName, string str_Text, Encoding encoding = null)
        {
            try
            {
                // Writes beside the log file. A null text gives an empty file, and a null encoding
                // falls back to Shift JIS. Errors are logged and reported as false instead of
                // being thrown.
                File.WriteAllText(DirName + str_FileName, str_Text ?? "", encoding ?? enc_SJIS);
                return true;
            }
            catch (Exception ex)
            {
                VALMEVIO.class_Developer_LorviDor.Console_Write("SaveText", ex);
                return false;
            }
        }
    }
}
