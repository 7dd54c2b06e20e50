/*
 * Static helpers for time, dates, files, folders, binary serialization and the local-machine
 * registry, gathered in one partial class. The NTP routine sends one 48-byte UDP request, reads
 * the server's transmit timestamp from the reply and turns it into local time. The date formatting
 * extensions all route through one private formatter, which picks a culture and calendar and
 * returns an empty string on error. File helpers check, create and delete paths, and deletion
 * falls back through several removal methods. The copy and sync routines walk directory trees and
 * compare last-write times to decide which side wins. Most methods log exceptions through
 * class_Developer_LorviDor.Console_Write and report failure as false, null or an empty string, but
 * the NTP call, the binary object loader and the directory copy let exceptions reach the caller.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Management;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.Linq;

using System.Data;

using System.Threading.Tasks;
using System.Security.Cryptography;



namespace VALMEVIO
{
    public static partial class class_GalveVia_Aggregate
    {
        #region NTPサーバー

        /// <summary>
        /// 日本語版
        /// 標準
        /// 基本型
        /// </summary>
        public static string str_GetDateTimeNow(e_str_GetDateTimeNowType e)
        {
            // Picks one of three fixed patterns by e. Japanese and Standard differ only in the
            // separator after the year, and "ddd" yields the abbreviated weekday name of the
            // current culture.
            switch (e)
            {
                case e_str_GetDateTimeNowType.Japanese:
                    return DateTime.Now.ToString("yyyy年M月d日(ddd)H時mm分ss秒");
                case e_str_GetDateTimeNowType.Standard:
                    return DateTime.Now.ToString("yyyy-M月d日(ddd)H時mm分ss秒");
                // An empty format string gives DateTime's default general format for the current
                // culture, not a custom pattern.
                case e_str_GetDateTimeNowType.EasyWrite:
                    return DateTime.Now.ToString("");
            }
            // Reached only for a value outside the three enum members, for example an integer cast
            // to the enum.
            return "";
        }

        /// <summary>
        /// Selects the pattern used by str_GetDateTimeNow; each member maps to one case of its
        /// switch.
        /// </summary>
        public enum e_str_GetDateTimeNowType
        {
            /// <summary>
            /// "ddd"までは英語
            /// </summary>
            Japanese, Standard, EasyWrite
        }
        /// <summary>
        /// NTPサーバーから現在時刻を取得する。
        /// </summary>
        public static DateTime GetNTPserverTime(string ntpServer = "ntp.nict.jp")
        {
            //NTPサーバーからもらってきた48byte分のデータを格納するbyte配列
            byte[] ntpData = new byte[48];

            // The remaining 47 bytes stay zero for the request, and the same buffer then receives
            // the 48-byte reply.
            ntpData[0] = 0x1B; // LeapIndicator = 0(no warning),VersionNum = 3(IPv4 only),Mode = 3(Client Mode)

            // Resolves the host and takes its first IPv4 address. First throws
            // InvalidOperationException if DNS returns none, and nothing here catches it.
            IPEndPoint endPoint = new IPEndPoint(Dns.GetHostEntry(ntpServer).AddressList.First(a => a.AddressFamily == AddressFamily.InterNetwork), int_PORT);


            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(endPoint);
                // The timeout must be in place before Receive runs. If no reply arrives within
                // 3000 ms, Receive throws a SocketException, which reaches the caller.
                socket.ReceiveTimeout = 3000;
                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();
            }

            // [] : 48byte分の配列中のindex

            // [40 - 43] と　[44 - 47] に送信時刻の値が入っているので、それぞれuint(=32bit)に変換する
            ulong intPart = BitConverter.ToUInt32(ntpData, 40); // second以上
            // Bytes 40–43 hold the whole seconds and 44–47 the fraction of the server's transmit
            // timestamp. Both are big-endian on the wire, so BitConverter's little-endian reading
            // must be reversed next.
            ulong fractPart = BitConverter.ToUInt32(ntpData, 44); // second以下

            // network byte orderからhost byte orderに変換
            intPart = SwapEndianness(intPart);
            fractPart = SwapEndianness(fractPart);

            // The fraction counts units of 1/2^32 second. Example: intPart 2 and fractPart
            // 0x40000000 give 2000 + 1073741824*1000/4294967296 = 2000 + 250 = 2250 ms. Each part
            // is below 2^32, so multiplying by 1000 stays within ulong.
            ulong milliseconds = (intPart * 1000ul) + ((fractPart * 1000ul) / 0x100000000ul);

            // The milliseconds are counted from UTC midnight of the date built from int_BASE_YEAR,
            // int_BASE_MONTH and int_BASE_DAY, then converted to the machine's local time zone.
            return (new DateTime(int_BASE_YEAR, int_BASE_MONTH, int_BASE_DAY, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds).ToLocalTime();
        }

        /// <summary>
        /// Reverses the four low bytes and drops anything above bit 31; for example, 0x11223344
        /// becomes 0x44332211.
        /// </summary>
        private static uint SwapEndianness(ulong x)
        {
            return (uint)(((x & 0x000000ff) << 24) + ((x & 0x0000ff00) << 8) + ((x & 0x00ff0000) >> 8) + ((x & 0xff000000) >> 24));
        }
        #endregion
        #region 時刻を変更

        /// <summary> システムの日時を設定する </summary>
        /// <param name="SetTime">設定する時刻</param>
        public static bool SetSystemTime(DateTime SetTime)
        {
            // DateAndTime's setters change the machine clock directly. Any exception from either
            // setter, such as one raised when the process may not change the time, is logged and
            // turned into false.
            try
            {

                // The date is set before the time, so if the time setter throws, the date change
                // already applied stays in effect.
                DateAndTime.DateString = SetTime.ToString("yyyy-MM-dd");
                DateAndTime.TimeString = SetTime.ToString("HH:mm:ss");


                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
        }

        #endregion

        #region DateTime拡張メソッド

        /// <summary>
        /// 和暦
        /// </summary>
        public static string GetWAREKI(this DateTime args)
        {
            // With the Japanese calendar, "gg" yields only the era name, without year, month or
            // day.
            return args._ToString("gg", e_CalendarType.JP);
        }

        /// <summary>
        /// Every extension below formats through here. JP uses ja-JP with JapaneseCalendar, so "gg"
        /// and "y" refer to the era. USA uses en-US with the Gregorian calendar. The default uses
        /// the current culture and its calendar.
        /// </summary>
        private static string _ToString(this DateTime args, string format, e_CalendarType e = e_CalendarType.OS)
        {
            try
            {
                switch (e)
                {
                    case e_CalendarType.JP:
                        CultureInfo ciJP = new CultureInfo("ja-JP", true);
                        ciJP.DateTimeFormat.Calendar = new JapaneseCalendar();
                        return args.ToString(format, ciJP);
                    case e_CalendarType.USA:
                        CultureInfo ciUSA = new CultureInfo("en-US", true);
                        ciUSA.DateTimeFormat.Calendar = new GregorianCalendar();
                        return args.ToString(format, ciUSA);
                    // In this branch, "/" and ":" in the format become the current culture's
                    // separators, so output can differ between machines; the USA variants always
                    // use en-US separators.
                    default:
                        return args.ToString(format);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, and the caller gets an empty string rather than an
                // exception.
                class_Developer_LorviDor.Console_Write(ex);
                return "";
            }
        }

        /// <summary>yyyy/MM/dd HH:mm:ss</summary>
        public static string ToString1(this DateTime args)
        {
            // Goes through the default branch of _ToString, so the current culture decides the
            // separators and the calendar.
            return args._ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>2020/06/10 23:21:13.020</summary>
        public static string ToString2(this DateTime args)
        {
            return args._ToString("yyyy/MM/dd HH:mm:ss.fff");
        }

        /// <summary>2020/06/10(水) 23:21:13.020</summary>
        public static string ToString3(this DateTime args)
        {
            // "(ddd)" inserts the current culture's abbreviated weekday name between date and
            // time.
            return args._ToString("yyyy/MM/dd(ddd) HH:mm:ss.fff");
        }

        /// <summary>20200610（数字だけ。xlsxのシート名保存重複しない）</summary>
        public static string ToString4(this DateTime args)
        {
            // Digits only, but the year comes from the current culture's calendar, which need not
            // be Gregorian.
            return args._ToString("yyyyMMdd");
        }

        /// <summary>20200610232113</summary>
        public static string ToString5(this DateTime args)
        {
            return args._ToString("yyyyMMddHHmmss");
        }

        /// <summary>20200610(水)232113.02032（文字あり、xlsxのシート名保存重複しない）</summary>
        public static string ToString6(this DateTime args)
        {
            // "fffff" prints five fractional digits, a resolution of ten microseconds.
            return args._ToString("yyyyMMdd(ddd)HHmmss.fffff");
        }

        /// <summary>
        /// Same layout as ToString3 but without the fractional seconds.
        /// </summary>
        public static string ToString7(this DateTime args)
        {
            return args._ToString("yyyy/MM/dd(ddd) HH:mm:ss");
        }

        /// <summary>平成30年02月09日</summary>
        public static string ToStringJP1(this DateTime args)
        {
            // With JapaneseCalendar, "yy" is the year within the era, zero-padded to two digits,
            // not the Gregorian year.
            return args._ToString("ggyy年MM月dd日", e_CalendarType.JP);
        }

        /// <summary>平成30年5月19日</summary>
        public static string ToStringJP2(this DateTime args)
        {
            // Single "y", "M" and "d" drop zero-padding, so month 5 prints as 5 rather than 05.
            return args._ToString("ggy年M月d日", e_CalendarType.JP);
        }

        /// <summary>2019/04/10</summary>
        public static string ToStringUSA1(this DateTime args)
        {
            // The en-US culture fixes "/" as the date separator, whatever the machine's regional
            // settings.
            return args._ToString("yyyy/MM/dd", e_CalendarType.USA);
        }

        /// <summary>2019/4/10</summary>
        public static string ToStringUSA2(this DateTime args)
        {
            return args._ToString("yyyy/M/d", e_CalendarType.USA);
        }

        /// <summary>2019/04/10 01:03:37</summary>
        public static string ToStringUSA3(this DateTime args)
        {
            return args._ToString("yyyy/MM/dd HH:mm:ss", e_CalendarType.USA);
        }

        /// <summary>2019/04/10 01:03:37.255</summary>
        public static string ToStringUSA4(this DateTime args)
        {
            return args._ToString("yyyy/MM/dd HH:mm:ss.fff", e_CalendarType.USA);
        }

        /// <summary>20190514</summary>
        public static string ToStringUSA5(this DateTime args)
        {
            // Same digits as ToString4, but always from the Gregorian calendar, because the
            // culture and calendar are fixed here.
            return args._ToString("yyyyMMdd", e_CalendarType.USA);
        }

        /// <summary>20190514010257</summary>
        public static string ToStringUSA6(this DateTime args)
        {
            return args._ToString("yyyyMMddHHmmss", e_CalendarType.USA);
        }

        #endregion

        #region ファイル・ディレクトリ

        /// <summary>
        /// True when the path names either an existing file or an existing directory. A false
        /// result from bol_string_check ends the call with false before the disk is touched.
        /// </summary>
        public static bool bol_File_And_Directory_Check(string str_FullPath)
        {
            if (!bol_string_check("bol_File_And_Directory_Check", str_FullPath)) return false;

            if (File.Exists(str_FullPath)) return true;
            if (Directory.Exists(str_FullPath)) return true;

            return false;
        }


        /// <summary>
        /// 基底ディレクトリの存在を確認して、なければ再帰的に探して作成する
        /// </summary>
        public static bool bol_CreateDirectory(string str_FullPath, bool bol_CreateSubDirectory = true)
        {
            string str_MethodName = "bol_CreateDirectory";
            // If validation fails, the method returns false without touching the disk.
            if (new class_ArgsCheck(str_MethodName).bol_string_check(str_FullPath) == false) return false;

            // Trailing backslashes are removed so GetDirectoryName returns the real parent. For
            // example, "C:\a\b\" becomes "C:\a\b", whose parent is "C:\a"; without trimming, the
            // parent would come back as "C:\a\b".
            str_FullPath = str_FullPath.TrimEnd('\\');

            try
            {
                // An existing directory counts as success, and nothing else runs.
                if (Directory.Exists(str_FullPath) == false)
                {
                    Directory.CreateDirectory(str_FullPath);
                    if (bol_CreateSubDirectory == false) return true;
                    //基底ディレクトリが存在しているかを確認し、なければ再帰的にディレクトリをたどって作成する
                    string str_Parent_FullPath = Path.GetDirectoryName(str_FullPath);
                    // The recursive call passes true, so each ancestor found missing is handled
                    // the same way further up the path.
                    if (Directory.Exists(str_Parent_FullPath) == false) bol_CreateDirectory(str_Parent_FullPath, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors from creation, such as an invalid path or missing permission, are logged
                // and reported as false.
                class_Developer_LorviDor.Console_Write(str_MethodName, ex);
                return false;
            }
        }




        /// <summary>
        /// どんなパスでもサポート
        /// </summary>
        public static bool bol_File_And_Directory_Delete(string str_Target_FullPath, bool bol_BeforeQuestion = false, bool bol_PerfectDelete = true, bool bol_FailureMessage = false)
        {
            string str_MethodName = "CreateDirectory";
            if (bol_string_check(str_MethodName, str_Target_FullPath) == false) return false;

            // A path that does not exist counts as success. Callers get true both when the item
            // was deleted now and when it was already gone; the message appears only if
            // bol_FailureMessage is set.
            if (bol_File_And_Directory_Check(str_Target_FullPath) == false)
            {
                if (bol_FailureMessage) MsgBox_E("削除できませんでした。\n変更されたか、既に削除された可能性があります。", class_Developer_LorviDor.APP_Title);
                return true;
            }

            // Yes is the starting value, so without a prompt the deletion goes ahead.
            DialogResult e = DialogResult.Yes;
            if (bol_BeforeQuestion)
            {
                string str_Message = null;
                if (bol_PerfectDelete) str_Message = "このファイルを完全に削除しますか？";
                else str_Message = "このファイルをごみ箱に移動しますか？";
                str_Message = str_Message + "\r\n" + "\r\n" + Path.GetFileName(str_Target_FullPath);

                // Button2 makes No the default button, so pressing Enter cancels, and answering No
                // leads to the false return at the end.
                e = MessageBox.Show(str_Message, class_Developer_LorviDor.APP_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            }
            if (e == DialogResult.Yes)
            {
                try
                {
                    if (bol_PerfectDelete)
                    {
                        if (File.Exists(str_Target_FullPath))
                        {
                            // Read-only is cleared first, because File.Delete and FileInfo.Delete
                            // throw UnauthorizedAccessException on a read-only file.
                            Set_FileNotReadOnly(str_Target_FullPath);

                            FileInfo cls_FileInfo = new FileInfo(str_Target_FullPath);
                            if ((cls_FileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) cls_FileInfo.Attributes = FileAttributes.Normal;
                            cls_FileInfo.Delete();

                            // File.Delete does not throw for a missing file, so this call passes
                            // through after the FileInfo.Delete above has succeeded.
                            File.Delete(str_Target_FullPath);
                            if (File.Exists(str_Target_FullPath))
                            {
                                // If the file still exists, a shell "del /q" on the quoted path is
                                // tried, then Visual Basic's FileSystem.Kill as a last step.
                                str_CommandExecute("del /q " + str_DoubleQuart(str_Target_FullPath), true, ProcessWindowStyle.Hidden);
                                if (File.Exists(str_Target_FullPath)) FileSystem.Kill(@str_Target_FullPath);
                            }
                        }
                        // This is checked separately from the file branch, so the same call also
                        // removes a directory tree.
                        if (Directory.Exists(str_Target_FullPath))
                        {
                            try
                            {
                                // If the recursive delete throws, for example on read-only files
                                // inside, the catch clears read-only on every file in the tree,
                                // deletes them and retries. An exception from the retry goes to
                                // the outer catch.
                                Directory.Delete(str_Target_FullPath, true);
                            }
                            catch
                            {
                                foreach (string s in Directory.EnumerateFiles(str_Target_FullPath, "*.*", SearchOption.AllDirectories))
                                {
                                    Set_FileNotReadOnly(s);
                                    File.Delete(s);
                                }
                                Directory.Delete(str_Target_FullPath, true);
                            }
                        }
                    }
                    else
                    {
                        // Recycle-bin branch: OnlyErrorDialogs shows the shell's dialog only when
                        // something fails, not as a confirmation.
                        if (File.Exists(str_Target_FullPath)) Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(str_Target_FullPath, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                        if (Directory.Exists(str_Target_FullPath)) Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(str_Target_FullPath, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception from the steps above is logged, optionally shown to the user,
                    // and reported as false.
                    class_Developer_LorviDor.Console_Write(str_MethodName, ex);
                    if (bol_FailureMessage) MsgBox_E("削除できませんでした。\n手動で削除して下さい。", class_Developer_LorviDor.APP_Title);
                    return false;
                }
            }
            else return false;
        }

        /// <summary>
        /// Adds ReadOnly while keeping every other attribute bit. Blank paths and missing files are
        /// ignored, and so are directories, because File.Exists is false for them.
        /// </summary>
        public static void Set_FileReadOnly(string str_Target_FullPath)
        {
            if (string.IsNullOrWhiteSpace(str_Target_FullPath)) return;
            if (File.Exists(str_Target_FullPath) == false) return;

            //属性値取得
            FileAttributes fa = File.GetAttributes(str_Target_FullPath);

            //属性値に読み取り専用属性が含まれているかどうか取得
            bool bol_ReadOnly = (fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            if (bol_ReadOnly == false)
            {
                //読み取り専用属性を付与
                fa = fa | FileAttributes.ReadOnly;
                //属性値を変更
                File.SetAttributes(str_Target_FullPath, fa);
            }
        }

        /// <summary>
        /// Removes only the ReadOnly bit and keeps the rest. The same blank, missing and directory
        /// cases are ignored as in Set_FileReadOnly.
        /// </summary>
        public static void Set_FileNotReadOnly(string str_Target_FullPath)
        {
            if (string.IsNullOrWhiteSpace(str_Target_FullPath)) return;
            if (File.Exists(str_Target_FullPath) == false) return;

            //属性値取得
            FileAttributes fa = File.GetAttributes(str_Target_FullPath);

            //属性値に読み取り専用属性が含まれているかどうか取得
            bool bol_ReadOnly = (fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            if (bol_ReadOnly)
            {
                //読み取り専用属性を削除
                fa = fa & ~FileAttributes.ReadOnly;
                //属性値を変更
                File.SetAttributes(str_Target_FullPath, fa);
            }
        }
        #endregion

        #region CSIDL

        /// <summary>
        /// Each of these properties appends a backslash, so a file name can be concatenated
        /// directly. GetFolderPath returns an empty string for a folder absent on the machine,
        /// which leaves just "\".
        /// </summary>
        public static string p_str_GetPath_Startup { get { return Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\"; } }
        public static string p_str_GetPath_Startup_AllUsers { get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup) + "\\"; } }

        public static string p_str_GetPath_DeskTop { get { return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\"; } }
        public static string p_str_GetPath_DeskTop_AllUsers { get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory) + "\\"; } }

        /// <summary>
        /// SpecialFolder.Personal is the same folder as SpecialFolder.MyDocuments.
        /// </summary>
        public static string p_str_GetPath_MyDocuments { get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\"; } }

        /// <summary>
        /// Returns the folder of the executing assembly's file. Unlike the properties, the trailing
        /// backslash is optional here.
        /// </summary>
        public static string p_str_GetPath_thisAssembly(bool bol_EndBackSlash = true)
        { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + (bol_EndBackSlash ? "\\" : ""); }

        public static string p_str_GetPath_Windows { get { return Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\"; } }

        #endregion

        #region シリアライズ

        /// <summary>
        /// Opens the file for reading and deserializes one object graph. There is no try block, so
        /// a missing file or a format error reaches the caller.
        /// </summary>
        public static object obj_Load_From_BinaryFile(string str_Path)
        {
            FileStream fs = new FileStream(str_Path, FileMode.Open, FileAccess.Read);
            object obj_Return = new BinaryFormatter().Deserialize(fs);
            fs.Close();
            return obj_Return;
        }

        public static void Save_Object_To_BinaryFile(object obj_Target, string str_Path)
        {
            try
            {
                // FileMode.Create replaces any existing file. Errors are logged and swallowed, so
                // the caller cannot tell whether the save worked.
                using (FileStream f_stream_obj = new FileStream(str_Path, FileMode.Create, FileAccess.Write))
                    new BinaryFormatter().Serialize(f_stream_obj, obj_Target);
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(nameof(Save_Object_To_BinaryFile), ex);
            }
        }

        public static byte[] byteA_Load_From_BinaryFile(string str_Path)
        {
            // A missing file gives null, the same as a read error below, so the caller cannot tell
            // the two apart.
            if (File.Exists(str_Path) == false) return null;

            try
            {
                using (FileStream fs = new FileStream(str_Path, FileMode.Open, FileAccess.Read))
                {
                    // The buffer is sized from the stream length and filled with a single Read
                    // call.
                    byte[] result = new byte[fs.Length];
                    fs.Read(result, 0, result.Length);
                    return result;
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return null;
            }
        }

        public static bool Save_byteA_To_BinaryFile(byte[] byteA_Target, string str_Path)
        {
            try
            {
                // FileMode.Create overwrites any existing file. A null array throws on Length,
                // which is logged and reported as false.
                using (FileStream fs = new FileStream(str_Path, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteA_Target, 0, byteA_Target.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(nameof(Save_byteA_To_BinaryFile), ex);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Runs CopyDirectory on a thread-pool thread; its exceptions surface when the returned
        /// task is awaited.
        /// </summary>
        public static async Task DirectorySynchronismAsync(string str_Dir_From, string str_Dir_To, bool bol_NewerOnly = false, bool bol_Sync = true) => await Task.Run(() => CopyDirectory(str_Dir_From, str_Dir_To, bol_NewerOnly, bol_Sync));

        /// <summary>
        /// 対象のディレクトリをそっくりコピーします。入力の際は終端に\を付けないで下さい
        /// </summary>
        /// <param name="str_Dir_From">移動元のディレクトリ</param>
        /// <param name="str_Dir_To"> 移動先のディレクトリ</param>
        /// <param name="bol_NewerOnly"> 移動先から見て新しいファイルであった場合に上書きします</param>
        /// <param name="bol_Sync"> 移動先にのみ存在していた、ファイルやディレクトリを削除し、まったく同じ状態にします。</param>
        private static void CopyDirectory(string str_Dir_From, string str_Dir_To, bool bol_NewerOnly, bool bol_Sync)
        {
            // A missing source directory ends the call without doing anything.
            if (Directory.Exists(str_Dir_From) == false) return;

            if (Directory.Exists(str_Dir_To) == false)
            {
                Directory.CreateDirectory(str_Dir_To);
                // A newly created target directory takes the source directory's attributes, such
                // as Hidden.
                File.SetAttributes(str_Dir_To, File.GetAttributes(str_Dir_From));
            }

            str_Dir_From = str_Dir_From.TrimEnd('\\');
            // The target gets a trailing separator so file and folder names can be appended by
            // plain concatenation below. DeleteNotExistFiles adds its own separator to the trimmed
            // source.
            str_Dir_To = str_EndBackSlash(str_Dir_To);

            foreach (string str_File_PathFull in Directory.GetFiles(str_Dir_From))
            {
                //コピー先のファイル名をフルパスで取得
                string str_Buf_File_PathFull = str_Dir_To + Path.GetFileName(str_File_PathFull);

                //同じファイルが存在していたら、古くなっている場合だけ上書きする。移動先のファイルがなければ新規上書き。
                if (bol_NewerOnly == false
                    || File.Exists(str_Buf_File_PathFull) == false
                    || File.GetLastWriteTime(str_Buf_File_PathFull) < File.GetLastWriteTime(str_File_PathFull))
                {
                    // A file is copied when bol_NewerOnly is false, when the target file is
                    // missing, or when the target is older. For example, a source written at 10:05
                    // over a target from 10:00 is copied, but a target from 10:10 is kept even if
                    // its contents differ.
                    try
                    {
                        //コピー先のディレクトリに同名のファイルがあった場合は常に上書きする
                        File.Copy(str_File_PathFull, str_Buf_File_PathFull, true);
                    }
                    catch (Exception ex)
                    {
                        // A failed copy is logged, and the loop moves on to the next file.
                        class_Developer_LorviDor.Console_Write($"CopyDirectory : File.Copy" + "\r\n" + str_File_PathFull, ex);
                    }
                }
            }

            // Runs after the file copy, so only entries existing solely in the target are removed.
            // This includes target subdirectories that have no match in the source.
            if (bol_Sync) DeleteNotExistFiles(str_Dir_From, str_Dir_To);

            foreach (string str_DirectoryPath_From in Directory.GetDirectories(str_Dir_From))
            {
                // Recurses into each source subdirectory with the same flags, building the target
                // path from the subdirectory name. Exceptions from directory enumeration are not
                // caught at any level.
                CopyDirectory(str_DirectoryPath_From, str_Dir_To + Path.GetFileName(str_DirectoryPath_From), bol_NewerOnly, bol_Sync);
            }
        }

        public static bool File_Synchronization(string str_Dir1, string str_Dir2, out string str_Log)
        {
            str_Log = null;
            var msg = new class_Standard_Instance.StringBuilder_MR();
            msg.AppendLine(DateTime.Now.ToString3());
            msg.AppendLine("処理開始");
            msg.AppendLine("************************************************************");

            // A missing directory ends the call with false and a log naming which one is absent.
            if (!Directory.Exists(str_Dir1)) { msg.AppendLine("Dir1が存在しない"); str_Log = msg.ToStr(); return false; }
            if (!Directory.Exists(str_Dir2)) { msg.AppendLine("Dir2が存在しない"); str_Log = msg.ToStr(); return false; }

            try
            {
                // "SyncOld" folders are created inside both directories before any synchronizing
                // starts.
                string old1 = Path.Combine(str_Dir1, "SyncOld");
                string old2 = Path.Combine(str_Dir2, "SyncOld");

                bol_CreateDirectory(old1);
                bol_CreateDirectory(old2);

                // Together with the two calls below, this runs DirectorySynchronism eight times,
                // four with each argument order, always passing true as the third argument.
                Action<string, string> _Action = (dir_A, dir_B) =>
                 {
                     Action<string, string> _Sub = (dir1, dir2) =>
                     {
                         DirectorySynchronism(dir1, dir2, true);
                         DirectorySynchronism(dir2, dir1, true);
                     };

                     _Sub(dir_A, dir_B);
                     _Sub(dir_B, dir_A);
                 };

                _Action(str_Dir1, str_Dir2);
                _Action(str_Dir2, str_Dir1);
                // On success, the log holds only the header lines; the exception message and stack
                // trace are added only on failure.
                str_Log = msg.ToStr();
                return true;
            }
            catch (Exception ex)
            {
                msg.AppendLine(ex.Message);
                msg.AppendLine(ex.StackTrace);
                str_Log = msg.ToStr();
                return false;
            }
        }

        /// <summary>
        /// Same synchronization, with the log discarded.
        /// </summary>
        public static bool File_Synchronization(string str_Dir1, string str_Dir2) => File_Synchronization(str_Dir1, str_Dir2, out _);

        public static DataTable dttb_File_Synchronization(string str_Dir1, string str_Dir2)
        {
            // Backup folder name for this variant, placed inside each of the two directories.
            string oldDirName = "_SyncOld";

            // A missing directory returns null, and so does any exception in the body.
            if (!Directory.Exists(str_Dir1)) return null;
            if (!Directory.Exists(str_Dir2)) return null;

            try
            {
                string old1 = Path.Combine(str_Dir1, oldDirName);
                string old2 = Path.Combine(str_Dir2, oldDirName);

                bol_CreateDirectory(old1);
                bol_CreateDirectory(old2);

                DataTable dt = new DataTable();
                dt.Columns.Add("File", typeof(string));
                dt.Columns.Add("LastWriteTime1", typeof(string));
                dt.Columns.Add("LastWriteTime2", typeof(string));
                dt.Columns.Add("Result", typeof(string));

                // Builds paths relative to the directory: for "C:\d1", the file "C:\d1\sub\a.txt"
                // becomes "sub\a.txt", so the same name can be combined with either side.
                Func<string, IEnumerable<string>> getFileA = str_Dir => Directory.GetFiles(str_Dir, "*.*", SearchOption.AllDirectories).Select(s => s.Replace(str_Dir, "").TrimStart('\\', '/'));

                var flist = getFileA(str_Dir1).ToList();
                flist.AddRange(getFileA(str_Dir2));

                // Names from both sides are merged. Grouping on the lower-case form keeps the
                // first spelling, which is dir1's when both sides have the file, so "A.txt" and
                // "a.txt" become one row.
                foreach (string f in flist
                                        .GroupBy(g => g.ToLower())
                                        .Select(s => s.First()))
                {
                    string file1 = Path.Combine(str_Dir1, f);
                    string file2 = Path.Combine(str_Dir2, f);

                    class_Developer_LorviDor.Console_Write($"file1={file1}, file2={file2}");

                    FileInfo fi1 = new FileInfo(file1);
                    FileInfo fi2 = new FileInfo(file2);

                    // The parent folders on both sides exist before any MoveTo or CopyTo, so a
                    // file found only in a subfolder of one side can be copied into the other.
                    bol_CreateDirectory(fi1.DirectoryName); //先にディレクトリを作成しておかないとエラーになる
                    bol_CreateDirectory(fi2.DirectoryName);

                    DataRow dr = dt.NewRow();
                    dr["File"] = f;
                    // Both times are recorded with ToString3 before any copying, and "-" marks a
                    // side where the file is missing.
                    dr["LastWriteTime1"] = fi1.Exists ? fi1.LastWriteTime.ToString3() : "-";
                    dr["LastWriteTime2"] = fi2.Exists ? fi2.LastWriteTime.ToString3() : "-";

                    string result = "";
                    if (fi1.Exists && fi2.Exists)
                    {
                        // Equal write times leave both files untouched, even if their contents
                        // differ.
                        if (fi1.LastWriteTime == fi2.LastWriteTime)
                        {
                            result = "等しいです。";
                        }
                        else if (fi1.LastWriteTime > fi2.LastWriteTime)
                        {
                            result = "1が新しいです。1を正とし、2に上書きします。";
                            var f2 = fi2.FullName;
                            // The older file is moved into the backup folder, under its bare name
                            // prefixed with a ToString6 timestamp. This frees the original path
                            // for CopyTo, which is called without overwrite and would throw if a
                            // file were still there.
                            fi2.MoveTo(Path.Combine(old2, DateTime.Now.ToString6() + fi2.Name));
                            fi1.CopyTo(f2);
                        }
                        else
                        {
                            result = "2が新しいです。2を正とし、1に上書きします。";
                            var f1 = fi1.FullName;
                            fi1.MoveTo(Path.Combine(old1, DateTime.Now.ToString6() + fi1.Name));
                            fi2.CopyTo(f1);
                        }
                    }
                    else if (!fi1.Exists)
                    {
                        result = "1に存在しません。2から1にコピーします。";
                        // The file exists only on side 2, so it is copied to the same relative
                        // path on side 1.
                        fi2.CopyTo(fi1.FullName);
                    }
                    else if (!fi2.Exists)
                    {
                        result = "2に存在しません。1から2にコピーします。";
                        fi1.CopyTo(fi2.FullName);
                    }

                    dr["Result"] = result;
                    dt.Rows.Add(dr);
                }

                // Rows are sorted by the LastWriteTime1 text, newest first; the year-first
                // ToString3 format keeps text order in step with time order. With no files at all,
                // CopyToDataTable throws on the empty sequence, and the catch returns null.
                return dt.AsEnumerable().Select(s => s).OrderByDescending(o => o.Field<string>("LastWriteTime1")).CopyToDataTable();

            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return null;
            }
        }

        /// <summary>
        /// Compares names one level deep. Each file or subdirectory directly inside the target with
        /// no same-named counterpart in the source is deleted, and CopyDirectory calls this at
        /// every level of its recursion.
        /// </summary>
        private static void DeleteNotExistFiles(string str_Dir_From, string str_Dir_To)
        {
            //移動元ディレクトリの最後が「\」でない場合
            if (str_Dir_From.Substring(str_Dir_From.Length - 1) != Path.DirectorySeparatorChar.ToString())
            {
                //移動元ディレクトリの最後に「\」を付ける
                str_Dir_From = str_Dir_From + Path.DirectorySeparatorChar;
            }

            //移動先のディレクトリ全てのファイルでループ
            foreach (string str_File_PathFull in Directory.GetFiles(str_Dir_To))
            {
                //移動先のディレクトリに存在し、移動元のファイルに存在しなかったら、移動先ディレクトリ側の余分なファイルを削除する
                if (File.Exists(str_Dir_From + Path.GetFileName(str_File_PathFull)) == false)
                {
                    // Read-only is replaced by Normal before deleting, because FileInfo.Delete
                    // fails on a read-only file. A failure is logged, and the loop continues with
                    // the next file.
                    try
                    {
                        FileInfo cls_FileInfo = new FileInfo(str_File_PathFull);
                        if ((cls_FileInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            class_Developer_LorviDor.Console_Write($"DeleteNotExistFiles : 読み取り専用解除" + "\r\n" + str_File_PathFull);
                            cls_FileInfo.Attributes = FileAttributes.Normal;
                        }
                        cls_FileInfo.Delete();
                    }
                    catch (Exception ex)
                    {
                        class_Developer_LorviDor.Console_Write($"DeleteNotExistFiles : _FileInfo.Delete" + "\r\n" + str_File_PathFull, ex);
                    }
                }
            }
            //移動先のディレクトリ全てのサブディレクトリでループ
            foreach (string str_DirectoryPath_Dest in Directory.GetDirectories(str_Dir_To))
            {
                //移動先のサブディレクトリに存在し、移動元のサブディレクトリに存在しなかったら、存在しないディレクトリを削除する
                if (Directory.Exists(str_Dir_From + Path.GetFileName(str_DirectoryPath_Dest)) == false)
                {
                    //フォルダを丸ごと削除
                    try
                    {
                        // Removes the whole extra subtree. If this throws, for example on a
                        // read-only file inside, the error is logged and the directory is left in
                        // place.
                        Directory.Delete(str_DirectoryPath_Dest, true);
                    }
                    catch (Exception ex)
                    {
                        class_Developer_LorviDor.Console_Write($"CopyDirectory : Directory.Delete" + "\r\n" + str_DirectoryPath_Dest, ex);
                    }

                }
            }
        }

        /// <summary> 日本語情報及びアプリケーションバージョンが違うと同じにはならない </summary>
        public static bool FileCompare(string str_FilePath_1, string str_FilePath_2)
        {
            // Identical path strings, including two nulls, count as equal without touching the
            // disk.
            if (str_FilePath_1 == str_FilePath_2) return true;
            if (string.IsNullOrWhiteSpace(str_FilePath_1)) return false;
            if (string.IsNullOrWhiteSpace(str_FilePath_2)) return false;

            // If either file is missing, the result is false rather than an exception.
            if (File.Exists(str_FilePath_1) == false) return false;
            if (File.Exists(str_FilePath_2) == false) return false;

            using (var fs1 = new FileStream(str_FilePath_1, FileMode.Open, FileAccess.Read))
            using (var fs2 = new FileStream(str_FilePath_2, FileMode.Open, FileAccess.Read))
            {
                // The length check runs first, so files of different sizes are rejected without
                // reading any content.
                if (fs1.Length != fs2.Length)
                {
                    // ファイルサイズが違う場合は、同じファイルではない。
                    return false;
                }
                // Each pass reads one byte from each stream and stops at the first mismatch or at
                // end of stream, where ReadByte returns -1. Equal lengths make both streams reach
                // -1 together. Example: 41 42 against 41 43 stops on the second pass with a
                // difference of -1, giving false.
                int file1byte;
                int file2byte;

                //ファイルの終わりまで1バイトずつ比較する。
                do
                {
                    //1バイト読み込む
                    file1byte = fs1.ReadByte();
                    file2byte = fs2.ReadByte();
                }
                while ((file1byte == file2byte) && (file1byte != -1));

                return (file1byte - file2byte) == 0;
            }
        }

        #region レジストリ

        public static string str_Get_RegistryValue__HKEY_LOCAL_MACHINE(string str_RegLoot, string str_RegValueName, RegistryView? _RegistryView = null)
        {
            try
            {
                // With a view given, the LocalMachine hive is opened in that 32- or 64-bit view. A
                // missing subkey or value yields null from OpenSubKey or GetValue, the member
                // access on it throws, and the catch turns that into null.
                if (_RegistryView != null)
                {
                    using (var hkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, _RegistryView.Value))
                    using (var _RegistryKey = hkey.OpenSubKey(str_RegLoot))
                        return _RegistryKey.GetValue(str_RegValueName).ToString();
                }
                else
                {
                    // Registry.LocalMachine uses the registry view that matches the running
                    // process.
                    using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(str_RegLoot))
                        return rKey.GetValue(str_RegValueName).ToString();
                }
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_GetRegistory", ex);
                return null;
            }
        }

        /// <summary>
        /// Win32&64の区別は無く、全対応の64ビットの中に格納される
        /// </summary>
        public static string[] strA_GetRegistryValues(string str_RegLoot)
        {
            try
            {
                // Returns the names of the values under the key, not their data, or null when the
                // key is missing or cannot be opened.
                using (RegistryKey rKey = Registry.LocalMachine.OpenSubKey(str_RegLoot))
                    return rKey.GetValueNames();
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("str_GetRegistory", ex);
                return null;
            }
        }

        public static bool bol_SetRegistry__HKEY_LOCAL_MACHINE(string str_RegLoot, string name, object value, RegistryValueKind e_dataType)
        {
            try
            {
                // CreateSubKey opens the key for writing, creating it and any missing parents.
                // Without write rights to LocalMachine it throws, and the failure is logged and
                // reported as false.
                using (RegistryKey rKey = Registry.LocalMachine.CreateSubKey(str_RegLoot))
                {
                    rKey.SetValue(name, value, e_dataType);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // The log entry records the key path, value name and value text alongside the
                // exception.
                class_Developer_LorviDor.Console_Write($"str_RegLoot:{str_RegLoot}" + "\r\n" + $"name:{name}" + "\r\n" + $"value:{value}", ex);
                return false;
            }
        }
        #endregion



    }
}
