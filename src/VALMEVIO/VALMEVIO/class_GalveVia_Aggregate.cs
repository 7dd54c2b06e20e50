/*
 * Static helpers, mostly extension methods, used across the program. They cover argument checks
 * that log through class_Developer_LorviDor.Console_Write and return false, message boxes and file
 * dialogs titled with its APP_Title, and VB-style 1-based string slicing with Shift_JIS
 * byte-length variants. They also provide counting, search and split helpers, lenient number
 * parsing and consumption-tax rounding. Most helpers report failure with a sentinel instead of
 * throwing: "" or null for strings, -1 or null for numbers, and 0 for an unknown rounding mode.
 * The slicing methods build on each other: Right_Delete calls Left, LeftB calls Right_Delete, and
 * Left_Delete calls Mid.
 */
using System;
using System.Windows.Forms;
using System.Text;
using Microsoft.VisualBasic;
using System.IO;
using VALMEVIO.Properties;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.DirectoryServices;
using static VALMEVIO.class_Standard_Instance;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace VALMEVIO
{
    public static partial class class_GalveVia_Aggregate
    {
        /// <summary>
        /// time.windows.com on port 123 is a public NTP server, and NTP timestamps count seconds
        /// from 1900-01-01, the date the three base constants hold; the timeout is in seconds.
        /// </summary>
        private const string str_HOST_NAME = "time.windows.com";
        private const int int_PORT = 123;
        private const int int_TimeOut_Second = 3;
        private const int int_BASE_YEAR = 1900;
        private const int int_BASE_MONTH = 1;
        private const int int_BASE_DAY = 1;
        /// <summary>
        /// GDI raster-operation code for BitBlt that copies the source rectangle straight to the
        /// destination.
        /// </summary>
        private const int SRCCOPY = 0x00CC0020;

        /// <summary>
        /// Win32 bit-block transfer from one device context to another; it returns false when the
        /// copy fails.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        private static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);


        #region エラー引数処理

        /// <summary>
        /// 実行開始位置指定チェック（開始位置無し）
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <returns>検査結果</returns>
        /// <remarks>
        /// [作成:2013/11/19]
        /// </remarks>
        static bool bol_Target_start_check(string str_fnName, string str_Target, int? int_start = null)
        {
            // Shared guard for the 1-based slicing helpers. The target must be non-null and
            // non-empty, and when int_start is given it must lie in 1..Length, matching Mid's
            // VB-style positions. Example: for "ABC" it accepts 1 to 3 and rejects 0 and 4. Each
            // rejection is logged and yields false rather than an exception.
            if (str_Target == null)
            {
                class_Developer_LorviDor.Console_Write(str_fnName + " : 引数 str_Target が null");
                return false;
            }
            if (str_Target == "")
            {
                class_Developer_LorviDor.Console_Write(str_fnName + " : 引数 str_Target が 空欄");
                return false;
            }
            if (int_start != null)
            {
                if (int_start <= 0)
                {
                    class_Developer_LorviDor.Console_Write((int_start) + " : 引数 int_start が 0以下");
                    return false;
                }
                if (str_Target.Length < int_start)
                {
                    class_Developer_LorviDor.Console_Write(str_fnName + " : 開始位置が対象の文字数を超過");
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 実行開始位置指定チェック（開始位置無し）
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="str_Search">検索文字列</param>
        /// <returns>検査結果</returns>
        /// <remarks>
        /// [作成:2013/11/19]
        /// </remarks>
        static bool bol_Target_Search_check(string str_fnName, string str_Target, string str_Search)
        {
            // Reuses the target check without a start position, then requires a non-empty search
            // string; a false from either step is returned, so callers need only one test.
            if (bol_Target_start_check(str_fnName, str_Target))
            {
                if (str_Search == null)
                {
                    class_Developer_LorviDor.Console_Write(str_fnName + " : 引数 str_Search が null");
                    return false;
                }
                if (str_Search == "")
                {
                    class_Developer_LorviDor.Console_Write(str_fnName + " : 引数 str_Search が 空欄");
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 実行開始位置指定チェック（開始位置無し）
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="str_Search">検索文字列</param>
        /// <returns>検査結果</returns>
        /// <remarks>
        /// [作成:2013/11/19]
        /// </remarks>
        static bool bol_string_check(string str_fnName, string str_Target)
        {
            // Same null and empty test as bol_Target_start_check without a start position, logged
            // with a generic message instead of naming str_Target.
            if (str_Target == null)
            {
                class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が null");
                return false;
            }
            if (str_Target == "")
            {
                class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が 空欄");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 実行開始位置指定チェック（開始位置無し）
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="chr_Search">検索文字</param>
        /// <returns>検査結果</returns>
        /// <remarks>
        /// [作成:2013/11/19]
        /// </remarks>
        static bool bol_Target_Search_check(string str_fnName, string str_Target, char chr_Search)
        {
            // Char variant of the search check: '\0', the default char value, counts as no search
            // character at all.
            if (bol_Target_start_check(str_fnName, str_Target))
            {
                if (chr_Search == '\0')
                {
                    class_Developer_LorviDor.Console_Write(str_fnName + " : 引数 chr_Search が \\0");
                    return false;
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// 文字列の長さを指定数で実行出来るかチェック 
        /// </summary>
        /// <param name="str_fnName"></param>
        /// <param name="int_Length"></param>
        /// <returns></returns>
        static bool bol_Length_check(string str_fnName, int int_Length)
        {
            // Only zero and negative lengths are rejected; lengths running past the end of the
            // string are left for the caller to clamp, as Mid does.
            if (int_Length <= 0)
            {
                class_Developer_LorviDor.Console_Write(str_fnName + " : 引数 int_Length が 0以下");
                return false;
            }
            return true;
        }

        #endregion

        #region MsgBox

        /// <summary>
        /// 指定したメッセージ内容とアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        /// <param name="mbi_Icon"></param>
        static void fn_MsgBox(string str_Message, string str_Title, MessageBoxIcon mbi_Icon)
        {
            // When bol_Debug is set, the text and icon name go to the console and no box is shown,
            // so a debug run does not stop on a dialog. In normal runs the box has only an OK
            // button.
            if (class_Developer_LorviDor.bol_Debug)
                class_Developer_LorviDor.Console_Write("fn_MsgBox : " + mbi_Icon.ToString() + "\r\n\r\n" + str_Message);
            else
                MessageBox.Show(str_Message, str_Title, MessageBoxButtons.OK, mbi_Icon);
        }


        /// <summary>
        /// 指定したメッセージ内容と　Informationアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        public static void MsgBox_I(this string str_Message, params object[] args)
            => fn_MsgBox(string.Format(str_Message, args), class_Developer_LorviDor.APP_Title, MessageBoxIcon.Information);


        /// <summary>
        /// 指定したメッセージ内容と　Warningアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        public static void MsgBox_W(string str_Message, string str_Title)
            => fn_MsgBox(str_Message, str_Title, MessageBoxIcon.Warning);


        /// <summary>
        /// 指定したメッセージ内容と　Warningアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        public static void MsgBox_W(this string str_Message)
            => MsgBox_W(str_Message, class_Developer_LorviDor.APP_Title);


        /// <summary>
        /// 指定したメッセージ内容と　Warningアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        public static void MsgBox_W(string str_Message, Exception exc_Msg)
            => MsgBox_W(str_Message + exc_Msg, class_Developer_LorviDor.APP_Title);


        /// <summary>
        /// 指定したメッセージ内容と　Errorアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        public static void MsgBox_E(string str_Message, string str_Title)
            => fn_MsgBox(str_Message, str_Title, MessageBoxIcon.Error);


        /// <summary>
        /// 指定したメッセージ内容と　Errorアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        public static void MsgBox_E(this string str_Message)
            => MsgBox_E(str_Message, class_Developer_LorviDor.APP_Title);


        /// <summary>
        /// 例外メッセージを、Errorアイコンで、メッセージボックスを表示
        /// </summary>
        /// <param name="str_Message"></param>
        public static void MsgBox_E(string str_Message, Exception exc_Msg)
            => MsgBox_E(str_Message + exc_Msg, class_Developer_LorviDor.APP_Title);

        #region MsgBox_Q [ Question ]

        /// <summary>
        /// OK or Cancel で ダイアログ表示
        /// </summary>
        /// <param name="str_Message">文頭の「？　は必要</param>
        /// <returns></returns>
        public static bool bol_MsgBox_OKCancel_Q(string str_Message, string str_Title = null, System.Windows.Forms.MessageBoxIcon MsgIcon = System.Windows.Forms.MessageBoxIcon.Question)
            => (MessageBox.Show(str_Message, str_Title ?? class_Developer_LorviDor.APP_Title,
                                MessageBoxButtons.OKCancel, MsgIcon, MessageBoxDefaultButton.Button2) == DialogResult.OK);



        /// <summary>
        /// Yes or No で ダイアログ表示
        /// </summary>
        /// <param name="str_Message">文頭の「？　は必要</param>
        /// <returns></returns>
        public static bool bol_MsgBox_YesNo_Q(string str_Message, string str_Title = null, System.Windows.Forms.MessageBoxIcon MsgIcon = System.Windows.Forms.MessageBoxIcon.Question)
            => (MessageBox.Show(str_Message, str_Title ?? class_Developer_LorviDor.APP_Title,
                                MessageBoxButtons.YesNo, MsgIcon, MessageBoxDefaultButton.Button2) == DialogResult.Yes);

        /// <summary>
        /// Yes / No / キャンセル で ダイアログ表示
        /// </summary>
        /// <param name="str_Message">文頭の「？　は必要</param>
        /// <returns></returns>
        public static DialogResult dlr_MsgBox_YesNoCancel_Q(string str_Message, string str_Title = null, System.Windows.Forms.MessageBoxIcon MsgIcon = System.Windows.Forms.MessageBoxIcon.Question)
            => (MessageBox.Show(str_Message, str_Title ?? class_Developer_LorviDor.APP_Title,
                                MessageBoxButtons.YesNoCancel, MsgIcon, MessageBoxDefaultButton.Button2));

        #endregion

        #endregion


        /// <summary>
        /// フォルダ選択ダイアログ
        /// </summary>
        /// <param name="str_dir">初期フォルダ</param>
        /// <param name="str_Title">タイトル</param>
        /// <returns>選択されたフォルダ</returns>
        public static string str_OpenFolderDialog(string str_dir = null, string str_Title = null)
        {
            // The dialog starts at the desktop root, with the initial selection falling back to
            // p_CurrentDirectory and the description to the application title. On OK the path goes
            // through str_EndBackSlash, so it ends in exactly one backslash and is ready to have a
            // file name appended. Cancelling returns null.
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
            // 初期選択フォルダ
            folderBrowserDialog.SelectedPath = str_dir ?? p_CurrentDirectory;
            //ダイアログに表示する説明文を設定
            folderBrowserDialog.Description = str_Title ?? class_Developer_LorviDor.APP_Title;

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                return str_EndBackSlash(folderBrowserDialog.SelectedPath);
            }
            return null;
        }



        /// <summary>
        /// ファイル選択ダイアログ
        /// </summary>
        /// <param name="str_dir">初期フォルダ</param>
        /// <param name="str_Filter">検索フィルダ</param>
        /// <param name="str_Title">ダイアログのタイトル</param>
        /// <returns></returns>
        public static string str_OpenFileDialog(string str_dir = null, string str_Filter = null, string str_Title = null)
        {
            // Returns the chosen full path, or null when the dialog is cancelled.
            OpenFileDialog ofd = new OpenFileDialog();
            if (str_dir != null)
                ofd.InitialDirectory = str_dir;
            // The caller's filter is placed before the all-files entry, so it must consist of
            // whole description|pattern pairs ending with '|', for example "Text (*.txt)|*.txt|".
            // A null filter leaves only the all-files entry.
            ofd.Filter = str_Filter + "すべてのファイル(*.*)|*.*";

            if (str_Title != null)
                ofd.Title = str_Title;
            else
                ofd.Title = class_Developer_LorviDor.APP_Title;

            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so relative paths used elsewhere keep resolving against the same folder.
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                return ofd.FileName;
            }
            return null;
        }


        /// <summary>
        /// ファイル保存ダイアログ
        /// </summary>
        /// <param name="str_dir">初期フォルダ</param>
        /// <param name="str_Filter">検索フィルタ</param>
        /// <param name="str_Title">ダイアログ 題名</param>
        /// <param name="str_DefaultFileName">初期ファイル名</param>
        /// <param name="str_DefaultExtension">拡張子</param>
        /// <returns></returns>
        public static string str_SaveFileDialog(string str_dir = null,
                                        string str_Filter = null,
                                        string str_Title = null,
                                        string str_DefaultFileName = null,
                                        string str_DefaultExtension = null)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            // DefaultExt is cleared so the dialog itself adds no extension; str_DefaultExtension
            // is applied after OK instead.
            sfd.DefaultExt = null;
            if (str_DefaultFileName != null)
                sfd.FileName = str_DefaultFileName;

            if (str_dir != null)
                sfd.InitialDirectory = str_dir;
            sfd.Filter = str_Filter + "すべてのファイル(*.*)|*.*";

            if (str_Title != null)
                sfd.Title = str_Title;
            else
                sfd.Title = class_Developer_LorviDor.APP_Title;

            sfd.RestoreDirectory = true;

            if (sfd.ShowDialog() == DialogResult.OK)
            {
                // The extension is concatenated as given, so it must include its dot, such as
                // ".csv". Then "report" becomes "report.csv", while "report.txt" is returned
                // unchanged because Path.GetExtension finds ".txt".
                if (str_DefaultExtension != null)
                {
                    if (System.IO.Path.GetExtension(sfd.FileName) == "")
                    {
                        return sfd.FileName + str_DefaultExtension;
                    }
                    else
                    {
                        return sfd.FileName;
                    }
                }
                else
                {
                    return sfd.FileName;
                }
            }
            return null;
        }



        #region STRING拡張(CALVINEX)
        #region Adjustment

        /// <summary>
        /// 指定した文字位置から指定した数の文字数 抜き出し
        /// </summary>
        /// <param name="str_Target">文字位置</param>
        /// <param name="int_start"></param>
        /// <param name="int_Length"></param>
        /// <returns></returns>
        public static string Mid(this string str_Target, int int_start, int int_Length)
        {
            // VB-style Mid: int_start is 1-based and the length is clamped to the end of the
            // string. Example: "ABCDE".Mid(2, 10) finds 5 < 2 + 10 - 1 = 11, so the length becomes
            // 5 - 2 + 1 = 4 and Substring(1, 4) returns "BCDE". An invalid target, start or length
            // returns "".
            var str_fnName = "str_Mid";
            if (!bol_Target_start_check(str_fnName, str_Target, int_start))
                return "";

            if (!bol_Length_check(str_fnName, int_Length))
                return "";

            // 終了位置を算出
            if (str_Target.Length < (int_start + int_Length - 1))
                int_Length = (str_Target.Length - int_start) + 1;

            // 抜き出し処理
            return str_Target.Substring(int_start - 1, int_Length);
        }


        /// <summary>
        /// 指定した文字位置から指定した数の文字数 抜き出し
        /// </summary>
        /// <param name="str_Target">文字位置</param>
        /// <param name="int_start"></param>
        /// <returns></returns>
        public static string Mid(this string str_Target, int int_start)
            => Mid(str_Target, int_start, str_Target.Length);


        /// <summary>
        /// 左から任意の数の文字を抜き出し
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="int_Length">抜き出す文字数</param>
        /// <returns></returns>
        public static string Left(this string str_Target, int int_Length)
        {
            // Returns the first int_Length characters, clamped to the whole string, so
            // "ABC".Left(5) is "ABC". A target rejected by class_ArgsCheck, or a length of zero or
            // less, returns "".
            var str_fnName = "str_Left";
            if (!new class_ArgsCheck(str_fnName).bol_string_check(str_Target) || int_Length <= 0)
                return "";

            //Lengthプロパティで文字列の長さを取得する
            if ((str_Target.Length < int_Length))
                int_Length = str_Target.Length;

            // 指定長さが存在文字長以下であること
            try
            {
                if (int_Length <= str_Target.Length)
                    return str_Target.Substring(0, int_Length);
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(str_fnName, e);
            }
            return str_Target;
        }


        /// <summary>
        /// 左からバイト単位で抜き出し（全角は2バイト換算）
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="int_CapacityByte">抜き出し単位</param>
        /// <returns></returns>
        public static string LeftB(this string str_Target, int int_CapacityByte)
        {
            // NGの場合は最終文字を削ってチェック
            while (str_Target.LengthB() > int_CapacityByte)
            {
                // Drops one character from the right per pass until the code page 932 byte count
                // fits, with full-width characters counting as 2 bytes. Example: "あいう".LeftB(5)
                // starts at 6 bytes, and one pass leaves "あい" at 4 bytes. Right_Delete never
                // empties a string, so a single remaining character that still does not fit is
                // handled here by returning "".
                if (string.IsNullOrEmpty(str_Target) || str_Target.Length == 1)
                    return "";
                str_Target = Right_Delete(str_Target, 1);
            }
            return str_Target;
        }



        /// <summary>
        /// 左から任意の数の文字を除外した後を抜き出し
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="int_Length">除外する文字数</param>
        /// <returns></returns>
        public static string Left_Delete(this string str_Target, int int_Length)
        {
            // Removes the first int_Length characters but always keeps at least the last one,
            // because a count that reaches the length is cut to Length - 1. Example:
            // "ABC".Left_Delete(5) uses 2 and returns Mid("ABC", 3) = "C". Null, empty or
            // non-positive counts return the input as it is.
            if (string.IsNullOrEmpty(str_Target))
                return str_Target;
            if (int_Length <= 0)
                return str_Target;

            //Lengthプロパティで文字列の長さを取得する
            if ((str_Target.Length <= int_Length))
                int_Length = str_Target.Length - 1;

            // 指定長さが存在文字長以下であること
            try
            {
                if (int_Length <= str_Target.Length)
                    return Mid(str_Target, int_Length + 1);
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
            }
            return str_Target;
        }


        /// <summary>
        /// STRING：右から指定数の文字を抜き出し
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="int_Length"></param>
        /// <returns></returns>
        public static string Right(this string str_Target, int int_Length)
        {
            // Returns the last int_Length characters, clamped to the whole string; an invalid
            // target or length returns "". Example: "ABCDE".Right(2) takes Substring(3) = "DE".
            var str_fnName = "str_Right";
            if (!bol_Target_start_check(str_fnName, str_Target) ||
                !bol_Length_check(str_fnName, int_Length))
                return "";

            //Lengthプロパティで文字列の長さを取得する
            if ((str_Target.Length < int_Length))
                int_Length = str_Target.Length;

            // 指定長さが存在文字長以下であること
            try
            {
                if (int_Length <= str_Target.Length)
                    return str_Target.Substring(str_Target.Length - int_Length);
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(str_fnName, e);
            }
            return str_Target;
        }


        /// <summary>
        /// 右からバイト単位で抜き出し（全角は2バイト換算）
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="int_CapacityByte">抜き出し単位</param>
        /// <returns></returns>
        public static string RightB(this string str_Target, int int_CapacityByte)
        {
            // NGの場合は最終文字を削ってチェック
            while (str_Target.LengthB() > int_CapacityByte)
            {
                // Mirror of LeftB: drops one character from the left per pass until the byte count
                // fits, keeping the right-hand end. Left_Delete also never empties the string,
                // hence the single-character test.
                if (string.IsNullOrEmpty(str_Target) || str_Target.Length == 1)
                    return "";
                str_Target = str_Target.Left_Delete(1);
            }
            return str_Target;
        }


        /// <summary>
        /// STRING：右から任意の数の文字を除外した後を抜き出し
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="int_Length">除外する文字数</param>
        /// <returns></returns>
        public static string Right_Delete(this string str_Target, int int_Length)
        {
            // Removes the last int_Length characters and, like Left_Delete, always keeps at least
            // the first one. Example: "ABC".Right_Delete(5) cuts the count to 2 and returns
            // Left("ABC", 1) = "A".
            if (string.IsNullOrEmpty(str_Target))
                return str_Target;
            if (int_Length <= 0)
                return str_Target;

            //Lengthプロパティで文字列の長さを取得する
            if ((str_Target.Length <= int_Length))
                int_Length = str_Target.Length - 1;

            // 指定長さが存在文字長以下であること
            try
            {
                if (int_Length <= str_Target.Length)
                    return Left(str_Target, str_Target.Length - int_Length);
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
            }
            return str_Target;
        }


        /// <summary>
        /// STRING：Byte数を求める（全角1:半角0.5）
        /// </summary>
        /// <param name="str_Target">全角1:半角0.5</param>
        /// <returns>byte数</returns>
        public static int LengthB(this string str_Target)
        {
            // バイト数を調べる
            try
            {
                // Counts bytes in code page 932 (Shift_JIS), where half-width characters take 1
                // byte and full-width ones take 2, so "aあ" gives 3. Null or empty gives 0. A
                // result of -1 means encoding failed, which also ends the LeftB and RightB loops,
                // since -1 is never above the capacity those loops test against.
                return (string.IsNullOrEmpty(str_Target)) ? 0 : Encoding.GetEncoding(932).GetByteCount(str_Target);
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
                return -1;
            }
        }


        /// <summary>
        /// 指定文字列を削除
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="str_Delete">削除文字列</param>
        /// <returns></returns>
        public static string Delete(this string str_Target, params string[] strA_Word)
        {
            // Removes every occurrence of each non-empty word, one word after another on the same
            // buffer, so an earlier removal can create a later match. Example: "abXc".Delete("X",
            // "bc") first gives "abc" and then "a". Null or empty targets come back unchanged.
            if (string.IsNullOrEmpty(str_Target))
                return str_Target;
            var strb_Param = new StringBuilder(str_Target);
            foreach (var _str_Word in strA_Word)
                if (!string.IsNullOrEmpty(_str_Word))
                    strb_Param.Replace(_str_Word, string.Empty);
            return strb_Param.ToString();
        }

        #endregion


        /// <summary>
        /// 最後にバックスラッシュで終わる
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_EndBackSlash(string str_Target) => str_Target.TrimEnd(@"\".ToArray()) + @"\";


        /// <summary>
        /// string.Replace により、単語の個数取得
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="str_Search">検索文字列（総数取得）</param>
        /// <returns>個数取得</returns>
        public static int int_CountString(this string str_Target, params string[] str_Search)
        {
            // Counts non-overlapping matches from the length lost when they are replaced with "".
            // For "abcabc" and "bc" the text shrinks from 6 to 2, and 4 / 2 = 2; "aaa" with "aa"
            // counts 1. Several search words are counted separately and summed. Any null or empty
            // word makes the whole result 0, discarding counts already taken.
            int int_Count = 0;
            foreach (var _str_Search in str_Search)
            {
                if (string.IsNullOrEmpty(_str_Search))
                    return 0;

                int int_len = _str_Search.Length;
                int int_replaceLen = (str_Target.Length - str_Target.Replace(_str_Search, "").Length);
                int_Count += int_replaceLen / int_len;
            }
            return int_Count;
        }


        /// <summary>
        /// string.Replace により、単語の個数取得
        /// </summary>
        /// <param name="strb_Target">対象文字列</param>
        /// <param name="str_Search">検索文字列（総数取得）</param>
        /// <returns>個数取得</returns>
        public static int int_CountString(StringBuilder strb_Target, params string[] str_Search)
        {
            // Same length-difference count on a StringBuilder, but the search words are validated
            // up front by class_ArgsCheck, and the builder is turned into a string once for each
            // word.
            if (!new class_ArgsCheck(nameof(int_CountString)).bol_stringA_check(str_Search))
                return 0;

            int int_Count = 0;
            foreach (var _str_Search in str_Search)
            {
                int int_len = _str_Search.Length;
                int int_replaceLen = (strb_Target.Length - strb_Target.ToString().Replace(_str_Search, "").Length);
                int_Count += int_replaceLen / int_len;
            }
            return int_Count;
        }
        /// <summary>
        /// Delegates to the string overload through StringBuilder_MR's ToString.
        /// </summary>
        public static int int_CountString(StringBuilder_MR strb_Target, params string[] str_Search) => int_CountString(strb_Target.ToString(), str_Search);


        /// <summary>
        /// Counts each listed character by the length lost when it is removed, so a character
        /// listed twice is counted twice. A null or empty target gives 0.
        /// </summary>
        public static int int_CountCharcter(this string str_Target, params char[] chrA_Search)
        {
            if (!bol_string_check(nameof(int_CountCharcter), str_Target))
                return 0;

            int int_Count = 0;
            foreach (var _chr_Search in chrA_Search)
                int_Count += (str_Target.Length - str_Target.Replace(_chr_Search.ToString(), "").Length);

            return int_Count;
        }


        /// <summary>
        /// IndexOfしたLeft
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="str_Search"></param>
        /// <param name="int_Count"></param>
        /// <returns></returns>
        public static string IndexLeft(this string str_Target, string str_Search, int int_Count)
        {
            // Returns the prefix up to and including the int_Count-th non-overlapping occurrence.
            // Example: for "a/b/c", "/" and 2, the first pass finds index 1 and moves to 2, and
            // the second finds index 3 and moves to 4, giving Left(…, 4) = "a/b/". The
            // int_CountString pre-check counts matches the same non-overlapping way, so IndexOf
            // never returns -1 inside the loop. Too few occurrences or bad arguments return null.
            var classArgsCheck = new class_ArgsCheck(MethodBase.GetCurrentMethod());
            if (!classArgsCheck.bol_string_check(str_Target) ||
                !classArgsCheck.bol_string_check(str_Search) ||
                int_Count <= 0 ||
                int_CountString(str_Target, str_Search) < int_Count)
                return null;


            var int_ret = 0;
            for (var i = 1; i <= int_Count; i++)
            {
                int_ret = str_Target.IndexOf(str_Search, int_ret) + str_Search.Length;

                if (int_Count == i)
                    return Left(str_Target, int_ret);
            }
            return null;
        }


        /// <summary>
        /// 指定回数分の IndexOfした位置を返す
        /// 文字が見つからない場合は -1 で返す
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="str_Search"></param>
        /// <param name="int_Count"></param>
        /// <returns></returns>
        public static int CountIndexOf(this string str_Target, string str_Search, int int_Count)
        {
            try
            {
                // Runs the same scan as IndexLeft but returns the end position minus one, which is
                // the index of the match's last character. For "a/b/c", "/" and 2 it gives 4 - 1 =
                // 3. For a two-character word, "abXY" with "XY" and 1 gives 2 + 2 - 1 = 3, the
                // 'Y'. Bad arguments, too few matches or an exception give -1.
                var classArgsCheck = new class_ArgsCheck(MethodBase.GetCurrentMethod());
                if (!classArgsCheck.bol_string_check(str_Target) ||
                    !classArgsCheck.bol_string_check(str_Search) ||
                    int_Count <= 0 ||
                    int_CountString(str_Target, str_Search) < int_Count)
                    return -1;

                var int_ret = 0;
                for (var i = 1; i <= int_Count; i++)
                {
                    int_ret = str_Target.IndexOf(str_Search, int_ret) + str_Search.Length;

                    if (int_Count == i)
                        return int_ret - 1;
                }
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
            }
            return -1;
        }


        /// <summary>
        /// 指定範囲の文字列を返す  
        /// endindex より後の文字はなかったことになる 
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="startindex">取得文字列の始まり</param>
        /// <param name="endindex">終わり</param>
        /// <returns></returns>
        public static string Substring2(this string str_Target, int startindex, int endindex)
        {
            // Takes the characters from startindex up to but not including endindex, both 0-based,
            // so "ABCDE".Substring2(1, 3) is "BC". It needs 0 <= startindex < endindex <= Length
            // and returns null otherwise, instead of letting Substring throw.
            var classArgsCheck = new class_ArgsCheck(MethodBase.GetCurrentMethod());
            if (!classArgsCheck.bol_string_check(str_Target) ||
                startindex < 0 || endindex <= 0 ||
                startindex >= endindex ||
                str_Target.Length <= startindex ||
                str_Target.Length < endindex)
                return null;

            return str_Target.Substring(startindex, endindex - startindex);
        }


        /// <summary>
        /// 指定した文字列より前の文字列を返す
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="str_Word"></param>
        /// <returns></returns>
        public static string SubstringWord_Before(this string str_Target, string str_Word)
        {
            // Cuts at the first occurrence only. When bol_Including rejects the pair, the target
            // comes back unchanged, so a missing word cannot be told apart from a result that
            // happens to equal the input.
            if (bol_Including(str_Target, str_Word))
                str_Target = str_Target.Substring(0, str_Target.IndexOf(str_Word));
            return str_Target;
        }


        /// <summary>
        /// 指定した文字列より後ろの文字列を返す
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="str_Word"></param>
        /// <returns></returns>
        public static string SubstringWord_After(this string str_Target, string str_Word)
        {
            // Keeps the text after the first occurrence, skipping the word itself; as with
            // SubstringWord_Before, no match returns the target unchanged.
            if (bol_Including(str_Target, str_Word))
                str_Target = str_Target.Substring(str_Target.IndexOf(str_Word) + str_Word.Length);
            return str_Target;
        }


        /// <summary>
        /// 指定箇所の文字列を返す
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="str_Left">左文字</param>
        /// <param name="str_Right">右文字</param>
        /// <returns>指定箇所の文字列</returns>
        public static string str_Pinch(string str_Target, string str_Left, string str_Right = null)
        {
            // Returns the text between the first str_Left and the next str_Right after it. IndexOf
            // is 0-based while Mid is 1-based, hence the + 1 in the Mid calls. Example: for
            // "[abc]" with "[" and "]", the start becomes 0 + 1 = 1, the right bracket is found at
            // 4, and Mid(…, 2, 3) gives "abc".
            var classArgsCheck = new class_ArgsCheck(nameof(str_Pinch));
            if (!classArgsCheck.bol_check(str_Target, str_Left))
                return null;


            //対象単語の開始位置取得 
            var int_StartIndex = str_Target.IndexOf(str_Left);
            // When bol_int_minus_check rejects the IndexOf result for the left marker, the method
            // returns null.
            if (!classArgsCheck.bol_int_minus_check(int_StartIndex))
                return null;
            int_StartIndex += str_Left.Length;

            // 右文字の指定がない場合終了 
            if (str_Right == null)
                return Mid(str_Target, int_StartIndex + 1);

            //終了位置取得 
            var int_FinishIndex = str_Target.IndexOf(str_Right, int_StartIndex);
            // A missing right marker falls back to everything after the left marker, as a null
            // str_Right does. Adjacent markers give a length of 0, which Mid rejects, so the
            // result is then "". A left marker at the very end also gives "", because Mid's start
            // is then one past the length.
            if (!classArgsCheck.bol_int_minus_check(int_FinishIndex))
                return Mid(str_Target, int_StartIndex + 1);

            // 指定文字列堺取得 
            return Mid(str_Target, int_StartIndex + 1, int_FinishIndex - int_StartIndex);

        }


        /// <summary>
        /// string を 指定文字列で分割する。
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="str_Splitter">指定文字列</param>
        /// <returns></returns>
        public static string[] SplitString(this string str_Target, string str_Splitter)
        {
            // Splits on a whole string by first swapping each separator for U+FFFF and then
            // splitting on that char, so any U+FFFF already in the text also splits. "a::b" with
            // "::" gives "a" and "b". Null or empty targets return null. str_Splitter must be
            // non-empty, because string.Replace throws for a null or empty old value.
            if (string.IsNullOrEmpty(str_Target))
                return null;
            return str_Target.Replace(str_Splitter, "\uffff").Split('\uffff');
        }


        /// <summary>
        /// 指定文字数で分割し、配列に入れて返す
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="separator">任意の文字数</param>
        /// <returns></returns>
        public static string[] SplitAt(this string str_Target, int separator)
        {
            // Cuts the string into fixed-width chunks, with a shorter last chunk. Example:
            // "ABCDEFG" with 3 gives Ceiling(7 / 3.0) = 3 chunks: "ABC", "DEF" and "G". Null,
            // empty or a width of zero or less returns null.
            if (string.IsNullOrEmpty(str_Target) || separator <= 0)
                return null;

            var result = new List<string>();
            var counter = (int)Math.Ceiling((double)str_Target.Length / separator);

            for (int i = 0; i < counter; i++)
            {
                int start = separator * i;
                if (str_Target.Length <= start)
                    break;
                if (str_Target.Length < start + separator)
                    result.Add(str_Target.Substring(start));
                else
                    result.Add(str_Target.Substring(start, separator));
            }
            return result.ToArray();
        }


        /// <summary>
        /// 指定文字数で分割し、指定文字を結合して返す
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="separator"></param>
        /// <param name="str_AddString"></param>
        /// <returns></returns>
        public static string SplitAtAdd(this string str_Target, int separator, string str_AddString)
            => string.Join(str_AddString, str_Target.SplitAt(separator));
        #endregion




        #region Int32.Parse

        /// <summary>
        /// short 変換処理
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static short sht_Parse(string str_Target)
        {
            // Removes thousands separators before short.TryParse, so "1,234" gives 1234. Null,
            // empty, out-of-range or non-numeric text gives -1, the same value a parsed "-1"
            // gives.
            if (!bol_Target_start_check(nameof(sht_Parse), str_Target))
                return -1;

            short sh_Ret = 0;
            if (short.TryParse(str_Target.Replace(",", ""), out sh_Ret))
                return sh_Ret;
            return -1;
        }


        /// <summary>
        /// int 変換処理
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static int int_Parse(this object obj_Target)
        {
            // The text is cut at its first period, so "1,234.9" becomes "1,234", and then 1234
            // once the commas are gone; the fraction is dropped, not rounded.
            if (!bol_Target_start_check(nameof(int_Parse), obj_Target.ToString()))
                return -1;

            var str_Target = obj_Target.ToString().SubstringWord_Before(".");
            // A Double's ToString can use exponent form such as "1E+20", which has no period to
            // cut at, so doubles are truncated and printed with format "0" instead. A value beyond
            // the int range still fails TryParse and returns -1.
            if (obj_Target.GetType().Name == "Double")
                str_Target = Math.Truncate((double)obj_Target).ToString("0");
            if (obj_Target.GetType().Name == "Float")
                str_Target = Math.Truncate((double)obj_Target).ToString("0");

            int int_Ret = 0;
            if (int.TryParse(str_Target.Replace(",", ""), out int_Ret))
                return int_Ret;
            return -1;
        }


        /// <summary>
        /// long 変換処理
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static long lng_Parse(this object obj_Target)
        {
            // When ToStr does not give a string the result is -1. Commas and backslashes are
            // removed first, so "\1,234" parses as 1234; a failed parse also returns -1.
            if (!(obj_Target.ToStr() is string str_Target))
                return -1;

            long ret = 0;
            if (long.TryParse(Delete(str_Target, ",", @"\"), out ret))
                return ret;
            return -1;
        }


        /// <summary>
        /// double 変換処理
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static double dbl_Parse(this object obj_Target)
        {
            // Same pattern as lng_Parse, but only commas are removed: "1,234.5" gives 1234.5, and
            // unparsable text gives -1.
            if (!(obj_Target.ToStr() is string str_Target))
                return -1;

            double ret = 0;
            if (double.TryParse(str_Target.Replace(",", ""), out ret))
                return ret;
            return -1;
        }


        /// <summary>
        /// 数値を３桁区切りの表示文字列に変換
        /// </summary>
        /// <param name="obj_Target"></param>
        /// <returns></returns>
        public static string str_ThousandsSeparator_Parse(this object obj_Target)
        {
            // 数値ではないものは処理対象外
            if (obj_Target == null)
                return "";

            // 文字列化
            var str_Target = obj_Target.ToString();
            // dec_Parse uses -1 as its failure value, so input it cannot read gives "", and so
            // does a genuine -1.
            if (dec_Parse(str_Target) == decimal.MinusOne)
                return "";


            decimal dec_Parse_Value = 0;
            // The custom format "#,#" groups digits in threes and shows no fraction digits, so
            // 1234567 becomes "1,234,567". If TryParse fails here because the text still holds
            // characters dec_Parse had stripped, str_Target keeps the original text, and that text
            // is returned unchanged.
            if (decimal.TryParse(str_Target.Replace(",", ""), out dec_Parse_Value))
                str_Target = string.Format("{0:#,#}", dec_Parse_Value);
            // "#,#" prints nothing for a value of zero, which is how an empty string reaches this
            // fallback. The digits from str_RegexNumberOnly get a comma before every position
            // whose remaining length is a multiple of three. For "1234567" (7 characters), commas
            // go before index 1 (6 left) and index 4 (3 left), giving "1,234,567".
            if (str_Target == "")
            {
                // KeyPress で処理できなかった分の３桁区切り対応（一気にマイナスにしたり数値部分を一気に使うパターン）
                var ret = str_RegexNumberOnly(obj_Target.ToString());
                if (ret.Length > 0)
                {
                    foreach (var v in ret.Select((_char, i) => new { _char, i }))
                    {
                        if ((v.i != 0) && (ret.Length - v.i) % 3 == 0)
                            str_Target += ',';
                        str_Target += v._char;
                    }
                }
            }
            return str_Target;
        }


        /// <summary>
        /// ０．２Ｅ＋ＯＯＯ を 実数化
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_E_plus__Adjustment(this string str_Target)
        {
            // The parsed value is returned as a whole number, so "0.2E+3" becomes "200". Text that
            // cannot be parsed is returned unchanged.
            try
            {
                // NumberStyles.Float allows a sign, a decimal point, an exponent and surrounding
                // white space, but not thousands separators, so "1,000" is returned as typed.
                // Parsing follows the current culture.
                str_Target = double.Parse(str_Target, NumberStyles.Float).ToString("0");
            }
            catch (Exception e)
            {
                class_Developer_LorviDor.Console_Write(e);
            }
            return str_Target;
        }


        /// <summary>
        /// decimal型に変換
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static decimal dec_Parse(string str_Target)
        {
            // The text is first reduced by str_NumericGet with periods kept, so "1,234.5円" parses
            // as 1234.5. Null, empty or unreadable text gives decimal.MinusOne, the same value a
            // parsed -1 gives, and str_ThousandsSeparator_Parse tests for it. Text with two
            // periods, such as "1.2.3", fails TryParse.
            str_Target = str_NumericGet(str_Target, bol_float: true);
            decimal dec_Parse = 0;
            if (decimal.TryParse(str_Target.Replace(",", ""), out dec_Parse))
                return dec_Parse;
            return decimal.MinusOne;
        }
        #endregion




        /// <summary>
        /// 渡された 10円７０円 の単位をした数字
        /// </summary>
        /// <param name="i_Target">渡された金額</param>
        /// <returns>桁端数を繰り上げした 10 円 ７０ 円　する事ができた数字</returns>
        public static long lng_HeadNumberRound(long lng_Target)
        {
            // Keeps only the leading digit and zeroes the rest, rounding down. The loop finds the
            // first power of ten above the value and then steps back one. For 3456 it stops at i =
            // 4 with 10000, so lng_Head is 1000 and 3456 / 1000 * 1000 = 3000. Single digits come
            // back as they are, since 7 / 1 * 1 = 7.
            var int_Cnt = 0;
            long lng_Head = 1;
            for (int i = 0; i < 18; i++)
            {
                lng_Head = 1;
                for (int j = 0; j < i; j++)
                    lng_Head *= 10;

                if (lng_Target < lng_Head)
                {
                    lng_Head /= 10;
                    int_Cnt = i;
                    break;
                }
            }

            // int_Cnt stays 0 when the value is below 1 (zero or negative) or at least 10^17,
            // where none of the powers tried is larger; those values are returned unchanged.
            if (int_Cnt == 0)
                return lng_Target;

            lng_Target /= lng_Head;
            lng_Target *= lng_Head;

            return lng_Target;
        }



        /// <summary>
        /// 外税から内税に変換
        /// </summary>
        /// <param name="lng_ExcludingTax">外税金額</param>
        /// <param name="dec_TaxPercent">消費税値</param>
        /// <param name="usht_decimalIn">小数点処理</param>
        /// <returns></returns>
        public static long lng_TaxIn(long lng_ExcludingTax, decimal dec_TaxPercent, ushort usht_decimalIn = 1)
        {
            // dec_TaxPercent is a fraction, 0.1 for ten percent, so 1234 at 0.1 gives 1357.4. Mode
            // 1 truncates to 1357, mode 2 raises to 1358, and mode 3 rounds half away from zero to
            // 1357. Any other mode returns 0, which looks like a zero amount.
            var dec_cal = lng_ExcludingTax * (decimal.One + dec_TaxPercent);

            switch (usht_decimalIn)
            {
                // 切り捨て
                case 1: dec_cal = decimal.Truncate(dec_cal); break;
                // 切り上げ
                case 2: dec_cal = decimal.Ceiling(dec_cal); break;
                // 四捨五入
                case 3: dec_cal = Math.Round(dec_cal, MidpointRounding.AwayFromZero); break;
                default:
                    return 0;
            }

            return (long)(dec_cal);
        }


        /// <summary>
        /// 内税のかかっている金額から外税分を引いた金額を抜き出す
        /// </summary>
        /// <param name="lng_TaxIncluded">外税金額</param>
        /// <param name="dec_TaxPercent">消費税値</param>
        /// <param name="usht_decimalIn">小数点処理</param>
        /// <returns></returns>
        public static long lng_TaxOut(long lng_TaxIncluded, decimal dec_TaxPercent, ushort usht_decimalIn)
        {
            // Divides out the tax: 1100 at 0.1 gives exactly 1000, while 1000 gives 909.09…, which
            // modes 1, 2 and 3 turn into 909, 910 and 909. Unlike lng_TaxIn the mode has no
            // default, and an unknown one returns 0.
            var dec_cal = lng_TaxIncluded / (decimal.One + dec_TaxPercent);

            switch (usht_decimalIn)
            {
                // 切り捨て
                case 1: dec_cal = decimal.Truncate(dec_cal); break;
                // 切り上げ
                case 2: dec_cal = decimal.Ceiling(dec_cal); break;
                // 四捨五入
                case 3: dec_cal = Math.Round(dec_cal, MidpointRounding.AwayFromZero); break;
                default:
                    return 0;
            }
            return (long)(dec_cal);
        }


        /// <summary>
        /// 消費税の分を返す
        /// </summary>
        /// <param name="lng_Target"></param>
        /// <param name="dec_TaxPercent"></param>
        /// <param name="bol_TaxIncluded">　消費税込み　か　消費税無し  </param>
        /// <returns></returns>
        public static long lng_ThisTax(long lng_Target, decimal dec_TaxPercent, bool bol_TaxIncluded)
        {
            // For a tax-inclusive amount, the tax is what remains after subtracting the truncated
            // pre-tax amount, so 1000 at 0.1 gives 1000 - 909 = 91. For a tax-exclusive amount it
            // is the truncated product, so 1000 * 0.1 gives 100.
            if (bol_TaxIncluded)
                return lng_Target - lng_TaxOut(lng_Target, dec_TaxPercent, 1);
            return (long)decimal.Truncate(lng_Target * dec_TaxPercent);
        }



        /// <summary>
        /// 数字部分を抜き出し
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="bol_EmExclusion">全角スペースを削除するか</param>
        /// <param name="bol_Hyphen">マイナス含めて処理するか</param>
        /// <param name="bol_HyphenEasingrelief">ハイフン・長音・ダッシュなど処理するか</param>
        /// <param name="bol_RedundancyHyphenPermit">２個以上のマイナスを許可するか</param>
        /// <param name="bol_float">棒　を許可するか</param>
        /// <returns></returns>
        public static string str_NumericGet(string str_Target,
                                            bool bol_EmExclusion = true,
                                            bool bol_HyphenIsMinus = true,
                                            bool bol_HyphenEasingrelief = false,
                                            bool bol_RedundancyHyphenPermit = false,
                                            bool bol_float = false)
        {
            // Returns only the digits of the text, plus periods when bol_float is set, with a
            // leading "-" when the sign test passes; null or empty input gives "". Two regexes are
            // used: the first keeps '-' so the sign can be judged, and the second drops it and
            // supplies the digits.
            if (!bol_Target_start_check(nameof(str_NumericGet), str_Target))
                return "";
            // The first filter keeps digits, '-' and, with bol_float, '.'; its output is used only
            // for the sign test.
            var regex = new System.Text.RegularExpressions.Regex("[^0-9-" + (bol_float ? "." : "") + "]");

            var bol_Minus = false;
            // マイナスから処理
            if (bol_HyphenIsMinus)
            {
                if (bol_HyphenEasingrelief)
                {
                    // When bol_HyphenEasingrelief is set, the long-vowel mark, horizontal bar and
                    // hyphen are turned into '-' before counting, so "ー５" can come out as "-5".
                    str_Target = str_Target.Replace('ー', '-');
                    str_Target = str_Target.Replace('―', '-');
                    str_Target = str_Target.Replace('‐', '-');
                }

                // Hyphens are counted before narrowing, so only ASCII '-' and the marks converted
                // above count; a full-width minus is narrowed later but never sets the sign.
                // Normally exactly one hyphen is required, while bol_RedundancyHyphenPermit
                // accepts any number of them.
                var int_CntMinus = int_CountString(str_Target, "-");
                // ２個以上のマイナスあり
                if (bol_RedundancyHyphenPermit)
                {
                    if (int_CntMinus > 0)
                        bol_Minus = true;
                }
                // マイナスは１つだけあり
                else if (int_CntMinus == 1)
                    bol_Minus = true;
            }


            // 半角変換
            if (bol_EmExclusion)
                str_Target = Strings.StrConv(str_Target, VbStrConv.Narrow, 1041);

            // When bol_EmExclusion is set, StrConv with VbStrConv.Narrow and locale 1041
            // (Japanese) has already turned full-width digits into ASCII ones. Without it,
            // full-width digits are dropped by both filters, since [0-9] matches only ASCII
            // digits.
            var str_Ret = regex.Replace(str_Target, "");

            var str_MinusP = "";
            // マイナス判定
            if (bol_Minus)
            {
                // The sign is kept only when the filtered text begins with '-', that is, when the
                // hyphen comes before every digit. "-12" gives "-12", "12-" gives "12", and "TEL
                // 03-1234" gives "031234" because its single hyphen sits between digits.
                if (Left(str_Ret, 1) != "-")
                    bol_Minus = false;
                else
                    str_MinusP = "-";
            }

            // ここで残った文字から数字部分を取得.
            regex = new System.Text.RegularExpressions.Regex("[^0-9" + (bol_float ? "." : "") + "]");

            // The digits are taken from str_Target, not from str_Ret, so the first filter affects
            // only the sign. Periods are kept only when bol_float is set; otherwise "1.5" gives "15".
            return (str_MinusP + regex.Replace(str_Target, ""));
        }


        /// <summary>
        /// 数字部分を抜き出し
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="bol_EmExclusion">全角スペースを削除するか</param>
        /// <param name="bol_Hyphen">マイナス含めて処理するか</param>
        /// <param name="bol_HyphenEasingrelief">ハイフン・長音・ダッシュなど処理するか</param>
        /// <param name="bol_RedundancyHyphenPermit">２個以上のマイナスを許可するか</param>
        /// <returns></returns>
        public static int? int_NumericGet(string str_Target,
                                            bool bol_EmExclusion = true,
                                            bool bol_HyphenIsMinus = true,
                                            bool bol_HyphenEasingrelief = false,
                                            bool bol_RedundancyHyphenPermit = false)
        {
            const string str_fnName = nameof(int_NumericGet);
            if (!bol_Target_start_check(str_fnName, str_Target))
                return null;

            // ここで残った文字から数字部分を取得.
            var str_Ret = str_NumericGet(str_Target, bol_EmExclusion, bol_HyphenIsMinus, bol_HyphenEasingrelief, bol_RedundancyHyphenPermit, false);

            // Parses the output of str_NumericGet called without periods, so digits after a
            // decimal point join the number: "1.5" becomes 15. An empty result, or one outside the
            // int range such as "9999999999", is logged and returns null.
            int int_Ret = 0;
            if (int.TryParse(str_Ret, out int_Ret))
                return int_Ret;

            class_Developer_LorviDor.Console_Write(str_fnName + " : 結果を得られず");
            return null;
        }


        /// <summary>
        /// 数字部分を抜き出し
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="bol_EmExclusion">全角スペースを削除するか</param>
        /// <param name="bol_HyphenIsMinus">マイナス含めて処理するか</param>
        /// <param name="bol_HyphenEasingrelief">ハイフン・長音・ダッシュなど処理するか</param>
        /// <param name="bol_RedundancyHyphenPermit">２個以上のマイナスを許可するか</param>
        /// <returns></returns>
        public static long? lng_NumericGet(string str_Target,
                                            bool bol_EmExclusion = true,
                                            bool bol_HyphenIsMinus = true,
                                            bool bol_HyphenEasingrelief = false,
                                            bool bol_RedundancyHyphenPermit = false)
        {
            var str_fnName = nameof(lng_NumericGet);
            if (!bol_Target_start_check(str_fnName, str_Target))
                return null;

            // ここで残った文字から数字部分を取得.
            var str_Ret = str_NumericGet(str_Target, bol_EmExclusion, bol_HyphenIsMinus, bol_HyphenEasingrelief, bol_RedundancyHyphenPermit, false);

            // Same as int_NumericGet with a long result; text without digits returns null after
            // the log entry.
            long lng_Ret = 0;
            if (long.TryParse(str_Ret, out lng_Ret))
                return lng_Ret;

            class_Developer_LorviDor.Console_Write(str_fnName + " : 結果を得られず");
            return null;
        }


        /// <summary>
        /// 渡された「￥１０．００」みたいな文字列を「 -10 」つまり整数値にする
        /// </summary>
        /// <param name="str_Target">渡された「￥１０．００」みたいな文字列</param>
        /// <returns>「 -10 」つまり整数値であるがstring型</returns>
        public static string str_YenMark_Comma_Del(string str_Target)
        {
            if (!bol_Target_start_check(nameof(str_YenMark_Comma_Del), str_Target))
                return str_Target;

            var str_Minus = "";
            // Only the sign is taken from lng_NumericGet. A null result from text without digits
            // compares as not below zero, so no minus is added. Example: "\-1,234.50" gives
            // -123450 here, so str_Minus is "-", and the digits taken after it make "-1234".
            var lng_Ret = lng_NumericGet(str_Target);
            if (lng_Ret < 0)
                str_Minus = "-";

            // bol_HyphenIsMinus is false here, so this gives the unsigned digits, narrowed, up to
            // the decimal point. The sign comes from lng_Ret above. A lone "0" becomes "", so zero
            // comes back as "".
            str_Target = str_NumericGet(str_Target, true, false, false, false, true).Split('.')[0];

            if (str_Target == "0")
                str_Target = "";
            return str_Minus + str_Target;
        }


        /// <summary>
        /// 渡された「 -10 」つまり整数値を「￥－１０」的な文字列にする
        /// </summary>
        /// <param name="str_Target">渡された「 -10 」つまり整数値を</param>
        /// <returns>「 -10 」つまり整数値であるがstring型</returns>
        public static string str_YenMark_Comma_Add(string str_Target)
        {
            // Builds a backslash, then the sign, then the digits grouped in threes: "-1234" gives
            // "\-1,234". The digits come from str_NumericGet with the sign test off and no
            // periods, so "12.5" becomes "\125". Text without digits, including null, ends as
            // "\0".
            var str_Minus = "";
            var lng_Ret = lng_NumericGet(str_Target);
            if (lng_Ret < 0)
                str_Minus = "-";

            str_Target = str_NumericGet(str_Target, true, false);
            //自動的に３桁区切りする
            str_Target = str_ThousandsSeparator_Parse(str_Target);

            if (str_Target == null || str_Target == "")
                str_Target = "0";

            return @"\" + str_Minus + str_Target;
        }



        /// <summary>
        /// 指定した文字が数値か判定
        /// </summary>
        /// <param name="cHira"></param>
        /// <returns></returns>
        public static bool bol_NumericElement_Check(char chr_Target,
                                                    bool bol_Hyphen = true,
                                                    bool bol_Comma = false,
                                                    bool bol_Period = false,
                                                    bool bol_YenMark = false)
        {
            // バックスペース対応
            if (chr_Target == 8) return true;
            // Only ASCII digits pass, so full-width digits return false. Backspace (char 8) is
            // accepted above, so a key filter built on this still lets a deletion through. The
            // flags opt in '-', ',', '.' and '\' one by one, with '-' on by default.
            if ('9' >= chr_Target && chr_Target >= '0') return true;
            if (bol_Hyphen && chr_Target == '-') return true;
            if (bol_Comma && chr_Target == ',') return true;
            if (bol_Period && chr_Target == '.') return true;
            if (bol_YenMark && chr_Target == '\\') return true;
            return false;
        }



        /// <summary>
        /// 文字列のバイト数を獲得（1,2バイト文字対応）　全角:半角カウント
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static struct_ByteCount struct_ByteCountGet(string str_Target)
        {
            // Counts Shift_JIS bytes and derives the split on the assumption that each character
            // takes 1 or 2 bytes: the bytes beyond the character count are the double-byte
            // characters. Example: "aあい" has 5 bytes and 3 characters, so int_2Byte = 2, int_1Byte
            // = 1 and int_Byte = 5.
            var struct_ByteCount = new struct_ByteCount();

            // 文字無しは処理終了
            if (str_Target == "")
            {
                struct_ByteCount.int_Byte = 0;
                struct_ByteCount.int_1Byte = 0;
                struct_ByteCount.int_2Byte = 0;
                return struct_ByteCount;
            }

            var int_AllByte = Encoding.GetEncoding("Shift_JIS").GetByteCount(str_Target);
            var int_2Byte = int_AllByte - str_Target.Length;

            // 全部 1バイト文字の場合、全角は0
            if (int_2Byte == 0)
            {
                // All-single-byte text takes this early return, which gives the same values the
                // general case below would.
                struct_ByteCount.int_Byte = int_AllByte;
                struct_ByteCount.int_1Byte = int_AllByte;
                struct_ByteCount.int_2Byte = 0;
                return struct_ByteCount;
            }

            // 全体バイト数・半角・全角（全角１で返す）
            struct_ByteCount.int_Byte = int_AllByte;
            struct_ByteCount.int_1Byte = str_Target.Length - int_2Byte;
            struct_ByteCount.int_2Byte = int_2Byte;
            return struct_ByteCount;
        }





        /// <summary>
        /// バイト型配列を 文字列型 に
        /// </summary>
        /// <param name="byteA_Target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string str_byteA_Parse(this byte[] byteA_Target, Encoding e = null)
        {
            // Decodes with code page 932 (Shift_JIS) unless another encoding is given; a null
            // array returns null.
            if (e == null)
                e = Encoding.GetEncoding(932);
            if (byteA_Target == null)
                return null;
            return e.GetString(byteA_Target);
        }


        /// <summary>
        /// 文字列型を バイト型配列 に
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static byte[] byteA_str_Parse(this string str_Target, Encoding e = null)
        {
            // Encodes with code page 932 unless another encoding is given. Null and empty strings
            // both return null rather than an empty array, so callers must handle null.
            if (e == null)
                e = Encoding.GetEncoding(932);
            if (string.IsNullOrEmpty(str_Target))
                return null;
            return e.GetBytes(str_Target);
        }


        /// <summary>
        /// 文字列型を バイト型配列 に
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static byte[] ToByteArray(this string str_Target, Encoding e = null) => byteA_str_Parse(str_Target, e);
    }
}
