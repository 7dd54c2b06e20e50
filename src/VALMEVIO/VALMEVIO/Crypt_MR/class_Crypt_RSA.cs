/*
 * Wraps RSACryptoServiceProvider, with PKCS#1 v1.5 padding, around the shared target. _RSA
 * performs the raw step from an XML key, and RSA(string) adds Base64 handling. The parameterless
 * and certificate overloads take the key from p_x509: the private key for Decrypt and the public
 * key for Encrypt. Failures are logged and turned into an empty array or null rather than
 * exceptions.
 */
using System;
using System.Security.Cryptography;

namespace VALMEVIO.Crypt_MR
{
    public abstract partial class class_Crypt
    {
        /// <summary>
        /// RSA暗号を作成/複号する
        /// </summary>
        /// <param name="byteA_CryptTarget">復号対象</param>
        /// <param name="str_XML_key">公開キー</param>
        /// <returns>結果のバイト配列</returns>
        public static byte[] _RSA(byte[] byteA_CryptTarget, string str_XML_key, e_ED_Type e)
        {
            // The result starts as an empty array, so a failure, or a mode matching neither
            // branch, returns zero bytes rather than null.
            byte[] byteA_RtnBytes = new byte[0];
            try
            {
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(str_XML_key);
                    if (e == e_ED_Type.Encrypt)
                        byteA_RtnBytes = rsa.Encrypt(byteA_CryptTarget, false);
                    if (e == e_ED_Type.Decrypt)
                        byteA_RtnBytes = rsa.Decrypt(byteA_CryptTarget, false);
                }
            }
            catch (Exception e2)
            {
                class_Developer_LorviDor.Console_Write(e2);
            }
            return byteA_RtnBytes;
        }
        /// <summary>
        /// 指定したKeyでRSA暗号を作成/複号
        /// PrivateKeyでの暗号化は現在非対応
        /// </summary>
        /// <param name="str_XML_key">公開キー</param>
        /// <returns>base64string</returns>
        public string RSA(string str_XML_key)
        {
#pragma warning disable CS0168
            try
            {
                if (e == e_ED_Type.Encrypt)
                {
                    p_byteA_CryptTarget = _RSA(p_byteA_CryptTarget, str_XML_key, e);
                    return Convert.ToBase64String(p_byteA_CryptTarget);
                }
                if (e == e_ED_Type.Decrypt)
                {
                    // A string side that is not valid Base64 makes FromBase64String throw into the
                    // catch below, which logs the error and returns null.
                    p_byteA_CryptTarget = Convert.FromBase64String(p_str_CryptTarget);
                    p_byteA_CryptTarget = _RSA(p_byteA_CryptTarget, str_XML_key, e);
                    return p_str_CryptTarget;
                }
            }
            catch (Exception e2)
            {
                class_Developer_LorviDor.Console_Write(e2);
            }
            return null;
#pragma warning restore CS0168
        }
        /// <summary>
        /// 複合であればPrivateKey/暗号であればPublicKeyから暗号化
        /// </summary>
        public string RSA()
        {
            bool bol_PrivateKey = (e == e_ED_Type.Decrypt);

            try
            {
                // ToXmlString(true) includes the private parameters. A missing certificate or
                // missing private key throws here, and the catch returns null.
                string XmlKey = bol_PrivateKey ? p_x509.PrivateKey.ToXmlString(true) : p_x509.PublicKey.Key.ToXmlString(false); //複号化のときはPrivate/暗号化のときはPublic
                return RSA(XmlKey);
            }
            catch (Exception e2)
            {
                class_Developer_LorviDor.Console_Write(e2);
                return null;
            }
        }
        public string RSA(string str_x509_Path, string str_x509_Password)
        {
            // The bool returned by Set_x509 is not checked. After a failed load, RSA() therefore
            // runs with whatever certificate p_x509 already held.
            Set_x509(str_x509_Path, str_x509_Password);
            return RSA();
        }
        public string RSA(byte[] byteA_x509, string str_x509_Password)
        {
            Set_x509(byteA_x509, str_x509_Password);
            return RSA();
        }
        /// <summary>
        /// Generates a new key pair of the provider's default size. The public XML carries only the
        /// modulus and exponent, while the private XML also carries the private parameters; both
        /// can be passed to _RSA as str_XML_key.
        /// </summary>
        private static void RSA_CreateKeys(out string publicKey, out string privateKey)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            publicKey = rsa.ToXmlString(false);
            privateKey = rsa.ToXmlString(true);
        }
    }
}
