/*
 * Resolves the program's file and folder paths from an install directory read from the 32-bit
 * HKEY_LOCAL_MACHINE registry view, reading the registry again on every property access instead of
 * caching it. Most properties send a file or folder name, optionally with a middle directory,
 * through AddMiddleDirectory to prefix that install path. File lookups then return null for a
 * missing file unless told otherwise, and folder lookups create the folder on the spot. A few
 * paths are joined directly with Path.Combine or concatenation and skip both the existence check
 * and folder creation. A missing registry value is logged and yields an empty string, which leaves
 * every derived path relative.
 */
using System;
using System.IO;
using System.Text;
using VALMEVIO;

namespace ValdaLor
{
    public static class class_Path_And_Name
    {
        #region - メソッド -
        #region - テーブル -
        /// <summary>
        /// Extension used as "name".str_File(middle), where the first argument after the receiver
        /// is the middle directory, not a second name. With the default flag, a missing file yields
        /// null, so callers must handle null. Passing false returns the composed path whether or
        /// not the file exists. Example: "CCCom.dll".str_File() tests &lt;InstallPath&gt;CCCom.dll.
        /// </summary>
        private static string str_File(this string str_FileName, string str_MiddleDirectory = null, bool bol_IsNotExists_ReturnNull = true)
        {
            // Dynamicに中間ディレクトリを挿入
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);

            // インストールディレクトリに存在しなければNullを返す
            if(bol_IsNotExists_ReturnNull && !File.Exists(str_FileName)) return null;
            return str_FileName;
        }
        /// <summary>
        /// Composes the path the same way as str_File, but creates a missing file empty instead of
        /// reporting it. The path is returned even when creation failed, because the exception is
        /// only logged, so the result cannot tell success from failure.
        /// </summary>
        private static string str_File_Restore(this string str_FileName, string str_MiddleDirectory = null)
        {
            // Dynamicに中間ディレクトリを挿入
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);

