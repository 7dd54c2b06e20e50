/*
 * Thin P/Invoke wrappers over two native libraries: EnCnt.DLL for certificate import and deletion
 * plus one password encrypt/decrypt pair, and CCCom.DLL for a second pair. Each public method
 * wraps its strings in StringBuilder and calls the native function. It catches every managed
 * exception, such as a missing DLL or entry point, logs it and returns a fallback instead of
 * throwing. Failures reach callers only as those fallback values, -4 or an empty string, through
 * the normal return.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using VALMEVIO;

namespace ValdaLor
{
    public class class_JalleLio_DLL_Declare
    {
        #region EnCnt.DLL

        /// <summary>
        /// StringBuilder parameters are marshaled as writable ANSI buffers, since DllImport
        /// defaults to CharSet.Ansi.
        /// </summary>
        [DllImport("EnCnt.DLL")]
        static extern int fnEnCnt_Cert_OImpoert
        (
            StringBuilder strb_CertPath,
            StringBuilder strb_CompanyName
        );

        [DllImport("EnCnt.DLL")]
        static extern void fnEnCnt_Cert_Odelete
        (
            StringBuilder strb_CompanyName
        );

        [DllImport("EnCnt.DLL")]
        static extern void fnEnCnt_Config_EncPasswd
        (
            StringBuilder strb_PlainText,
            StringBuilder ref_strb_Encryption
        );

        [DllImport("EnCnt.DLL")]
        static extern void fnEnCnt_Config_DecPasswd
        (
            StringBuilder strb_Encryption,
            StringBuilder ref_strb_PlainText
        );

        [DllImport("CCCom.DLL")]
        static extern void fnCCCom_Password_Encrypt
        (
            StringBuilder strb_PlainText,
            StringBuilder ref_strb_Encryption
        );

        [DllImport("CCCom.DLL")]
        static extern void fnCCCom_Password_Decrypt
        (
            StringBuilder strb_Encryption,
            StringBuilder ref_strb_PlainText
        );


        #endregion

        /// <summary>
        /// 証明書の追加
        /// </summary>
        public static int int_Cert_Import(string str_CertPath, string str_CompanyName)
        {
            try
            {
                return fnEnCnt_Cert_OImpoert
                (
                    new StringBuilder(str_CertPath),
                    new StringBuilder(str_CompanyName)
                );
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("fn_Cert_Import", ex, null);
                // Returned when the call throws, for example when EnCnt.DLL cannot be loaded.
                return -4;
            }
        }

        /// <summary>
        /// 証明書の削除
        /// </summary>
        public static void fn_Cert_Delete(string str_CompanyName)
        {
            try
            {
                // The native function returns nothing, so success is not reported and a failure
                // shows only in the log.
                fnEnCnt_Cert_Odelete
                (
                    new StringBuilder(str_CompanyName)
                );
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("fn_Cert_Delete", ex, null);
            }
        }

        /// <summary>
        /// パスワードの暗号化
        /// </summary>
        public static string str_Encryption_C(string str_PlainText)
        {
            try
            {
                // The native function writes into this 256-character buffer, and ToString returns
                // what it wrote. The buffer's capacity is the only size limit, since the signature
                // passes no length.
                StringBuilder strb_Encryption = new StringBuilder(256);

                fnEnCnt_Config_EncPasswd(
                    new StringBuilder(str_PlainText),
                    strb_Encryption
                    );

                return strb_Encryption.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Encryption_C", ex, null);
                return "";
            }
        }

        /// <summary>
        /// パスワードの復号
        /// </summary>
        public static string str_Decryption_C(string str_Encryption)
        {
            try
            {
                // Uses the same 256-character output buffer as the encrypt side.
                StringBuilder strb_PlainText = new StringBuilder(256);

                fnEnCnt_Config_DecPasswd(
                    new StringBuilder(str_Encryption),
                    strb_PlainText
                    );

                return strb_PlainText.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Decryption_C", ex, null);
                return "";
            }
        }

        /// <summary>
        /// Follows the same pattern as str_Encryption_C but goes through CCCom.DLL, so _C and _S
        /// values come from different native routines.
        /// </summary>
        public static string str_Encryption_S(string str_PlainText)
        {
            try
            {
                StringBuilder strb_Encryption = new StringBuilder(256);

                fnCCCom_Password_Encrypt(
                    new StringBuilder(str_PlainText),
                    strb_Encryption
                    );

                return strb_Encryption.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Encryption_S", ex, null);
                return "";
            }
        }

        /// <summary>
        /// Decrypts through CCCom.DLL with the same buffer and fallback as str_Decryption_C.
        /// </summary>
        public static string str_Decryption_S(string str_Encryption)
        {
            try
            {
                StringBuilder strb_PlainText = new StringBuilder(256);

                fnCCCom_Password_Decrypt(
                    new StringBuilder(str_Encryption),
                    strb_PlainText
                    );

                return strb_PlainText.ToString();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_Decryption_S", ex, null);
                return "";
            }
        }
    }
}
