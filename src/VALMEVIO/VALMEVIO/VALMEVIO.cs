/*
 * Groups shared helpers: a static partial class holding delegate types, two enums and a table of
 * command-line strings; a wrapper around StringBuilder that can also insert lines at the front and
 * count characters through the str_1Byte_Only and str_2Byte_Only filters of
 * class_GalveVia_Aggregate; and an argument checker whose methods return false and, when
 * class_Developer_LorviDor.bol_ArgsCheck_Console is set, write a message prefixed with the stored
 * function name. The wrapper keeps its text in one StringBuilder field, which the front-insert
 * methods replace with a new builder instead of editing it. Each checker method stands alone, and
 * the checker keeps no state beyond the name set by its constructor.
 */
using System;
using System.Reflection;
using System.Text;

namespace VALMEVIO
{
    public static partial class class_GalveVia_Aggregate
    {
        /// <summary>
        /// 戻り値のみの汎用デリゲート
        /// </summary>
        public delegate T T_Action<T>();

        // イベント取得用（自身を再帰で渡す）
        private delegate MethodInfo delGetEventsMethod(Type objType, delGetEventsMethod callback);

        // イベントキー取得用（自身を再帰で渡す）
        private delegate FieldInfo delGetKeyField(Type objType, string eventName, delGetKeyField callback);

        // 暦の種類
        private enum e_CalendarType
        {
            /// <summary>
            /// The values are written out, so casting to or from int keeps the same numbers even if
            /// the members are reordered.
            /// </summary>
            OS = 0,
            JP = 1,
            USA = 2,
        }

        // 絞り込みの種類
        public enum e_Narrow
        {
            /// <summary>
            /// The values are fixed at 0 to 2, so stored or cast numbers keep their meaning if
            /// members move.
            /// </summary>
            NumericOnly = 0,
            AlphabetOnly = 1,
            NumericAndAlphabet = 2,
        }

