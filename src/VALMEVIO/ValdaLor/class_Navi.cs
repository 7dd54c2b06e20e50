/*
 * Holds company records for a local SQL Server database and lets callers load, check, soft-delete
 * and save 他社M rows in it. class_CINET_Company carries the fields both kinds of company share, and
 * class_jishaM and class_tashaM extend it. class_tashaM loads a row by CensNo or company code,
 * fills its properties, and attaches a certificate read from a .der file named by the serial
 * number it finds in 証明書M. int_tashaM_Save works the other way: it decides between insert and
 * update, first registers a new certificate in 証明書M when none matches, and allocates certificate
 * IDs through the ID管理 table. class_t_run_log is a plain record of one run and its machine
 * details.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using VALMEVIO;
using System.Management;
namespace ValdaLor
{
    /// <summary>
    /// Fields shared by both company types: identifiers, name, row update counter, deletion flag
    /// and the MID of the linked certificate row, plus the certificate object itself.
    /// </summary>
    public class class_CINET_Company
    {
        /// <summary>
        /// Certificate attached to the company; class_tashaM sets it on every load path, to an
        /// empty certificate when no row is found.
        /// </summary>
        public class_CINET_Cert cls_cert;
        public string str_CensNo { get; set; } //CensNo
        public string str_company_code { get; set; } //会社コード
        public string str_company_name { get; set; }//会社名
        public int int_Counter { get; set; } //更新カウンタ
        public string str_Delete_Type { get; set; } //削除区分
        public int int_cert_MID { get; set; } //証明書MID
    }
    public class class_jishaM : class_CINET_Company
    {
        public VALMEVIO.class_Mail_Element cls_Mail;
        public string str_CEO { get; set; }
        public List<class_jishaTantoshaM> list_jishaTantoshaM;
        /// <summary>
        /// Creates the mail element and an empty contact list up front so callers can fill them
        /// without null checks.
        /// </summary>
        public class_jishaM()
        {
            cls_Mail = new VALMEVIO.class_Mail_Element();
            list_jishaTantoshaM = new List<class_jishaTantoshaM>();
        }
    }
    public class class_jishaTantoshaM
    {
        public int int_MID { get; set; }
        public string str_Approva { get; set; }
        public string str_Name { get; set; }
        public string str_Password { get; set; }
        public string str_Department { get; set; }
        public string str_PostNo { get; set; }
        public string str_State { get; set; }
        public string str_TEL { get; set; }
        public string str_FAX { get; set; }
    }
    /// <summary>
    /// Company record backed by the 他社M table, with load, existence check, soft delete and save
    /// against the local connection.
    /// </summary>
    public class class_tashaM : class_CINET_Company
    {
        public string str_mail_address { get; set; }
        public bool bol_List_Visible { get; set; }
        public string str_Transfer_mail_address { get; set; }
        private class_JalleLio_Cloud_SQL cls_SQL_Cloud = new class_JalleLio_Cloud_SQL(class_Share.p_str_Cloud_JalleLio_ConnectionString);
        /// <summary>
        /// One instance serves this object's lookups and the 他社M save; the certificate insert and
        /// the ID allocation build their statements on separate class_SQL objects so their columns
        /// don't mix with a pending 他社M save.
        /// </summary>
        private VALMEVIO.class_SQL cls_SQL_Local = new VALMEVIO.class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString);
        public class_tashaM()
        {
        }
        /// <summary>
        /// Chooses which column the lookup constructor filters on.
        /// </summary>
        public enum e_WhereType
        {
            CensNo,
            company_code
        }
        /// <summary>
        /// Loads one 他社M row matching the given CensNo or company code; if the query throws or
        /// finds no row, the object keeps default property values and gets an empty certificate.
        /// </summary>
        public class_tashaM(e_WhereType e, string Value)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodInfo.GetCurrentMethod();
            cls_SQL_Local.p_mb_SQL = mb;
            // The query text is assembled clause by clause through successive assignments to
            // p_str_SQL, ending with the where clause chosen in the switch below.
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " 更新日,";
            cls_SQL_Local.p_str_SQL = " 更新操作者,";
            cls_SQL_Local.p_str_SQL = " 更新画面ＩＤ,";
            cls_SQL_Local.p_str_SQL = " 更新カウンタ,";
            cls_SQL_Local.p_str_SQL = " 削除区分,";
            cls_SQL_Local.p_str_SQL = " 表示Ｎｏ,";
            cls_SQL_Local.p_str_SQL = " CensNo,";
            cls_SQL_Local.p_str_SQL = " 他社ＣＤ,";
            cls_SQL_Local.p_str_SQL = " 他社ＣＤ２,";
            cls_SQL_Local.p_str_SQL = " 他社証明書標準企業ＣＤ,";
            cls_SQL_Local.p_str_SQL = " 他社名,";
            cls_SQL_Local.p_str_SQL = " 他社代表者氏名,";
            cls_SQL_Local.p_str_SQL = " 証明書MID,";
            cls_SQL_Local.p_str_SQL = " 他社メールアドレス,";
            cls_SQL_Local.p_str_SQL = " 他社証明書メールアドレス,";
            cls_SQL_Local.p_str_SQL = " 他社転送先メールアドレス１,";
            cls_SQL_Local.p_str_SQL = " 会社一覧表示フラグ";
            cls_SQL_Local.p_str_SQL = "from";
            cls_SQL_Local.p_str_SQL = " 他社M ";
            cls_SQL_Local.p_str_SQL = "where ";
            switch (e)
            {
                case e_WhereType.CensNo:
                    cls_SQL_Local.str_SQL(" CensNo = '{0}'", str_Escape(Value));
                    break;
                case e_WhereType.company_code:
                    cls_SQL_Local.str_SQL(" 他社ＣＤ = '{0}'", str_Escape(Value));
                    break;
            }
            DataRow dtr = null;
            // A failing query is only logged, so the caller sees the same outcome as a missing
            // row.
            try
            {
                dtr = cls_SQL_Local.dtr_SQL_Select();
            }
            catch (Exception e2)
            {
                class_Developer_LorviDor.Console_Write(e2);
            }
            if (dtr == null)
            {
                cls_cert = new class_CINET_Cert();
                return;
            }
            // Unlike bol_Instance, this path always reads the CensNo column.
            this.int_Counter = VALMEVIO.class_GalveVia_Aggregate.int_Parse(dtr["更新カウンタ"].ToString());
            this.str_Delete_Type = dtr["削除区分"].ToString();
            this.str_CensNo = dtr["CensNo"].ToString();
            this.str_company_code = dtr["他社ＣＤ"].ToString();
            this.str_company_name = dtr["他社名"].ToString();
            this.str_mail_address = dtr["他社メールアドレス"].ToString();
            this.str_Transfer_mail_address = dtr["他社転送先メールアドレス１"].ToString();
            // The list flag is stored as "1" or "0"; only "1" means visible, matching what
            // int_tashaM_Save writes back.
            this.bol_List_Visible = dtr["会社一覧表示フラグ"].ToString() == "1";
            this.int_cert_MID = VALMEVIO.class_GalveVia_Aggregate.int_Parse(dtr["証明書MID"].ToString());
            // The certificate file lives in the KEYMANAGE directory under a name derived from the
            // serial number stored in 証明書M for this row's certificate MID.
            cls_cert = new class_CINET_Cert(class_Path_And_Name.Dir.KEYMANAGE + class_CINET_Cert.str_der_FileName(cls_SQL_Local.SQL_Result_OneCell("select シリアルナンバー from 証明書M where 証明書MID = {0}", int_cert_MID).ToString()), null, true);
        }
        /// <summary>
        /// Loads by company code through bol_Instance; whether a row was found is not reported to
        /// the caller.
        /// </summary>
        public class_tashaM(string _str_company_code)
        {
            bol_Instance("他社CD = '" + str_Escape(_str_company_code) + "'");
        }
        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through as null.
        /// </summary>
        private static string str_Escape(string str_Value)
        {
            return str_Value == null ? null : str_Value.Replace("'", "''");
        }
        /// <summary>
        /// Runs one select on 他社M with the given where text and fills this object from the first
        /// row; returns true when loaded. On a miss only cls_cert is reset, so other properties
        /// keep whatever they held before.
        /// </summary>
        private bool bol_Instance(string str_Where, bool bol_CensNo = false)
        {
            // Init_SQL comes first so text left on the shared SQL object from earlier calls does
            // not prefix this query.
            cls_SQL_Local.Init_SQL();
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " 更新日,";
            cls_SQL_Local.p_str_SQL = " 更新操作者,";
            cls_SQL_Local.p_str_SQL = " 更新画面ＩＤ,";
            cls_SQL_Local.p_str_SQL = " 更新カウンタ,";
            cls_SQL_Local.p_str_SQL = " 削除区分,";
            cls_SQL_Local.p_str_SQL = " 表示Ｎｏ,";

            // The CensNo column is selected and read only on the CensNo lookup path; the
            // company-code path leaves str_CensNo untouched.
            if (bol_CensNo)
                cls_SQL_Local.p_str_SQL = " CensNo,";

            cls_SQL_Local.p_str_SQL = " 他社ＣＤ,";
            cls_SQL_Local.p_str_SQL = " 他社ＣＤ２,";
            cls_SQL_Local.p_str_SQL = " 他社証明書標準企業ＣＤ,";
            cls_SQL_Local.p_str_SQL = " 他社名,";
            cls_SQL_Local.p_str_SQL = " 他社代表者氏名,";
            cls_SQL_Local.p_str_SQL = " 証明書MID,";
            cls_SQL_Local.p_str_SQL = " 他社メールアドレス,";
            cls_SQL_Local.p_str_SQL = " 他社証明書メールアドレス,";
            cls_SQL_Local.p_str_SQL = " 他社転送先メールアドレス１,";
            cls_SQL_Local.p_str_SQL = " 会社一覧表示フラグ";
            cls_SQL_Local.p_str_SQL = "from";
            cls_SQL_Local.p_str_SQL = " 他社M ";
            cls_SQL_Local.p_str_SQL = "where ";
            cls_SQL_Local.p_str_SQL = " " + str_Where;

            DataTable dttb = cls_SQL_Local.dttb_SQL_Select();

            // Only when IsReady accepts the table is the first row read; any further matching rows
            // are ignored.
            if (VALMEVIO.class_GalveVia_Aggregate.IsReady(dttb, 1))
            {
                DataRow dtr = dttb.Rows[0];

                this.int_Counter = VALMEVIO.class_GalveVia_Aggregate.int_Parse(VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["更新カウンタ"]));
                this.str_Delete_Type = VALMEVIO.class_GalveVia_Aggregate.ToStr(dttb.Rows[0]["削除区分"]);

                if (bol_CensNo)
                    this.str_CensNo = VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["CensNo"], null);

                this.str_company_code = VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["他社ＣＤ"]);
                this.str_company_name = VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["他社名"]);
                this.str_mail_address = VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["他社メールアドレス"]);
                this.str_Transfer_mail_address = VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["他社転送先メールアドレス１"]);
                this.bol_List_Visible = VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["会社一覧表示フラグ"]) == "1";
                this.int_cert_MID = VALMEVIO.class_GalveVia_Aggregate.int_Parse(VALMEVIO.class_GalveVia_Aggregate.ToStr(dtr["証明書MID"]));
                cls_cert = new class_CINET_Cert(class_Path_And_Name.Dir.KEYMANAGE + class_CINET_Cert.str_der_FileName(cls_SQL_Local.SQL_Result_OneCell2<string>(null, "select シリアルナンバー from 証明書M where 証明書MID = {0}", int_cert_MID)), null, true);
                return true;
            }
            else
            {
                cls_cert = new class_CINET_Cert();
            }
            return false;
        }
        /// <summary>
        /// Reloads this object from the row whose CensNo matches; returns false and clears the
        /// certificate when none does.
        /// </summary>
        public bool bol_SetCensNo(string str_CensNo)
        {
            return bol_Instance("CensNo = '" + str_Escape(str_CensNo) + "'", true);
        }
        /// <summary>
        /// Soft delete: sets 削除区分 to '1' instead of removing the row. With no argument the object's
        /// own company code is used.
        /// </summary>
        public bool bol_tashaM_Delete(string str_company_code = null)
        {
            return cls_SQL_Local.bol_SQL("update 他社M set 削除区分 = '1' where 他社CD = '{0}'", str_Escape(str_company_code == null ? this.str_company_code : str_company_code));
        }
        /// <summary>
        /// True when any row has the code, including rows already marked deleted, since the count
        /// does not filter on 削除区分.
        /// </summary>
        public bool bol_tashaM_Already(string str_company_code = null)
        {
            cls_SQL_Local.p_str_SQL = "select";
            cls_SQL_Local.p_str_SQL = " count(*)";
            cls_SQL_Local.p_str_SQL = "from";
            cls_SQL_Local.p_str_SQL = " 他社M";
            cls_SQL_Local.p_str_SQL = "where";
            cls_SQL_Local.p_str_SQL = " 他社CD = '" + str_Escape(str_company_code == null ? this.str_company_code : str_company_code) + "' ";
            return cls_SQL_Local.SQL_Result_OneCell<int>() > 0;
        }
        /// <summary>
        /// Writes this object to 他社M and returns 0 after an insert, 1 after an update and -1 when
        /// the write fails.
        /// </summary>
        public int int_tashaM_Save()
        {
            bool bol_New;
            // A non-blank CensNo makes CensNo the row key for both the insert-or-update decision
            // and the update filter; otherwise the company code is used.
            bool bol_Has_CensNo = !string.IsNullOrWhiteSpace(str_CensNo);
            if (bol_Has_CensNo)
            {
                int? int_Same_CensNo_Count = cls_SQL_Local.SQL_Result_OneCell<int>("select count(*) from 他社M where CensNo = '{0}'", str_Escape(str_CensNo));
                // Only exactly one matching row counts as existing: a count of 1 leads to an
                // update, while 0, or 2 or more, leads to an insert.
                bol_New = int_Same_CensNo_Count == 1 ? false : true;
            }
            else
            {
                bol_New = !bol_tashaM_Already(str_company_code);
            }

            // Values passed with SqlDbType.Udt in this file are SQL expressions such as getdate(),
            // 更新カウンタ + 1 and null rather than literals.
            cls_SQL_Local.Insert_Update("更新日", "getdate()", SqlDbType.Udt);
            cls_SQL_Local.Insert_Update("更新操作者", "int_tashaM_Save", SqlDbType.NVarChar);
            cls_SQL_Local.Insert_Update("更新画面ID", "class_tashaM", SqlDbType.NVarChar);
            // A new row starts its update counter at 0; an existing row has it incremented inside
            // the update statement.
            if (bol_New)
                cls_SQL_Local.Insert_Update("更新カウンタ", 0, SqlDbType.SmallInt);
            else
                cls_SQL_Local.Insert_Update("更新カウンタ", "更新カウンタ + 1", SqlDbType.Udt);
            cls_SQL_Local.Insert_Update("削除区分", "0");

            // Columns set only under bol_New are defaults for a fresh row, so an update leaves
            // their stored values as they are.
            if (bol_New)
                cls_SQL_Local.Insert_Update("表示No", "0");
            cls_SQL_Local.Insert_Update("他社CD", str_company_code);

            if (bol_New)
                cls_SQL_Local.Insert_Update("他社CD2", "0000000000");
            cls_SQL_Local.Insert_Update("他社名", str_company_name);
            if (bol_Has_CensNo)
                cls_SQL_Local.Insert_Update("CensNo", str_CensNo);

            /* 証明書情報があれば */
            if (cls_cert != null && cls_cert.bol_Standby == true)
            {
                bool bol_CertNew = false;
                // Reuses the MID of a type-1 certificate row with the same serial number; only
                // when none exists is a new MID allocated and a 証明書M row inserted.
                DataTable dttb = cls_SQL_Local.dttb_SQL_Select("select 証明書MID from 証明書M where シリアルナンバー = '{0}' and 証明書タイプ = 1", str_Escape(cls_cert.str_serial_number));
                if (dttb.Rows.Count > 0)
                    int_cert_MID = VALMEVIO.class_GalveVia_Aggregate.int_Parse(dttb.Rows[0][0].ToString());
                else
                {
                    bol_CertNew = true;
                    int_cert_MID = int_Get_NewCertMID();
                }

                // The certificate is exported as a .p7b named by its company code in the Certs
                // directory and then imported from that path into the mail component under the
                // company name.
                string str_FilePath = class_Path_And_Name.Dir.Certs + cls_cert.str_company_code;
                cls_cert.bol_cert_Export(str_FilePath, class_CINET_Cert.enum_CertExtensionType.p7b);

                class_RSMail_DLL_Declare.RSMailImportPKCS7(str_FilePath + ".p7b", str_company_name, true);

                if (bol_CertNew)
                {
                    // A separate SQL object builds the 証明書M insert so its columns don't mix with
                    // the 他社M columns already queued on cls_SQL_Local.
                    class_SQL sql = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString);
                    sql.Insert_Update("更新日", "getdate()", SqlDbType.Udt);
                    sql.Insert_Update("更新操作者", "int_tashaM_Save", SqlDbType.NVarChar);
                    sql.Insert_Update("更新画面ID", "class_tashaM", SqlDbType.NVarChar);
                    sql.Insert_Update("表示No", int_cert_MID, SqlDbType.Int);
                    sql.Insert_Update("証明書MID", int_cert_MID, SqlDbType.Int);
                    sql.Insert_Update("証明書タイプ", 1, SqlDbType.SmallInt);
                    sql.Insert_Update("パスフレーズ", "null", SqlDbType.Udt);
                    sql.Insert_Update("証明書発行機関", cls_cert.str_issuer_all, SqlDbType.NVarChar);
                    // 所有者 is cut to its first 128 characters by Left.
                    sql.Insert_Update("所有者", class_GalveVia_Aggregate.Left(cls_cert.str_inner_all, 128), SqlDbType.NVarChar);
                    sql.Insert_Update("証明書フィンガプリント", cls_cert.str_thumbprint, SqlDbType.NVarChar);
                    sql.Insert_Update("シリアルナンバー", cls_cert.str_serial_number, SqlDbType.NVarChar);
                    sql.Insert_Update("開始有効期限", class_GalveVia_Aggregate.ToStringUSA3(cls_cert.dtt_valid_from), SqlDbType.NVarChar);
                    sql.Insert_Update("終了有効期限", class_GalveVia_Aggregate.ToStringUSA3(cls_cert.dtt_valid_To), SqlDbType.NVarChar);
                    sql.Insert_Update("備考", "null", SqlDbType.Udt);
                    sql.Insert_Update_from("証明書M", null, true);
                }
                // The row links to the certificate through the MID chosen above and copies the
                // certificate's company code and mail address.
                cls_SQL_Local.Insert_Update("証明書MID", int_cert_MID, SqlDbType.Int);
                cls_SQL_Local.Insert_Update("他社証明書標準企業CD", cls_cert.str_company_code);
                cls_SQL_Local.Insert_Update("他社証明書メールアドレス", cls_cert.str_mail_address);
            }
            else
            {
                // Without a ready certificate a fresh MID is still allocated, which also advances
                // the ID管理 counter, and the certificate code and mail columns are blanked.
                cls_SQL_Local.Insert_Update("証明書MID", int_Get_NewCertMID(), SqlDbType.Int);
                cls_SQL_Local.Insert_Update("他社証明書標準企業CD", "");
                cls_SQL_Local.Insert_Update("他社証明書メールアドレス", "");
            }

            if (bol_New)
                cls_SQL_Local.Insert_Update("BPID", "CINTLT20        ");
            cls_SQL_Local.Insert_Update("他社メールアドレス", str_mail_address);
            // A null transfer address is stored as an empty string.
            cls_SQL_Local.Insert_Update("他社転送先メールアドレス１", str_Transfer_mail_address == null ? "" : str_Transfer_mail_address);
            if (bol_New)
                cls_SQL_Local.Insert_Update("他社転送先メールアドレス２", "");
            if (bol_New)
                cls_SQL_Local.Insert_Update("他社転送先メールアドレス３", "");
            if (bol_New)
                cls_SQL_Local.Insert_Update("建設業許可区分", "　　　　　　　　　　　　第　　　　　　号");
            if (bol_New)
                cls_SQL_Local.Insert_Update("建設業許可日", "　　　　年　　月　　日          ");
            cls_SQL_Local.Insert_Update("会社一覧表示フラグ", bol_List_Visible ? "1" : "0");
            if (bol_New)
                cls_SQL_Local.Insert_Update("他社代表者氏名", "                            ");
            if (bol_New)
                cls_SQL_Local.Insert_Update("備考", "");
            if (bol_New)
                cls_SQL_Local.Insert_Update("請求算定方式ＣＤ", "");

            // The where argument picks the statement: null for a new row, otherwise a CensNo
            // filter when CensNo is set, else a company-code filter. For example, an existing row
            // with CensNo blank and code C01 is updated where 他社CD = 'C01'.
            if (cls_SQL_Local.Insert_Update_from("他社M", bol_New ? null : bol_Has_CensNo ? "CensNo = '" + str_Escape(str_CensNo) + "'" : "他社CD = '" + str_Escape(str_company_code) + "'", true))
            {
                return bol_New ? 0 : 1;
            }
            return -1;
        }
        /// <summary>
        /// Allocates the next certificate MID: one above the largest of the maxima in 自社M, 他社M and
        /// 証明書M and the ID管理 counter for 証明書Ｍ, then records it in ID管理. For maxima 5, 7, 7 and 9 it
        /// writes and returns 10.
        /// </summary>
        private int int_Get_NewCertMID()
        {
            List<int> lstint = new List<int>();
            lstint.Add(VALMEVIO.class_GalveVia_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(証明書MID) from 自社M")));
            lstint.Add(VALMEVIO.class_GalveVia_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(証明書MID) from 他社M")));
            lstint.Add(VALMEVIO.class_GalveVia_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(証明書MID) from 証明書M")));
            lstint.Add(VALMEVIO.class_GalveVia_Aggregate.int_Parse(cls_SQL_Local.SQL_Result_OneCell("select max(IDカウンタ) from ID管理 where テーブル名称 = '証明書Ｍ'")));

            int intMaxMID = lstint.Max();
            // A negative maximum yields -1 and leaves ID管理 unchanged.
            if (intMaxMID >= 0)
            {
                intMaxMID++;

                // This local object hides the field of the same name, so the ID管理 update does not
                // disturb columns the caller has queued on the field.
                class_SQL cls_SQL_Local = new class_SQL(class_Share.p_str_Local_JalleLio_ConnectionString);
                cls_SQL_Local.Insert_Update_ReSet();
                cls_SQL_Local.Insert_Update("更新日", "getdate()", SqlDbType.Udt);
                cls_SQL_Local.Insert_Update("更新操作者", "class_tashaM");
                cls_SQL_Local.Insert_Update("更新画面ID", "int_Get_NewCertMID");
                cls_SQL_Local.Insert_Update("更新カウンタ", "更新カウンタ + 1", SqlDbType.Udt);
                cls_SQL_Local.Insert_Update("IDカウンタ", intMaxMID, SqlDbType.Int);
                cls_SQL_Local.Insert_Update_from("ID管理", "テーブル名称 = '証明書Ｍ'", true);
                return intMaxMID;
            }
            return -1;
        }
    }

    /// <summary>
    /// Plain data holder for one run: start and end times, assembly versions, and OS, CPU, memory,
    /// machine and network details.
    /// </summary>
    public class class_t_run_log
    {
        public long lng_run_log_id { get; set; }
        public string str_censno { get; set; }
        public DateTime dtt_start_time { get; set; }
        public DateTime dtt_end_time { get; set; }
        public string str_execute_assembly { get; set; }
        public string str_jallelio_version { get; set; }
        public string str_assembly_version { get; set; }
        public string str_uuid { get; set; }
        public string str_os_name { get; set; }
        public string str_os_bit { get; set; }
        public string str_cpu_name { get; set; }
        public long lng_total_visible_memory { get; set; }
        public long lng_total_virtual_memory { get; set; }
        public string str_computer_name { get; set; }
        public string str_pc_maker { get; set; }
        public string str_pc_model { get; set; }
        public string str_pc_identifyingnumber { get; set; }
        public string str_local_ip { get; set; }
        public string str_mac_address { get; set; }
        public long lng_ethernet_speed { get; set; }
        public string str_global_ip { get; set; }
        public string str_global_ip_host_name { get; set; }
    }
}
