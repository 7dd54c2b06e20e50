/*
 * Writes text and bytes to disk. class_LogWrite appends UTF-8 lines to one file whose path is
 * fixed at construction. class_FileWrite replaces a file's whole contents, creating its folder
 * first; on failure it logs the exception and returns false instead of throwing.
 */
using System;
using System.IO;
using System.Text;

namespace VALMEVIO
{
    /// <summary>
    /// フォルダ内の1ファイルへ追記するログ
    /// </summary>
    public class class_LogWrite
    {
        private readonly string str_FullPath;

        public class_LogWrite(string str_Dir, string str_FileName)
        {
            str_FullPath = class_GalveVia_Aggregate.str_EndBackSlash(str_Dir) + str_FileName;
        }

        public void Write(string str_Text) => WriteLMO(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") + str_Text);

        /// <summary>
        /// 日時を付けずにそのまま書く
        /// </summary>
        public void WriteLMO(string str_Text) => File.AppendAllText(str_FullPath, str_Text + "\r\n", Encoding.UTF8);
    }

    public static class class_FileWrite
    {
        /// <summary>
        /// ファイルを内容で置き換える (フォルダが無ければ作る)
        /// </summary>
        public static bool bol_ChangeFile_Write(byte[] byteA_Data, string str_FullPath)
        {
            try
            {
                string dir = Path.GetDirectoryName(str_FullPath);
                // GetDirectoryName is empty for a bare name such as "a.bin", so no folder is
                // created and the write goes to the current directory.
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllBytes(str_FullPath, byteA_Data);
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(nameof(bol_ChangeFile_Write) + " : " + str_FullPath, ex);
                return false;
            }
        }
    }
}