            // インストールディレクトリに存在しなければ作る
            if(!File.Exists(str_FileName))
            {
                try
                {
                    // Append mode (true) writes nothing and so leaves intact a file that appeared
                    // between the existence check and the open. Code page 932 is the encoding, and
                    // the using block closes the handle.
                    using (StreamWriter file = new StreamWriter(str_FileName, true, Encoding.GetEncoding(932)))
                    {
                        file.Write("");
                    }
                }
                catch (Exception e)
                {
                    VALMEVIO.class_Developer_LorviDor.Console_Write(str_FileName + "が見当たらず再作成を試みましたが失敗しました。", e);
                }
            }
            return str_FileName;
        }
        /// <summary>
        /// Each access creates the folder when it is missing, so merely reading a Dir property can
        /// change the disk. A failed creation is only logged. The path is still returned and always
        /// ends in a backslash, which callers such as Exe.JalleLio_VerUp_Installer rely on when
        /// appending file names.
        /// </summary>
        private static string str_Folder(this string str_FolderName, string str_MiddleDirectory = null)
        {
            // Dynamicに中間ディレクトリを挿入
            AddMiddleDirectory(ref str_FolderName, str_MiddleDirectory);

            // インストールディレクトリに存在しなければ作る
            if(!Directory.Exists(str_FolderName))
            {
                try
                {
                    VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(str_FolderName, true);
                }
                catch (Exception e)
                {
                    VALMEVIO.class_Developer_LorviDor.Console_Write(str_FolderName + "が見当たらず再作成を試みましたが失敗しました。", e);
                }
            }
            return VALMEVIO.class_GalveVia_Aggregate.str_EndBackSlash(str_FolderName);
        }
        /// <summary>
        /// Rewrites the name in place to InstallPath + middle + name. InstallPath is requested with
        /// the end-backslash flag, so no separator is inserted here. Example: name "EDITRL.ini"
        /// with middle "\CONTRACT\" trims to "CONTRACT", passes through str_EndBackSlash and gives
        /// &lt;InstallPath&gt;CONTRACT\EDITRL.ini.
        /// </summary>
        private static void AddMiddleDirectory(ref string str_FileName, string str_MiddleDirectory = null)
        {
            // Only null skips the middle directory. An empty string still takes this branch and is
            // handed to str_EndBackSlash.
            if (str_MiddleDirectory != null)
            {
                // InstallPath triggers a registry read on each call, so every path built here
                // costs one lookup.
                str_FileName
                    = ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath
                    + VALMEVIO.class_GalveVia_Aggregate.str_EndBackSlash(str_MiddleDirectory.Trim("\\".ToCharArray()[0])) + str_FileName;
            }
            else
            {
                str_FileName = ValdaLor.class_Path_And_Name.GetRegistory.JalleLio.InstallPath + str_FileName;
            }
        }
        #endregion//テーブル -
        #endregion//メソッド -

        #region - クラス -
        /// <summary>
        /// Each nested class fixes one key path and forwards value names to the shared private
        /// reader. Directory values are requested with the end-backslash step, and other values
        /// come back as stored.
        /// </summary>
        public static class GetRegistory
        {
            #region - 定数 -
            /// <summary>
            /// Registry key paths under HKEY_LOCAL_MACHINE. JalleLio, Contract and SecureWare below
            /// each bind one of these constants.
            /// </summary>
            public const string strC_JalleLio = @"SOFTWARE\GarroBex Corp.\JalleLio";
            public const string strC_Contract = @"SOFTWARE\NEC Soft, Ltd.\Contract";
            public const string strC_SecureWare = @"SOFTWARE\NEC\SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ";
            #endregion//定数 -

            /// <summary>
            /// Reads through the 32-bit registry view, so on a 64-bit system the lookup goes to the
            /// view seen by 32-bit programs. A null result is logged with the key path and value
            /// name and becomes an empty string, so callers never get null. That empty string skips
            /// the end-backslash step even when it was requested.
            /// </summary>
            private static string str_GetRegistory(string str_Path, string str_Key, bool bool_EndBackSlash)
            {
                string str_Result
                    = VALMEVIO.class_GalveVia_Aggregate.str_Get_RegistryValue__HKEY_LOCAL_MACHINE(str_Path, str_Key, Microsoft.Win32.RegistryView.Registry32);

                if (str_Result != null)
                {
                    return bool_EndBackSlash ? VALMEVIO.class_GalveVia_Aggregate.str_EndBackSlash(str_Result) : str_Result;
                }
                else
                {
                    VALMEVIO.class_Developer_LorviDor.DosFLDM
                        (
                            string.Format("取得失敗,{0},{1}", str_Path, str_Key)
                        );
                    return "";
                }
            }

            #region - クラス -
            public static class JalleLio
            {
                /// <summary>
                /// Hides the outer reader of the same name and binds this class's key path. The
                /// backslash flag defaults to false.
                /// </summary>
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false) => ValdaLor.class_Path_And_Name.GetRegistory.str_GetRegistory(strC_JalleLio, str_Key, bool_EndBackSlash);

                /// <summary>
                /// Every install-relative path in this file starts from this property, so one
                /// missing value turns all of them into relative paths.
                /// </summary>
                public static string InstallPath => str_GetRegistory("InstallPath", true);
                public static string ProgramFolder => str_GetRegistory("ProgramFolder");
                public static string Version => str_GetRegistory("Version");
            }

            public static class Contract
            {
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false) => ValdaLor.class_Path_And_Name.GetRegistory.str_GetRegistory(strC_Contract, str_Key, bool_EndBackSlash);

                public static string InstallPathName => str_GetRegistory("InstallPathName", true);
            }

            public static class SecureWare
            {
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false) => ValdaLor.class_Path_And_Name.GetRegistory.str_GetRegistory(strC_SecureWare, str_Key, bool_EndBackSlash);

                /// <summary>
                /// installdir gets the end-backslash step, while swpenv_getenv is returned exactly
                /// as read.
                /// </summary>
                public static string installdir          => str_GetRegistory("installdir", true);
                public static string swpenv_getenv       => str_GetRegistory("swpenv_getenv");
            }
            #endregion//クラス -
        }

        /// <summary>
        /// Returns the whole text of two .mak files, or an empty string on any failure.
        /// </summary>
        public static class GetMakContent
        {
            public static string KikinMyPage => GetMak(ValdaLor.class_Path_And_Name.Mak.KikinMyPage);
            public static string Remote => GetMak(ValdaLor.class_Path_And_Name.Mak.Remote);

            #region - メソッド -
            /// <summary>
            /// Reads the file to the end as UTF-8. Mak properties return null for a missing file,
            /// StreamReader then throws, and the catch logs and returns "". A missing file, an
            /// unreadable one and an empty one therefore look the same to callers.
            /// </summary>
            private static string GetMak(string str_Path)
            {
                try
                {
                    using (var sr = new StreamReader(str_Path, Encoding.UTF8))
                    {
                        return sr.ReadToEnd();
                    }
                }
                catch (Exception e)
                {
                    VALMEVIO.class_Developer_LorviDor.Console_Write("GetMakContent.Remote", e);
                    return "";
                }
            }
            #endregion//メソッド -
        }

        #region - Dir -
        /// <summary>
        /// Folder paths. Each property that goes through str_Folder creates its folder when read,
        /// and CreateHardEDI makes a new folder on each call.
        /// </summary>
        public class Dir
        {
            /// <summary>
            /// Places a subfolder under Cloud, so "Certs" resolves to
            /// &lt;InstallPath&gt;Cloud\Certs\.
            /// </summary>
            private static string str_Cloud(string str_Dir) => ValdaLor.class_Path_And_Name.str_Folder(str_Dir, "Cloud");

            /// <summary>
            /// The registry value is taken relative to the all-users Start menu Programs folder. A
            /// trailing backslash is added because Path.Combine does not add one. Where that folder is
            /// reported empty (Mono), the full path puts it under the current directory.
            /// </summary>
            public static string ProgramFolder => Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), GetRegistory.JalleLio.ProgramFolder)) + "\\";

            public static string Cloud => ValdaLor.class_Path_And_Name.str_Folder("Cloud");
            public static string Certs => str_Cloud("Certs");
            public static string GeneConFolders => str_Cloud("GeneConFolders");
            public static string Cloud_Installer => str_Cloud("Installer");
            public static string PatchFile => str_Cloud("PatchFile");
            public static string UpdateFiles => str_Cloud("UpdateFiles");

            public static string CONTRACT       => ValdaLor.class_Path_And_Name.str_Folder("CONTRACT");
            /// <summary>
            /// CONTRACT_Etrade and Etrade share a folder name but differ by middle directory:
            /// &lt;InstallPath&gt;CONTRACT\Etrade\ versus &lt;InstallPath&gt;Etrade\.
            /// </summary>
            public static string CONTRACT_Etrade => ValdaLor.class_Path_And_Name.str_Folder("Etrade", "CONTRACT");
            public static string Etrade         => ValdaLor.class_Path_And_Name.str_Folder("Etrade");
            public static string GeneCon        => ValdaLor.class_Path_And_Name.str_Folder("GeneCon");
            public static string NecessaryFile  => ValdaLor.class_Path_And_Name.str_Folder("NecessaryFile");
            public static string KEYMANAGE      => ValdaLor.class_Path_And_Name.str_Folder("KEYMANAGE");
            public static string EasyEDI        => ValdaLor.class_Path_And_Name.str_Folder("EasyEDI");
            public static string HardEDI        => ValdaLor.class_Path_And_Name.str_Folder("HardEDI");
            /// <summary>
            /// Reading HardEDI first also creates the parent folder. The new name is year, month
            /// and day, the abbreviated day name in parentheses, then 24-hour time with five
            /// fractional-second digits. The day name follows the current culture. Returns null
            /// when bol_CreateDirectory reports false, so callers must check.
            /// </summary>
            public static string CreateHardEDI()
            {
                string str_Path = HardEDI + DateTime.Now.ToString("yyyyMMdd(ddd)HHmmss.fffff") + "\\";
                return VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(str_Path, true) ? str_Path : null;
            }
            public static string ENCNTLOG       => ValdaLor.class_Path_And_Name.str_Folder("ENCNTLOG");
            public static string CONTLOG        => ValdaLor.class_Path_And_Name.str_Folder("CONTLOG");
            public static string Setup          => ValdaLor.class_Path_And_Name.str_Folder("Setup");
            /// <summary>
            /// Setup_Installer and logs both sit under Setup, and Cloud_Installer is a separate
            /// folder under Cloud.
            /// </summary>
            public static string Setup_Installer => ValdaLor.class_Path_And_Name.str_Folder("Installer", "Setup");
            public static string logs            => ValdaLor.class_Path_And_Name.str_Folder("logs", "Setup");

            public static string Temp           => ValdaLor.class_Path_And_Name.str_Folder("Temp");
            /// <summary>
            /// The three Temp_ entries nest under Temp, and reading any of them creates its own
            /// subfolder.
            /// </summary>
            public static string Temp_Logfile    => ValdaLor.class_Path_And_Name.str_Folder("Logfile", "Temp");
            public static string Temp_RecvMail   => ValdaLor.class_Path_And_Name.str_Folder("RecvMail", "Temp");
            public static string Temp_SendMail   => ValdaLor.class_Path_And_Name.str_Folder("SendMail", "Temp");


            // - - - 以下、SecureWare ( 秘文 ) - - -
            public static string _SecureWare  => ValdaLor.class_Path_And_Name.str_Folder("_SecureWare");
            /// <summary>
            /// These resolve directly under the install directory and are created on first read,
            /// like the entries above.
            /// </summary>
            public static string _swpkiadk    => ValdaLor.class_Path_And_Name.str_Folder("_swpkiadk");

            public static string PKIWORK      => ValdaLor.class_Path_And_Name.str_Folder("PKIWORK");


            // - - - 技術資料 - - -
            public static string Attach => ValdaLor.class_Path_And_Name.str_Folder("技術資料");
        }
        #endregion//Dir -

        #region - Exe -
        /// <summary>
        /// Executable paths. Entries using the default str_File flag are null when the file is
        /// absent.
        /// </summary>
        public class Exe
        {
            public static string SYVOTRO_M_MAIN           => "SYVOTRO_M_MAIN.exe".str_File();

            /// <summary>
            /// Passing false skips the existence check, so the three launcher paths come back
            /// non-null even when the file is missing.
            /// </summary>
            public static string SYVOTRO_M_LAUNCHER       => "SYVOTRO_M_LAUNCHER.exe".str_File(null, false);
            public static string SYVOTRO_R_LAUNCHER       => "SYVOTRO_R_LAUNCHER.exe".str_File(null, false);
            public static string SYVOTRO_C_LAUNCHER       => "SYVOTRO_C_LAUNCHER.exe".str_File(null, false);

            public static string SYVOTRO_M_WRAPPER        => "SYVOTRO_M_WRAPPER.exe".str_File();

            public static string ENCNT_C_SENDRECIEVE    => "ENCNT_C_SENDRECIEVE.EXE".str_File();
            public static string ENCRT_C_AUTOALTERCHECK => "ENCRT_C_AUTOALTERCHECK.exe".str_File();
            public static string SCHEDULEBACKUP         => "SCHEDULEBACKUP.exe".str_File();
            public static string EnCnt_MailCheck        => "EnCnt_MailCheck.exe".str_File();
            public static string rsl_cens_              => "rsl_cens_.exe".str_File();

            /// <summary>
            /// Built by concatenation instead of str_File, so the path is never null and the file
            /// is not checked. Reading it still creates Cloud\Installer\ through Dir.
            /// </summary>
            public static string JalleLio_VerUp_Installer => ValdaLor.class_Path_And_Name.Dir.Cloud_Installer + "JalleLio_VerUp_Installer.exe";
        }
        #endregion//Exe -

        #region - Dll -
        public class Dll
        {
            public static string CCCom                  => "CCCom.dll".str_File();
        }
        #endregion//Dll -

        #region - PDF -
        public class Pdf
        {
            public static string Manual                 => "操作ガイド(総合).pdf".str_File();
        }
        #endregion//PDF -

        #region - ini -
        public class Ini
        {
            /// <summary>
            /// Files under the install directory. Entries built by str_File are null when absent.
            /// </summary>
            public static string SyvoTro                  => "SyvoTro.ini".str_File();
            public static string EDITRL                 => "EDITRL.ini".str_File();
            public static string RSMail                 => "RSMail.ini".str_File();
            public static string MailCheck              => "MailCheck.ini".str_File();
            /// <summary>
            /// Path.Combine replaces str_File here, so there is no existence check and no null.
            /// With an empty InstallPath the result is just "CensLimit.ini".
            /// </summary>
            public static string CensLimit              => System.IO.Path.Combine(GetRegistory.JalleLio.InstallPath, "CensLimit.ini");
            public static string CinetAPI               => "CinetAPI.ini".str_File();
            public static string MSDE_DBTOOL            => "MSDE_DBTOOL.INI".str_File();

            /// <summary>
            /// Same file names as EDITRL and RSMail, but looked up in CONTRACT. Each pair resolves
            /// on its own, so one can be null while the other is not.
            /// </summary>
            public static string CONTRACT_EDITRL        => "EDITRL.ini".str_File("CONTRACT");
            public static string CONTRACT_RSMail        => "RSMail.ini".str_File("CONTRACT");
        }
        #endregion//ini -

        #region - mak -
        public class Mak
        {
            /// <summary>
            /// All four are looked up in NecessaryFile. Reading them does not create that folder,
            /// unlike Dir.NecessaryFile.
            /// </summary>
            public static string SyvoTro                  => "SyvoTro.mak".str_File("NecessaryFile");
            public static string KikinMyPage            => "KikinMyPage.mak".str_File("NecessaryFile");
            public static string Remote                 => "Remote.mak".str_File("NecessaryFile");
            public static string LMIS                   => "LMIS.mak".str_File("NecessaryFile");
        }
        #endregion//mak -

        #region - xml -
        public class Xml
        {
            /// <summary>
            /// Reading this creates Cloud\UpdateFiles\ through Dir, but the XML file itself is
            /// neither checked nor created.
            /// </summary>
            public static string Failure_UpdateFiles           => System.IO.Path.Combine(ValdaLor.class_Path_And_Name.Dir.UpdateFiles, "Failure_UpdateFiles.xml");
        }
        #endregion//xml -

        #region - def -
        public class Def
        {
            /// <summary>
            /// Files in KEYMANAGE, each null when absent.
            /// </summary>
            public static string RSMailCert             => "RSMailCert.def".str_File("KEYMANAGE");
            public static string RSMailCustomer         => "RSMailCustomer.def".str_File("KEYMANAGE");
            public static string RSMailOwner            => "RSMailOwner.def".str_File("KEYMANAGE");
            public static string RSMailPass             => "RSMailPass.def".str_File("KEYMANAGE");
        }
        #endregion//def -

        #region - csv -
        public class Csv
        {
            /// <summary>
            /// Exports go to an LMIS output folder on the desktop, not under the install directory.
            /// The desktop path is concatenated as given with no separator added, and nothing is
            /// checked or created. User maps to LmisUser.csv.
            /// </summary>
            private static string strC_LMIS(string str_Target) => VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "LMIS出力\\" + str_Target + ".csv";

            public static string User                   => strC_LMIS("LmisUser");
            public static string Account                => strC_LMIS("Account");
            public static string Contact                => strC_LMIS("Contact");
            public static string Incident               => strC_LMIS("Incident");
            public static string Event                  => strC_LMIS("Event");
            public static string Task                   => strC_LMIS("Task");
            public static string Step2                  => strC_LMIS("Step2");
            #endregion//csv -
        }

        #region - mdb -
        public class AccessDatabase
        {
            /// <summary>
            /// Null when the database file is missing from NecessaryFile.
            /// </summary>
            public static string JALLELIO_Compact      => "JALLELIO_Compact.mdb".str_File("NecessaryFile");
            #endregion//mdb -
        }

        #region - mst -
        public class Mst
        {
            /// <summary>
            /// Joins the segments into &lt;InstallPath&gt;EasyEDI\SYSTEM\CUSTM.MST. Unlike
            /// Dir.EasyEDI it creates no folder, and it checks nothing.
            /// </summary>
            public static string CUSTM                  => Path.Combine(GetRegistory.JalleLio.InstallPath, "EasyEDI", "SYSTEM", "CUSTM.MST");
        }
        #endregion//mst -

        #region - conf -
        public class Conf
        {
            /// <summary>
            /// Not existence-checked, so it is non-null even when the file is missing.
            /// </summary>
            public static string swp                    => Path.Combine(GetRegistory.JalleLio.InstallPath, "swp.conf");
        }
        #endregion//cont -

        #region - assembly -
        /// <summary>
        /// Adds no members, so everything it offers comes from VALMEVIO.assembly.
        /// </summary>
        public class assembly : VALMEVIO.assembly { }
        #endregion//assembly -
        #endregion//クラス -
    }
}
