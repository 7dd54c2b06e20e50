/*
 * Resolves file and folder locations for the installed application from registry values under
 * HKEY_LOCAL_MACHINE, and exposes assembly metadata. Most paths start from
 * GetRegistory.JalleLio.InstallPath, with an optional middle folder inserted by
 * AddMiddleDirectory. str_File may then return null for a missing file, while str_Folder tries to
 * create a missing folder. No value is cached: each getter re-reads the registry and re-checks the
 * disk on every access, so reading a Dir property can create folders as a side effect. Registry
 * and creation failures are reported through class_Developer_MuRaCaMi and become empty strings or
 * unchanged paths rather than exceptions.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

using Microsoft.Win32;

using GalveVia;
namespace ValdaLor {
    static public class class_Path_And_Name {
        #region IsNotExists_ReturnNull
        /// <summary>
        /// Builds the full path under the install folder. When bol_IsNotExists_ReturnNull is true
        /// it returns null if no file is there; with false the path is returned whether or not the
        /// file exists. If InstallPath could not be read it is an empty string, so the result
        /// becomes a relative path that File.Exists resolves against the current directory.
        /// </summary>
        static string str_File(
                                        string str_FileName
                                        , string str_MiddleDirectory = null
                                        , bool bol_IsNotExists_ReturnNull = true
                                        ) {
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);
            return bol_IsNotExists_ReturnNull && !File.Exists(str_FileName) ? null : str_FileName;
        }
        #endregion
        #region Create
        /// <summary>
        /// Uses the same path construction as str_File, but a missing file is created empty:
        /// opening a StreamWriter in append mode creates the file, and writing an empty string adds
        /// no text. If creation throws, the exception is reported and the path is still returned,
        /// so the result alone does not show whether the file exists.
        /// </summary>
        static string str_File_Restore(
                                        string str_FileName
                                        , string str_MiddleDirectory = null
                                        ) {
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);
            if(!File.Exists(str_FileName)) {
                try {
                    using(StreamWriter objStreamWriter = new StreamWriter(str_FileName, true, System.Text.Encoding.GetEncoding(932))) {
                        objStreamWriter.Write("");
                    }
                } catch(Exception ex) {
                    class_Developer_MuRaCaMi.Console_Write(str_FileName + "が見当たらず再作成を試みましたが失敗しました。", ex);
                }
            }
            return str_FileName;
        }
        #endregion

        #region Folder
        /// <summary>
        /// Tries class_GalveVia_Aggregate.bol_CreateDirectory when the folder is absent, then
        /// returns the path passed through str_EndBackSlash. The bool result of the creation call
        /// is ignored and any exception is only reported, so the returned path may name a folder
        /// that still does not exist.
        /// </summary>
        static string str_Folder(string str_FolderName, string str_MiddleDirectory = null) {
            AddMiddleDirectory(ref str_FolderName, str_MiddleDirectory);
            //存在しない？
            if(!Directory.Exists(str_FolderName)) {
                try {
                    class_GalveVia_Aggregate.bol_CreateDirectory(str_FolderName, true);
                } catch(Exception ex) {
                    class_Developer_MuRaCaMi.Console_Write(str_FolderName + "が見当たらず再作成を試みましたが失敗しました。", ex);
                }
            }
            return class_GalveVia_Aggregate.str_EndBackSlash(str_FolderName);
        }
        #endregion
        #region AddMiddleDirectory
        /// <summary>
        /// Rewrites the name in place by prefixing the install path and, if given, a middle folder.
        /// Backslashes at both ends of the middle folder are trimmed before str_EndBackSlash is
        /// applied. For example, str_File("RSMail.ini", "CONTRACT") yields InstallPath +
        /// str_EndBackSlash("CONTRACT") + "RSMail.ini". No separator is inserted after InstallPath,
        /// which is why InstallPath is read with its end-backslash flag set. An absolute name would
        /// still get the prefix.
        /// </summary>
        static void AddMiddleDirectory(ref string str_FileName, string str_MiddleDirectory = null) {
            if(str_MiddleDirectory != null) //真ん中のDirectoryを指定されていた場合
                str_FileName = class_Path_And_Name.GetRegistory.JalleLio.InstallPath + class_GalveVia_Aggregate.str_EndBackSlash(str_MiddleDirectory.Trim(@"\".ToCharArray())) + str_FileName;
            else
                str_FileName = class_Path_And_Name.GetRegistory.JalleLio.InstallPath + str_FileName;
        }
        #endregion

        #region GetRegistory
        /// <summary>
        /// Groups registry lookups by key path. Each nested class binds one of the constants below
        /// through a private forwarder and exposes value names as properties.
        /// </summary>
        public static class GetRegistory {
            public const string strC_JalleLio = @"SOFTWARE\GarroBex Corp.\JalleLio";
            public const string strC_Contract = @"SOFTWARE\LorsaVel, Ltd.\Contract";
            public const string strC_SecureWare = @"SOFTWARE\NEC\SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ";

            /// <summary>
            /// Reads a string value from the 32-bit registry view of HKEY_LOCAL_MACHINE, which on
            /// 64-bit Windows is the redirected view used by 32-bit programs. A null result is
            /// reported with the key path and value name and becomes an empty string, so callers
            /// never get null from here. str_EndBackSlash is applied only to a value that was
            /// found.
            /// </summary>
            static string str_GetRegistory(string str_Path, string str_Key, bool bool_EndBackSlash) {
                string str_Content = class_GalveVia_Aggregate.str_Get_RegistryValue__HKEY_LOCAL_MACHINE(str_Path, str_Key, RegistryView.Registry32);
                if(str_Content != null)
                    return bool_EndBackSlash ? class_GalveVia_Aggregate.str_EndBackSlash(str_Content) : str_Content;
                else {
                    class_Developer_MuRaCaMi.DosFLDM("取得失敗," + str_Path + "," + str_Key);
                    return "";
                }
            }

            public static class JalleLio {
                static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false) =>
                    GetRegistory.str_GetRegistory(strC_JalleLio, str_Key, bool_EndBackSlash);

                /// <summary>
                /// Read with the end-backslash flag because AddMiddleDirectory and several string
                /// concatenations append names directly after it.
                /// </summary>
                public static string InstallPath {
                    get { return str_GetRegistory("InstallPath", true); }
                }
                public static string ProgramFolder {
                    get { return str_GetRegistory("ProgramFolder"); }
                }
                public static string Version {
                    get { return str_GetRegistory("Version"); }
                }
            }
            public static class Contract {
                static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false) =>
                    GetRegistory.str_GetRegistory(strC_Contract, str_Key, bool_EndBackSlash);

                public static string InstallPathName {
                    get { return str_GetRegistory("InstallPathName", true); }
                }
            }

            public static class SecureWare {
                static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false) =>
                    GetRegistory.str_GetRegistory(strC_SecureWare, str_Key, bool_EndBackSlash);

                public static string installdir {
                    get { return str_GetRegistory("installdir", true); }
                }
                public static string swpenv_getenv {
                    get { return str_GetRegistory("swpenv_getenv"); }
                }
            }
        }
        #endregion
        #region GetMakContent
        public static class GetMakContent {
            #region 遠隔操作の備忘録.mak
            /// <summary>
            /// Returns the whole Remote.mak text decoded as UTF-8, or an empty string on any
            /// failure. When the file is missing, Mak.Remote is null, so the StreamReader
            /// constructor throws for the null path and that exception is caught here too.
            /// </summary>
            public static string Remote() {
                try {
                    using(StreamReader objStreamReader = new StreamReader(Mak.Remote, Encoding.UTF8)) {
                        return objStreamReader.ReadToEnd();
                    }
                } catch(Exception ex) {
                    class_Developer_MuRaCaMi.Console_Write("GetMakContent.Remote", ex);
                    return "";
                }
            }
            #endregion
        }
        #endregion
        #region ディレクトリ
        public class Dir {
            /// <summary>
            /// Places a folder under the Cloud middle folder. For example, str_Cloud("Certs")
            /// resolves to InstallPath + str_EndBackSlash("Cloud") + "Certs", and str_Folder
            /// attempts to create it if it is absent.
            /// </summary>
            static string str_Cloud(string str_Dir) => str_Folder(str_Dir, "Cloud");

            /// <summary>
            /// Combines the shared Start Menu Programs folder with the registry ProgramFolder value
            /// and appends a backslash; this path is neither checked nor created. If the registry
            /// read fails, the empty value leaves just the Start Menu folder followed by a
            /// backslash.
            /// </summary>
            static public string ProgramFolder { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), GetRegistory.JalleLio.ProgramFolder) + @"\"; } }


            /// <summary>
            /// Every property in this class that goes through str_Folder or str_Cloud may create
            /// its folder when it is read.
            /// </summary>
            static public string Cloud { get { return class_Path_And_Name.str_Folder("Cloud"); } }

            static public string Certs { get { return str_Cloud("Certs"); } }
            static public string GeneConFolders { get { return str_Cloud("GeneConFolders"); } }
            static public string Cloud_Installer { get { return str_Cloud("Installer"); } }
            static public string PatchFile { get { return str_Cloud("PatchFile"); } }
            static public string UpdateFiles { get { return str_Cloud("UpdateFiles"); } }

            /// <summary>
            /// 契約書編集用のフォルダ
            /// </summary>
            static public string CONTRACT { get { return class_Path_And_Name.str_Folder("CONTRACT"); } }

            static public string Etrade { get { return class_Path_And_Name.str_Folder("Etrade"); } }
            static public string GeneCon { get { return class_Path_And_Name.str_Folder("GeneCon"); } }
            static public string NecessaryFile { get { return class_Path_And_Name.str_Folder("NecessaryFile"); } }
            static public string KEYMANAGE { get { return class_Path_And_Name.str_Folder("KEYMANAGE"); } }
            static public string EasyEDI { get { return class_Path_And_Name.str_Folder("EasyEDI"); } }
            static public string HardEDI { get { return class_Path_And_Name.str_Folder("HardEDI"); } }
            /// <summary>
            /// Creates a new timestamped subfolder of HardEDI and returns its path ending in a
            /// backslash, or null when bol_CreateDirectory reports failure. The name consists of
            /// year, month and day, the current culture's abbreviated day name in parentheses, then
            /// hours, minutes, seconds and five fraction digits. Reading HardEDI first may also
            /// create the parent folder.
            /// </summary>
            static public string CreateHardEDI() {
                string strdir = HardEDI + DateTime.Now.ToString("yyyyMMdd(ddd)HHmmss.fffff") + @"\";
                if(class_GalveVia_Aggregate.bol_CreateDirectory(strdir, true)) return strdir;
                else return null;
            }

            /// <summary>
            /// \\ENCNTLOG
            /// </summary>
            static public string ENCNTLOG { get { return class_Path_And_Name.str_Folder("ENCNTLOG"); } }
            /// <summary>
            /// \\CONTLOG<br/>
            /// CENS取引送信終了時のファイルを格納
            /// </summary>
            static public string CONTLOG { get { return class_Path_And_Name.str_Folder("CONTLOG"); } }

            static public string Setup { get { return class_Path_And_Name.str_Folder("Setup"); } }
            /// <summary>
            /// Setup_Installer and logs sit under the Setup middle folder, unlike Cloud_Installer,
            /// which sits under Cloud.
            /// </summary>
            static public string Setup_Installer { get { return class_Path_And_Name.str_Folder("Installer", "Setup"); } }
            static public string logs { get { return class_Path_And_Name.str_Folder("logs", "Setup"); } }

            static public string Temp { get { return class_Path_And_Name.str_Folder("Temp"); } }
            static public string Temp_Logfile { get { return class_Path_And_Name.str_Folder("Logfile", "Temp"); } }
            static public string Temp_RecvMail { get { return class_Path_And_Name.str_Folder("RecvMail", "Temp"); } }
            static public string Temp_SendMail { get { return class_Path_And_Name.str_Folder("SendMail", "Temp"); } }

            static public string _SecureWare { get { return class_Path_And_Name.str_Folder("_SecureWare"); } }
            static public string _swpkiadk { get { return class_Path_And_Name.str_Folder("_swpkiadk"); } }
            static public string PKIWORK { get { return class_Path_And_Name.str_Folder("PKIWORK"); } }
        }
        #endregion
        #region exe
        /// <summary>
        /// Lists executables in the install folder. Entries that pass no flag return null when the
        /// file is absent; the three launchers pass false and always get the path.
        /// </summary>
        public class Exe {
            static public string SYVOTRO_M_MAIN { get { return str_File("SYVOTRO_M_MAIN.exe"); } }
            static public string SYVOTRO_M_LAUNCHER { get { return str_File("SYVOTRO_M_LAUNCHER.exe", null, false); } }
            static public string SYVOTRO_R_LAUNCHER { get { return str_File("SYVOTRO_R_LAUNCHER.exe", null, false); } }
            static public string SYVOTRO_C_LAUNCHER { get { return str_File("SYVOTRO_C_LAUNCHER.exe", null, false); } }
            static public string SYVOTRO_M_WRAPPER { get { return str_File("SYVOTRO_M_WRAPPER.exe"); } }
            static public string ENCRT_C_AUTOALTERCHECK { get { return str_File("ENCRT_C_AUTOALTERCHECK.exe"); } }
            static public string SCHEDULEBACKUP { get { return str_File("SCHEDULEBACKUP.exe"); } }
            static public string EnCnt_MailCheck { get { return str_File("EnCnt_MailCheck.exe"); } }
            static public string rsl_cens_ { get { return str_File("rsl_cens_.exe"); } }
            /// <summary>
            /// Built from Dir.Cloud_Installer, so reading it can create that folder; the executable
            /// itself is not checked.
            /// </summary>
            static public string JalleLio_VerUp_Installer { get { return Dir.Cloud_Installer + "JalleLio_VerUp_Installer.exe"; } }
        }
        #endregion

        #region ファイル
        #region PDF
        public class Pdf {
            static public string Manual {
                get {
                    return str_File("操作ガイド(総合).pdf");
                }
            }
        }
        #endregion

        #region Ini
        public class Ini {
            static public string SyvoTro { get { return str_File("SyvoTro.ini"); } }
            static public string EDITRL { get { return str_File("EDITRL.ini"); } }
            static public string RSMail { get { return str_File("RSMail.ini"); } }
            static public string MailCheck { get { return str_File("MailCheck.ini"); } }
            /// <summary>
            /// Uses Path.Combine directly instead of str_File, so it returns the path even when the
            /// file is missing rather than null.
            /// </summary>
            static public string CensLimit { get { return Path.Combine(GetRegistory.JalleLio.InstallPath, "CensLimit.ini"); } }
            static public string CinetAPI { get { return str_File("CinetAPI.ini"); } }
            static public string MSDE_DBTOOL { get { return str_File("MSDE_DBTOOL.INI"); } }
            static public string CONTRACT_EDITRL { get { return str_File("EDITRL.ini", "CONTRACT"); } }
            static public string CONTRACT_RSMail { get { return str_File("RSMail.ini", "CONTRACT"); } }
        }
        #endregion

        #region mak
        /// <summary>
        /// Data files under the NecessaryFile middle folder; each property returns null when its
        /// file is missing.
        /// </summary>
        public class Mak {
            static public string SyvoTro { get { return str_File("SyvoTro.mak", "NecessaryFile"); } }
            static public string Remote { get { return str_File("Remote.mak", "NecessaryFile"); } }
            static public string LMIS { get { return str_File("LMIS.mak", "NecessaryFile"); } }
        }
        #endregion

        #region Xml
        public class Xml {
            /// <summary>
            /// Reading Dir.UpdateFiles may create that folder, but the XML file itself is not
            /// checked.
            /// </summary>
            static public string Failure_UpdateFiles {
                get {
                    return Path.Combine(Dir.UpdateFiles, "Failure_UpdateFiles.xml");
                }
            }
        }
        #endregion

        #region Def
        public class Def {
            static public string RSMailCert { get { return str_File("RSMailCert.def", "KEYMANAGE"); } }
        }
        #endregion

        #region Csv
        public class Csv {
            /// <summary>
            /// Builds paths in an LMIS出力 folder on the desktop rather than in the install folder,
            /// and nothing is checked or created. User maps to LmisUser.csv, not User.csv.
            /// </summary>
            static string strC_LMIS(string str_Target) => GalveVia.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + @"LMIS出力\" + str_Target + ".csv";
            static public string Account { get { return strC_LMIS("Account"); } }
            static public string Contact { get { return strC_LMIS("Contact"); } }
            static public string Event { get { return strC_LMIS("Event"); } }
            static public string Incident { get { return strC_LMIS("Incident"); } }
            static public string User { get { return strC_LMIS("LmisUser"); } }
            static public string Step2 { get { return strC_LMIS("Step2"); } }
        }
        #endregion

        #region JALLELIO_Compact.mdb
        public class mdb {
            static public string JALLELIO_Compact { get { return str_File("JALLELIO_Compact.mdb", "NecessaryFile"); } }
        }
        #endregion
        #region CUSTM
        public class Mst {
            static public string CUSTM {
                // Built with Path.Combine, so there is no existence check and no null result, and
                // the EasyEDI\SYSTEM folders are not created.
                get { return Path.Combine(GetRegistory.JalleLio.InstallPath, @"EasyEDI", @"SYSTEM", @"CUSTM.MST"); }
            }
        }
        #endregion
        #region swp.conf
        public class Conf {
            static public string swp {
                get { return Path.Combine(GetRegistory.JalleLio.InstallPath, @"swp.conf"); }
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// Reads metadata through Assembly.GetExecutingAssembly, which is the assembly containing
        /// this class, not necessarily the entry assembly of the running program.
        /// </summary>
        public class assembly {
            #region Attribute
            /// <summary>
            /// Attribute.GetCustomAttribute returns null when the attribute is not applied, so each
            /// getter below relies on its attribute being declared on the assembly.
            /// </summary>
            static Attribute GetAttribute(Type tp) { return Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), tp); }
            #endregion
            #region データ
            public static string Version
            {
                // Returns the four-part version from the assembly name, which can differ from
                // InformationalVersion.
                get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
            }

            public static string InformationalVersion
            {
                get { return ((AssemblyInformationalVersionAttribute)GetAttribute(typeof(AssemblyInformationalVersionAttribute))).InformationalVersion; }
            }

            public static string Title
            {
                get { return ((AssemblyTitleAttribute)GetAttribute(typeof(AssemblyTitleAttribute))).Title; }
            }

            public static string Description
            {
                get { return ((AssemblyDescriptionAttribute)GetAttribute(typeof(AssemblyDescriptionAttribute))).Description; }
            }

            public static string Company
            {
                get { return ((AssemblyCompanyAttribute)GetAttribute(typeof(AssemblyCompanyAttribute))).Company; }
            }

            public static string Product
            {
                get { return ((AssemblyProductAttribute)GetAttribute(typeof(AssemblyProductAttribute))).Product; }
            }

            public static string Copyright
            {
                get { return ((AssemblyCopyrightAttribute)GetAttribute(typeof(AssemblyCopyrightAttribute))).Copyright; }
            }

            public static string Trademark
            {
                get { return ((AssemblyTrademarkAttribute)GetAttribute(typeof(AssemblyTrademarkAttribute))).Trademark; }
            }
            #endregion
        }
    }
}
