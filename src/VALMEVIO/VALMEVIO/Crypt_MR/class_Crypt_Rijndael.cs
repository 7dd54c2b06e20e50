/*
 * Encrypts or decrypts with Rijndael, using a key and IV both derived from a password, salt and
 * iteration count through Rfc2898DeriveBytes. The instance Rijndael method applies this to
 * p_byteA_CryptTarget the same way DES does. Because the derivation is deterministic, decryption
 * works only with the same password, salt and count that were used to encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace VALMEVIO.Crypt_MR
{
    public abstract partial class class_Crypt
    {
        /// <summary>
        /// パスワードから導出したキーでRijndael暗号を作成/複号する
        /// </summary>
        /// <param name="byteA_CryptTarget">対象</param>
        /// <param name="str_Password">パスワード</param>
        /// <param name="salt">ソルト</param>
        /// <param name="IterationCount">反復回数</param>
        /// <param name="e">暗号/復号の種類</param>
        /// <returns>結果のバイト配列</returns>
        public static byte[] _Rijndael(byte[] byteA_CryptTarget, string str_Password = null, byte[] salt = null, int IterationCount = 1000, e_ED_Type e = e_ED_Type.Decrypt)
        {
            // Missing arguments fall back to a fixed password and to the UTF-8 bytes of APP_Title
            // as the salt. Both are filled in before the null check on the target.
            str_Password = str_Password ?? "DEFAULT_PASSWORD_PLACEHOLDER";
            salt = salt ?? Encoding.UTF8.GetBytes(class_Developer_LorviDor.APP_Title);
            if (byteA_CryptTarget == null) return null;
            using (var rijndael = new RijndaelManaged())
            {
                // Rfc2898DeriveBytes rejects salts shorter than 8 bytes, and that exception is
                // thrown outside the try below.
                using (var deriveBytes = new Rfc2898DeriveBytes(str_Password, salt))
                {
                    deriveBytes.IterationCount = IterationCount;
                    // The key and IV come from one derived stream, in order. With the default
                    // 256-bit key and 128-bit block, bytes 0-31 form the key and bytes 32-47 form
                    // the IV, so swapping these two lines changes both values.
                    rijndael.Key = deriveBytes.GetBytes(rijndael.KeySize / 8);
                    rijndael.IV = deriveBytes.GetBytes(rijndael.BlockSize / 8);
                }
                ICryptoTransform transform = null;
                if (e == e_ED_Type.Encrypt)
                    transform = rijndael.CreateEncryptor();
                if (e == e_ED_Type.Decrypt)
                    transform = rijndael.CreateDecryptor();
                try
                {
                    // A wrong password, salt or count on decrypt can fail the padding check; the
                    // error is logged and null is returned.
                    return transform.TransformFinalBlock(byteA_CryptTarget, 0, byteA_CryptTarget.Length);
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
        /// <param name="str_Password">パスワード</param>
        /// <param name="salt">ソルト</param>
        /// <param name="IterationCount">反復回数</param>
        /// <returns>暗号化のときはbase64文字列/複号のときは複号した文字列</returns>
        public string Rijndael(string str_Password = null, byte[] salt = null, int IterationCount = 1000)
        {
            if (e == e_ED_Type.Encrypt)
            {
                p_byteA_CryptTarget = _Rijndael(p_byteA_CryptTarget, str_Password, salt, IterationCount, e);
                return Convert.ToBase64String(p_byteA_CryptTarget);
            }
            if (e == e_ED_Type.Decrypt)
            {
                // As in DES, Decrypt expects Base64 on the string side and leaves the decoded
                // plaintext there once the setter runs.
                p_byteA_CryptTarget = Convert.FromBase64String(p_str_CryptTarget);
                p_byteA_CryptTarget = _Rijndael(p_byteA_CryptTarget, str_Password, salt, IterationCount, e);
                return p_str_CryptTarget;
            }
            return null;
        }
    }
}
