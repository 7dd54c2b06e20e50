/*
 * Provides AES-CBC encryption and decryption in two forms. _AES and the instance AES work on raw
 * byte arrays, while EncryptStringToBytes_Aes and DecryptStringFromBytes_Aes carry text through a
 * stream writer and reader. All of them share one layout: a freshly generated IV followed by the
 * ciphertext. Because of this, output from either encryptor can be split by either decryptor when
 * the key is the same. AesTestMain runs the string pair once as a round trip on the console.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace VALMEVIO.Crypt_MR
{
    public abstract partial class class_Crypt
    {
        /// <summary>
        /// AES暗号を作成/複号する
        /// </summary>
        /// <param name="byteA_CryptTarget">対象</param>
        /// <param name="Key">キー</param>
        /// <returns>結果のバイト配列</returns>
        public static byte[] _AES(byte[] byteA_CryptTarget, byte[] Key, e_ED_Type e)
        {
            // A null target returns null before the key is used. A mode that matches neither
            // branch below also ends with null, because both branches are skipped.
            if (byteA_CryptTarget == null) return null;
            byte[] byteA_rtn = null;
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                // The Aes Key setter accepts only 16, 24 or 32 bytes. Other lengths throw, and
                // since _AES has no catch, the exception reaches the caller.
                aes.Key = Key;
                aes.Mode = System.Security.Cryptography.CipherMode.CBC;
                ICryptoTransform transform = null;
                if (e == e_ED_Type.Encrypt)
                {
                    // Each call generates a new IV, so encrypting the same bytes twice gives
                    // different output. The IV is kept for the prefix written below.
                    aes.GenerateIV();
                    byte[] iv = aes.IV;
                    transform = aes.CreateEncryptor(aes.Key, aes.IV);
                    using (var mstr = new MemoryStream())
                    using (var cs = new CryptoStream(mstr, transform, CryptoStreamMode.Write))
                    {
                        //文字列に変換せず、バイト配列のまま暗号化する
                        cs.Write(byteA_CryptTarget, 0, byteA_CryptTarget.Length);
                        // FlushFinalBlock writes the last block with its padding (PKCS7 by
                        // default), so the MemoryStream holds the complete ciphertext before
                        // ToArray copies it.
                        cs.FlushFinalBlock();
                        byteA_rtn = mstr.ToArray();
                        //あとで複合するためにIVを結合
                        byte[] byte_Temp = new byte[iv.Length + byteA_rtn.Length];
                        // The result is laid out as IV then ciphertext. For a 10-byte input,
                        // padding gives 16 ciphertext bytes, and the returned array is 16 + 16 =
                        // 32 bytes.
                        Array.Copy(iv, 0, byte_Temp, 0, iv.Length);
                        Array.Copy(byteA_rtn, 0, byte_Temp, iv.Length, byteA_rtn.Length);
                        byteA_rtn = byte_Temp;
                    }
                }
                if (e == e_ED_Type.Decrypt)
                {
                    // The IV length is BlockSize / 8 = 128 / 8 = 16 bytes, matching the prefix the
                    // encrypt branch writes. Input shorter than 16 bytes makes the cipherText
                    // length negative, and the allocation throws.
                    byte[] iv = new byte[aes.BlockSize / 8];
                    byte[] cipherText = new byte[byteA_CryptTarget.Length - iv.Length];
                    // This Array.Copy overload starts at index 0, so the first 16 bytes become the
                    // IV. The next line takes everything from index 16 on as ciphertext.
                    Array.Copy(byteA_CryptTarget, iv, iv.Length);
                    Array.Copy(byteA_CryptTarget, iv.Length, cipherText, 0, cipherText.Length);
                    aes.IV = iv;
                    transform = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (var mstr = new MemoryStream(cipherText))
                    using (var cs = new CryptoStream(mstr, transform, CryptoStreamMode.Read))
                    using (var mstr_Plain = new MemoryStream())
                    {
                        // Reading through the CryptoStream decrypts and removes the padding. A
                        // wrong key or altered data can fail the padding check and throw from here
                        // to the caller.
                        cs.CopyTo(mstr_Plain);
                        byteA_rtn = mstr_Plain.ToArray();
                    }
                }
            }
            return byteA_rtn;
        }
        /// <summary>
        /// 指定したKeyでAES暗号を作成/複号
        /// </summary>
        /// <param name="Key">キー</param>
        public void AES(byte[] Key) { p_byteA_CryptTarget = _AES(p_byteA_CryptTarget, Key, e); }

        /// <summary>
        /// Demonstrates the string helpers. A random 16-byte key selects AES-128; the text is
        /// encrypted, printed as Base64, decrypted back and printed, and then the method waits for
        /// a key press. Any exception is printed rather than rethrown.
        /// </summary>
        protected static void AesTestMain()
        {
            try
            {
                string original = "Here is some data to encrypt!";
                using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                {
                    byte[] Key = new byte[16];
                    rng.GetBytes(Key);
                    byte[] encrypted = EncryptStringToBytes_Aes(original, Key);
                    string roundtrip = DecryptStringFromBytes_Aes(encrypted, Key);
                    Console.WriteLine("Original:   {0}", original);
                    Console.WriteLine("Encrypted (b64-encode): {0}", Convert.ToBase64String(encrypted));
                    Console.WriteLine("Round Trip: {0}", roundtrip);
                    Console.ReadKey();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: {0}", e.Message);
            }
        }
        /// <summary>
        /// Encrypts text by writing it through a StreamWriter (UTF-8 by default) into the
        /// CryptoStream, then prefixes the generated IV in the same layout that _AES uses.
        /// </summary>
        protected static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key)
        {
            byte[] iv, encrypted;

            using (Aes aesAlg = Aes.Create())
            {
                aesAlg.Key = Key;
                aesAlg.GenerateIV();
                iv = aesAlg.IV;
                aesAlg.Mode = CipherMode.CBC;
                // ストリームを暗号化Encryptorに接続するために
                // Encyptor作成
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

                using (var msEncrypt = new MemoryStream())
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    // Disposing the writer flushes it and closes the CryptoStream, which writes
                    // the final padded block. ToArray is therefore called only after this block
                    // ends, and it still works on the closed MemoryStream.
                    using (var swEncrypt = new StreamWriter(csEncrypt))
                    {
                        //Write all data to the stream.
                        swEncrypt.Write(plainText);
                    }
                    encrypted = msEncrypt.ToArray();
                }
            }
            // あとで複合するためにIVを結合
            byte[] combinedIvCt = new byte[iv.Length + encrypted.Length];
            Array.Copy(iv, 0, combinedIvCt, 0, iv.Length);
            Array.Copy(encrypted, 0, combinedIvCt, iv.Length, encrypted.Length);
            return combinedIvCt;
        }
        /// <summary>
        /// Reverses EncryptStringToBytes_Aes: the first 16 bytes are taken as the IV, and the rest
        /// is decrypted and read back as text. Any failure is logged through Console_Write, and
        /// null is returned instead of throwing.
        /// </summary>
        protected static string DecryptStringFromBytes_Aes(byte[] cipherTextCombined, byte[] Key)
        {
            string plaintext = null;
            try
            {
                using (Aes aesAlg = Aes.Create())
                {
                    aesAlg.Key = Key;
                    // IVを取り出す
                    byte[] iv = new byte[aesAlg.BlockSize / 8];
                    byte[] cipherText = new byte[cipherTextCombined.Length - iv.Length];
                    Array.Copy(cipherTextCombined, iv, iv.Length);
                    Array.Copy(cipherTextCombined, iv.Length, cipherText, 0, cipherText.Length);
                    aesAlg.IV = iv;
                    aesAlg.Mode = CipherMode.CBC;
                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                    using (var msDecrypt = new MemoryStream(cipherText))
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using (var srDecrypt = new StreamReader(csDecrypt))
                    {
                        // ストリームから読み出すことで復号化します。
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
            }
            return plaintext;
        }
    }
}