        /// <summary>
        /// コントロールパネル等を開くコマンド
        /// </summary>
        public struct struct_ProcessNames
        {
            /// <summary>
            /// Each constant is a complete command line rather than a path: most run explorer with
            /// shell::: and a braced CLSID, some use control /name with an optional /page, one
            /// calls rundll32 with a .cpl file, and one is a bare program name. Being public const,
            /// the text is compiled into calling assemblies, so callers must be rebuilt after a
            /// change.
            /// </summary>
            public const string strC_ControlPanel_Main = "explorer shell:::{26EE0668-A00A-44D7-9371-BEB064C98683}";
            public const string strC_ControlPanel = "explorer shell:::{5399E694-6CE5-4D6C-8FCE-1D8870FDCBA0}";
            public const string strC_AllTask = "explorer shell:::{ED7BA470-8E54-465E-825C-99712043E01C}";
            public const string strC_ActionCenter = "explorer shell:::{BB64F8A7-BEE7-4E1A-AB8D-7D8273F7FDB6}";
            public const string strC_AutoPlay = "explorer shell:::{9C60DE1E-E5FC-40f4-A487-460851A8D915}";
            public const string strC_BitLockerDriveEncryption = "explorer shell:::{D9EF8727-CAC2-4e60-809E-86F80A666C91}";
            public const string strC_ColorManagement = "explorer shell:::{B2C761C6-29BC-4f19-9251-E6195265BAF1}";
            public const string strC_CredentialManager = "explorer shell:::{1206F5F1-0569-412C-8FEC-3204630DFB70}";
            public const string strC_DateAndTime = "explorer shell:::{E2E7934B-DCE5-43C4-9576-7FE4F75E7480}";
            public const string strC_DefaultPrograms = "explorer shell:::{17CD9488-1228-4B2F-88CE-4298E93E0966}";
            public const string strC_DeviceManager = "explorer shell:::{74246BFC-4C96-11D0-ABEF-0020AF6B0B7A}";
            public const string strC_DevicesAndPrinters = "explorer shell:::{A8A91A66-3A7D-4424-8D24-04E180695C7A}";
            public const string strC_Display = "explorer shell:::{C555438B-3C23-4769-A71F-B6D3D9B6053A}";
            public const string strC_Display_Settings = "control /name Microsoft.Display /page Settings";
            public const string strC_DeskTopIconSetting = "rundll32.exe shell32.dll,Control_RunDLL desk.cpl,,0";
            public const string strC_EaseOfAccessCenter = "explorer shell:::{D555645E-D4F8-4c29-A827-D93C859C4F2A}";
            public const string strC_PPP = "explorer shell:::{F6B6E965-E9B2-444B-9286-10C9152EDBC5}";
            public const string strC_FolderOptions = "explorer shell:::{6DFD7C5C-2451-11d3-A299-00C04F8EF6AF}";
            public const string strC_Fonts = "explorer shell:::{93412589-74D4-4E4E-AD0E-E0CB621440FD}";
            public const string strC_RegionAndLanguage = "explorer shell:::{62D8ED13-C9D0-4CE8-A914-47DD628FB1B0}";
            public const string strC_Sound = "explorer shell:::{F2DDFC82-8F12-4CDD-B7DC-D4FE1425AA4D}";
            public const string strC_SpeechRecognition = "explorer shell:::{58E3C745-D971-4081-9034-86E34B30836A}";
            public const string strC_StorageSpaces = "explorer shell:::{F942C606-0914-47AB-BE56-1321B8035096}";
            public const string strC_System = "explorer shell:::{BB06C0E4-D293-4f75-8A90-CB05B6477EEE}";
            public const string strC_OS_Version = "winver";
            public const string strC_UserAccounts = "explorer shell:::{60632754-C523-4B62-B45C-4172DA012619}";
            public const string strC_WindowsDefender = "explorer shell:::{D8559EB9-20C0-410E-BEDA-7ED416AECC2A}";
            public const string strC_WindowsFirewall = "explorer shell:::{4026492F-2F69-46B8-B9BF-5654FC07E423}";
            public const string strC_WindowsUpdate = "control /name Microsoft.WindowsUpdate";
            public const string strC_Personalization = "explorer shell:::{ED834ED6-4B5A-4bfe-8F11-A626DCB6A921}";
            public const string strC_Personalization_Desktop_BackColor = "control /name Microsoft.Personalization /page pageWallpaper";
            public const string strC_Personalization_Colorization = "control /name Microsoft.Personalization /page pageColorization";
            public const string strC_PowerOptions = "explorer shell:::{025A5937-A6BE-4686-A844-36FE4BEC8B6D}";
            public const string strC_Recovery = "explorer shell:::{9FE63AFD-59CF-4419-9775-ABCC3849F861}";
            public const string strC_ProgramsAndFeatures = "explorer shell:::{7B81BE6A-CE2B-4676-A29E-EB907A5126C5}";
            /// <summary>
            /// Here the /page argument is itself a ::{CLSID} shell path, not a plain page name or
            /// number.
            /// </summary>
            public const string strC_ProgramsAndFeatures_Important = "control /name Microsoft.ProgramsAndFeatures /page ::{D450A8A1-9568-45C7-9C0E-B4F9FB4537BD}";
            public const string strC_NotificationAreaIcons = "explorer shell:::{05D7B0F4-2121-4EFF-BF6B-ED3F69B894D9}";
            public const string strC_NetworkAndSharingCenter = "explorer shell:::{8E908FC9-BECC-40f6-915B-F4CA0E70D03D}";
            public const string strC_Network = "explorer shell:::{992CFFA0-F557-101A-88EC-00DD010CCC48}";
            public const string strC_Mouse = "explorer shell:::{6C8EEC18-8D75-41B2-A177-8831D59D2D50}";
            public const string strC_Keyboard = "explorer shell:::{725BE8F7-668E-4C7B-8F90-46BDB0936430}";
            public const string strC_InternetOptions = "explorer shell:::{A3DD4F92-658A-410F-84FD-6FBBBEF2FFFE}";
            /// <summary>
            /// These six entries differ only in the /page number, 1 through 6.
            /// </summary>
            public const string strC_InternetOptions_Security = "control /name Microsoft.InternetOptions /page 1";
            public const string strC_InternetOptions_Privacy = "control /name Microsoft.InternetOptions /page 2";
            public const string strC_InternetOptions_Contents = "control /name Microsoft.InternetOptions /page 3";
            public const string strC_InternetOptions_Connect = "control /name Microsoft.InternetOptions /page 4";
            public const string strC_InternetOptions_Program = "control /name Microsoft.InternetOptions /page 5";
            public const string strC_InternetOptions_Settings = "control /name Microsoft.InternetOptions /page 6";
            public const string strC_HomeGroup = "explorer shell:::{67CA7650-96E6-4FDD-BB43-A8E774F73A57}";
            public const string strC_IndexingOptions = "explorer shell:::{87D66A43-7B11-4A28-9811-C86EE395ACF7}";
        }
    }

