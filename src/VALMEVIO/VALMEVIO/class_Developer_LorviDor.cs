using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace VALMEVIO
{
    /// <summary>
    /// 開発者向けの共通設定とログ出力
    /// </summary>
    public static class class_Developer_LorviDor
    {
        #region - 設定 -
        /// <summary>
        /// メッセージボックスの題名。Rijndaelの既定ソルトにも使われるため、全プログラム共通の固定値。
        /// </summary>
        public const string APP_Title = "JalleLio";

        /// <summary>
        /// 起動したプログラムのバージョン
        /// </summary>
        public static string APP_Version => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString();

#if DEBUG
        public const bool bol_Debug = true;
#else
        public const bool bol_Debug = false;
#endif
        public static bool bol_FunctionWatch => bol_Debug;
        public static bool bol_SQL_Console => bol_Debug;
        public static bool bol_ArgsCheck_Console => bol_Debug;
        #endregion//設定 -

        #region - ログ出力 -
        /// <summary>
        /// 標準エラーとデバッグ出力へ1行書く。標準出力はコマンドの結果に使われるため汚さない。
        /// </summary>
        public static void Console_Write(string str_Message, object obj_Detail = null, MethodBase mb = null)
        {
            string str_Line = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") + (mb == null ? "" : fnInfo(mb) + " : ") + str_Message;
            if (obj_Detail is System.Collections.IEnumerable list && !(obj_Detail is string))
                foreach (object item in list) str_Line += "\r\n  " + item;
            else if (obj_Detail != null)
                str_Line += "\r\n  " + obj_Detail;
            Debug.WriteLine(str_Line);
            Console.Error.WriteLine(str_Line);
        }

        public static void Console_Write(Exception ex, MethodBase mb = null) => Console_Write(ex?.Message, ex, mb);

        /// <summary>
        /// 呼び出し元のファイル・行・メソッドと日時を付けた文字列
        /// </summary>
        public static string GetFLDM(string str_Message, [CallerLineNumber] int int_Line = 0, [CallerMemberName] string str_Member = "", [CallerFilePath] string str_File = "")
            => string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}({2}) {3} : {4}", DateTime.Now, Path.GetFileName(str_File.Replace('\\', '/')), int_Line, str_Member, str_Message);

        /// <summary>
        /// GetFLDM の文字列をコンソールへ出力する
        /// </summary>
        public static void DosFLDM(string str_Message, [CallerLineNumber] int int_Line = 0, [CallerMemberName] string str_Member = "", [CallerFilePath] string str_File = "")
            => Console.WriteLine(GetFLDM(str_Message, int_Line, str_Member, str_File));

        /// <summary>
        /// メソッドの表示名 (名前空間.クラス.メソッド)
        /// </summary>
        public static string fnInfo(MethodBase mb) => mb == null ? "" : mb.DeclaringType?.FullName + "." + mb.Name;
        #endregion//ログ出力 -

        #region - 例外を記録して成否を返す -
        public static bool Try(Action _Action, MethodBase mb = null) => Try(_Action, fnInfo(mb));
        public static bool Try(Func<bool> _Func, MethodBase mb = null) => Try(_Func, fnInfo(mb));
        public static bool Try(Action _Action, string str_Name) => Try(() => { _Action(); return true; }, str_Name);

        public static bool Try(Func<bool> _Func, string str_Name)
        {
            try
            {
                return _Func();
            }
            catch (Exception ex)
            {
                Console_Write(str_Name + " : " + ex);
                return false;
            }
        }
        #endregion//例外を記録して成否を返す -
    }
}
