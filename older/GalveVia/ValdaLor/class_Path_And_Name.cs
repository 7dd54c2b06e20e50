/*
 * Turns fixed file and folder names into absolute paths under an install folder that is read from
 * the 32-bit view of HKEY_LOCAL_MACHINE. Every path helper goes through AddMiddleDirectory, which
 * puts GetRegistory.JalleLio.InstallPath in front of the name and can add one middle folder.
 * Folder properties try to create a missing folder and return the path with a trailing backslash.
 * Most file properties return null when the file is absent. Nothing is cached, so each property
 * read queries the registry again and checks the disk, and reading a Dir property can create
 * folders.
 */
namespace ValdaLor
{
    public static class class_Path_And_Name
    {
        /// <summary>
        /// [ファイルのパスを生成]
        /// 
        /// [注 意] ファイルがなかった場合、nullが返る
        /// 
        /// str_FileName = "*.exe"のとき、
        /// 戻り値 - > d:\JalleLio\*.exe
        /// 
        /// str_FileName = "*.exe"、str_MiddleDirectory = "NecessaryFile"のとき
        /// 戻り値 - > d:\JalleLio\NecessaryFile\*.exe
        /// </summary>
        /// <param name="bol_IsNotExists_ReturnNull">ファイルが見当たらなかった時、nullを返すかどうか</param>
        private static string str_File(string str_FileName, string str_MiddleDirectory = null, bool bol_IsNotExists_ReturnNull = true)
        {
            // After this call str_FileName holds the full path, so the existence check below tests
            // that full path and not the bare name.
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);

            // With InstallPath "C:\App\" and the name "SyvoTro.ini", the result is
            // "C:\App\SyvoTro.ini" when the file exists and null when it does not. Passing false
            // for the flag returns the path without looking at the disk.
            return bol_IsNotExists_ReturnNull && !System.IO.File.Exists(str_FileName) ? null : str_FileName;
        }

        /// <summary>
        /// [ファイルのパスを生成・ファイルがない時は再作成を試みる作成する]
        /// 
        /// str_FileName = "*.exe"のとき、
        /// 戻り値 - > d:\JalleLio\*.exe
        /// 
        /// str_FileName = "*.exe"、str_MiddleDirectory = "NecessaryFile"のとき
        /// 戻り値 - > d:\JalleLio\NecessaryFile\*.exe
        /// </summary>
        private static string str_File_Restore(string str_FileName, string str_MiddleDirectory = null)
        {
            AddMiddleDirectory(ref str_FileName, str_MiddleDirectory);

            // Only a missing file is touched, so an existing file keeps its contents.
            if (!System.IO.File.Exists(str_FileName))
            {
                try
                {
                    // Opening in append mode and writing an empty string creates a zero-length
                    // file without truncating anything. Code page 932 is Shift_JIS, but the empty
                    // write puts no bytes in the file.
                    using (var writer = new System.IO.StreamWriter(str_FileName, true, System.Text.Encoding.GetEncoding(932)))
                    {
                        writer.Write("");
                    }
                }
                catch (System.Exception exception)
                {
                    // A failed create is only logged. The path is still returned, so the caller
                    // can get the path of a file that does not exist.
                    GalveVia.class_Developer_LorviDor.Console_Write(str_FileName + "が見当たらず再作成を試みましたが失敗しました。", exception);
                }
            }
            return str_FileName;
        }

        /// <summary>
        /// [フォルダのパスを生成]
        /// 
        /// str_FolderName = "CONTRACT"のとき、
        /// 戻り値 - > d:\JalleLio\CONTRACT\
        /// 
        /// str_FolderName = "NaviTemporary"、str_MiddleDirectory = "Setup"のとき
        /// 戻り値 - > d:\JalleLio\Setup\NaviTemporary\
        /// </summary>
        private static string str_Folder(string str_FolderName, string str_MiddleDirectory = null)
        {
            AddMiddleDirectory(ref str_FolderName, str_MiddleDirectory);

            // Creation is tried only when the folder is missing. The bool that bol_CreateDirectory
            // returns is ignored here, and an exception is logged rather than thrown.
            if (!System.IO.Directory.Exists(str_FolderName))
            {
                try
                {
                    GalveVia.class_GalveVia_Aggregate.bol_CreateDirectory(str_FolderName, true);
                }
                catch (System.Exception exception)
                {
                    GalveVia.class_Developer_LorviDor.Console_Write(str_FolderName + "が見当たらず再作成を試みましたが失敗しました。", exception);
                }
            }
            // The path is returned with its trailing backslash even when creation failed. That
            // backslash lets callers append a file name directly, as CreateHardEDI and
            // Exe.JalleLio_VerUp_Installer do.
            return GalveVia.class_GalveVia_Aggregate.str_EndBackSlash(str_FolderName);
        }