    public class class_Standard_Instance
    {
        /// <summary>
        /// StringBuilder の読替（先頭への追記・バイト数の取得付き）
        /// </summary>
        public class StringBuilder_MR
        {
            /// <summary>
            /// The only state of the wrapper; every AppendTopLine overload assigns a new builder
            /// here, so the instance changes on each of those calls.
            /// </summary>
            private StringBuilder S;

            /// <summary>
            /// The attribute only allows this constructor to be inlined across native-image
            /// boundaries; it does not change what the constructor does.
            /// </summary>
            [System.Runtime.TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            public StringBuilder_MR()
            {
                S = new StringBuilder();
            }

            [System.Runtime.TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            public StringBuilder_MR(int capacity)
            {
                // The capacity is only a starting size: the first AppendTopLine call builds a new
                // builder with default settings.
                S = new StringBuilder(capacity);
            }

            public StringBuilder_MR(string value)
            {
                S = new StringBuilder(value);
            }

            [System.Runtime.TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
            public StringBuilder_MR(string value, int capacity)
            {
                S = new StringBuilder(value, capacity);
            }

            public StringBuilder_MR(int capacity, int maxCapacity)
            {
                // Appending past maxCapacity throws ArgumentOutOfRangeException, but this limit
                // only lasts until the first AppendTopLine call, which builds a new builder
                // without it.
                S = new StringBuilder(capacity, maxCapacity);
            }

            /// <summary>
            /// The finalizer only clears the inner builder; the builder may already have been
            /// finalized, and clearing frees nothing the GC would not reclaim anyway. When a
            /// constructor threw, there is no inner builder to clear.
            /// </summary>
            ~StringBuilder_MR()
            {
                S?.Clear();
            }

            public void Append(string value)
            {
                S.Append(value);
            }

            public void Append(object value)
            {
                // StringBuilder.Append with a null object appends nothing.
                S.Append(value);
            }

            public void Append(string value, params object[] args)
            {
                // The text is formatted before it is appended, so a placeholder index beyond args
                // throws FormatException; e.g. ("{0}-{1}", 3, 4) appends "3-4".
                S.Append(string.Format(value, args));
            }

            public void AppendLine()
            {
                // Ends with Environment.NewLine, whereas the AppendTopLine overloads always insert
                // "\r\n"; the two match only where the system newline is "\r\n".
                S.AppendLine();
            }

            public void AppendLine(string value)
            {
                S.AppendLine(value);
            }

            public void AppendLine(object value)
            {
                // As in Append(object), a null value appends nothing before the line break.
                S.AppendLine(value?.ToString());
            }

            public void AppendLine(string value, params object[] args)
            {
                S.AppendLine(string.Format(value, args));
            }

            // 先頭に改行を追加
            public void AppendTopLine()
            {
                // Copies the whole current text into a new builder, so each call costs time in
                // proportion to the length; e.g. "ab" becomes "\r\nab".
                S = new StringBuilder("\r\n" + S.ToString());
            }

            // 先頭に行を追加
            public void AppendTopLine(string value)
            {
                // Concatenation treats a null value as empty, so then only "\r\n" is put in front;
                // e.g. "x" on "ab" gives "x\r\nab".
                S = new StringBuilder(value + "\r\n" + S.ToString());
            }

            public void AppendTopLine(object value)
            {
                // The value is turned into text with its own ToString before it is joined to the
                // line break and the old content.
                S = new StringBuilder(value.ToString() + "\r\n" + S.ToString());
            }

            public void AppendTopLine(string value, params object[] args)
            {
                // The line break is added to the format before formatting, so the arguments fill
                // only the new first line; e.g. ("{0}:{1}", 1, 2) on "ab" gives "1:2\r\nab".
                S = new StringBuilder(string.Format(value + "\r\n", args) + S.ToString());
            }

            public int Length
            {
                get { return S.Length; }
            }

            // 1バイト文字の数
            public int Length_1byte
            {
                // Builds the full string on every read and returns the length of what
                // str_1Byte_Only returns, so the count is recomputed and costs a full copy each
                // time.
                get { return class_GalveVia_Aggregate.str_1Byte_Only(S.ToString()).Length; }
            }

            // 2バイト文字の数
            public int Length_2byte
            {
                // Like Length_1byte, but counts the result of str_2Byte_Only, again recomputed on
                // each read.
                get { return class_GalveVia_Aggregate.str_2Byte_Only(S.ToString()).Length; }
            }

            public override string ToString()
            {
                return S.ToString();
            }

            public string ToString(int startIndex, int length)
            {
                // Throws ArgumentOutOfRangeException when startIndex plus length runs past Length.
                return S.ToString(startIndex, length);
            }

            public StringBuilder strb
            {
                // Returns the live builder, so edits made through it show in this wrapper, but
                // only until the next AppendTopLine call replaces the field with a new builder.
                get { return S; }
            }
        }
    }

    /// <summary>
    /// 引数チェック（不正な場合はログ出力して false）
    /// </summary>
    public class class_ArgsCheck
    {
        /// <summary>
        /// Put in front of every message these checks write; it is public, so it can be changed
        /// after construction.
        /// </summary>
        public string str_fnName;

        public class_ArgsCheck(string _str_fnName)
        {
            str_fnName = _str_fnName;
        }

        public class_ArgsCheck(MethodBase TryName)
        {
            // The name is derived from the MethodBase by class_Developer_LorviDor.fnInfo rather
            // than passed in as text.
            str_fnName = class_Developer_LorviDor.fnInfo(TryName);
        }

        // 引数が null " " any
        public bool bol_check(params object[] objA_Target)
        {
            // Stops at the first argument that is null or whose ToString is empty and returns true
            // when no arguments are given. Numbers pass because 0.ToString() is "0", and
            // whitespace such as " " passes here, unlike in bol_stringA_check; e.g. ("a", 0, "")
            // returns false on the third argument.
            foreach (object obj_Target in objA_Target)
            {
                if (obj_Target == null)
                {
                    if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が null");
                    return false;
                }

                if (obj_Target.ToString() == "")
                {
                    if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が 空欄");
                    return false;
                }
            }

            return true;
        }

        public bool bol_string_check(string str_Target)
        {
            // Only null and "" fail here; a whitespace-only string such as " " passes.
            if (str_Target is null)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : [string]null");
                return false;
            }

            if (str_Target == "")
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : [string]空欄");
                return false;
            }

            return true;
        }

