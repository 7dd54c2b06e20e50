/*
 * Provides static helpers that delete values, keys and key trees under HKEY_LOCAL_MACHINE, measure
 * and copy folders recursively, and read the process working directory and assembly folder. They
 * also create, read, edit and delete .lnk and .url shortcuts and convert between CSV files,
 * DataTables, delimited or boxed text, and XML. Shortcut work goes through COM: WSH objects for
 * creating and editing, and Shell32 or WSH for reading targets. CSV is read through the Jet OLE DB
 * text driver, and all delimited output is built by str_Get_DataTable_SV. The CSV/XML converters
 * chain dttb_CSV_To_Datatable and WriteCsv. Most methods catch errors, log them through
 * class_Developer_LorviDor.Console_Write, and return false, -1, null or an empty table instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Text;
using System.Linq;

using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;

using System.Data;
using System.Data.OleDb;

using System.Windows.Forms;

using System.DirectoryServices;
using Microsoft.Win32;

using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using System.Management;


using VALMEVIO;

namespace VALMEVIO
{
    public static partial class class_GalveVia_Aggregate
    {


        #region Windows Registryについて

        /// <summary>
        /// 【消】レジストリキーを削除する。（HKEY_LOCAL_MACHINE用）、削除完了時true
        /// </summary>
        /// <param name="str_RegLoot">　削除したいLootに</param>
        /// <param name="name">削除したいレジストリキーのName</param>
        /// <returns></returns>
        public static bool bol_DeleteRegistry_One__HKEY_LOCAL_MACHINE(string str_RegLoot, string name)
        {
            // Only the single value called name is removed; the key that holds it and its other
            // values stay.
            try
            {
                // The second argument opens the key writable, which DeleteValue needs. OpenSubKey
                // returns null for a missing key, and the resulting exception on the next line
                // ends in the catch with false.
                using (RegistryKey regKey_Loot = Registry.LocalMachine.OpenSubKey(str_RegLoot, true))
                {
                    // With false, a value that does not exist raises no error, so a missing value
                    // still returns true.
                    regKey_Loot.DeleteValue(name, false);
                }
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(string.Format("str_RegLoot:{0}\r\nname:{1}", str_RegLoot, name), ex);
                // Any failure, such as a missing key or denied access, is logged with both
                // arguments and reported only as false.
                return false;
            }
        }

        /// <summary>
        /// 【消】レジストリキー以下のすべてを削除する。（問１はバックスラッシュ無しでも対応する）（問２は非該当時、何もせずfalseを返す）（HKEY_LOCAL_MACHINE用）、削除完了時true
        /// </summary>
        /// <param name="str_RegLoot">　削除したいLootに</param>
        /// <returns></returns>
        public static bool bol_DeleteRegistry_All__HKEY_LOCAL_MACHINE(string str_RegLoot)
        {
            try
            {
                // The prefix must match with exact case here; "hkey_local_machine\..." is passed
                // on unchanged and then fails or deletes nothing.
                if (str_RegLoot.IndexOf(@"HKEY_LOCAL_MACHINE\") == 0) str_RegLoot = Delete(str_RegLoot, @"HKEY_LOCAL_MACHINE\");
                // With false, a key that does not exist raises no error, so this returns true
                // whether or not anything was deleted.
                Registry.LocalMachine.DeleteSubKeyTree(str_RegLoot, false);
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(string.Format("str_RegLoot:{0}", str_RegLoot), ex);
                return false;
            }
        }



        /// <summary>
        /// レジストリ情報を該当キーだけ個別削除する（HKEY_LOCAL_MACHINE用）
        /// ※Win10　にて保護されたキーは削除できない
        /// </summary>
        /// <param name="str_RegLoot"></param>
        /// <returns></returns>
        public static bool bol_DeleteRegistry_Key__HKEY_LOCAL_MACHINE(string str_RegLoot, ref string str_Error)
        {
            try
            {
                // ToUpper makes the prefix test case-insensitive. Left_Delete is given 19, the
                // length of "HKEY_LOCAL_MACHINE\", so "hkey_local_machine\Software\X" becomes
                // "Software\X".
                if (str_RegLoot.ToUpper().IndexOf(@"HKEY_LOCAL_MACHINE\") == 0) str_RegLoot = Left_Delete(str_RegLoot, 19);
                // DeleteSubKey removes this key only. It throws when the key does not exist or still
                // has subkeys, so either returns false with the message in str_Error, unlike the
                // All variant.
                Registry.LocalMachine.DeleteSubKey(str_RegLoot);
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(string.Format("str_RegLoot:{0}", str_RegLoot), ex);
                // str_Error is written only on failure; on success the caller's string keeps its
                // previous value.
                str_Error = ex.Message;
                return false;
            }
        }




        /// <summary>
        /// レジストリ情報を該当キー以下、すべて削除する（HKEY_LOCAL_MACHINE用）
        /// ※Win10　にて保護されたキーは削除できない
        /// </summary>
        /// <param name="str_RegLoot"></param>
        /// <param name="str_Error"></param>
        /// <returns></returns>
        public static bool bol_DeleteRegistry_KeyTree__HKEY_LOCAL_MACHINE(string str_RegLoot, ref string str_Error)
        {
            try
            {
                // Same case-insensitive prefix handling as the single-key variant; 19 is the
                // length of "HKEY_LOCAL_MACHINE\".
                if (str_RegLoot.ToUpper().IndexOf(@"HKEY_LOCAL_MACHINE\") == 0) str_RegLoot = Left_Delete(str_RegLoot, 19);
                // This overload throws when the key does not exist, so a missing key returns false
                // with its message in str_Error, unlike
                // bol_DeleteRegistry_All__HKEY_LOCAL_MACHINE.
                Registry.LocalMachine.DeleteSubKeyTree(str_RegLoot);
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(string.Format("str_RegLoot:{0}", str_RegLoot), ex);
                str_Error = ex.Message;
                return false;
            }
        }
        #endregion Windows Registryについて




        #region Directoryについて

        /// <summary>
        /// 【表】動作中のカレントディレクトリの取得・ 格納
        /// </summary>
        public static string p_CurrentDirectory
        {
            // Returns the process-wide working directory, which affects how every relative path in
            // the process is resolved.
            get { return Directory.GetCurrentDirectory(); }
            set
            {
                // A folder that does not exist is ignored silently, and the working directory
                // stays as it was.
                if (!Directory.Exists(value)) return;
                // The value passes through str_EndBackSlash before it is assigned, both here and
                // in SetCurrentDirectory below.
                System.Environment.CurrentDirectory = str_EndBackSlash(value);
                Directory.SetCurrentDirectory(str_EndBackSlash(value));
            }
        }


        /// <summary>
        /// 【表】指定したフォルダーのサイズ（Byte）
        /// （エラー時‥‥-1）
        /// </summary>
        /// <param name="str_Path"></param>
        /// <returns></returns>
        public static long lng_GetDirectorySize(string str_Path)
        {
            // Trailing backslashes are trimmed before the existence check, so "C:\data\\" is
            // tested as "C:\data".
            str_Path = str_Path.TrimEnd(new char[] { '\\' });
            try
            { 
                // An error anywhere in the recursive walk, such as a subfolder that cannot be
                // read, surfaces in the catch below and gives -1 for the whole call.
                if(Directory.Exists(str_Path)) return lng_GetDirectorySize(new DirectoryInfo(str_Path));
                // -1 marks a missing folder, so callers can tell it apart from an existing empty
                // folder, which gives 0.
                return -1;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("lng_GetDirectorySize", ex);
                return -1;
            }
        }
        /// <summary>
        /// 【裏】指定したフォルダーのサイズ（Byte）
        /// </summary>
        /// <param name="di_Target">指定するフォルダーのDirectoryInfo</param>
        /// <returns></returns>
        private static long lng_GetDirectorySize(DirectoryInfo di_Target)
        {
            // Sums file lengths directly in this folder and then adds each subfolder's total by
            // recursion. Example: files of 100 and 50 bytes plus a subfolder holding 30 bytes
            // gives 180.
            long totalSize = 0;
            //フォルダ内のファイルのサイズを合計する
            foreach (FileInfo fi in di_Target.GetFiles())
            {
                totalSize += fi.Length;
            }
            //フォルダ内のファイルのサイズ・サブフォルダ内も同様に再帰からのファイルサイズで足し込む
            foreach (DirectoryInfo di in di_Target.GetDirectories())
            {
                // Recursion has no depth limit and ends only when a folder has no subfolders.
                totalSize += lng_GetDirectorySize(di);
            }

            // Sizes are the files' logical lengths from FileInfo.Length, not the space they take
            // on disk.
            return totalSize;
        }


        /// <summary>
        /// 【表】ディレクトリのコピーを行う（直下だけでなく再帰的にコピーする）
        /// </summary>
        /// <param name="str_Path_From">コピー元</param>
        /// <param name="str_Path_To">コピー先</param>
        public static bool CopyDirectory(string str_Path_From, string str_Path_To)
        {
            // Both paths pass through str_EndBackSlash before the plain string concatenations
            // below build child paths.
            str_Path_From = str_EndBackSlash(str_Path_From);
            str_Path_To = str_EndBackSlash(str_Path_To);
            //コピー元のディレクトリが存在しない場合
            if (!Directory.Exists(str_Path_From))
            {
                class_Developer_LorviDor.Console_Write("str_Path_From Exists false");
                return false;
            }

            //コピー先のディレクトリがなければ作成する
            if (!Directory.Exists(str_Path_To))
            {
                // Attributes are copied from the source only when the target folder is created
                // here; a target that already exists keeps its own attributes.
                Directory.CreateDirectory(str_Path_To);
                File.SetAttributes(str_Path_To, File.GetAttributes(str_Path_From));
            }

            //コピー元のディレクトリのファイルのコピー
            foreach (string str_Path_From_file in Directory.GetFiles(str_Path_From))
            {
                try
                {
                    // Existing files at the target are overwritten because the third argument is
                    // true.
                    File.Copy(str_Path_From_file, str_Path_To + Path.GetFileName(str_Path_From_file), true);
                }
                catch (Exception ex)
                {
                    class_Developer_LorviDor.Console_Write("CopyDirectory", ex);
                    // The first file that fails ends the whole copy with false; files already
                    // copied stay in the target.
                    return false;
                }
            }

            //コピー元のディレクトリをコピー
            foreach (string str_From_directory in Directory.GetDirectories(str_Path_From))
            {
                // Subfolders are copied by recursion into a same-named folder under the target. A
                // failure inside a subfolder ends the copy with false as well.
                if (!CopyDirectory(str_From_directory, str_Path_To + Path.GetFileName(str_From_directory))) return false;
            }

            // Reached only when every file and every subfolder at each level has copied.
            return true;
        }

        #endregion Directoryについて





        #region Executing File


        /// <summary>
        /// 【表】動作中 exe Ssembly が存在するディレクトリパス
        /// </summary>
        /// <returns></returns>
        public static String str_ExePath(bool bol_BackSlash = true)
        {
            // Location belongs to the assembly that contains this code, which can be a library
            // rather than the started exe. Example: "C:\App\lib.dll" gives "C:\App\" with the
            // default true, or "C:\App" with false.
            return
                    System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
                    + (bol_BackSlash ? System.IO.Path.DirectorySeparatorChar.ToString() : "");
        }

        #endregion Executing File




        #region ShortCutFile


        /// <summary>
        /// 【表】ショートカットを作成する
        /// </summary>
        /// <param name="str_CreatePath">作成するファイルパス</param>
        /// <param name="str_TargetPath">実行したいファイルパス(最後に拡張子を含まなければならない)</param>
        /// <param name="str_WorkingDirectory">作業フォルダ(使われているフォルダ)</param>
        /// <returns></returns>
        public static void fn_CreateLnkShortCut(string str_CreatePath, string str_TargetPath, string str_WorkingDirectory = null)
        {
            // A WSH COM object; it is released in the finally block whether or not the save
            // succeeds.
            IWshRuntimeLibrary.WshShell wshShell = new IWshRuntimeLibrary.WshShell();
            IWshRuntimeLibrary.IWshShortcut shortcut = null;
            try
            {
                // CreateShortcut loads an existing .lnk or starts a new one in memory; nothing is
                // written to disk until Save.
                shortcut = (IWshRuntimeLibrary.IWshShortcut)wshShell.CreateShortcut(str_CreatePath);

                //ショートカットのリンク先
                shortcut.TargetPath = str_TargetPath;

                //作業フォルダ名
                if (str_WorkingDirectory != null) shortcut.WorkingDirectory = str_WorkingDirectory;


                //ショートカットを作成
                shortcut.Save();
                // An existing file at str_CreatePath is overwritten with the new target and
                // working folder.
                return;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("fn_CreateShortCutFile", ex);
                // The method is void, so a failure is only logged and the caller cannot detect it.
                return;
            }
            finally
            {
                // shortcut can still be null here when CreateShortcut threw, hence its separate
                // null check.
                if (Marshal.IsComObject(wshShell)) Marshal.FinalReleaseComObject(wshShell);
                if (shortcut != null && Marshal.IsComObject(shortcut)) Marshal.FinalReleaseComObject(shortcut);
            }
        }


        /// <summary>
        /// 【表】ショートカットファイルを削除する（実行ファイル名で照合して削除する。）（削除したファイル数を返す）
        /// </summary>
        /// <param name="str_SearchDirectoryPath">探索Directory</param>
        /// <param name="str_Word">exeファイル名</param>
        /// <returns></returns>
        public static int int_DeleteLnkShortCut(string str_SearchDirectoryPath, string str_Word)
        {
            // -1 means the folder is missing, which keeps it apart from a count of 0 matches.
            if (!Directory.Exists(str_SearchDirectoryPath))
            {
                class_Developer_LorviDor.Console_Write("int_DeleteLnkShortCut \r\n\r\n Directoryが見当たりません。" + "\r\n" + str_SearchDirectoryPath);
                return -1;
            }

            // The OS bitness decides which reader is tried first. The 64-bit path uses Shell32 and
            // falls back to WSH by itself.
            bool bol_System64bit = class_InformationGet.p_int_Get_OS_Bit == 64;
            int int_Count = 0;

            //ファイル取得
            foreach (string str_Path in System.IO.Directory.EnumerateFiles(str_SearchDirectoryPath, "*.lnk", System.IO.SearchOption.TopDirectoryOnly))
            {

                // The 64-bit reader returns "" when it cannot find the item, but the 32-bit reader
                // is not wrapped in try, so its exceptions leave this method.
                string str_Get_Exe_Path = bol_System64bit ? GetShortcutTargetPath_x64(str_Path) : GetShortcutTargetPath_x86(str_Path);
                // A case-insensitive substring test on the target path. Example: str_Word
                // "app.exe" matches "C:\Tools\MyApp.exe". An empty str_Word gives IndexOf 0 and so
                // matches every shortcut.
                if (str_Get_Exe_Path.ToLower().IndexOf(str_Word.ToLower()) >= 0)
                {
                    // The count increases for each matching file handed to the delete helper.
                    bol_File_And_Directory_Delete(str_Path, false, true, false);
                    int_Count++;
                }
            }
            // The count covers only top-level .lnk files whose target matched.
            return int_Count;
        }


        /// <summary>
        /// COMオブジェクトを使用してショートカットリンク情報を取得する(パス)
        /// ※引数のフォーマットは「フルパスのフォルダ名＋ファイル名」}
        /// </summary>
        public static string GetShortcutTargetPath_x64(string shortcutFilename)
        {
            try
            {
                // Shell32 works on a folder plus an item name, so the full path is split into its
                // folder and file name.
                var f = System.IO.Path.GetDirectoryName(shortcutFilename);  // フォルダ名を取得
                var fn = System.IO.Path.GetFileName(shortcutFilename);  // ファイル名を取得
                var shell = new Shell32.Shell();  // シェルを作成
                var folder = shell.NameSpace(f);  // 指定フォルダへのアクセスを取得
                Shell32.FolderItem folderitem = folder.ParseName(fn);  // 指定ファイルへのアクセスを取得
                // ParseName returns null when the file is not in that folder, which gives "". For
                // a .lnk, GetLink yields the link object, and its Path is the target.
                if (folderitem != null) return ((Shell32.ShellLinkObject)folderitem.GetLink).Path;
                return "";
            }
            catch
            {
                class_Developer_LorviDor.Console_Write("64bitFailure. 32bit try.");
                // Any failure in the Shell32 route, including COM creation or a cast that fails,
                // retries through the WSH reader. Exceptions from that reader are not caught here.
                return GetShortcutTargetPath_x86(shortcutFilename);
            }
        }
        /// <summary>
        /// COMオブジェクトを使用してショートカットリンク情報を取得する(パス)
        /// ※引数のフォーマットは「フルパスのフォルダ名＋ファイル名」}
        /// </summary>
        public static string GetShortcutTargetPath_x86(string shortcutFilename)
        {
            // WSH CreateShortcut on an existing path loads that shortcut's stored properties
            // without writing anything.
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
            IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutFilename);
            // No try block here, so COM or file errors go to the caller, including the x64
            // fallback caller.
            if (link != null) return link.TargetPath;
            return "";
        }


        /// <summary>
        /// COMオブジェクトを使用してショートカットリンク情報を取得する(作業ディレクトリ)
        /// ※引数のフォーマットは「フルパスのフォルダ名＋ファイル名」}
        /// </summary>
        public static string GetShortcutWorkingDirectory_x64(string shortcutFilename)
        {
            try
            {
                var f = System.IO.Path.GetDirectoryName(shortcutFilename);  // フォルダ名を取得
                var fn = System.IO.Path.GetFileName(shortcutFilename);  // ファイル名を取得
                var shell = new Shell32.Shell();  // シェルを作成
                var folder = shell.NameSpace(f);  // 指定フォルダへのアクセスを取得
                Shell32.FolderItem folderitem = folder.ParseName(fn);  // 指定ファイルへのアクセスを取得            
                // The result comes from the item's GetFolder cast to ShellLinkObject. If the call
                // or the cast throws, the catch falls back to the WSH WorkingDirectory reader.
                if (folderitem != null) return ((Shell32.ShellLinkObject)folderitem.GetFolder).Path;
                return "";
            }
            catch
            {
                class_Developer_LorviDor.Console_Write("64bitFailure. 32bit try.");
                // The fallback reads WorkingDirectory through WSH, and exceptions there are not
                // caught.
                return GetShortcutWorkingDirectory_x86(shortcutFilename);
            }
        }
        /// <summary>
        /// COMオブジェクトを使用してショートカットリンク情報を取得する(作業ディレクトリ)
        /// ※引数のフォーマットは「フルパスのフォルダ名＋ファイル名」}
        /// </summary>
        public static string GetShortcutWorkingDirectory_x86(string shortcutFilename)
        {
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
            IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutFilename);
            // Returns the stored working folder, which can be empty when the shortcut has none.
            if (link != null) return link.WorkingDirectory;
            return "";
        }



        /// <summary>
        /// ショートカットからリンク先を取得する VBScriptの「TargetPath」「WorkingDirectory」「Description」
        /// </summary>
        /// <param name="PathLink">リンク先を取得したいショートカット</param>
        /// <param name="TargetPath">ターゲット</param>
        /// <param name="WorkingDirectory">作業フォルダー</param>
        /// <param name="Description">コメント</param>
        public static bool GetShortcutProperty(string PathLink, out string TargetPath, out string WorkingDirectory, out string Description)
        {
            // The out values are set to null before the try, so on failure the caller gets nulls
            // along with false.
            TargetPath = null;
            WorkingDirectory = null;
            Description = null;
            
            try
            {
                IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(PathLink);
                // All three properties are read from the same loaded shortcut, in one pass.
                TargetPath = link.TargetPath;
                WorkingDirectory = link.WorkingDirectory;
                Description = link.Description;
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
        }

        /// <summary>
        /// ショートカット情報を設定する VBScriptの「TargetPath」「WorkingDirectory」「Description」
        /// </summary>
        /// <param name="PathLink">ショートカットファイルのフルパス</param>
        /// <param name="TargetPath">ターゲット</param>
        /// <param name="WorkingDirectory">作業フォルダー</param>
        /// <param name="Description">コメント</param>
        public static bool SetShortcutPath(string PathLink, string TargetPath = null, string WorkingDirectory = null, string Description = null)
        {
            // Both COM objects are created before the try, so a failure here throws to the caller
            // instead of returning false, and the finally block is not reached.
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
            IWshRuntimeLibrary.IWshShortcut link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(PathLink);

            try
            {
                // A null or empty argument leaves that property as stored, so this method cannot
                // clear a property to an empty value.
                if (!string.IsNullOrEmpty(TargetPath)) link.TargetPath = TargetPath;
                if (!string.IsNullOrEmpty(WorkingDirectory)) link.WorkingDirectory = WorkingDirectory;
                if (!string.IsNullOrEmpty(Description)) link.Description = Description;
                // Save writes the file and creates a new shortcut when PathLink did not exist
                // before.
                link.Save();
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
            finally
            {
                // Both COM objects are released after either outcome.
                if (Marshal.IsComObject(shell)) Marshal.FinalReleaseComObject(shell);
                if (Marshal.IsComObject(link)) Marshal.FinalReleaseComObject(link);

            }
        }




        /// <summary>
        /// 【表】インターネット ショートカットを作成する
        /// </summary>
        /// <param name="str_Path">作成するファイルパス</param>
        /// <param name="str_UniformResourceLocator">ファイルの場所</param>
        /// <returns></returns>
        public static bool bol_CreateUrlShortCut(string str_Path, string str_UniformResourceLocator)
        {
            try
            {
                //ショートカットの作成※同じファイルパスであれば上書きされる
                bol_File_And_Directory_Delete(str_Path, false, true, false);
                // Any older file at str_Path is deleted first by the line above. StreamWriter then
                // creates the file and writes UTF-8 without a byte order mark.
                using (var writer = new StreamWriter(str_Path))
                {
                    // Writes a fixed INI-style layout. The URL itself goes under the
                    // [InternetShortcut] section as URL=.
                    writer.WriteLine("[{000214A0-0000-0000-C000-000000000046}]");
                    writer.WriteLine("Prop3=19,2");
                    writer.WriteLine("[InternetShortcut]");
                    writer.WriteLine("IDList=");
                    // str_UniformResourceLocator is written as given; a line break inside it would
                    // start a new INI line.
                    writer.WriteLine("URL=" + str_UniformResourceLocator);
                }
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("bol_CreateUrlShortCut", ex);
                // Failure is logged and returned as false; a file deleted just before the failure
                // is not restored.
                return false;
            }
        }


        /// <summary>
        /// URL情報の中にある文字列を探し、合致すれば削除する。（削除したファイル数を返す）
        /// </summary>
        /// <param name="str_SearchDirectoryPath">探索Directory</param>
        /// <param name="str_Word">任意文字列</param>
        /// <returns></returns>
        public static int int_DeleteUrlShortCut(string str_SearchDirectoryPath, string str_Word)
        {
            // As with the .lnk variant, -1 means the folder is missing, and 0 means no .url file
            // matched.
            if (!Directory.Exists(str_SearchDirectoryPath))
            {
                class_Developer_LorviDor.Console_Write("int_DeleteUrlShortCut \r\n\r\n Directoryが見当たりません。" + "\r\n" + str_SearchDirectoryPath);
                return -1;
            }

            int int_Count = 0;
            //ファイル取得
            foreach (string str in System.IO.Directory.EnumerateFiles(str_SearchDirectoryPath, "*.url", System.IO.SearchOption.TopDirectoryOnly).ToList())
            {
                // The whole file text is searched case-insensitively, not only the URL= line, so a
                // word found in any line counts. An empty str_Word matches every file.
                if (System.IO.File.ReadAllText(str).ToLower().IndexOf(str_Word.ToLower()) < 0) continue;

                // The count increases for each file handed to the delete helper.
                bol_File_And_Directory_Delete(str, false, true, false);
                int_Count++;
            }
            return int_Count;
        }



        #endregion



        #region File


        /// <summary>
        /// 【表】指定したファイルをすべて行ごとに取得する。（string[]）
        /// ※String.Spritが必要な場合は、strA_GetLineByFileByString を使うこと。
        /// </summary>
        /// <param name="str_Path"></param>
        /// <returns></returns>
        public static string[] strA_GetLineByFile(string str_Path, int int_Encode = 932)
        {
            // A missing file gives null rather than an empty array, so callers must check for
            // null.
            if (!File.Exists(str_Path)) return null;
            try
            {
                // The default code page 932 is Shift_JIS; another code page number can be passed
                // for other files.
                using (StreamReader sr = new StreamReader(str_Path, Encoding.GetEncoding(int_Encode)))
                {
                    // The whole text is read at once and handed to strA_GetLine with false.
                    return strA_GetLine(sr.ReadToEnd(), false);
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("strA_GetLineByFile", ex);
                // A read or decode error also gives null, which looks the same to the caller as a
                // missing file.
                return null;
            }
        }


        #endregion File


        #region DataTable


        /// <summary>
        /// 【裏】指定したCSVファイルをDataTableにして返す
        /// ※bol_Header　CSVファイルの1行目をDataTableのフィールドとして扱うかどうか
        /// </summary>
        /// <param name="str_FullPath_CSV"></param>
        /// <param name="str_TableName"></param>
        /// <param name="bol_Header"></param>
        /// <returns></returns>
        public static DataTable dttb_CSV_To_Datatable(string str_FullPath_CSV, string str_TableName = null, bool bol_Header = true)
        {
            // The table is created before the try, so a failure returns an empty or partly filled
            // table rather than null.
            DataTable dttb = new DataTable();
            try
            {
                // With the Jet text driver, Data Source is the folder and each file in it acts as
                // a table. HDR=YES takes column names from the first line; with NO, the driver
                // names the columns itself.
                using (OleDbConnection con = new OleDbConnection("Provider=Microsoft.Jet.OleDb.4.0; Data Source = " + Path.GetDirectoryName(str_FullPath_CSV) + "; Extended Properties = \"Text;HDR=" + (bol_Header ? "YES" : "NO") + ";FMT=Delimited\""))
                {
                    con.Open();
                    // The file name becomes a bracketed table name, and any "]" is doubled to
                    // escape it. Example: "a]b.csv" becomes "[a]]b.csv]".
                    using (OleDbDataAdapter adapter = new OleDbDataAdapter("SELECT * FROM [" + Path.GetFileName(str_FullPath_CSV).Replace("]", "]]") + "]", con))
                    {
                        // Fill creates the columns and types that the driver infers, then loads
                        // every row.
                        adapter.Fill(dttb);
                    }
                }
            }
            catch (Exception err)
            {
                // The error is only logged; callers get the table as it stood when the failure
                // happened.
                class_Developer_LorviDor.Console_Write("dttb_CSV_To_Datatable", err);
            }
            // The table name is applied even after a failure, so an empty result still carries it.
            if (str_TableName != null) dttb.TableName = str_TableName;
            return dttb;
        }


        /// <summary>
        /// 【表】指定したCSVファイルをDataTableにして返す
        /// ※bol_Header　CSVファイルの1行目をDataTableのフィールドとして扱うかどうか
        /// </summary>
        /// <param name="str_FullPath_CSV"></param>
        /// <param name="str_TableName"></param>
        /// <param name="bol_Header"></param>
        /// <returns></returns>
        public static DataTable ReadCsv(this DataTable dttb_Target, string str_FullPath_CSV, string str_TableName = null, bool bol_Header = true) =>
            dttb_CSV_To_Datatable(str_FullPath_CSV, str_TableName, bol_Header);



        /// <summary>
        /// 【表】csvファイルを生成する。
        /// </summary>
        /// <param name="str_SavePath_CSV">保存パス</param>
        /// <param name="bol_DoubleQuotation">項目の文字列をダブルクォーテーションで囲むかどうさ</param>
        /// <param name="bol_Header">項目の文字列を表示するかどうか</param>
        public static bool WriteCsv(this DataTable dttb_Target, string str_SavePath_CSV, bool bol_DoubleQuotation = true, bool bol_Header = true)
        {
            // Comma-separated output, quoted by default, written as UTF-8 through
            // bol_DataTableWrite.
            return bol_DataTableWrite(dttb_Target, str_SavePath_CSV, bol_DoubleQuotation, bol_Header, ",");
        }
        /// <summary>
        /// 【表】tsvファイルを生成する。
        /// </summary>
        /// <param name="str_SavePath_TSV">保存パス</param>
        /// <param name="bol_DoubleQuotation">項目の文字列をダブルクォーテーションで囲むかどうさ</param>
        /// <param name="bol_Header">項目の文字列を表示するかどうか</param>
        public static bool WriteTsv(this DataTable dttb_Target, string str_SavePath_TSV, bool bol_DoubleQuotation = false, bool bol_Header = true)
        {
            // Tab-separated output, unquoted by default. Values that contain a tab, a double quote
            // or a line break are still quoted by the rule in str_Get_DataTable_SV.
            return bol_DataTableWrite(dttb_Target, str_SavePath_TSV, bol_DoubleQuotation, bol_Header, "\t");
        }



        /// <summary>
        /// 【表】MonoBookSelf　形式で書き出す
        /// </summary>
        /// <param name="dttb_Target"></param>
        /// <param name="str_FullPath_MSV"></param>
        /// <returns></returns>
        public static bool WriteMsv(this DataTable dttb_Target, string str_FullPath_MSV, bool ValueTrim = false)
        {
            try
            {
                // The whole boxed text is built in memory by GetMsv before the file is opened.
                string csvStr = dttb_Target.GetMsv(ValueTrim);

                //出力先のファイルを開く
                using (StreamWriter wr = new StreamWriter(str_FullPath_MSV))
                {
                    // StreamWriter with no encoding writes UTF-8 without a byte order mark and
                    // overwrites any existing file.
                    wr.Write(csvStr);
                }
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
        }


        /// <summary>
        /// 【裏】区切り文字で結合したファイルを生成する。
        /// </summary>
        /// <param name="bol_DoubleQuotation">項目の文字列をダブルクォーテーションで囲むかどうさ</param>
        /// <param name="bol_Header">項目の文字列を表示するかどうか</param>
        /// <param name="str_FullPath_CSV">保存パス</param>
        /// <param name="str_separator">区切り文字</param>
        private static bool bol_DataTableWrite(DataTable dttb_Target, string str_FullPath_CSV, bool bol_DoubleQuotation = true, bool bol_Header = true, string str_separator = "@")
        {
            // The text is built outside the try, so an exception while building it goes to the
            // caller instead of returning false.
            string str = str_Get_DataTable_SV(dttb_Target, bol_DoubleQuotation, bol_Header, str_separator);
            try
            {
                // Encoding.UTF8 makes File.WriteAllText write a byte order mark before the text,
                // and any existing file is replaced.
                File.WriteAllText(str_FullPath_CSV, str, System.Text.Encoding.UTF8);
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
        }


        /// <summary>
        /// 【裏】区切り文字で結合した文字列を取得する
        /// </summary>
        /// <param name="bol_Header"></param>
        /// <returns></returns>
        private static string str_Get_DataTable_SV(DataTable dttb_Target, bool bol_DoubleQuotation = true, bool bol_Header = true, string str_separator = "@")
        {
            //出力用の文字列
            StringBuilder strBuilder = new StringBuilder();
            //値に区切り文字・ダブルクォーテーション・改行が含まれる場合は、囲まない指定でも囲み、中の「"」は「""」にする
            Func<object, string> fn_Quote = value => bol_DoubleQuotation || value.ToString().IndexOfAny((str_separator + "\"\r\n").ToCharArray()) >= 0 ? "\"" + value.ToString().Replace("\"", "\"\"") + "\"" : value.ToString();
            // Header names go through the same quoting rule as values. Example: with quoting off
            // and a comma separator, a"b becomes "a""b", and x,y becomes "x,y".
            if (bol_Header)
            {
                //文字列出力用のList
                IEnumerable<string> headerValues = dttb_Target.Columns.Cast<DataColumn>().Select(column => fn_Quote(column.ColumnName));
                //1行目の文字列結合処理
                strBuilder.AppendLine(string.Join(str_separator, headerValues));
            }


            // Values are turned to text with ToString, so DBNull becomes "", which is written as
            // "" with quoting on and as nothing with it off.
            foreach (DataRow row in dttb_Target.Rows)
            {
                //文字列出力用のList
                IEnumerable<string> fields = row.ItemArray.Select(fn_Quote);
                //2行目前の文字列結合処理
                strBuilder.AppendLine(string.Join(str_separator, fields));
            }

            // Every line, including the last, ends with AppendLine, so the length of one line
            // break (CR LF on Windows, LF under Mono) is cut to drop the final one.
            return Right_Delete(strBuilder.ToString(), Environment.NewLine.Length);
        }


        /// <summary>
        /// 【表】DataTableで作ったmsvを取得
        /// </summary>
        /// <param name="dttb_Target"></param> DataTable
        /// <param name="ValueTrim"></param> 値をトリムするかどうか
        public static string GetMsv(this DataTable dttb_Target, bool ValueTrim = false)
        {
            //文字列の長さを算出する List
            var list = new List<int>();
            // Finds each column's display width as the largest LengthB over all its values and its
            // name.
            foreach (DataColumn col in dttb_Target.Columns)
            {
                //　文字数を数えやすいものに整形
                List<string> strL = dttb_Target.AsEnumerable().Select((m) => m[col.ColumnName].ToString()).ToList();
                // The column name is added to the measured list so the header always fits its
                // cell.
                strL.Add(col.ColumnName);

                // 各値の長さ算出
                list.Add(strL.Max((m) => LengthB(m)));
            }

            // str holds the border line, which is built once and reused above and below the header
            // and at the end.
            StringBuilder str = new StringBuilder();

            //見出しの文字列を作成（1行目）
            foreach (int i in list)
            {
                // Each column gets "+" followed by width plus 2 dashes, the 2 covering the single
                // spaces on either side of a cell. Example: widths 3 and 5 give "+-----+-------+".
                str.Append(@"+");
                str.Append(GetForString("-", i + 2)); //半角スペースの数
            }
            // The closing "+" ends the border after the last column.
            str.Append(@"+");

            //明細の文字列を作成（2行目以降）
            StringBuilder str_dataNamne = new StringBuilder();

            // The header line pads each name on the right to its column width, between "| " and "
            // ".
            for (int i = 0; i < dttb_Target.Columns.Count; i++)
            {
                str_dataNamne.Append(@"| ");
                str_dataNamne.Append(PadRightB(dttb_Target.Columns[i].ColumnName, list[i]));
                str_dataNamne.Append(@" ");
            }
            str_dataNamne.Append(@"|");

            // text編集
            var text = new VALMEVIO.class_Standard_Instance.StringBuilder_MR();
            // The text starts with border, header line and border, each on its own line.
            text.AppendLine(str.ToString());
            text.AppendLine(str_dataNamne.ToString());
            text.AppendLine(str.ToString());

            // row取り出しfor
            foreach (DataRow row in dttb_Target.Rows)
            {
                // Each cell is written as "| ", the padded value and " ", so every line lines up
                // with the border.
                for (int c = 0; c < dttb_Target.Columns.Count; c++)
                {
                    text.Append(@"| ");


                    //数字系は右揃えにする
                    DataColumn column = dttb_Target.Columns[c];
                    // Only these six numeric types are right-aligned with PadLeftB; every other
                    // type, byte and DateTime included, is left-aligned.
                    if (
                        column.DataType == typeof(short)
                        || column.DataType == typeof(int)
                        || column.DataType == typeof(long)
                        || column.DataType == typeof(decimal)
                        || column.DataType == typeof(float)
                        || column.DataType == typeof(double))
                    {
                        // ValueTrim picks TRIM over ToStr for the cell text. The width in list[c]
                        // comes from untrimmed ToString values, so trimming never makes a cell
                        // wider.
                        text.Append(ValueTrim ? PadLeftB(TRIM(row[column.ColumnName]), list[c]) : PadLeftB(ToStr(row[column.ColumnName]), list[c]));
                    }
                    else
                    {
                        text.Append(ValueTrim ? PadRightB(TRIM(row[column.ColumnName]), list[c]) : PadRightB(ToStr(row[column.ColumnName]), list[c]));
                    }
                    text.Append(@" ");

                }
                // Each row line is closed with "|" and a line break.
                text.AppendLine(@"|");
            }

            // The closing border has no line break after it, so the text ends right after the last
            // "+".
            text.Append(str.ToString());

            return text.ToString();
        }


        /// <summary>
        /// CSV形式で取得する ダブルクォーテーションあり
        /// </summary>
        /// <param name="dttb_Target"></param>
        /// <param name="bol_DoubleQuotation"></param>
        /// <param name="bol_Header"></param>
        /// <returns></returns>
        public static string GetCsv(this DataTable dttb_Target, bool bol_DoubleQuotation = true, bool bol_Header = true) =>
            str_Get_DataTable_SV(dttb_Target, bol_DoubleQuotation, bol_Header, ",");



        /// <summary>
        /// TSV形式で取得する
        /// </summary>
        /// <param name="dttb_Target"></param>
        /// <param name="bol_DoubleQuotation"></param>
        /// <param name="bol_Header"></param>
        /// <returns></returns>
        public static string GetTsv(this DataTable dttb_Target, bool bol_DoubleQuotation = false, bool bol_Header = true) => 
            str_Get_DataTable_SV(dttb_Target, bol_DoubleQuotation, bol_Header, "\t");


        /// <summary>
        /// XML形式で取得する
        /// </summary>
        /// <param name="dttb_Target"></param>
        /// <param name="bol_Header"></param>
        /// <returns></returns>
        public static string GetXml(this DataTable dttb_Target, bool bol_Header = true)
        {
            // WriteXml writes the table's rows as XML into memory, and the bytes are decoded as
            // UTF-8.
            var memoryStream = new MemoryStream();
            dttb_Target.WriteXml(memoryStream);
            return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());
        }



        /// <summary>
        /// 【表】ｃｓｖファイルをＸＭＬファイルへ変換する
        /// </summary>
        /// <param name="str_FullPath_CSV">ｃｓｖファイル名（フルパス）</param>
        /// <param name="str_TableName">テーブル名</param>
        /// <param name="bol_Header">ｔｒｕｅ：１行目の値を列ヘッダとして扱う</param>
        /// <param name="str_FullPath_XML">ｘｍｌファイル名（フルパス）省略可能</param>
        /// <param name="_XmlWriteMode">ｘｍｌの変換スキーマ</param>
        /// <returns></returns>
        public static bool bol_CSV_To_XML(string str_FullPath_CSV, string str_TableName = null, bool bol_Header = true, string str_FullPath_XML = null, XmlWriteMode _XmlWriteMode = XmlWriteMode.WriteSchema)
        {
            // The body runs inside class_Developer_LorviDor.Try, and its bool is returned as this
            // method's result.
            return class_Developer_LorviDor.Try(() =>
            {
                // The CSV is read through the same Jet reader, so a read failure yields an empty
                // table rather than an exception here.
                System.Data.DataTable dt = dttb_CSV_To_Datatable(str_FullPath_CSV, str_TableName, bol_Header);
                MemoryStream memoryStream = new MemoryStream();
                // The XML is built in memory first, as indented UTF-8 text.
                System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                // The default WriteSchema places an inline schema before the rows, so column types
                // can be restored on a later read.
                dt.WriteXml(xmlTextWriter, _XmlWriteMode);
                // Flush moves the writer's buffered output into memoryStream before ToArray reads
                // it; without it the bytes could be incomplete.
                xmlTextWriter.Flush();

                //結果出力
                if (str_FullPath_XML != null)
                {
                    // The file is written only when an XML path is given; without one the
                    // converted bytes are not stored anywhere.
                    class_FileWrite.bol_ChangeFile_Write(memoryStream.ToArray(), str_FullPath_XML);
                }
            });
        }



        /// <summary>
        /// 【表】xmlファイルをCSVファイルへ変更する
        /// </summary>
        /// <param name="str_FullPath_XML">XMLファイルのパス</param>
        /// <returns></returns>
        public static bool bol_XML_To_CSV(string str_FullPath_XML, string str_FullPath_CSV = null, bool bol_DoubleQuotation = true, bool bol_Header = true, int int_EncodeNo = 932) 
        {
            // The lambda's bool, either false for no tables or the WriteCsv result, is passed back
            // through class_Developer_LorviDor.Try.
            return class_Developer_LorviDor.Try(() =>
            {
                //ファイルの値を取得
                DataSet ds = new DataSet();
                // DTDs are rejected and no resolver is set, so reading does not fetch external
                // resources referenced by the file.
                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(str_FullPath_XML, settings))
                {
                    // ReadXml builds tables from an inline schema when one is present, and
                    // otherwise infers them from the elements.
                    ds.ReadXml(reader);
                }
                // An XML file that yields no tables ends with false, and no CSV file is written.
                if (ds.Tables.Count == 0) return false;

                //出力先が未指定の場合は拡張子を変更して保存する
                if (str_FullPath_CSV == null) str_FullPath_CSV = Path.ChangeExtension(str_FullPath_XML, ".csv");
                // Only the first table is written, with this method's quoting and header settings.
                // It is written in UTF-8 like WriteCsv; int_EncodeNo is not used.
                return ds.Tables[0].WriteCsv(str_FullPath_CSV, bol_DoubleQuotation, bol_Header);
            });
        }


        #endregion DataTable

    }
}
