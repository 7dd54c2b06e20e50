/*
 * Static file, archive, process and service helpers shared through a partial class. Directory
 * scans turn file metadata and contents into typed DataTable rows. Each row type comes from its
 * own generated table class, and files that fail to read are skipped without notice. The zip and
 * gzip helpers wrap ZipFile, ZipArchive and GZipStream with default output names derived from the
 * input path. The process helpers start executables, shell commands, elevated programs, in-memory
 * assemblies and the browser, and report failure as -1, false or an empty string. Windows services
 * are matched by substring of their display or service name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using SHDocVw;
using static VALMEVIO.db.MR;
using File = System.IO.File;


namespace VALMEVIO
{
    public static partial class class_GalveVia_Aggregate
    {
        /// <summary>
        /// Tries "name" + separator + counter + extension for counters 0 to int_MaxCheck - 1 and
        /// returns the first path that is not an existing file. It returns null when every
        /// candidate exists or when int_MaxCheck is zero or negative.
        /// </summary>
        public static string str_Get_NotExistName_File(string str_Path, string str_Sseparator = "_", int int_MaxCheck = 9999)
        {


            //++++++++++ パラメータ構築

            var str_Mod = str_GetNumericDigit(int_MaxCheck);
            // Each pass rebuilds the whole candidate from the original parts, so the counters
            // never stack onto one another.
            var out_Path = "";





            //++++++++++ 処理

            for (var i = 0; i < int_MaxCheck; i++)
            {
                // For example, "C:\work\report.txt" with separator "_" and i = 3 gives
                // "C:\work\report_" + 3.ToString(str_Mod) + ".txt". The counter text depends on
                // the format returned by str_GetNumericDigit for int_MaxCheck.
                out_Path = Path.GetDirectoryName(str_Path) + "\\" + Path.GetFileNameWithoutExtension(str_Path) +
                           str_Sseparator + i.ToString(str_Mod) + Path.GetExtension(str_Path);

                // Only files are checked, so a directory with the candidate's name does not block
                // that candidate.
                if (!File.Exists(out_Path)) return out_Path;
            }





            //++++++++++ 終了

            return null;
        }



        /// <summary>
        /// The counterpart for directories: the separator and counter are appended directly to
        /// str_Path as given, with no extension handling. Only Directory.Exists is consulted, so an
        /// existing file with the same name does not block a candidate. It returns null when no
        /// free name is found within int_MaxCheck tries.
        /// </summary>
        public static string str_Get_NotExistName_Directory(string str_Path, string str_Sseparator = "_",
            int int_MaxCheck = 9999, bool bol_EndBackSlash = false)
        {


            //++++++++++ パラメータ構築

            var str_Mod = str_GetNumericDigit(int_MaxCheck);
            var out_Path = "";





            //++++++++++ 処理

            for (int i = 0; i < int_MaxCheck; i++)
            {
                out_Path = str_Path + str_Sseparator + i.ToString(str_Mod);

                // The trailing backslash is added only to the returned string, after the existence
                // check.
                if (!Directory.Exists(out_Path)) return (out_Path + (bol_EndBackSlash ? "\\" : ""));
            }


            //++++++++++ 終了

            return null;
        }



        /// <summary>
        /// Returns null for a missing directory, and otherwise one row per enumerated file with its
        /// metadata and line count. Any failure on a single file, whether reading it or building
        /// its row, drops that file silently, so the table can hold fewer rows than the directory
        /// has files.
        /// </summary>
        public static DataTable dttb_GetFileList_LineCount(string str_DirectoryPath,
            SearchOption _SearchOption = SearchOption.AllDirectories)
        {
            if (!Directory.Exists(str_DirectoryPath)) return null;
            FileList_LineCountDataTable dttb_Parent = new FileList_LineCountDataTable();
            // The base path is normalised to end in exactly one backslash before its length is
            // taken, so "C:\src" and "C:\src\" both give 7. That length is handed to Left_Delete
            // together with each full name to fill RelativePath.
            int len_BasePath = (str_DirectoryPath.TrimEnd('\\') + "\\").Length;

            foreach (string fileName in Directory.EnumerateFiles(str_DirectoryPath, "*.*", _SearchOption))
                try
                {
                    //+++ ファイル情報格納
                    FileInfo file = new FileInfo(fileName);

                    FileList_LineCountRow row = dttb_Parent.NewFileList_LineCountRow();
                    row.FullName = file.FullName;
                    row.DirectoryName = file.DirectoryName;
                    row.RelativePath = Left_Delete(file.FullName, len_BasePath);
                    row.Name = file.Name;
                    row.Extension = file.Extension;
                    row.LastWriteTime = file.LastWriteTime;
                    row.Length = file.Length;



                    //+++ テキスト行数カウント

                    // ファイルを読込み
                    byte[] fileContents = new byte[(int) file.Length];
                    // The whole file is read into memory with a single Read call sized by the
                    // (int) cast of its length.
                    using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        stream.Read(fileContents, 0, (int) file.Length);
                    }

                    // LineCount...
                    row.LineCount = int_CountCrLf(str_byteA_Parse(fileContents));


                    // The row is added only after every field is set, so a file that throws midway
                    // leaves no partial row behind.
                    dttb_Parent.Rows.Add(row);
                }
                catch
                {
                }

            return dttb_Parent;
        }


        /// <summary>
        /// Produces one row per immediate subdirectory, totalling all files and folders beneath it
        /// at any depth. There is no existence check, so a missing path throws
        /// DirectoryNotFoundException from the enumeration.
        /// </summary>
        public static DataTable dttb_GetTopDirectoryList(string str_DirectoryPath)
        {
            TopDirectoryListDataTable dttb_Parent = new TopDirectoryListDataTable();

            foreach (string li_D in Directory.EnumerateDirectories(str_DirectoryPath, "*.*",
                SearchOption.TopDirectoryOnly))
            {
                TopDirectoryListRow row = dttb_Parent.NewTopDirectoryListRow();


                row.DirectoryName = Path.GetFileName(li_D);


                // Both enumerations are lazy. file_List is walked twice, once to collect the
                // lengths and once by Count(), and directory_List is walked by Count(), so each of
                // them hits the file system again.
                IEnumerable<string> directory_List = Directory.EnumerateDirectories(li_D, "*.*",
                    SearchOption.AllDirectories);
                IEnumerable<string> file_List = Directory.EnumerateFiles(li_D, "*.*", SearchOption.AllDirectories);

                List<long> li_FileLenges = new List<long>();
                foreach (string li_f in file_List) li_FileLenges.Add(new FileInfo(li_f).Length);


                row.InFileSize_Total = li_FileLenges.Sum();
                // DefaultIfEmpty makes Max and Min yield 0 for a subdirectory with no files, where
                // a plain Max or Min would throw on the empty list.
                row.InFileSize_Max = li_FileLenges.DefaultIfEmpty().Max();
                row.InFileSize_Min = li_FileLenges.DefaultIfEmpty().Min();
                row.InDirectoryCount = directory_List.Count();
                row.InFileCount = file_List.Count();


                dttb_Parent.Rows.Add(row);
            }

            return dttb_Parent;
        }


        /// <summary>
        /// Files matching searchPattern are listed. Files that GetFileList_Info cannot read are
        /// left out without notice.
        /// </summary>
        public static DataTable dttb_GetFileList_Info(string path, string searchPattern,
            SearchOption searchOption = SearchOption.AllDirectories)
        {
            // A missing root gives null rather than an empty table, so callers must test for both
            // outcomes.
            if (!Directory.Exists(path)) return null;
            FileList_InfoDataTable dttb_Parent = new FileList_InfoDataTable();


            IEnumerable<string> li_file_List = Directory.EnumerateFiles(path, searchPattern, searchOption);

            foreach (string li_filePath in li_file_List) Set_FileList_Info(dttb_Parent, li_filePath, path);


            return dttb_Parent;
        }



        /// <summary>
        /// Returns false and leaves the table untouched when GetFileList_Info could not build the
        /// row.
        /// </summary>
        public static bool Set_FileList_Info(FileList_InfoDataTable dttb_Parent, string str_Path,
            string str_BasePath = null)
        {
            object[] row = GetFileList_Info(str_Path, str_BasePath);
            if (row == null) return false;

            // Rows.Add(object[]) assigns values by column position. That works because
            // GetFileList_Info builds its array from a FileList_InfoDataTable with the same column
            // order.
            dttb_Parent.Rows.Add(row);
            return true;
        }



        /// <summary>
        /// Builds a FileList_InfoRow on a throwaway table and returns only its ItemArray, so the
        /// row is never attached to any table. Name and time fields are filled for any path.
        /// Content and version fields are filled only when the path is an existing file. Any
        /// exception is logged and turned into null.
        /// </summary>
        public static object[] GetFileList_Info(string str_Path, string str_BasePath = null)
        {
            using (FileList_InfoDataTable dttb_Parent = new FileList_InfoDataTable())
            {
                try
                {
                    FileList_InfoRow row = dttb_Parent.NewFileList_InfoRow();



                    //+++ ファイル情報格納
                    FileInfo file = new FileInfo(str_Path);

                    row.FullName = file.FullName;
                    row.FullName_Len = file.FullName.Length;
                    row.FullName_LenB = LengthB(file.FullName);

                    // Replace removes every occurrence of the base path, not only the leading one.
                    // Without a base path nothing is cut, and FullName_Cut is the full name.
                    row.FullName_Cut = string.IsNullOrEmpty(str_BasePath) ? file.FullName
                        : file.FullName.Replace(str_BasePath, "").TrimStart('\\');

                    // Takes the first segment of the cut name. For example, base "C:\src" and file
                    // "C:\src\lib\a.cs" give FullName_Cut "lib\a.cs" and FullName_CutTop "lib". A
                    // file lying directly in the base gives "".
                    row.FullName_CutTop = row.FullName_Cut.IndexOf('\\') != -1 && row.FullName_Cut.Length != 0
                        ? row.FullName_Cut.Substring(0, row.FullName_Cut.IndexOf('\\'))
                        : "";

                    row.DirectoryName = file.DirectoryName;
                    row.FolderName = new DirectoryInfo(file.DirectoryName).Name;
                    row.Name = file.Name;
                    // Replace removes every occurrence of the extension text, not only the final
                    // one, so "x.cs.cs" gives "x".
                    row.WithoutExtension = string.IsNullOrWhiteSpace(file.Extension)
                        ? file.Name
                        : file.Name.Replace(file.Extension, "");
                    row.Extension = file.Extension;
                    row.CreationTime = file.CreationTime;
                    // Everything set up to here comes from the path alone and is still returned
                    // when the path is not an existing file, through the early return just below.
                    row.LastWriteTime = file.LastWriteTime;



                    //+++ ファイル以外の場合
                    if (!file.Exists)
                        return row.ItemArray;



                    //+++ テキスト行数カウント
                    // ファイルを読込み
                    byte[] fileContents;
                    string str_Contents;
                    // The byte array is sized by the long length, while Read takes the (int) cast
                    // of that length.
                    using (var stream = new FileStream(str_Path, FileMode.Open, FileAccess.Read))
                    {
                        fileContents = new byte[file.Length];
                        stream.Read(fileContents, 0, (int) file.Length);

                        str_Contents = ToStr(fileContents);

                        // Length is the character count of the decoded text and LengthB the raw
                        // byte count, so for multibyte text LengthB is larger.
                        row.Length = str_Contents.Length;
                        row.LengthB = fileContents.Length;
                        row.CRLF = int_CountCrLf(str_Contents);
                    }



                    //+++ ファイルVersion情報の取得処理
                    FileVersionInfo ver = FileVersionInfo.GetVersionInfo(str_Path);

                    // The version fields come from the file's version resource and may be null for
                    // files that have none.
                    row.FileVersion = ver.FileVersion;
                    row.FileDescription = ver.FileDescription;
                    row.LegalCopyright = ver.LegalCopyright;
                    row.CompanyName = ver.CompanyName;
                    row.LegalTrademarks = ver.LegalTrademarks;
                    row.Comments = Delete(ver.Comments, "\r", "\n");
                    row.ProductName = ver.ProductName;
                    row.ProductVersion = ver.ProductVersion;



                    return row.ItemArray;
                }
                catch (Exception ex)
                {
                    // Any failure, including a read that throws on a locked file, is logged and
                    // reported as null. dttb_GetFileList_Info and Set_FileList_Info rely on that
                    // null to skip the file.
                    class_Developer_LorviDor.Console_Write(ex);
                    return null;
                }
            }
        }



        /// <summary>
        /// Returns the full paths of files in dirPath whose contents match the regular expression.
        /// Only the top directory is searched, because GetFiles is called without a SearchOption. A
        /// file that cannot be read throws out of the whole call rather than being skipped.
        /// </summary>
        public static string[] Grep(string dirPath, string pattern, string fileWildcards, bool ignoreCase)
        {
            List<string> matchPathList = new List<string>();


            RegexOptions option = RegexOptions.None;
            if (ignoreCase) option |= RegexOptions.IgnoreCase;

            // The pattern is compiled once and reused for every file; an invalid pattern throws
            // here, before any file is read.
            Regex rgx = new Regex(pattern, option);


            Func<string, bool> fileMetches = (filePath) =>
            {
                //バイナリデータとして読み込む

                byte[] binData = File.ReadAllBytes(filePath);


                //コードページ1252で文字列に変換する。

                //※コードページ1252はバイトデータがそのまま文字コードに対応。

                Encoding enc = Encoding.GetEncoding(1252);

                // Every file is read whole and decoded to one string, so a match can span line
                // breaks and memory use grows with file size.
                string text = enc.GetString(binData);


                //正規表現でマッチング

                return rgx.IsMatch(text);
            };



            DirectoryInfo dir = new DirectoryInfo(dirPath);
            // Results follow the order of the GetFiles array, and each path is added at most once.
            foreach (FileInfo file in dir.GetFiles(fileWildcards))
                if (fileMetches(file.FullName))
                    matchPathList.Add(file.FullName);



            return matchPathList.ToArray();
        }


        //================================================================================
        #region ifの省略様メソッド



        #region escape

        public static string Delete_WindowsFileBanWord(this string str_Target)
        {
            string str_Result = str_Target;
            // Null or whitespace input comes back unchanged.
            if (string.IsNullOrWhiteSpace(str_Result)) return str_Result;


            //参考：https://msdn.microsoft.com/ja-jp/library/windows/desktop/aa365247(v=vs.85).aspx

            foreach (char li_c in Path.GetInvalidPathChars()) str_Result = Delete(str_Result, li_c.ToString());

            // Removes the characters reported by Path.GetInvalidPathChars first, then path
            // separators and the other reserved filename characters. For example, "a:b?.txt"
            // becomes "ab.txt".
            return Delete(str_Result, @"\", @"/", ":", "*", "?", "\"", "<", ">", "|");
        }


        /// <summary>
        /// Returns true when the text contains any of nine reserved filename characters. Unlike
        /// Delete_WindowsFileBanWord, it does not check Path.GetInvalidPathChars. Null or
        /// whitespace gives false.
        /// </summary>
        public static bool IsWindowsFileBanWord(this string str_Target)
        {
            if (string.IsNullOrWhiteSpace(str_Target)) return false;


            //参考：https://msdn.microsoft.com/ja-jp/library/windows/desktop/aa365247(v=vs.85).aspx

            foreach (string li_Element in new[] {@"\", @"/", ":", "*", "?", "\"", "<", ">", "|"})
                if (bol_Including(str_Target, li_Element))
                    return true;


            return false;
        }

        #endregion



        #endregion
        //================================================================================


        public static string[] strA_GetAllDirectories(string str_Path, string str_searchPattern = "*",
            bool bol_Folder = true, bool bol_SubDirectories = true)
        {
            var searchOption = SearchOption.AllDirectories;
            if (!bol_SubDirectories) searchOption = SearchOption.TopDirectoryOnly;



            //+++ 末尾「\」除去
            str_Path = str_Path.TrimEnd('\\');



            // Trimming the trailing backslash turns "C:\" into "C:", which Windows resolves to the
            // current directory on that drive rather than its root. A path that does not exist
            // gives null.
            if (Directory.Exists(str_Path))
            {
                var out_List = new List<string>();


                //++++++++++ 指定パスに対する、すべてのサブディレクトリおよびファイルを取得
                IEnumerable<string> li_IE;


                //++++++++++ ディレクトリの列挙
                if (bol_Folder)
                {
                    // Directories go in first, followed by files, and both are filtered by the
                    // same pattern.
                    li_IE = Directory.EnumerateDirectories(str_Path, str_searchPattern, searchOption);
                    out_List.AddRange(li_IE);
                }


                //++++++++++ ファイルの列挙
                li_IE = Directory.EnumerateFiles(str_Path, str_searchPattern, searchOption);
                // Files are always listed. bol_Folder only decides whether directories are listed
                // in front of them.
                out_List.AddRange(li_IE);


                return out_List.ToArray();
            }


            return null;
        }


        /// <summary>
        /// Counts the elements equal to int_where; a null list throws.
        /// </summary>
        public static int int_List_WhereCount(List<int> list_Target, int int_where)
        {
            return list_Target.Count(li_it => li_it == int_where);
        }


        public static int int_List_WhereCount(List<string> list_Target, string str_where)
        {
            return list_Target.Count(li_it => li_it == str_where);
        }


        //================================================================================


        #region IEnumerable関連

        public static IEnumerable<string> Distinct2(this IEnumerable<string> generics)
        {
            // Distinct ignoring case: the grouping key is ToLower() under the current culture. The
            // first spelling seen is kept and groups stay in order of first appearance, so {"A",
            // "a", "b"} gives {"A", "b"}. A null element throws.
            return generics.GroupBy(x => x.ToLower()).Select(x => x.First());
        }

        #endregion



        #region DataTable select 一致と等価比較

        /// <summary> テーブルが等しいか超厳密 </summary>
        public static bool bol_TableEqual(DataTable dttb_1, DataTable dttb_2)
        {
            // Rows are compared pairwise in order by their column values. Tables with the same
            // rows in a different order, or with different row counts, are unequal. Table names
            // and schemas are not compared.
            return dttb_1.AsEnumerable().SequenceEqual(dttb_2.AsEnumerable(), DataRowComparer.Default);
        }


        /// <summary> 行が等しいか </summary>
        public static bool bol_DataRowEqual(DataRow dtr_1, DataRow dtr_2)
        {
            // Compares the rows' values column by column with DataRowComparer, which treats the
            // same reference as equal and a null row as unequal to any non-null row.
            return DataRowComparer.Default.Equals(dtr_1, dtr_2);
        }

        #endregion



        /// <summary>
        ///     XML文字列からDataTableを生成する
        /// </summary>
        /// <typeparam name="T">DataTable型</typeparam>
        /// <param name="dttb">どこかで宣言したDataTable型クラス</param>
        /// <param name="xml_Content">XML形式</param>
        /// <returns>宣言した型と同じDataTable</returns>
        public static T ReadXml_FromString<T>(this T dttb, string xml_Content) where T : DataTable
        {
            // The result is a new table built by class_GetDefaultDB.convertStringToDataTable and
            // cast to T. The cast throws InvalidCastException when that table is not of type T.
            return (T) class_GetDefaultDB.convertStringToDataTable(xml_Content);
        }



        /// <summary>
        ///     DataTableに指定行数以上の行があるか
        /// </summary>
        /// <param name="dttb">どこかで宣言したDataTable型クラス</param>
        /// <param name="OkRowCount">正常とみなす行数</param>
        /// <returns>行数がOkRowCount以上ならtrue。 dttb == nullとRows == nullであればfalse</returns>
        public static bool IsReady(this DataTable dttb, int OkRowCount = 1)
        {
            try
            {
                // With OkRowCount 0, an empty table counts as ready; only a null table still gives
                // false.
                return dttb != null && dttb.Rows != null && dttb.Rows.Count >= OkRowCount;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
        }



        /// <summary>
        /// Flattens the tree into rows in depth-first order, each parent before its children.
        /// bol_TreeView_SetDataTable depends on that order to rebuild the tree.
        /// </summary>
        public static tvNodesDataTable dttb_FromTreeView(TreeView tv)
        {
            var tab = new tvNodesDataTable();
            FromTreeViewAddRow(tv.Nodes, tab);

            return tab;
        }


        private static void FromTreeViewAddRow(TreeNodeCollection tnc, tvNodesDataTable db)
        {
            foreach (TreeNode elm in tnc)
            {
                tvNodesRow row = db.NewtvNodesRow();

                // No is the row count at the moment of insertion, giving each row a running
                // 0-based index in visiting order.
                row.No = db.Rows.Count;
                row.Level = elm.Level;
                row.key_Name = elm.Name;
                row.value_Text = elm.Text;
                if (elm.Parent != null) row.ParentName = elm.Parent.Name;
                row.ChildCount = elm.Nodes.Count;
                row.FullPath = elm.FullPath;
                db.Rows.Add(row);

                // Recursion comes right after the parent's row, so a node's whole subtree follows
                // it before its next sibling.
                if (elm.Nodes.Count > 0) FromTreeViewAddRow(elm.Nodes, db);
            }
        }


        /// <summary>
        /// Rebuilds the tree from rows shaped like tvNodesDataTable, which must be ordered parent
        /// before child and carry an int Level column. It returns false on any failure, but the
        /// nodes added before the failure stay in the tree.
        /// </summary>
        public static bool bol_TreeView_SetDataTable(TreeView tv, DataTable db)
        {
            // The old nodes are cleared outside the try block, so they are gone even when the
            // rebuild fails.
            tv.Nodes.Clear();


            try
            {
                // Children are attached to the first node found anywhere in the tree whose Name
                // equals ParentName. With duplicate names, children go to the first match. A
                // parent not yet added makes [0] throw, which ends the rebuild with false.
                foreach (DataRow row in db.Rows)
                    if ((int) row["Level"] == 0)
                        tv.Nodes.Add(ToStr(row["key_Name"]), ToStr(row["value_Text"]));
                    else
                        tv.Nodes.Find(ToStr(row["ParentName"]), true)[0].Nodes.Add(ToStr(row["key_Name"]),
                            ToStr(row["value_Text"]));

                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
        }


        //================================================================================     ZipFile圧縮解凍

        //参考：https://msdn.microsoft.com/ja-jp/library/system.io.compression.zipfile.createfromdirectory(v=vs.110).aspx  DotNET4.5

        public static void zip_Compression(string str_sourceDirectoryName, string str_Output_zip_Path = null)
        {
            try
            {
                // A null, empty or missing source returns without creating anything or logging.
                if (string.IsNullOrEmpty(str_sourceDirectoryName) || !Directory.Exists(str_sourceDirectoryName))
                    return;


                // The default output sits beside the source folder, so "C:\data" becomes
                // "C:\data.zip".
                if (str_Output_zip_Path == null) str_Output_zip_Path = str_sourceDirectoryName + ".zip";


                // CreateFromDirectory throws when the output file already exists; that exception
                // is caught and logged like any other failure.
                ZipFile.CreateFromDirectory(str_sourceDirectoryName, str_Output_zip_Path);
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
            }
        }


        /// <summary>
        /// Extracts a whole archive. Opening failures are logged and end the call quietly, but
        /// exceptions during extraction, such as files that already exist, reach the caller.
        /// </summary>
        public static void zip_deCompression(string str_Input_zip_Path, string str_destinationDirectoryName = null)
        {
            // パラメータの型・数 チェック
            class_ArgsCheck ArgsCheck = new class_ArgsCheck("zip_deCompression");
            if (!ArgsCheck.bol_string_check(str_Input_zip_Path)) return;

            // zip 存在 チェック
            try
            {
                // The archive is opened and closed at once, only to confirm that it exists and can
                // be read before any destination is chosen.
                using (ZipFile.Open(str_Input_zip_Path, ZipArchiveMode.Read))
                {
                }
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write("zip_deCompression", e);
                return;
            }

            // 解凍先 がnullか チェック
            if (!ArgsCheck.bol_string_check(str_destinationDirectoryName))
                str_destinationDirectoryName = str_Input_zip_Path.Replace(".zip", "");

            // The default destination is the zip path with every ".zip" removed, case-sensitively,
            // so "C:\in\pack.zip" extracts into "C:\in\pack".
            ZipFile.ExtractToDirectory(str_Input_zip_Path, str_destinationDirectoryName);
        }



        /// <summary> DotNET4.5.1 .NET Framework 4.5（ターゲット／プラットフォーム版）</summary>
        private static void zip_Ex_deCompression(string str_Input_zip_Path, string str_destinationDirectoryName = null,
            string str_Extension = null)
        {
            // Extracts only the entries whose names end with str_Extension, ignoring case. A null
            // extension or a null destination throws.
            using (ZipArchive archive = ZipFile.OpenRead(str_Input_zip_Path))
            {
                // The destination is resolved to a full path ending in a separator, so that the
                // prefix test below cannot accept a sibling such as "C:\out2" for the destination
                // "C:\out".
                string str_BasePath = Path.GetFullPath(Path.Combine(str_destinationDirectoryName, "."));
                if (!str_BasePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                    str_BasePath += Path.DirectorySeparatorChar;

                foreach (ZipArchiveEntry entry in archive.Entries)
                    if (entry.FullName.EndsWith(str_Extension, StringComparison.OrdinalIgnoreCase))
                    {
                        // Each entry name is resolved against the destination. An entry whose path
                        // lands outside it throws, which stops the remaining extraction after the
                        // entries already written.
                        string str_EntryPath = Path.GetFullPath(Path.Combine(str_BasePath, entry.FullName));
                        if (!str_EntryPath.StartsWith(str_BasePath, StringComparison.OrdinalIgnoreCase))
                            throw new IOException("Extracting Zip entry would have resulted in a file outside the specified destination directory.");

                        // ExtractToFile is called without overwrite and does not create missing
                        // subfolders, so an existing target file or an entry in a new subdirectory
                        // throws.
                        entry.ExtractToFile(str_EntryPath);
                    }
            }
        }



        private static void zip_InnerCompression(string str_zip_Path)
        {
            // Opens an existing zip for update and adds a Readme.txt entry holding two lines. A
            // Readme.txt already in the archive is not replaced; a second entry with the same name
            // is added. The nested usings dispose the writer first, then the archive, which writes
            // the changes, then the file stream.
            using (FileStream fs = new FileStream(str_zip_Path, FileMode.Open))
            using (ZipArchive zipArchive = new ZipArchive(fs, ZipArchiveMode.Update))
            using (StreamWriter writer = new StreamWriter(zipArchive.CreateEntry("Readme.txt").Open()))
            {
                writer.WriteLine("Information about this package.");
                writer.WriteLine("========================");
            }
        }
        //================================================================================     ZipFile圧縮解凍終了


        //================================================================================     GZipStream圧縮解凍

        // 参考：https://msdn.microsoft.com/ja-jp/library/system.io.compression.gzipstream(v=vs.110).aspx

        public static void gz_Dir_Compression(string str_sourceDirectoryName, string str_Output_gz_Path = null)
        {
            // ディレクトリ内にある全てのファイルを.gzに圧縮
            var directory = new DirectoryInfo(str_sourceDirectoryName);

            // Compresses each top-level file into "name.gz" beside it, overwriting any earlier
            // one. Hidden files and files whose extension is exactly ".gz" (case-sensitive) are
            // skipped. GetFiles returns a snapshot array, so the .gz files created during the loop
            // are not visited.
            foreach (var fileInfo in directory.GetFiles())
                using (var originalFileStream = fileInfo.OpenRead())
                    if ((File.GetAttributes(fileInfo.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden &&
                        fileInfo.Extension != ".gz")
                        using (var compressedFileStream = File.Create(fileInfo.FullName + ".gz"))
                        using (var compressionStream = new GZipStream(compressedFileStream, CompressionMode.Compress))
                            originalFileStream.CopyTo(compressionStream);
        }


        public static void gz_Dir_deCompression(string str_Target_Path, string str_destinationDirectoryName = null)
        {
            // ディレクトリ内にある全ての.gzファイルを展開
            var directory = new DirectoryInfo(str_Target_Path);

            // Each top-level .gz file is expanded to its name minus the final extension, so
            // "log.txt.gz" becomes "log.txt". Any existing file of that name is overwritten.
            foreach (var fileInfo in directory.GetFiles("*.gz"))
                using (var originalFileStream = fileInfo.OpenRead())
                using (
                    var decompressedFileStream =
                        File.Create(fileInfo.FullName.Remove(fileInfo.FullName.Length - fileInfo.Extension.Length)))
                using (var decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                    decompressionStream.CopyTo(decompressedFileStream);
        }



        /// <summary>
        /// Compresses a single file. The default output is the input path plus ".gz", and an
        /// existing output is overwritten.
        /// </summary>
        public static void gz_Compression(string str_Target, string str_Output = null)
        {
            // パラメータの型・数 チェック
            var ArgsCheck = new class_ArgsCheck("gz_Compression");
            if (!ArgsCheck.bol_string_check(str_Target)) return;

            // Output がnull
            if (!ArgsCheck.bol_string_check(str_Output)) str_Output = str_Target + ".gz";


            using (var fsInput = new FileStream(str_Target, FileMode.Open, FileAccess.Read))
            {
                // The whole input is read into one buffer of its full length before compression,
                // so memory use equals the file size.
                var buffer = new byte[fsInput.Length];
                fsInput.Read(buffer, 0, buffer.Length);

                // The GZipStream is disposed before the output file stream, which writes the gzip
                // trailer before the file is closed.
                using (var fsOutput = new FileStream(str_Output, FileMode.Create))
                using (var gzipStream = new GZipStream(fsOutput, CompressionMode.Compress))
                {
                    gzipStream.Write(buffer, 0, buffer.Length);
                }
            }
        }


        /// <summary>
        /// Decompresses a single file. The default output is the input path with every ".gz"
        /// removed, so "a.gz" becomes "a", and an existing output is overwritten.
        /// </summary>
        public static void gz_deCompression(string str_Target, string str_Output = null)
        {
            // パラメータの型・数 チェック
            var ArgsCheck = new class_ArgsCheck("gz_deCompression");
            if (!ArgsCheck.bol_string_check(str_Target)) return;

            // Output がnull
            if (!ArgsCheck.bol_string_check(str_Output)) str_Output = str_Target.Replace(".gz", "");


            using (var fileStream = new FileStream(str_Target, FileMode.Open, FileAccess.Read))
            using (var gzipStream = new GZipStream(fileStream, CompressionMode.Decompress))
            using (var fileStream2 = new FileStream(str_Output, FileMode.Create, FileAccess.Write))
            {
                // Copies in 1024-byte chunks until Read returns 0, which marks the end of the
                // compressed data.
                var bytes = new byte[1024];
                int numBytes;

                while (true)
                {
                    numBytes = gzipStream.Read(bytes, 0, bytes.Length);

                    if (numBytes == 0) break;

                    fileStream2.Write(bytes, 0, numBytes);
                }
            }
        }



        //================================================================================     プロセス管理

        /// <param name="str_Path">実行するプロセスファイルパス</param>
        /// <param name="str_Args">プロセスに渡す引数</param>
        /// <returns>プロセスが失敗したら -1</returns>
        public static int int_ProcessStart(string str_Path, string str_Args = null)
        {
            string md_Name = "int_ProcessStart";
            // An argument check that fails gives -1 without starting anything.
            if (!bol_string_check(md_Name, str_Path)) return -1;


            try
            {
                // Returns the new process ID. When Process.Start starts no new process and returns
                // null, reading Id throws and the catch below turns that into -1.
                return Process.Start(str_Path, str_Args).Id;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(md_Name, ex);
                return -1;
            }
        }



        //http://stackoverflow.com/questions/245466/how-do-you-invoke-hidden-and-no-wait-for-exit-processes-from-c
        public static int ProcessStart_Hidden1(string str_Path)
        {
            try
            {
                // Interaction.Shell takes a full command line, program and arguments together,
                // starts it hidden without waiting, and returns its process ID. Failures give -1.
                return Interaction.Shell(str_Path, AppWinStyle.Hide);
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return -1;
            }
        }



        public static int ProcessStart_Hidden2(string str_Path, string str_Args = null)
        {
            try
            {
                // Starts the program with a hidden window and returns its process ID, or -1 on any
                // failure, including a null result from Process.Start.
                ProcessStartInfo procStartInfo = new ProcessStartInfo(str_Path, str_Args) {WindowStyle = ProcessWindowStyle.Hidden};
                return Process.Start(procStartInfo).Id;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return -1;
            }
        }



        public static bool bol_Program_AdminStart(string str_FileName, string str_Args = null, bool waitExit = true,
            ProcessWindowStyle _ProcessWindowStyle = ProcessWindowStyle.Normal)
        {
            // The "runas" verb asks Windows to start the program elevated, so the user sees an
            // elevation prompt.
            ProcessStartInfo procInfo = new ProcessStartInfo(str_FileName, str_Args)
            {
                WindowStyle = _ProcessWindowStyle,
                Verb = "runas" //ここがポイント
            };

            try
            {
                Process process = Process.Start(procInfo);
                // With waitExit, the call blocks until the started program exits, however long
                // that takes.
                if (waitExit) process.WaitForExit();

                return true;
            }
            catch (Exception)
            {
                // Every start failure is reported with the same refusal message, including a
                // declined elevation prompt, a missing file, or a null process.
                class_Developer_LorviDor.DosFLDM("管理者権限で実行する事を拒否");
                return false;
            }
        }



        public static bool InternetExplorer_Show(string str_URL, bool bol_FullScreen = false)
        {
            try
            {
                // インスタンス生成(これだけだとブラウザが起動しない)
                try
                {
                    // Tries to launch IExplore.exe as a process first. Any failure there falls
                    // back to the automation object below, and true is returned when either path
                    // ran without throwing.
                    ProcessStartInfo psInfo = new ProcessStartInfo("IExplore.exe")
                    {
                        Arguments = str_URL
                    };
                    // On the process path, bol_FullScreen only maximizes the window; the fallback
                    // path sets real full-screen mode instead.
                    if (bol_FullScreen) psInfo.WindowStyle = ProcessWindowStyle.Maximized;

                    //プロセスを起動 (ブラウザが起動する)
                    Process.Start(psInfo);
                }
                catch
                {
                    //旧仕様のブラウザ起動
                    InternetExplorer webBrowser =
                        (InternetExplorer) Activator.CreateInstance(
                            Marshal.GetTypeFromCLSID(new Guid("0002DF01-0000-0000-C000-000000000046")));
                    // The fallback object comes from a fixed class ID and is cast to
                    // SHDocVw.InternetExplorer. A failure here reaches the outer catch, which logs
                    // only the message and returns false.
                    webBrowser.Visible = true;
                    webBrowser.ToolBar = 0;
                    webBrowser.MenuBar = true;
                    webBrowser.AddressBar = true;
                    webBrowser.FullScreen = bol_FullScreen;
                    webBrowser.Navigate(str_URL, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }

                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Loads an assembly from a file and creates an instance of namespace + "." + class name
        /// using its parameterless constructor. Nothing is caught, so load errors, a missing type,
        /// or a constructor failure reach the caller.
        /// </summary>
        public static object CS_DLL_Load(string str_DLL_Path, string str_NameSpace, string str_ClassName)
        {
            var li_asmbl = Assembly.LoadFrom(str_DLL_Path);
            // GetType returns null when no such type exists, and CreateInstance then throws
            // ArgumentNullException.
            var li_asmTyp = li_asmbl.GetType(str_NameSpace + "." + str_ClassName);
            return Activator.CreateInstance(li_asmTyp);
        }


        //================================================================================     C#.exeをバイナリで受け取り、DLLみたいにして実行。

        public static bool bol_ConsoleExe_Run(string str_Path)
        {
            try
            {
                // Reading the file is the only step added here; a read failure is logged and
                // reported as false.
                return bol_ConsoleExe_Run(File.ReadAllBytes(str_Path));
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("bol_ConsoleExe_Run(string str_Path)", ex);
                return false;
            }
        }

        /// <summary>
        /// Loads the executable's bytes into the current process and calls its entry point
        /// synchronously, so this call blocks until that Main returns.
        /// </summary>
        public static bool bol_ConsoleExe_Run(byte[] byteA_exe)
        {
            try
            {
                // An assembly without an entry point, such as a class library, makes EntryPoint
                // null, and the call below throws into the catch.
                Assembly inst_ASM = Assembly.Load(byteA_exe);
                // An entry point taking arguments receives an empty argument array; one declared
                // with no parameters is called without arguments.
                inst_ASM.EntryPoint.Invoke(null, inst_ASM.EntryPoint.GetParameters().Length == 0 ? null : new object[] { new string[0] });
                // true means only that the entry point returned without throwing; any exit code it
                // returned is discarded.
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("bol_ConsoleExe_Run(byte[] byteA_exe)", ex);
                return false;
            }
        }





        /// <param name="str_Command">コマンド</param>
        public static string str_CommandExecute(string str_Command, bool bol_Wait = true,
            ProcessWindowStyle _ProcessWindowStyle = ProcessWindowStyle.Hidden)
        {
            // The result stays empty when the command cannot be started.
            string result = string.Empty;

            using (Process p = new Process())
            {
                try
                {
                    //起動するファイルのパスを指定
                    p.StartInfo.FileName = Environment.GetEnvironmentVariable("ComSpec");
                    //シェル実行をしない
                    p.StartInfo.UseShellExecute = false;
                    //ウィンドウを表示しない
                    p.StartInfo.CreateNoWindow = true;
                    //ウインドウスタイル
                    p.StartInfo.WindowStyle = _ProcessWindowStyle;
                    //起動するファイルに渡す引数
                    p.StartInfo.RedirectStandardInput = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    // The command is passed to the command interpreter named by ComSpec after
                    // "/c", so the interpreter exits once the command finishes.
                    p.StartInfo.Arguments = "/c " + str_Command;
                    p.Start();

                    // Standard output is read to the end before any wait. Waiting first could
                    // stall once the output filled the pipe buffer. Standard error is not
                    // redirected, so it is not part of the result.
                    result = p.StandardOutput.ReadToEnd();
                    if (bol_Wait)
                        p.WaitForExit();
                }
                catch (Exception ex)
                {
                    class_Developer_LorviDor.Console_Write("str_CommandExecute", ex);
                }
            }

            return result;
        }

        #region 指定サービスを

        //================================================================================     サービス管理

        /// <summary>
        ///     指定サービスを起動する
        /// </summary>
        /// <param name="str_DisplayName"> 表示名</param>
        /// <param name="str_ServiceName"> 実際のサービス名</param>
        /// <param name="int_Timeout"> 起動を待機する時間（秒）</param>
        public static bool bol_StartService(string str_DisplayName = null, string str_ServiceName = null,
            int int_Timeout = 15)
        {
            // Starts every service whose display name or service name contains the given text,
            // waiting up to int_Timeout seconds for each one.
            return bol_ActionService(ServiceControllerStatus.Running, str_DisplayName, str_ServiceName, int_Timeout);
        }


        /// <summary>
        ///     指定サービスを停止する
        /// </summary>
        /// <param name="str_DisplayName"> 表示名</param>
        /// <param name="str_ServiceName"> 実際のサービス名</param>
        /// <param name="int_Timeout"> 起動を待機する時間（秒）</param>
        public static bool bol_StopService(string str_DisplayName = null, string str_ServiceName = null,
            int int_Timeout = 15)
        {
            return bol_ActionService(ServiceControllerStatus.Stopped, str_DisplayName, str_ServiceName, int_Timeout);
        }


        /// <summary>
        /// Walks all local services and acts on each match in turn. It returns false as soon as one
        /// match does not reach the target status in time, leaving later matches untouched, and
        /// true when all finish or when nothing matches.
        /// </summary>
        private static bool bol_ActionService(ServiceControllerStatus _Status, string str_DisplayName,
            string str_ServiceName, int int_Timeout)
        {
            //+++ 指定されたコンピュータを使用して、ServiceController型の配列を生成
            ServiceController[] services = ServiceController.GetServices(Environment.MachineName);

            // The service count is written to the console on every call.
            Console.WriteLine("ServiceCount : " + services.Length);


            //まずループでスタートするサービスを見つけてから実行する
            bool bol_DisplayName_Null = str_DisplayName == null;
            bool bol_ServiceName_Null = str_ServiceName == null;


            // Matching uses case-sensitive IndexOf, so "SQL" matches every service whose name
            // contains it, and an empty string matches every service. A null name disables that
            // half of the test, so two nulls match nothing.
            foreach (ServiceController service in services)
                if (!bol_DisplayName_Null && service.DisplayName.IndexOf(str_DisplayName) >= 0
                    || !bol_ServiceName_Null && service.ServiceName.IndexOf(str_ServiceName) >= 0)
                    if (!Task.Run(() =>
                        {
                            // A stop request stops the service; any other request starts it.
                            // Starting one that is already running throws inside the task.
                            if (_Status == ServiceControllerStatus.Stopped) service.Stop(); else service.Start();
                            // WaitForStatus itself has no limit; the time limit comes only from
                            // Wait. A task that times out keeps running in the background, and a
                            // task that throws makes Wait throw AggregateException out of this
                            // method.
                            service.WaitForStatus(_Status);
                        }).Wait(int_Timeout * 1000))
                        return false; //時間内に終わらない


            //結果を返す
            return true;
        }

        /// <summary>
        /// Returns the status of the first local service, in GetServices order, whose display name
        /// or service name contains the given text. The matching rules are the same as in
        /// bol_ActionService.
        /// </summary>
        public static ServiceControllerStatus e_GetServiceStuts(string str_DisplayName, string str_ServiceName)
        {
            //+++ 指定されたコンピュータを使用して、ServiceController型の配列を生成
            ServiceController[] list_ServiceController = ServiceController.GetServices(Environment.MachineName);
            
            Console.WriteLine("ServiceCount : " + list_ServiceController.Length);


            bool bol_DisplayName_Null = str_DisplayName == null;
            bool bol_ServiceName_Null = str_ServiceName == null;
            

            foreach (ServiceController service in list_ServiceController)
            {
                if (!bol_DisplayName_Null && service.DisplayName.IndexOf(str_DisplayName) >= 0
                    || !bol_ServiceName_Null && service.ServiceName.IndexOf(str_ServiceName) >= 0)
                {
                    return service.Status;
                }
            }

            // PausePending doubles as the "not found" result, so callers cannot tell a missing
            // service from one that is really pausing.
            return ServiceControllerStatus.PausePending;
        }
        #endregion
    }
}
