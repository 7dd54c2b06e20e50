/*
 * Loads the local database's own-company records (with their staff, mail settings and certificate)
 * and its other-company records into lists when the object is built. It then reconciles a
 * seven-digit CensNo between the Agreement section of SyvoTro.ini and the cloud m_user table. The
 * constructor loads own companies first and other companies second, and sets p_bol_Standby only
 * when both loads succeed; any failed check or query stops construction early. enum_SetCensNo
 * depends on that loaded state, because it sends the first own company's code to the cloud, and it
 * writes the chosen number back to the ini file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using System.Windows.Forms;

using VALMEVIO;
using ValdaLor;

namespace ValdaLor
{
    /// <summary>
    /// An instance is usable only when p_bol_Standby is true; otherwise its lists may be empty or
    /// partly filled.
    /// </summary>
    public class class_JalleLio
    {
        #region "変　数"
        #region "データテーブル"
        /// <summary>
        /// Raw result of the own-company query joined to its certificate row; it stays public after
        /// the lists are built from it.
        /// </summary>
        public DataTable dttb_jishaM;
        /// <summary>
        /// Staff rows for all companies, ordered by company code and then staff ID;
        /// bol_jishaM_GetAll hands these rows out to each company.
        /// </summary>
        public DataTable dttb_jishaTantoM;
        public DataTable dttb_tashaM;
        #endregion

        #region "リスト"
        /// <summary>
        /// One entry per 自社M row whose code is not '0', in query order; index 0 supplies the
        /// company code that enum_SetCensNo sends to the cloud.
        /// </summary>
        public List<class_jishaM> cls_list_jishaM;
        /// <summary>
        /// One entry per 他社M row whose code is not '0', filled by bol_tashaM_GetAll.
        /// </summary>
        public List<class_tashaM> cls_list_tashaM;
        #endregion
        /// <summary>
        /// Notification log supplied by the caller; entries are added by numeric code, with
        /// optional detail text.
        /// </summary>
        public class_t_notification_log cls_nlog;
        #endregion

        #region "プロパティ"
        /// <summary>
        /// クラスのイニシャライズが正常に完了している場合に「True」
        /// </summary>
        public bool p_bol_Standby { get; set; }

        /// <summary>
        /// Holds either a seven-digit CensNo or one of the seven-character markers "-#1----",
        /// "-#2----" or "-#3----" that enum_SetCensNo sets on failure; it is null until that method
        /// runs.
        /// </summary>
        public string p_CensNo { get; set; } = null;
        /// <summary>
        /// 自社情報が格納されているListに格納数をカウントして返します。
        /// 0のとき: False
        /// 0以外のとき: True
        /// </summary>
        public bool p_bol_jishaM_Count
        {
            // The constructor creates the list before any early return, so a constructed instance
            // never reads null here.
            get { return cls_list_jishaM.Count > 0; }
        }
        #endregion

        #region "子クラス"
        /// <summary>
        /// 家蔵専用SQL
        /// </summary>
        private class_SQL cls_SQL_Local = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString, 30);

        /// <summary>
        /// クラウド用SQL
        /// </summary>
        private class_JalleLio_Cloud_SQL cls_SQL_Cloud = new class_JalleLio_Cloud_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString);
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// 【家蔵】テーブルから自社Ｍ、自社担当者Ｍ、他社Ｍの情報を取得し、クラス内リストに格納します。
        /// </summary>
        /// <param name="nlog">スタートアッププログラムの通知保存クラス</param>
        public class_JalleLio(class_t_notification_log nlog)
        {
            cls_nlog = nlog;
            // Both lists are created before any check, so when construction stops early callers
            // see empty lists rather than null.
            cls_list_jishaM = new List<class_jishaM>();
            cls_list_tashaM = new List<class_tashaM>();

            #region "引数等チェック"
            // Each check below logs and returns, which leaves p_bol_Standby false.
            if (class_Path_And_Name.Ini.SyvoTro == null)
            {
                cls_nlog.Add(1, "SyvoTro.ini");
                return;
            }

            if (class_Share.p_str_Local_JalleLio_ConnectionString == null)
            {
                cls_nlog.Add(26, "Localデータベース設定値");
                return;
            }

            // Field initializers run before this body, so cls_SQL_Local has already been built
            // from the connection string. Its own readiness flag is checked here, and a failure is
            // reported with the same ini-related code as the first check.
            if (!cls_SQL_Local.p_bol_Standby)
            {
                cls_nlog.Add(1, "SyvoTro.ini");
                return;
            }
            #endregion

            // If either load fails, the constructor returns with p_bol_Standby still false.
            if (!bol_jishaM_GetAll()) return;

            if (!bol_tashaM_GetAll()) return;

            p_bol_Standby = true;
        }
        #endregion

        #region "メソッド"
        /// <summary>
        /// Runs two local queries, one for companies and one for staff. It then builds one
        /// class_jishaM per company row, with that company's staff, mail settings and certificate.
        /// It logs code 2 and returns false if either query returns null.
        /// </summary>
        private bool bol_jishaM_GetAll()
        {
            #region "自社Ｍ"
            cls_SQL_Local.Init_SQL();

            // The statement is handed over one fragment per assignment, so p_str_SQL must gather
            // the pieces rather than replace them; each fragment carries its own leading space.
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " a.自社CD,";
            cls_SQL_Local.p_str_SQL = " a.自社名,";
            cls_SQL_Local.p_str_SQL = " a.証明書MID,";
            // nchar型固定長なので税務署のデータベースにおいては40だけど家蔵はもっと小さい値かも知れないので、SQLでもRtrimして調整する
            cls_SQL_Local.p_str_SQL = " rtrim(a.自社代表者氏名) as 自社代表者氏名,";
            cls_SQL_Local.p_str_SQL = " a.受信サーバー,";
            cls_SQL_Local.p_str_SQL = " a.受信ポート,";
            cls_SQL_Local.p_str_SQL = " a.送信サーバー,";
            cls_SQL_Local.p_str_SQL = " a.送信ポート,";
            cls_SQL_Local.p_str_SQL = " a.メールアカウント,";
            cls_SQL_Local.p_str_SQL = " a.メールパスワード,";
            cls_SQL_Local.p_str_SQL = " a.自社メールアドレス,";
            cls_SQL_Local.p_str_SQL = " a.SMTP認証,";
            cls_SQL_Local.p_str_SQL = " a.SMTPユーザID,";
            cls_SQL_Local.p_str_SQL = " a.SMTPパスワード,";
            // nchar型固定長なので税務署のデータベースにおいては40だけど家蔵はもっと小さい値かも知れないので、SQLでもRtrimして調整する
            cls_SQL_Local.p_str_SQL = " rtrim(b.パスフレーズ) as パスフレーズ,";
            cls_SQL_Local.p_str_SQL = " rtrim(b.シリアルナンバー) as シリアルナンバー";
            cls_SQL_Local.p_str_SQL = "from";
            // The left join keeps companies that have no certificate row. Their passphrase and
            // serial come back as DBNull, which ToString turns into empty strings.
            cls_SQL_Local.p_str_SQL = " 自社M a left join 証明書M b";
            cls_SQL_Local.p_str_SQL = " on a.証明書MID = b.証明書MID";
            cls_SQL_Local.p_str_SQL = "where";
            cls_SQL_Local.p_str_SQL = " 自社CD <> '0'";

            // A null result means the query failed. An empty table is not an error: the method
            // still returns true, with no companies loaded.
            dttb_jishaM = cls_SQL_Local.dttb_SQL_Select(null);
            if (dttb_jishaM == null)
            {
                cls_nlog.Add(2);
                return false;
            }
            #endregion

            #region "自社担当者M"
            cls_SQL_Local.Init_SQL();

            cls_SQL_Local.p_str_SQL = "select";
            // nchar型固定長なので税務署のデータベースにおいては20だけど家蔵はもっと小さい値かも知れないので、SQLでもRtrimして調整する
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当者MID) as 自社担当者MID,";
            cls_SQL_Local.p_str_SQL = " 自社CD,";
            // nchar型固定長なので税務署のデータベースにおいては40だけど家蔵はもっと小さい値かも知れないので、SQLでもRtrimして調整する
            cls_SQL_Local.p_str_SQL = " rtrim(自社決裁者名) as 自社決裁者名,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当者名) as 自社担当者名,";
            cls_SQL_Local.p_str_SQL = " rtrim(担当者パスワード) as 担当者パスワード,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当部署名) as 自社担当部署名,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当郵便番号) as 自社担当郵便番号,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当住所) as 自社担当住所,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当電話番号) as 自社担当電話番号,";
            cls_SQL_Local.p_str_SQL = " rtrim(自社担当FAX番号) as 自社担当FAX番号";
            cls_SQL_Local.p_str_SQL = "from ";
            cls_SQL_Local.p_str_SQL = " 自社担当者M";
            // This ordering gives each company's staff list in staff-ID order.
            cls_SQL_Local.p_str_SQL = "order by";
            cls_SQL_Local.p_str_SQL = " 自社CD,自社担当者MID";

            dttb_jishaTantoM = cls_SQL_Local.dttb_SQL_Select(null);
            if (dttb_jishaTantoM == null)
            {
                cls_nlog.Add(2);
                return false;
            }
            #endregion

            foreach (DataRow row in dttb_jishaM.Rows)
            {
                #region "自社Ｍ情報をクラスのリストに格納する。"
                class_jishaM cls_jishaM = new class_jishaM();

                #region "担当者Mの格納"
                // Staff rows are matched by comparing their company code, as a string, with this
                // company row's code. Each company scans the whole staff table.
                foreach (DataRow w in from DataRow s in dttb_jishaTantoM.AsEnumerable()
                                      where s.Field<string>("自社CD") == row["自社CD"].ToString()
                                      select s)
                {
                    // The password column is stored encrypted and is decrypted here with
                    // str_Decryption_S; the MID text is converted with int_Parse.
                    class_jishaTantoshaM shatanto = new class_jishaTantoshaM
                    {
                        int_MID = class_GalveVia_Aggregate.int_Parse(w["自社担当者MID"].ToString()),
                        str_Approva = w["自社決裁者名"].ToString(),
                        str_Name = w["自社担当者名"].ToString(),
                        str_Password = class_JalleLio_DLL_Declare.str_Decryption_S(w["担当者パスワード"].ToString()),
                        str_Department = w["自社担当部署名"].ToString(),
                        str_PostNo = w["自社担当郵便番号"].ToString(),
                        str_State = w["自社担当住所"].ToString(),
                        str_TEL = w["自社担当電話番号"].ToString(),
                        str_FAX = w["自社担当FAX番号"].ToString()
                    };

                    cls_jishaM.list_jishaTantoshaM.Add(shatanto);
                }
                #endregion

                #region "自社Mの格納"
                cls_jishaM.str_company_code = row["自社CD"].ToString();
                cls_jishaM.str_company_name = row["自社名"].ToString();
                cls_jishaM.int_cert_MID = class_GalveVia_Aggregate.int_Parse(row["証明書MID"].ToString());
                cls_jishaM.str_CEO = row["自社代表者氏名"].ToString();
                cls_jishaM.cls_Mail.Recv.Server = row["受信サーバー"].ToString();
                cls_jishaM.cls_Mail.Recv.PORT = class_GalveVia_Aggregate.int_Parse(row["受信ポート"].ToString());
                cls_jishaM.cls_Mail.Send.Server = row["送信サーバー"].ToString();
                cls_jishaM.cls_Mail.Send.PORT = class_GalveVia_Aggregate.int_Parse(row["送信ポート"].ToString());
                cls_jishaM.cls_Mail.Account = row["メールアカウント"].ToString();
                // The mail password is stored encrypted, like the staff and SMTP passwords.
                cls_jishaM.cls_Mail.Password = class_JalleLio_DLL_Declare.str_Decryption_S(row["メールパスワード"].ToString());
                cls_jishaM.cls_Mail.Address = row["自社メールアドレス"].ToString();
                // Compares the stored values before decryption. It is true only when the account
                // equals the SMTP user ID and the mail password text equals the SMTP password
                // text, e.g. account "a" with SMTP user "a" and identical stored passwords.
                cls_jishaM.cls_Mail.p_bol_SMTP_Same = (row["メールアカウント"].ToString() == row["SMTPユーザID"].ToString()) && (row["メールパスワード"].ToString() == row["SMTPパスワード"].ToString()) ? true : false;
                cls_jishaM.cls_Mail.Send.SMTP.Account = row["SMTPユーザID"].ToString();
                cls_jishaM.cls_Mail.Send.SMTP.Password = class_JalleLio_DLL_Declare.str_Decryption_S(row["SMTPパスワード"].ToString());
                #region "証明書情報の設定"
                // A null file name becomes empty so that Replace can run. The key path is
                // KEYMANAGE followed by the name with ".der" changed to ".p12", e.g. "x.der"
                // becomes "x.p12".
                string str_CertFile = class_CINET_Cert.str_der_FileName(row["シリアルナンバー"].ToString()) ?? "";
                // The decrypted passphrase is passed along with the .p12 path; the third argument
                // is true for both own and other companies.
                cls_jishaM.cls_cert
                    = new class_CINET_Cert(
                        class_Path_And_Name.Dir.KEYMANAGE + 
                        str_CertFile.Replace(".der", ".p12"),
                        class_JalleLio_DLL_Declare.str_Decryption_S(row["パスフレーズ"].ToString()),
                        true);
                // The company is added only after its staff, mail settings and certificate are
                // set.
                cls_list_jishaM.Add(cls_jishaM);
                #endregion
                #endregion
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Loads other-company rows and their certificate serial into cls_list_tashaM. A failed
        /// query is written to the developer console rather than the notification log, and the
        /// method returns false.
        /// </summary>
        private bool bol_tashaM_GetAll()
        {
            #region "他社Ｍを取得"

            #region "SQL文の作成"
            cls_SQL_Local.p_str_SQL = "-- fn_tashaM_GetAll --";
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " a.他社CD,";
            cls_SQL_Local.p_str_SQL = " a.他社名,";
            cls_SQL_Local.p_str_SQL = " a.他社メールアドレス,";
            cls_SQL_Local.p_str_SQL = " a.証明書MID,";
            cls_SQL_Local.p_str_SQL = " a.他社転送先メールアドレス１,";
            cls_SQL_Local.p_str_SQL = " a.会社一覧表示フラグ,";
            cls_SQL_Local.p_str_SQL = " a.削除区分,";
            cls_SQL_Local.p_str_SQL = " a.更新カウンタ,";
            cls_SQL_Local.p_str_SQL = " b.シリアルナンバー";
            cls_SQL_Local.p_str_SQL = "from";
            cls_SQL_Local.p_str_SQL = " 他社M a left join";
            cls_SQL_Local.p_str_SQL = " 証明書M b on a.証明書MID = b.証明書MID";
            cls_SQL_Local.p_str_SQL = "where";
            cls_SQL_Local.p_str_SQL = " a.他社CD <> '0'";
            #endregion
            // A null table means the query failed; an empty table leaves the list empty and still
            // returns true.
            DataTable dttb_tashaM = cls_SQL_Local.dttb_SQL_Select(null);
            if (dttb_tashaM == null)
            {
                class_Developer_LorviDor.Console_Write("fn_tashaM_GetAll \r\n\r\n 他社Mの取得に失敗");
                return false;
            }

            foreach (DataRow n in dttb_tashaM.Rows)
            {
                class_tashaM tasha = new class_tashaM();

                // Each column value goes through ToStr before it is parsed or compared.
                tasha.int_Counter = class_GalveVia_Aggregate.int_Parse(class_GalveVia_Aggregate.ToStr(n["更新カウンタ"]));
                tasha.str_Delete_Type = class_GalveVia_Aggregate.ToStr(n["削除区分"]);
                tasha.str_company_code = class_GalveVia_Aggregate.ToStr(n["他社ＣＤ"]);
                tasha.str_company_name = class_GalveVia_Aggregate.ToStr(n["他社名"]);
                tasha.str_mail_address = class_GalveVia_Aggregate.ToStr(n["他社メールアドレス"]);
                tasha.str_Transfer_mail_address = class_GalveVia_Aggregate.ToStr(n["他社転送先メールアドレス１"]);
                // The company shows in the list only when the flag text is exactly "1".
                tasha.bol_List_Visible = class_GalveVia_Aggregate.ToStr(n["会社一覧表示フラグ"]) == "1";
                tasha.int_cert_MID = class_GalveVia_Aggregate.int_Parse(class_GalveVia_Aggregate.ToStr(n["証明書MID"]));
                // Unlike own companies, other companies get a certificate built from the .der file
                // name itself, with no passphrase.
                tasha.cls_cert = new class_CINET_Cert(class_Path_And_Name.Dir.KEYMANAGE + class_CINET_Cert.str_der_FileName(class_GalveVia_Aggregate.ToStr(n["シリアルナンバー"])), null, true);
                cls_list_tashaM.Add(tasha);
            }

            #endregion
            return true;
        }

        /// <summary>
        /// 企業グループコードを取得する
        /// </summary>
        /// <returns>設定結果を返す</returns>
        public enum_SettingResult enum_SetCensNo()
        {
            // Requires a cloud connection string, the ini file and at least one own company. If
            // any is missing, it sets the "-#1----" marker and returns Failure_Check without
            // touching the ini.
            class_ArgsCheck argsCheck = new class_ArgsCheck(MethodInfo.GetCurrentMethod().Name);

            if (!argsCheck.bol_string_check(class_Share.p_str_Cloud_JalleLio_ConnectionString)
                || !argsCheck.bol_File_check(class_Path_And_Name.Ini.SyvoTro)
                || !p_bol_jishaM_Count)
            {
                p_CensNo = "-#1----";
                return enum_SettingResult.Failure_Check;
            }

            #region "iniファイルからCensNoを読み出して、メンバ変数に格納"
            // The value read here may be absent or malformed; it is validated below.
            class_ini cls_ini = new class_ini(class_Path_And_Name.Ini.SyvoTro, "Agreement");
            p_CensNo = cls_ini.str_getValue("CensNo");
            #endregion

            #region "クラウドからCensNoを取得"
            // Only the first own company's code is sent to the cloud, so with several companies
            // the others play no part here.
            string[] str_cens_Array = str_GetCensNo(cls_list_jishaM[0].str_company_code);
            #endregion

            // A valid ini value is seven characters that pass bol_RegexIsDecimalOnly, e.g.
            // "0012345"; anything else takes the else branch.
            if (class_GalveVia_Aggregate.bol_RegexIsDecimalOnly(p_CensNo) && p_CensNo.Length == 7)
            {
                #region "Iniファイル内にCensNoがある"
                // When the cloud lookup fails, the ini file keeps its value, but p_CensNo is
                // replaced by the marker "-#2----".
                if (str_cens_Array == null)
                {
                    p_CensNo = "-#2----";
                    return enum_SettingResult.Failure_Check;
                }

                // If the ini value matches any cloud number, it is kept unchanged.
                for (int n = 0; n < str_cens_Array.Length; n++)
                {
                    #region "クラウドに登録されているCENS番号とIniファイルに登録されているCENS番号が同じ場合"
                    if (p_CensNo == str_cens_Array[n])
                        return enum_SettingResult.OK_FromTheBeginning;
                    #endregion
                }

                #region "クラウドに登録されているCENS番号とローカルファイルのCENS番号が異なる場合はローカルファイルのCENSNOはクラウドの初めのCENS番号を使用する"
                // With no match, the first cloud number overwrites the ini value; it is the
                // lowest, because the query sorts ascending. E.g. ini "0000009" against cloud
                // {"0000001","0000005"} writes "0000001".
                cls_ini.fn_setValue("CensNo", str_cens_Array[0]);
                p_CensNo = str_cens_Array[0];
                return enum_SettingResult.OK_SettingAgain;
                #endregion
                #endregion
            }
            else
            {
                #region "Iniファイルないにリリースナンバーが無い場合"
                // With no usable ini value and no cloud answer, the method reports a connection
                // failure with the marker "-#3----".
                if (str_cens_Array == null)
                {
                    p_CensNo = "-#3----";
                    return enum_SettingResult.Failure_CloudConnect;
                }

                // With no valid ini value, the first (lowest) cloud number is written to the ini
                // file and kept in p_CensNo.
                cls_ini.fn_setValue("CensNo", str_cens_Array[0]);
                p_CensNo = str_cens_Array[0];
                return enum_SettingResult.OK_Setting;
                #endregion
            }
        }

        /// <summary>
        /// サーバーからCensNOを取得
        /// </summary>
        private static string[] str_GetCensNo(string str_company_code)
        {
            // Opens its own SQL object on the cloud connection string. It returns the company's
            // censno values in ascending order, or null when bol_DataTable_check rejects the
            // result.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            class_ArgsCheck argsCheck = new class_ArgsCheck(mb);

            //出力引数初期化
            string[] str_cens_Array = null;

            //ＳＱＬ文作成
            class_SQL cls_SQL = new class_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString, 30);
            cls_SQL.p_mb_SQL = mb;
            cls_SQL.p_str_SQL = "select";
            cls_SQL.p_str_SQL = " censno";
            cls_SQL.p_str_SQL = "from";
            cls_SQL.p_str_SQL = " m_user";
            cls_SQL.p_str_SQL = "where";
            // Single quotes in the code are doubled before it is placed in the literal, e.g. A'B
            // becomes 'A''B'. A null code leaves an empty literal ''.
            cls_SQL.p_str_SQL = " user_company_code = '" + str_company_code?.Replace("'", "''") + "'";
            cls_SQL.p_str_SQL = "order by";
            cls_SQL.p_str_SQL = " censno asc";

            //ＳＱＬ実行
            DataTable dttb_recv = cls_SQL.dttb_SQL_Select(null);

            //ＳＱＬ実行結果チェック
            if (argsCheck.bol_DataTable_check(dttb_recv))
            {
                #region "取得OK"
                //サーバー上から取得したgroupcodeをList<string>へ格納
                List<string> censNoList = new List<string>();

                // Each row's censno is converted with ToString, keeping the ascending order from
                // the query.
                for (int n = 0; n < dttb_recv.Rows.Count; n++)
                    censNoList.Add(dttb_recv.Rows[n]["censno"].ToString());

                str_cens_Array = censNoList.ToArray();
                #endregion
            }

            return str_cens_Array;
        }

        #region "Companycode取得"
        /// <summary>
        /// サーバーからcompanycodeを取得
        /// </summary>
        private static string str_GetCompanyCode(string str_CensNo)
        {
            #region "初期化"
            // Reverse lookup: returns the user_company_code of the first row matching the given
            // CensNo, or null when the check rejects the result.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            class_ArgsCheck argsCheck = new class_ArgsCheck(mb);
            string str_company_code = null;
            #endregion

            class_SQL cls_SQL = new class_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString, 30);
            cls_SQL.p_mb_SQL = mb;
            cls_SQL.p_str_SQL = "select";
            cls_SQL.p_str_SQL = " user_company_code";
            cls_SQL.p_str_SQL = "from";
            cls_SQL.p_str_SQL = " m_user";
            cls_SQL.p_str_SQL = "where";
            // Quotes are doubled here in the same way as in str_GetCensNo.
            cls_SQL.p_str_SQL = " censno = '" + str_CensNo?.Replace("'", "''") + "'";
            DataTable dttb_recv = cls_SQL.dttb_SQL_Select(null);

            //ＳＱＬ実行結果チェック
            if (argsCheck.bol_DataTable_check(dttb_recv))
                #region "取得OK"
                //変数に格納
                str_company_code = dttb_recv.Rows[0]["user_company_code"].ToString();
                #endregion

            return str_company_code;
        }
            #endregion
        #endregion
        #region "Enum"
        /// <summary>
        /// Values 0 to 2 are successes: the number already matched the cloud, it was replaced from
        /// the cloud, or it was set where the ini had none. Values 3 and 4 are failures, and
        /// p_CensNo then holds a marker string.
        /// </summary>
        public enum enum_SettingResult:int
        {
            OK_FromTheBeginning = 0,
            OK_SettingAgain = 1,
            OK_Setting = 2,
            Failure_CloudConnect = 3,
            Failure_Check = 4
        }
        #endregion
    }
}
