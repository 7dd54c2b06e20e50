/*
 * Turns a saved encrypted mail (a folder holding mail.txt and one or more .p12 key files) into
 * decoded CII data files. fn_MailData_To_CIIData_AllDirectory clears old output and runs
 * fn_MailData_To_CIIData on each subfolder. That method Base64-decodes the body, parses it as
 * ASN.1 and takes its octet strings. It recovers the content key with the first .p12 that works,
 * then decrypts and repairs the multipart text, saves its attachments, exports the signer
 * certificate and splits the CII payload into 251-byte records. Every output of one run shares a
 * timestamp plus a rising two-digit counter. The public one-line helpers repeat single steps of
 * that path, TEST1 chains them on already-decrypted multipart text, and tn_ASN1_To_TreeNode turns
 * bracketed ASN.1 text into a TreeNode tree.
 */
using Smdn.Formats.Mime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace VALMEVIO
{
    /// <summary>
    /// Stateless: every member is static, and a run keeps its state (stamp, counter, log) in locals
    /// of fn_MailData_To_CIIData.
    /// </summary>
    public class class_CINET
    {
        /// <summary>
        /// CIIを指定した場合に、CIIの正式名称を取得する。
        /// <para>例：CI000022→CII送達確認メッセージ</para>
        /// </summary>
        /// <param name="x2">x2情報区分コード</param>
        public static String str_x2_ToName(String x2)
        {
            // Null or empty input returns null before any lookup; otherwise the code is first
            // passed through str_RegexNumberOnly, and only that result is compared with 情報区分コード.
            if (String.IsNullOrEmpty(x2)) return null;
            x2 = class_GalveVia_Aggregate.str_RegexNumberOnly(x2);
            EnumerableRowCollection<VALMEVIO.DB.CII.x2Row> enrc0 = class_CII.dttb_Get_x2().Where(w => w.情報区分コード == x2);
            // When several rows share the code, the first row's 情報 wins.
            if (enrc0.Any())
            {
                return enrc0.Select(s => s.情報).ToList()[0];
            }
            return null;
        }
        /// <summary>
        /// CIIを指定した場合に、CIIのサブセットバージョンを取得する。
        /// <para>例：CI000132→1.4.</para>
        /// </summary>
        /// <param name="x2">x2情報区分コード</param>
        public static String str_x2_ToSubSet(String x2)
        {
            // The x2 resource XML is parsed into a new DataTable on every call, and the code is
            // compared as given, without the normalisation str_x2_ToName applies.
            EnumerableRowCollection<DataRow> enrc0 =
            class_GalveVia_Aggregate.ReadXml_FromString<DataTable>(new DataTable(), Properties.Resources.x2).AsEnumerable().Where(w => w.Field<String>("情報区分コード") == x2);
            // Only an exact single match yields a version; zero or duplicate rows both return
            // null.
            if (enrc0.Count() == 1)
            {
                return enrc0.Select(s => s.Field<String>("サブセットバージョン")).ToList()[0];
            }
            return null;
        }

        /// <summary>
        /// MailDataのCII は9999_日付
        /// </summary>
        public static void fn_MailData_To_CIIData_AllDirectory(string str_DirPath)
        {
            // Every file below the folder, in all subfolder depths, is deleted unless it is named
            // mail.txt or its name passes bol_Including with ".p12". Outputs of earlier runs are
            // removed, so each run starts from only the mail and the keys.
            var AllFiles = Directory.EnumerateFiles(str_DirPath, "*.*", SearchOption.AllDirectories);
            foreach (string str_itemFilePath in AllFiles)
            {
                if (File.Exists(str_itemFilePath))
                {
                    string str_itemFile = System.IO.Path.GetFileName(str_itemFilePath);
                    if (str_itemFile != "mail.txt" && !class_GalveVia_Aggregate.bol_Including(str_itemFile, ".p12"))
                    {
                        File.Delete(str_itemFilePath);
                    }
                }
            }

            // Only the immediate subfolders are processed, each as one mail; files lying in the
            // root folder itself are never decoded.
            var Allpath = Directory.GetDirectories(str_DirPath, "*.*", SearchOption.TopDirectoryOnly);
            foreach (string str_itemDirPath in Allpath)
            {
                fn_MailData_To_CIIData(str_itemDirPath);
            }
        }


        /// <summary>
        /// MailDataのCII は9999_日付
        /// </summary>
        public static void fn_MailData_To_CIIData(string str_DirPath)
        {
            #region PathキーIO  

            // Keys are searched recursively, so a .p12 in a nested folder is also tried during
            // decryption.
            IEnumerable<string> pathP12s = System.IO.Directory.EnumerateFiles(str_DirPath, "*.p12", System.IO.SearchOption.AllDirectories);
            string pathMailData = System.IO.Path.Combine(str_DirPath, "mail.txt");

            // The stamp has millisecond precision (e.g. _20240101120000123_), so repeated runs in
            // one folder write separate file sets that later queries can tell apart.
            string time = "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_";
            int ppCount = 0;
            // Each call advances the counter before formatting, so successive outputs get
            // _stamp_01_, _stamp_02_ and so on; the log alone uses 00 and sorts first.
            Func<string> str_F0_Path = () => System.IO.Path.Combine(str_DirPath, time + (++ppCount).ToString("00") + "_"); 
           
            //LogKeyとログ
            string subject = "";
            var wLog = new class_LogWrite(str_DirPath, time + "00_log.txt");
            // With no key file there is nothing to decrypt with, so the run logs and stops before
            // reading the mail.
            if (!pathP12s.Any()) { wLog.Write("秘密鍵(p12)が存在しない"); return; }

            #endregion

            #region メールデータからContentsの取り出し
             
            string str_Mail= File.ReadAllText(pathMailData, Encoding.UTF8).TrimEnd('\r', '\n');  
                   // The string passed on is what SubstringWord_After returns for the blank-line
                   // separator; the Base64 decode below treats it as the whole body.
                   str_Mail = class_GalveVia_Aggregate.SubstringWord_After(str_Mail, "\r\n\r\n"); 
            wLog.Write("str_Mail.Length=" + str_Mail.Length); 

            //メールデータからContentsの取り出し(参考)

            using (Smdn.Formats.Mime.Mail Mail3 = Smdn.Formats.Mime.Mail.Load(pathMailData ))
            {
                // The subject is kept outside the using block because it is later handed to
                // class_CII_Format.
                subject = Mail3.Subject;
                wLog.Write("(参考)Subject=" + Mail3.Subject);
                wLog.Write("(参考)Date=" + Mail3.Date.ToString());
                // The UTC value is shifted by a fixed nine hours, with no daylight handling.
                wLog.Write("(参考)Date(Tokyo)=" + ( Mail3.Date.Value.ToUniversalTime().AddHours(9)).ToString("yyyy/M/d HH:mm:ss"));
                wLog.Write("(参考)From=" + Mail3.From);
                wLog.Write("(参考)To=" + Mail3.To);
                wLog.Write("(参考)MimeType.Type=" + Mail3.MimeType.Type);
                wLog.Write("(参考)MimeType.SubType=" + Mail3.MimeType.SubType);
                wLog.Write("(参考)Content.Length=" + str_Mail.Length);
            }
             
            #endregion

            #region 解析開始A(メール内容データのBase64DecodeFile)

            byte[] byteA_Mail = new byte[] { };
            try
            {
                byteA_Mail = Convert.FromBase64String(str_Mail);

                wLog.Write("b.Length=" + byteA_Mail.Length);
            }
            catch (Exception ex) { wLog.Write(ex.Message); wLog.WriteLMO(byteA_Mail.ToHexString()); return; }
             
            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(byteA_Mail, str_F0_Path() + "p7m.dat");

            using (StreamWriter sw = new StreamWriter(str_F0_Path() + "p7m_Hex.txt", false, Encoding.UTF8)) { sw.Write(byteA_Mail.ToHexString("-")); }

            #endregion

            #region 解析開始A(Asn1からoctitstring長さ直接一致指定)

            // The ASN.1 table is flattened; octet strings are picked by DataType alone, in table
            // order, regardless of nesting.
            VALMEVIO.db.dsAsn1.Asn1DataTable dttb_Asn1_p7m = class_Asn1.dttb_Asn1(byteA_Mail);
            class_GalveVia_Aggregate.WriteTsv(dttb_Asn1_p7m, str_F0_Path() + "p7m_asn1.tsv", false, true);
            List<byte[]> byteAL_DerOctetStrings = dttb_Asn1_p7m.AsEnumerable()
                                                                .Where(w => w.Field<String>("DataType") == "DerOctetString")
                                                                .Select(s => (byte[])s.Field<Object>("Data")).ToList(); 
            wLog.Write(String.Format("byteAL_DerOctetStrings.Count:{0}", byteAL_DerOctetStrings.Count));
            // At least one octet string is needed, since index 0 is the encrypted key.
            if (byteAL_DerOctetStrings.Count == 0) { wLog.Write("byteAL_DerOctetStringsが0件では処理続行不可"); return; }
            for (int i = 0; i < byteAL_DerOctetStrings.Count; i++) wLog.Write(String.Format("byteAL_Count[{0}].Length={1}", i, byteAL_DerOctetStrings[i].Length));
            wLog.Write("ASN1 分解終了");
            #endregion

            #region 復号化開始

            // 内容データの解読(暗号化されている)
            // 暗号の復号
            class_Decrypt_FromByteOrBase64String_ToPlainText cry = null;

            //Key
            byte[] RSA_Encrypt_data = byteAL_DerOctetStrings[0];
            wLog.Write("(DESキー) RSA_Encrypt_data.Lengh=" + RSA_Encrypt_data.Length);

            string data = string.Empty;
            // Each key file is tried with its own file name (no extension) as the password; the
            // first non-empty result stops the loop, and the break leaves cry on the instance that
            // succeeded.
            foreach (string item in pathP12s)
            {
                wLog.Write("RSA復号化 使用ファイル=" + item);

                //Key 
                cry = new class_Decrypt_FromByteOrBase64String_ToPlainText(RSA_Encrypt_data, null);
                data = cry.RSA(item, Path.GetFileNameWithoutExtension(item));
                if (!string.IsNullOrEmpty(data))
                {
                    wLog.Write("RSA復号化成功");
                    break;
                }
            }

            if (string.IsNullOrEmpty(data)) { wLog.Write("RSA復号化失敗"); return; }

            // The decrypted key is read from the property of that successful instance, not from
            // the returned string.
            byte[] RSA_Decrypt_data = cry.p_byteA_CryptTarget;
            wLog.Write("(DESキー) RSA_Decrypt_data.Lengh=" + RSA_Decrypt_data.Length);
            wLog.Write("(DESキー) RSA_Decrypt_data.ToHexString()=" + "********");

            //Data
            byte[] DES_Encrypt_data = byteAL_DerOctetStrings.Count == 3 ? byteAL_DerOctetStrings[2] : byteAL_DerOctetStrings.GetRange(2, byteAL_DerOctetStrings.Count - 2).SelectMany(s => s).ToArray();
            wLog.Write("(マルチパートデータ) DES_Encrypt_data.Lengh=" + DES_Encrypt_data.Length);

            //Set
            cry = new class_Decrypt_FromByteOrBase64String_ToPlainText(DES_Encrypt_data, null);
            string tmpContentText = cry.DES(RSA_Decrypt_data);

            //仮文字列ContentをContent-(先頭)に変更
            string mimeText = tmpContentText.Remove(0, tmpContentText.IndexOf("Type:")).Insert(0, "Content-");

            wLog.Write("(マルチパートデータ) T.Lengh=" + tmpContentText.Length);
            using (var tr0 = new StringReader(tmpContentText))
            {
                wLog.Write("(マルチパートデータ) T.Line[0]=" + tr0.ReadLine());
                wLog.Write("(マルチパートデータ) T.Line[1]=" + tr0.ReadLine());
            }
            // Both the raw and the repaired text are saved, so a bad header repair can be compared
            // by hand.
            using (StreamWriter sw = new StreamWriter(str_F0_Path() + "MultiPartText_1.txt", false, Encoding.UTF8))
            { sw.Write(tmpContentText); }

            using (StreamWriter sw = new StreamWriter(str_F0_Path() + "MultiPartText_2.txt", false, Encoding.UTF8))
            { sw.Write(mimeText); }

            #endregion

            #region マルチパートのキーの取得

            class_GalveVia_Aggregate.byteA_str_Parse("Content-Type:");
            Smdn.Formats.Mime.Mail mail = Smdn.Formats.Mime.Mail.LoadMail(mimeText);
            // Without attachments there is no CII payload or signature to extract, so the run
            // stops here.
            if (mail.AttachedFiles.Count == 0) {wLog.Write("(異常/処理終了)_mail.AttachedFiles.Count == 0"); return;  }
            
            int attachedCount = 0;
            foreach (Smdn.Formats.Mime.AttachedFile form in mail.AttachedFiles)
            { form.SaveContent(str_F0_Path() + (++attachedCount).ToString() + "_Attached_" + Path.GetFileName(form.FileName ?? ".exe")); }

            Smdn.Formats.Mime.MimeMessage mimeMessage = Smdn.Formats.Mime.MimeMessage.LoadMessage(mimeText);
            wLog.Write("_mime.Boundary=" + mimeMessage.Boundary);
            wLog.Write("_mime.Charset.BodyName=" + mimeMessage.Charset.BodyName);
            wLog.Write("_mime.Charset.EncodingName=" + mimeMessage.MimeType.Type);
            wLog.Write("_mime.Charset.EncodingName=" + mimeMessage.MimeType.SubType);

            // The counter restarts so the log numbering matches the 1-based numbers in the saved
            // file names.
            attachedCount = 0;
            foreach (Smdn.Formats.Mime.AttachedFile form in mail.AttachedFiles)
            {
                string attachedNo = "AttachedNo:" + (++attachedCount).ToString() + ")";
                wLog.Write(attachedNo + form.MimeType.Type);
                wLog.Write(attachedNo + form.MimeType.SubType);
                wLog.Write(attachedNo + form.FileName);
            }

            #endregion

            #region p7sファイルの取り出し(署名)

            // This takes the first file from this run (it carries the run stamp) whose name
            // contains ".p7s", and exports its signer's certificate as DER (read through SignedCms:
            // Mono's X509Certificate2 does not read a PKCS#7 file). If no such file was saved, [0]
            // throws.
            var p7s = new System.Security.Cryptography.Pkcs.SignedCms();
            p7s.Decode(File.ReadAllBytes(Directory.EnumerateFiles(str_DirPath, "*.*", SearchOption.TopDirectoryOnly)
                                                                   .AsEnumerable().Where(w => !class_GalveVia_Aggregate.bol_Including(w, time) ? false : class_GalveVia_Aggregate.bol_Including(w.ToLower(), ".p7s")).ToList()[0]));
            byte[] byteA_p7s_Cert = p7s.SignerInfos[0].Certificate.Export(X509ContentType.Cert);
            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(byteA_p7s_Cert, str_F0_Path() + "signedData.cer");
            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(byteA_p7s_Cert, str_F0_Path() + "signedData.der");

            using (StreamWriter sw = new StreamWriter(str_F0_Path() + "p7s_export_Hex.txt", false, Encoding.UTF8))
            { sw.Write(byteA_p7s_Cert.ToHexString("-")); }

            // The last attachment is taken to be the signature and parsed as ASN.1 straight from
            // memory, not from the saved file.
            VALMEVIO.db.dsAsn1.Asn1DataTable dttb_Asn1_p7s = class_Asn1.dttb_Asn1(mail.AttachedFiles[mail.AttachedFiles.Count - 1].ReadContentAsBinary_MR());

            class_GalveVia_Aggregate.WriteTsv(dttb_Asn1_p7s, str_F0_Path() + "p7s_asn1.tsv", false, true);
            class_GalveVia_Aggregate.WriteMsv(dttb_Asn1_p7s, str_F0_Path() + "p7s_asn1.msv", false);
            #endregion

            #region m_byteA_p7s

            // Only files of this run count: the name must pass bol_Including with the stamp and
            // with "1_Attached_.exe". When no match exists, [0] throws.
            List<string> cii_Files = Directory.EnumerateFiles(str_DirPath, "*.*", SearchOption.TopDirectoryOnly)
                                             .AsEnumerable().Where(w => !class_GalveVia_Aggregate.bol_Including(w, time) ? false : class_GalveVia_Aggregate.bol_Including(w, "1_Attached_.exe")).ToList();
            

            byte[] cii_FullData = class_GalveVia_Aggregate.byteA_Load_From_BinaryFile(cii_Files[0]);
            // The payload is treated as 251-byte records: first record header, last record
            // trailer, the rest message. For 1004 bytes: header 0–250, message 251–752 (502
            // bytes), trailer 753–1003. Under 502 bytes the middle count is negative and
            // ArraySegment throws.
            byte[] CII_MessageGroupHeader = new ArraySegment<byte>(cii_FullData, 0, 251).ToArray();
            byte[] CII_Message = new ArraySegment<byte>(cii_FullData, 251, cii_FullData.Length - 502).ToArray();
            byte[] CII_MessageGroupTrailer = new ArraySegment<byte>(cii_FullData, cii_FullData.Length - 251, 251).ToArray();

            wLog.Write("cii_FullData.Lengh=" + cii_FullData.Length);
            // Integer division, so a length that is not a multiple of 251 reports the whole
            // records only.
            wLog.Write("cii要素数(ヘッダ/トレーラ含む)=" + (cii_FullData.Length / 251));
            wLog.Write("CII_MessageGroupHeader.Lengh=" + CII_MessageGroupHeader.Length);
            wLog.Write("CII_MessageCINET.Lengh=" + CII_Message.Length);
            wLog.Write("CII_MessageGroupTrailer.Lengh=" + CII_MessageGroupTrailer.Length);

            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(CII_MessageGroupHeader, str_F0_Path() + "CII_MessageGroupHeader.txt");
            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(CII_Message, str_F0_Path() + "CII_MessageCINET.txt");
            File.WriteAllText(str_F0_Path() + "CII_MessageCINET_Hex.txt", CII_Message.ToHexString(" "));

            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(CII_MessageGroupTrailer, str_F0_Path() + "CII_MessageGroupTrailer.txt");



            //CII.txt
            class_CII_Format cif = null;
            try
            {
                // class_CII_Format gets the full data with header and trailer, not the split
                // pieces, plus the mail subject.
                cif = new class_CII_Format(cii_FullData, subject);
                if (cif != null)
                {
                    // CII.txt joins the hex view, the 8-bit view and the four tables, separated by
                    // lines from GetForString("■", 300).
                    File.WriteAllText(str_F0_Path() + "CII.txt",
                    String.Join("\r\n", cif.CII_251_HexLine) + "\r\n" + class_GalveVia_Aggregate.GetForString("■", 300) + "\r\n" +
                    String.Join("\r\n", cif.CII_251_8bitLine) + "\r\n" + class_GalveVia_Aggregate.GetForString("■", 300) + "\r\n" +
                    class_GalveVia_Aggregate.GetTsv(cif.dttb_MGH, false, true) + "\r\n" + class_GalveVia_Aggregate.GetForString("■", 300) + "\r\n" +
                    class_GalveVia_Aggregate.GetTsv(cif.dttb_CMN, false, true) + "\r\n" + class_GalveVia_Aggregate.GetForString("■", 300) + "\r\n" +
                    class_GalveVia_Aggregate.GetTsv(cif.dttb_MGJ, false, true) + "\r\n" + class_GalveVia_Aggregate.GetForString("■", 300) + "\r\n" +
                    class_GalveVia_Aggregate.GetTsv(cif.dttb_MGT, false, true));

                    // Each section is written twice, as .tsv and .msv, from the same artifact
                    // table.
                    class_GalveVia_Aggregate.WriteTsv(cif.GetMGH_Artifact(), str_F0_Path() + "CII_Header.tsv", false, true);
                    File.WriteAllText(str_F0_Path() + "CII_Header.msv", class_GalveVia_Aggregate.GetMsv(cif.GetMGH_Artifact(), true));
                    class_GalveVia_Aggregate.WriteTsv(cif.GetCMN_Artifact(), str_F0_Path() + "CII_Message.tsv", false, true);
                    File.WriteAllText(str_F0_Path() + "CII_Message.msv", class_GalveVia_Aggregate.GetMsv(cif.GetCMN_Artifact(), true));
                    class_GalveVia_Aggregate.WriteTsv(cif.GetMGJ_Artifact(), str_F0_Path() + "CII_受信確認メッセージ.tsv", false, true);
                    File.WriteAllText(str_F0_Path() + "CII_受信確認メッセージ.msv", class_GalveVia_Aggregate.GetMsv(cif.GetMGJ_Artifact(), true));
                    class_GalveVia_Aggregate.WriteTsv(cif.GetMGT_Artifact(), str_F0_Path() + "CII_Trailer.tsv", false, true);
                    File.WriteAllText(str_F0_Path() + "CII_Trailer.msv", class_GalveVia_Aggregate.GetMsv(cif.GetMGT_Artifact(), true));
                }
            }
            catch (Exception ex) 
            {
                // Format errors are only written to the console; the run still logs its normal
                // end, so the log alone does not show a failed CII conversion.
                class_Developer_LorviDor.Console_Write(ex);
            }
            #endregion
             
            wLog.Write("正常終了2");
        }

        #region 代入主
        /// <summary>
        /// Expects text that is already decrypted, such as MultiPartText_1.txt. Outputs go to the
        /// desktop path with fixed names, so each call overwrites the previous ones.
        /// </summary>
        public static void TEST1(string ctradeEXPpath)
        {
            Smdn.Formats.Mime.Mail smdn_OK_MultiPart = class_CINET.smdn_OK_MultiPart(class_CINET.str_OK_MultiPart(File.ReadAllText(ctradeEXPpath)));

            // Only the CII table step is guarded; the p7s and certificate steps below still run,
            // and any exception they raise is not caught here.
            try
            {
                class_GalveVia_Aggregate.WriteTsv(
                new class_CII_Format(class_CINET.byteA_GetCII(smdn_OK_MultiPart), smdn_OK_MultiPart.Subject).GetCMN_Artifact(),
                class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "CII_Message.tsv", false, true);
            }
            catch (Exception ex)
            {
                class_Developer_LorviDor.Console_Write(ex);
            }

            byte[] byteA_p7s = class_CINET.byteA_Get_p7s(smdn_OK_MultiPart);
            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(byteA_p7s, class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "CII.p7s");
            class_GalveVia_Aggregate.WriteMsv(class_Asn1.dttb_Asn1(byteA_p7s), class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "CII_p7s.msv", false);

            class_GalveVia_Aggregate.Save_byteA_To_BinaryFile(class_CINET.byteA_Get_Cert_der(smdn_OK_MultiPart), class_GalveVia_Aggregate.p_str_GetPath_DeskTop + "CII.der");
        }

        /// <summary>
        /// Only the text after the last blank line is kept. Trailing line breaks are trimmed first,
        /// so a closing blank line cannot leave an empty result. With no blank line, ll is −1 and
        /// Substring(3) drops the first three characters.
        /// </summary>
        public static string str_GetMailContent(string MailData)
        {
            MailData = MailData.TrimEnd('\r', '\n');
            int ll = MailData.LastIndexOf("\r\n\r\n");
            return MailData.Substring(ll + 4);
        }
        public static string str_GetMailContent_ByFile(string MailPath) { return str_GetMailContent(File.ReadAllText(MailPath, Encoding.UTF8)); }
        public static byte[] byteA_Asn1data_Base64Decode(String MailContent) { return Convert.FromBase64String(MailContent); }

        public static DataTable dttb_GetAsn1(byte[] Asn1Data) { return class_Asn1.dttb_Asn1(Asn1Data); }
        public static List<byte[]> byteAL_Asn1_Octet(DataTable Asn1) { return Asn1.AsEnumerable().Where(w => w.Field<String>("DataType") == "DerOctetString").Select(s => (byte[])s.Field<Object>("Data")).ToList(); }


        /// <summary>
        /// Same index rule as the main method: octet string 0 holds the encrypted key.
        /// </summary>
        public static byte[] byteA_GetDESkey_RSA_encrypt(List<byte[]> Asn1_Octet) { return Asn1_Octet[0]; }
        /// <summary>
        /// Same selection as the main path: exactly three → [2], otherwise [2] onward joined.
        /// </summary>
        public static byte[] byteA_GetMultiPart_DES_encrypt(List<byte[]> Asn1_Octet)
        { if (Asn1_Octet.Count != 3) return Asn1_Octet.GetRange(2, Asn1_Octet.Count - 2).SelectMany(s => s).ToArray(); return Asn1_Octet[2]; }

        /// <summary>
        /// The string returned by RSA is ignored; the decrypted bytes come from
        /// p_byteA_CryptTarget, and p12_pw is passed on as the key file password.
        /// </summary>
        public static  byte[] byteA_RSA_decrypt(byte[] encrypt, string p12_path, string p12_pw)
        { class_Decrypt_FromByteOrBase64String_ToPlainText cry = new class_Decrypt_FromByteOrBase64String_ToPlainText(encrypt, null); cry.RSA(p12_path, p12_pw); return cry.p_byteA_CryptTarget; }

        public static string str_DES_decrypt(byte[] encrypt, byte[] DESkey)
        { return new class_Decrypt_FromByteOrBase64String_ToPlainText(encrypt, null).DES(DESkey); }


        /// <summary>
        /// Like the repair in the main method, but cut at the first ":" and "Content-Type" put in
        /// front, e.g. "xx-Type: a" → "Content-Type: a".
        /// </summary>
        public static string str_OK_MultiPart(string NG_MultiPart) { return NG_MultiPart.Remove(0, NG_MultiPart.IndexOf(":")).Insert(0, "Content-Type"); }
        public static Smdn.Formats.Mime.Mail smdn_OK_MultiPart(string OK_MultiPart) { return Smdn.Formats.Mime.Mail.LoadMail(OK_MultiPart); }
        /// <summary>
        /// The first attachment is taken as the CII payload, matching the 1_Attached_ file the main
        /// method reads.
        /// </summary>
        public static byte[] byteA_GetCII(Smdn.Formats.Mime.Mail OK_MultiPart) { return OK_MultiPart.AttachedFiles[0].ReadContentAsBinary_MR(); }
        /// <summary>
        /// The middle attachment is returned only when there are at least three, assuming order
        /// payload, extra file, signature; otherwise null.
        /// </summary>
        public static byte[] byteA_GetAttachFile(Smdn.Formats.Mime.Mail OK_MultiPart)
        { ReadOnlyCollection<AttachedFile> form = OK_MultiPart.AttachedFiles; if (form.Count >= 3) return form[1].ReadContentAsBinary_MR(); return null; }

        /// <summary>
        /// The last attachment is the signature in every layout handled here.
        /// </summary>
        public static byte[] byteA_Get_p7s(Smdn.Formats.Mime.Mail OK_MultiPart){ ReadOnlyCollection<AttachedFile> form = OK_MultiPart.AttachedFiles; return form[form.Count - 1].ReadContentAsBinary_MR(); }

        /// <summary>
        /// The certificate is built from the raw signature attachment and exported in DER form.
        /// </summary>
        public static byte[] byteA_Get_Cert_der(Smdn.Formats.Mime.Mail OK_MultiPart)
        { return new X509Certificate2(byteA_Get_p7s(OK_MultiPart)).Export(X509ContentType.Cert); }
        #endregion

        #region 代入従

        private static TreeNode tn_ASN1_To_TreeNode(string str_ASN1)
        {
            // Text without both '[' and ']' gives null instead of a node.
            if (!class_GalveVia_Aggregate.bol_Including(str_ASN1, "[") || !class_GalveVia_Aggregate.bol_Including(str_ASN1, "]")) return null;
            // cc0 is the scan position; each pass looks for the next '[' and ']' from it.
            int cc0 = 0;
            TreeNode tn0 = new TreeNode();
            do
            {
                int LL0 = str_ASN1.IndexOf("[", cc0);
                int LL1 = str_ASN1.IndexOf("]", cc0);
                string str_tmp = str_ASN1.Substring(LL0, LL1 - LL0);
                // A ']' before the next '[' (or no '[' left) closes a flat element: it becomes a
                // SEQUENCE node. If it holds a comma, the part before is read as an OID shown by
                // friendly name and the part from the comma on follows as a second child.
                if (LL0 > LL1 || (LL0 == -1 && LL1 != -1))
                {
                    TreeNode tn_SEQUENCE = new TreeNode("SEQUENCE");
                    if (class_GalveVia_Aggregate.bol_Including(str_tmp, ","))
                    {
                        Oid oid = new Oid(str_tmp.Substring(0, str_tmp.IndexOf(",")));
                        tn_SEQUENCE.Nodes.Add(oid.FriendlyName);
                        tn_SEQUENCE.Nodes.Add(str_tmp.Substring(str_tmp.IndexOf(",")));
                    }
                    else { tn_SEQUENCE.Nodes.Add(str_tmp); }
                    tn0.Nodes.Add(tn_SEQUENCE);
                    // Scanning resumes just past the closing bracket.
                    cc0 = LL1 + 1;
                }
                else if (LL0 < LL1)
                {
                    // aa0 is the number of '[' in the segment; the inner loop lowers it once per
                    // ']' found, and the span up to aa1 is parsed recursively as a child.
                    int aa0 = class_GalveVia_Aggregate.int_CountString(str_tmp, new string[] { "[" });
                    int aa1 = 0;
                    do
                    {
                        aa1 = str_ASN1.Substring(aa1).IndexOf("]"); if (aa1 == -1) { break; } aa0--;
                    } while (aa0 != 0);
                    // With no closing bracket left, parsing stops and the nodes built so far are
                    // returned.
                    if (aa1 == -1) { break; }
                    tn0.Nodes.Add(tn_ASN1_To_TreeNode(str_ASN1.Substring(LL0, aa1)));
                    cc0 = aa1 + 1;
                }
            } while (str_ASN1.Length > cc0);
            return tn0;
        }
        #endregion
    }
}