        public bool bol_stringA_check(string[] strA_Target)
        {
            // An empty array fails straight away.
            if (strA_Target.Length == 0)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数なし");
                return false;
            }

            foreach (string str_Target in strA_Target)
            {
                // タブ以降はチェックしない
                if (str_Target == "\t")
                {
                    break;
                }

                if (str_Target is null)
                {
                    if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が null");
                    return false;
                }

                if (str_Target == "")
                {
                    if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が 空欄");
                    return false;
                }

                // Runs after the null and empty tests, so only strings made entirely of whitespace
                // reach it; e.g. "  " returns false with its own message.
                if (string.IsNullOrWhiteSpace(str_Target))
                {
                    if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の文字列 が 空白のみ");
                    return false;
                }
            }

            return true;
        }

        public bool bol_byteA_check(byte[] byteA_Target)
        {
            if (byteA_Target == null)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のbyte[] が null");
                return false;
            }

            if (byteA_Target.Length == 0)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のbyte[] が 空");
                return false;
            }

            return true;
        }

        public bool bol_File_check(string str_Path)
        {
            // File.Exists returns false, without throwing, for null, empty or invalid paths, for a
            // directory and when access is denied, so all of those fail here.
            if (!System.IO.File.Exists(str_Path))
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数がファイルではない \r\n[" + str_Path + "]");
                return false;
            }

            return true;
        }

        public bool bol_Directory_check(string str_Path)
        {
            // Directory.Exists returns false for null, invalid paths, a file and inaccessible
            // paths, so those fail here too.
            if (!System.IO.Directory.Exists(str_Path))
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数がフォルダではない \r\n[" + str_Path + "]");
                return false;
            }

            return true;
        }

        public bool bol_DataTable_check(System.Data.DataTable dttb_Target)
        {
            if (dttb_Target == null)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のDataTableがnull");
                return false;
            }

            // Only the row count is tested; a table with rows but no columns still passes.
            if (dttb_Target.Rows.Count == 0)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のDataTableの行数が 0");
                return false;
            }

            return true;
        }

        public bool bol_DataTable_n_check(System.Data.DataTable dttb_Target)
        {
            // Unlike bol_DataTable_check, a table with no rows passes; only null fails.
            if (dttb_Target == null)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数のDataTableがnull");
                return false;
            }

            return true;
        }

        public bool bol_int_minus_check(int int_Target)
        {
            // Zero passes; only values below zero fail.
            if (int_Target < 0)
            {
                if (class_Developer_LorviDor.bol_ArgsCheck_Console) class_Developer_LorviDor.Console_Write(str_fnName + " : 引数の int が 0未満(-1以下)");
                return false;
            }

            return true;
        }
    }
}