        /// <summary>
        /// [インストールパスと中間フォルダを付加]
        /// </summary>
        private static void AddMiddleDirectory(ref string str_FileName,
            string str_MiddleDirectory = null)
        {
            // Backslashes are trimmed from both ends of the middle folder before str_EndBackSlash,
            // so "\Temp\" and "Temp" give the same path. For example, InstallPath "C:\App\",
            // middle "Temp" and name "RecvMail" give "C:\App\Temp\RecvMail". No separator is added
            // after InstallPath, so this relies on InstallPath ending in a backslash. When the
            // registry value is missing, InstallPath is "" and the path becomes relative to the
            // current directory.
            if (str_MiddleDirectory != null)
                str_FileName = class_Path_And_Name.GetRegistory.JalleLio.InstallPath + GalveVia.class_GalveVia_Aggregate.str_EndBackSlash(str_MiddleDirectory.Trim('\\')) + str_FileName;
            else
                str_FileName = class_Path_And_Name.GetRegistory.JalleLio.InstallPath + str_FileName;
        }
        /// <summary>
        /// [レジストリから取得する]
        /// </summary>
        public static class GetRegistory
        {
            /// <summary>
            /// [JalleLio情報のパス位置を指定]
            /// </summary>
            public static class JalleLio
            {
                /// <summary>
                /// [JalleLioのレジストリから値を抜き出す]
                /// </summary>
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false)
                    => class_Path_And_Name.GetRegistory.str_GetRegistory(
                        ValdaLor.class_Path_And_Name.GetRegistory.strC_JalleLio,
                        str_Key,
                        bool_EndBackSlash);


                /// <summary>
                /// Only InstallPath is read with a trailing backslash, and AddMiddleDirectory
                /// depends on it. ProgramFolder and Version come back as stored; Dir.ProgramFolder
                /// joins ProgramFolder to the common Programs folder.
                /// </summary>
                public static string InstallPath => str_GetRegistory("InstallPath", true);
                public static string ProgramFolder => str_GetRegistory("ProgramFolder");
                public static string Version => str_GetRegistory("Version");
            }

            /// <summary>
            /// [Contractへのパスを指定]
            /// </summary>
            public static class Contract
            {
                /// <summary>
                /// [Contractのレジストリから値を抜き出す]
                /// </summary>
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false)
                    => ValdaLor.class_Path_And_Name.GetRegistory.str_GetRegistory(
                        ValdaLor.class_Path_And_Name.GetRegistory.strC_Contract,
                        str_Key,
                        bool_EndBackSlash);

