/*
 * Static maintenance helpers for an installed client: they build database connection strings from
 * an ini file or encrypted key files, rewrite ini files with folders under the registry install
 * path, manage shortcuts and the processes listed in a local Access kill list, and rebuild the
 * certificate tables from key files. Most methods create their own class_SQL from
 * p_str_Local_JalleLio_ConnectionString and read paths from class_Path_And_Name, so they share no
 * fields and can be called in any order. Many paths are built by appending folder names straight
 * onto InstallPath, which therefore has to end with a backslash. The certificate routines empty
 * 証明書M, register certificates again from KEYMANAGE, point 自社M and 他社M at the new MIDs, and set the
 * ID管理 counter to the highest MID used. A nested class holds text tools that scan VB6 source
 * folders and write reports to the desktop.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Text;

namespace ValdaLor
{
    public static class class_Share
    {
        /// <summary>
        /// ローカルDB接続文字列
        /// </summary>
        public static string p_str_Local_JalleLio_ConnectionString
        {
            get
            {
                // The DATABASE section of the main ini supplies server, database and user name.
                // The stored password goes through str_Decryption_S before it is placed in the
                // connection string. The ini is opened again on every read of this property, so an
                // edited value takes effect on the next call without a restart.
                VALMEVIO.class_ini ini = new VALMEVIO.class_ini(class_Path_And_Name.Ini.SyvoTro, "DATABASE");
                // This getter has no catch, unlike the two properties below. Whatever the ini
                // reader or the decryption raises reaches the caller, and every class_SQL built
                // from this property depends on it.
                return VALMEVIO.class_SQL.str_SQL_Server_ConnectionString(ini.str_getValue("SERVER_NAME"), ini.str_getValue("DB_NAME"), ini.str_getValue("USER_NAME"), class_JalleLio_DLL_Declare.str_Decryption_S(ini.str_getValue("PASSWORD")), 30, null);
            }
        }

        /// <summary>
        /// クラウドDB接続文字列
        /// </summary>
        public static string p_str_Cloud_JalleLio_ConnectionString
        {
            get
            {
                try
                {
                    // Only the first line of the key file is used, and any later lines are
                    // ignored. The reader is disposed as soon as the decrypted text is returned.
                    using (StreamReader sr = new StreamReader(class_Path_And_Name.Mak.SyvoTro))
                    {
                        // The file's first line is decrypted with a passphrase and 1000
                        // iterations. A read or decrypt error is logged and gives null.
                        return new VALMEVIO.class_Decrypt_FromByteOrBase64String_ToPlainText(sr.ReadLine(), null).Rijndael(null, Encoding.UTF8.GetBytes("<MAK_PASSPHRASE>"), 1000);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is written to the developer console only. The caller sees
                    // nothing but the null below.
                    VALMEVIO.class_Developer_LorviDor.Console_Write(ex);
                    // Callers get null, not an exception, so they must test for it before they
                    // build a connection from the result.
                    return null;
                }
            }
        }

        /// <summary>
        /// LMIS接続文字列
        /// </summary>
        public static string p_str_Local_LMIS_ConnectionString
        {
            get
            {
                try
                {
                    // The same decryption scheme as the cloud string, with the same passphrase and
                    // iteration count, applied to the first line of the LMIS key file.
                    using (StreamReader sr = new StreamReader(class_Path_And_Name.Mak.LMIS))
                    {
                        return new VALMEVIO.class_Decrypt_FromByteOrBase64String_ToPlainText(sr.ReadLine(), null).Rijndael(null, Encoding.UTF8.GetBytes("<MAK_PASSPHRASE>"), 1000);
                    }
                }
                catch (Exception ex)
                {
                    VALMEVIO.class_Developer_LorviDor.Console_Write(ex);
                    return null;
                }
            }
        }

        public static bool bol_SetCurrentDirectory()
        {
            // A registry value that fails the argument check ends the method with false and a
            // logged message, before the folder is tested at all.
            if (!new VALMEVIO.class_ArgsCheck("bol_SetCurrentDirectory").bol_string_check(class_Path_And_Name.GetRegistory.JalleLio.InstallPath))
            {
                VALMEVIO.class_Developer_LorviDor.Console_Write("bol_SetCurrentDirectory \r\n カレントディレクトリ設定失敗(レジストリ不正)");
                return false;
            }

            // The registry path is checked with its trailing backslash removed. The value stored
            // as the current directory keeps it.
            if (!Directory.Exists(class_Path_And_Name.GetRegistory.JalleLio.InstallPath.TrimEnd('\\')))
            {
                // The logged path is the trimmed form, the same one that Directory.Exists was
                // given.
                VALMEVIO.class_Developer_LorviDor.Console_Write("bol_SetCurrentDirectory \r\n カレントディレクトリ設定失敗(参照先無し) \r\n " + class_Path_And_Name.GetRegistory.JalleLio.InstallPath.TrimEnd('\\'));
                return false;
            }

            // The shared p_CurrentDirectory gets the untrimmed registry value. fn_SendCompleteMail
            // sets it the same way, and DropCreateIndex_IX_20170807 calls this method first and
            // stops at once when it returns false.
            VALMEVIO.class_GalveVia_Aggregate.p_CurrentDirectory = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;
            return true;
        }

        public static void fn_RalsarenLimit_Create()
        {
            try
            {
                // An existing limit file is left untouched.
                if (!File.Exists(class_Path_And_Name.Ini.CensLimit))
                {
                    // The writer opens in overwrite mode, but the existence test above means it
                    // only ever creates a new file. The file gets one LIMIT section with two keys,
                    // each set to 1.
                    using (StreamWriter sw = new StreamWriter(class_Path_And_Name.Ini.CensLimit, false))
                    {
                        sw.WriteLine("[LIMIT]");
                        sw.WriteLine("BackUp=1");
                        sw.WriteLine("BukkenDisp=1");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and then dropped. The caller cannot tell whether the limit
                // file now exists.
                VALMEVIO.class_Developer_LorviDor.Console_Write("fn_RalsarenLimit_Create", ex);
            }
        }

        public static void fn_RalsarenLimit_Delete()
        {
            // The delete helper runs only when the limit file exists, so calling this method with
            // no file present does nothing.
            if (File.Exists(class_Path_And_Name.Ini.CensLimit)) VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(class_Path_And_Name.Ini.CensLimit, false, true, false);
        }

        /// <summary>
        /// 各iniファイルのマージとパス設定
        /// </summary>
        public static void fn_set_ini()
        {
            // These two locals tell str_Merge how to read each of its arguments: the first as ini
            // text and the second as the path of a file on disk.
            VALMEVIO.class_ini.e_ArgsType content = VALMEVIO.class_ini.e_ArgsType.Content;
            VALMEVIO.class_ini.e_ArgsType filePath = VALMEVIO.class_ini.e_ArgsType.FilePath;
            // Built-in ini content is merged into each file on disk, with sections sorted. The
            // path values set below overwrite whatever the merge left.
            VALMEVIO.class_ini.str_Merge(class_Rsources.str_CinetAPI_ini, content, class_Path_And_Name.Ini.CinetAPI, filePath, VALMEVIO.class_ini.e_SortType.Section);
            VALMEVIO.class_ini.str_Merge(class_Rsources.str_CONTRACT_EDITRL_ini, content, class_Path_And_Name.Ini.CONTRACT_EDITRL, filePath, VALMEVIO.class_ini.e_SortType.Section);
            VALMEVIO.class_ini.str_Merge(class_Rsources.str_CONTRACT_RSMail_ini, content, class_Path_And_Name.Ini.CONTRACT_RSMail, filePath, VALMEVIO.class_ini.e_SortType.Section);
            VALMEVIO.class_ini.str_Merge(class_Rsources.str_EDITRL_ini, content, class_Path_And_Name.Ini.EDITRL, filePath, VALMEVIO.class_ini.e_SortType.Section);
            VALMEVIO.class_ini.str_Merge(class_Rsources.str_SyvoTro_ini, content, class_Path_And_Name.Ini.SyvoTro, filePath, VALMEVIO.class_ini.e_SortType.Section);
            VALMEVIO.class_ini.str_Merge(class_Rsources.str_MSDE_DBTOOL_ini, content, class_Path_And_Name.Ini.MSDE_DBTOOL, filePath, VALMEVIO.class_ini.e_SortType.Section);
            VALMEVIO.class_ini.str_Merge(class_Rsources.str_RSMail_ini, content, class_Path_And_Name.Ini.RSMail, filePath, VALMEVIO.class_ini.e_SortType.Section);

            // installPath is read from the registry once, and every value written below is derived
            // from it.
            string installPath = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;
            // The ini object starts with no file and no section. Each block below points
            // p_str_ini_FullPath at another file and passes section, key and value to fn_setValue
            // explicitly.
            VALMEVIO.class_ini ini = new VALMEVIO.class_ini("", null);

            ini.p_str_ini_FullPath = class_Path_And_Name.Ini.SyvoTro;
            // installPath is expected to end with a backslash, so plain concatenation gives
            // "C:\\X\\EasyEDI". Only the PATH and WorkFolder values have it trimmed.
            ini.fn_setValue("JALLELIO", "PATH", installPath.TrimEnd('\\'));
            // SENDROOT and the Temp-based folders below carry no trailing separator, because
            // installPath supplies the one before the folder name.
            ini.fn_setValue("JALLELIO", "SENDROOT", installPath + "EasyEDI");
            ini.fn_setValue("JALLELIO", "GENPONRIREKIOUTPATH", installPath + "原本アクセス履歴");
            ini.fn_setValue("GIJYUTU", "PATH", installPath + "技術資料");

            // The mail ini gets its send, receive and cmdb folders under the install path, and its
            // key store and log folders in KEYMANAGE and CONTLOG.
            ini.p_str_ini_FullPath = class_Path_And_Name.Ini.RSMail;
            ini.fn_setValue("folder", "SendFolder", installPath + "Temp\\SendMail");
            ini.fn_setValue("folder", "ReceiveFolder", installPath + "Temp\\RecvMail");
            ini.fn_setValue("folder", "CmdbFolder", installPath + "_swpkiadk\\cmdb");
            ini.fn_setValue("folder", "WorkFolder", installPath.TrimEnd('\\'));
            ini.fn_setValue("keymanage", "KeyRoot", installPath + "KEYMANAGE");
            ini.fn_setValue("keymanage", "LogDir", installPath + "CONTLOG");
            ini.fn_setValue("JALLELIO", "EasyEDIPath", installPath + "EasyEDI");

            // The CinetAPI root is the same EasyEDI folder that SENDROOT and EasyEDIPath point at.
            ini.p_str_ini_FullPath = class_Path_And_Name.Ini.CinetAPI;
            ini.fn_setValue("Folder", "RootPath", installPath + "EasyEDI");

            // The contract mail ini receives only these two values. Its other keys keep whatever
            // the merge above left in place.
            ini.p_str_ini_FullPath = class_Path_And_Name.Ini.CONTRACT_RSMail;
            ini.fn_setValue("folder", "ReceiveFolder", installPath + "Temp\\RecvMail");
            ini.fn_setValue("keymanage", "LogDir", installPath + "CONTLOG");

            // i is 0 for the main EDI ini and 1 for the contract EDI ini. The keys and the Temp
            // paths are the same in both files; only the ETRADE folder differs.
            for (int i = 0; i <= 1; i++)
            {
                ini.p_str_ini_FullPath = i == 0 ? class_Path_And_Name.Ini.EDITRL : class_Path_And_Name.Ini.CONTRACT_EDITRL;
                // The same keys are written to two files. Pass 0 points them at ETRADE and pass 1
                // at CONTRACT\\ETRADE, and every path is wrapped in double quotes.
                foreach (string key in new string[] { "OWN", "USR", "SMC", "TPC", "PIC", "PICLIST", "PICHEAD" }) ini.fn_setValue("DIRECTORY", key, VALMEVIO.class_GalveVia_Aggregate.str_DoubleQuart(installPath + (i == 0 ? "ETRADE" : "CONTRACT\\ETRADE")));
                // These five working keys all point at one Temp folder in both files, whichever
                // pass is running.
                foreach (string key in new string[] { "ACKNOWLEDGE", "LOCAL", "STANDARD", "STAT", "WORK" }) ini.fn_setValue("DIRECTORY", key, VALMEVIO.class_GalveVia_Aggregate.str_DoubleQuart(installPath + "Temp"));
                // LOG is the only key that names the Logfile subfolder, and it is the same in both
                // files.
                ini.fn_setValue("DIRECTORY", "LOG", VALMEVIO.class_GalveVia_Aggregate.str_DoubleQuart(installPath + "Temp\\Logfile"));
            }
        }

        /// <summary>
        /// 新着メールチェック用iniの作成
        /// </summary>
        public static void fn_set_ini_mail()
        {
            // Deleting the old file and then writing a fresh one below throws away every value an
            // earlier run left, the own-company and OComp sections included.
            VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(class_Path_And_Name.Ini.MailCheck, false, true, false);
            // The file is recreated empty in code page 932 before the merge, so the merge always
            // starts from the built-in content.
            using (StreamWriter sw = new StreamWriter(class_Path_And_Name.GetRegistory.JalleLio.InstallPath + "MailCheck.ini", false, Encoding.GetEncoding(932)))
            {
                sw.WriteLine();
            }

            VALMEVIO.class_ini.str_Merge(class_Rsources.str_MailCheck_ini, VALMEVIO.class_ini.e_ArgsType.Content, class_Path_And_Name.Ini.MailCheck, VALMEVIO.class_ini.e_ArgsType.FilePath, VALMEVIO.class_ini.e_SortType.Section);

            // One class_SQL object serves both queries. Init_SQL is called before each statement
            // is assembled from the p_str_SQL pieces.
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
            // The ini object is bound to the MComp1 section, so the two-argument fn_setValue calls
            // below write there until p_str_Section is changed near the end.
            VALMEVIO.class_ini ini = new VALMEVIO.class_ini(class_Path_And_Name.Ini.MailCheck, "MComp1");

            // 自社
            sql.Init_SQL();
            // Each assignment to p_str_SQL supplies the next fragment of the statement, so the
            // fragments must stay in this order.
            sql.p_str_SQL = "select";
            sql.p_str_SQL = " 自社名,";
            // The receive and send server columns are swapped on purpose through the aliases.
            // PopServer below receives the value stored as 送信サーバー.
            sql.p_str_SQL = " 受信サーバー as 送信サーバー,";
            sql.p_str_SQL = " 送信サーバー as 受信サーバー,";
            sql.p_str_SQL = " 受信ポート,";
            sql.p_str_SQL = " メールアカウント,";
            sql.p_str_SQL = " メールパスワード,";
            sql.p_str_SQL = " 自社メールアドレス";
            sql.p_str_SQL = "from";
            sql.p_str_SQL = " 自社M";
            sql.p_str_SQL = "where";
            // Company code 0 is excluded here and in every other 自社M query in this class, and rows
            // marked as deleted are also left out of this one.
            sql.p_str_SQL = "  自社ＣＤ <> '0'";
            sql.p_str_SQL = " and";
            sql.p_str_SQL = "  削除区分 = '0'";
            // A null table, for instance when the query fails, skips the own-company section and
            // makes MCompCount 0.
            DataTable jisha = sql.dttb_SQL_Select(null);

            // Own-company values are written only when exactly one active row exists.
            if (jisha != null && jisha.Rows.Count == 1)
            {
                // value reads one column of the single row, converts it with ToStr and trims the
                // surrounding spaces.
                Func<string, string> value = s => VALMEVIO.class_GalveVia_Aggregate.ToStr(jisha.Rows[0][s], null).Trim();
                ini.fn_setValue("Name", value("自社名"));
                ini.fn_setValue("Address", value("自社メールアドレス"));
                ini.fn_setValue("PopServer", value("受信サーバー"));
                ini.fn_setValue("Account", value("メールアカウント"));
                ini.fn_setValue("Password", value("メールパスワード"));
            }

            // 他社
            foreach (string section in ini.strA_getSectionList()) if (section.IndexOf("OComp") >= 0) ini.fn_Section_Delete(section);

            // The OComp sections were removed just before this query, so a shorter 他社M list leaves
            // no stale sections behind. That removal matches by substring, so any section whose
            // name contains OComp is deleted.
            sql.Init_SQL();
            sql.p_str_SQL = "select";
            sql.p_str_SQL = " *";
            sql.p_str_SQL = "from";
            sql.p_str_SQL = " 他社M";
            sql.p_str_SQL = "where";
            sql.p_str_SQL = "  他社CD <> '0'";
            sql.p_str_SQL = " and";
            sql.p_str_SQL = "  削除区分 = '0'";
            sql.p_str_SQL = "order by";
            sql.p_str_SQL = " 他社CD";
            // Rows come back ordered by 他社CD, and that order fixes the OComp numbering.
            DataTable tasha = sql.dttb_SQL_Select(null);

            if (tasha != null)
            {
                // Sections are numbered from 1 in query order, so three rows give OComp1, OComp2
                // and OComp3, and OCompCount below becomes 3.
                for (int i = 0; i < tasha.Rows.Count; i++)
                {
                    // ToString is used directly here, so a DBNull name or address is written as an
                    // empty string, and the values are not trimmed as the own-company values are.
                    ini.fn_setValue("OComp" + (i + 1).ToString(), "Name", tasha.Rows[i]["他社名"].ToString());
                    ini.fn_setValue("OComp" + (i + 1).ToString(), "Address", tasha.Rows[i]["他社メールアドレス"].ToString());
                }
            }

            // From here on, the two-argument fn_setValue writes into the MailCheck section and no
            // longer into MComp1.
            ini.p_str_Section = "MailCheck";
            // The count is the number of rows found, even when the own-company section was not
            // written because that count was not one.
            ini.fn_setValue("MCompCount", jisha != null ? jisha.Rows.Count.ToString() : "0");
            ini.fn_setValue("OCompCount", tasha != null ? tasha.Rows.Count.ToString() : "0");
        }

        public static void fn_MoveFileDataComplete_CreateFile()
        {
            // If the logs folder cannot be created, the method returns without writing the marker
            // and without reporting anything.
            if (VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(class_Path_And_Name.Dir.logs, true))
            {
                // The marker file has no extension. Dir.logs is concatenated directly, so it has
                // to end with a separator.
                string path = class_Path_And_Name.Dir.logs + "MoveFileDataComplete_CreateFile";
                // Deleting first means the append-mode writer below always starts from an empty
                // file, so the marker holds exactly one line.
                if (File.Exists(path)) File.Delete(path);

                // The marker is written in UTF-32, and anything that reads it has to use the same
                // encoding.
                using (StreamWriter sw = new StreamWriter(path, true, Encoding.UTF32))
                {
                    sw.WriteLine(VALMEVIO.class_Developer_LorviDor.GetFLDM("このファイルは「SYVOTRO_M_WRAPPER.exe」によって作成されました。"));
                }
            }
        }

        /// <summary>
        /// 年度Mの登録
        /// </summary>
        public static bool bol_Insert_NendoM(int int_Year, int int_StartMonth, int int_Add = 4)
        {
            // The whole body runs inside class_Developer_LorviDor.Try, and the bool that Try
            // returns is the method's result. The loop has no error handling of its own.
            return VALMEVIO.class_Developer_LorviDor.Try(() =>
            {
                VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
                // The first new ID is the stored counter plus one. Each loop writes the row and
                // then stores that ID as the counter, so the counter always equals the last ID
                // used.
                int? id = sql.SQL_Result_OneCell<int>("select IDカウンタ + 1 from ID管理 where テーブル名称 = '年度M'");

                // int_Add consecutive fiscal years are added, starting at int_Year. The default
                // adds four.
                for (int i = 1; i <= int_Add; i++)
                {
                    // Every pass queues all the columns again with their SQL types.
                    // Insert_Update_from with a null condition then writes them to 年度M as a new
                    // row.
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "LorviDor", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "ValdaLor", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新カウンタ", 0, System.Data.SqlDbType.SmallInt);
                    sql.Insert_Update("削除区分", "0", System.Data.SqlDbType.Char);
                    // 年度ID takes the counter value reserved for this pass. The ID管理 update further
                    // down records it as the last ID used.
                    sql.Insert_Update("年度ID", id, System.Data.SqlDbType.Int);
                    // 年度名称 is the year number itself, for example 2020, passed to a Char column.
                    sql.Insert_Update("年度名称", int_Year, System.Data.SqlDbType.Char);
                    // The fiscal year starts on day 1 of int_StartMonth. Start month 4 in 2020
                    // gives 1 April 2020.
                    sql.Insert_Update("年度From", new DateTime(int_Year, int_StartMonth, 1), System.Data.SqlDbType.DateTime);
                    // 年度To is the last day of the month before the start month, one year on. Start
                    // month 4 of 2020 gives a To date at the end of March 2021. Start month 1
                    // gives the end of December of the same year.
                    sql.Insert_Update("年度To", VALMEVIO.class_GalveVia_Aggregate.dtt_End_Of_Month(new DateTime(int_StartMonth == 1 ? int_Year : int_Year + 1, int_StartMonth == 1 ? 12 : int_StartMonth - 1, 1)), System.Data.SqlDbType.DateTime);
                    sql.Insert_Update_from("年度M", null, true);

                    // The counter is written back inside the loop after each row, so a failure
                    // part-way leaves ID管理 matching the rows already inserted.
                    sql.Insert_Update("IDカウンタ", id, System.Data.SqlDbType.Int);
                    sql.Insert_Update_from("ID管理", "テーブル名称 = '年度M'", true);

                    // A dot is printed per inserted year as progress, unless the debug flag is
                    // set.
                    if (!VALMEVIO.class_Developer_LorviDor.bol_Debug) Console.Write(".");

                    // The next pass uses the next ID. With a stored counter of 10 and int_Add of
                    // 4, IDs 11 to 14 are written and the counter ends at 14.
                    id = id + 1;
                    int_Year++;
                }
            }, "bol_Insert_NendoM");
        }

        /// <summary>
        /// ショートカット削除とタスク終了
        /// </summary>
        public static void fn_DelShortcut_and_taskkill()
        {
            // Processes flagged as task apps in the kill list are ended first, before any of their
            // shortcuts are removed.
            fn_KILL_JalleLioAPP("task_app", true);

            // The helper deletes one named entry in the all-users Programs menu folder. Its bool
            // result is only printed.
            Func<string, bool> deleteCommonPrograms = name => VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), name), false, true, false);
            Console.WriteLine("CommonPrograms 1 : {0}", deleteCommonPrograms("JalleLio"));
            Console.WriteLine("CommonPrograms 2 : {0}", deleteCommonPrograms("JalleLio"));

            // Each int_DeleteLnkShortCut call gets a folder and the install path, and its integer
            // result is printed. [A] is the all-users folder and [U] the current user's, for both
            // startup and desktop.
            Console.WriteLine("[A]Startup : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup_AllUsers, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());
            Console.WriteLine("[U]Startup : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());
            Console.WriteLine("[A]Desktop lnk : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop_AllUsers, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());
            Console.WriteLine("[U]Desktop lnk : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());

            // The URL shortcut is matched on the part from "//" on, so http and https variants of
            // the same address are both removed.
            string url = class_Path_And_Name.GetMakContent.Remote.Substring(class_Path_And_Name.GetMakContent.Remote.IndexOf("//"));
            Console.WriteLine("[A]Desktop url : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteUrlShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop_AllUsers, url).ToString());
            Console.WriteLine("[U]Desktop url : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteUrlShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop, url).ToString());

            url = "support.example/remote";
            // A second fixed address is removed from both desktops the same way. Its printed
            // counts come from int_DeleteUrlShortCut.
            Console.WriteLine("[A]url : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteUrlShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop_AllUsers, url).ToString());
            Console.WriteLine("[U]url : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteUrlShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop, url).ToString());

            // The simulated F5 refreshes the desktop so deleted icons disappear at once.
            VALMEVIO.class_Standard_Win32API.fn_Desktop_PressKey_F5();
        }

        public static void fn_set_shortcut_ProgramFolder()
        {
            // All the work runs inside Try. The bool it returns decides whether Success. or
            // Failure. is printed, and nothing else is returned to the caller.
            if (VALMEVIO.class_Developer_LorviDor.Try(() =>
            {
                Func<string, bool> deleteCommonPrograms = name => VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), name), false, true, false);
                Console.WriteLine("CommonPrograms 1 : {0}", deleteCommonPrograms("JalleLio"));
                Console.WriteLine("CommonPrograms 2 : {0}", deleteCommonPrograms("JalleLio"));

                // The result of bol_CreateDirectory is only printed, but the enumeration below
                // needs the folder to exist.
                Console.WriteLine("CreateDir : {0}", VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(class_Path_And_Name.Dir.ProgramFolder, true));
                Console.WriteLine("[P] → " + class_Path_And_Name.Dir.ProgramFolder);

                // Only files at the top level of the program folder are cleared before the
                // shortcuts are recreated.
                foreach (string file in Directory.EnumerateFiles(class_Path_And_Name.Dir.ProgramFolder, "*.*", SearchOption.TopDirectoryOnly))
                {
                    VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(file, false, true, false);
                }

                // ProgramFolder is concatenated with each shortcut name, so it has to end with a
                // separator. The launcher and the manual get .lnk shortcuts, and the remote
                // service a .url file.
                VALMEVIO.class_GalveVia_Aggregate.fn_CreateLnkShortCut(class_Path_And_Name.Dir.ProgramFolder + "JalleLio.lnk", class_Path_And_Name.Exe.SYVOTRO_R_LAUNCHER, null);
                VALMEVIO.class_GalveVia_Aggregate.fn_CreateLnkShortCut(class_Path_And_Name.Dir.ProgramFolder + "操作ガイド.lnk", class_Path_And_Name.Pdf.Manual, null);
                VALMEVIO.class_GalveVia_Aggregate.bol_CreateUrlShortCut(class_Path_And_Name.Dir.ProgramFolder + "遠隔サポートサービス.url", class_Path_And_Name.GetMakContent.Remote);
            }, "ProgramFolder"))
            {
                Console.WriteLine("Success.");
                return;
            }
            Console.WriteLine("Failure.");
        }

        public static void fn_set_shortcut_Startup()
        {
            if (VALMEVIO.class_Developer_LorviDor.Try(() =>
            {
                // The startup folders are cleared first, using the install path in the delete
                // calls, and the new shortcuts are created afterwards, so a rerun does not leave a
                // second set behind.
                Console.WriteLine("[A] → " + VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup_AllUsers);
                Console.WriteLine("[A]Startup : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup_AllUsers, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());
                Console.WriteLine("[U] → " + VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup);
                Console.WriteLine("[U]Startup : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());
                // A third delete call uses a fixed relative path fragment, not the install path,
                // against the all-users startup folder.
                Console.WriteLine("[旧]ServiceManager : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup_AllUsers, "80\\Tools\\Binn\\sqlmangr.exe").ToString());

                // The three new shortcuts go only into the current user's startup folder, although
                // the deletes above covered both the all-users and the user folders.
                VALMEVIO.class_GalveVia_Aggregate.fn_CreateLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup + "自動改ざんチェック.lnk", class_Path_And_Name.Exe.ENCRT_C_AUTOALTERCHECK, null);
                VALMEVIO.class_GalveVia_Aggregate.fn_CreateLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup + "スケジュールバックアップ.lnk", class_Path_And_Name.Exe.SCHEDULEBACKUP, null);
                // The mail check shortcut gets the install folder, without its trailing backslash,
                // as its extra argument.
                VALMEVIO.class_GalveVia_Aggregate.fn_CreateLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_Startup + "新着メールチェック.lnk", class_Path_And_Name.Exe.EnCnt_MailCheck, class_Path_And_Name.GetRegistory.JalleLio.InstallPath.TrimEnd('\\'));
            }, "Startup"))
            {
                Console.WriteLine("Success.");
                return;
            }
            Console.WriteLine("Failure.");
        }

        public static void fn_set_shortcut_Desktop()
        {
            if (VALMEVIO.class_Developer_LorviDor.Try(() =>
            {
                // Remote must contain "//". The text from there on is the match used for the .url
                // deletes below.
                string url = class_Path_And_Name.GetMakContent.Remote.Substring(class_Path_And_Name.GetMakContent.Remote.IndexOf("//"));

                Console.WriteLine("[A] → " + VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop_AllUsers);
                Console.WriteLine("[A]lnk : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop_AllUsers, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());
                Console.WriteLine("[A] → " + VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop_AllUsers);
                Console.WriteLine("[A]url : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteUrlShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop_AllUsers, url).ToString());
                Console.WriteLine("[U] → " + VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop);
                Console.WriteLine("[U]lnk : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop, class_Path_And_Name.GetRegistory.JalleLio.InstallPath).ToString());
                Console.WriteLine("[U] → " + VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop);
                Console.WriteLine("[U]url : " + VALMEVIO.class_GalveVia_Aggregate.int_DeleteUrlShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop, url).ToString());

                // New shortcuts go to the current user's desktop only; the all-users desktop is
                // only cleaned. The launcher and manual shortcut names are the same as in the
                // Programs folder.
                VALMEVIO.class_GalveVia_Aggregate.fn_CreateLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "JalleLio.lnk", class_Path_And_Name.Exe.SYVOTRO_R_LAUNCHER, null);
                VALMEVIO.class_GalveVia_Aggregate.fn_CreateLnkShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "操作ガイド.lnk", class_Path_And_Name.Pdf.Manual, null);
                VALMEVIO.class_GalveVia_Aggregate.bol_CreateUrlShortCut(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "(JalleLio)遠隔サポートサービス.url", class_Path_And_Name.GetMakContent.Remote);
                // The desktop is refreshed after the new icons are created, so they appear without
                // any further user action.
                VALMEVIO.class_Standard_Win32API.fn_Desktop_PressKey_F5();
            }, "Desktop"))
            {
                Console.WriteLine("Success.");
                return;
            }
            Console.WriteLine("Failure.");
        }

        public static string str_ssp_adduser()
        {
            // The stored procedure is called with three identical arguments.
            string query = "exec SSP_AddUser 'JALLELIO', 'JALLELIO', 'JALLELIO'";
            // The ini is found through Environment.CurrentDirectory, not Ini.SyvoTro, so the
            // process's current directory must already be the install folder.
            VALMEVIO.class_ini ini = new VALMEVIO.class_ini(Environment.CurrentDirectory + "\\SyvoTro.ini", "DATABASE");
            // Only server and database come from the ini's DATABASE section; the login passed here
            // does not.
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(VALMEVIO.class_SQL.str_SQL_Server_ConnectionString(ini.str_getValue("SERVER_NAME"), ini.str_getValue("DB_NAME"), "sa", "<SA_PASSWORD>", 30, null), 30);
            sql.bol_SQL(query);
            // The caller gets the current time, a blank line and p_str_Error. A run with no error
            // text shows only the time.
            return DateTime.Now.ToString() + "\r\n\r\n" + sql.p_str_Error;
        }

        public static void fn_EXPfileNameConv()
        {
            string extExp = ".EXP";
            string extTxt = ".txt";
            // The search starts at the process's current directory and includes every subfolder.
            // The list file is written into that same starting directory.
            string path = Directory.GetCurrentDirectory();
            string[] files = Directory.GetFiles(path, "*" + extExp, SearchOption.AllDirectories);
            int count = files.Length;
            // From here on, path is the name of the output list and no longer the search root.
            path = path + "\\●CI-NET原本Sort" + extTxt;

            int no = 0;
            // The array has one slot per file found. A slot that no file number fills stays null,
            // and WriteLine then writes an empty line for it.
            string[] sorted = new string[count];
            for (int i = 0; i < count; i++)
            {
                // Characters 4-8 of each .EXP name are read as a 1-based number and used as the
                // slot. "ABC00012.EXP" goes to slot 12, and a number above the file count is
                // outside the array.
                no = int.Parse(VALMEVIO.class_GalveVia_Aggregate.Mid(Path.GetFileName(files[i]), 4, 5));
                // The entry is rebuilt as the first three characters, the number padded to five
                // digits and .EXP. "ABC00012.EXP" keeps its name and lands in slot 12, index 11.
                sorted[no - 1] = VALMEVIO.class_GalveVia_Aggregate.Left(Path.GetFileName(files[i]), 3) + no.ToString("00000") + extExp;
            }

            // The list is written in Shift_JIS and comes out in numeric order, because each slot
            // index is the file's number.
            using (StreamWriter sw = new StreamWriter(path, false, Encoding.GetEncoding("Shift_JIS")))
            {
                foreach (string line in sorted) sw.WriteLine(line);
            }
        }

        public static void fn_GetRegistryList()
        {
            // Prints every registry-backed path value, including the two SecureWare entries that
            // IsRegistryReady does not check.
            Console.WriteLine("JalleLio.InstallPath:{0}", class_Path_And_Name.GetRegistory.JalleLio.InstallPath);
            Console.WriteLine("JalleLio.ProgramFolder:{0}", class_Path_And_Name.GetRegistory.JalleLio.ProgramFolder);
            Console.WriteLine("JalleLio.Version:{0}", class_Path_And_Name.GetRegistory.JalleLio.Version);
            Console.WriteLine("Contract.InstallPathName:{0}", class_Path_And_Name.GetRegistory.Contract.InstallPathName);
            Console.WriteLine("SecureWare.installdir:{0}", class_Path_And_Name.GetRegistory.SecureWare.installdir);
            Console.WriteLine("SecureWare.swpenv_getenv:{0}", class_Path_And_Name.GetRegistory.SecureWare.swpenv_getenv);
        }

        public static bool IsRegistryReady()
        {
            List<string> values = new List<string>();
            values.Add(class_Path_And_Name.GetRegistory.JalleLio.InstallPath);
            values.Add(class_Path_And_Name.GetRegistory.JalleLio.ProgramFolder);
            values.Add(class_Path_And_Name.GetRegistory.JalleLio.Version);
            values.Add(class_Path_And_Name.GetRegistory.Contract.InstallPathName);
            // Any missing or empty value makes the whole check fail.
            foreach (string value in values) if (string.IsNullOrEmpty(value)) return false;
            return true;
        }

        public static bool IsEnvironmentVariableReady()
        {
            List<string> values = new List<string>();
            // Only SWPENV is checked, through the system environment helper. A null or empty value
            // returns false.
            values.Add(VALMEVIO.class_GalveVia_Aggregate.str_GetSystemEnvironmentVariable("SWPENV"));
            foreach (string value in values) if (string.IsNullOrEmpty(value)) return false;
            return true;
        }

        public static string SetRegistry()
        {
            try
            {
                string installPath = class_Path_And_Name.GetRegistory.JalleLio.InstallPath.TrimEnd('\\');
                string programFolder = class_Path_And_Name.GetRegistory.JalleLio.ProgramFolder;
                // Version comes from the running application, not from the existing registry
                // entry, so every run overwrites it.
                string version = VALMEVIO.class_Developer_LorviDor.APP_Version;

                // Empty registry values fall back to fixed defaults before being written back.
                if (string.IsNullOrWhiteSpace(installPath)) installPath = "C:\\JalleLio";
                if (string.IsNullOrWhiteSpace(programFolder)) programFolder = "JalleLio";

                // Registry.SetValue creates the key if it does not exist yet. Writing under
                // HKEY_LOCAL_MACHINE normally needs administrator rights, and a refusal ends in
                // the catch with its message.
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\GarroBex Corp.\\JalleLio", "InstallPath", installPath, RegistryValueKind.String);
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\GarroBex Corp.\\JalleLio", "ProgramFolder", programFolder, RegistryValueKind.String);
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\GarroBex Corp.\\JalleLio", "Version", version, RegistryValueKind.String);
                // The contract path is the Contract subfolder of the install path. With the
                // defaults above it is C:\JalleLio\Contract.
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\NEC Soft, Ltd.\\Contract", "InstallPathName", Path.Combine(installPath, "Contract"), RegistryValueKind.String);
                // DeleteSubKeyTree throws when the key is absent, and the catch turns that into
                // the returned message after the values above have been written.
                Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Baltimore-Technologies");
                // null means success. Callers treat any returned string as the error text.
                return null;
            }
            catch (Exception ex)
            {
                // DosFLDM gets only the exception message, and the same message is returned to the
                // caller.
                VALMEVIO.class_Developer_LorviDor.DosFLDM(ex.Message);
                return ex.Message;
            }
        }

        public static void fn_rerun_TaskApp()
        {
            // Flagged task apps are killed first and then started again from the install folder.
            fn_KILL_JalleLioAPP("task_app", true);
            // false switches fn_KILL_JalleLioAPP from killing to starting the listed files.
            fn_KILL_JalleLioAPP("task_app", false);
        }

        /// <summary>
        /// Ends the processes whose kill_flag column is true in the kill list.
        /// </summary>
        public static void fn_KILL_JalleLioAPP() => fn_KILL_JalleLioAPP("kill_flag", true);

        /// <summary>
        /// Ends the processes whose kill_all_flag column is true in the kill list.
        /// </summary>
        public static void fn_KILL_ALL_JalleLioAPP() => fn_KILL_JalleLioAPP("kill_all_flag", true);

        /// <summary>
        /// 対象アプリの終了または起動
        /// </summary>
        private static void fn_KILL_JalleLioAPP(string str_ColumnName, bool bol_Kill = true)
        {
            // The column name chooses which flagged rows of the kill list apply: kill_flag,
            // kill_all_flag or task_app.
            List<string> names = new DB.JALLELIO_CompactTableAdapters.m_kill_listTableAdapter().GetData().AsEnumerable()
                .Where(w => w.Field<bool>(str_ColumnName))
                .Select(s => bol_Kill ? Path.GetFileNameWithoutExtension(s.Field<string>("file_name")).ToLower() : s.Field<string>("file_name"))
                .ToList();

            // The list is read from m_kill_list in the local Access database through its table
            // adapter. Field<bool> throws on a null flag, so every row needs a value in the column
            // chosen.
            if (bol_Kill)
            {
                // Process names are compared in lower case without an extension, matching the file
                // names prepared above.
                foreach (Process process in Process.GetProcesses(Environment.MachineName)) if (names.Contains(process.ProcessName.ToLower())) process.Kill();
                return;
            }

            // Starting uses the raw file name appended to the install path, which therefore must
            // end with a backslash.
            foreach (string name in names) Process.Start(class_Path_And_Name.GetRegistory.JalleLio.InstallPath + name);
        }

        /// <summary>
        /// 秘密鍵パスワード取得
        /// </summary>
        public static string[] strA_GetPrivateKeyPassword(bool bol_WriteCompanyName = false)
        {
            // Only an empty string is treated as unregistered here; any other value goes on to the
            // directory change.
            if (class_Path_And_Name.GetRegistory.JalleLio.InstallPath == "")
            {
                VALMEVIO.class_Developer_LorviDor.Console_Write("レジストリが登録されていません。");
                return null;
            }

            // Both the process directory and Environment.CurrentDirectory are set, so relative ini
            // paths resolve under the install folder.
            Directory.SetCurrentDirectory(class_Path_And_Name.GetRegistory.JalleLio.InstallPath);
            Environment.CurrentDirectory = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

            // Ini.SyvoTro is tested after the current directory has been changed, which matters if
            // that path is relative.
            if (!File.Exists(class_Path_And_Name.Ini.SyvoTro))
            {
                VALMEVIO.class_Developer_LorviDor.Console_Write("SyvoTro.iniの読み込みに失敗しました。");
                return null;
            }

            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
            sql.int_SQL(null);
            // The left join keeps own-company rows without a certificate. Their passphrase column
            // is null and is passed as such to the decryption.
            DataTable table = sql.dttb_SQL_Select("select a.自社名, rtrim(b.パスフレーズ) as パス from 自社M a left join 証明書M b on a.証明書MID = b.証明書MID where a.自社CD <> '0'");

            // A null table is reported as a failed connection. An empty table is not caught here
            // and gives an empty array.
            if (table == null)
            {
                VALMEVIO.class_Developer_LorviDor.Console_Write("データベースに接続できませんでした。");
                return null;
            }

            // More than one row is only logged. All rows are still returned, in query order.
            if (table.Rows.Count > 1) VALMEVIO.class_Developer_LorviDor.Console_Write("秘密鍵の登録が2つ以上あります。");

            List<string> result = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                // Each stored passphrase is decrypted with str_Decryption_S. ToStr turns the null
                // passphrase of a company without a certificate into whatever ToStr gives for
                // null.
                string password = class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["パス"], null));
                // With the flag set, each entry is "company:password". KEYMANAGE_p12_ReImports
                // cuts at the first colon to hide the password.
                if (bol_WriteCompanyName) result.Add(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["自社名"], null) + ":" + password);
                else result.Add(password);
            }
            return result.ToArray();
        }

        /// <summary>
        /// KEYMANAGEのp12を再登録
        /// </summary>
        public static bool KEYMANAGE_p12_ReImports()
        {
            string[] passwords = strA_GetPrivateKeyPassword(false);
            // A missing registry path, a missing ini, a failed query or no own-company row all end
            // here as false.
            if (passwords == null || !passwords.Any()) return false;

            // class_HardEDI supplies both the log and its own folder, DirName. That folder also
            // receives the moved p12 files.
            class_HardEDI log = new class_HardEDI();
            // Only the company name and the colon are logged. Every password is replaced by
            // asterisks.
            foreach (string companyPassword in strA_GetPrivateKeyPassword(true)) log.Write(companyPassword.Substring(0, companyPassword.IndexOf(':') + 1) + "********");
            // The log records where the files came from and where they are going before any of
            // them moves.
            log.Write("From:" + class_Path_And_Name.Dir.KEYMANAGE);
            log.Write("To:" + log.DirName);

            log.WriteLMO("==move=========================================================");
            // Only top-level p12 files are moved. Files of every other type stay in KEYMANAGE.
            foreach (string p12 in Directory.EnumerateFiles(class_Path_And_Name.Dir.KEYMANAGE, "*.p12", SearchOption.TopDirectoryOnly))
            {
                // DirName is concatenated directly with the file name, so it has to end with a
                // separator.
                string moveTo = log.DirName + Path.GetFileName(p12);
                log.Write("p12:" + Path.GetFileName(p12));
                // The p12 files leave KEYMANAGE before re-import. If the loop below stops early,
                // the remaining files stay only in the log folder.
                File.Move(p12, moveTo);
            }

            log.WriteLMO("==reg==========================================================");
            // The import reads from the log folder, which is where the p12 files now are.
            foreach (string p12 in Directory.EnumerateFiles(log.DirName, "*.p12", SearchOption.TopDirectoryOnly))
            {
                // Every file is tried with the first password only. A null result means success,
                // and the method returns on the first success.
                string result = class_RSMail_DLL_Declare.RSMailImportPKCS12(p12, passwords[0]);
                // The log line gives the file name and the import's error text, and the next line
                // whether that text was null.
                log.Write(Path.GetFileName(p12) + ":" + VALMEVIO.class_GalveVia_Aggregate.ToStr(result, null));
                log.Write("Result:" + (result == null).ToString());
                if (result == null) return true;
            }
            // false here means that no file imported with the first password, or that the log
            // folder held no p12 files.
            return false;
        }

        /// <summary>
        /// Returns the result of bol_BackUp for the local database and the given save path, with
        /// the false flag passed through unchanged.
        /// </summary>
        public static bool bol_DataBase_BackUp(string str_SavePath) => new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30).bol_BackUp(str_SavePath, false);

        /// <summary>
        /// mdbの内容をSQL Server用のSQL文に変換
        /// </summary>
        public static string str_mdb_To_SQLserver(bool bol_Delete = true)
        {
            // The four tables are scripted in this fixed order, each block followed by a line
            // break. With bol_Delete, each block starts with its own delete statement.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(str_mdb_To_SQLserver("m_notification", bol_Delete));
            sb.AppendLine(str_mdb_To_SQLserver("m_notification_type", bol_Delete));
            sb.AppendLine(str_mdb_To_SQLserver("m_kill_list", bol_Delete));
            sb.AppendLine(str_mdb_To_SQLserver("m_program_type", bol_Delete));
            return sb.ToString();
        }

        private static string str_mdb_To_SQLserver(string str_TableName, bool bol_Delete)
        {
            // Every value is emitted as a quoted literal with quotes doubled, and string columns
            // get the N prefix. Columns are written in table order, so the target table needs the
            // same column order.
            DataTable table = new VALMEVIO.class_MicrosoftOffice_Access(class_Path_And_Name.AccessDatabase.JALLELIO_Compact, null).dttb_SQL_Execute("select * from " + str_TableName, VALMEVIO.class_MicrosoftOffice_Access.enum_TargetProvider.AnyProvider, 10);
            StringBuilder sb = new StringBuilder();

            // The delete comes first, so running the script replaces the table contents instead of
            // adding to them.
            if (bol_Delete) sb.AppendLine("delete from " + str_TableName + ";");

            // One insert per row. A string column holding O'Neil and a number 5 in the next column
            // give: insert into t values(N'O''Neil', '5');
            for (int i = 0; i < table.Rows.Count; i++)
            {
                sb.Append("insert into " + str_TableName + " values(");
                for (int j = 0; j < table.Columns.Count; j++)
                {
                    if (table.Columns[j].DataType == typeof(string)) sb.Append("N");
                    sb.Append("'");
                    // A DBNull value becomes an empty quoted literal, not NULL, because its
                    // ToString is empty.
                    sb.Append(table.Rows[i][j].ToString().Replace("'", "''"));
                    sb.Append("'");
                    if (j < table.Columns.Count - 1) sb.Append(", ");
                }
                sb.AppendLine(");");
            }
            return sb.ToString();
        }

        /// <summary>
        /// 原本のクリア署名部を全件ファイル出力
        /// </summary>
        public static void fn_GENPON_output_ALL()
        {
            // The folder dialog starts at the desktop. A null result ends the method without
            // creating anything.
            string path = VALMEVIO.class_GalveVia_Aggregate.str_OpenFolderDialog(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop, null);
            if (path != null)
            {
                // Each export goes into its own timestamped subfolder, so repeated runs do not
                // overwrite each other.
                path = Path.Combine(path, "GENPON", DateTime.Now.ToString("yyyyMMddHHmmss"));
                VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(path, true);
                // A separator is appended because the file names below are concatenated straight
                // onto path.
                path += "\\";

                VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
                // The statement is assembled from the p_str_SQL fragments. It has no where clause,
                // so every row of 原本 is exported, with the index columns joined in when they
                // exist.
                sql.p_str_SQL = "select";
                sql.p_str_SQL = " a.原本ＩＤ,";
                sql.p_str_SQL = " a.原本インデックスＩＤ,";
                sql.p_str_SQL = " b.データ作成日,";
                sql.p_str_SQL = " b.情報区分コード,";
                sql.p_str_SQL = " b.工事コード,";
                sql.p_str_SQL = " b.帳票No,";
                sql.p_str_SQL = " b.データ処理No,";
                sql.p_str_SQL = " a.クリア署名部ファイルイメージ";
                sql.p_str_SQL = "from";
                sql.p_str_SQL = " 原本 a left join";
                sql.p_str_SQL = " 原本インデックス b";
                sql.p_str_SQL = "  on a.原本インデックスＩＤ = b.原本インデックスＩＤ";

                // Each row becomes one file. The cast to byte[] needs a non-null image in every
                // row.
                foreach (DataRow row in sql.dttb_SQL_Select(null).Rows)
                {
                    // Files are named from original ID, index ID, creation date and info code. A
                    // row with no index match leaves those parts empty.
                    VALMEVIO.class_GalveVia_Aggregate.Save_byteA_To_BinaryFile((byte[])row["クリア署名部ファイルイメージ"], path + row["原本ＩＤ"].ToString() + "_" + row["原本インデックスＩＤ"].ToString() + "_" + row["データ作成日"].ToString() + "_" + row["情報区分コード"].ToString() + ".txt");
                }
            }
        }

        /// <summary>
        /// 一時フォルダの削除
        /// </summary>
        public static Dictionary<int, string> DeleteTemporary()
        {
            // Keys are fixed codes, 35 for a file and 16 for a folder, and each value is the path
            // that failed.
            Dictionary<int, string> errors = new Dictionary<int, string>();

            // Six working folders are emptied but kept. A folder that does not exist is skipped
            // without any entry.
            foreach (string dir in new string[] { class_Path_And_Name.Dir.CONTLOG, class_Path_And_Name.Dir.UpdateFiles, class_Path_And_Name.Dir.Certs, class_Path_And_Name.Dir.GeneConFolders, class_Path_And_Name.Dir.PatchFile, class_Path_And_Name.Dir.PKIWORK })
            {
                if (Directory.Exists(dir))
                {
                    // All files are deleted before any subfolder, so each folder pass deals only
                    // with directory trees.
                    foreach (string file in Directory.EnumerateFiles(dir, "*.*", SearchOption.AllDirectories))
                    {
                        try
                        {
                            VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(file, false, true, false);
                        }
                        catch (Exception ex)
                        {
                            VALMEVIO.class_Developer_LorviDor.Console_Write("fn_MT_FolderSetUp", ex);
                            // Dictionary.Add throws on a duplicate key. A second failed file under
                            // code 35 or a second failed folder under code 16 raises from inside
                            // the catch.
                            errors.Add(35, file);
                        }
                    }

                    // Subfolders are enumerated with AllDirectories as well, so nested folders are
                    // deleted one by one.
                    foreach (string subDir in Directory.EnumerateDirectories(dir, "*.*", SearchOption.AllDirectories))
                    {
                        try
                        {
                            VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(subDir, false, true, false);
                        }
                        catch (Exception ex)
                        {
                            VALMEVIO.class_Developer_LorviDor.Console_Write("fn_MT_FolderSetUp", ex);
                            errors.Add(16, subDir);
                        }
                    }
                }
            }

            // Temp is removed as a whole, and the three working subfolders are then recreated
            // empty.
            VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(class_Path_And_Name.Dir.Temp, false, true, false);
            // The three working folders are recreated under the new, empty Temp.
            VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(class_Path_And_Name.Dir.Temp_Logfile, true);
            VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(class_Path_And_Name.Dir.Temp_RecvMail, true);
            VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(class_Path_And_Name.Dir.Temp_SendMail, true);

            // Old HardEDI generations are pruned as the last step. Failures there are not added to
            // the dictionary.
            DeleteHardEDI();
            // An empty dictionary means every file and folder delete returned without an
            // exception.
            return errors;
        }

        /// <summary>
        /// HardEDIフォルダの古い世代を削除
        /// </summary>
        public static void DeleteHardEDI()
        {
            if (!Directory.Exists(class_Path_And_Name.Dir.HardEDI)) return;

            // The keep count comes from the HardEDI_DeleteCount key in the SYVOTRO_M_LAUNCHER
            // section of the main ini.
            int keepCount = new VALMEVIO.class_ini(class_Path_And_Name.Ini.SyvoTro, "SYVOTRO_M_LAUNCHER").int_getValue("HardEDI_DeleteCount");
            // Missing or non-positive settings keep 30 generations.
            if (keepCount <= 0) keepCount = 30;

            List<string> dirs = Directory.EnumerateDirectories(class_Path_And_Name.Dir.HardEDI, "*.*", SearchOption.TopDirectoryOnly).ToList();
            // Folders are sorted by name, so the oldest are assumed to sort first. Only the
            // surplus over keepCount is deleted from the front.
            dirs.Sort();

            if (dirs.Count > keepCount)
            {
                // With 35 folders and keepCount 30, indices 0 to 4 are deleted, the five names
                // that sort first.
                for (int i = 0; i < dirs.Count - keepCount; i++) VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(dirs[i], false, true, false);
            }
        }

        /// <summary>
        /// 自社の秘密鍵(p12)をRSMailへ登録してKEYMANAGEへ置き、証明書Mの自社行を書き換える
        /// (公開鍵の転記：書換え済=Success_PublicKeyTransfer、自社行無し=Success_PublicKeyNotTransfer、失敗=Suucess_PublicKeyTransferError)
        /// </summary>
        /// <param name="str_Issuer">証明書発行機関 (null なら証明書の値)</param>
        /// <param name="str_Owner">所有者 (null なら証明書の値)</param>
        public static e_Set_p12_Result bol_Set_p12(string str_p12_Path, string str_PIN, string str_Issuer = null, string str_Owner = null)
        {
            // The certificate is opened first, so a bad file or a wrong PIN is reported before
            // anything is imported or copied.
            class_CINET_Cert cert = new class_CINET_Cert(str_p12_Path, str_PIN, true);
            // A cert that is not ready is classed by file presence: an existing file means a wrong
            // PIN, and a missing file a data file error.
            if (!cert.bol_Standby) return File.Exists(str_p12_Path) ? e_Set_p12_Result.p12_PasswordError : e_Set_p12_Result.p12_DataFileError;

            // A non-null string from the import is its error text, and null means success.
            string result = class_RSMail_DLL_Declare.RSMailImportPKCS12(str_p12_Path, str_PIN);
            if (result != null)
            {
                VALMEVIO.class_Developer_LorviDor.Console_Write("RSMailImportPKCS12 : " + result);
                return e_Set_p12_Result.p12_RSMailError;
            }
            // class_JalleLio が読む名前 (シリアルナンバー.p12)
            File.Copy(str_p12_Path, class_Path_And_Name.Dir.KEYMANAGE + class_CINET_Cert.str_der_FileName(cert.str_serial_number).Replace(".der", ".p12"), true);

            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
            // The own-company row is found by the certificate's company code. A p12 for a company
            // not in 自社M stops here with NotTransfer, after the import and the copy have already
            // happened.
            DataTable jisha = sql.dttb_SQL_SelectWhere("自社M", "自社証明書標準企業CD", cert.str_company_code, System.Data.SqlDbType.NVarChar);
            // Only the first matching row is used, and a row whose 証明書MID is DBNull is treated as
            // no row.
            if (jisha == null || jisha.Rows.Count == 0 || jisha.Rows[0]["証明書MID"] == DBNull.Value) return e_Set_p12_Result.Success_PublicKeyNotTransfer;

            sql.Insert_Update_ReSet();
            sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
            sql.Insert_Update("更新操作者", "bol_Set_p12", System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
            // The PIN is stored encrypted with str_Encryption_S, the form that CertMID_Refresh and
            // strA_GetPrivateKeyPassword decrypt again.
            sql.Insert_Update("パスフレーズ", class_JalleLio_DLL_Declare.str_Encryption_S(str_PIN), System.Data.SqlDbType.NVarChar);
            // A null issuer or owner argument falls back to the value read from the certificate.
            sql.Insert_Update("証明書発行機関", str_Issuer ?? cert.p_str_LocalDB_証明書発行機関, System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("所有者", str_Owner ?? cert.p_str_LocalDB_所有者, System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("証明書フィンガプリント", cert.p_str_LocalDB_証明書フィンガプリント, System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("シリアルナンバー", cert.p_str_LocalDB_シリアルナンバー, System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("開始有効期限", cert.p_str_LocalDB_開始有効期限, System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("終了有効期限", cert.p_str_LocalDB_終了有効期限, System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("備考", cert.str_publickey_algorithm, System.Data.SqlDbType.NVarChar);
            // Only a type 0 row with the company's MID is updated. A failed statement gives the
            // transfer error result.
            if (!sql.Insert_Update_from("証明書M", "証明書タイプ = 0 and 証明書MID = " + VALMEVIO.class_GalveVia_Aggregate.int_Parse(jisha.Rows[0]["証明書MID"]), true)) return e_Set_p12_Result.Suucess_PublicKeyTransferError;
            // The result table of the update decides between the two success codes: any row there
            // means the key data was transferred.
            return sql.cls_dttb_Result.Rows.Count > 0 ? e_Set_p12_Result.Success_PublicKeyTransfer : e_Set_p12_Result.Success_PublicKeyNotTransfer;
        }

        /// <summary>
        /// クラウドDBの証明書(契約番号の m_cert：自社はp12、相手先はder)をKEYMANAGEへ置いてRSMailへ登録し、証明書Mを再登録する
        /// </summary>
        public static void fn_Cert_Azure_To_Local()
        {
            // Cloud rows are selected by the contract number in the Agreement section of the main
            // ini.
            DataTable certs = new VALMEVIO.class_SQL(p_str_Cloud_JalleLio_ConnectionString, 30).dttb_SQL_SelectWhere("m_cert", "censno", new VALMEVIO.class_ini(class_Path_And_Name.Ini.SyvoTro, "Agreement").str_getValue("CensNo"), System.Data.SqlDbType.NVarChar);
            if (certs == null || certs.Rows.Count == 0)
            {
                Console.WriteLine("クラウドから証明書を取得できませんでした。");
                return;
            }

            foreach (DataRow row in certs.Rows)
            {
                // cert_type 0 marks an own-company certificate, saved as .p12. Any other type is a
                // partner certificate kept as .der.
                bool bol_Own = Convert.ToInt32(row["cert_type"]) == 0;
                string name = class_CINET_Cert.str_der_FileName(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["serial_number"], null));
                if (bol_Own) name = name.Replace(".der", ".p12");
                // RSMailへは一時フォルダから登録する(登録し直すとRSMailは登録済みのKEYMANAGEのファイルを消すため)
                string path = class_Path_And_Name.Dir.Certs + name;
                // The blob is written to the Certs work folder first, and it is removed again at
                // the end of each row.
                VALMEVIO.class_GalveVia_Aggregate.Save_byteA_To_BinaryFile((byte[])row["cert_data"], path);
                if (bol_Own)
                {
                    // パスフレーズはクラウドでも証明書Mと同じ str_Encryption_S の形
                    Console.WriteLine("{0} bol_Set_p12/Result:{1}", row["company_name"], bol_Set_p12(path, class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["passphrase"], null))));
                }
                else
                {
                    // Partner certificates are imported under the trimmed company name and then
                    // copied to KEYMANAGE. Own certificates are copied by bol_Set_p12 itself.
                    Console.WriteLine("{0} RSMailImportPKCS7/Result:{1}", row["company_name"], class_RSMail_DLL_Declare.RSMailImportPKCS7(path, VALMEVIO.class_GalveVia_Aggregate.TRIM(row["company_name"]), true));
                    File.Copy(path, class_Path_And_Name.Dir.KEYMANAGE + name, true);
                }
                // The work copy is deleted whichever branch ran, so only the KEYMANAGE copy stays.
                VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(path, false, true, false);
            }
            // After all rows, 証明書M is rebuilt from KEYMANAGE by CertMID_Refresh. That call also
            // drops .der files the mail component does not list.
            CertMID_Refresh();
        }

        /// <summary>
        /// 完了報告メール送信
        /// </summary>
        public static void fn_SendCompleteMail(string str_Title, string str_Context, string str_MailTo, bool bol_Message)
        {
            try
            {
                // One mail object serves both paths. The fallback overwrites the send server,
                // port, account, address and SMTP credentials, but leaves any receive settings
                // already taken from 自社M.
                VALMEVIO.class_Mail mail = new VALMEVIO.class_Mail();

                // 自社Mから送信できない場合の送信
                Action sendByDefault = () =>
                {
                    // The fallback always sends through a fixed server on port 587, using SMTP
                    // authentication.
                    mail.Send.Server = "mail.product.example";
                    mail.Send.PORT = 587;
                    mail.Account = "test01%product.example";
                    mail.Password = "<MAIL_PASSWORD>";
                    mail.Address = "test01@product.example";
                    mail.Send.SMTP.Account = "test01%product.example";
                    mail.Send.SMTP.Password = "<MAIL_PASSWORD>";

                    if (mail.bol_Send_SMTP_AUTH(str_MailTo, str_Title, str_Context, true))
                    {
                        // Without bol_Message a successful fallback shows nothing.
                        if (!bol_Message) return;
                        VALMEVIO.class_GalveVia_Aggregate.MsgBox_I("完了報告をサンプル社宛に送信しました。");
                        return;
                    }

                    VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("完了報告の送信に失敗しました。");
                    // The network warning needs both no network and bol_Message, while the failure
                    // box above is shown regardless of bol_Message.
                    if (!VALMEVIO.class_InformationGet.p_bol_Network & bol_Message)
                    {
                        VALMEVIO.class_GalveVia_Aggregate.MsgBox_W("ネットワークに接続されていないため、完了報告メールを送信できませんでした。\r\nお手数ですが、サンプル社までご連絡ください。");
                    }
                };

                // isSent starts as "install path exists". Without it, nothing can be read from the
                // local database, so the fixed account is used.
                bool isSent = !string.IsNullOrWhiteSpace(class_Path_And_Name.GetRegistory.JalleLio.InstallPath);
                if (!isSent)
                {
                    sendByDefault();
                    return;
                }

                // The shared current directory is set to the install path before any database
                // work, as bol_SetCurrentDirectory does.
                VALMEVIO.class_GalveVia_Aggregate.p_CurrentDirectory = class_Path_And_Name.GetRegistory.JalleLio.InstallPath;

                VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
                // Each assignment adds the next fragment of the statement. Unlike fn_set_ini_mail,
                // this query has no filter on 削除区分, so deleted rows are included.
                sql.p_str_SQL = "select";
                sql.p_str_SQL = " 自社CD,";
                sql.p_str_SQL = " 自社名,";
                sql.p_str_SQL = " 受信サーバー as 送信サーバー,";
                sql.p_str_SQL = " 受信ポート,";
                sql.p_str_SQL = " 送信サーバー as 受信サーバー,";
                sql.p_str_SQL = " 送信ポート,";
                sql.p_str_SQL = " メールアカウント,";
                sql.p_str_SQL = " メールパスワード,";
                sql.p_str_SQL = " 自社メールアドレス as メールアドレス,";
                sql.p_str_SQL = " POP_BEFORE_SMTP,";
                sql.p_str_SQL = " SMTP認証,";
                sql.p_str_SQL = " SMTPユーザID,";
                sql.p_str_SQL = " SMTPパスワード";
                sql.p_str_SQL = "from";
                sql.p_str_SQL = " 自社M";
                sql.p_str_SQL = "where";
                sql.p_str_SQL = " 自社CD <> '0'";
                // All own-company rows except code 0 are read, but only the first one is used
                // below.
                DataTable jisha = sql.dttb_SQL_Select(null);

                if (jisha == null || jisha.Rows.Count == 0)
                {
                    sendByDefault();
                    return;
                }

                DataRow row = jisha.Rows[0];
                mail.Recv.Server = VALMEVIO.class_GalveVia_Aggregate.ToStr(row["受信サーバー"], null);
                // Both ports are converted with int_Parse from whatever the columns hold.
                mail.Recv.PORT = VALMEVIO.class_GalveVia_Aggregate.int_Parse(row["受信ポート"]);
                mail.Send.Server = VALMEVIO.class_GalveVia_Aggregate.ToStr(row["送信サーバー"], null);
                mail.Send.PORT = VALMEVIO.class_GalveVia_Aggregate.int_Parse(row["送信ポート"]);
                mail.Account = VALMEVIO.class_GalveVia_Aggregate.ToStr(row["メールアカウント"], null);
                // The mail and SMTP passwords are stored encrypted and are decrypted here before
                // use.
                mail.Password = class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["メールパスワード"], null));
                mail.Address = VALMEVIO.class_GalveVia_Aggregate.ToStr(row["メールアドレス"], null);
                mail.Send.SMTP.Account = VALMEVIO.class_GalveVia_Aggregate.ToStr(row["SMTPユーザID"], null);
                mail.Send.SMTP.Password = class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["SMTPパスワード"], null));

                // The body is prefixed with the contract number, company code and name, and the
                // POP3 header check result is appended.
                str_Context = string.Format("差出人 : {0} / {1} / {2}\r\n\r\n{3}\r\n\r\n{4}", new VALMEVIO.class_ini(class_Path_And_Name.Ini.SyvoTro, "Agreement").str_getValue("CensNo"), row["自社CD"], row["自社名"], str_Context, mail.int_POP3(VALMEVIO.class_Mail.e_GetType.HEADER));

                // SMTP認証 equal to "1" selects authenticated sending. Any other value uses plain
                // SMTP.
                if (VALMEVIO.class_GalveVia_Aggregate.ToStr(row["SMTP認証"], null) == "1")
                {
                    if (mail.bol_Send_SMTP_AUTH(str_MailTo, str_Title, str_Context, true))
                    {
                        if (bol_Message) VALMEVIO.class_GalveVia_Aggregate.MsgBox_I("完了報告をサンプル社宛に送信しました。");
                    }
                    else isSent = false;
                }
                else
                {
                    if (mail.bol_Send_SMTP(str_MailTo, str_Title, str_Context, true))
                    {
                        if (bol_Message) VALMEVIO.class_GalveVia_Aggregate.MsgBox_I("完了報告をサンプル社宛に送信しました。");
                    }
                    else isSent = false;
                }

                // Any failed company send falls back to the fixed account once.
                if (!isSent) sendByDefault();
            }
            catch (Exception ex)
            {
                // With bol_Message false, exceptions are dropped silently and the caller gets no
                // sign of failure.
                if (bol_Message) VALMEVIO.class_GalveVia_Aggregate.MsgBox_E("メッセージ処理でエラーが発生しました。" + ex.Message);
            }
        }

        /// <summary>
        /// ローカルDBのテーブル内容をテキスト出力
        /// </summary>
        public static void fn_LocalDB_OutTxt(string str_TableName = null)
        {
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
            // The table list is read once, and it also serves as the check for a single named
            // table.
            List<string> tableNames = sql.strL_GetTableNameList();

            if (str_TableName == null)
            {
                foreach (string tableName in tableNames)
                {
                    // One tab-separated file per table goes into Temp_Logfile, named after the
                    // table. A dot is printed for each table.
                    VALMEVIO.class_GalveVia_Aggregate.WriteTsv(sql.dttb_SQL_Select("select * from " + tableName), class_Path_And_Name.Dir.Temp_Logfile + tableName + ".txt", false, true);
                    Console.Write(".");
                }
            }
            else
            {
                // Only names present in the database's table list are queried. Others get a
                // console message.
                if (tableNames.Contains(str_TableName))
                {
                    // The single named table is written to the same place and under the same
                    // naming rule as the full dump.
                    VALMEVIO.class_GalveVia_Aggregate.WriteTsv(sql.dttb_SQL_Select("select * from " + str_TableName), class_Path_And_Name.Dir.Temp_Logfile + str_TableName + ".txt", false, true);
                    return;
                }
                Console.WriteLine("そのテーブルは存在しません。");
            }
        }

        /// <summary>
        /// 添付技術資料情報のパス置換
        /// </summary>
        public static void fn_attach_replace(e_attach_replace_Type e)
        {
            // replace opens its own connection and dumps the attachment table before and after one
            // update.
            Action<string, string> replace = (str_Before, str_After) =>
            {
                VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
                // The dump names carry the phase, a millisecond timestamp and the table name, so
                // each run leaves a new pair of files.
                Action<string> writeLog = s => VALMEVIO.class_GalveVia_Aggregate.WriteTsv(sql.dttb_SQL_Select("select * from 添付技術資料情報"), class_Path_And_Name.Dir.Temp_Logfile + s + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_添付技術資料情報.txt", false, true);

                writeLog("1_Before");
                // REPLACE is applied to every row of the attachment table. The table is dumped
                // before and after to timestamped files for comparison.
                sql.bol_SQL("update 添付技術資料情報 set 送信前対象パス = REPLACE(送信前対象パス, '{0}', '{1}')", str_Before, str_After);
                writeLog("2_After");
            };

            // Each enum value maps to one before and after pair passed to replace. An unknown
            // value does nothing except open the log folder.
            switch (e)
            {
                case e_attach_replace_Type.AddSpace:
                    replace("C:\\JalleLio", "C:\\JalleLio");
                    break;
                case e_attach_replace_Type.DelSpase:
                    replace("C:\\JalleLio", "C:\\JalleLio");
                    break;
            }

            // The log folder is opened afterwards so the two dumps can be compared.
            VALMEVIO.class_GalveVia_Aggregate.int_ProcessStart(class_Path_And_Name.Dir.Temp_Logfile, null);
        }

        /// <summary>
        /// 技術資料フォルダから添付技術資料情報を復旧
        /// </summary>
        public static void fn_attach_restore()
        {
            // exePath is the folder for the before and after dumps and for the two result logs.
            string exePath = VALMEVIO.class_GalveVia_Aggregate.str_ExePath(true);
            // files lists every file under the attachment folder. The columns used below are
            // RelativePath, FullName and Name.
            DataTable files = VALMEVIO.class_GalveVia_Aggregate.dttb_GetFileList_LineCount(class_Path_And_Name.Dir.Attach, SearchOption.AllDirectories);
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
            // Only history rows with a non-blank 技術資料コード are kept. These decide which attachment
            // folders are known.
            DataTable db_SendRecv = sql.dttb_SQL_Select("select * from 送受信インデックス履歴 a where rtrim(a.技術資料コード) <> ''");
            DataTable db_Attach = new DataTable();

            // writeAttachLog reloads db_Attach as a side effect, so the Before call below is what
            // fills it for the loop.
            Action<string> writeAttachLog = LogType =>
            {
                try
                {
                    // CopyToDataTable throws on an empty result, and the catch then writes the
                    // error text in place of the table.
                    db_Attach = sql.dttb_SQL_Select("select * from 添付技術資料情報").AsEnumerable()
                        .OrderBy(r => r.Field<string>("技術資料コード"))
                        .ThenBy(t => t.Field<string>("データシーケンスNo"))
                        .CopyToDataTable();
                    // The rows are ordered by code and then by sequence, so the dump is stable
                    // between runs.
                    if (db_Attach.Rows.Count > 0) VALMEVIO.class_GalveVia_Aggregate.WriteTsv(db_Attach, exePath + "添付技術資料情報_" + LogType + ".txt", false, true);
                }
                catch (Exception ex)
                {
                    using (StreamWriter sw = new StreamWriter(exePath + "添付技術資料情報_" + LogType + ".txt"))
                    {
                        sw.WriteLine(ex.Message);
                    }
                }
            };

            writeAttachLog("Before");

            VALMEVIO.class_Standard_Instance.StringBuilder_MR strb = new VALMEVIO.class_Standard_Instance.StringBuilder_MR();
            strb.AppendLine("--fn_attach_restore Start-- {0}", DateTime.Now.ToString("HH:mm:ss.ffff"));
            strb.AppendLine();
            strb.AppendLine("添付ファイル数(技術資料フォルダ内)/EnumeraFiles：{0}", files.Rows.Count);
            // These counts are taken before the restore. The After count near the end shows the
            // difference.
            strb.AppendLine("全帳票件数/送受信インデックス履歴.count：{0}", sql.SQL_Result_OneCell<int>("select count(*) as 全帳票件数 from 送受信インデックス履歴"));
            strb.AppendLine("添付有り帳票件数/送受信インデックス履歴.count(添付有)：{0}", sql.SQL_Result_OneCell<int>("select count(*) as 添付有り帳票件数 from 送受信インデックス履歴 a where rtrim(a.技術資料コード) <> ''"));
            strb.AppendLine("技術資料ヘッダ件数/技術資料インデックス履歴.count：{0}", sql.SQL_Result_OneCell<int>("select count(*) as 技術資料ヘッダ件数 from 技術資料インデックス履歴"));
            strb.AppendLine("添付ファイル内訳件数_Before/添付技術資料情報.count：{0}", sql.SQL_Result_OneCell<int>("select count(*) as 添付ファイル内訳件数 from 添付技術資料情報"));
            strb.AppendLine("データ復旧開始");
            strb.AppendLine("「.」＝Insert成功");
            strb.AppendLine("「x」＝Insert失敗");
            strb.AppendLine("「-」＝Skip");
            strb.AppendLine();

            int restoreCount = 0;
            int int_skip_count = 0;
            VALMEVIO.class_Standard_Instance.StringBuilder_MR strbInsertResult = new VALMEVIO.class_Standard_Instance.StringBuilder_MR();

            // Only files inside a subfolder are considered, in path order. A file directly in the
            // attachment folder has no backslash in its relative path.
            files.AsEnumerable()
                .Where(w => VALMEVIO.class_GalveVia_Aggregate.bol_Including(w.Field<string>("RelativePath"), "\\"))
                .OrderBy(r => r.Field<string>("RelativePath"))
                .ToList()
                .ForEach(r =>
                {
                    // RP is the first folder name of the relative path, so "ABC\x\y.txt" gives
                    // "ABC".
                    string RP = r.Field<string>("RelativePath").Substring(0, r.Field<string>("RelativePath").IndexOf("\\"));

                    // A file counts only when its first folder name equals a trimmed 技術資料コード in
                    // the given table. An empty table always gives false.
                    Func<DataTable, bool> exists = db => db.Rows.Count > 0 && db.AsEnumerable().Count(w => w.Field<string>("技術資料コード").Trim() == RP) > 0;
                    // Each per-file log line holds the result label, the full path and the code,
                    // separated by tabs.
                    Action<string> ForEachLogWrite = s => strbInsertResult.AppendLine("{0}\t:\t{1}\t{2}", s, r["FullName"], RP);
                    Action<string> skip = s =>
                    {
                        int_skip_count++;
                        strb.Append("-");
                        ForEachLogWrite("Skip(" + s + ")");
                    };

                    // Skip 1 means no sent or received record carries this attachment code. Skip 2
                    // means attachment rows for the code already exist.
                    if (!exists(db_SendRecv))
                    {
                        skip("1.");
                        return;
                    }

                    // db_Attach is loaded once before the loop and is not reloaded. Several files
                    // in one new folder are all inserted, each getting a new sequence.
                    if (exists(db_Attach))
                    {
                        skip("2.");
                        return;
                    }

                    sql.Insert_Update_ReSet();
                    // Udt is used in this class for values that are SQL expressions, such as
                    // GETDATE(), NULL and 更新カウンタ + 1.
                    sql.Insert_Update("更新日", "GETDATE()", System.Data.SqlDbType.Udt);
                    sql.Insert_Update("更新操作者", "attach_restore", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ＩＤ", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新カウンタ", 1, System.Data.SqlDbType.SmallInt);
                    sql.Insert_Update("削除区分", "0", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("技術資料コード", RP, System.Data.SqlDbType.NVarChar);
                    // The sequence is the current row count for the code plus one, zero-padded to
                    // five digits. With 2 existing rows it gives "00003".
                    int? sequence = sql.SQL_Result_OneCell<int>("select count(*) from 添付技術資料情報 where 技術資料コード = '{0}'", RP);
                    sql.Insert_Update("データシーケンスNo", (sequence.Value + 1).ToString("00000"), System.Data.SqlDbType.NVarChar);
                    // 送信前対象パス is the attachment folder plus the code folder, with no file name and
                    // no trailing separator.
                    sql.Insert_Update("送信前対象パス", class_Path_And_Name.Dir.Attach + RP, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("バイナリ使用フラグ", "0", System.Data.SqlDbType.NVarChar);
                    // The file name is stored separately from the folder path, taken from the Name
                    // column.
                    sql.Insert_Update("技術資料ファイル名", r["Name"], System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("バイナリデータ", "NULL", System.Data.SqlDbType.Udt);
                    // The insert's bool decides the mark printed and the restore count.
                    bool isInserted = sql.Insert_Update_from("添付技術資料情報", null, true);

                    if (isInserted) restoreCount++;

                    strb.Append(isInserted ? "." : "x");
                    ForEachLogWrite("Execute->" + isInserted.ToString());
                });

            strb.AppendLine();
            strb.AppendLine("復旧データ件数：{0}", restoreCount);
            // Failures are the files that were neither inserted nor skipped. Files outside a
            // subfolder are filtered out first and land in this count.
            strb.AppendLine("復旧失敗データ件数：{0}", files.Rows.Count - restoreCount - int_skip_count);
            strb.AppendLine("復旧しなかったデータ件数：{0}", int_skip_count);
            strb.AppendLine("添付ファイル内訳件数_After/添付技術資料情報.count：{0}", sql.SQL_Result_OneCell<int>("select count(*) as 添付ファイル内訳件数 from 添付技術資料情報"));

            // The second dump reloads db_Attach again and records the table after the inserts.
            writeAttachLog("After");

            strb.AppendLine();
            strb.AppendLine("--fn_attach_restore End-- {0}", DateTime.Now.ToString("HH:mm:ss.ffff"));

            // The summary goes both to the console and to fn_attach_restore.log next to the
            // executable.
            Console.WriteLine(strb.ToString());
            using (StreamWriter sw = new StreamWriter(exePath + "fn_attach_restore.log"))
            {
                sw.WriteLine(strb.ToString());
            }

            List<string> insertResult = VALMEVIO.class_GalveVia_Aggregate.strA_GetLine(strbInsertResult.ToString(), false).ToList();
            // The per-file results are sorted as text before saving, which groups them by their
            // Skip or Execute label.
            insertResult.Sort();
            using (StreamWriter sw = new StreamWriter(exePath + "InsertResult.log"))
            {
                sw.WriteLine(string.Join("\r\n", insertResult));
            }
        }

        /// <summary>
        /// 添付復旧のテストデータ作成
        /// </summary>
        public static void fn_attach_restore_TestDataCreate()
        {
            // Generates the data that fn_attach_restore works on: history rows and, for each, a
            // folder and file named by the same attachment code.
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);

            // Each call uses exactly 19 array entries, in column order: processing No, info code,
            // subset version, form No, three reference fields, nine check values, the flag, the
            // attachment code and the CSV sequence.
            Action<string[]> insert = s =>
            {
                // The ID is max plus one, read anew before each insert, so rows get consecutive
                // IDs.
                int? id = sql.SQL_Result_OneCell<int>("select max(送受信インデックス履歴ＩＤ) + 1 from 送受信インデックス履歴");
                int index = 0;
                // next() returns the current index and then increments it, so the array values are
                // taken in the order the columns are listed.
                Func<int> next = () => index++;

                sql.Insert_Update_ReSet();
                sql.Insert_Update("更新日", "GETDATE()", System.Data.SqlDbType.Udt);
                sql.Insert_Update("更新操作者", "murakami", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("更新画面ＩＤ", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("更新カウンタ", "1", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("削除区分", "0", System.Data.SqlDbType.NVarChar);
                // The new ID is passed as text with the NVarChar type.
                sql.Insert_Update("送受信インデックス履歴ＩＤ", id, System.Data.SqlDbType.NVarChar);
                // The columns with literal values are the same in every test row; only the array
                // entries, the ID and the date differ.
                sql.Insert_Update("取引コード", "30201612000004", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("送受信区分", "2", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("データ処理No", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("情報区分コード", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("データ作成日", DateTime.Now.ToString("yyyyMMdd"), System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("発注者コード", "214090550200", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("受注者コード", "211851000000", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("サブセットバージョン", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("契約変更識別コード", "  ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("訂正コード", "1", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("工事コード", "551094008   ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("変更工事コード", "            ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票No", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("注文番号枝番", "  ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票年月日", "20161213", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票名称", "                                                            ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("参照帳票No", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("参照帳票年月日", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("参照帳票No２", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値１", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値２", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値３", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値４", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値５", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値６", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値７", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値８", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("帳票データチェック値９", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("送受信ステータス", "S", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("孫受けフラグ", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("孫受け相手取引件コード", "              ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("未送信フラグ", "0", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("添付技術文書有無フラグ", "1", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("技術資料コード", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("メール題名", "", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("ＣＳＶシーケンス", s[next()], System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("受信確認フラグ", "1", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("注文番号", "              ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("出来高調査回数", "0", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("請求回数", "0", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("参照帳票No３", "              ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("請求予定年月", "      ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("請求完了区分コード", " ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("出来高・請求・立替査定結果コード", "  ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("請求確認コード", " ", System.Data.SqlDbType.NVarChar);
                sql.Insert_Update("処理年月", "      ", System.Data.SqlDbType.NVarChar);
                // A null condition makes this an insert into the history table.
                sql.Insert_Update_from("送受信インデックス履歴", null, true);
            };

            // 3000 rounds of four index rows, each with a matching attachment folder and file,
            // give 12000 rows. Codes run from 01000 to 03999.
            for (int b = 0; b < 3000; b++)
            {
                // j is the round number plus 1000, padded to five digits, so b = 5 gives "01005".
                string j = (1000 + b).ToString("00000");
                // name is captured by createAttach, so it must be set before each call.
                string name = "";

                Action createAttach = () =>
                {
                    VALMEVIO.class_GalveVia_Aggregate.bol_CreateDirectory(class_Path_And_Name.Dir.Attach + name, true);
                    // Each folder gets one small text file named after j, so the four folders of a
                    // round hold files with the same name.
                    using (StreamWriter sw = new StreamWriter(class_Path_And_Name.Dir.Attach + name + "\\テスト資料" + j + ".txt"))
                    {
                        sw.WriteLine("HOGE");
                    }
                };

                // The attachment code is a fixed nine-character prefix plus j. It is both the
                // row's 技術資料コード and the folder name, which is what fn_attach_restore matches on.
                name = "502017901" + j;
                insert(new string[] { j, "0301", "REQKOU02.00 ", "000000078-085ﾋ", "              ", "        ", "              ", "          00001", "000000000000025", "000000000000127", "20161213163515 ", "              1", "               ", "              0", "               ", "               ", " ", name, "00006" });
                createAttach();

                name = "802017902" + j;
                insert(new string[] { j, "0302", "QUOKOU02.00 ", "20201701000002", "000000078-085ﾋ", "20161213", "              ", "          00001", "000000000000025", "000000000000127", " 20161213163515", "201704071736  1", "               ", "              1", "               ", "               ", " ", name, "00006" });
                createAttach();

                name = "802017903" + j;
                insert(new string[] { j, "0502", "ORDERS02.00 ", "000000078-085ﾋ", "              ", "        ", "000000078-085ﾋ", "          00001", "000000000000025", "000000000000127", "20170413090414 ", "              1", "               ", "              0", "00001          ", "               ", " ", name, "00011" });
                createAttach();

                name = "802017904" + j;
                insert(new string[] { j, "0506", "ORDRSP02.00 ", "20201701000002", "000000078-085ﾋ", "20170406", "000000078-085ﾋ", "          00001", "000000000000025", "000000000000127", " 20170413090414", "201704131729  1", "               ", "              0", "00001          ", "               ", "0", name, "00013" });
                createAttach();
            }
        }

        /// <summary>
        /// 証明書Mの再登録
        /// </summary>
        public static void CertMID_Refresh(class_HardEDI _log = null)
        {
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
            // The log name carries a timestamp, so each run writes a new file.
            string logFileName = string.Format("CertMID_Refresh_{0}.log", VALMEVIO.class_GalveVia_Aggregate.ToString5(DateTime.Now));
            string originalFileName = "";
            class_HardEDI log = null;

            if (_log == null)
            {
                // Without a caller's log, a new log object is created under the timestamped name.
                log = new class_HardEDI(logFileName);
            }
            else
            {
                // A caller's log object is temporarily pointed at a separate file in the same
                // folder. Its old file name is restored at the end of the method.
                originalFileName = _log.FileName;
                log = _log;
                _log.FullPath = Path.Combine(_log.DirName, logFileName);
            }

            // The KEYMANAGE listing is written first, so the log shows every file, including those
            // that do not load as certificates.
            log.Write("'KEYMANAGE' Items...");
            foreach (string file in Directory.EnumerateFiles(class_Path_And_Name.Dir.KEYMANAGE, "*.*", SearchOption.TopDirectoryOnly))
            {
                // Each KEYMANAGE file is listed with its name padded to 19 bytes, its write time,
                // and either ○ with the certificate subject or × with the load error on one line.
                string line = VALMEVIO.class_GalveVia_Aggregate.PadRightB(Path.GetFileName(file), 19);
                line = line + VALMEVIO.class_GalveVia_Aggregate.ToString7(File.GetLastWriteTime(file)) + " ";
                try
                {
                    X509Certificate2 cert = new X509Certificate2(file);
                    line = line + "○" + cert.Subject;
                }
                catch (Exception ex)
                {
                    line = line + "×" + VALMEVIO.class_GalveVia_Aggregate.Delete(ex.Message, new string[] { "\r", "\n" });
                }
                log.Write(line);
            }

            // Passphrases are read before the truncate below, because 証明書M is the only source of
            // them.
            DataTable passphraseTable = sql.dttb_SQL_Select("select パスフレーズ from 証明書M where パスフレーズ <> '' and 証明書タイプ = 0");
            List<string> passphrases = new List<string>();
            if (passphraseTable.Rows.Count > 0)
            {
                // Passphrases are trimmed before they are decrypted. Every own-company passphrase
                // is tried against every p12 below.
                foreach (DataRow row in passphraseTable.Rows) passphrases.Add(class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["パスフレーズ"], null).Trim()));
            }

            log.WriteLMO(VALMEVIO.class_GalveVia_Aggregate.GetForString("*", 200));
            log.Write("既存の証明書Mレコードを削除し、再登録します。ID管理テーブルも調整します。");

            log.WriteLMO("\r\n処理前：既存データの確認");
            // fn_WriteCertTables dumps 自社M, 他社M, 証明書M and the 証明書Ｍ counter row, so the log shows
            // the state before and after the rebuild.
            fn_WriteCertTables(sql, log);

            // The table is emptied here. Every later insert rebuilds it, and any row that fails to
            // match is gone from 証明書M after this call.
            log.Write(string.Format("証明書M 削除結果:{0}", sql.bol_SQL("truncate table 証明書M")));
            log.WriteLMO("");

            // mid starts at -1, so the first registered certificate gets MID 0. Own-company rows
            // take 0, 1, 2 and so on in the order 自社M returns them.
            int mid = -1;

            // 自社
            string[] p12Files = Directory.GetFiles(class_Path_And_Name.Dir.KEYMANAGE)
                .Where(w => Path.GetExtension(w).ToLower() == ".p12")
                .OrderByDescending(f => File.GetLastWriteTime(f))
                .ToArray();

            // Own-company rows are visited in query order. A row gets the next MID only when a
            // matching p12 is found.
            foreach (DataRow row in sql.dttb_SQL_Select("select 自社証明書標準企業CD from 自社M where 自社CD <> '0'").Rows)
            {
                log.Write(string.Format("再登録)自社 {0} ", VALMEVIO.class_GalveVia_Aggregate.GetForString(" ", 40)));

                class_CINET_Cert cert = null;
                bool isFound = false;
                string encryptedPassphrase = "";

                // p12 files are tried newest first, so when two files carry the same company code,
                // the most recently written one wins.
                foreach (string p12 in p12Files)
                {
                    // Each p12 is tried with every stored own-company passphrase. The first pair
                    // that opens and whose company code equals the row's code is taken.
                    foreach (string passphrase in passphrases)
                    {
                        cert = new class_CINET_Cert(p12, passphrase, false);
                        if (cert.bol_Standby && VALMEVIO.class_GalveVia_Aggregate.ToStr(row["自社証明書標準企業CD"], null) == cert.str_company_code)
                        {
                            isFound = true;
                            // The passphrase is stored re-encrypted, in the same form that
                            // str_Decryption_S reads elsewhere in this class.
                            encryptedPassphrase = class_JalleLio_DLL_Declare.str_Encryption_S(passphrase);
                            break;
                        }
                    }
                    if (isFound) break;
                }

                if (isFound)
                {
                    mid++;
                    log.Write(string.Format("OK MID={0}", mid));

                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("削除区分", "0", System.Data.SqlDbType.NVarChar);
                    // 表示No and 証明書MID get the same number for each certificate.
                    sql.Insert_Update("表示No", mid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書タイプ", 0, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書MID", mid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("パスフレーズ", encryptedPassphrase, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書発行機関", cert.p_str_LocalDB_証明書発行機関, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("所有者", cert.p_str_LocalDB_所有者, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書フィンガプリント", cert.p_str_LocalDB_証明書フィンガプリント, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("シリアルナンバー", cert.p_str_LocalDB_シリアルナンバー, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("開始有効期限", cert.p_str_LocalDB_開始有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("終了有効期限", cert.p_str_LocalDB_終了有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("備考", cert.str_publickey_algorithm, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update_from("証明書M", null, true);

                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    // 更新カウンタ is raised in place by passing the expression as its value.
                    sql.Insert_Update("更新カウンタ", "更新カウンタ + 1", System.Data.SqlDbType.Udt);
                    sql.Insert_Update("証明書MID", mid, System.Data.SqlDbType.NVarChar);
                    // 自社M is matched by company code, escaped with str_SqlEscape, so every row
                    // with that code gets the MID.
                    sql.Insert_Update_from("自社M", "自社証明書標準企業CD = '" + str_SqlEscape(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["自社証明書標準企業CD"], null)) + "'", true);
                }
                else
                {
                    // An own-company row with no matching p12 gets no certificate row, and its old
                    // 証明書MID is left unchanged.
                    log.Write("failure.");
                }
            }

            log.WriteLMO("");

            // 他社
            string[] derFiles = Directory.GetFiles(class_Path_And_Name.Dir.KEYMANAGE)
                .Where(w => Path.GetExtension(w).ToLower() == ".der")
                .OrderByDescending(f => File.GetLastWriteTime(f))
                .ToArray();

            DataTable tasha = sql.dttb_SQL_Select("select 他社名, 他社CD, 他社証明書標準企業CD, 他社メールアドレス, 他社証明書メールアドレス from 他社M where 他社CD <> '0'");

            log.Write("*.der 読み込み(new Cert(der))");
            List<class_CINET_Cert> certList = new List<class_CINET_Cert>();
            // Every .der is loaded once and reused for each 他社M row. An entry whose bol_Standby is
            // false never matches.
            foreach (string der in derFiles) certList.Add(new class_CINET_Cert(der, null, false));
            log.Write(string.Format("OK *.der(CertList.Count)={0}", certList.Count));
            log.WriteLMO("");

            // Partner rows come from the 他社M query above, all codes except 0, deleted rows
            // included.
            foreach (DataRow row in tasha.Rows)
            {
                log.Write(string.Format("再登録)他社 {0} ", VALMEVIO.class_GalveVia_Aggregate.PadRightB(row["他社名"], 40)));

                class_CINET_Cert matched = null;
                bool isFound = false;

                foreach (class_CINET_Cert cert in certList)
                {
                    // A .der matches when the standard company code equals the certificate's code,
                    // or either stored mail address equals the certificate address. The first
                    // certificate in newest-first order wins.
                    if (cert.bol_Standby
                        && (VALMEVIO.class_GalveVia_Aggregate.ToStr(row["他社証明書標準企業CD"], null) == cert.str_company_code
                            || VALMEVIO.class_GalveVia_Aggregate.ToStr(row["他社証明書メールアドレス"], null) == cert.str_mail_address
                            || VALMEVIO.class_GalveVia_Aggregate.ToStr(row["他社メールアドレス"], null) == cert.str_mail_address))
                    {
                        matched = cert;
                        isFound = true;
                        break;
                    }
                }

                if (isFound)
                {
                    int certMid = -1;
                    // An other-company certificate already inserted in this run with the same
                    // serial is reused, so two 他社M rows sharing one certificate get one MID.
                    // Otherwise the next free MID is taken.
                    DataTable midTable = sql.dttb_SQL_Select("select 証明書MID from 証明書M where シリアルナンバー = '{0}' and 証明書タイプ = 1", matched.p_str_LocalDB_シリアルナンバー);
                    // The stored MID is turned back into a number with ToStr and then int_Parse.
                    if (midTable != null && midTable.Rows.Count > 0) certMid = VALMEVIO.class_GalveVia_Aggregate.int_Parse(VALMEVIO.class_GalveVia_Aggregate.ToStr(midTable.Rows[0]["証明書MID"], null));
                    else certMid = ++mid;

                    log.Write(string.Format("OK MID={0}", certMid));

                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("削除区分", "0", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("表示No", certMid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書タイプ", 1, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書MID", certMid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書発行機関", matched.p_str_LocalDB_証明書発行機関, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("所有者", matched.p_str_LocalDB_所有者, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書フィンガプリント", matched.p_str_LocalDB_証明書フィンガプリント, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("シリアルナンバー", matched.p_str_LocalDB_シリアルナンバー, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("開始有効期限", matched.p_str_LocalDB_開始有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("終了有効期限", matched.p_str_LocalDB_終了有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("備考", matched.str_publickey_algorithm, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update_from("証明書M", null, true);

                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新カウンタ", "更新カウンタ+1", System.Data.SqlDbType.Udt);
                    sql.Insert_Update("証明書MID", certMid, System.Data.SqlDbType.NVarChar);
                    // The company code and certificate mail address in 他社M are overwritten with
                    // the values read from the matched certificate.
                    sql.Insert_Update("他社証明書標準企業CD", matched.str_company_code, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("他社証明書メールアドレス", matched.str_mail_address, System.Data.SqlDbType.NVarChar);
                    // 他社M is matched by 他社CD, escaped, so only that partner row is changed.
                    sql.Insert_Update_from("他社M", "他社CD = '" + str_SqlEscape(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["他社CD"], null)) + "'", true);
                }
                else
                {
                    // A partner with no matching .der keeps its old 証明書MID and the values in its
                    // row.
                    log.Write("failure.");
                }
            }

            // ID管理
            sql.Insert_Update_ReSet();
            sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
            sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("更新カウンタ", "更新カウンタ+1", System.Data.SqlDbType.Udt);
            // mid now holds the highest MID handed out, own and other companies together, or -1
            // when nothing matched.
            sql.Insert_Update("IDカウンタ", mid, System.Data.SqlDbType.Int);
            // The ID管理 row name uses a full-width Ｍ, unlike the table name 証明書M, and the where
            // clause has to keep that form.
            sql.Insert_Update_from("ID管理", "テーブル名称 = '証明書Ｍ'", true);

            // 未登録の証明書ファイルを削除
            List<string> registeredFiles = VALMEVIO.class_GalveVia_Aggregate.strA_GetLineByFile(class_Path_And_Name.Def.RSMailCert, 932).AsEnumerable()
                .Where(w => w.IndexOf("File=") == 0)
                .Select(s => VALMEVIO.class_GalveVia_Aggregate.Delete(s, new string[] { "File=" }))
                .ToList();

            // A KEYMANAGE .der file is kept only when its name appears on a File= line of the mail
            // component's certificate list, read in code page 932.
            foreach (string derName in Directory.EnumerateFiles(class_Path_And_Name.Dir.KEYMANAGE, "*.der", SearchOption.TopDirectoryOnly).Select(s => Path.GetFileName(s)))
            {
                if (!registeredFiles.Contains(derName)) VALMEVIO.class_GalveVia_Aggregate.bol_File_And_Directory_Delete(class_Path_And_Name.Dir.KEYMANAGE + derName, false, true, false);
            }

            // 他社Mに無い相手先の鍵を削除
            EnumerableRowCollection<string> tashaNames = tasha.AsEnumerable().Select(s => s.Field<string>("他社名").Trim());
            // The customer list is read in code page 932, like the certificate list above.
            foreach (string line in VALMEVIO.class_GalveVia_Aggregate.strA_GetLineByFile(class_Path_And_Name.Def.RSMailCustomer, 932))
            {
                // Customer entries are the lines that start with ":". A key whose name is not
                // among the trimmed 他社M names is removed from the mail component.
                if (line.IndexOf(":") == 0)
                {
                    string customerName = VALMEVIO.class_GalveVia_Aggregate.Delete(line, new string[] { ":" });
                    // Names are compared exactly with the trimmed 他社名 values, so a difference in
                    // spacing inside a name also removes the key.
                    if (!tashaNames.Contains(customerName)) class_RSMail_DLL_Declare.DeleteKey(customerName);
                }
            }

            // The remarks column of each company row is copied from its certificate row. It
            // becomes NULL where the MID has no certificate.
            sql.bol_SQL("update 自社M set 備考 = (select 備考 from 証明書M where 自社M.証明書MID = 証明書M.証明書MID)");
            sql.bol_SQL("update 他社M set 備考 = (select 備考 from 証明書M where 他社M.証明書MID = 証明書M.証明書MID)");

            log.WriteLMO("\r\n処理後：調整後データの確認");
            // The second dump lets the log compare the tables with their state before the
            // truncate.
            fn_WriteCertTables(sql, log);

            // The restore runs only on normal completion. An exception leaves the caller's log
            // aimed at the CertMID_Refresh file.
            if (_log != null) _log.FullPath = Path.Combine(_log.DirName, originalFileName);
        }

        /// <summary>
        /// KEYMANAGEを基準に証明書Mを再登録
        /// </summary>
        public static void CertMID_Refresh_BaseKEYMANAGE()
        {
            // Unlike CertMID_Refresh, this variant empties KEYMANAGE into its log folder and
            // imports keys into the mail component as it registers them. It matches partners by
            // serial number from the customer list, not by company code or mail address.
            class_HardEDI log = new class_HardEDI(string.Format("CertMID_Refresh_{0}.log", VALMEVIO.class_GalveVia_Aggregate.ToString5(DateTime.Now)));
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);

            // 相手先の会社名とシリアル番号
            DataTable customers = new DataTable();
            customers.Columns.Add("会社名", typeof(string));
            customers.Columns.Add("SerialNo", typeof(string));

            // companyName holds the last line seen without "#", and it starts empty, so a serial
            // line before any company line is stored with an empty name.
            string companyName = "";
            foreach (string line in VALMEVIO.class_GalveVia_Aggregate.strA_GetLineByFile(class_Path_And_Name.Def.RSMailCustomer, 932))
            {
                if (VALMEVIO.class_GalveVia_Aggregate.bol_Including(line, "#"))
                {
                    // A serial line looks like "#xx:xx-xx". Separators and spaces are removed and
                    // the text is upper-cased, so it can be compared with
                    // X509Certificate2.GetSerialNumberString.
                    string serialNo = VALMEVIO.class_GalveVia_Aggregate.Delete(VALMEVIO.class_GalveVia_Aggregate.SubstringWord_After(line, "#"), new string[] { ":", ";", "-", " " }).ToUpper();
                    customers.Rows.Add(new object[] { VALMEVIO.class_GalveVia_Aggregate.Delete(companyName, new string[] { ":" }), serialNo });
                }
                else
                {
                    // A line without "#" sets the company for the serial lines that follow it. The
                    // leading ":" is stripped when the pair is stored.
                    companyName = line;
                }
            }

            // Every file in KEYMANAGE is moved into this run's log folder before anything is
            // re-imported. From here on, the p12 and der files are read from the log folder and
            // not from KEYMANAGE.
            foreach (string file in Directory.EnumerateFiles(class_Path_And_Name.Dir.KEYMANAGE, "*.*", SearchOption.TopDirectoryOnly)) File.Move(file, log.DirName + Path.GetFileName(file));

            // Passphrases come from the current 証明書M. After the truncate below there would be none
            // left to try.
            DataTable passphraseTable = sql.dttb_SQL_Select("select パスフレーズ from 証明書M where パスフレーズ <> '' and 証明書タイプ = 0");
            List<string> passphrases = new List<string>();
            if (passphraseTable.Rows.Count > 0)
            {
                foreach (DataRow row in passphraseTable.Rows) passphrases.Add(class_JalleLio_DLL_Declare.str_Decryption_S(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["パスフレーズ"], null).Trim()));
            }

            log.WriteLMO(VALMEVIO.class_GalveVia_Aggregate.GetForString("*", 200));
            log.WriteLMO(VALMEVIO.class_GalveVia_Aggregate.ToString3(DateTime.Now));
            log.WriteLMO("既存の証明書Mレコードを削除し、再登録します。ID管理テーブルも調整します。");

            log.WriteLMO("\r\n処理前：既存データの確認");
            fn_WriteCertTables(sql, log);

            // The truncate result is logged as returned by int_SQL.
            log.WriteLMO("削除結果:{0}", sql.int_SQL("truncate table 証明書M"));

            int mid = -1;

            // 自社
            string[] p12Files = Directory.GetFiles(log.DirName)
                .Where(w => Path.GetExtension(w).ToLower() == ".p12")
                .OrderByDescending(f => File.GetLastWriteTime(f))
                .ToArray();

            // Own-company matching works as in CertMID_Refresh, newest p12 first, but it reads
            // from the log folder.
            foreach (DataRow row in sql.dttb_SQL_Select("select 自社証明書標準企業CD from 自社M where 自社CD <> '0'").Rows)
            {
                log.WriteLMO("再登録)自社 {0} ", VALMEVIO.class_GalveVia_Aggregate.GetForString(" ", 40));

                class_CINET_Cert cert = null;
                bool isFound = false;
                string encryptedPassphrase = "";
                string matchedP12 = "";
                string matchedPassphrase = "";

                foreach (string p12 in p12Files)
                {
                    foreach (string passphrase in passphrases)
                    {
                        cert = new class_CINET_Cert(p12, passphrase, false);
                        if (cert.bol_Standby && VALMEVIO.class_GalveVia_Aggregate.ToStr(row["自社証明書標準企業CD"], null) == cert.str_company_code)
                        {
                            isFound = true;
                            encryptedPassphrase = class_JalleLio_DLL_Declare.str_Encryption_S(passphrase);
                            matchedP12 = p12;
                            matchedPassphrase = passphrase;
                            break;
                        }
                    }
                    if (isFound) break;
                }

                if (isFound)
                {
                    mid++;
                    log.WriteLMO("OK MID={0}", mid);

                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("削除区分", "0", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("表示No", mid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書タイプ", 0, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書MID", mid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("パスフレーズ", encryptedPassphrase, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書発行機関", cert.p_str_LocalDB_証明書発行機関, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("所有者", cert.p_str_LocalDB_所有者, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書フィンガプリント", cert.p_str_LocalDB_証明書フィンガプリント, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("シリアルナンバー", cert.p_str_LocalDB_シリアルナンバー, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("開始有効期限", cert.p_str_LocalDB_開始有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("終了有効期限", cert.p_str_LocalDB_終了有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("備考", cert.str_publickey_algorithm, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update_from("証明書M", null, true);

                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新カウンタ", "更新カウンタ + 1", System.Data.SqlDbType.Udt);
                    sql.Insert_Update("証明書MID", mid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update_from("自社M", "自社証明書標準企業CD = '" + str_SqlEscape(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["自社証明書標準企業CD"], null)) + "'", true);

                    // The matched p12 is imported into the mail component with the same passphrase
                    // that decrypted it, so the stored key and the database row come from one
                    // file.
                    class_RSMail_DLL_Declare.RSMailImportPKCS12(matchedP12, matchedPassphrase);
                }
                else
                {
                    log.WriteLMO("failure.");
                }
            }

            // 他社
            int? count = sql.SQL_Result_OneCell<int>("select count(*) from 証明書M");
            // The MID of other-company certificates continues from the row count after own-company
            // rows were inserted. With 2 own rows, count is 2, nextMid starts at 3, and the first
            // .der match gets 4.
            int? nextMid = count + 1;

            // The .der files are read from the log folder. A file that cannot be loaded throws
            // here, and the method has no catch.
            foreach (string der in Directory.EnumerateFiles(log.DirName, "*.der", SearchOption.TopDirectoryOnly))
            {
                X509Certificate2 x509 = new X509Certificate2(der);
                string serialNo = x509.GetSerialNumberString();
                // The serial is inserted into a DataTable.Select filter. A match may return
                // several customer rows, and every one of them is linked to the same certificate
                // MID.
                DataRow[] matchedRows = customers.Select("SerialNo = '" + serialNo + "'");

                if (matchedRows.Any())
                {
                    nextMid = nextMid + 1;
                    log.WriteLMO("OK MID={0}", mid);

                    // The certificate object is built from the X509 instance already loaded, not
                    // from the file path.
                    class_CINET_Cert cert = new class_CINET_Cert(new X509Certificate2Collection(x509), null);

                    sql.Insert_Update_ReSet();
                    sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                    sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("削除区分", "0", System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("表示No", nextMid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書タイプ", 1, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書MID", nextMid, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書発行機関", cert.p_str_LocalDB_証明書発行機関, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("所有者", cert.p_str_LocalDB_所有者, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("証明書フィンガプリント", cert.p_str_LocalDB_証明書フィンガプリント, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("シリアルナンバー", cert.p_str_LocalDB_シリアルナンバー, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("開始有効期限", cert.p_str_LocalDB_開始有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("終了有効期限", cert.p_str_LocalDB_終了有効期限, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update("備考", cert.str_publickey_algorithm, System.Data.SqlDbType.NVarChar);
                    sql.Insert_Update_from("証明書M", null, true);

                    foreach (DataRow row in matchedRows)
                    {
                        // The .der is imported under each matched company name before that
                        // company's 他社M row is pointed at the new MID.
                        class_RSMail_DLL_Declare.RSMailImportPKCS7(der, VALMEVIO.class_GalveVia_Aggregate.TRIM(row["会社名"]), true);

                        sql.Insert_Update_ReSet();
                        sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
                        sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
                        sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
                        sql.Insert_Update("更新カウンタ", "更新カウンタ+1", System.Data.SqlDbType.Udt);
                        sql.Insert_Update("証明書MID", nextMid, System.Data.SqlDbType.NVarChar);
                        // 他社M rows are matched by name here, not by 他社CD, so every row with
                        // exactly that name gets the MID.
                        sql.Insert_Update_from("他社M", "他社名 = '" + str_SqlEscape(VALMEVIO.class_GalveVia_Aggregate.ToStr(row["会社名"], null)) + "'", true);
                    }
                }
            }

            // ID管理
            sql.Insert_Update_ReSet();
            sql.Insert_Update("更新日", DateTime.Now, System.Data.SqlDbType.DateTime);
            sql.Insert_Update("更新操作者", "CertMID_Refresh", System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("更新画面ID", "SYVOTRO_M_WRAPPER", System.Data.SqlDbType.NVarChar);
            sql.Insert_Update("更新カウンタ", "更新カウンタ+1", System.Data.SqlDbType.Udt);
            // The ID counter is set to the highest MID handed out: the last other-company MID when
            // a .der matched (they run from count + 2), else the last own-company MID.
            sql.Insert_Update("IDカウンタ", nextMid > count + 1 ? nextMid : mid, System.Data.SqlDbType.Int);
            sql.Insert_Update_from("ID管理", "テーブル名称 = '証明書Ｍ'", true);

            sql.bol_SQL("update 自社M set 備考 = (select 備考 from 証明書M where 自社M.証明書MID = 証明書M.証明書MID)");
            sql.bol_SQL("update 他社M set 備考 = (select 備考 from 証明書M where 他社M.証明書MID = 証明書M.証明書MID)");

            log.WriteLMO("\r\n処理後：調整後データの確認");
            // The final dump records the tables after both passes and the ID管理 update.
            fn_WriteCertTables(sql, log);
        }

        /// <summary>
        /// 証明書関連テーブルの内容をログ出力
        /// </summary>
        private static void fn_WriteCertTables(VALMEVIO.class_SQL sql, class_HardEDI log)
        {
            // The leading and trailing CRLF give empty lines, which the IsNullOrEmpty test skips.
            foreach (string query in VALMEVIO.class_GalveVia_Aggregate.strA_GetLine("\r\nselect 更新日,削除区分,自社CD,自社証明書標準企業CD,自社名,証明書MID,自社メールアドレス,自社証明書メールアドレス from 自社M where 自社CD <> '0'\r\nselect 更新日,削除区分,他社CD,他社証明書標準企業CD,他社名,証明書MID,他社メールアドレス,他社証明書メールアドレス from 他社M where 他社CD <> '0'\r\nselect 更新日,証明書タイプ,証明書ＭＩＤ,所有者,証明書発行機関,証明書フィンガプリント,シリアルナンバー,開始有効期限,終了有効期限,パスフレーズ,備考 from 証明書M\r\nselect 更新日,テーブル名称,ＩＤカウンタ from ID管理 where テーブル名称 = '証明書Ｍ'\r\n", false))
            {
                if (!string.IsNullOrEmpty(query))
                {
                    // The table label is everything after "from ", including any where clause.
                    string tableName = query.Substring(query.IndexOf("from ") + 5);
                    // Each statement is run as its own select against the shared connection
                    // object.
                    DataTable table = sql.dttb_SQL_Select(query);
                    // Each table is logged under its label in 【】, followed by its rows as
                    // formatted by GetMsv.
                    log.WriteLMO("\r\n【{0}】\r\n{1}", tableName, VALMEVIO.class_GalveVia_Aggregate.GetMsv(table, true));
                }
            }
            log.WriteLMO("");
        }

        /// <summary>
        /// SQL文字列リテラル用のエスケープ
        /// </summary>
        private static string str_SqlEscape(string value) => (value ?? "").Replace("'", "''");

        /// <summary>
        /// 不要なテーブルとビューの削除
        /// </summary>
        public static void Delete_UnNecessaryTableAndView_20170807()
        {
            VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);

            foreach (string table in VALMEVIO.class_GalveVia_Aggregate.strA_GetLine("\r\nm_ci_net_items\r\nm_cint_items\r\nt_cint0301\r\nt_cint0302\r\nt_cint0305\r\nt_cint0306\r\nt_cint0309\r\nt_cint0502\r\nt_cint0503\r\nt_cint0504\r\nt_cint0505\r\nt_cint0506\r\nt_cint0507\r\nt_cint0508\r\nt_cint0509\r\nt_cint0514\r\nt_cint0515\r\nt_cint0902\r\nt_cint0903\r\nt_cint0904\r\nt_cint1104\r\nt_cint1108\r\nt_cint1204\r\nt_cint1208\r\nt_mail\r\nt_attach_trace_20170321\r\nt_ci_net_clear_signature\r\nt_ci_net_mail_attach\r\nt_ci_net_mail_info\r\nt_mail_breakdown\r\nt_mail_overview\r\nt_trace\r\nt_trace_head\r\n", false))
            {
                // Tables are dropped before views. The bool from each bol_SQL call is discarded,
                // so the method gives no sign of which drops failed.
                sql.bol_SQL("drop table {0};", table);
            }

            foreach (string view in VALMEVIO.class_GalveVia_Aggregate.strA_GetLine("\r\nlv_t_ci_net_clear_signature\r\nlv_t_ci_net_mail_attach\r\nlv_t_ci_net_mail_info\r\nlv_t_cint0301\r\nlv_t_cint0302\r\nlv_t_cint0305\r\nlv_t_cint0306\r\nlv_t_cint0309\r\nlv_t_cint0502\r\nlv_t_cint0503\r\nlv_t_cint0504\r\nlv_t_cint0505\r\nlv_t_cint0506\r\nlv_t_cint0507\r\nlv_t_cint0508\r\nlv_t_cint0509\r\nlv_t_cint0514\r\nlv_t_cint0515\r\nlv_t_cint0902\r\nlv_t_cint0903\r\nlv_t_cint0904\r\nlv_t_cint1104\r\nlv_t_cint1108\r\nlv_t_cint1204\r\nlv_t_cint1208\r\nlv_t_mail_breakdown\r\nlv_t_mail_overview\r\nv_atatch_list\r\nv_dgv_Access_List\r\nv_dgv_Notification_list\r\nv_dgv_User\r\nv_send_recv\r\nv_send_recv_x\r\n", false))
            {
                // Views are dropped by name in the listed order, each as its own statement.
                sql.bol_SQL("drop view {0};", view);
            }
        }

        /// <summary>
        /// 送受信インデックス履歴のインデックス再作成
        /// </summary>
        public static bool DropCreateIndex_IX_20170807()
        {
            // The log name carries a timestamp, so each run writes a new file.
            class_HardEDI log = new class_HardEDI(string.Format("DropCreateIndex_IX_20170807_{0}.log", VALMEVIO.class_GalveVia_Aggregate.ToString5(DateTime.Now)));

            try
            {
                // indexColumnsQuery lists the columns of one named index that is not a primary
                // key, with a running number. It is run before and after the rebuild to record the
                // index definition.
                Func<string, string> indexColumnsQuery = s => string.Format("\r\nselect\r\n    No = row_number() over (partition by 1 order by t.name, ind.name, ind.index_id, ic.index_column_id),\r\n    IndexId = ic.index_column_id,\r\n    ColumnName = col.name\r\nfrom \r\n    sys.indexes ind \r\ninner join \r\n    sys.index_columns ic on  ind.object_id = ic.object_id and ind.index_id = ic.index_id \r\ninner join \r\n    sys.columns col on ic.object_id = col.object_id and ic.column_id = col.column_id \r\ninner join \r\n    sys.tables t on ind.object_id = t.object_id \r\nwhere\r\n    ind.name = '{0}' --indexname\r\nand\r\n    ind.is_primary_key = 0\r\norder by \r\n    t.name, ind.name, ind.index_id, ic.index_column_id\r\n", s);

                log.Write("処理開始");

                // The current directory is set from the registry first, and a failure there stops
                // before any database access.
                bool isRegistry = bol_SetCurrentDirectory();
                log.Write("レジストリチェック=" + isRegistry.ToString());

                if (!isRegistry)
                {
                    log.Write("レジストリが不正です。");
                    return false;
                }

                VALMEVIO.class_SQL sql = new VALMEVIO.class_SQL(p_str_Local_JalleLio_ConnectionString, 30);
                // The connection string is parsed only to log server, database, user and password
                // length. The password itself is never logged.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(p_str_Local_JalleLio_ConnectionString);
                log.Write("DataSource=" + builder.DataSource);
                log.Write("InitialCatalog=" + builder.InitialCatalog);
                log.Write("UserID=" + builder.UserID);
                // Only the password's length is logged, for example Password(len)=8.
                log.Write("Password(len)=" + VALMEVIO.class_GalveVia_Aggregate.ToStr(builder.Password.Length, null));

                // An empty password stops the method before any statement is run.
                if (builder.Password.Length <= 0)
                {
                    log.Write("Passwordが不正です。");
                    return false;
                }

                // A trivial query checks the connection before any index is dropped.
                if (!sql.bol_SQL("select getdate()"))
                {
                    log.Write("SQL Serverへの接続に失敗しています。");
                    log.Write("サービスが停止している可能性があります。");
                    return false;
                }

                DataTable indexA = sql.dttb_SQL_Select(indexColumnsQuery("IX_送受信インデックス履歴"));
                DataTable indexB = sql.dttb_SQL_Select(indexColumnsQuery("IX_送受信インデックス履歴Ｂ"));
                log.Write("IX_送受信インデックス履歴   確認結果:\r\n" + VALMEVIO.class_GalveVia_Aggregate.GetTsv(indexA, false, true));
                log.Write("IX_送受信インデックス履歴Ｂ 確認結果:\r\n" + VALMEVIO.class_GalveVia_Aggregate.GetTsv(indexB, false, true));

                // Both indexes are dropped before either is created. Drop and create results are
                // logged but do not change the returned value.
                bool resultA = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴_01_Drop);
                bool resultB = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴Ｂ_01_Drop);
                log.Write("IX_送受信インデックス履歴   削除結果:" + resultA.ToString());
                log.Write("IX_送受信インデックス履歴Ｂ 削除結果:" + resultB.ToString());

                // The create scripts come from the project resources, as the drop scripts do.
                resultA = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴_02_Create);
                resultB = sql.bol_SQL(Properties.Resources.IX_送受信インデックス履歴Ｂ_02_Create);
                log.Write("IX_送受信インデックス履歴   作成結果:" + resultA.ToString());
                log.Write("IX_送受信インデックス履歴Ｂ 作成結果:" + resultB.ToString());

                // The same column query runs again, so the log shows each index after it was
                // recreated.
                indexA = sql.dttb_SQL_Select(indexColumnsQuery("IX_送受信インデックス履歴"));
                indexB = sql.dttb_SQL_Select(indexColumnsQuery("IX_送受信インデックス履歴Ｂ"));
                log.Write("IX_送受信インデックス履歴   確認結果:\r\n" + VALMEVIO.class_GalveVia_Aggregate.GetTsv(indexA, false, true));
                log.Write("IX_送受信インデックス履歴Ｂ 確認結果:\r\n" + VALMEVIO.class_GalveVia_Aggregate.GetTsv(indexB, false, true));

                log.Write("処理終了");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged by message and returns false, whichever step raised it.
                log.Write(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// ローカルのSQL Serverサービスが実行中か
        /// </summary>
        public static bool IsLocalSqlServiceRunning()
        {
            string instanceName = "MSSQLSERVER";
            // The server name is read from the DATABASE section of the main ini.
            string serverName = new VALMEVIO.class_ini(class_Path_And_Name.Ini.SyvoTro, null).str_getValue("DATABASE", "SERVER_NAME");
            int index = serverName.IndexOf("\\");
            // A server name such as "HOST\\SQLEXPRESS" gives the instance "SQLEXPRESS". A name
            // without a backslash keeps the default instance name "MSSQLSERVER". The name is
            // upper-cased to match the service display name.
            if (index >= 0) instanceName = serverName.Substring(index + 1).ToUpper();

            // The services checked are those of this machine, whatever host SERVER_NAME names.
            foreach (ServiceController service in ServiceController.GetServices(Environment.MachineName))
            {
                // Only services whose display name contains "SQL Server (INSTANCE)" count, and
                // only a matching service that is not Running gives false. If no matching service
                // exists at all, the method still returns true.
                if (service.DisplayName.IndexOf("SQL Server (" + instanceName + ")") >= 0 && service.Status != ServiceControllerStatus.Running) return false;
            }
            return true;
        }

        /// <summary>
        /// VB6ソース整理用ツール
        /// </summary>
        public static class class_VB6_Liquidation
        {
            /// <summary>
            /// 「関数名」コメント行の削除
            /// </summary>
            public static void 関数名削除(string str_DirPath)
            {
                VALMEVIO.class_Standard_Instance.StringBuilder_MR deletedLines = new VALMEVIO.class_Standard_Instance.StringBuilder_MR();

                // Every file under the folder is scanned, but only .frm, .bas and .cls files are
                // changed. The extension test ignores case.
                foreach (string file in Directory.EnumerateFiles(str_DirPath, "*.*", SearchOption.AllDirectories))
                {
                    try
                    {
                        string ext = Path.GetExtension(file).ToLower();
                        if (ext == ".frm" || ext == ".bas" || ext == ".cls")
                        {
                            string[] lines = VALMEVIO.class_GalveVia_Aggregate.strA_GetLineByFile(file, 932);
                            // Unreadable files are skipped and keep their content.
                            if (lines == null) continue;

                            VALMEVIO.class_Standard_Instance.StringBuilder_MR source = new VALMEVIO.class_Standard_Instance.StringBuilder_MR();
                            foreach (string line in lines)
                            {
                                // compact has every half-width and full-width space removed. It is
                                // used only for the test; the original line is what gets written
                                // back.
                                string compact = VALMEVIO.class_GalveVia_Aggregate.Delete(line, new string[] { " ", "\u3000" });
                                // A line is removed only when, after deleting half- and full-width
                                // spaces, it starts with a quote and contains "関数名". Every other
                                // line is written back unchanged.
                                if (compact.Length > 0 && VALMEVIO.class_GalveVia_Aggregate.Left(compact, 1) == "'" && VALMEVIO.class_GalveVia_Aggregate.bol_Including(compact, "関数名")) deletedLines.AppendLine(file + "\t" + compact);
                                else source.AppendLine(line);
                            }

                            // The file is rewritten in code page 932, the same encoding it was
                            // read with. Non-ASCII text keeps its byte form.
                            using (StreamWriter sw = new StreamWriter(file, false, Encoding.GetEncoding(932)))
                            {
                                sw.Write(source.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error in one file is logged, and the scan goes on with the next file.
                        VALMEVIO.class_Developer_LorviDor.Console_Write(ex);
                    }
                }

                // The removed lines are collected with their file path, one per line, and saved to
                // the desktop so the deletions can be reviewed.
                using (StreamWriter sw = new StreamWriter(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "関数名削除.txt", false, Encoding.GetEncoding(932)))
                {
                    sw.Write(deletedLines.ToString());
                }
            }

            /// <summary>
            /// 宣言の参照数調査
            /// </summary>
            public static void 影響範囲調査(string str_DirPath)
            {
                // enabledSource gathers every non-comment statement, trimmed and with spaces
                // collapsed. The reference counts are taken against this text.
                VALMEVIO.class_Standard_Instance.StringBuilder_MR enabledSource = new VALMEVIO.class_Standard_Instance.StringBuilder_MR();
                List<string> declarations = new List<string>();

                foreach (string file in Directory.EnumerateFiles(str_DirPath, "*.*", SearchOption.AllDirectories))
                {
                    try
                    {
                        string ext = Path.GetExtension(file).ToLower();
                        if (ext == ".frm" || ext == ".bas" || ext == ".cls")
                        {
                            string[] lines = VALMEVIO.class_GalveVia_Aggregate.strA_GetLineByFile(file, 932);
                            if (lines == null) continue;

                            foreach (string line in lines)
                            {
                                string compact = VALMEVIO.class_GalveVia_Aggregate.Delete(line, new string[] { " ", "\u3000" });
                                // Blank lines and lines whose first non-space character is a quote
                                // are left out of the searchable source.
                                if (compact.Length != 0 && VALMEVIO.class_GalveVia_Aggregate.Left(compact, 1) != "'")
                                {
                                    // Runs of double spaces are collapsed repeatedly. Declarations
                                    // therefore have single spaces, and keywords such as "Private
                                    // Sub " match with their single trailing space.
                                    string statement = VALMEVIO.class_GalveVia_Aggregate.str_ReplaceLoop(line.Trim(), "  ", " ");
                                    enabledSource.AppendLine(statement);

                                    // The eleven keywords are Type, Const, Sub and Function in
                                    // Private and Public form, Sub and Function in Friend form,
                                    // and Dim.
                                    foreach (string keyword in new string[] { "Private Type ", "Private Const ", "Private Sub ", "Private Function ", "Public Type ", "Public Const ", "Public Sub ", "Public Function ", "Friend Sub ", "Friend Function ", "Dim " })
                                    {
                                        // Matching ignores case and only counts a keyword at the
                                        // very start of the statement. The loop breaks on the
                                        // first hit, so a statement yields at most one
                                        // declaration.
                                        if (statement.ToLower().IndexOf(keyword.ToLower()) == 0)
                                        {
                                            string rest = statement.Substring(keyword.Length);
                                            // head holds the original line, the text after the
                                            // keyword and the keyword, each followed by a tab. The
                                            // extracted name is appended as the fourth field.
                                            string head = line + "\t" + rest + "\t" + keyword + "\t";

                                            // The order of these tests decides the name that is
                                            // extracted. For "Dim a(3) As Long", the ") As " test
                                            // must run before the plain " As " test so the name is
                                            // "a" and not "a(3)". Const names end at " = ",
                                            // procedure names end at "(", and anything else ends
                                            // at the first space.
                                            if (rest.IndexOf(") As ") > 0 && keyword == "Dim ") declarations.Add(head + VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf("(")));
                                            else if (rest.IndexOf(" As ") > 0 && keyword == "Dim ") declarations.Add(head + VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf(" As ")));
                                            else if (rest.IndexOf(" = ") > 0 && keyword.IndexOf("Const") > 0) declarations.Add(head + VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf(" = ")));
                                            else if (rest.IndexOf("(") > 0) declarations.Add(head + VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf("(")));
                                            else if (rest.IndexOf(" ") > 0) declarations.Add(head + VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf(" ")));
                                            else declarations.Add(head + rest);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        VALMEVIO.class_Developer_LorviDor.Console_Write(ex);
                    }
                }

                // The first report is the searchable source itself, with a timestamp in its file
                // name.
                using (StreamWriter sw = new StreamWriter(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "影響範囲調査1_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt", false, Encoding.GetEncoding(932)))
                {
                    sw.Write(enabledSource.ToString());
                }

                // This file is opened in append mode, while the first output file is overwritten.
                // A second run in the same second adds to this file.
                using (StreamWriter sw = new StreamWriter(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "影響範囲調査2_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt", true, Encoding.GetEncoding(932)))
                {
                    foreach (string declaration in declarations)
                    {
                        // Each declaration line is "line<TAB>rest<TAB>keyword<TAB>name". The name
                        // starts just after the third tab, so the start is that tab's position
                        // plus one.
                        int start = VALMEVIO.class_GalveVia_Aggregate.CountIndexOf(declaration, "\t", 3) + 1;
                        string name = declaration.Substring(start);
                        // The declaring statement is itself part of enabledSource, so a name that
                        // is declared once and never used still counts at least once.
                        sw.WriteLine(declaration + "\t" + VALMEVIO.class_GalveVia_Aggregate.int_CountString(enabledSource.ToString(), new string[] { name }));
                    }
                }
            }

            /// <summary>
            /// 宣言の参照数調査(行単位のテーブル出力)
            /// </summary>
            public static void 影響範囲調査2(string str_DirPath)
            {
                VALMEVIO.class_Standard_Instance.StringBuilder_MR strb_EnabledSource = new VALMEVIO.class_Standard_Instance.StringBuilder_MR(1000000);
                // db_one is a typed table with one row per recorded line: path, line number, text,
                // keyword, name, reference count and line type.
                DB.VB6_Liquidation.db_linesDataTable db_one = new DB.VB6_Liquidation.db_linesDataTable();

                foreach (string file in Directory.EnumerateFiles(str_DirPath, "*.*", SearchOption.AllDirectories))
                {
                    int lineNo = 0;
                    // relativePath is the full path with the root folder and its separator
                    // removed.
                    string relativePath = VALMEVIO.class_GalveVia_Aggregate.Delete(file, new string[] { str_DirPath + "\\" });

                    try
                    {
                        string ext = Path.GetExtension(file).ToLower();
                        if (ext == ".frm" || ext == ".bas" || ext == ".cls")
                        {
                            string[] lines = VALMEVIO.class_GalveVia_Aggregate.strA_GetLineByFile(file, 932);
                            if (lines == null) continue;

                            // A .frm file starts with form layout lines before the "Attribute"
                            // block. Lines are recorded only after that block ends. .bas and .cls
                            // files skip straight to the recorded state.
                            e_dotFrm state = ext == ".frm" ? e_dotFrm.Attribute出現前 : e_dotFrm.Attribute確認後;

                            lines.ToList().ForEach(x =>
                            {
                                switch (state)
                                {
                                    case e_dotFrm.Attribute出現前:
                                        // The state moves to "in Attribute" when a line starts
                                        // with "Attribute". It moves to "after" on the first
                                        // following line that does not contain "Attribute"
                                        // anywhere, and that line is itself recorded.
                                        if (x.IndexOf("Attribute") == 0) state = e_dotFrm.Attribute出現中;
                                        break;
                                    case e_dotFrm.Attribute出現中:
                                        if (!VALMEVIO.class_GalveVia_Aggregate.bol_Including(x, "Attribute")) state = e_dotFrm.Attribute確認後;
                                        break;
                                }

                                if (state == e_dotFrm.Attribute確認後)
                                {
                                    string name = "";
                                    string statement = x.Trim();
                                    e_LineType lineType = e_LineType.Statement;

                                    // Blank and comment lines are recorded too, each with its line
                                    // type, but they are not added to the search text.
                                    if (statement.Length == 0) lineType = e_LineType.Blank;
                                    else if (VALMEVIO.class_GalveVia_Aggregate.Left(statement, 1) == "'") lineType = e_LineType.Comment;

                                    string keywordType = "";
                                    if (lineType == e_LineType.Statement)
                                    {
                                        strb_EnabledSource.AppendLine(statement);

                                        // Keywords come from the VB6_Words resource, one per line,
                                        // and are tried in that order. The first keyword that
                                        // starts the statement wins.
                                        foreach (string keyword in VALMEVIO.class_GalveVia_Aggregate.strA_GetLine(Properties.Resources.VB6_Words, false))
                                        {
                                            if (statement.ToLower().IndexOf(keyword.ToLower()) == 0)
                                            {
                                                string rest = statement.Substring(keyword.Length);

                                                // The same ordered tests as in 影響範囲調査 pick the name,
                                                // and a statement that passes none of them leaves
                                                // name empty.
                                                if (rest.IndexOf(") As ") > 0 && keyword == "Dim ") name = VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf("("));
                                                else if (rest.IndexOf(" As ") > 0 && keyword == "Dim ") name = VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf(" As "));
                                                else if (rest.IndexOf(" = ") > 0 && keyword.IndexOf("Const") > 0) name = VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf(" = "));
                                                else if (rest.IndexOf("(") > 0) name = VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf("("));
                                                else if (rest.IndexOf(" ") > 0) name = VALMEVIO.class_GalveVia_Aggregate.Substring2(rest, 0, rest.IndexOf(" "));

                                                // Anything after a trailing comment quote is
                                                // dropped, so "Dim x 'note" yields "x".
                                                name = VALMEVIO.class_GalveVia_Aggregate.SubstringWord_Before(name, "'").Trim();
                                                keywordType = keyword.Trim();
                                                break;
                                            }
                                        }
                                    }

                                    // lineNo counts only recorded lines. In .frm files the number
                                    // does not match the physical line in the file, because layout
                                    // and Attribute lines are not counted.
                                    lineNo++;
                                    // The reference count starts at 0 and is filled in by the pass
                                    // below.
                                    db_one.Adddb_linesRow(relativePath, lineNo, x, keywordType, name, 0, lineType.ToString());
                                }
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        VALMEVIO.class_Developer_LorviDor.Console_Write(ex);
                    }
                }

                // References are counted against all non-blank, non-comment statements of every
                // file, joined into one buffer with double spaces collapsed.
                StringBuilder search = new StringBuilder(VALMEVIO.class_GalveVia_Aggregate.str_ReplaceLoop(strb_EnabledSource, "  ", " "));
                Dictionary<string, int> dic = new Dictionary<string, int>();
                decimal counter = 0m;
                Stopwatch st = new Stopwatch();
                st.Start();

                // Every row goes through Select, but only Statement rows get a count; blank and
                // comment rows keep 0.
                DataTable result = db_one.AsEnumerable().Select(s =>
                {
                    if (s.ラインタイプ == "Statement")
                    {
                        // Counts are cached per keyword text. Identical names declared in several
                        // files share one count taken from the whole source.
                        if (dic.ContainsKey(s.キーワード))
                        {
                            s.有効参照数 = dic[s.キーワード];
                        }
                        else
                        {
                            // The result is stored back into the row, so the table written out
                            // carries the count in its 有効参照数 column.
                            s.有効参照数 = VALMEVIO.class_GalveVia_Aggregate.int_CountString(search, new string[] { s.キーワード });
                            dic.Add(s.キーワード, s.有効参照数);
                        }
                    }

                    // The progress line prints the row number and the milliseconds the previous
                    // row took. The stopwatch restarts after each row.
                    Console.WriteLine("{0} {1}", (counter++).ToString("0000000"), st.ElapsedMilliseconds);
                    st.Restart();
                    return s;
                }).CopyToDataTable();

                // The same result table is saved on the desktop both as tab-separated text and as
                // XML.
                VALMEVIO.class_GalveVia_Aggregate.WriteTsv(result, VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "影響範囲調査ver2_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".txt", false, true);
                result.WriteXml(VALMEVIO.class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "影響範囲調査ver2_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xml");
            }

            /// <summary>
            /// The line type is stored as its name, through ToString, in each db_lines row.
            /// </summary>
            private enum e_LineType : int
            {
                Comment = 0,
                Blank = 1,
                Statement = 2,
            }

            /// <summary>
            /// States of the .frm header scan. .bas and .cls files start in the last state.
            /// </summary>
            private enum e_dotFrm : int
            {
                Attribute出現前 = 0,
                Attribute出現中 = 1,
                Attribute確認後 = 2,
            }
        }

        /// <summary>
        /// Results of bol_Set_p12. The first three values come after a successful import and copy;
        /// the last three stop before the file is copied to KEYMANAGE.
        /// </summary>
        public enum e_Set_p12_Result : int
        {
            Success_PublicKeyTransfer = 0,
            Success_PublicKeyNotTransfer = 1,
            Suucess_PublicKeyTransferError = 2,
            p12_DataFileError = 3,
            p12_PasswordError = 4,
            p12_RSMailError = 5,
        }

        /// <summary>
        /// Chooses which before and after pair fn_attach_replace passes to its update.
        /// </summary>
        public enum e_attach_replace_Type : int
        {
            AddSpace = 0,
            DelSpase = 1,
        }
    }
}
