/*
 * Adds two helpers to class_GalveVia_Aggregate: a folder sync that forwards to CopyDirectory with
 * its last argument false, and an extension method that reads an attachment's content into a byte
 * array.
 */
namespace VALMEVIO
{
    public static partial class class_GalveVia_Aggregate
    {
        /// <summary>
        /// 移動元のファイルを移動先へ写す (移動先にだけあるものは消さない)
        /// </summary>
        public static void DirectorySynchronism(string str_Dir_From, string str_Dir_To, bool bol_NewerOnly) => CopyDirectory(str_Dir_From, str_Dir_To, bol_NewerOnly, false);

        /// <summary>
        /// 添付ファイルの中身 (転送エンコードを戻したもの) をバイト配列で取得
        /// </summary>
        public static byte[] ReadContentAsBinary_MR(this Smdn.Formats.Mime.AttachedFile attachedFile)
        {
            byte[] result = null;
            attachedFile.ReadContent(reader => result = reader.ReadBytes((int)reader.BaseStream.Length));
            return result;
        }
    }
}