                /// <summary>
                /// Read with a trailing backslash so a file name can be appended directly.
                /// </summary>
                public static string InstallPathName => str_GetRegistory("InstallPathName", true);
            }

            /// <summary>
            /// [セキュアウェアへのパスを指定]
            /// </summary>
            public static class SecureWare
            {
                /// <summary>
                /// [セキュアウェアのレジストリから値を抜き出す]
                /// </summary>
                private static string str_GetRegistory(string str_Key, bool bool_EndBackSlash = false)
                    => ValdaLor.class_Path_And_Name.GetRegistory.str_GetRegistory(
                        ValdaLor.class_Path_And_Name.GetRegistory.strC_SecureWare,
                        str_Key,
                        bool_EndBackSlash);


                /// <summary>
                /// installdir gets a trailing backslash and swpenv_getenv is returned as stored.
                /// </summary>
                public static string installdir => str_GetRegistory("installdir", true);
                public static string swpenv_getenv => str_GetRegistory("swpenv_getenv");
            }

            /// <summary>
            /// These are subkey paths under HKEY_LOCAL_MACHINE. Each nested class passes one of
            /// them to the shared str_GetRegistory below.
            /// </summary>
            public const string strC_JalleLio = @"SOFTWARE\GarroBex Corp.\JalleLio";
            public const string strC_Contract = @"SOFTWARE\NEC Soft, Ltd.\Contract";
            public const string strC_SecureWare = @"SOFTWARE\NEC\SecureWare/PKIｱﾌﾟﾘｹｰｼｮﾝ開発ｷｯﾄ";

            /// <summary>
            /// [レジストリから値を抜き出す]
            /// </summary>
            private static string str_GetRegistory(string str_Path, string str_Key, bool bool_EndBackSlash)
            {
                // RegistryView.Registry32 reads the 32-bit view of HKEY_LOCAL_MACHINE, which on
                // 64-bit Windows is the WOW6432Node branch, whether this process runs as 32-bit or
                // 64-bit.
                string str_RegistoryValue = GalveVia.class_GalveVia_Aggregate.str_Get_RegistryValue__HKEY_LOCAL_MACHINE(str_Path, str_Key, Microsoft.Win32.RegistryView.Registry32);

                // The trailing backslash is added only to a value that was found.
                if (str_RegistoryValue != null)
                    return bool_EndBackSlash ? GalveVia.class_GalveVia_Aggregate.str_EndBackSlash(str_RegistoryValue) : str_RegistoryValue;
                else
                {
                    // A missing key or value is reported through DosFLDM and becomes an empty
                    // string rather than null.
                    GalveVia.class_Developer_LorviDor.DosFLDM("取得失敗," + str_Path + "," + str_Key, 148, "str_GetRegistory", @"C:\Users\dev-user\作業者\JalleLio問題_対処一覧_revup_自動更新用編集_12_180405\JalleLio 2018改修\(2.1.7.001)\CS(2.1.7.001)修正中\ValdaLor\class_Navi.cs");
                    return "";
                }
            }
        }

        public static class GetMakContent
        {
            /// <summary>
            /// Returns the whole text of NecessaryFile\Remote.mak read as UTF-8, or "" on any
            /// failure. When the file is missing, Mak.Remote is null and the StreamReader
            /// constructor throws, which also ends in the catch and returns "".
            /// </summary>
            public static string Remote()
            {
                try
                {
                    using (var reader = new System.IO.StreamReader(ValdaLor.class_Path_And_Name.Mak.Remote, System.Text.Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
                catch (System.Exception exception)
                {
                    GalveVia.class_Developer_LorviDor.Console_Write("GetMakContent.Remote", exception);
                    return "";
                }
            }
        }

        /// <summary>
        /// [フォルダのパスを指定]
        /// </summary>
        public class Dir
        {
            /// <summary>
            /// [Cloudフォルダの指定]
            /// </summary>
            private static string str_Cloud(string str_Dir) => class_Path_And_Name.str_Folder(str_Dir, "Cloud");

            /// <summary>
            /// [プログラムフォルダのパスを生成]
            /// </summary>
            public static string ProgramFolder => System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonPrograms),
                class_Path_And_Name.GetRegistory.JalleLio.ProgramFolder) + "\\";
            /// <summary>
            /// Cloud is created directly under the install folder. The Cloud sub-folders below go
            /// through str_Cloud, which uses "Cloud" as the middle folder, so Certs becomes
            /// InstallPath + "Cloud\Certs\".
            /// </summary>
            public static string Cloud => class_Path_And_Name.str_Folder("Cloud");
            public static string Certs => str_Cloud("Certs");
            public static string GeneConFolders => str_Cloud("GeneConFolders");
            public static string Cloud_Installer => str_Cloud("Installer");
            public static string PatchFile => str_Cloud("PatchFile");
            public static string UpdateFiles => str_Cloud("UpdateFiles");
            public static string CONTRACT => class_Path_And_Name.str_Folder("CONTRACT");
            public static string Etrade => class_Path_And_Name.str_Folder("Etrade");
            public static string GeneCon => class_Path_And_Name.str_Folder("GeneCon");
            public static string NecessaryFile => class_Path_And_Name.str_Folder("NecessaryFile");
            public static string KEYMANAGE => class_Path_And_Name.str_Folder("KEYMANAGE");
            public static string EasyEDI => class_Path_And_Name.str_Folder("EasyEDI");
            public static string HardEDI => class_Path_And_Name.str_Folder("HardEDI");
            /// <summary>
            /// Creates a new timestamped folder under HardEDI on each call. It returns that
            /// folder's path with a trailing backslash, or null when bol_CreateDirectory reports
            /// failure.
            /// </summary>
            public static string CreateHardEDI()
            {
                // The name is yyyyMMdd, then the current culture's short day name in parentheses,
                // then HHmmss.fffff. The fractional seconds keep apart folders made within the
                // same second.
                string hardEDI_DirectoryName = Dir.HardEDI + System.DateTime.Now.ToString("yyyyMMdd(ddd)HHmmss.fffff") + "\\";
                if (GalveVia.class_GalveVia_Aggregate.bol_CreateDirectory(hardEDI_DirectoryName, true) == true)
                    return hardEDI_DirectoryName;
                else
                    return null; // ERROR
            }
            public static string ENCNTLOG => class_Path_And_Name.str_Folder("ENCNTLOG");
            public static string CONTLOG => class_Path_And_Name.str_Folder("CONTLOG");
            public static string Setup => class_Path_And_Name.str_Folder("Setup");
            /// <summary>
            /// Setup_Installer and Cloud_Installer both end in a folder named Installer, but under
            /// Setup and under Cloud.
            /// </summary>
            public static string Setup_Installer => class_Path_And_Name.str_Folder("Installer", "Setup");
            public static string logs => class_Path_And_Name.str_Folder("logs", "Setup");
            public static string Temp => class_Path_And_Name.str_Folder("Temp");
            public static string Temp_Logfile => class_Path_And_Name.str_Folder("Logfile", "Temp");
            public static string Temp_RecvMail => class_Path_And_Name.str_Folder("RecvMail", "Temp");
            public static string Temp_SendMail => class_Path_And_Name.str_Folder("SendMail", "Temp");
            public static string _SecureWare => class_Path_And_Name.str_Folder("_SecureWare");
            public static string _swpkiadk => class_Path_And_Name.str_Folder("_swpkiadk");
            public static string PKIWORK => class_Path_And_Name.str_Folder("PKIWORK");
        }

        /// <summary>
        /// [EXEファイルのパスを指定]
        /// </summary>
        public class Exe
        {
            /// <summary>
            /// [JalleLioを起動するプログラム]
            /// </summary>
            public static string SYVOTRO_M_MAIN => class_Path_And_Name.str_File("SYVOTRO_M_MAIN.exe");
            /// <summary>
            /// The three launcher paths pass false, so they are returned even when the exe is
            /// absent. The other str_File-based Exe paths here are null when their file is missing.
            /// </summary>
            public static string SYVOTRO_M_LAUNCHER => class_Path_And_Name.str_File("SYVOTRO_M_LAUNCHER.exe", null, false);
            public static string SYVOTRO_R_LAUNCHER => class_Path_And_Name.str_File("SYVOTRO_R_LAUNCHER.exe", null, false);
            public static string SYVOTRO_C_LAUNCHER => class_Path_And_Name.str_File("SYVOTRO_C_LAUNCHER.exe", null, false);
            /// <summary>
            /// [JalleLioを起動するプログラム]
            /// </summary>
            public static string SYVOTRO_M_WRAPPER => class_Path_And_Name.str_File("SYVOTRO_M_WRAPPER.exe");
            /// <summary>
            /// [契約定義自動変更し確認するプログラム]
            /// </summary>
            public static string ENCRT_C_AUTOALTERCHECK => class_Path_And_Name.str_File("ENCRT_C_AUTOALTERCHECK.exe");
            /// <summary>
            /// [DBバックアップ及びログファイルの削除を行なう]
            /// </summary>
            public static string SCHEDULEBACKUP => class_Path_And_Name.str_File("SCHEDULEBACKUP.exe");
            /// <summary>
            /// [管理者宛メールチェッククラス]
            /// </summary>
            public static string EnCnt_MailCheck => class_Path_And_Name.str_File("EnCnt_MailCheck.exe");
            /// <summary>
            /// [ライセンス関連]
            /// </summary>
            public static string rsl_cens_ => class_Path_And_Name.str_File("rsl_cens_.exe");
            /// <summary>
            /// [バージョンアップ]
            /// </summary>
            public static string JalleLio_VerUp_Installer => Dir.Cloud_Installer + "JalleLio_VerUp_Installer.exe";
        }

        public class Pdf
        {
            /// <summary>
            /// Null when the manual is not in the install folder, as with every str_File path that
            /// keeps the default flag.
            /// </summary>
            public static string Manual => class_Path_And_Name.str_File("操作ガイド(総合).pdf");
        }

        public class Ini
        {
            public static string SyvoTro => class_Path_And_Name.str_File("SyvoTro.ini");
            public static string EDITRL => class_Path_And_Name.str_File("EDITRL.ini");
            public static string RSMail => class_Path_And_Name.str_File("RSMail.ini");
            public static string MailCheck => class_Path_And_Name.str_File("MailCheck.ini");
            /// <summary>
            /// CensLimit.ini is joined with Path.Combine and not checked for existence, so it is
            /// returned even when the file is missing. CUSTM and swp below behave the same way.
            /// </summary>
            public static string CensLimit => System.IO.Path.Combine(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, "CensLimit.ini");
            public static string CinetAPI => class_Path_And_Name.str_File("CinetAPI.ini");
            public static string MSDE_DBTOOL => class_Path_And_Name.str_File("MSDE_DBTOOL.INI");
            /// <summary>
            /// These use the same file names as EDITRL and RSMail above, but are looked up in the
            /// CONTRACT sub-folder.
            /// </summary>
            public static string CONTRACT_EDITRL => class_Path_And_Name.str_File("EDITRL.ini", "CONTRACT");
            public static string CONTRACT_RSMail => class_Path_And_Name.str_File("RSMail.ini", "CONTRACT");
        }

        public class Mak
        {
            /// <summary>
            /// The .mak files are looked up in NecessaryFile. Remote is the file that
            /// GetMakContent.Remote reads.
            /// </summary>
            public static string SyvoTro => class_Path_And_Name.str_File("SyvoTro.mak", "NecessaryFile");
            public static string Remote => class_Path_And_Name.str_File("Remote.mak", "NecessaryFile");
            public static string LMIS => class_Path_And_Name.str_File("LMIS.mak", "NecessaryFile");
        }

        public class Xml
        {
            /// <summary>
            /// Reading Dir.UpdateFiles creates Cloud\UpdateFiles if it is missing. The xml file
            /// itself is not checked.
            /// </summary>
            public static string Failure_UpdateFiles => System.IO.Path.Combine(class_Path_And_Name.Dir.UpdateFiles, "Failure_UpdateFiles.xml");
        }

        public class Def
        {
            public static string RSMailCert => class_Path_And_Name.str_File("RSMailCert.def", "KEYMANAGE");
        }

        public class Csv
        {
            /// <summary>
            /// These CSV paths are built on the desktop folder instead of the install folder, and
            /// the folder is neither checked nor created. User maps to LmisUser.csv.
            /// </summary>
            private static string strC_LMIS(string str_Target) => GalveVia.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "LMIS出力\\" + str_Target + ".csv";
            public static string Account => strC_LMIS("Account");
            public static string Contact => strC_LMIS("Contact");
            public static string Event => strC_LMIS("Event");
            public static string Incident => strC_LMIS("Incident");
            public static string User => strC_LMIS("LmisUser");
            public static string Step2 => strC_LMIS("Step2");
        }

        public class mdb
        {
            /// <summary>
            /// Like the Mak paths, this looks in NecessaryFile and is null when the file is
            /// missing.
            /// </summary>
            public static string JALLELIO_Compact => class_Path_And_Name.str_File("JALLELIO_Compact.mdb", "NecessaryFile");
        }

        public class Mst
        {
            /// <summary>
            /// Path.Combine inserts separators only where needed, giving InstallPath +
            /// "EasyEDI\SYSTEM\CUSTM.MST" without a doubled backslash.
            /// </summary>
            public static string CUSTM => System.IO.Path.Combine(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, "EasyEDI", "SYSTEM", "CUSTM.MST");
        }

        public class Conf
        {
            public static string swp => System.IO.Path.Combine(class_Path_And_Name.GetRegistory.JalleLio.InstallPath, @"swp.conf");
        }

        public class assembly
        {
            /// <summary>
            /// GetExecutingAssembly is the assembly holding this class, not the program that calls
            /// it. GetAttribute returns null when the attribute is not declared, and the properties
            /// below then throw NullReferenceException.
            /// </summary>
            private static System.Attribute GetAttribute(System.Type tp) => System.Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), tp);
            /// <summary>
            /// Version is the assembly name's version in its four-part Major.Minor.Build.Revision
            /// form. The other properties read declared attributes instead.
            /// </summary>
            public static string Version => System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            public static string InformationalVersion => ((System.Reflection.AssemblyInformationalVersionAttribute)GetAttribute(typeof(System.Reflection.AssemblyInformationalVersionAttribute))).InformationalVersion;
            public static string Title => ((System.Reflection.AssemblyTitleAttribute)GetAttribute(typeof(System.Reflection.AssemblyTitleAttribute))).Title;
            public static string Description => ((System.Reflection.AssemblyDescriptionAttribute)GetAttribute(typeof(System.Reflection.AssemblyDescriptionAttribute))).Description;
            public static string Company => ((System.Reflection.AssemblyCompanyAttribute)GetAttribute(typeof(System.Reflection.AssemblyCompanyAttribute))).Company;
            public static string Product => ((System.Reflection.AssemblyProductAttribute)GetAttribute(typeof(System.Reflection.AssemblyProductAttribute))).Product;
            public static string Copyright => ((System.Reflection.AssemblyCopyrightAttribute)GetAttribute(typeof(System.Reflection.AssemblyCopyrightAttribute))).Copyright;
            public static string Trademark => ((System.Reflection.AssemblyTrademarkAttribute)GetAttribute(typeof(System.Reflection.AssemblyTrademarkAttribute))).Trademark;
        }
    }
}
