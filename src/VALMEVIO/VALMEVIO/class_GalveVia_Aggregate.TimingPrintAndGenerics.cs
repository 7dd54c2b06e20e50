/*
 * Static helpers shared across the program. They cover console timing of delegates, print preview
 * of a screen capture or image file, and environment variable access. They also cover short-URL
 * redirect probing, tag stripping, generic comparison and enum helpers, multi-key DataTable
 * sorting, array chunking, reflective event-handler lookup, background work and retrying log
 * writes. FunctionWatch and T_FunctionWatch only measure when
 * class_Developer_LorviDor.bol_FunctionWatch is set; otherwise they just invoke the delegate, and
 * the print preview itself runs inside FunctionWatch. dttb_Sort feeds column lists into
 * ConcatenationSortForDataTable, while GetEventHandler combines GetEvents and GetEventKey, both of
 * which climb the base-type chain using the All binding flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SortOrder = System.Data.SqlClient.SortOrder;

namespace VALMEVIO
{
    public static partial class class_GalveVia_Aggregate
    {
        /// <summary>
        /// デバッグ時、Actionを処理させます。
        /// </summary>
        /// <param name="_Action"></param>
        /// <param name="str_Title"></param>
        public static void FunctionWatch(Action _Action, string str_Title, int int_LoopCount = 1)
        {
            // A count of zero or less returns before the delegate is ever invoked, whether or not
            // watching is enabled.
            if (int_LoopCount <= 0) return;
            // When watching is off, the else branch runs the action exactly once and int_LoopCount
            // is otherwise ignored.
            if (class_Developer_LorviDor.bol_FunctionWatch)
            {
                // Used as the format string for the 1-based iteration number in the single-run
                // timing line.
                var FilledInDigit = str_GetNumericDigit(int_LoopCount);
                // Running total of per-iteration milliseconds, divided by the count after the
                // loop.
                long Avg = 0;

                // Multi-run output opens with a single marker, and progress text follows on the
                // same console line.
                if (int_LoopCount != 1) Console.Write("●");

                // Each flag lets its milestone print once; without them every iteration past 25%
                // would print the marker again.
                bool Rate25 = false, Rate50 = false, Rate75 = false;

                for (int i = 0; i < int_LoopCount; i++)
                {
                    // A fresh stopwatch per iteration, so each measurement covers only that call.
                    var x = Stopwatch.StartNew();
                    _Action();
                    if (int_LoopCount == 1) Console.WriteLine("●" + str_Title + "\t" + (i + 1).ToString(FilledInDigit) + "/" + int_LoopCount.ToString() + "\t{0}ms", x.ElapsedMilliseconds);
                    else if (int_LoopCount > 100)
                    {
                        // Fraction completed before this iteration. With 1000 loops, i=250 gives
                        // exactly 0.25, which is not above .25, so "25%.." first appears at i=251.
                        var r = (double)i / int_LoopCount;
                        //25%
                        if (r > .25 && !Rate25)
                        {
                            Rate25 = true;
                            Console.Write("25%..");
                        }
                        //50%
                        if (r > .5 && !Rate50)
                        {
                            Rate50 = true;
                            Console.Write("50%..");
                        }
                        //75%
                        if (r > .75 && !Rate75)
                        {
                            Rate75 = true;
                            Console.Write("75%..");
                        }
                    }
                    else
                    {
                        // For 2 to 100 loops, each finished iteration number is printed with
                        // commas and a newline after the last, e.g. 3 loops prints "1,2,3".
                        Console.Write((i + 1).ToString());
                        if (i < int_LoopCount - 1) Console.Write(",");
                        else Console.WriteLine();
                    }
                    // ElapsedMilliseconds is whole milliseconds, so calls shorter than 1 ms add 0
                    // to the total.
                    Avg += x.ElapsedMilliseconds;
                }

                // For example, a total of 25 ms over 4 loops gives an average printed as 6.250.
                var a = (double)Avg / int_LoopCount;
                // A single run already printed its own timing line, so no average is written.
                if (int_LoopCount == 1) return;
                class_Developer_LorviDor.Console_Write("●●" + str_Title + "\t平均\t" + a.ToString("0.000") + "ms");
            }
            else _Action();
        }
        /// <summary>
        /// デバッグ時、Actionを処理させます。
        /// </summary>
        /// <param name="_Action"></param>
        /// <param name="TryName"></param>
        public static void FunctionWatch(Action _Action, MethodBase TryName, int int_LoopCount = 1) => FunctionWatch(_Action, class_Developer_LorviDor.fnInfo(TryName), int_LoopCount);
        /// <summary>
        /// デバッグ時、Action値を返します。
        /// </summary>
        /// <param name="_Action"></param>
        /// <param name="str_Title"></param>
        public static T T_FunctionWatch<T>(T_Action<T> _Action, string str_Title)
        {
            // Same switch as FunctionWatch but with a single run; the delegate's value is returned
            // whether or not it was timed.
            if (class_Developer_LorviDor.bol_FunctionWatch)
            {
                var x = Stopwatch.StartNew();
                var vl = _Action();
                Console.WriteLine("●" + str_Title + "\t{0}ms", x.ElapsedMilliseconds);

                return vl;
            }
            else return _Action();
        }
        public static T T_FunctionWatch<T>(T_Action<T> _Action, MethodBase TryName) => T_FunctionWatch(_Action, class_Developer_LorviDor.fnInfo(TryName));
        /// <summary>
        /// The control is captured from the screen and previewed; the core overload disposes that
        /// bitmap when the dialog closes.
        /// </summary>
        public static void PrintPreviewShow(Control _Control, bool bol_Landscape = true) => PrintPreviewShow(CreateBitmapFromControl(_Control), bol_Landscape);
        public static void PrintPreviewShow(string str_PicturePath, bool bol_Landscape = true)
        {
            // An empty path or a missing file does nothing and raises no error.
            if (string.IsNullOrEmpty(str_PicturePath) || !File.Exists(str_PicturePath)) return;
            try
            {
                // Load failures, such as a file that is not a valid image, are logged instead of
                // thrown.
                PrintPreviewShow(Image.FromFile(str_PicturePath), bol_Landscape);
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write("PrintPreviewShow(string str_PicturePath)", ex);
            }
        }
        /// <summary>
        /// Builds a zero-margin page setup in the requested orientation, hands the image to
        /// MR_PrintDocument and shows a modal preview. It takes ownership of the image and disposes
        /// it after the dialog closes.
        /// </summary>
        static void PrintPreviewShow(Image _Image, bool bol_Landscape)
        {
            FunctionWatch(() =>
            {
                var PP = new PrintPreviewDialog();
                var pI = new MR_PrintDocument();
                var PS = new PageSettings();
                // Margins are set to zero so the printable area is not reduced.
                PS.Margins.Left = 0;
                PS.Margins.Right = 0;
                PS.Margins.Right = 0;
                PS.Margins.Bottom = 0;
                PS.Margins.Top = 0;
                PS.Landscape = bol_Landscape;

                pI.PageColor = Color.Transparent;
                pI.SetDifaultPageSettings = PS;

                pI.Image = _Image;
                PP.Document = pI;
                //PrintPreviewDialogサイズ調整
                PP.Size = new Size(800, 600);
                // The 800x600 size only applies until the form is shown, when this handler
                // maximizes it.
                PP.Shown += (sender, ev) => (sender as Form).WindowState = FormWindowState.Maximized;
                PP.TransparencyKey = Color.Transparent;
                // ShowDialog blocks until the preview is closed, so the disposals below run only
                // afterwards.
                PP.ShowDialog();
                // 閉じたらダイアログ・印刷ドキュメント・画像を解放する（画像ファイルのロックも外れる）
                PP.Dispose();
                pI.Dispose();
                _Image.Dispose();
            }, "PrintPreviewShow");
        }
        public static Bitmap CreateBitmapFromControl(Control _Control)
        {
            return T_FunctionWatch(() =>
              {
                  // The bitmap has the control's outer size, including any border.
                  var bmp = new Bitmap(_Control.Width, _Control.Height);
                  using (Graphics g = Graphics.FromImage(bmp))
                  {
                      // CopyFromScreen reads the pixels currently on screen at the control's
                      // position. The control must therefore be visible, and any window
                      // overlapping it is captured as well.
                      g.CopyFromScreen(_Control.PointToScreen(Point.Empty), Point.Empty, _Control.Size);
                  }
                  return bmp;
              }, "CreateBitmapFromControl");
        }
        /// <summary>
        /// 各コンピュータの設定内容を記したファイルを出力します。
        /// </summary>
        /// <param name="str_DirectoryPath"></param>
        /// <param name="bol_OneFile"></param>
        public static void Output_SettingsFile(string str_DirectoryPath, bool bol_OneFile = false)
        {
            // Pairs of shell command and output file base name, filled by OutputFile and executed
            // in insertion order below.
            var strL = new List<string[]>();
            Action<string, string> OutputFile = (command, item) =>
            {
                strL.Add(new string[] {
                    command,
                    item
            });
            };
            // Lists installed program names from the registry Uninstall key; on 64-bit Windows the
            // Wow6432Node view is queried instead.
            OutputFile("reg query \"HKEY_LOCAL_MACHINE\\SOFTWARE" + (Environment.Is64BitOperatingSystem ? "\\Wow6432Node" : "") + "\\Microsoft\\Windows\\CurrentVersion\\Uninstall\" /s | find \"DisplayName\"", "ProgramList");
            OutputFile("systeminfo", "systeminfo");
            OutputFile("wmic logicaldisk", "logicaldisk");
            OutputFile("wmic csproduct", "csproduct");

            // Each command's output is appended with >> to <dir>\<name>.txt, or to
            // SettingsFile.txt for all commands when bol_OneFile is true. Because it appends,
            // repeated runs accumulate output in the same files.
            foreach (var item in strL) class_GalveVia_Aggregate.str_CommandExecute(item[0] + " >> \"" + Path.Combine(str_DirectoryPath, bol_OneFile ? "SettingsFile" : item[1]) + ".txt\"", true, ProcessWindowStyle.Hidden);

            // dxdiag writes its own text report through /t rather than shell redirection, into
            // dxdiag.txt or the shared SettingsFile.txt.
            class_GalveVia_Aggregate.str_CommandExecute("dxdiag /t \"" + Path.Combine(str_DirectoryPath, bol_OneFile ? "SettingsFile" : "dxdiag") + ".txt\"", true, ProcessWindowStyle.Hidden);
        }
        /// <summary>
        /// Machine-level variables live in the system environment and need administrative rights; a
        /// failure is logged and returns false.
        /// </summary>
        public static bool bol_SetSystemEnvironmentVariable(string Variable, string Value) => bol_SetEnvironmentVariable(Variable, Value, EnvironmentVariableTarget.Machine);
        public static bool bol_SetSystemEnvironmentVariable(string Variable, string Value, ref string str_Error) => bol_SetEnvironmentVariable(Variable, Value, EnvironmentVariableTarget.Machine, ref str_Error);
        public static bool bol_SetUserEnvironmentVariable(string Variable, string Value) => bol_SetEnvironmentVariable(Variable, Value, EnvironmentVariableTarget.User);
        static bool bol_SetEnvironmentVariable(string Variable, string Value, EnvironmentVariableTarget e)
        {
            try
            {
                Environment.SetEnvironmentVariable(Variable, Value, e);
                return true;
            }
            catch (Exception ex)
            {
                // The log line is prefixed with the target, e.g. "[Machine]" followed by the
                // exception message.
                class_Developer_LorviDor.DosFLDM("[" + e.ToString() + "]" + ex.Message);
                return false;
            }
        }
        static bool bol_SetEnvironmentVariable(string Variable, string Value, EnvironmentVariableTarget e, ref string str_Error)
        {
            try
            {
                Environment.SetEnvironmentVariable(Variable, Value, e);
                return true;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.DosFLDM("[" + e.ToString() + "]" + ex.Message);
                // Unlike the overload above, this one also hands the exception message back to the
                // caller.
                str_Error = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Passing string.Empty makes Environment.SetEnvironmentVariable remove the variable, so
        /// deletion reuses the set path.
        /// </summary>
        public static bool bol_DeleteSystemEnvironmentVariable(string Variable) => bol_SetEnvironmentVariable(Variable, string.Empty, EnvironmentVariableTarget.Machine);
        public static bool bol_DeleteSystemEnvironmentVariable(string Variable, ref string str_Error) => bol_SetEnvironmentVariable(Variable, string.Empty, EnvironmentVariableTarget.Machine, ref str_Error);
        public static bool bol_DeleteUserEnvironmentVariable(string Variable) => bol_SetEnvironmentVariable(Variable, string.Empty, EnvironmentVariableTarget.User);
        /// <summary>
        /// なければnullを返します。
        /// </summary>
        /// <param name="Variable"></param>
        /// <returns></returns>
        public static string str_GetSystemEnvironmentVariable(string Variable) => str_GetEnvironmentVariable(Variable, EnvironmentVariableTarget.Machine);
        public static string str_GetUserEnvironmentVariable(string Variable) => str_GetEnvironmentVariable(Variable, EnvironmentVariableTarget.User);
        /// <summary>
        /// Returns null both when the variable is not defined and when reading throws (the
        /// exception is logged).
        /// </summary>
        static string str_GetEnvironmentVariable(string Variable, EnvironmentVariableTarget e)
        {
            try
            {
                return Environment.GetEnvironmentVariable(Variable, e);
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.DosFLDM(ex.Message);
                return null;
            }
        }
        /// <summary>
        ///   指定されたImageの不透明度を設定します。
        /// </summary>
        /// <param name="image">不透明度を設定するImageオブジェクト</param>
        /// <param name="opacity">不透明度（0.0～1.0）</param>
        /// <returns>
        ///   新しいImageオブジェクト。
        ///   オリジナルのimageには影響しません。
        /// </returns>
        public static Image SetImageOpacity(Image image, float opacity)
        {
            try
            {
                // The result is a new bitmap of the same size; the source image is only read.
                Bitmap cloneImage = new Bitmap(image.Width, image.Height);
                using (Graphics gp = Graphics.FromImage(cloneImage))
                {
                    var cm = new System.Drawing.Imaging.ColorMatrix();
                    // Matrix33 scales the alpha channel while the rest of the matrix stays
                    // identity, so colours are unchanged. For example, opacity 0.5 turns alpha 255
                    // into about 128.
                    cm.Matrix33 = opacity;

                    var ia = new System.Drawing.Imaging.ImageAttributes();

                    ia.SetColorMatrix(cm,
                                      System.Drawing.Imaging.ColorMatrixFlag.Default,
                                      System.Drawing.Imaging.ColorAdjustType.Bitmap);

                    // Drawing through the attributes applies the alpha scale while copying pixel
                    // for pixel.
                    gp.DrawImage(image,
                                new Rectangle(0, 0, cloneImage.Width, cloneImage.Height),
                                0, 0, image.Width, image.Height,
                                GraphicsUnit.Pixel, ia);
                }
                return cloneImage;
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            // Reached only after an exception has been shown in a message box.
            return null;
        }
        /// <summary>
        /// r_str_ShortUrl is both input and output: on success it becomes the Location target,
        /// otherwise it carries a message. The return value says which case happened.
        /// </summary>
        public static bool bol_GetToURL_FromShortUrl(ref string r_str_ShortUrl, int int_Timeout = 8000)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(r_str_ShortUrl);
                // With redirects disabled, the 3xx response itself comes back, so its Location
                // header names the target instead of the redirect being followed.
                request.AllowAutoRedirect = false;
                // The timeout is in milliseconds, 8000 by default.
                request.Timeout = int_Timeout;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (class_Developer_LorviDor.bol_Debug)
                    {
                        Console.WriteLine(response.ResponseUri);
                        Console.WriteLine(response.StatusCode);
                        Console.WriteLine(response.StatusDescription);
                    }
                    var u = response.Headers["Location"];
                    // Without a Location header the response is not a redirect, so a fixed message
                    // replaces the argument and false is returned.
                    if (u == null)
                    {
                        r_str_ShortUrl = "ShortURLではありません。";
                        return false;
                    }
                    r_str_ShortUrl = u;
                    return true;
                }
            }
            catch (UriFormatException ex)
            {
                r_str_ShortUrl = ex.Message;
                return false;
            }
            catch (WebException ex)
            {
                // WebException covers timeouts, connection failures and error status codes.
                r_str_ShortUrl = ex.Message;
                return false;
            }
        }
        public static string str_No_HTML_XML_Tags(string str_ML)
        {
            // Replacement pairs come from the m_tags table: each row's "tag" value is replaced by
            // its "text" value.
            var dttb = class_GetDefaultDB.GetData_m_tags();

            // Spaces are removed and "<br>" becomes CRLF before any table replacement runs.
            var text = new StringBuilder(str_ML.Replace("<br>", "\r\n").Replace(" ", ""));
            foreach (DataRow Tags in dttb.Rows)
            {
                // StringBuilder.Replace changes the builder in place and returns it. Rows apply in
                // table order, so a replacement that produces text matching a later row's tag is
                // replaced again.
                text = text.Replace(Tags.Field<string>("tag"), Tags.Field<string>("text"));
            }
            // Any tag left after the table pass, plus "&nbsp;", is removed.
            return Regex.Replace(text.ToString(), "<[^>]+>|&nbsp;", string.Empty);
        }
        /// <summary>
        /// x.CompareTo(x) is zero, so each test reduces to the sign of Numeric1.CompareTo(x) or
        /// Numeric2.CompareTo(x). The default is inclusive Numeric1 &lt;= x &lt;= Numeric2,
        /// otherwise exclusive; e.g. 5 with bounds 1 and 5 is true inclusive and false exclusive.
        /// </summary>
        public static bool bol_NumericComparison<T>(this T x, T Numeric1, T Numeric2, bool bol_LessThanOrEqual = true) where T : struct, IComparable
        {
            if (bol_LessThanOrEqual)
            {
                return x.CompareTo(x) >= Numeric1.CompareTo(x) && x.CompareTo(x) <= Numeric2.CompareTo(x);
            }
            else
            {
                return x.CompareTo(x) > Numeric1.CompareTo(x) && x.CompareTo(x) < Numeric2.CompareTo(x);
            }
        }
        /// <summary>
        /// Clamps x into the range. For 7 with bounds 1 and 5, 5.CompareTo(7) is negative, so 5 is
        /// returned; for 0, 1.CompareTo(0) is positive, so 1 is returned.
        /// </summary>
        public static T NumericComparison<T>(this T x, T Numeric1, T Numeric2) where T : struct, IComparable
        {

            if (x.CompareTo(x) <= Numeric1.CompareTo(x)) return Numeric1;
            else if (x.CompareTo(x) >= Numeric2.CompareTo(x)) return Numeric2;
            else return x;
        }
        /// <summary>
        /// 数値の頭から有効数字に設定できます。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="x"></param>
        /// <param name="int_HeadNumber">Integer型を指定すれば、整数値で実行されます。それ以外はdouble型で実行され、ToStringを使って.で省略します。</param>
        /// <returns></returns>
        public static T NumericHeadNumberRound<T>(this T x, int int_HeadNumber = 1) where T : struct
        {
            // Counts every non-point character seen, so the decimal point never consumes one of
            // the kept positions.
            int int_End = 0;
            var strb = new StringBuilder();
            foreach (char item in x.ToString())
            {
                if (item == '.')//series(.)
                {
                    strb.Append('.');
                    continue;
                }
                int_End++;
                // Every counted character after the first int_HeadNumber becomes '0', with no
                // rounding. For example, 12345 with 2 gives "12000", 3.14159 with 3 gives
                // "3.14000", and 1999 with 1 gives "1000".
                if (int_HeadNumber < int_End) strb.Append(0);
                else strb.Append(item);
            }
            // The built text is parsed back into T, e.g. "12000" becomes int 12000.
            return (T)Convert.ChangeType(strb.ToString(), typeof(T));
        }
        /// <summary>
        /// Counts elements equal to Where by CompareTo returning zero.
        /// </summary>
        public static int List_WhereCount<T>(this List<T> list_Target, T Where) where T : IComparable => list_Target.Count(_ => _.CompareTo(Where) == 0);
        /// <summary>
        /// 指定した値に変換します。
        /// </summary>
        /// <param name="toReplaceTarget">変換対象の文字列</param>
        /// <param name="str_New">変換する値</param>
        /// <param name="strA_Old">変換対象の値</param>
        /// <returns>変換した値</returns>
        public static string str_Replace<T>(this T toReplaceTarget, string str_New, params string[] strA_Old)
        {
            try
            {
                var str = toReplaceTarget.ToString();
                // Old values are replaced one after another, so later ones see earlier results,
                // e.g. "abc".str_Replace("x", "a", "b") gives "xbc" and then "xxc".
                foreach (var old in strA_Old) str = str.Replace(old, str_New);
                return str;
            }
            catch (Exception ex)
            {
                // Any exception, such as a null target, is logged and null is returned.
                class_Developer_LorviDor.Console_Write(ex);
                return null;
            }
        }
        /// <summary>
        /// enumを⇒方向で編集します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e_Target"></param>
        /// <returns></returns>
        public static T enum_rotation<T>(T e_Target)
        {
            // Enum.GetValues returns the members ordered by underlying value.
            var vl = Enum.GetValues(typeof(T)).Cast<T>();
            // Unboxing through object to int needs an enum whose underlying type is int; other
            // underlying types throw InvalidCastException.
            var Cast_Target = (int)(object)e_Target;
            // The last value wraps to the first, and any other value is incremented by one. With
            // members 0, 1 and 2, 2 becomes 0 and 0 becomes 1.
            if (Cast_Target == (int)(object)vl.Last())
                e_Target = vl.First();
            else
            {
                Cast_Target++;
                e_Target = (T)(object)Cast_Target;
            }
            return e_Target;
        }
        /// <summary>
        /// objectからenum型に変換します。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj_Target"></param>
        /// <returns></returns>
        public static T enum_ObjectToEnum<T>(object obj_Target) => (T)Enum.Parse(typeof(T), obj_Target.ToString());

        public static bool Or<T>(this T Target, params T[] CompareElement) where T : IComparable
        {
            // True on the first element equal to Target; an empty list gives false.
            foreach (var item in CompareElement) if (Target.CompareTo(item) == 0) return true;
            return false;
        }
        public static bool And<T>(this T Target, params T[] CompareElement) where T : IComparable
        {
            // True only when every element equals Target; an empty list gives true.
            foreach (var item in CompareElement) if (Target.CompareTo(item) != 0) return false;
            return true;
        }

        /// <summary>
        /// Each element's ToString result is joined with the separator between neighbours.
        /// </summary>
        public static string Join<T>(this T[] Target, string separator) => string.Join(separator, Target.Select(s => s.ToString()));
        /// <summary>
        /// The first list entry becomes the primary key through OrderBy or OrderByDescending, and
        /// each later entry adds a tie-breaker through ThenBy or ThenByDescending.
        /// </summary>
        internal static OrderedEnumerableRowCollection<DataRow> ConcatenationSortForDataTable(this EnumerableRowCollection<DataRow> query, List<class_SortElement> sortItemList)
        {
            OrderedEnumerableRowCollection<DataRow> result = null;
            int loopCount = 0;

            foreach (class_SortElement item in sortItemList)
            {
                //1回目のループで並べ替え
                if (loopCount == 0)
                {
                    // Only Ascending sorts upward; Descending and Unspecified both take the
                    // descending branch.
                    if (item.e == SortOrder.Ascending)
                    {
                        // Keys are read as strings, so the column must hold strings and values
                        // sort as text, e.g. "10" before "9".
                        result = query.OrderBy(s => s.Field<string>(item.ColumnName));
                    }
                    else
                    {
                        result = query.OrderByDescending(s => s.Field<string>(item.ColumnName));
                    }
                }
                //2回目以降で並べ替え
                else
                {
                    if (item.e == SortOrder.Ascending)
                    {
                        // Each lambda captures its own foreach variable, so a later key does not
                        // overwrite an earlier one when the deferred ordering finally runs.
                        result = result.ThenBy(s => s.Field<string>(item.ColumnName));
                    }
                    else
                    {
                        result = result.ThenByDescending(s => s.Field<string>(item.ColumnName));
                    }
                }
                loopCount++;
            }
            // An empty sort list leaves result null.
            return result;
        }
        internal static OrderedEnumerableRowCollection<DataRow> ConcatenationSortForDataTable(this EnumerableRowCollection<DataRow> query, List<string> sortItemList)
        {
            OrderedEnumerableRowCollection<DataRow> result = null;
            int loopCount = 0;

            foreach (var item in sortItemList)
            {
                //1回目のループで並べ替え
                if (loopCount == 0)
                {
                    result = query.OrderBy(s => s.Field<string>(item));
                }
                //2回目以降で並べ替え
                else
                {
                    result = result.ThenBy(s => s.Field<string>(item));
                }
                loopCount++;
            }
            return result;
        }

        /// <summary>
        /// 指定した列順で並び替えて列を取得	
        /// </summary>
        /// <param name="dttb_Target">対象データテーブル</param>
        /// <param name="sortElement">並び替えの列名リスト</param>
        /// <returns></returns>
        public static DataTable dttb_Sort(this DataTable dttb_Target, List<string> sortElement)
        {
            // CopyToDataTable materializes the ordered rows into a new table; it throws
            // InvalidOperationException when there are no rows.
            return dttb_Target.AsEnumerable().ConcatenationSortForDataTable(sortElement).CopyToDataTable();
        }
        /// <summary>
        /// 指定した列順で並び替えて列を取得	
        /// </summary>
        /// <param name="dttb_Target">対象データテーブル</param>
        /// <param name="sortElement">並び替えの列名リスト</param>
        /// <returns></returns>
        public static DataTable dttb_Sort(this DataTable dttb_Target, List<class_SortElement> sortElement)
        {
            return dttb_Target.AsEnumerable().ConcatenationSortForDataTable(sortElement).CopyToDataTable();
        }
        /// <summary>
        /// Checkpoint logger that prints a running count and time differences since creation or
        /// reset and since the previous call.
        /// </summary>
        public class class_ResponseCheck
        {
            public class_ResponseCheck() { fn_Reset(); }

            /// <summary>
            /// Set on construction and on fn_Reset; the base for the "total" line.
            /// </summary>
            DateTime dtt_InstanceTime;
            /// <summary>
            /// Time of the previous fn_Console call; the base for the "this time" line.
            /// </summary>
            DateTime dtt_KeepTime;
            /// <summary>
            /// Number of fn_Console calls since the last reset.
            /// </summary>
            decimal dec_Count;
            public void fn_Reset()
            {
                this.dtt_InstanceTime = DateTime.Now;
                this.dtt_KeepTime = DateTime.Now;
                this.dec_Count = 0;
            }
            public void fn_Console(string str_Message = "")
            {
                var dtt_Temp = DateTime.Now;
                // The message line appears only for a non-empty message; both intervals use the
                // hh:mm:ss.ffff format.
                var str = (str_Message == "" ? "" : "Message   : " + str_Message + "\r\n") + "Count     : " + this.dec_Count.ToString() + "\r\n" +
                          "total     : " + (this.dtt_InstanceTime - dtt_Temp).ToString("hh\\:mm\\:ss\\.ffff") + "\r\n" +
                          "this time : " + (this.dtt_KeepTime - dtt_Temp).ToString("hh\\:mm\\:ss\\.ffff");
                class_Developer_LorviDor.Console_Write(str);
                // Updating the keep time and count after printing makes the next call measure from
                // this one.
                this.dtt_KeepTime = dtt_Temp;
                this.dec_Count++;
            }
        }
        /// <summary>
        /// One sort key for dttb_Sort: a column name and a direction.
        /// </summary>
        public class class_SortElement
        {
            public class_SortElement(string ColumnName, SortOrder e)
            {
                this.ColumnName = ColumnName;
                this.e = e;
            }
            public string ColumnName { get; set; }
            public SortOrder e { get; set; }
        }
        /// <summary>
        /// Splits the array into chunks of Branch elements, with any remainder in the last chunk.
        /// </summary>
        public static T[][] Branch<T>(this T[] Target, int Branch) where T : new()
        {
            if (Target == null) return null;
            // For length 10 and Branch 3: 10/3=3 plus 1 for the remainder gives 4 chunks. For
            // length 9 it gives 3, and for length 0 it gives 1.
            int loopCount = Target.Length / Branch + (Target.Length > 0 && Target.Length % Branch == 0 ? 0 : 1);
            // Size of the short final chunk, e.g. 1 for length 10 and Branch 3.
            int rest = Target.Length % Branch;
            T[][] newList = new T[loopCount][];
            bool rest_IsInitialize = false;
            for (int i = 0; i < loopCount; i++)
            {
                if (i == loopCount - 1)
                {
                    if (loopCount > 1)
                    {
                        if (rest != 0) rest_IsInitialize = true;
                    }
                    else
                    {
                        // With only one chunk, the original array instance is stored rather than a
                        // copy.
                        newList[i] = Target;
                        break;
                    }
                }
                // Chunk i starts at i*Branch; for length 10 and Branch 3 the last chunk is
                // GetRange(9, 1).
                newList[i] = Target.ToList().GetRange(i * Branch, rest_IsInitialize ? rest : Branch).ToArray();
            }
            return newList;
        }
        /// <summary>
        /// 指定したコントロールから、指定したイベントを取得します。
        /// </summary>
        /// <param name="obj">任意のコントロール</param>
        /// <param name="eventName">任意のイベント</param>
        /// <returns>イベントハンドラ</returns>
        public static Delegate GetEventHandler(object obj, string eventName)
        {
            // Reads the control's handler list, then its key object for the event, and looks up
            // the delegate stored under that key.
            EventHandlerList events = GetEvents(obj);
            object fieldKey = GetEventKey(obj, eventName);
            return events[fieldKey];
        }
        /// <summary>
        /// Returns the EventHandlerList from the object's get_Events accessor, or null when no type
        /// in the chain declares one.
        /// </summary>
        private static EventHandlerList GetEvents(object obj)
        {
            //自分のイベントを探す
            var ev = obj.GetType().GetMethod("get_Events", All);

            //なかったら、親のイベントを探す
            if (ev == null && (obj.GetType().BaseType != null))
            {
                // The delegate receives itself as callback so it can recurse up through BaseType
                // until the method is found or the chain ends.
                var rcv = new delGetEventsMethod((objtype, callback) =>
                {
                    MethodInfo method = objtype.GetMethod("get_Events", All);
                    if (method == null && objtype.BaseType != null)
                    {
                        method = callback(objtype.BaseType, callback);
                    }
                    return method;
                });
                ev = rcv(obj.GetType(), rcv);
            }
            if (ev == null)
            {
                return null;
            }
            else
            {
                // The accessor takes no arguments and is invoked on obj itself.
                return (EventHandlerList)ev.Invoke(obj, new object[] { });
            }
        }
        private static object GetEventKey(object obj, string eventName)
        {
            // GetField without FlattenHierarchy does not return static fields declared on base
            // types, so the search walks up the chain. For eventName "Click" the field searched is
            // "EventClick".
            var rcf = new delGetKeyField((objtype, name, callback) =>
            {
                FieldInfo field = objtype.GetField("Event" + eventName, All);
                if (field == null && objtype.BaseType != null)
                {
                    field = callback(objtype.BaseType, eventName, callback);
                }
                return field;
            });
            var key = rcf(obj.GetType(), eventName, rcf);
            if (key == null)
            {
                return null;
            }
            else
            {
                // The field's value is the key object used to index the handler list.
                return key.GetValue(obj);
            }
        }
        /// <summary>
        /// IgnoreCase lets the event name match field names regardless of case, and the other flags
        /// cover static and instance, public and non-public members.
        /// </summary>
        private static BindingFlags All
        {
            get
            {
                return BindingFlags.IgnoreCase
                    | BindingFlags.Instance | BindingFlags.Static
                    | BindingFlags.Public | BindingFlags.NonPublic;
            }
        }
        public static void bgw_Run(System.ComponentModel.DoWorkEventHandler DoWork, System.ComponentModel.RunWorkerCompletedEventHandler RunWorkerCompleted = null, bool RunWorkerCompleted_try = true)
        {
            // A new worker is created for every call and not kept, so it cannot be cancelled or
            // queried afterwards.
            var bgw = new System.ComponentModel.BackgroundWorker();
            bgw.DoWork += DoWork;
            if (RunWorkerCompleted != null)
            {
                if (RunWorkerCompleted_try)
                {
                    // With RunWorkerCompleted_try set, exceptions thrown by the completion handler
                    // are logged instead of propagating.
                    bgw.RunWorkerCompleted += (sender, e) =>
                    {
                        try
                        {
                            RunWorkerCompleted(sender, e);
                        }
                        catch (Exception ex)
                        {
                            class_Developer_LorviDor.Console_Write(ex);
                        }
                    };
                }
                else bgw.RunWorkerCompleted += RunWorkerCompleted;
            }
            // Returns immediately; DoWork runs on a thread-pool thread.
            bgw.RunWorkerAsync();
        }
        public static void LogTextOutput(string str_OutputText, string str_FileName = "log.log")
        {
            // The initial value keeps the final log call from receiving null; each failure
            // replaces it.
            Exception Ex_ = new Exception();
            // Up to three attempts, e.g. while another writer holds the file.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    // Opens in append mode with Shift_JIS encoding, creating the file if missing;
                    // a relative name resolves against the current directory.
                    using (var sw = new StreamWriter(str_FileName, true, Encoding.GetEncoding("shift_jis")))
                    {
                        sw.WriteLine("/////// " + DateTime.Now.ToString("yyyy.MM.dd(ddd) HH:mm:ss") + " ////////////////////////////////////////");
                        sw.WriteLine(str_OutputText);
                    }
                }
                catch (Exception ex)
                {
                    Ex_ = ex;
                    // Pauses 1 ms before the next attempt.
                    Thread.Sleep(1);
                    continue;
                }
                // A successful write returns here and skips the error log.
                return;
            }
            // Reached only after all three attempts failed; the last exception is logged.
            class_Developer_LorviDor.Console_Write("LogTextOutput", Ex_);
        }
        /// <summary>
        /// Month number 4, meaning the fiscal year begins in April.
        /// </summary>
        static readonly int int_FiscalYearStartingMonth = 4;
    }
}
