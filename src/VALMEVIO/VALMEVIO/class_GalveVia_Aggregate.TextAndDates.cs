/*
 * Converts and checks text and dates. Strings go to and from hex, Base64, URL encoding and memory
 * streams. Characters are filtered by their Shift_JIS byte width, or by the JIS row and cell read
 * from their ISO-2022-JP bytes. Other helpers split, replace, pad, trim and quote strings, convert
 * numbers to and from letter columns and hex, and compute GCD and LCM; the rest do date arithmetic
 * and read the time from an NTP server over UDP. The methods share no state: ToStr feeds TRIM,
 * PadRightB, PadLeftB and dtt_Parse, str_VbStrConv backs ToNarrow, ToWide, ToHiragana and
 * ToKatakana, and the NTP call goes from dtt_GetNow_by_NTPserver to tick extraction to a single
 * socket exchange.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using static VALMEVIO.class_GalveVia_Core;

namespace VALMEVIO
{
    /// <summary>
    /// クラスラクラスになれなかった、はみ出し者のメソッドです。
    /// </summary>
    public static partial class class_GalveVia_Aggregate
    {
        //=============================================
        // 拡張メソッド
        //=============================================

        /// <summary>
        /// 文字列（16進数）をbyte配列へ変換します。
        /// 16進数への文字列の差別化は、区切り文字その他の削除及び、文字列の偶数判定のみを行い、16進数として解釈できない部分を除去した文字列が16進数として認識されます。
        /// 解釈できない文字列の判別は.NET Frameworkに依存します。
        /// </summary>
        /// <param name="str_Target">変換対象文字列</param>
        /// <returns></returns>
        public static byte[] byteA_FromHexString(this string str_Target)
        {
            // Lower-casing first lets A–F pass the filter, and every other character, separators
            // included, is dropped: "0A-ff" becomes "0aff", while "0x1F" becomes "01f" because the
            // x is removed. A null input throws at ToLower.
            var str_hex = new Regex("[^0-9a-f]").Replace(str_Target.ToLower(), "");
            // Empty or odd-length text gives null, so "01f" gives null. Otherwise every even index
            // starts a two-digit pair parsed in base 16, so "0aff" yields {0x0A, 0xFF}.
            return (string.IsNullOrEmpty(str_hex) || str_hex.Length % 2 != 0 ? null : Enumerable.Range(0, str_hex.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(str_hex.Substring(x, 2), 16)).ToArray());
        }

        /// <summary>
        /// byte配列を16進文字列を変換します。
        /// 1バイト毎に指定した文字（Separator）で区切ることができます。
        /// </summary>
        /// <param name="byteA_Target">変換対象のbyte配列</param>
        /// <returns></returns>
        public static string ToHexString(this byte[] byteA_Target, string Separator = null)
        {
            // A null array returns null before BitConverter is reached.
            if (byteA_Target == null) return null;
            // BitConverter writes uppercase pairs joined by '-', e.g. {0x0A,0xFF} → "0A-FF". With
            // no separator the dashes are removed ("0AFF"); otherwise each dash is replaced, so
            // ":" gives "0A:FF".
            return string.IsNullOrEmpty(Separator) ? BitConverter.ToString(byteA_Target).Replace("-", string.Empty) : BitConverter.ToString(byteA_Target).Replace("-", Separator);
        }

        /// <summary>
        /// 文字列を16進文字列にします。
        /// 1文字毎に指定した文字（Separator）で区切ることができます。
        /// 文字コードはデフォルトでUTF8になります。
        /// </summary>
        /// <param name="str_Target">文字列</param>
        /// <param name="Separator">区切り文字</param>
        /// <param name="e">文字コード</param>
        /// <returns></returns>
        public static string ToHexString(this string str_Target, string Separator = null, Encoding e = null) => str_Target.ToByteArray(e).ToHexString(Separator);

        /// <summary>
        /// 16進数として認識できる文字列（16進文字列）を文字列に戻します。
        /// 解釈できない区切り文字等は削除します。
        /// 文字コードはデフォルトでUTF8になります。
        /// 16進数として認識できない場合はnullを返します。
        /// 含意として、&quot;&quot;&quot;（三重のダブルクオート）を返すことはありません。
        /// </summary>
        /// <param name="str_HexString">16進数として認識できる文字列</param>
        /// <returns></returns>
        public static string str_FromHexString(this string str_HexString, Encoding e = null)
        {
            // Keeps digits and every lowercase letter. The stricter 0–9a–f filter is applied
            // afterwards, inside byteA_FromHexString, before the pairs are parsed.
            var str_hex = new Regex("[^0-9a-z]").Replace(str_HexString.ToLower(), "");
            // Empty or odd-length text gives null. Otherwise the parsed bytes are turned back into
            // text by str_byteA_Parse, with e passed through as given, null included.
            return (string.IsNullOrEmpty(str_hex) || str_hex.Length % 2 != 0 ? null : str_hex.byteA_FromHexString().str_byteA_Parse(e));
        }

        /// <summary>
        /// 文字列をBase64へ変換します。
        /// 文字コードはデフォルトでUTF8になります。
        /// </summary>
        /// <param name="str_Target">文字列</param>
        /// <param name="e">文字コード</param>
        /// <returns></returns>
        public static string ToBase64(this string str_Target, Encoding e = null)
        {
            // UTF-8 is used when no encoding is passed, so "A" (byte 0x41) becomes "QQ==".
            if (e == null) e = Encoding.UTF8;
            return Convert.ToBase64String(e.GetBytes(str_Target));
        }

        /// <summary>
        /// Base64文字列をデコードして文字列にします。
        /// 文字コードはデフォルトでUTF8になります。
        /// </summary>
        /// <param name="str_Target">Base64文字列</param>
        /// <param name="e">文字コード</param>
        /// <returns></returns>
        public static string str_FromBase64(this string str_Target, Encoding e = null)
        {
            // Defaults to UTF-8, like ToBase64, so a round trip with default arguments returns the
            // original text.
            if (e == null) e = Encoding.UTF8;
            // Text that is not valid Base64 makes Convert.FromBase64String throw FormatException,
            // and nothing here catches it.
            return e.GetString(Convert.FromBase64String(str_Target));
        }

        /// <summary>
        /// 文字列の指定位置を入れ替える。
        /// </summary>
        /// <param name="str_Target">入替え対象文字列</param>
        /// <param name="startindex">入れ替え開始インデックス</param>
        /// <param name="Value">入替え対象が格納された文字列</param>
        /// <returns></returns>
        public static string Upsert(this string str_Target, int startindex, string Value) => str_Target.Remove(startindex, Value.Length).Insert(startindex, Value);

        /// <summary>
        /// 文字列の1バイト文字のみのものを返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_1Byte_Only(string str_Target)
        {
            // Each character is measured alone in Shift_JIS, and only those that encode to one
            // byte are kept: for "Aｱあ" the result is "Aｱ".
            var builder = new StringBuilder();
            foreach (var c in str_Target)
            {
                if (Encoding.GetEncoding("Shift_JIS").GetByteCount(c.ToString()) == 1) builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// 文字列の2バイト文字のみのものを返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_2Byte_Only(string str_Target)
        {
            // Same per-character test as str_1Byte_Only with the width reversed, so "Aｱあ" gives
            // "あ". GetEncoding is called again for every character.
            var builder = new StringBuilder();
            foreach (var c in str_Target)
            {
                if (Encoding.GetEncoding("Shift_JIS").GetByteCount(c.ToString()) == 2) builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// JIS漢字コード第1・第2水準文字のみを文字列に戻します。
        /// 半角カタカナを許容するか設定できます。
        /// デフォルトでは許容しません。
        /// </summary>
        /// <param name="str_Target">変換対象文字列</param>
        /// <returns></returns>
        public static string str_JISx0208_Only(string str_Target, bool bol_hankaku_kana = false)
        {
            // Keeps the characters that bol_JISKanjiLevel2 accepts, tested one at a time. Rejected
            // ones are dropped without a record; struct_JISx0208x2_Only is the variant that
            // reports them.
            var builder = new StringBuilder();
            foreach (var c in str_Target)
            {
                // The flag is passed through, so half-width katakana survive only when
                // bol_hankaku_kana is true.
                if (bol_JISKanjiLevel2(c.ToString(), bol_hankaku_kana)) builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// JIS漢字コード第1・第2水準文字のみを文字列に戻します。
        /// 半角カタカナを許容するか設定できます。
        /// デフォルトでは許容しません。
        /// </summary>
        /// <param name="str_Target">変換対象文字列</param>
        /// <returns></returns>
        public static struct_JISx0208x2 struct_JISx0208x2_Only(string str_Target, bool bol_hankaku_kana = false)
        {
            // Null or empty input returns default(struct_JISx0208x2) without scanning, so none of
            // the result fields below are set.
            if (str_Target == null || str_Target == "") return default(struct_JISx0208x2);

            // Kept characters go to builder_target. Removed ones go both to builder_cut, the text
            // used for counting, and to list_chr_cut, which is sorted and made distinct below.
            var builder_target = new StringBuilder();
            var builder_cut = new StringBuilder();
            var list_chr_cut = new List<char>();

            foreach (char c in str_Target)
            {
                if (bol_JISKanjiLevel2(c.ToString(), bol_hankaku_kana))
                {
                    builder_target.Append(c);
                }
                else
                {
                    builder_cut.Append(c);
                    list_chr_cut.Add(c);
                }
            }
            // str_JISx0208 is set even when nothing was removed; in that case it equals the input.
            var struct_return = new struct_JISx0208x2();
            struct_return.str_JISx0208 = builder_target.ToString();

            // The cut fields are filled only when at least one character was rejected; otherwise
            // bol_Cut, the list and the total keep their default values.
            if (list_chr_cut.Count > 0)
            {
                struct_return.bol_Cut = true;

                struct_return.list_struct_JISx0208x2_Not = new List<struct_JISx0208x2_Not>();
                // int_TotalCut is summed from the per-character counts and equals the number of
                // characters removed.
                // Sorting by code unit makes the per-character entries come out in ascending
                // character order, with each character listed once through Distinct.
                list_chr_cut.Sort();
                foreach (char c in list_chr_cut.Distinct())
                {
                    var struct_temp = new struct_JISx0208x2_Not();
                    struct_temp.chr_Character = c;
                    // Each distinct character is counted in the full removed text. If the removed
                    // characters were c1, c2, c1, the entries are (c1, 2) and (c2, 1).
                    struct_temp.int_Count = int_CountCharcter(builder_cut.ToString(), c);
                    struct_return.int_TotalCut += struct_temp.int_Count;
                    struct_return.list_struct_JISx0208x2_Not.Add(struct_temp);
                }
            }
            return struct_return;
        }

        /// <summary>
        /// 半角カタカナの有無を返します。
        /// </summary>
        /// <param name="str_Target">プランテキスト</param>
        /// <returns></returns>
        public static bool bol_hankaku_KANA(string str_Target)
        {
            // Stops at the first character found in the literal below and returns true. An empty
            // string returns false, and a null one throws.
            foreach (var c in str_Target)
            {
                // Only the letters, the long mark and the two sound marks in this literal count.
                // Half-width punctuation such as ｡ ｢ ｣ ､ ･ is not listed, although it lies inside
                // the range that bol_Half_Kana accepts.
                if ("ｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜｦﾝｧｨｩｪｫｬｭｮｯｰﾞﾟ".IndexOf(c) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// <para>ASCII文字であるか判定して返します。</para>
        /// <para>ASCIIの0x20から0x7eを対象にしています。</para>
        /// </summary>
        /// <param name="str_Target">プランテキスト</param>
        /// <returns></returns>
        public static bool bol_IsASCII(string str_Target) => new Regex("^[ -~]+$").IsMatch(str_Target);

        /// <summary>
        /// 半角カタカナ（含、全角カタカナ変体）であるか判定して返します。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static bool bol_Half_Kana(string str_Target) => new Regex("^[｡-ﾟ]+$").IsMatch(str_Target);

        /// <summary>
        /// JIS漢字コード第1・第2水準文字内かを判定する。
        /// 半角カタカナを許容するか設定できます。
        /// デフォルトでは許容しません。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static bool bol_JISKanjiLevel2(string str_Target, bool bol_hankaku_kana = false)
        {
            // ISO-2022-JP wraps a lone double-byte character in escape sequences. That gives the
            // fixed byte layout the private overload reads its row and cell from.
            var encode = Encoding.GetEncoding("iso-2022-jp");
            int length = str_Target.Length;
            for (int i = 0; i < length; i++)
            {
                //無効な文字であるか
                string str_chr = str_Target.Substring(i, 1);
                // Printable ASCII (space to tilde) is accepted without encoding. Control
                // characters such as tab or newline fail that regex, go on to be encoded, and are
                // rejected as single-byte.
                if (!bol_IsASCII(str_chr))
                {
                    //全角文字か
                    if (!bol_hankaku_kana && bol_Half_Kana(str_chr)) return false;
                    byte[] targetBytes = encode.GetBytes(str_chr);
                    //半角文字か
                    if (targetBytes.Length == 1) return false;
                    //JIS漢字コード第1と第2水準か
                    if (!bol_JISKanjiLevel2(targetBytes)) return false;
                }
            }
            // Reached only when no character failed, so an empty string also returns true.
            return true;
        }
        private static bool bol_JISKanjiLevel2(byte[] byteA_TargetBytes)
        {
            // The expected layout is three escape bytes, the two JIS bytes and three closing
            // escape bytes. Any other length is rejected before the indexes below are read.
            if (byteA_TargetBytes.Length != 8)
                return false;

            // Subtracting 0x20 maps a JIS byte in 0x21–0x7E to 1–94, giving the row from the first
            // byte and the cell from the second: bytes 0x30 0x21 give row 16, cell 1.
            int characterGroup = byteA_TargetBytes[3] - 0x20;
            int characterNumber = byteA_TargetBytes[4] - 0x20;

            // Rows 1–8 accept only the listed cell ranges. The default branch handles rows 16–84
            // with their own limits, and rows 9–15, 0 and 85 upward fall through to false.
            switch (characterGroup)
            {
                case 1:
                    if (1 <= characterNumber && characterNumber <= 94)
                        return true;
                    break;
                case 2:
                    // Row 2 is accepted only in these sub-ranges, so cells 15–25 or 75–81, for
                    // example, return false.
                    if (1 <= characterNumber && characterNumber <= 14)
                        return true;
                    if (26 <= characterNumber && characterNumber <= 33)
                        return true;
                    if (42 <= characterNumber && characterNumber <= 48)
                        return true;
                    if (60 <= characterNumber && characterNumber <= 74)
                        return true;
                    if (82 <= characterNumber && characterNumber <= 89)
                        return true;
                    if (characterNumber == 94)
                        return true;
                    break;
                case 3:
                    if (16 <= characterNumber && characterNumber <= 25)
                        return true;
                    if (33 <= characterNumber && characterNumber <= 58)
                        return true;
                    if (65 <= characterNumber && characterNumber <= 90)
                        return true;

                    break;
                case 4:
                    if (1 <= characterNumber && characterNumber <= 83)
                        return true;
                    break;
                case 5:
                    if (1 <= characterNumber && characterNumber <= 86)
                        return true;
                    break;
                case 6:
                    if (1 <= characterNumber && characterNumber <= 24)
                        return true;
                    if (33 <= characterNumber && characterNumber <= 56)
                        return true;
                    break;
                case 7:
                    if (1 <= characterNumber && characterNumber <= 33)
                        return true;
                    if (49 <= characterNumber && characterNumber <= 81)
                        return true;
                    break;
                case 8:
                    if (1 <= characterNumber && characterNumber <= 32)
                        return true;
                    break;
                default:
                    if (16 <= characterGroup && characterGroup <= 46)//範囲はJIS第1水準
                    {
                        if (1 <= characterNumber && characterNumber <= 94)
                        return true;
                        break;
                    }
                    if (characterGroup == 47)
                    {
                        if (1 <= characterNumber && characterNumber <= 51)
                            return true;
                        break;
                    }
                    if (48 <= characterGroup && characterGroup <= 83)//範囲はJIS第2水準
                    {
                        if (1 <= characterNumber && characterNumber <= 94)
                        return true;
                        break;
                    }
                    // This if has no braces, so only the next if belongs to it; the break after it
                    // runs for every row that reaches this point.
                    if (characterGroup == 84)
                        if (1 <= characterNumber && characterNumber <= 6)
                            return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// List(int)の中で最大値を返す。
        /// </summary>
        /// <param name="list_int_Target">list_int_Target</param>
        /// <returns></returns>
        public static int int_Max(List<int> list_int_Target)
        {
            // An empty list returns 0, the same value as a list whose largest element is 0. A null
            // list throws on Count.
            if (list_int_Target.Count == 0)
            {
                return 0;
            }
            // Starting from the first element instead of zero keeps all-negative lists right: {-5,
            // -2, -9} gives -2.
            int return_value = list_int_Target[0];
            foreach (int int_element in list_int_Target)
            {
                if (return_value < int_element)
                    return_value = int_element;
            }
            return return_value;
        }

        /// <summary>
        /// 文字列を全角に変換して返す。（半角スペースのみ全角化する機能付き）
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_Convert_2ByteGet(string str_Target) =>
            //ひらがなはとカタカナは1比較で全角になるため、場合分けをする必要は無い。
            Strings.StrConv(str_Target, VbStrConv.Wide, 1041);

        /// <summary>
        /// 文字列を半角に変換して返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_Convert_1ByteGet(string str_Target) => Strings.StrConv(str_Target, VbStrConv.Narrow, 1041);

        /// <summary>
        /// 百分率を求める。
        /// </summary>
        /// <param name="int_Max">最大値</param>
        /// <param name="int_Value">現在値</param>
        /// <returns></returns>
        public static int int_Percentage(int int_Max, int int_Value)
        {
            // Converting the maximum to double forces floating-point division, so 1 of 3 gives 33
            // rather than 0. The cast truncates, so 2 of 3 gives 66, not 67.
            double dou_Max = int_Max;
            // A zero maximum divides by 0.0 and yields Infinity or NaN before the int cast.
            return (int)(int_Value / dou_Max * 100);
        }

        /// <summary>
        /// 文字列から特定文字を除外する。複数指定可
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="objA_Args">除外文字列</param>
        /// <returns></returns>
        public static string str_Delete(string str_Target, params object[] objA_Args)
        {
            // If class_ArgsCheck rejects str_Target, the method returns null and no removal is
            // attempted.
            var args_check = new class_ArgsCheck("str_Delete");
            if (!args_check.bol_string_check(str_Target)) return null;
            // Removals run in argument order, each on the previous result, so order matters:
            // removing "c" then "ab" from "acb" leaves "", while "ab" then "c" leaves "ab". Each
            // argument goes through ToString, so 1 removes "1", and an argument whose text is
            // empty makes string.Replace throw.
            foreach (var args in objA_Args) str_Target = str_Target.Replace(args.ToString(), "");
            return str_Target;
        }

        /// <summary>
        /// 文字列を改行ごとに要素を区切って配列に格納する。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="bol_CutBlank">空文字を除去する</param>
        /// <returns></returns>
        public static string[] strA_GetLine(this string str_Target, bool bol_CutBlank = false)
        {
            // Null or empty input gives a one-element array holding that same value, not an empty
            // array.
            if (string.IsNullOrEmpty(str_Target)) return new string[] { str_Target };
            var list_returns = new List<string>();
            // ReadLine splits on \r\n, \n or \r and drops the terminators. A trailing break adds
            // no empty last element, so "a\r\nb\r\n" gives {"a", "b"}.
            using (var reader = new StringReader(str_Target))
            {
                while (reader.Peek() > -1) list_returns.Add(reader.ReadLine());
            }
            // Only lines that are exactly empty are removed; lines of spaces stay.
            if(bol_CutBlank) list_returns.RemoveAll(x => x == "");
            return list_returns.ToArray();
        }

        /// <summary>
        /// 文字列を改行ごとに要素を区切って配列に格納、空文字の要素を削除して格納する。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string[] strA_GetLine_RemoveEmpty(string str_Target)
        {
            // Unlike strA_GetLine, null or whitespace-only input gives null rather than an array.
            if (String.IsNullOrWhiteSpace(str_Target)) return null;
            var list_returns = new List<string>();
            using (StringReader reader = new StringReader(str_Target))
            {
                while (reader.Peek() > -1)
                {
                    var str_line = reader.ReadLine();
                    // Only truly empty lines are skipped, so a line of spaces is kept.
                    if (String.IsNullOrEmpty(str_line)) continue;
                    list_returns.Add(str_line);
                }
            }
            return list_returns.ToArray();
        }

        /// <summary>
        /// 文字列の改行数を数える。
        /// 文字列は「\r\n」に統一してから数える。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static int int_CountCrLf(string str_Target)
        {
            // A rejected argument counts as zero line breaks.
            if (!new class_ArgsCheck("str_Target").bol_string_check(str_Target)) return 0;

            // \r\n is folded first so it counts once; the other forms then become \n as well.
            // "a\r\nb\rc\n" becomes "a\nb\nc\n" and counts 3.
            str_Target = str_Target.Replace("\r\n", "\n");
            str_Target = str_Target.Replace("\n\r", "\n");
            str_Target = str_Target.Replace("\r", "\n");
            return int_CountCharcter(str_Target, '\n');
        }

        /// <summary>
        /// プログラムの起動引数に渡す為の文字列に加工
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_ConversionToCommandLineParameter(string str_Target)
        {
            // Input rejected by class_ArgsCheck returns null.
            if (!new class_ArgsCheck("str_ConversionToCommandLineString").bol_string_check(str_Target)) return null;

            string str_Conversion = string.Empty;
            // bol_dct_open_flag means the last output was a space after an opening quote, so the
            // next ordinary character is preceded by a closing quote. bol_doubleQuartFlag skips
            // the one space that was already written along with a quote pair.
            var bol_dct_open_flag = false;
            bool bol_doubleQuartFlag = false;
            int int_Position = 0;
            // Every run of spaces ends up between quotes: "ab cd" becomes ab" "cd and "a  b"
            // becomes a"  "b, so no space stands outside a quoted span. int_Position is the
            // 1-based index of s.
            foreach (var s in str_Target)
            {
                int_Position++;
                if (bol_doubleQuartFlag)
                {
                    bol_doubleQuartFlag = false;
                    continue;
                }
                else if (int_Position != str_Target.Length && str_Target.Substring(int_Position - 1, 2) == "\" ")
                {
                    str_Conversion += "\"\" ";
                    bol_doubleQuartFlag = true;
                    bol_dct_open_flag = true;
                    continue;
                }

                if (s == ' ')
                {
                    if (bol_dct_open_flag) str_Conversion += " ";
                    else str_Conversion += "\" ";
                    bol_dct_open_flag = true;
                    continue;
                }
                else if (s == '"')
                {
                    // Any other quote is written three times, so a"b becomes a"""b, and the open
                    // flag is cleared.
                    str_Conversion += "\"\"\"";
                    bol_dct_open_flag = false;
                    continue;
                }
                // After a space, the quote left open is closed before this character is written;
                // the flag is then cleared.
                if (bol_dct_open_flag) str_Conversion += "\"" + s;
                else str_Conversion += s;
                bol_dct_open_flag = false;
            }

            return str_Conversion;
        }

        /// <summary>
        /// 数字だけの文字列であるか返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static bool bol_RegexIsDecimalOnly(string str_Target)
        {
            // Null, empty or blank input gives false. Only ASCII 0–9 count, so full-width digits,
            // "-1" or "1.5" give false, while "12\n" passes because $ also matches before a final
            // newline.
            if (string.IsNullOrWhiteSpace(str_Target)) return false;
            return Regex.IsMatch(str_Target, "^[0-9]+$");
        }

        /// <summary>
        /// 数字のみの文字列を返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_RegexNumberOnly(string str_Target)
        {
            // Null or whitespace-only input is returned unchanged rather than stripped, so "  "
            // stays "  " while " 1 " becomes "1".
            if (string.IsNullOrWhiteSpace(str_Target)) return str_Target;
            // Every character that is not an ASCII digit is removed, e.g. "12/34-56" → "123456";
            // dtt_Parse relies on this for compact dates.
            return new Regex("[^0-9]").Replace(str_Target, "");
        }

        /// <summary>
        /// C#のスクリプトからコメントを削除し、改行ごと、左前後を除去した文字列を返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_CS_PerfectComment_Delete(string str_Target, bool bol_CrLf_Delete, bool bol_Trim)
        {
            // Input that fails the argument check returns null before any regex work.
            var args_check = new class_ArgsCheck("str_CS_Comment_Delete");
            if (!args_check.bol_string_check(str_Target)) return null;

            string block_comments = @"/\*(.*?)\*/";
            // A line comment matches only with its line break, so a // comment on a last line
            // without a newline survives this pass. The line filter below can still drop it.
            string line_comments = @"//(.*?)\r?\n";
            string strings = @"""((\\[^\n]|[^""\n])*)""";
            // The repeated group accepts doubled quotes inside verbatim strings, so @"a""b" is
            // matched as one literal.
            string verbatim_strings = @"@(""[^""]*"")+";
            string str_new = Regex.Replace(str_Target,
                                           block_comments + "|" + line_comments + "|" + strings + "|" + verbatim_strings,
                                           me => {
                                               // Block comments become nothing. Line comments
                                               // become Environment.NewLine, which puts back the
                                               // line break the match consumed.
                                               if (me.Value.StartsWith("/*") || me.Value.StartsWith("//"))
                                                   return me.Value.StartsWith("//") ? Environment.NewLine : "";
                                               // Keep the literal strings
                                               return me.Value;
                                           },
                                           RegexOptions.Singleline);

            //先頭の空白類を除去して「///」から始まるか
            if (bol_CrLf_Delete | bol_Trim)
            {
                // The line pass runs when either flag is set. Lines left blank by comment removal
                // are dropped only when bol_CrLf_Delete is true.
                var builder = new StringBuilder();
                using (var reader = new StringReader(str_new))
                {
                    string str_line = string.Empty;
                    while (reader.Peek() > -1)
                    {
                        str_line = reader.ReadLine();
                        // The prefix tests below strip spaces themselves, so a line indented with
                        // spaces before // is dropped even without bol_Trim.
                        if (bol_Trim) str_line = str_line.Trim();
                        // Any line whose space-stripped text starts with //, #region or #endregion
                        // is skipped, so "# region" is caught as well.
                        if (Left(str_line.Replace(" ", ""), 3) == "///") continue;
                        if (Left(str_line.Replace(" ", ""), 2) == "//") continue;
                        if (Left(str_line.Replace(" ", ""), 7) == "#region") continue;
                        if (Left(str_line.Replace(" ", ""), 10) == "#endregion") continue;
                        if (bol_CrLf_Delete && (str_line.Replace(" ", "") == "")) continue;
                        // Each kept line is written with \r\n, whatever breaks the input used,
                        // including after the last line.
                        builder.Append(str_line + "\r\n");
                    }
                }
                str_new = builder.ToString();
            }
            return str_new;
        }

        /// <summary>
        /// 大文字・小文字を無視して置き換えた文字列を返す。
        /// </summary>
        /// <param name="str_Target">置き換え対象文字列</param>
        /// <param name="str_Old">置き換え文字列(古い)</param>
        /// <param name="str_New">置き換え文字列(新しい)</param>
        public static string str_Replace_UpperLowerNeglect(string str_Target, string str_Old, string str_New)
        {
            var args_check = new class_ArgsCheck("str_UpperLowerNeglect_Replace");
            // If any of the three arguments fails bol_check, the result is null.
            if (!args_check.bol_check(str_Target, str_Old, str_New)) return null;
            string str_return;
            int int_result;

            // When a case-insensitive match exists, every occurrence is replaced whatever its case.
            int_result = str_Target.ToLower().IndexOf(str_Old.ToLower());
            // The lower-cased IndexOf only decides whether the regex runs; with no match the input
            // is returned as it was.
            if (int_result < 0)
            {
                str_return = str_Target;
            }
            else
            {
                // Regex.Escape makes str_Old match literally, so "a.b" does not match "axb". The
                // evaluator returns str_New verbatim, so a $ in it is not read as a substitution;
                // "Hello HELLO" with "hello"→"hi" gives "hi hi".
                str_return = Regex.Replace(str_Target, Regex.Escape(str_Old), m => str_New, RegexOptions.IgnoreCase);
            }

            return str_return;
        }

        /// <summary>
        /// Replaceのループ版(若干早い)
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="str_Old"></param>
        /// <param name="str_New"></param>
        /// <returns></returns>
        public static string str_ReplaceLoop(string str_Target, string str_Old, string str_New = "")
        {
            // Replacing inside a StringBuilder avoids building a new string for each pass;
            // ToString is still rebuilt each time to test for matches left.
            System.Text.StringBuilder strb_Target = new System.Text.StringBuilder(str_Target);
            do
            {
                // This repeats until str_Old no longer appears, so overlaps created by a
                // replacement are also removed; "aaab" with "ab" → "" gives "". If str_New
                // contains str_Old it is replaced once only, and an empty str_Old makes Replace throw.
                strb_Target.Replace(str_Old, str_New);
            } while (str_New?.Contains(str_Old) != true && strb_Target.ToString().IndexOf(str_Old) >= 0);
            return strb_Target.ToString();
        }

        /// <summary>
        /// Replaceのループ版(若干早い)
        /// </summary>
        /// <param name="strb_Target"></param>
        /// <param name="str_Old"></param>
        /// <param name="str_New"></param>
        /// <returns></returns>
        public static string str_ReplaceLoop(StringBuilder strb_Target, string str_Old, string str_New = "")
        {
            // Same loop as the string overload, but the caller's StringBuilder is changed in place
            // and its final text is also returned.
            do
            {
                strb_Target.Replace(str_Old, str_New);
            } while (str_New?.Contains(str_Old) != true && strb_Target.ToString().IndexOf(str_Old) >= 0);
            return strb_Target.ToString();
        }

        /// <summary>
        /// Replaceのループ版(若干早い)
        /// </summary>
        /// <param name="strb_Target"></param>
        /// <param name="str_Old"></param>
        /// <param name="str_New"></param>
        /// <returns></returns>
        public static string str_ReplaceLoop(class_Standard_Instance.StringBuilder_MR strb_Target, string str_Old, string str_New = "") => str_ReplaceLoop(strb_Target.strb, str_Old, str_New);

        /// <summary>
        /// 大文字小文字を無視して検索する。
        /// </summary>
        /// <param name="str_Target">検索する文字列</param>
        /// <param name="str_Search">検索する内容</param>
        /// <returns></returns>
        public static bool bol_StringExists_UpperLowerNeglec(string str_Target, string str_Search)
        {
            // A failed argument check gives false. Both sides are lower-cased before IndexOf, so
            // "ABC" contains "b".
            var args_check = new class_ArgsCheck("str_UpperLowerNeglect_Replace");
            if (!args_check.bol_check(str_Target, str_Search)) return false;

            if (str_Target.ToLower().IndexOf(str_Search.ToLower()) < 0) return false;
            return true;
        }

        /// <summary>
        /// コード板用数値表記
        /// </summary>
        /// <param name="obj_Target"></param>
        /// <returns></returns>
        public static string str_GetNumericDigit(object obj_Target)
        {
            // Builds one zero per character of the value's text: 1234 gives "0000" and -5 gives
            // "00". The loop starts at 1 because str_return already holds one zero.
            string str_return = "0";
            try
            {
                for (int i = 1; i < (obj_Target.ToString()).Length; i++)
                    str_return += "0";
            }
            catch (Exception ex)
            {
                // A null obj_Target throws at ToString; the exception is logged and the single "0"
                // is returned.
                class_Developer_LorviDor.Console_Write("str_GetNumericDigit", ex);
            }
            return str_return;
        }

        /// <summary>
        /// ポートなのでコメント履歴を継続して使用できない場合がある。
        /// この機能は使用しない方が良い可能性がある。
        /// 棄却検討。
        /// シングルクオートで括って返す。この関数はコード生成その他、電卓には依存しません。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_SingleQuart(this string str_Target) => "'" + str_Target.Trim('\'') + "'";

        /// <summary>
        /// ポートなのでコメント履歴を継続して使用できない場合がある。
        /// この機能は使用しない方が良い可能性がある。
        /// 棄却検討。
        /// ダブルクオートで括って返す。この関数はコード生成その他、電卓には依存しません。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static string str_DoubleQuart(this string str_Target) => "\"" + str_Target.Trim('"') + "\"";

        /// <summary>
        /// 10進数を26進数の記号に変換して返す。 ※aから始まる26を超えるセル名につくようなアレです。
        /// 大文字
        /// </summary>
        /// <param name="int_Target"></param>
        /// <returns></returns>
        public static string str_Digit26_Convert(this int int_Target)
        {
            // Zero and negatives give null. Otherwise letters count A=1 to Z=26 with no zero
            // digit: a remainder of 0 is read as Z, and that 26 is taken away before dividing.
            if (int_Target <= 0) return null;
            var int_remainder = int_Target % 26;
            // 28 % 26 = 2 gives 'B', and the call then recurses on (28-2)/26 = 1, giving "AB". For
            // 52 the remainder 0 becomes 26, 'Z', and the recursion on (52-26)/26 = 1 gives "AZ".
            int_remainder = int_remainder == 0 ? 26 : int_remainder;
            var chr_return = (char)(int_remainder + 'A' - 1);
            string str_return = chr_return.ToString();
            // Recursion ends when the value fits in one letter, 1 to 26.
            if (int_Target == int_remainder) return str_return;
            return str_Digit26_Convert((int_Target - int_remainder) / 26) + str_return;
        }

        /// <summary>
        /// 26進数を10進数の記号に変換して返す。
        /// 大文字
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static int int_Digit26_Convert(this string str_Target)
        {
            // Non-letters are dropped after upper-casing, so "a1b" is read as "AB"; if nothing is
            // left, the result is -1.
            str_Target = new Regex("[^A-Z]").Replace(str_Target.ToUpper(), "");
            if (string.IsNullOrWhiteSpace(str_Target)) return -1;
            int int_return = 0;
            int Digit = str_Target.Length - 1;
            foreach (var chr_Target in str_Target.ToCharArray())
                int_return += (chr_Target - 'A' + 1) * (int)Math.Pow(26, Digit--);
            return int_return;
        }

        /// <summary>
        /// 10進数を16進数に変換して返す。
        /// </summary>
        /// <param name="int_Target"></param>
        /// <returns></returns>
        public static string str_Digit16_Convert(this int int_Target)
        {
            // Zero and negatives give null, so 0 does not become "0". Digits come out lowercase:
            // 255 gives "ff".
            if (int_Target <= 0) return null;
            return Convert.ToString(int_Target, 16);
        }

        /// <summary>
        /// 16進数を10進数に変換して返す。
        /// 大文字
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static int int_Digit16_Convert(this string str_Target)
        {
            // Everything except 0–9 and A–F is removed after upper-casing, so "0x1F" becomes
            // "01F", which is 31.
            str_Target = new Regex("[^0-9A-F]").Replace(str_Target.ToUpper(), "");
            if (string.IsNullOrWhiteSpace(str_Target)) return -1;
            // HexNumber parsing reads eight digits as a two's-complement value, so "FFFFFFFF"
            // gives -1; more significant digits throw OverflowException.
            return Int32.Parse(str_Target, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>
        /// 文字列が含まれている。
        /// </summary>
        public static bool bol_Including(this string str_Target, string str_Search)
        {
            // Null or empty on either side gives false, including an empty search string that
            // IndexOf would find at 0. IndexOf(string) compares using the current culture.
            if (string.IsNullOrEmpty(str_Target) || string.IsNullOrEmpty(str_Search)) return false;
            return str_Target.IndexOf(str_Search) >= 0;
        }

        /// <summary>
        /// string型で渡されたstr_Targetの長さが、指定MaxLengthよりも大きいなら、指定MaxLengthの長さに短縮したstringを戻します。
        /// </summary>
        /// <param name="str_Target">対象文字列</param>
        /// <param name="MaxLength">切る長さ</param>
        public static string Less(this string str_Target, int MaxLength)
        {
            // Strings at or under the limit, and any negative limit, come back unchanged; "abcdef"
            // with 3 gives "abc".
            if (str_Target.Length <= MaxLength || MaxLength < 0) return str_Target;
            return str_Target.Remove(MaxLength);
        }

        /// <summary>
        /// バイト切
        /// 指定部分以降を返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="startindex"></param>
        /// <returns></returns>
        public static string Less_B(this string str_Target, int startindex)
        {
            // startindex is 1-based and counts Shift_JIS bytes. For "あいう" (6 bytes) with 3,
            // decoding starts at the first byte of い and gives "いう".
            var enc = Encoding.GetEncoding("Shift_JIS");
            var source = enc.GetBytes(str_Target);
            // The count covers every byte from that point to the end, so 1 returns the whole text
            // and Length+1 returns "". Values outside that range throw.
            return enc.GetString(source, startindex - 1, source.Length - startindex + 1);
        }

        /// <summary>
        /// 文字列を指定の変換種別で変換して返す。
        /// 空文字・nullはそのまま返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="e">変換種別</param>
        /// <returns></returns>
        private static string str_VbStrConv(string str_Target, VbStrConv e)
        {
            // Null and empty are returned before StrConv is called. Every other value is converted
            // with the VbStrConv kind chosen by ToNarrow, ToWide, ToHiragana or ToKatakana.
            if (string.IsNullOrEmpty(str_Target)) return str_Target;
            return Strings.StrConv(str_Target, e, 0);
        }

        /// <summary>
        /// 文字列を半角に変換して返す。
        /// </summary>
        public static string ToNarrow(this string str_Target) => str_VbStrConv(str_Target, VbStrConv.Narrow);

        /// <summary>
        /// 文字列を全角に変換して返す。
        /// </summary>
        public static string ToWide(this string str_Target) => str_VbStrConv(str_Target, VbStrConv.Wide);

        /// <summary>
        /// 文字列をひらがなに変換して返す。
        /// </summary>
        public static string ToHiragana(this string str_Target) => str_VbStrConv(str_Target, VbStrConv.Hiragana);

        /// <summary>
        /// 文字列をカタカナに変換して返す。
        /// </summary>
        public static string ToKatakana(this string str_Target) => str_VbStrConv(str_Target, VbStrConv.Katakana);

        /// <summary>
        /// メールアドレスとして解釈できるか返す。
        /// </summary>
        /// <param name="emailaddress"></param>
        /// <returns></returns>
        public static bool bol_IsMailAddress(string emailaddress)
        {
            // Null, empty or blank input returns false before MailAddress is constructed.
            if (string.IsNullOrWhiteSpace(emailaddress)) return false;
            try
            {
                new System.Net.Mail.MailAddress(emailaddress);
                return true;
            }
            catch (FormatException ex)
            {
                // Both catch blocks log and return false, so any exception, not only a format
                // error, means the text is not an address.
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
                return false;
            }
        }

        /// <summary>
        /// オブジェクトを文字列にして返す。
        /// DBNull・nullの場合はnullを返す。
        /// MemoryStream・byte配列は文字コード（デフォルトはUTF8）で文字列にする。
        /// </summary>
        /// <param name="args"></param>
        /// <param name="enc">文字コード</param>
        /// <returns></returns>
        public static string ToStr(this object args, Encoding enc = null)
        {
            try
            {
                // DBNull and null both map to null, so database columns with no value read as
                // null.
                if (args is DBNull || args == null) return null;
                // The check compares the runtime type's Name, not inheritance, so a class derived
                // from MemoryStream falls through to ToString.
                if (args.GetType().Name == typeof(MemoryStream).Name)
                {
                    if (enc == null) enc = Encoding.UTF8;
                    // ToArray copies the whole buffer whatever the stream's current Position, so
                    // reading does not depend on where the stream was left.
                    return enc.GetString(((MemoryStream)args).ToArray());
                }
                // An array of another element type has a different Name and is converted with
                // ToString.
                if (args.GetType().Name == typeof(byte[]).Name)
                {
                    if (enc == null) enc = Encoding.UTF8;
                    return enc.GetString((byte[])args);
                }
                return args.ToString();
            }
            catch (Exception ex)
            {
                // Any failure, such as a decoding error from a strict encoding, is logged and
                // yields null.
                class_Developer_LorviDor.Console_Write(ex);
                return null;
            }
        }

        /// <summary>
        /// オブジェクトを文字列にして前後の空白を除去して返す。
        /// 空白のみ・nullの場合は空文字を返す。
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string TRIM(this object args)
        {
            // ToStr runs twice. A null, empty or blank result becomes "" rather than null, so null
            // input gives "".
            if (!string.IsNullOrWhiteSpace(ToStr(args))) return ToStr(args).Trim();
            return "";
        }

        /// <summary>
        /// 1つでもnull・空文字・空白のみの文字列があればtrueを返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static bool IsNullOrWhiteSpace(params string[] str_Target)
        {
            // Returns at the first blank element. An empty argument list returns false, and an
            // explicitly null array throws in foreach.
            foreach (var str_element in str_Target)
            {
                if (string.IsNullOrWhiteSpace(str_element)) return true;
            }
            return false;
        }

        /// <summary>
        /// 1つでもnull・空文字の文字列があればtrueを返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(params string[] str_Target)
        {
            // Same scan as IsNullOrWhiteSpace, but a string of spaces counts as filled: ("a", " ")
            // gives false.
            foreach (var str_element in str_Target)
            {
                if (string.IsNullOrEmpty(str_element)) return true;
            }
            return false;
        }

        /// <summary>
        /// 文字列を指定回数繰り返した文字列を返す。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="int_Count">繰り返し回数</param>
        /// <returns></returns>
        public static string GetForString(this string str_Target, int int_Count)
        {
            // Counts 0 and 1 return without building. A negative count makes the StringBuilder
            // capacity below negative, and its constructor throws.
            if (int_Count == 0) return "";
            if (int_Count == 1) return str_Target;
            // int_Count * 2 is only the starting capacity and the builder grows as needed: "ab"
            // three times gives "ababab".
            var builder = new StringBuilder(int_Count * 2);
            for (int i = 0; i < int_Count; i++) builder.Append(str_Target);
            return builder.ToString();
        }

        /// <summary>
        /// 指定桁数で切り上げ（0から遠い方へ）した値を返す。
        /// </summary>
        /// <param name="dValue"></param>
        /// <param name="iDigits">桁数</param>
        /// <returns></returns>
        public static double ToRoundUp(this double dValue, int iDigits)
        {
            // Scales by 10^iDigits, rounds away from zero and scales back: 2.25 with 1 gives
            // ceil(22.5) = 23, so 2.3, and -2.25 gives floor(-22.5) = -23, so -2.3. A negative
            // iDigits rounds to tens, hundreds and so on.
            double dCoef = Math.Pow(10, iDigits);
            return dValue > 0 ? Math.Ceiling(dValue * dCoef) / dCoef : Math.Floor(dValue * dCoef) / dCoef;
        }

        /// <summary>
        /// バイト数を指定して右側を空白で埋めた文字列を返す。
        /// 長い場合は指定バイト数で切る。
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="TotalByte"></param>
        /// <returns></returns>
        public static string PadRightB(this object Value, int TotalByte)
        {
            // The shortfall between TotalByte and LengthB is filled with that many spaces, so a
            // length of 2 with TotalByte 5 appends three. When there is no shortfall, LeftB cuts
            // the value to TotalByte.
            string str_value = ToStr(Value);
            int int_pad = TotalByte - LengthB(str_value);
            if (int_pad > 0) return str_value + GetForString(" ", int_pad);
            return LeftB(str_value, TotalByte);
        }

        /// <summary>
        /// バイト数を指定して左側を空白で埋めた文字列を返す。
        /// 長い場合は指定バイト数で切る。
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="TotalByte"></param>
        /// <returns></returns>
        public static string PadLeftB(this object Value, int TotalByte)
        {
            // Mirror of PadRightB: the spaces go in front, and an over-long value is cut with
            // RightB, which keeps its end instead of its start.
            string str_value = ToStr(Value);
            int int_pad = TotalByte - LengthB(str_value);
            if (int_pad > 0) return GetForString(" ", int_pad) + str_value;
            return RightB(str_value, TotalByte);
        }

        /// <summary>
        /// 末尾の指定文字列を繰り返し除去して返す。
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="trimString">除去する文字列</param>
        /// <returns></returns>
        public static string TrimEnd(this string Value, string trimString)
        {
            // Null or empty returns unchanged. Only whole copies are removed, so "abcbcbc" with
            // "bc" gives "a", and "aaa" with "aa" gives "a".
            if (string.IsNullOrEmpty(Value)) return Value;
            int int_length = trimString.Length;
            while (Value.Length >= int_length && Right(Value, int_length) == trimString)
            {
                Value = Substring2(Value, 0, Value.Length - int_length);
            }
            return Value;
        }

        /// <summary>
        /// 2つの数の最大公約数を求める。
        /// </summary>
        public static int int_GreatestCommonDivisor(int a, int b)
        {
            // Non-positive inputs return -1 as a marker instead of a divisor;
            // str_GreatestCommonDivisor checks for it.
            if (a <= 0 || b <= 0) return -1;
            // Euclid's algorithm on the ordered pair: 12 and 18 become a=18 and b=12, 18 % 12 = 6,
            // then 12 % 6 = 0, so 6 is returned.
            if (a < b) { int i = a; a = b; b = i; }

            int n;
            while ((n = a % b) != 0)
            {
                a = b;
                b = n;
            }
            return b;
        }

        /// <summary>
        /// Reduces a and b in place to lowest terms and returns them as "a:b": 1920 and 1080 share
        /// 120 and become 16 and 9, "16:9". A ratio above 1 scales both afterwards, so ratio 2
        /// gives "32:18".
        /// </summary>
        public static string str_GreatestCommonDivisor(ref int a, ref int b, int ratio = 1)
        {
            int result = int_GreatestCommonDivisor(a, b);
            if (result == -1)
            {
                // Invalid input sets both ref arguments to -1, and the text becomes "-1:-1".
                a = -1;
                b = -1;
            }
            else
            {
                a = a / result;
                b = b / result;
                // A ratio of 1 or less, 0 and negatives included, leaves the reduced pair
                // unscaled.
                if (ratio > 1)
                {
                    a = a * ratio;
                    b = b * ratio;
                }
            }
            return String.Format("{0}:{1}", a, b);
        }

        /// <summary>
        /// 2つの数の最小公倍数を求める。
        /// </summary>
        public static int int_LeastCommonMultiple(int a, int b)
        {
            // Non-positive inputs return -1, as in int_GreatestCommonDivisor.
            if (a <= 0 || b <= 0) return -1;
            // The product is taken before the loop reorders and overwrites a and b. The result is
            // the product divided by the GCD, so 4 and 6 give 24 / 2 = 12.
            int int_multiple = a * b;
            if (a < b) { int i = a; a = b; b = i; }

            int n;
            while ((n = a % b) != 0)
            {
                a = b;
                b = n;
            }
            // b holds the GCD when the loop ends.
            return int_multiple / b;
        }

        /// <summary>
        /// 文字列を文字コードに基づいたストリームに変換して返します。
        /// 文字コードのデフォルトはUTF8です。
        /// </summary>
        /// <param name="str_Target"></param>
        /// <param name="enc"></param>
        /// <returns></returns>
        public static System.IO.MemoryStream ToMs(this String str_Target, System.Text.Encoding enc = null)
        {
            // With no encoding given, UTF-8 is used.
            if (enc == null)
                enc = System.Text.Encoding.UTF8;
            // GetBytes writes no byte-order mark. The new stream starts at Position 0, ready to
            // read.
            return new System.IO.MemoryStream(enc.GetBytes(str_Target));
        }

        /// <summary>
        /// The bytes are Base64-encoded and the text is split by AddCrLf into lines of 80
        /// characters; an empty array gives "".
        /// </summary>
        public static string GetBase64_To80CrLf(this byte[] byteA_Target) => AddCrLf(Convert.ToBase64String(byteA_Target), 80);

        /// <summary>
        /// URLエンコード（極一部の文字を除きほとんど参照不能です）
        /// </summary>
        /// <param name="str_PlainText"></param>
        /// <param name="enc">文字コード</param>
        /// <returns></returns>
        public static string GetUrlEncode(this String str_PlainText, Encoding enc = null)
        {
            // HttpUtility.UrlEncode writes a space as + and its escapes in lowercase, which the
            // regex below uppercases: "a b/" becomes "a+b%2F".
            if (enc == null) enc = Encoding.UTF8;
            // Null input gives "" rather than null.
            if (string.IsNullOrEmpty(str_PlainText)) return "";
            // Only the %xx escapes are uppercased, so decoding gives back the original casing.
            return Regex.Replace(HttpUtility.UrlEncode(str_PlainText, enc), "%[0-9a-f]{2}", m => m.Value.ToUpper());
        }

        /// <summary>
        /// URLエンコードをデコードします。
        /// </summary>
        /// <param name="str_UrlEncode"></param>
        /// <param name="enc">文字コード</param>
        /// <returns></returns>
        public static string GetUrlDecode(this String str_UrlEncode, Encoding enc = null)
        {
            // Defaults to UTF-8 like GetUrlEncode. UrlDecode turns + back into a space and reads
            // escapes in either case.
            if (enc == null) enc = Encoding.UTF8;
            // Null input gives "" rather than null.
            if (string.IsNullOrEmpty(str_UrlEncode)) return "";
            return HttpUtility.UrlDecode(str_UrlEncode, enc);
        }

        /// <summary>
        /// 文字列を80で折り返して、\r\nを差し込みます。
        /// Line属性で折り返せる文字数を指定できます。（規定値は80）
        /// </summary>
        /// <param name="str_LongText">文字列</param>
        /// <param name="Line">折返し文字数</param>
        /// <returns></returns>
        public static string AddCrLf(this string str_LongText, int Line = 80)
        {
            // Null or empty text gives "".
            if (string.IsNullOrEmpty(str_LongText)) return "";
            // A width of zero or less returns "" before max / Line below could divide by zero.
            if (Line <= 0) return "";
            int max = str_LongText.Length;
            // The capacity leaves room for one extra break per full line plus a small margin.
            class_Standard_Instance.StringBuilder_MR builder = new class_Standard_Instance.StringBuilder_MR(max + max / Line + 2);
            while (true)
            {
                // Full chunks of Line characters are written and cut from the front with
                // Left_Delete until fewer than Line remain; 170 characters at width 80 give lines
                // of 80, 80 and 10.
                if (str_LongText.Length < Line) break;
                builder.AppendLine(str_LongText.Substring(0, Line));
                str_LongText = Left_Delete(str_LongText, Line);
            }
            // When the length is an exact multiple of Line, the remainder is "" and no empty last
            // line is added.
            if (str_LongText != "") builder.AppendLine(str_LongText);
            return builder.ToString();
        }

        #region ntpなど

        /// <summary>
        /// 現在日時をntpサーバより取得する。
        /// サーバより取れない場合はブギーをそのまま使用する。
        /// スレッドセーフ
        /// </summary>
        /// <returns></returns>
        public static DateTime dtt_GetNow_by_NTPserver(bool bol_SystemDateAllowance = true)
        {
            // 1900/1/1からの経過時間を求める
            var baseTimeByTicks = new DateTime(int_BASE_YEAR, int_BASE_MONTH, int_BASE_DAY).Ticks;
            var elapsedTimeTicks = fn_dtt_GetNow_GetElapsedTimeTicks();
            // Zero elapsed ticks is how the helpers report no reply. With the allowance on, the
            // local clock is returned; with it off, the code goes on and returns the base date
            // converted from UTC.
            if (bol_SystemDateAllowance && elapsedTimeTicks == 0) return DateTime.Now;

            // 現在時刻を取得できた場合
            var nowTimeTick = baseTimeByTicks + elapsedTimeTicks;
            // new DateTime(ticks) has Kind Unspecified, which ConvertTimeFromUtc treats as UTC
            // before converting to local time.
            DateTime dateTime = new DateTime(nowTimeTick);

            return TimeZoneInfo.ConvertTimeFromUtc(dateTime, TimeZoneInfo.Local);
        }
        private static long fn_dtt_GetNow_GetElapsedTimeTicks()
        {
            // A null reply from a failed send, a failed receive or a timeout maps to 0 ticks.
            var receiveData = fn_dtt_GetNow_GetNtpClientReceiveData();
            if (receiveData == null) return 0;
            // Bytes 40–43 of the NTP reply are the big-endian whole seconds of the transmit
            // timestamp; 0xE0 00 00 00 gives 3,758,096,384 seconds. Times 1e7 turns seconds into
            // 100-nanosecond ticks, and bytes 44–47 are not read, so the time is whole seconds.
            return (long)(((receiveData[40] * Math.Pow(2, 24)) + (receiveData[41] * Math.Pow(2, 16)) + (receiveData[42] * Math.Pow(2, 8)) + receiveData[43]) * 1e7);
        }
        private static byte[] fn_dtt_GetNow_GetNtpClientReceiveData()
        {
            // IPAddress.Any with port 0 lets the system choose a free local port. The same
            // variable then receives the sender's endpoint from Receive.
            System.Net.IPEndPoint remote = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
            using (var socket = new System.Net.Sockets.UdpClient(remote))
            {
                // The timeout must be set before Receive, or a server that never answers would
                // block forever. A timeout surfaces as an exception, which the catch turns into
                // null.
                fn_dtt_GetNow_SetTimeout(socket.Client);
                byte[] send = new byte[48];
                // RFC4330:「最初の一バイトのみを設定する」
                send[0] = 0x0B; // LI=0 VN=1 Mode=011

                // NTPサーバーから時刻情報を受け取る
                try
                {
                    // str_HOST_NAME and int_PORT select the server; any failure in the exchange,
                    // such as name resolution or a timeout, returns null.
                    socket.Send(send, send.Length, str_HOST_NAME, int_PORT);
                    // The first datagram that arrives is returned as is, with no check of its
                    // length or source.
                    return socket.Receive(ref remote);
                }
                catch { return null; }
            }
        }
        private static void fn_dtt_GetNow_SetTimeout(System.Net.Sockets.Socket socket)
        {
            // 3000 ms limits only the wait for a reply; the send has no timeout set.
            int timeoutMilliSecond = 3000;
            socket.SetSocketOption(
                System.Net.Sockets.SocketOptionLevel.Socket,
                System.Net.Sockets.SocketOptionName.ReceiveTimeout,
                timeoutMilliSecond);
        }

        /// <summary>
        /// 対象となる日付の月の合計日数を返しす。戻り値はint型です。
        /// </summary>
        /// <param name="dtt_Target"></param>
        /// <returns></returns>
        public static int int_Days_In_Month(DateTime dtt_Target) => DateTime.DaysInMonth(dtt_Target.Year, dtt_Target.Month);

        /// <summary>
        /// 対象となる日時を含む月の初日の日時を返す。
        /// 分数・秒数等は全て0で出力される。
        /// </summary>
        /// <param name="dtt_Target"></param>
        /// <returns></returns>
        public static DateTime dtt_Begin_Of_Month(DateTime dtt_Target) => dtt_Target.Date.AddDays((dtt_Target.Day - 1) * -1);

        /// <summary>
        /// 対象となる日時を含む月の末日の日時を返す。
        /// 分数・秒数等はDateTimeの規定値で出力される。
        /// </summary>
        /// <param name="dtt_Target"></param>
        /// <returns></returns>
        public static DateTime dtt_End_Of_Month(DateTime dtt_Target) => new DateTime(dtt_Target.Year, dtt_Target.Month, int_Days_In_Month(dtt_Target));

        /// <summary>
        /// 対象となる日時の日付を0にした値を返す。
        /// 0にならない時間単位は年月日のみ。
        /// </summary>
        /// <param name="dtt_Target"></param>
        /// <returns></returns>
        public static DateTime dtt_StripTime(DateTime dtt_Target) => new DateTime(dtt_Target.Year, dtt_Target.Month, dtt_Target.Day);

        /// <summary>
        /// dtt_Target(DateTime)とbase_date(DateTime)を合わせて、日付と時間を作って返す。
        /// </summary>
        /// <param name="dtt_Target">参照したい時間</param>
        /// <param name="base_date">日付を引っ張ってくる日時</param>
        /// <returns>base_dateの年月日とdtt_Targetの時分秒を合体したDateTimeが返る</returns>
        public static DateTime dtt_StripDate(DateTime dtt_Target, DateTime? base_date = null)
        {
            // Without base_date, the date part comes from DateTime.MinValue.
            base_date = base_date ?? DateTime.MinValue;
            // Only hour, minute and second are copied, so milliseconds are dropped and the Kind is
            // Unspecified.
            return new DateTime(base_date.Value.Year, base_date.Value.Month, base_date.Value.Day, dtt_Target.Hour, dtt_Target.Minute, dtt_Target.Second);
        }

        /// <summary>
        /// 年度の計算
        /// </summary>
        /// <param name="dt">年度を算出したい月</param>
        /// <param name="startingMonth">年度の開始月</param>
        /// <returns>年度</returns>
        public static int int_FiscalYear(DateTime dt, int? startingMonth = null) => dt.Month < (startingMonth ?? int_FiscalYearStartingMonth) ? dt.Year - 1 : dt.Year;

        /// <summary>
        /// 基本semiDateTime型は使用しない方針で行く。
        /// 日付かどうかを判定して、日付なら、deteTime型を返す。
        /// 日付じゃないならmin値で返る
        /// </summary>
        /// <param name="obj_Target">日付の判定をする</param>
        /// <returns></returns>
        public static DateTime dtt_Parse(object obj_Target)
        {
            // ToStr maps DBNull and null to null, so they, like empty or blank text, return
            // default(DateTime), which is DateTime.MinValue.
            string str_Target = ToStr(obj_Target);
            if (string.IsNullOrWhiteSpace(str_Target)) return default(DateTime);
            DateTime dateTimeConversion;
            try
            {
                // DateTime.Parse uses the current culture's formats; a run of digits with no
                // separators fails here and goes to the catch.
                dateTimeConversion = DateTime.Parse(str_Target);
            }
            catch (Exception ex)
            {
                if (!string.IsNullOrWhiteSpace(str_Target))
                {
                    // ToNarrow turns full-width digits into ASCII first, so they survive when
                    // str_RegexNumberOnly strips everything else.
                    var str_regex = str_RegexNumberOnly(ToNarrow(str_Target));
                    // Exactly eight digits are re-read as four for the year, two for the month and
                    // two for the day, joined by slashes. Any other count falls through to the
                    // logging below and returns the default.
                    if (str_regex.Length == 8)//例えば、20181231みないな、整数の日付を参照するためだけにこんな無駄なことしてられない
                    {
                        try
                        {
                            str_regex = string.Format("{0}/{1}/{2}", str_regex.Substring(0, 4), str_regex.Substring(4, 2), str_regex.Substring(6, 2));
                            // An impossible month or day still fails here; the inner catch logs it
                            // and returns the default.
                            return DateTime.Parse(str_regex);
                        }
                        catch (Exception exx)
                        {
                            class_Developer_LorviDor.Console_Write("dtt_Parse \r\n obj_Target.ToString() : " + str_Target, exx);
                            return default(DateTime);
                        }
                    }
                }
                class_Developer_LorviDor.Console_Write("dtt_Parse \r\n obj_Target.ToString() : " + str_Target, ex);
                return default(DateTime);
            }
            return dateTimeConversion;
        }

        /// <summary>
        /// 基準となる年月日に対し、加算を行うdateTimeを返すだけのもの。
        /// 日付を超えた場合、繰り上げを行う。
        /// </summary>
        /// <param name="dtt_Target">基準となる年月日</param>
        /// <param name="int_Point">加算するポイント</param>
        public static DateTime dtt_Add_day(DateTime dtt_Target, int int_Point) => dtt_Target + new TimeSpan(int_Point, 0, 0, 0);

        /// <summary>
        /// 基準となる年月日に対し、加算を行うdateTimeを返すだけのもの。
        /// 日付を超えた場合、繰り上げを行う。
        /// </summary>
        /// <param name="dtt_Target">基準となる年月日</param>
        /// <param name="int_Point">加算するポイント</param>
        public static DateTime dtt_Add_hour(DateTime dtt_Target, int int_Point) => dtt_Target + new TimeSpan(0, int_Point, 0, 0);

        /// <summary>
        /// 基準となる年月日に対し、加算を行うdateTimeを返すだけのもの。
        /// 日付を超えた場合、繰り上げを行う。
        /// </summary>
        /// <param name="dtt_Target">基準となる年月日</param>
        /// <param name="int_Point">加算するポイント</param>
        public static DateTime dtt_Add_minute(DateTime dtt_Target, int int_Point) => dtt_Target + new TimeSpan(0, 0, int_Point, 0);

        /// <summary>
        /// 基準となる年月日に対し、加算を行うdateTimeを返すだけのもの。
        /// 日付を超えた場合、繰り上げを行う。
        /// </summary>
        /// <param name="dtt_Target">基準となる年月日</param>
        /// <param name="int_Point">加算するポイント</param>
        public static DateTime dtt_Add_second(DateTime dtt_Target, int int_Point) => dtt_Target + new TimeSpan(0, 0, 0, int_Point);
        #endregion
    }
}
