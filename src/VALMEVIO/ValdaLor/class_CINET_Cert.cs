/*
 * Wraps one X509 certificate, either read from a password-protected file or chosen from a
 * collection by the company code in its subject. When nothing loads, x509 stays null and
 * bol_Standby is false. The string properties then return empty strings and the dates return
 * DateTime.MinValue, so callers should check bol_Standby first. bol_cert_Export writes the
 * certificate as DER or as a one-certificate PKCS#7 bundle.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace ValdaLor
{
    /// <summary>
    /// CI-NET証明書 (X509) の情報
    /// </summary>
    public class class_CINET_Cert
    {
        public enum enum_CertExtensionType { der, p7b }

        private readonly X509Certificate2 x509;

        /// <summary>
        /// 証明書を読み込めたか
        /// </summary>
        public bool bol_Standby => x509 != null;

        public class_CINET_Cert() { }

        /// <summary>
        /// 証明書ファイル (.der / .p12) を読み込む
        /// </summary>
        /// <param name="bol_ErrorLog">読込失敗をログへ出すか</param>
        public class_CINET_Cert(string str_FilePath, string str_Password, bool bol_ErrorLog)
        {
            // Failures such as a missing file or a wrong password are swallowed and leave x509
            // null; they are logged only when bol_ErrorLog is true.
            try
            {
                x509 = new X509Certificate2(File.ReadAllBytes(str_FilePath), str_Password, X509KeyStorageFlags.Exportable);
            }
            catch (Exception ex)
            {
                if (bol_ErrorLog) VALMEVIO.class_Developer_LorviDor.Console_Write("class_CINET_Cert : " + str_FilePath, ex);
            }
        }

        /// <summary>
        /// 証明書の集まりから、会社コードの一致するもの(null なら先頭)を取る
        /// </summary>
        public class_CINET_Cert(X509Certificate2Collection x509s, string str_CompanyCode)
        {
            // A null company code takes the first certificate; otherwise the first one whose code
            // matches is taken. An empty collection or no match leaves x509 null.
            x509 = x509s.Cast<X509Certificate2>().FirstOrDefault(c => str_CompanyCode == null || str_CodeOf(c) == str_CompanyCode);
        }

        /// <summary>
        /// KEYMANAGE に置く証明書ファイルの名前。シリアルナンバーが無ければ null。
        /// </summary>
        public static string str_der_FileName(string str_SerialNumber)
            => string.IsNullOrWhiteSpace(str_SerialNumber) ? null : str_SerialNumber.Trim().ToUpper() + ".der";

        /// <summary>
        /// 標準企業コード : 所有者の "OU=CompanyCode-" に続く12桁
        /// </summary>
        private static string str_CodeOf(X509Certificate2 c) => Regex.Match(c.Subject, @"OU=CompanyCode-(\d{12})").Groups[1].Value;

        /// <summary>
        /// The code is the twelve digits after OU=CompanyCode- in the subject, so
        /// OU=CompanyCode-123456789012 yields 123456789012. A subject without that pattern yields
        /// an empty string.
        /// </summary>
        public string str_company_code => x509 == null ? "" : str_CodeOf(x509);
        public string str_mail_address => x509?.GetNameInfo(X509NameType.EmailName, false) ?? "";
        public string str_serial_number => x509?.SerialNumber ?? "";
        public string str_thumbprint => x509?.Thumbprint ?? "";
        public string str_issuer_all => x509?.Issuer ?? "";
        public string str_inner_all => x509?.Subject ?? "";
        public DateTime dtt_valid_from => x509?.NotBefore ?? DateTime.MinValue;
        public DateTime dtt_valid_To => x509?.NotAfter ?? DateTime.MinValue;
        public string str_publickey_algorithm => x509?.PublicKey.Oid.FriendlyName ?? "";

        #region - 証明書Mへ入れる値 -
        public string p_str_LocalDB_証明書発行機関 => str_issuer_all;
        public string p_str_LocalDB_所有者 => VALMEVIO.class_GalveVia_Aggregate.Left(str_inner_all, 128);
        public string p_str_LocalDB_証明書フィンガプリント => str_thumbprint;
        public string p_str_LocalDB_シリアルナンバー => str_serial_number;
        public string p_str_LocalDB_開始有効期限 => VALMEVIO.class_GalveVia_Aggregate.ToStringUSA3(dtt_valid_from);
        public string p_str_LocalDB_終了有効期限 => VALMEVIO.class_GalveVia_Aggregate.ToStringUSA3(dtt_valid_To);
        #endregion//証明書Mへ入れる値 -

        /// <summary>
        /// 証明書を "パス.拡張子" へ書き出す
        /// </summary>
        public bool bol_cert_Export(string str_Path, enum_CertExtensionType e_Type)
        {
            // Nothing is written when no certificate was loaded.
            if (x509 == null) return false;
            // The file name is the path plus the enum name, so C:\keys\cert with p7b becomes
            // C:\keys\cert.p7b. der writes RawData, p7b exports a one-item collection as PKCS#7,
            // and the result comes from class_Developer_LorviDor.Try.
            return VALMEVIO.class_Developer_LorviDor.Try(() => File.WriteAllBytes(str_Path + "." + e_Type,
                e_Type == enum_CertExtensionType.der ? x509.RawData : new X509Certificate2Collection(x509).Export(X509ContentType.Pkcs7)));
        }
    }
}
