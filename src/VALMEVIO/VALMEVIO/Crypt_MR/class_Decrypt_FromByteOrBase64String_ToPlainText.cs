/*
 * Subclass of Crypt_MR.class_Crypt that takes either raw bytes or a Base64 string with an
 * encoding, passes both to the base constructor, and sets e to e_ED_Type.Decrypt.
 */
using System.Text;

namespace VALMEVIO
{
    /// <summary>
    /// バイト配列または Base64 文字列を復号する
    /// </summary>
    public class class_Decrypt_FromByteOrBase64String_ToPlainText : Crypt_MR.class_Crypt
    {
        public class_Decrypt_FromByteOrBase64String_ToPlainText(byte[] byteA_CryptTarget, Encoding _Encoding) : base(byteA_CryptTarget, _Encoding) { e = e_ED_Type.Decrypt; }
        public class_Decrypt_FromByteOrBase64String_ToPlainText(string str_Base64, Encoding _Encoding) : base(str_Base64, _Encoding) { e = e_ED_Type.Decrypt; }
    }
}
