/*
 * Holds the state that the algorithm methods share. This includes the value to process, kept both
 * as a string and as bytes, and the Encoding that links the two. It also holds the mode field
 * those methods branch on and an optional X509 certificate that RSA() uses. The two target
 * properties update each other through p_Encoding, so p_Encoding must be set before either
 * property is assigned, as both constructors do.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace VALMEVIO.Crypt_MR
{
    /// <summary>
    /// 暗号処理クラス
    /// </summary>
    public abstract partial class class_Crypt
    {
        #region 列挙

        public enum e_ED_Type
        {
            Encrypt,
            Decrypt,
        };

        /// <summary>
        /// AES, DES, RSA and Rijndael read this field to choose a direction. Until it is assigned,
        /// it holds Encrypt, the enum's zero value.
        /// </summary>
        protected e_ED_Type e;
        #endregion

        #region プロパティ
        /// <summary>
        ///  暗号処理に使用するエンコーディング
        /// </summary>
        public Encoding p_Encoding { get; set; }
        /// <summary>
        /// 暗号処理に使用する証明書
        /// </summary>
        public X509Certificate2 p_x509 { get; set; }

        /// <summary>
        /// Loads a certificate from a file. When a password is given, the Exportable flag is used
        /// so that RSA() can export the private key as XML. Any load error is logged and returns
        /// false, and p_x509 keeps its old value, because the assignment only happens after the
        /// constructor succeeds.
        /// </summary>
        public bool Set_x509(string str_Path, string str_Pass = null)
        {
            try
            {
                if (str_Pass == null)
                    p_x509 = new X509Certificate2(str_Path);
                else
                    p_x509 = new X509Certificate2(str_Path, str_Pass, X509KeyStorageFlags.Exportable);
                return true;
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
                return false;
            }
        }
        /// <summary>
        /// 暗号処理に使用する証明書をセットする
        /// </summary>
        /// <param name="byteA_data">証明書データ</param>
        /// <param name="str_Pass">証明書のパスワード</param>
        /// <returns>成功したときtrue</returns>
        public bool Set_x509(byte[] byteA_data, string str_Pass = null)
        {
            try
            {
                if (str_Pass == null)
                    p_x509 = new X509Certificate2(byteA_data);
                else
                    p_x509 = new X509Certificate2(byteA_data, str_Pass, X509KeyStorageFlags.Exportable);
                return true;
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
                return false;
            }
        }

        private string str_CryptTarget;
        /// <summary>
        /// インスタンスで定義した暗号、または複号される対象を取得、設定する
        /// </summary>
        public string p_str_CryptTarget
        {
            get { return this.str_CryptTarget; }
            set
            {
                this.str_CryptTarget = value;
                // Encoding with p_Encoding means a null value throws here. The byte side always
                // follows the most recently assigned string.
                byteA_CryptTarget = p_Encoding.GetBytes(value);
            }
        }
        private byte[] byteA_CryptTarget;
        /// <summary>
        /// インスタンスで定義した暗号、または複号される対象を取得、設定する
        /// </summary>
        public byte[] p_byteA_CryptTarget
        {
            get { return byteA_CryptTarget; }
            set
            {
                //暗号/複号に失敗したとき(null)は文字列もnullにする
                this.str_CryptTarget = value == null ? null : p_Encoding.GetString(value);
                byteA_CryptTarget = value;
            }
        }
        #endregion

        public class_Crypt(string str_CryptTarget, Encoding _Encoding = null)
        {
            if (_Encoding == null)
                p_Encoding = Encoding.UTF8;
            else
                p_Encoding = _Encoding;
            // This assignment goes through the property setter, which needs p_Encoding, so the
            // encoding is chosen first.
            p_str_CryptTarget = str_CryptTarget;
        }
        /// <summary>
        /// 暗号化/複号するバイト配列をプロパティにセット（暗号化バイト配列なら暗号化できる）
        /// </summary>
        /// <param name="byteA_CryptTarget">暗号対象</param>
        public class_Crypt(byte[] byteA_CryptTarget,Encoding _Encoding =null)
        {
            if (_Encoding == null)
                p_Encoding = Encoding.UTF8;
            else
                p_Encoding = _Encoding;
            // Unlike the string constructor, this one bypasses the setters and stores Base64 on
            // the string side; for example, {0x41, 0x42} becomes "QUI=". The Decrypt paths of DES,
            // RSA and Rijndael turn that string back into the same bytes with FromBase64String.
            this.byteA_CryptTarget = byteA_CryptTarget;
            str_CryptTarget = Convert.ToBase64String(byteA_CryptTarget);
        }

    }
}
