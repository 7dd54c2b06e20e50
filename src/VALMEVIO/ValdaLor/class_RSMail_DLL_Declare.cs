/*
 * Wraps native RSMail, CLContract and ETDLL entry points with P/Invoke declarations and managed
 * helpers, and runs a mail-processing pipeline on top of them. Each RSMail call goes through
 * error_Include.RSMAIL_Execute. That method can run RSMailInit first, turns the native int status
 * into null on success or into text on failure, and reads the error struct from unmanaged memory
 * owned by that error_Include instance. cinetMailReceiveAndSave fetches mail over POP3 using
 * settings from 自社M, stores each message on disk and in t_mail_breakdown, copies it to the fixed
 * receive file "1", and calls cinetFunc for it. cinetFunc turns that file into second, third and
 * Loc/Ack stage files, parses them into INF/DAT text and table rows, and produces an
 * acknowledgement file. Stage files move between the shared Temp folder and a per-run EDI folder,
 * so the steps must run in the order written.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using VALMEVIO;
using static VALMEVIO.db.MR;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace ValdaLor
{
    /// <summary>
    /// Static class with no fields. Steps pass data to each other only through native memory
    /// blocks, StringBuilders, files on disk and database rows.
    /// </summary>
    public static class class_RSMail_DLL_Declare
    {
        // '受信完了戻り値の一覧
        //'#define     RESULT_STATUS_SUCCESS       ( 0 )           // 受信が完了しました。（処理の続行が可能です）
        //'#define     RESULT_STATUS_NO_MAIL       ( 1 )           // 受信対象のメールがありませんでした。（処理の続行が可能です）
        //'#define     RESULT_STATUS_FATAL_ERR     ( 2 )           // 受信処理中にエラーが発生しました。（処理の続行は不可能です）
        private enum e_Return
        {
            /// <summary>
            /// RSMAIL_Execute never produces this value itself; a native function would have to
            /// return -3 for it to appear, and then the default branch formats it as "
            /// Return:None".
            /// </summary>
            None = -3,
            /// <summary>
            /// Set by RSMAIL_Execute when the wrapped native call throws; that case returns only
            /// the exception message, with no " Return:" prefix.
            /// </summary>
            CS_NormalError = -2,
            /// <summary>
            /// Both catch blocks in RSMAIL_Execute map exceptions to CS_NormalError, so this value
            /// surfaces only as a raw native return of -4, formatted by the default branch.
            /// </summary>
            CS_AccessViolationException = -4,

            /// <summary>
            /// A native return of -1 is the only case in which RSMAIL_Execute reads the
            /// RSMAILERRINF block back from unmanaged memory and formats its three fields.
            /// </summary>
            RSMAIL_Error = -1,
            /// <summary>
            /// Mapped to a null result, which every caller in this class treats as success.
            /// </summary>
            Success = 0,
            /// <summary>
            /// Mapped to the literal string "1". Callers that only test for null therefore count
            /// "no mail" as a failure.
            /// </summary>
            NoMail = 1,
        }
        #region " Parameter "
        #region " ユーザ種別 "
        /// <summary>
        /// Values are cast to int and passed as the native nUserType argument. A is used for the
        /// default key lookup and the PKCS#12 import; B is used for company-specific key lookups.
        /// </summary>
        public enum nUserType
        {
            A = 1,		// USERTYPE_INSIDE// 管理者
            B = 2,		// USERTYPE_ENTERPRISE// 企業      
        }
        #endregion
        #region " 鍵管理領域種別 "
        /// <summary>USER管理</summary>
        public enum nCertArea
        {
            /// <summary>
            /// DeleteKey() passes A with an empty company name; DeleteKey(string) and
            /// RSMailImportPKCS7 pass B together with a company name.
            /// </summary>
            A = 1,		// ／CERTAREA_RSMAIL
            B = 2,		// ／CERTAREA_USER           
            C = 3,		// ／CERTAREA_ADMIN          
        }
        #endregion
        #endregion
        #region " 構造体・デリゲート "
        /// <summary>
        /// Layout read back from the error block by UseCppStruct.GetResult through
        /// Marshal.PtrToStructure. The field order must match the native structure, because
        /// marshaling follows declaration order.
        /// </summary>
        public struct RSMAILERRINF
        {
            /// <summary>
            /// These three fields become the " ErrCode:", " ErrMsg:" and " WinErr:" lines of the
            /// text that RSMAIL_Execute returns for a -1 status.
            /// </summary>
            public uint dwErrCode;
            public string lpErrMsg;
            public uint dwWinErr;
        }
        /// <summary>
        /// Ten string fields laid out in declaration order. If this struct is ever marshaled, that
        /// order fixes its native layout.
        /// </summary>
        public struct CERTIFICATEINFO
        {
            public string version;
            public string serialNumber;
            public string issuer;
            public string issuerName;
            public string validityStart;
            public string validityStop;
            public string subject;
            public string subjectName;
            public string subjectEmail;
            public string fingerprint;
        }
        /// <summary>
        /// Signature of the lambdas handed to RSMAIL_Execute. Each lambda wraps exactly one native
        /// call, and its int result is cast straight to e_Return.
        /// </summary>
        private delegate int dl_NotVoid();
        #endregion
        #region " RSMailInit 汎用Wrapper "
        /// <summary>
        /// RSMail 汎用Wrapper
        /// </summary>        
        [DllImport("RSMail.dll")]
        extern private static int RSMailInit
            (
                System.Text.StringBuilder lpIniDir,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Initialises the RSMail library, using the registry-provided install path as the ini
        /// directory. Returns null on success or error text from RSMAIL_Execute.
        /// </summary>
        public static string RSMailInit()
        {
            // Development trace through class_Developer_LorviDor.DosFLDM, written before the
            // native call.
            class_Developer_LorviDor.DosFLDM("Run.");
            // The using block allocates an RSMAILERRINF-sized unmanaged block for the native error
            // output and frees it when the block ends.
            using (error_Include oError = new error_Include())
            {
                // bol_AutoInit must stay false here. With the default true, RSMAIL_Execute would
                // call RSMailInit again before every call, and that would recurse without end.
                return oError.RSMAIL_Execute
                (
                    () =>
                        RSMailInit
                        (
                            new System.Text.StringBuilder(ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath),
                            ref oError.ptr
                        ), false
                );
            }
        }
        #endregion
        #region " CLContract "
        [DllImport("CONTRACT\\CLContract.dll", EntryPoint = "Init", CallingConvention = CallingConvention.Cdecl)]
        extern private static long CLContractInit
            (
                System.Text.StringBuilder InstallFolder,
                System.Text.StringBuilder WorkFolder,
                System.Text.StringBuilder EtradeFolder
            );
        #endregion
        #region " 動作検証 "
        /// <summary>
        /// Console smoke test. It clears the screen, prints a timestamp and the process bitness,
        /// then runs RSMailInit and prints 成功 or 失敗 followed by the returned error text.
        /// </summary>
        public static void 動作検証()
        {
            try
            {
                // Console.Clear throws when output is redirected or there is no console window.
                // The empty catch lets the test continue in those cases.
                System.Console.Clear();
            }
            catch { }
            System.Console.WriteLine("---Start------{0}-------", System.DateTime.Now.ToString("yyyy/M/d(ddd) HH:mm:ss.fffffff"));
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one. The process bitness must
            // match the bitness of the native DLLs being loaded.
            System.Console.WriteLine("実行プラットフォーム:{0}bit", System.IntPtr.Size == 4 ? "32" : "64");
            // Uses the same convention as RSMAIL_Execute: a null result means success, and any
            // other text is printed after 失敗 on a new line.
            Action<string, string> DllExecute = (str_FunctionName, str_Result) =>
            {
                System.Console.WriteLine();
                if (str_Result == null)
                    System.Console.WriteLine(str_FunctionName + ":成功");
                else
                    System.Console.WriteLine(str_FunctionName + ":失敗\r\n" + str_Result);
            };
            // Runs before the native call, so RSMailInit sees whatever working directory
            // class_Share.bol_SetCurrentDirectory sets.
            class_Share.bol_SetCurrentDirectory();
            DllExecute("RSMailInit", RSMailInit());
        }
        #endregion
        #region " その他 汎用Wrapper "
        [DllImport("RSMail.dll")]
        extern private static void RSMailEncryptPasswd(System.Text.StringBuilder lpPasswd, System.Text.StringBuilder lpCrypt);
        /// <summary>
        /// 平文パスワードをRSMail形式で暗号化する
        /// </summary>
        /// <param name="str_PlainText"></param>
        /// <returns></returns>
        public static string RSMailEncryptPasswd(string str_PlainText)
        {
            // Input longer than 36 as measured by LengthB is cut with LeftB to 36 before it
            // reaches the native encrypter.
            if (class_GalveVia_Aggregate.LengthB(str_PlainText) > 36)
                str_PlainText = class_GalveVia_Aggregate.LeftB(str_PlainText, 36);
            try
            {
                // Caller-allocated output buffer with capacity 121. The native function writes the
                // encrypted text into it, and ToString returns what was written up to the
                // terminator.
                System.Text.StringBuilder sb = new System.Text.StringBuilder(121);
                // The plain text is passed in a fresh StringBuilder, so the caller's string is
                // never handed to native code as a writable buffer.
                RSMailEncryptPasswd(new System.Text.StringBuilder(str_PlainText), sb);
                return sb.ToString();

            }
            catch (Exception oErr)
            {
                // Exceptions, such as a missing DLL or entry point, are logged and turned into an
                // empty string. An empty result can therefore mean either failure or an empty
                // encryption.
                class_Developer_LorviDor.Console_Write(oErr, MethodBase.GetCurrentMethod());
                return "";
            }
        }
        [DllImport("RSMail.dll")]
        extern private static void RSMailDecryptPasswd(System.Text.StringBuilder lpCrypt, System.Text.StringBuilder lpPasswd);
        /// <summary>
        /// RSMail形式で暗号化されたパスワードを復号する
        /// </summary>
        /// <param name="str_EncryptText"></param>
        /// <returns></returns>
        public static string RSMailDecryptPasswd(string str_EncryptText)
        {
            // Encrypted input is capped at 120 as measured by LengthB. The 121-character output
            // buffer below is one larger than this cap.
            if (class_GalveVia_Aggregate.LengthB(str_EncryptText) > 120)
                str_EncryptText = class_GalveVia_Aggregate.LeftB(str_EncryptText, 120);
            try
            {
                // Output buffer of capacity 121, into which the native decrypter writes the plain
                // text.
                System.Text.StringBuilder sb = new System.Text.StringBuilder(121);
                RSMailDecryptPasswd(new System.Text.StringBuilder(str_EncryptText), sb);
                return sb.ToString();

            }
            catch (Exception oErr)
            {
                // Same failure handling as RSMailEncryptPasswd: the exception is logged and "" is
                // returned.
                class_Developer_LorviDor.Console_Write(oErr, MethodBase.GetCurrentMethod());
                return "";
            }
        }
        #endregion
        #region " RSMailImportPKCS12 鍵証明書インポート(PKCS#12) "
        [DllImport("RSMail.dll")]
        extern private static int RSMailImportPKCS12
            (
                [MarshalAs(UnmanagedType.LPStr)] string lpPKCS12FileName,
                [MarshalAs(UnmanagedType.LPStr)] string lpPKCS12PassPhrase,
                int nUserType,
                [MarshalAs(UnmanagedType.LPStr)] string lpDivisionName,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Imports a PKCS#12 key file as user type A. On success it returns null; otherwise it
        /// returns error text. Pre-checks run in order: both arguments present, file exists, and
        /// the file opens as a certificate with the passphrase. Only then is the existing area-A
        /// key removed and the native import run.
        /// </summary>
        public static string RSMailImportPKCS12(string lpPKCS12FileName, string lpPKCS12PassPhrase)
        {
            #region " Init "
            // r is fixed to CS_NormalError, so every pre-check failure text starts with "
            // Return:CS_NormalError" followed by a newline.
            var r = e_Return.CS_NormalError;
            class_Standard_Instance.StringBuilder_MR sb = new class_Standard_Instance.StringBuilder_MR(" Return:" + r.ToString() + "\r\n");
            #endregion
            // Stops early when class_GalveVia_Aggregate.IsNullOrWhiteSpace rejects the file name
            // and passphrase pair.
            if (class_GalveVia_Aggregate.IsNullOrWhiteSpace(lpPKCS12FileName, lpPKCS12PassPhrase))
            {
                // ErrCode holds the source line number from a StackFrame created with file info.
                // Without debug symbols GetFileLineNumber returns 0, so the code is only
                // meaningful in builds shipped with symbols.
                sb.AppendLine(" ErrCode:{0}", new StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:ArgumentNullOrWhiteSpaceException");
                return sb.ToString();
            }

            #region " 生存確認 "
            // Checked before opening the certificate, so a missing file yields an
            // IOException-labelled message instead of a cryptographic one.
            if (!File.Exists(lpPKCS12FileName))
            {
                sb.AppendLine(" ErrCode:{0}", new StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:IOException");
                return sb.ToString();
            }
            #endregion
            #region " 生存確認 "
            try
            {
                // Opening the file as an X509Certificate2 proves that it parses and that the
                // passphrase is accepted. The object itself is not used afterwards.
                var cert = new X509Certificate2(lpPKCS12FileName, lpPKCS12PassPhrase);
                
            }
            catch (System.Security.Cryptography.CryptographicException oErr)
            {
                // A wrong passphrase or a non-PKCS#12 file lands here. The exception message is
                // appended after the fixed CryptographicException label.
                sb.AppendLine(" ErrCode:{0}", new StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:CryptographicException");
                sb.Append(" ErrMsg:" + oErr.Message);
                return sb.ToString();
            }
            catch (Exception oErr)
            {
                // Any other failure while opening reports only the exception type name.
                sb.AppendLine(" ErrCode:{0}", new StackFrame(0, true).GetFileLineNumber());
                sb.Append(" ErrMsg:" + oErr.GetType().ToString());
                return sb.ToString();
            }
            // Removes the current area-A default certificate before importing, so the import does
            // not sit beside an older key. The bool result is not checked.
            DeleteKey();
            #endregion
            using (error_Include oError = new error_Include())
            {
                // Runs with the default bol_AutoInit true, so RSMailInit is called again just
                // before the import.
                return oError.RSMAIL_Execute
                (
                    () =>
                        RSMailImportPKCS12
                        (
                            lpPKCS12FileName,
                            lpPKCS12PassPhrase,
                            (int)nUserType.A,
                            string.Empty,
                            ref oError.ptr
                        )
                );
            }
        }
        #endregion
        #region " RSMailImportPKCS7 鍵証明書インポート(PKCS#7) "
        [DllImport("RSMail.dll")]
        extern private static int RSMailImportPKCS7
            (
                [MarshalAs(UnmanagedType.LPStr)] string lpPKCS7FileName,
                int nCertArea,
                [MarshalAs(UnmanagedType.LPStr)] string lpCustomerName,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Imports a PKCS#7 certificate into area B under the customer name, after removing any
        /// default certificate stored under that name. bol_AutoInit controls only the
        /// re-initialisation before the import itself.
        /// </summary>
        public static string RSMailImportPKCS7(string lpPKCS7FileName, string lpCustomerName, bool bol_AutoInit = true)
        {
            // DeleteKey(string) makes its own RSMail calls, which always auto-initialise whatever
            // bol_AutoInit says.
            DeleteKey(lpCustomerName);            
            using (error_Include oError = new error_Include())
            {
                return oError.RSMAIL_Execute
                (
                    () =>
                        RSMailImportPKCS7
                        (
                            lpPKCS7FileName,
                            (int)nCertArea.B,
                            lpCustomerName,
                            ref oError.ptr
                        ), bol_AutoInit
                );
            }
        }
        #endregion
        #region " RSMailGetDefaultCert 鍵証明書情報取得 "
        /// <summary>
        /// Declared to list certificates by user type and customer name, with the chain passed in
        /// and the list returned through a StringBuilder reference.
        /// </summary>
        [DllImport("RSMail.dll")]
        extern private static int RSMailGetCertList
            (
                int nUserType,
                [MarshalAs(UnmanagedType.LPStr)] string lpCustomerName,
                System.Text.StringBuilder lpTreeChain,
                ref System.Text.StringBuilder lpCertList,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Declared to set the default certificate by chain and certificate ID for a user type and
        /// customer name.
        /// </summary>
        [DllImport("RSMail.dll")]
        extern private static int RSMailSetDefaultCert
            (
                int nUserType,
                [MarshalAs(UnmanagedType.LPStr)] string lpCustomerName,
                ref System.Text.StringBuilder lpTreeChain,
                ref System.Text.StringBuilder lpCertID,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// IntPtr variant of RSMailGetDefaultCert. DeleteKey uses it so that the chain and
        /// certificate ID stay in unmanaged buffers it can pass straight on to RSMailRemoveCert.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        extern private static int RSMailGetDefaultCert
            (
                int nUserType,
                [MarshalAs(UnmanagedType.LPStr)] string lpCustomerName,
                ref System.IntPtr lpTreeChain,
                ref System.IntPtr lpCertID,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// The same export bound a second time with StringBuilder references, so GetKeySerialNumber
        /// can read the certificate ID back as text.
        /// </summary>
        [DllImport("RSMail.dll", EntryPoint = "RSMailGetDefaultCert", CharSet = CharSet.Ansi)]
        extern private static int RSMailGetDefaultCert_StringBuilder
            (
                int nUserType,
                [MarshalAs(UnmanagedType.LPStr)] string lpCustomerName,
                ref System.Text.StringBuilder lpTreeChain,
                ref System.Text.StringBuilder lpCertID,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Reads the default certificate ID and returns the part after the first '#', with ':'
        /// removed and upper-cased. Example: an ID of "xyz#0a:1b:ff" gives "0A1BFF". It returns
        /// null when the native call reports anything but success, or when the ID contains no '#'.
        /// </summary>
        private static string GetKeySerialNumber(nUserType _nUserType, string str_CompanyName, bool bol_AutoInit = true)
        {
            string _str_Return = string.Empty;

            System.Text.StringBuilder _lpTreeChain = new System.Text.StringBuilder();
            System.Text.StringBuilder _lpCertID = new System.Text.StringBuilder();
            using (error_Include oError = new error_Include())
            {
                _str_Return = oError.RSMAIL_Execute
                (
                    () =>
                        RSMailGetDefaultCert_StringBuilder
                        (
                            (int)_nUserType,
                            str_CompanyName,
                            ref _lpTreeChain,
                            ref _lpCertID,
                            ref oError.ptr
                        ), bol_AutoInit
                );
            }
            // Any non-null status means failure here, including the "1" that RSMAIL_Execute
            // returns for the NoMail status.
            if (_str_Return != null)
                return null;

            _str_Return = _lpCertID.ToString();
            // IndexOf returns -1 when '#' is missing, which makes the position 0 and selects the
            // null branch. Otherwise the position points just past the '#'.
            int int_Position = _str_Return.IndexOf("#") + 1;
            return (int_Position == 0)
                ? null
                : _str_Return.Substring(int_Position).Delete(":").ToUpper();
        }
        /// <summary>
        /// 鍵情報からシリアルナンバーを返す
        /// </summary>
        /// <returns></returns>
        public static string GetKeySerialNumber(bool bol_AutoInit = true)
        {
            // Looks up the user-type-A default certificate with an empty company name.
            return GetKeySerialNumber(nUserType.A, string.Empty, bol_AutoInit);
        }
        /// <summary>
        /// 鍵情報からシリアルナンバーを返す
        /// </summary>
        /// <returns></returns>
        public static string GetKeySerialNumber(string str_CompanyName, bool bol_AutoInit = true)
        {
            // Looks up the user-type-B default certificate stored under the given company name.
            return GetKeySerialNumber(nUserType.B, str_CompanyName, bol_AutoInit);
        }
        #endregion
        #region " RSMailGetDefaultCert 鍵証明書情報取得 削除 "
        /// <summary>
        /// The chain and certificate ID pointers are passed by value: they are the buffers that
        /// RSMailGetDefaultCert filled just before.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        extern private static int RSMailRemoveCert
        (
            int nCertArea,
            [MarshalAs(UnmanagedType.LPStr)] string lpCustomerName,
            System.IntPtr lpTreeChain,
            System.IntPtr lpCertID,
            ref System.IntPtr lpErrInf
        );
        /// <summary>
        /// Removes the default certificate in one area. It allocates two 512-byte buffers, lets
        /// RSMailGetDefaultCert fill them, and passes them to RSMailRemoveCert. A failed lookup
        /// returns true without trying removal; otherwise the result is true only when the removal
        /// succeeds. Both buffers are freed on each return path.
        /// </summary>
        private static bool DeleteKey(nCertArea _nCertArea, string str_CompanyName)
        {
            class_Developer_LorviDor.DosFLDM("_nCertArea      : " + _nCertArea.ToString());
            class_Developer_LorviDor.DosFLDM("str_CompanyName : " + str_CompanyName);

            string _str_Return = string.Empty;

            // AllocHGlobal does not zero memory. The buffers hold meaningful data only after
            // RSMailGetDefaultCert has written into them.
            IntPtr _lpTreeChain = System.Runtime.InteropServices.Marshal.AllocHGlobal(512);
            IntPtr _lpCertID = System.Runtime.InteropServices.Marshal.AllocHGlobal(512);
            // Frees both unmanaged buffers. It is called on each of the two return paths, because
            // no try/finally surrounds them.
            Action oDispose = () =>
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_lpTreeChain);
                System.Runtime.InteropServices.Marshal.FreeHGlobal(_lpCertID);

            };



            using (error_Include oError = new error_Include())
            {
                // The area value is cast to int and passed as the user-type argument of
                // RSMailGetDefaultCert. Auto-initialisation runs first by default.
                _str_Return = oError.RSMAIL_Execute
                (
                    () =>
                        RSMailGetDefaultCert
                        (
                            (int)_nCertArea,
                            str_CompanyName,
                            ref _lpTreeChain,
                            ref _lpCertID,
                            ref oError.ptr
                        )
                );
         }
            // A failed lookup logs the status text and reports true, so callers such as the import
            // methods continue as if there were nothing to delete.
            if (_str_Return != null)
            {
                class_Developer_LorviDor.DosFLDM("r:" + _str_Return);
                oDispose();
                return true;
            }


            using (error_Include oError = new error_Include())
            {
                // Removal reuses the pointers filled by the lookup above; the explicit true
                // re-initialises RSMail before it.
                _str_Return = oError.RSMAIL_Execute
                (
                    () =>
                        RSMailRemoveCert
                        (
                            (int)_nCertArea,
                            str_CompanyName,
                            _lpTreeChain,
                            _lpCertID,
                            ref oError.ptr
                        ), true
                );
            }
            oDispose();
            return _str_Return == null;

        }
        /// <summary>
        /// 設定済みの鍵情報を削除する
        /// </summary>
        /// <returns></returns>
        public static bool DeleteKey()
        {
            // Area A with an empty company name, matching the default key used by the PKCS#12
            // import.
            return DeleteKey(nCertArea.A, string.Empty);
        }
        /// <summary>
        /// 設定済みの鍵情報を削除する
        /// </summary>
        /// <returns></returns>
        public static bool DeleteKey(string str_CompanyName)
        {
            // Area B under the given company name, matching the PKCS#7 import.
            return DeleteKey(nCertArea.B, str_CompanyName);
        }
        /// <summary>
        /// 設定済みの鍵情報を削除する
        /// </summary>
        /// <returns></returns>
        public static bool DeleteKey_All()
        {
            // Deletes every file under KEYMANAGE, including subfolders, without touching the
            // folders themselves. The first file that cannot be deleted is logged and makes the
            // method return false, leaving the remaining files in place.
            foreach (string str_FilePath in System.IO.Directory.EnumerateFiles(class_Path_And_Name.Dir.KEYMANAGE, "*.*", System.IO.SearchOption.AllDirectories))
                try
                {
                    System.IO.File.Delete(str_FilePath);
                }
                catch (System.Exception oErr)
                {
                    class_Developer_LorviDor.Console_Write(str_FilePath, oErr, MethodBase.GetCurrentMethod());
                    return false;
                }
            return true;
        }
        #endregion
#region " RSMailReceive メール受信処理用Wrapper "
        [DllImport("RSMail.dll")]
        extern private static int RSMailRecvAll
            (
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Receives all mail through RSMail after auto-initialisation. Returns null on success, "1"
        /// when there is no mail, or error text.
        /// </summary>
        public static string RSMailRecvAll()
        {
            using (error_Include oError = new error_Include())
            {
                return oError.RSMAIL_Execute
                (
                    () =>
                        RSMailRecvAll
                        (
                            ref oError.ptr
                        )
                );
            }
        }
        /// <summary>
        /// The first argument is a subject filter; GetAddressAndSubject_From1stMail passes null.
        /// The mail ID, the encryption flag, the sender and the subject come back through the ref
        /// parameters.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        extern private static int RSMailRecv
            (
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpFindSubject,
                ref int lpdwMailId,            // 整数
                ref bool lpboolCrypt,           // bool
                ref System.Text.StringBuilder lpFrom,    //'文字配列作成
                ref System.Text.StringBuilder lpSubject, //'文字配列作成
                ref System.IntPtr lpErrInf             //'max 2000byte:ポインター型
            );
        /// <summary>
        /// 件名からCINTコードを取得する
        /// </summary>
        /// <param name="Subject"></param>
        /// <returns></returns>
        private static string GetCintCode_FromSubject(string Subject)
        {
            // Returns the first "CINT" followed by four digits, or an empty string when there is
            // none. Example: the subject "Re: CINT0123 order" gives "CINT0123".
            return Regex.Match(Subject, "CINT\\d\\d\\d\\d").Value;
        }
        /// <summary>
        /// 1通目の差出人と件名を取得する。
        /// </summary>
        /// <param name="str_From"></param>
        /// <param name="str_Subject"></param>
        /// <returns></returns>
        public static int GetAddressAndSubject_From1stMail(ref string str_From, ref string str_Subject)
        {
            // Reads the sender and the subject code of the next received mail and returns its
            // native mail ID. RSMailInit must already have run, because auto-initialisation is
            // off.
            using (error_Include oError = new error_Include())
            {
                System.Text.StringBuilder lpFrom = new System.Text.StringBuilder();
                System.Text.StringBuilder lpSubject = new System.Text.StringBuilder();
                int lpdwMailId = 0;
                bool lpboolCrypt = false;
                // The status text is kept in str_Return, but the method's result comes only from
                // the ref values. If the call leaves lpdwMailId untouched, the returned ID stays
                // 0.
                string str_Return = oError.RSMAIL_Execute
                (
                    () =>
                        RSMailRecv
                        (
                            null,
                            ref lpdwMailId,
                            ref lpboolCrypt,
                            ref lpFrom,
                            ref lpSubject,
                            ref oError.ptr
                        ), false
                );

                // Debug-only dump of every value the native call returned.
                if (class_Developer_LorviDor.bol_Debug)
                {
                    System.Console.WriteLine("lpdwMailId:{0}.", lpdwMailId);
                    System.Console.WriteLine("lpboolCrypt:{0}.", lpboolCrypt);
                    System.Console.WriteLine("lpFrom:{0}.", lpFrom);
                    System.Console.WriteLine("lpSubject:{0}.", lpSubject);
                }

                // ToStr is an extension on StringBuilder. The sender is returned as the native
                // call wrote it.
                str_From = lpFrom.ToStr();
                // The subject is reduced to its CINT match, so callers get either "" or an
                // 8-character code such as "CINT0123".
                str_Subject = GetCintCode_FromSubject(lpSubject.ToStr());
                // The native mail ID. cinetFunc logs the sender and subject but passes the fixed
                // number 1 to the next step.
                return lpdwMailId;
            }
        }
        [DllImport("RSMail.dll")]
        extern private static int RSMailDecryptFile
            (
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpPassPhrase,
                int dwMailId,
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpOutFile,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// 1通目のメールを2通目としてファイルにする。
        /// </summary>
        /// <param name="int_RecvMailNo"></param>
        /// <param name="O_File_2ndMailFilePath"></param>
        /// <returns></returns>
        public static string Create2ndMailFile_From1stMail(int int_RecvMailNo, string O_File_2ndMailFilePath)
        {
            // Decrypts received mail number int_RecvMailNo into the file at
            // O_File_2ndMailFilePath, with an empty passphrase. RSMailInit must already have run.
            using (error_Include oError = new error_Include())
            {
                // The false argument skips re-initialisation, so the received-mail state from the
                // earlier RSMailRecv call is what this call works on.
                return oError.RSMAIL_Execute
                (
                    () =>
                        RSMailDecryptFile
                        (
                            new StringBuilder(),
                            int_RecvMailNo,
                            new StringBuilder(O_File_2ndMailFilePath),
                            ref oError.ptr
                        ), false
                );
            }
        }
        /// <summary>
        /// Declared with the same parameters as RSMailDecryptFile: passphrase, mail ID and output
        /// file.
        /// </summary>
        [DllImport("RSMail.dll")]
        extern private static int RSMailVerifyFileForCompanyCode
            (
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpPassPhrase,
                int dwMailId,
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpOutFile,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Declared to write the multipart data of a mail ID to a file.
        /// </summary>
        [DllImport("RSMail.dll")]
        extern private static int RSMailGetDataMultipart
            (
                int dwMailId,
                [MarshalAs(UnmanagedType.LPStr)] StringBuilder lpDataFile,
                ref IntPtr lpErrInf
            );

        /// <summary>
        /// Verifies an input file and writes the split output files and the signer certificate.
        /// Three raw pointers receive fixed-size ANSI fields: the certificate company code, the
        /// certificate mail address and the standard company code.
        /// </summary>
        [DllImport("RSMail.dll", CharSet = CharSet.Ansi)]
        extern private static int RSMailVerifyFileOutCertForCompanyCode
            (
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpInFile,
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpOutFolder,
                System.IntPtr lpCertCompanyCode,
                System.IntPtr lpCertMailAddress,
                System.IntPtr lpSTDCompanyCode,
                [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder lpOutCertPath,
                ref System.IntPtr lpErrInf
            );
        /// <summary>
        /// Verifies and splits the second-stage file into the multipart text, the attachment
        /// executable and the signature certificate, all placed in O_Dir_3rdMailFilesPath. Returns
        /// null on success, RSMail error text, or an exception message. The three output buffers
        /// are freed in finally on every path.
        /// </summary>
        public static string Create3rdMailFiles_From2ndMail(string I_File_2ndMailFilePath, string O_Dir_3rdMailFilesPath)
        {
            #region " Package "
            #region " In "
            System.Text.StringBuilder lpInFile = new System.Text.StringBuilder(I_File_2ndMailFilePath);
            #endregion
            #region " Out "

            // CoTaskMem buffers of 13, 257 and 13 bytes for the native outputs. The debug prints
            // read 12, 257 and 12 characters back from them.
            System.IntPtr lpCertCompanyCode = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(13);
            System.IntPtr lpCertMailAddress = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(257);
            System.IntPtr lpSTDCompanyCode = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(13);

            // The file names below are appended directly, so the value from str_EndBackSlash is
            // used as the folder prefix.
            string str_DirPath = class_GalveVia_Aggregate.str_EndBackSlash(O_Dir_3rdMailFilesPath);

            System.Text.StringBuilder lpOutFolder = new System.Text.StringBuilder();
            // Builds a null-separated list with an extra null at the end, e.g.
            // "D:\w\_3rdMailFile_MultiPert.txt\0D:\w\_3rdMailFile_Attach.exe\0\0". The native side
            // receives the multipart file path first and the attachment path second.
            lpOutFolder.Append(str_DirPath + "_3rdMailFile_MultiPert.txt");
            lpOutFolder.Append('\0');
            lpOutFolder.Append(str_DirPath + "_3rdMailFile_Attach.exe");
            lpOutFolder.Append('\0');
            lpOutFolder.Append('\0');

            // Path where the signer's certificate is written in DER form.
            System.Text.StringBuilder lpOutCertPath = new System.Text.StringBuilder(str_DirPath + "_3rdMailFile_Signature.der");
            #endregion
            #endregion
            string str_Return = string.Empty;
            try
            {
                using (error_Include oError = new error_Include())
                {
                    // No auto-initialisation: this continues the RSMail session opened before the
                    // second-stage step.
                    str_Return = oError.RSMAIL_Execute
                    (
                        () =>
                            RSMailVerifyFileOutCertForCompanyCode
                            (
                                lpInFile,
                                lpOutFolder,
                                lpCertCompanyCode,
                                lpCertMailAddress,
                                lpSTDCompanyCode,
                                lpOutCertPath,
                                ref oError.ptr
                            ), false
                    );

                    // PtrToStringAnsi with an explicit length reads exactly that many bytes. Only
                    // the mail address is trimmed of trailing NULs, because it has no fixed width.
                    if (class_Developer_LorviDor.bol_Debug)
                    {
                        Console.WriteLine("lpCertCompanyCode:{0}.", Marshal.PtrToStringAnsi(lpCertCompanyCode, 12));
                        Console.WriteLine("lpCertMailAddress:{0}.", Marshal.PtrToStringAnsi(lpCertMailAddress, 257).TrimEnd((char)0));
                        Console.WriteLine("lpSTDCompanyCode:{0}.", Marshal.PtrToStringAnsi(lpSTDCompanyCode, 12));
                    }
                }
                // Returned after the using block has freed the error buffer, so the text must
                // already be complete at this point.
                return str_Return;
            }
            catch (System.Exception oErr)
            {
                // Exceptions outside RSMAIL_Execute, such as those from the debug reads, become
                // the return value. The caller treats any non-null result as failure.
                return oErr.Message;
            }
            finally
            {

                // Runs on every exit path. These buffers are separate from the error block, which
                // error_Include frees on its own.
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(lpCertCompanyCode);
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(lpCertMailAddress);
                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(lpSTDCompanyCode);
            }
        }

        /// <summary>
        /// Etrade receive transform. Takes the etrade folder, a pointer to a marshaled ETTpcInfo,
        /// and the self and partner codes with their center codes, all as ANSI strings.
        /// </summary>
        [DllImport("ETDLL.dll")]
        extern private static int ETRecvTrans
        (
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pEtradeFolder,
            System.IntPtr tpc,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pSelfCode,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pSelfCenterCode,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pPartnerCode,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pPartnerCenterCode 
        );
        /// <summary>
        /// Acknowledgement transform with the same parameter shape as ETRecvTrans.
        /// </summary>
        [DllImport("ETDLL.dll")]
        extern private static int ETAckSendTrans
        (
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pEtradeFolder,
            System.IntPtr tpc,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pSelfCode,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pSelfCenterCode,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pPartnerCode,
            [MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder pPartnerCenterCode
        );
        /// <summary>
        /// Nine file and job names marshaled by StructureToPtr into native memory, in field order.
        /// Assignments may appear in any order, but the declaration order sets the layout the
        /// native code reads.
        /// </summary>
        public struct ETTpcInfo
        {
            public string pcTpcFilename;
            public string pcLogFilename;
            public string pcJobName;
            public string pcUsrName;
            public string pcOwnName;
            public string pcLocFilename;
            public string pcStdFilename;
            public string pcAckFilename;       
            public string pcSmcFilename;
        };
        /// <summary>
        /// 3rdMail -> 4thMail
        /// </summary>
        /// <param name="str_CINT"></param>
        /// <param name="CompanyCode"></param>
        /// <param name="CompanyCode_GeneCon"></param>
        /// <returns></returns>
        public static string Create4thMailFiles_From3rdMailFile_MultiPert(string str_CINT, string CompanyCode, string CompanyCode_GeneCon)
        {
            // Builds the job description for converting the third-stage multipart file into the
            // fourth-stage Loc and Ack files.
            ETTpcInfo tpc = new ETTpcInfo();

            tpc.pcTpcFilename = "Template.tpc";
            // The name embeds the code and a 14-digit yyyyMMddHHmmss timestamp, e.g.
            // "pcLogFilename(0123)" followed by the digits and ".log". It is returned so the
            // caller can copy that log out of Temp_Logfile.
            tpc.pcLogFilename = "pcLogFilename(" + str_CINT + ")" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
            tpc.pcJobName = "From3rdMailFile";
            tpc.pcUsrName = "*";
            tpc.pcOwnName = "*";
            // The input is the multipart file that cinetFunc copies into Temp. The Loc and Ack
            // names are the outputs that cinetFunc later moves out of Temp.
            tpc.pcStdFilename = "_3rdMailFile_MultiPert.txt";
            tpc.pcLocFilename = "_4thMailFile_Loc.txt";
            tpc.pcAckFilename = "_4thMailFile_Ack.txt";
            // The smc file name is the four-digit code followed by ".smc".
            tpc.pcSmcFilename = str_CINT + ".smc";
            // The install path from the registry is passed as the etrade folder.
            System.Text.StringBuilder pEtradeFolder = new System.Text.StringBuilder(class_Path_And_Name.GetRegistory.JalleLio.InstallPath);
            // UseCppStruct allocates a block sized for ETTpcInfo, writes a default instance into
            // it, and frees the block at the end of the using block.
            using (UseCppStruct<ETTpcInfo> use = new UseCppStruct<ETTpcInfo>())
            {
                // Passing true frees the strings of the default copy already in the block before
                // the filled struct is written over it.
                Marshal.StructureToPtr(tpc, use.ptr, true);

                // Self and self-center codes are "*"; the partner codes come from the caller.
                int r = ETRecvTrans(
                    pEtradeFolder,
                    use.ptr,
                    new System.Text.StringBuilder("*"),
                    new System.Text.StringBuilder("*"),
                    new System.Text.StringBuilder(CompanyCode),
                    new System.Text.StringBuilder(CompanyCode_GeneCon));
                // The native result is only written to the console. The method returns the log
                // file name whatever the result is.
                Console.WriteLine(r);
            }
            // Read from the managed struct, so the name does not depend on anything the native
            // call may have changed.
            return tpc.pcLogFilename;
        }
        /// <summary>
        /// 6thMail -> 3rdMail  ※ACK
        /// </summary>
        /// <param name="CompanyCode"></param>
        /// <param name="CompanyCode_GeneCon"></param>
        /// <returns></returns>
        public static string Create3rdMailFiles_From4thMailFile_Ack(string CompanyCode, string CompanyCode_GeneCon)
        {
            #region " 送信データの作成 "
            // Builds the acknowledgement job. It reads _4thMailFile_Ack and writes
            // _6thMailFile_Ack; cinetFunc places the first in Temp and collects the second from
            // there.
            ETTpcInfo tpc = new ETTpcInfo();

            tpc.pcTpcFilename = "Template.tpc";
            // The log name carries a fixed code in place of a parameter. cinetFunc uses the same
            // "(9001)" suffix when it renames the CIISTAT file after this step.
            tpc.pcLogFilename = "pcLogFilename(9001)" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
            tpc.pcJobName = "From4thMailFile_Ack";
            tpc.pcUsrName = "*";
            tpc.pcOwnName = "*";
            // The input Ack file is named in the Ack field and the output in the Std field, the
            // reverse of how Create4thMailFiles_From3rdMailFile_MultiPert uses them.
            tpc.pcAckFilename = "_4thMailFile_Ack.txt";
            tpc.pcStdFilename = "_6thMailFile_Ack.txt";

            // Same etrade folder as the receive transform.
            System.Text.StringBuilder pEtradeFolder = new System.Text.StringBuilder(class_Path_And_Name.GetRegistory.JalleLio.InstallPath);

            using (UseCppStruct<ETTpcInfo> use = new UseCppStruct<ETTpcInfo>())
            {
                // true frees the default copy's strings before the filled struct is written.
                Marshal.StructureToPtr(tpc, use.ptr, true);

                // Self codes "*", partner codes from the arguments, in the same order as
                // ETRecvTrans.
                int r = ETAckSendTrans(
                    pEtradeFolder,

                    use.ptr,
                    new System.Text.StringBuilder("*"),
                    new System.Text.StringBuilder("*"),
                    new System.Text.StringBuilder(CompanyCode),
                    new System.Text.StringBuilder(CompanyCode_GeneCon)
                    );
                // The result is only printed. The caller sees just the log file name.
                Console.WriteLine(r);
            }
            #endregion
            return tpc.pcLogFilename;
        }
        /// <summary>
        /// Owns one HGlobal block sized for T, initialised from a default T. ptr is a public field
        /// so that lambdas can pass it by ref to native calls. The block is freed once, on Dispose.
        /// </summary>
        private class UseCppStruct<T> : IDisposable
            where T : new()
        {
            /// <summary>
            /// Public field rather than a property, because native calls take it with ref. Dispose
            /// frees whatever address this field holds at that moment.
            /// </summary>
            public IntPtr ptr;
            /// <summary>
            /// Default instance used only to size the block and to fill it with a defined starting
            /// value.
            /// </summary>
            T sT = new T();
            /// <summary>
            /// Guards against freeing the block twice when Dispose is called more than once.
            /// </summary>
            private bool disposedValue = false;

            /// <summary>
            /// Marshal.SizeOf gives the native size of T. StructureToPtr with false writes the
            /// default instance without trying to free old contents in the new, uninitialised
            /// block.
            /// </summary>
            public UseCppStruct()
            {
                ptr = Marshal.AllocHGlobal(Marshal.SizeOf(sT));
                Marshal.StructureToPtr(sT, ptr, false);
            }
            /// <summary>
            /// Copies the current contents of the block into a new managed T. error_Include calls
            /// this after a native call has filled the error structure.
            /// </summary>
            public T GetResult()
            {
                return (T)Marshal.PtrToStructure(ptr, typeof(T));
            }
            /// <summary>
            /// Frees the block only when disposing is true. There is no finalizer, so the block is
            /// released only through Dispose.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!this.disposedValue)
                {
                    if (disposing)
                    {
                        Marshal.FreeHGlobal(ptr);
                    }
                    disposedValue = true;
                }
            }

            /// <summary>
            /// Explicit interface implementation, so Dispose is reached through a using block or a
            /// cast to IDisposable.
            /// </summary>
            void IDisposable.Dispose()
            {
                // このコードを変更しないでください。クリーンアップ コードを Dispose(bool disposing) の上に記述します。
                Dispose(true);
            }
        };
        /// <summary>
        /// Error buffer for the RSMail functions. Each wrapper creates one, passes ref oError.ptr
        /// to the native call inside a lambda, and lets RSMAIL_Execute format the outcome.
        /// </summary>
        private class error_Include : UseCppStruct<RSMAILERRINF>
        {
            /// <summary>
            /// RSMailのDLL関数を実行し、成功時はnull、失敗時はエラー内容を返す
            /// </summary>
            /// <param name="ac_DLL"></param>
            /// <param name="bol_AutoInit"></param>
            /// <returns></returns>
            [HandleProcessCorruptedStateExceptions]
            public string RSMAIL_Execute(dl_NotVoid ac_DLL, bool bol_AutoInit = true)
            {
                // Auto-initialisation calls RSMailInit, which uses its own error_Include with this
                // flag false. An init failure returns the init error text, and the wrapped call is
                // skipped.
                if (bol_AutoInit)
                {
                    string str_Init = class_RSMail_DLL_Declare.RSMailInit();
                    if (str_Init != null)
                        return str_Init;
                }
                string str_Message = string.Empty;
                e_Return r;
                try
                {
                    // Runs the wrapped native call. The int status is cast to e_Return with no
                    // range check, so undefined values flow on to the switch.
                    r = (e_Return)ac_DLL();
                }
                catch (AccessViolationException oErr)
                {
                    class_Developer_LorviDor.Console_Write(oErr, MethodBase.GetCurrentMethod());
                    r = e_Return.CS_NormalError;
                    str_Message = oErr.Message;
                }
                catch (Exception oErr)
                {
                    class_Developer_LorviDor.Console_Write(oErr, MethodBase.GetCurrentMethod());
                    r = e_Return.CS_NormalError;
                    str_Message = oErr.Message;
                }
                // Used only for the -1 case, to build the multi-line error text.
                class_Standard_Instance.StringBuilder_MR sb = new class_Standard_Instance.StringBuilder_MR();
                // Enum ToString gives the member name, or the number for undefined values.
                // Example: a native return of 3 gives " Return:3".
                Func<e_Return, string> ReturnText = _e_Return => string.Format(" Return:{0}", _e_Return.ToString());
                switch (r)
                {
                    // The switch maps status to text: success gives null; a caught exception gives
                    // its message; -1 gives the native error fields; NoMail gives "1"; any other
                    // value gives " Return:" plus the value.
                    case e_Return.Success:
                        return null;
                    case e_Return.CS_NormalError:
                        return str_Message;
                    case e_Return.RSMAIL_Error:
                        // The error block is read back only here, after the native call has
                        // written RSMAILERRINF into it.
                        RSMAILERRINF oErrInf = GetResult();
                        sb.AppendLine(ReturnText(r));
                        sb.AppendLine(" ErrCode:{0}", oErrInf.dwErrCode);
                        sb.AppendLine(" ErrMsg:{0}", oErrInf.lpErrMsg);
                        sb.Append(" WinErr:{0}", oErrInf.dwWinErr);
                        return sb.ToString();
                    // "1" is a fixed marker for the NoMail status, not a message.
                    case e_Return.NoMail:
                        return "1";
                    default:
                        return ReturnText(r);
                }
            }
        }

        #endregion
        /// <summary>
        /// Writes a message to the console and appends it as a UTF-8 line to the file at path. A
        /// file write failure is printed to the console instead of being thrown.
        /// </summary>
        private static void LOG(string path, string message)
        {
            // メッセージを画面に出力する。
            System.Console.WriteLine(message);

            try
            {
                // 指定されたファイルにメッセージを出力する。
                using (StreamWriter outputFile = new StreamWriter(path, true
                    , System.Text.Encoding.UTF8))
                {
                    outputFile.WriteLine(message);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("ログの書き込みに失敗しました。:{0}", e.Message);
            }
        }
        /// <summary>
        /// File names of the pipeline stages. cinetFunc uses these constants alongside literal
        /// strings with the same values, so a rename has to change both.
        /// </summary>
        public static class EdiFile
        {
            public const string _1stMailFile = "_1stMailFile.txt";
            public const string _2ndMailFile = "_2ndMailFile.txt";
            public const string _3rdMailFile_MultiPert = "_3rdMailFile_MultiPert.txt";
            public const string _3rdMailFile_Signature = "_3rdMailFile_Signature.der";
            public const string _3rdMailFile_Attach = "_3rdMailFile_Attach.exe";
            public const string _4thMailFile_Loc = "_4thMailFile_Loc.txt";
            public const string _4thMailFile_Ack = "_4thMailFile_Ack.txt";
            public const string CIISTAT = "CIISTAT.STA";
            public const string _5th_Loc_TSV_0 = "_5th_Loc_TSV_0.INF";
            public const string _5th_Loc_TSV_1 = "_5th_Loc_TSV_1.DAT";
            public const string _5th_Loc_NSV_0_INF = "_5th_Loc_NSV_0_INF.txt";
            public const string _5th_Loc_NSV_1_DAT = "_5th_Loc_NSV_1_DAT.txt";
            public const string _6thMailFile_Ack = "_6thMailFile_Ack.txt";
        }
        /// <summary>
        /// 自社Mからメールの受信と保存処理をする
        /// </summary>
        /// <returns></returns>
        public static int cinetMailReceiveAndSave()
        {
            #region " 前提ディレクトリを生成する " 
            // CreateHardEDI returns the per-run EDI folder, or null on failure; its result is used
            // as a prefix with file names appended directly.
            string dir_Temp_EDI = class_Path_And_Name.Dir.CreateHardEDI();
            // The lambda builds its log path from dir_Temp_EDI. When that is null, the
            // concatenation gives just "WRAPPER.log" in the current directory.
            Action<string> LOG = (message) => class_RSMail_DLL_Declare.LOG(dir_Temp_EDI + "WRAPPER.log", message);

            if (dir_Temp_EDI == null)
            {
                LOG("前提フォルダ作成失敗");
                return -1;
            };
            #endregion

            // int_Total_Count counts mails stored in t_mail_breakdown and becomes the return
            // value. It is also written as ci_net_count in the overview row.
            int int_Total_Count = 0;
            int int_Retry_Count = 0;
            int int_MailCount = 0;
            long mail_overview_id = 0;


            // SQL helper on the local connection string, with 30 as its second argument. The same
            // instance carries each query's result in cls_dttb_Result.
            class_SQL db = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);
                try
                {
                    #region " for (file : TempRecvMail ) 全ファイルを削除する "
                    // Clears the top-level files of the receive folder before the run, so the
                    // fixed file "1" always comes from this run.
                    foreach (string file in Directory.EnumerateFiles(class_Path_And_Name.Dir.Temp_RecvMail))
                        class_GalveVia_Aggregate.bol_File_And_Directory_Delete(file);
                    #endregion
                    #region " (前提)IP取得・メール番号取得 "
                    LOG(class_Developer_LorviDor.GetFLDM("自社M取得開始"));
                    // Init_SQL starts a new statement, and each assignment to p_str_SQL below adds
                    // one fragment to it.
                    db.Init_SQL();
                    db.p_str_SQL = "select";
                    db.p_str_SQL = " 自社名,";
                    db.p_str_SQL = " 受信サーバー,";
                    db.p_str_SQL = " 受信ポート,";
                    db.p_str_SQL = " メールアカウント,";
                    db.p_str_SQL = " メールパスワード,";
                    db.p_str_SQL = " 自社メールアドレス";
                    db.p_str_SQL = "from";
                    db.p_str_SQL = " 自社M";
                    db.p_str_SQL = "where";
                    db.p_str_SQL = " 自社ＣＤ <> '0'";
                    DataTable dttb_Jisya = db.dttb_SQL_Select();
                    // Exactly one company row with 自社ＣＤ other than '0' is required; zero or
                    // several rows stop the run with -1.
                    if (dttb_Jisya.Rows.Count != 1)
                    {
                        LOG(class_Developer_LorviDor.GetFLDM("自社M取得失敗"));
                        return -1;
                    }
                    LOG(class_Developer_LorviDor.GetFLDM("自社M:" + Convert.ToString(dttb_Jisya.Rows[0]["自社名"])));
                    #region " メール受信・全MIMEパートバイナリ取得 "
                    // POP3 settings come from that row. The stored password is decrypted with
                    // str_Decryption_S before use.
                    class_Mail2 mail = new class_Mail2
                    {
                        p_str_Recv_Server = class_GalveVia_Aggregate.ToStr(dttb_Jisya.Rows[0]["受信サーバー"]).Trim(),
                        p_int_Recv_PORT = class_GalveVia_Aggregate.int_Parse(class_GalveVia_Aggregate.ToStr(dttb_Jisya.Rows[0]["受信ポート"]).Trim()),
                        p_str_Account = class_GalveVia_Aggregate.ToStr(dttb_Jisya.Rows[0]["メールアカウント"]).Trim(),
                        p_str_Password = class_JalleLio_DLL_Declare.str_Decryption_S(class_GalveVia_Aggregate.ToStr(dttb_Jisya.Rows[0]["メールパスワード"]).Trim()),
                        p_str_Address = class_GalveVia_Aggregate.ToStr(dttb_Jisya.Rows[0]["自社メールアドレス"]).Trim()
                    };
                    // The checks below expect -1 for a receive failure, 0 for no mail, and
                    // otherwise the number of messages in dttb_Mail.
                    int_MailCount = mail.int_POP3(class_Mail2.e_GetDbType.RETR);


                    // The overview row is inserted before the count is checked, so failed and
                    // empty runs are also recorded with their start time and count.
                    db.Insert_Update_ReSet();
                    db.Insert_Update("start_date", DateTime.Now, SqlDbType.DateTime);
                    db.Insert_Update("mail_count", int_MailCount, SqlDbType.Int);
                    db.Insert_Update_from(@"t_mail_overview");

                    // The new overview ID is read from the insert result. -1 marks that no row
                    // came back, and every later database write is then skipped.
                    mail_overview_id = db.cls_dttb_Result.Rows.Count == 0
                        ? -1
                        : (long)db.cls_dttb_Result.Rows[0]["mail_overview_id"];                    


                    if (int_MailCount == -1)
                    {
                        LOG(class_Developer_LorviDor.GetFLDM("メール受信失敗"));
                        return -1;
                    }
                    if (int_MailCount == 0)
                    {
                        LOG(class_Developer_LorviDor.GetFLDM("メール受信成功:0件"));
                        return 0;
                    }
                    LOG(class_Developer_LorviDor.GetFLDM("メール受信成功:" + int_MailCount.ToStr() + "件"));
                    #endregion
                    #endregion
                    #region " (前提)初期化 "
                    // The result is not checked. cinetFunc calls RSMailInit again before its
                    // RSMail steps.
                    RSMailInit();
                    #endregion
                    #region " 新規メールのみを対象と(全て)初期化"
                    // Each row is one received message, accessed as a MailRow with typed
                    // properties as well as by column name.
                    foreach (MailRow drMail in mail.dttb_Mail.Rows)
                    {
                        #region " メールファイル名の決定 "
                        LOG(class_Developer_LorviDor.GetFLDM("【メールファイル名の決定開始】"));
                        string filePath = string.Empty;
                        // Picks the first unused numeric name from 0 to 999 in the EDI folder.
                        // Example: with files "0" and "1" already there, the mail is saved as "2".
                        // Earlier saves are not removed, so each mail takes the next number.
                        for (int i = 0; i < 1000; i++)
                            if (!File.Exists(dir_Temp_EDI + i))
                            {
                                LOG(class_Developer_LorviDor.GetFLDM(string.Format
                                (
                                    "Save[{0}] : {1}\t{2}byte."
                                    , i.ToString("000")
                                    , drMail["subject"]
                                    , ((long)drMail["size"]).ToString("#,###")
                                )));
                                // No separator is added, so the file sits directly under the EDI
                                // folder prefix.
                                filePath = dir_Temp_EDI + i.ToString();
                                break;
                            }
                        // When all 1000 names are taken, the loop ends and the remaining mails are
                        // left unprocessed.
                        if (string.IsNullOrEmpty(filePath))
                        {
                            break;
                        }
                        #endregion

                        LOG(class_Developer_LorviDor.GetFLDM("メールの保存(物理)開始"));
                        #region " メールの保存(物理) "
                        // Overwrites the file with the full raw text of the mail, in UTF-8.
                        using (StreamWriter sw = new StreamWriter(filePath, false, System.Text.Encoding.UTF8))
                        {
                            sw.Write(drMail["full_text"]);
                        }
                        #endregion
                        #region " メールの保存(DB) "
                        // Trims CR, then LF, then CR from the end, each as a run. Example:
                        // "abc\r\n" becomes "abc", while "abc\r\n\r\n" becomes "abc\r\n". The same
                        // trimming is applied to full_text below.
                        string content = drMail.content
                            .TrimEnd((char)0x0d)
                            .TrimEnd((char)0x0a)
                            .TrimEnd((char)0x0d);
                        // Only prints how many stored rows already have the same content. Nothing
                        // is decided from that count.
                        Console.WriteLine("★重複確認:{0}", db.dttb_SQL_SelectWhere("t_mail_breakdown", "content", content, SqlDbType.NVarChar).Rows.Count);

                        LOG(class_Developer_LorviDor.GetFLDM("メールの保存(DB)開始"));
                        // Skipping this insert also leaves cls_dttb_Result without a new mail_id
                        // row for the step further down.
                        if (mail_overview_id == -1)
                            LOG(class_Developer_LorviDor.GetFLDM("メールの保存(DB) Skip."));
                        else
                        {

                            db.Insert_Update_ReSet();

                            db.Insert_Update("mail_overview_id", mail_overview_id, SqlDbType.BigInt);

                            // Marks the mail as received, with ci_net false; the update after
                            // cinetFunc sets ci_net to its real result.
                            db.Insert_Update("send_recv_type", false, SqlDbType.Bit);
                            db.Insert_Update("ci_net", false, SqlDbType.Bit);

                            db.Insert_Update("mail_index", drMail.mail_index, SqlDbType.BigInt);

                            db.Insert_Update("full_text", drMail.full_text.TrimEnd((char)0x0d).TrimEnd((char)0x0a).TrimEnd((char)0x0d), SqlDbType.NText);
                            db.Insert_Update("size", drMail.size, SqlDbType.BigInt);
                            db.Insert_Update("header", drMail.header, SqlDbType.NText);
                            db.Insert_Update("from", drMail.from, SqlDbType.NVarChar);
                            db.Insert_Update("to", drMail.to, SqlDbType.NVarChar);
                            // The date is stored only when present and in year 1753 or later, the
                            // lower limit of the SQL Server DATETIME type.
                            if (drMail["date"] != DBNull.Value && drMail.date.Year >= 1753)
                                db.Insert_Update("date", drMail.date, SqlDbType.DateTime);
                            db.Insert_Update("subject", drMail.subject, SqlDbType.NVarChar);
                            db.Insert_Update("mime", drMail.mime, SqlDbType.NVarChar);
                            db.Insert_Update("content", content, SqlDbType.NText);

                            // Only successful inserts raise the count; a failure is logged with
                            // the helper's error text and the mail still goes through cinetFunc.
                            if (db.Insert_Update_from(@"t_mail_breakdown"))
                                int_Total_Count++;
                            else
                                LOG(class_Developer_LorviDor.GetFLDM("t_mail_breakdown update 失敗\r\n" + db.p_str_Error));
                        }
                        #endregion

                        LOG(class_Developer_LorviDor.GetFLDM("メールの諸処理開始"));

                        string dir_Recv = class_Path_And_Name.Dir.Temp_RecvMail;

                        // cinetFunc always reads the receive file named "1", so each mail is
                        // copied to that name just before its cinetFunc call.
                        string dir_Recv_1 = dir_Recv + "1";

                        #region " RSMail用に移動 "
                        // File.Copy without overwrite fails when the target exists, so the
                        // previous mail's copy is deleted first.
                        if (File.Exists(dir_Recv_1)) File.Delete(dir_Recv_1);
                        File.Copy(filePath, dir_Recv_1);
                        #endregion

                        // Relies on the t_mail_breakdown insert above having left the new row,
                        // with its mail_id, in cls_dttb_Result.
                        long mail_id = (long)db.cls_dttb_Result.Rows[0]["mail_id"];
                        // Runs the whole staged processing for this mail synchronously. Its bool
                        // result is stored as the mail's ci_net flag.
                        bool bol_cinetFunc = cinetFunc(mail_id);

                        #region " (DB更新)ci-net結果 "
                        LOG(class_Developer_LorviDor.GetFLDM("メールの更新(DB/ci_net)開始"));
                        if (mail_overview_id == -1)
                            LOG(class_Developer_LorviDor.GetFLDM("メールの更新(DB/ci_net) Skip."));
                        else
                        {
                            db.Insert_Update_ReSet();
                            db.Insert_Update("ci_net", bol_cinetFunc, SqlDbType.Bit);
                            // The update is targeted by mail_id in the where clause, and only the
                            // ci_net column is set.
                            db.Insert_Update_from("t_mail_breakdown", @"mail_id = " + class_GalveVia_Aggregate.ToStr(mail_id));
                        }
                        #endregion
                    }
                    // The mail table is released only after all rows have been processed.
                    mail.dttb_Mail.Dispose();
                    #endregion
                    #region " (終了処理)メール処理概要 "
                    LOG(class_Developer_LorviDor.GetFLDM("メール処理概要 終了処理開始"));
                    if (mail_overview_id == -1)
                        LOG(class_Developer_LorviDor.GetFLDM("メール処理概要 終了処理 Skip."));
                    else
                    {
                        // Closes the overview row with the end time and the counts gathered in
                        // this run.
                        db.Insert_Update_ReSet();
                        db.Insert_Update("end_date", DateTime.Now, SqlDbType.DateTime);
                        db.Insert_Update("ci_net_count", int_Total_Count, SqlDbType.Int);
                        db.Insert_Update("ci_net_retry_count", int_Retry_Count, SqlDbType.Int);
                        db.Insert_Update_from(@"t_mail_overview", @"mail_overview_id = " + mail_overview_id);
                    }
                    #endregion
                }
                catch (Exception oErr)
                {
                    // Any exception ends the run here. The code after the catch still runs and
                    // returns the count reached so far.
                    LOG(class_Developer_LorviDor.GetFLDM("Exception! 「" + oErr.Message + "」"));
                }


            // Runs after the try/catch, so temporary files are cleared on both the normal and the
            // exception path.
            class_Share.DeleteTemporary();

            return int_Total_Count;
        }
        /// <summary>
        /// ci_net
        /// </summary>
        /// <param name="mail_id"></param>
        /// <returns></returns>
        public static bool cinetFunc(long mail_id = -1)
        {

            // Same EDI folder helper as in cinetMailReceiveAndSave; its result is used as the
            // prefix for every stage file of this mail.
            string dir_Temp_EDI = class_Path_And_Name.Dir.CreateHardEDI();
            Action<string> LOG = (message) => class_RSMail_DLL_Declare.LOG(dir_Temp_EDI + "WRAPPER.log", message);

            if (dir_Temp_EDI == null)
            {
                LOG("前提フォルダ作成失敗");
                return false;
            };

            // Turns a null (success) status into "true" for the log, so a successful step shows as
            // "_2nd:true".
            Func<string, string> str_if_Null = s => { if (s == null) return "true"; return s; };

            // Moves every file under CONTLOG into the EDI folder as CONTLOG_(name).log, removing
            // the fixed prefix text from the name. A file named with that prefix plus "1" ends up
            // as CONTLOG_(1).log.
            Action SaveContLog = () =>
            {
                // ログ保存 --------------------
                LOG(class_Developer_LorviDor.GetFLDM("CONTLOGの移動"));
                foreach (string str in System.IO.Directory.GetFiles(class_Path_And_Name.Dir.CONTLOG, "*.*"
                                                           , System.IO.SearchOption.AllDirectories))
                    System.IO.File.Move(str, dir_Temp_EDI + "CONTLOG_(" + System.IO.Path.GetFileName(str).Delete("CLBaltimoreLIB.log.") + ").log");
            };
            try
            {
                #region " DB初期化 "
                // Local database helper, shared by the INF/DAT schema lookups and every insert
                // below.
                class_SQL db = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);
                #endregion
                #region " Start 初期化 "
                // Writes a start banner straight to the WRAPPER.log that the LOG lambda also
                // appends to.
                using (StreamWriter sw = new StreamWriter(dir_Temp_EDI + "WRAPPER.log", true, System.Text.Encoding.UTF8)) // UTF8
                {
                    sw.WriteLine("---Start------{0}-------", System.DateTime.Now.ToString("yyyy/M/d(ddd) HH:mm:ss.fffffff"));
                }

                LOG(class_Developer_LorviDor.GetFLDM("前提ディレクトリ:" + dir_Temp_EDI));
                #endregion
                #region " (前提OK)準備 "
                LOG(class_Developer_LorviDor.GetFLDM("(前提OK)準備"));
                #region " Temp移動子ファイルを消す!(.TXT/DAT/.STA/.INF)"
                // Removes leftover stage files from Temp. Later File.Move calls into Temp targets
                // would fail on existing files, and the etrade steps must see only this run's
                // inputs.
                foreach (var file in "_3rdMailFile_MultiPert.txt,_4thMailFile_Ack.txt,_4thMailFile_Loc.txt,CIISTAT.STA,_6thMailFile_Ack.txt".Split(','))
                    if (File.Exists(class_Path_And_Name.Dir.Temp + file)) System.IO.File.Delete(class_Path_And_Name.Dir.Temp + file);


                // Empties CONTLOG so that SaveContLog later moves only this run's logs.
                foreach (string str_FilePath in System.IO.Directory.GetFiles(class_Path_And_Name.Dir.CONTLOG, "*.*"
                                                 , System.IO.SearchOption.AllDirectories))
                    System.IO.File.Delete(str_FilePath);
                #endregion

                #endregion

                #region " 前提ファイルのコピー "
                LOG(class_Developer_LorviDor.GetFLDM("メールデータコピー(1)"));

                string dir_Recv = class_Path_And_Name.Dir.Temp_RecvMail;

                string dir_Recv_1 = dir_Recv + "1";

                // Copies receive file "1", prepared by cinetMailReceiveAndSave, into the EDI
                // folder as the first-stage file.
                System.IO.File.Copy(dir_Recv_1, dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._1stMailFile);
                #endregion
                #region " 中間ファイル生成. 中間分離ファイル生成.---------------------------------------------------------------
                #region " 中間ファイル生成 "
                // Initialises RSMail here because the following wrappers run with
                // auto-initialisation off.
                RSMailInit();
                #endregion
                #region " 差出人と件名取得 "
                LOG(class_Developer_LorviDor.GetFLDM("差出人と件名取得"));
                String str_From = string.Empty;
                String str_Subject = string.Empty;
                int dwMailId = class_RSMail_DLL_Declare.GetAddressAndSubject_From1stMail(ref str_From, ref str_Subject);
                LOG(class_Developer_LorviDor.GetFLDM("差出人:" + str_From));
                LOG(class_Developer_LorviDor.GetFLDM("件　名:" + str_Subject));

                // Needs the 8-character CINT match from the subject; anything else ends processing
                // with false.
                if (string.IsNullOrWhiteSpace(str_Subject) || str_Subject.Length != 8)
                {
                    LOG(class_Developer_LorviDor.GetFLDM("差出人と件名の要件を満たしていません。"));
                    return false;
                }
                // Keeps the four digits. Example: "CINT0123" becomes "0123", which later names
                // tables and files.
                str_Subject = str_Subject.Right(4);
                #endregion
                #region " 中間ファイル生成 "
                LOG(class_Developer_LorviDor.GetFLDM("中間ファイル生成"));


                // Decrypts received mail number 1 into the second-stage file in the EDI folder.
                string RSMail2ndMail = class_RSMail_DLL_Declare.Create2ndMailFile_From1stMail(1, dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._2ndMailFile); //確認段階

                LOG(class_Developer_LorviDor.GetFLDM("_2nd:" + str_if_Null(RSMail2ndMail)));
                #endregion
                #region " 中間分離ファイル生成 "
                LOG(class_Developer_LorviDor.GetFLDM("中間分離ファイル生成"));
                // Splits the second-stage file into the third-stage multipart, attachment and
                // signature files in the EDI folder.
                string RSMail3rdMail = class_RSMail_DLL_Declare.Create3rdMailFiles_From2ndMail(dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._2ndMailFile, dir_Temp_EDI); //確認段階
                LOG(class_Developer_LorviDor.GetFLDM("_3rd:" + str_if_Null(RSMail3rdMail)));
                #region " 復号化エラー時はCONTLOGを保存 "
                // The CONTLOG files are kept only when verification fails; on the full path they
                // are saved later, after the etrade step.
                if (RSMail3rdMail != null)
                {
                    SaveContLog();
                }
                #endregion
                #region " 添付ファイルのコピー "
                // The etrade receive step reads the multipart file from Temp, so it is copied
                // there from the EDI folder.
                System.IO.File.Copy(dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._3rdMailFile_MultiPert, class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile._3rdMailFile_MultiPert);
                #endregion
                #region " 添付ファイルソフトの実行・添付ファイルとカウント "
                // The attachment executable exists only if the split step wrote one.
                if (File.Exists(dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._3rdMailFile_Attach))
                {
                    LOG(class_Developer_LorviDor.GetFLDM("添付:有"));
                    // The executable is never started when decryption or signature checking
                    // failed.
                    if (RSMail3rdMail != null)
                    {
                        LOG(class_Developer_LorviDor.GetFLDM("復号化・署名検証に失敗したため添付ファイルを実行しません。"));
                        return false;
                    }
                    // Attachments are unpacked in their own Attach subfolder, which is later
                    // scanned for files to store.
                    string attachDir = dir_Temp_EDI + @"Attach\";
                    if (!class_GalveVia_Aggregate.bol_CreateDirectory(attachDir))
                        return false;
                    System.IO.File.Move(dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._3rdMailFile_Attach, attachDir + class_RSMail_DLL_Declare.EdiFile._3rdMailFile_Attach);

                    #region " UAC昇格段階 "
                    // The working directory is set to the Attach folder while the executable runs
                    // and is restored to the install path afterwards.
                    class_GalveVia_Aggregate.p_CurrentDirectory = attachDir;

                    ProcessStartInfo psi = new ProcessStartInfo(attachDir + class_RSMail_DLL_Declare.EdiFile._3rdMailFile_Attach);
                    psi.WindowStyle = ProcessWindowStyle.Hidden;    // 引数なし
                    // WaitForExit blocks until the executable ends, so its output files exist
                    // before the folder is listed.
                    Process p = System.Diagnostics.Process.Start(psi);
                    p.WaitForExit();

                    class_GalveVia_Aggregate.p_CurrentDirectory = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;
                    #endregion
                    // Lists the unpacked files and skips the executable itself.
                    foreach (var file in System.IO.Directory.EnumerateFiles(attachDir, "*.*", System.IO.SearchOption.TopDirectoryOnly))
                    {
                        string n = System.IO.Path.GetFileName(file);
                        if (n != class_RSMail_DLL_Declare.EdiFile._3rdMailFile_Attach)
                            LOG(class_Developer_LorviDor.GetFLDM("添付ファイル:" + n));
                    }
                }
                else
                    LOG(class_Developer_LorviDor.GetFLDM("添付:無"));
                #endregion
                // 復号化・署名検証に失敗したメールは登録しない
                if (RSMail3rdMail != null)
                    return false;

                // Subject code 9001 ends processing here with success, without the etrade
                // conversion or any table inserts.
                if (str_Subject == "9001")
                {
                    #region " 正常終了 "
                    return true;
                    #endregion
                }
                #endregion
                #endregion
                #region " 中間分離デコードファイル生成 ※CINTまで"
                LOG(class_Developer_LorviDor.GetFLDM("中間分離デコードファイル生成"));
                // Runs the etrade receive transform with fixed partner codes. The return value is
                // the log file name, not a status.
                string RSMail4thMail = Create4thMailFiles_From3rdMailFile_MultiPert
                    (
                        str_Subject,
                        "222205000004",
                        "222205000001"
                    ); //確認段階
                #region " 正常終了しているか確認 "


                // Copies the etrade log named by the transform from Temp_Logfile into the EDI
                // folder.
                System.IO.File.Copy(class_Path_And_Name.Dir.Temp_Logfile + RSMail4thMail, dir_Temp_EDI + RSMail4thMail);
                System.IO.File.Delete(class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile._3rdMailFile_MultiPert);
                // The status file is moved into the EDI folder with the subject code in its name,
                // e.g. "CIISTAT.STA(0123).log".
                System.IO.File.Move(class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile.CIISTAT, dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile.CIISTAT + "(" + str_Subject + ").log");

                // Moves the Loc and Ack outputs from Temp into the EDI folder; the steps below
                // read them from there.
                System.IO.File.Move(class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Loc, dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Loc);
                System.IO.File.Move(class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Ack, dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Ack);
                SaveContLog();
                #endregion
                #endregion
                #region " \\Temp\\Recv\\Temp の削除 "
                LOG(class_Developer_LorviDor.GetFLDM("\\Temp\\Recv\\Tempの削除"));
                // Directory.Delete without recursion works only on an empty folder and throws
                // otherwise.
                string dir_Temp = dir_Recv + @"Temp";

                if (System.IO.Directory.Exists(dir_Temp))
                    System.IO.Directory.Delete(dir_Temp);

                #endregion
                #region " INF DAT 作成 "
                LOG(class_Developer_LorviDor.GetFLDM("INF DAT 作成"));
                var lst_Loc = class_GalveVia_Aggregate.strA_GetLineByFile(dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Loc, 932);
                // Counts header values as tabs plus one. Example: "a\tb\tc" has 3 values.
                LOG(class_Developer_LorviDor.GetFLDM("INF(鑑)値数:" + (lst_Loc[0].int_CountCharcter('\t') + 1).ToString()));

                // Schema of the view named lv_t_cint plus the code. A null result switches the
                // header output below to plain one-value-per-line form.
                DataTable dTable = db.dttb_GetSchema(@"lv_t_cint{0}".Replace("{0}", str_Subject));
                // Every file below is opened with append, so files left from an earlier run in the
                // same folder would be extended.
                for (int int_Cnt = 0; int_Cnt < lst_Loc.Length; int_Cnt++)
                {
                    if (int_Cnt == 0)
                    {


                        // Writes the header line unchanged in code page 932.
                        using (StreamWriter sw = new StreamWriter
                                (
                                    dir_Temp_EDI + @"_5th_Loc_TSV_0.INF",
                                    true, Encoding.GetEncoding(932)
                                ))
                        {
                            sw.WriteLine(lst_Loc[int_Cnt]);
                        }
                        using (StreamWriter sw = new StreamWriter
                                (
                                    dir_Temp_EDI + @"_5th_Loc_NSV_0_INF.txt",
                                    true, Encoding.UTF8
                                ))
                        {
                            // Without a schema, every tab becomes CRLF, and an "[EOF]" marker
                            // follows.
                            if (dTable == null)
                                sw.Write(lst_Loc[int_Cnt].Replace("\t", "\r\n") + "\r\n[EOF]");
                            else
                            {
                                // With a schema, value i is paired with column i+2, skipping the
                                // first two columns. Underscores in the column name become tabs.
                                // Example: value 0 takes the name of the third column.
                                string[] str = lst_Loc[int_Cnt].Split(new char[] { '\t' });
                                for (int int_Cnt2 = 0; int_Cnt2 < str.Length; int_Cnt2++)
                                    sw.WriteLine(dTable.Columns[int_Cnt2 + 2].ColumnName.Replace("_", "\t") + "\t" + str[int_Cnt2]);
                                sw.Write(@"[EOF]");
                            }
                        }

                    }
                    else if (!string.IsNullOrWhiteSpace(lst_Loc[int_Cnt]))
                    {
                        using (StreamWriter sw = new StreamWriter
                            (
                                dir_Temp_EDI + @"_5th_Loc_TSV_1.DAT",
                                true, Encoding.GetEncoding(932)
                            ))
                        {
                            sw.WriteLine(lst_Loc[int_Cnt]);
                        }
                        using (StreamWriter sw = new StreamWriter
                            (
                                dir_Temp_EDI + @"_5th_Loc_NSV_1_DAT.txt",
                                true, Encoding.UTF8
                            ))
                        {
                            // Each detail row gets a separator line carrying its line index before
                            // its values, written one per line.
                            sw.WriteLine("----[{0}]---------------------------------------------------------", int_Cnt);
                            sw.Write(lst_Loc[int_Cnt].Replace("\t", "\r\n") + "\r\n[EOF]");
                        }
                    }
                }
                // Lines minus the header line, counted before blank lines are excluded.
                LOG(class_Developer_LorviDor.GetFLDM("DAT(明細)行数:" + (lst_Loc.Length - 1).ToStr()));

                #endregion
                #region " DB登録 "
                LOG(class_Developer_LorviDor.GetFLDM("DB登録"));
                // Builds "insert into t_cint0123 values (mail_id, GETDATE(), 'v1', ...)" for code
                // 0123, with one quoted value per header field.
                db.p_str_SQL = "insert into t_cint" + str_Subject;
                db.p_str_SQL = " values (";
                db.str_SQL("{0}, ", mail_id);
                db.str_SQL("GETDATE()");
                string[] strA_INF_Values = lst_Loc[0].Split(new char[] { '\t' });
                foreach (string str in strA_INF_Values)
                    db.str_SQL(", '{0}'", str.Replace("'", "''"));
                db.p_str_SQL = ");";
                #region " db Insert&Args by Massics "
                // bol_SQL runs the statement; its result decides whether the mail-info row is
                // built.
                bool bol = db.bol_SQL();
                LOG(class_Developer_LorviDor.GetFLDM("Insert:" + bol.ToStr()));


                #endregion

                #region " t_ci_net_mail_info "
                if (bol)
                {
                    LOG(class_Developer_LorviDor.GetFLDM("t_ci_net_mail_info開始"));
                    // The t_cint table's columns from index 2 line up with the header values, in
                    // the same order the insert used.
                    var dTable_CINT = db.dttb_GetSchema(@"t_cint{0}".Replace("{0}", str_Subject));
                    LOG(class_Developer_LorviDor.GetFLDM("t_ci_net_mail_info中間1"));


                    Dictionary<string, string> keyValues = new Dictionary<string, string>();

                    for (int cnt = 0; cnt < dTable_CINT.Columns.Count - 2; cnt++)
                        try
                        {
                            var Column = dTable_CINT.Columns[cnt + 2].ColumnName;
                            // The key is the column name from its first 'x' onward. Example:
                            // "c_x1006" gives "x1006". Names without 'x' or duplicate keys throw,
                            // the empty catch skips them, and the first key seen is kept.
                            keyValues.Add(Column.Substring(Column.IndexOf("x")), strA_INF_Values[cnt]);
                        }
                        catch { }

                    LOG(class_Developer_LorviDor.GetFLDM("t_ci_net_mail_info中間2"));

                    db.Insert_Update_ReSet();
                    // mail_id is passed with the NVarChar type although it is a long.
                    db.Insert_Update("mail_id", mail_id, SqlDbType.NVarChar);
                    // Header fields copied into t_ci_net_mail_info, each as column "x" plus the
                    // tag. Tags missing from the header are left out of the insert.
                    string[] strA_Tags = new string[]
                                {
                                    "1",
                                    "2",
                                    "3",
                                    "4",
                                    "5",
                                    "9",
                                    "1006",
                                    "1007",
                                    "1300",
                                    "1008",
                                    "1013",
                                    "1024",
                                    "1045",
                                    "1052",
                                    "1053",
                                    "1088",
                                    "1089",
                                    "1090",
                                    "1096",
                                    "1097",
                                    "1092",
                                    "1385",
                                    "1093",
                                    "1094",
                                    "1098",
                                    "1099",
                                };


                    for (int i = 0; i < strA_Tags.Length; i++)
                    {
                        string Tag = strA_Tags[i];
                        try
                        {
                            // Keys are unique, so this yields at most one value.
                            string[] ret = keyValues
                                .Where(w => w.Key == "x" + Tag)
                                .Select(s => s.Value)
                                .ToArray();

                            if (ret.Count() > 0)
                            {
                                db.Insert_Update("x" + Tag, ret[0], SqlDbType.NVarChar);

                            }
                        }
                        catch { }
                    }
                    // The inserted row's ci_net_mail_info_id is read from cls_dttb_Result by the
                    // attachment step below.
                    db.Insert_Update_from(@"t_ci_net_mail_info");
                }
                #endregion
                #endregion
                #region " 添付ファイル・署名ファイル "
                #region " 添付ファイルのDB保存処理 "
                try
                {
                    // Needs the t_ci_net_mail_info insert to have left a result row. Without one
                    // the exception skips both attachment and signature storage, and processing
                    // continues to the acknowledgement.
                    long ci_net_mail_info_id = (long)db.cls_dttb_Result.Rows[0]["ci_net_mail_info_id"];

                    #region " 添付ファイル "
                    LOG(class_Developer_LorviDor.GetFLDM("添付ファイルのDB保存開始"));
                    // The Attach folder exists only when an attachment executable was run above.
                    if (System.IO.Directory.Exists(dir_Temp_EDI + @"Attach"))
                    {
                        foreach (var item in System.IO.Directory.EnumerateFiles(dir_Temp_EDI + @"Attach", "*.*", System.IO.SearchOption.AllDirectories))
                        {
                            var file = System.IO.Path.GetFileName(item);
                            if (file != class_RSMail_DLL_Declare.EdiFile._3rdMailFile_Attach)
                            {
                                db.Insert_Update_ReSet();
                                db.Insert_Update("ci_net_mail_info_id", ci_net_mail_info_id, SqlDbType.BigInt);
                                db.Insert_Update("file_name", file, SqlDbType.NVarChar);
                                // Each unpacked file is read whole into memory and stored as
                                // binary, one row per file.
                                db.Insert_Update("file_data", class_GalveVia_Aggregate.byteA_Load_From_BinaryFile(item), SqlDbType.Image);
                                db.Insert_Update_from(@"t_ci_net_mail_attach");
                            }
                        }
                    }
                    else
                        LOG(class_Developer_LorviDor.GetFLDM("添付ファイルのDB保存 Skip."));
                    #endregion
                    #region " クリア署名 "
                    LOG(class_Developer_LorviDor.GetFLDM("クリア署名のDB保存開始"));
                    db.Insert_Update_ReSet();
                    db.Insert_Update("ci_net_mail_info_id", ci_net_mail_info_id, SqlDbType.BigInt);
                    // The whole second-stage file is stored as text and linked to the mail-info
                    // row.
                    using (StreamReader sr = new StreamReader(dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._2ndMailFile, Encoding.UTF8))
                    {
                        db.Insert_Update("clear_signature_data", sr.ReadToEnd(), SqlDbType.NText);
                    }
                    db.Insert_Update_from(@"t_ci_net_clear_signature");
                    #endregion
                }
                catch (Exception oErr)
                {
                    // Storage errors are logged only; the acknowledgement below is still created.
                    LOG(class_Developer_LorviDor.GetFLDM("MailDB Exception! 「" + oErr.Message + "」"));
                }
                #endregion
                #region " 送信用受信確認メッセージ "
                LOG(class_Developer_LorviDor.GetFLDM("送信用受信確認メッセージ作成"));
                // The acknowledgement transform reads its input Ack file from Temp, so it is
                // copied back there from the EDI folder.
                System.IO.File.Copy(dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Ack
                                  , class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Ack);
                // The variable now holds the acknowledgement job's log file name.
                RSMail4thMail = Create3rdMailFiles_From4thMailFile_Ack(
                    "222205000004",
                    "222205000001"
                    );
                System.IO.File.Copy(class_Path_And_Name.Dir.Temp_Logfile + RSMail4thMail, dir_Temp_EDI + RSMail4thMail);

                // Removes the Ack input from Temp once the transform has run.
                System.IO.File.Delete(class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile._4thMailFile_Ack);

                // Moves the acknowledgement output and the new status file out of Temp. This
                // leaves Temp clear for the next mail's File.Move targets.
                System.IO.File.Move(class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile._6thMailFile_Ack, dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile._6thMailFile_Ack);
                System.IO.File.Move(class_Path_And_Name.Dir.Temp + class_RSMail_DLL_Declare.EdiFile.CIISTAT, dir_Temp_EDI + class_RSMail_DLL_Declare.EdiFile.CIISTAT + "(9001).log");
                #endregion
                #endregion

                // Reached only after every step above completed without throwing.
                return true;
            }
            catch (Exception oErr)
            {
                // Any exception in the steps ends processing with false; the caller stores this as
                // the mail's ci_net flag.
                LOG(class_Developer_LorviDor.GetFLDM("Exception! 「" + oErr.Message + "」"));
                return false;
            }


        }
    }
}
