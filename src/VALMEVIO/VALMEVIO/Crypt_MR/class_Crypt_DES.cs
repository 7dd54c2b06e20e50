/*
 * Encrypts or decrypts bytes with DES in a single TransformFinalBlock call, using the 8-byte key
 * as both the key and the IV. The instance DES method wraps this around p_byteA_CryptTarget and
 * returns Base64 when encrypting or decoded text when decrypting.
 */
using System;
using System.Security.Cryptography;

namespace VALMEVIO.Crypt_MR
{
    public abstract partial class class_Crypt
    {
        /// <summary>
        /// DES暗号を取得/復号
        /// </summary>
        /// <param name="byteA_CryptTarget">暗号/復号対象バイト配列</param>
        /// <param name="Key">キー（8バイト）</param>
        /// <param name="e">暗号/復号の種類</param>
        /// <returns>結果のバイト配列</returns>
        public static byte[] _DES(byte[] byteA_CryptTarget, byte[] Key, e_ED_Type e)
        {
            if (byteA_CryptTarget == null) return null;
            // Any key length other than 8 bytes returns null instead of throwing.
            if (Key.Length != 8) return null;
            using (var des = new DESCryptoServiceProvider())
            {
                des.Key = Key;
                // The IV is the key itself, so the same key and input always produce the same
                // output.
                des.IV = Key;
                ICryptoTransform DES = null;
                if (e == e_ED_Type.Encrypt)
                    DES = des.CreateEncryptor();
                if (e == e_ED_Type.Decrypt)
                    DES = des.CreateDecryptor();
                try
                {
                    // The default padding is PKCS7, so 5 input bytes encrypt to one 8-byte block.
                    // Decrypting with the wrong key can fail the padding check; that lands in the
                    // catch and returns null.
                    return DES.TransformFinalBlock(byteA_CryptTarget, 0, byteA_CryptTarget.Length);
                }
                catch (Exception e2)
                {
                    class_Developer_LorviDor.Console_Write(e2);
                    return null;
                }
            }
        }
        /// <summary>
        /// 暗号化/複合化する(p_byteA_CryptTarget)
        /// </summary>
        /// <param name="Key">キー（8バイト）</param>
        /// <returns>暗号化のときはbase64文字列/複号のときは複号した文字列</returns>
        public string DES(byte[] Key)
        {
            if (e == e_ED_Type.Encrypt)
            {
                p_byteA_CryptTarget = _DES(p_byteA_CryptTarget, Key, e);
                return Convert.ToBase64String(p_byteA_CryptTarget);
            }
            if (e == e_ED_Type.Decrypt)
            {
                // Decrypt reads Base64 from the string side, which is how the byte constructor
                // stores it. The decrypted bytes then pass through the setter, so the returned
                // string is the plaintext decoded with p_Encoding.
                p_byteA_CryptTarget = Convert.FromBase64String(p_str_CryptTarget);
                p_byteA_CryptTarget = _DES(p_byteA_CryptTarget, Key, e);
                return p_str_CryptTarget;
            }
            return null;
        }
    }
}
