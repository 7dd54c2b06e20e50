/*
 * Feeds hand-built input to VALMEVIO library calls, one demo at a time, and prints what each call
 * returns to the console. Main takes a key folder and recreates a scratch folder under the current
 * directory. It stores that folder in the static field work, which W joins with file names, and
 * then runs the demos in a fixed order. The order matters: ZipGzip compresses the items.csv that
 * DataTableFiles wrote, and the crypto, mail and ASN.1 demos read own.p12, own.pem, partner.pem
 * and partner.key from the key folder. CinetMail uses the external openssl tool to build a signed,
 * then encrypted, mail and hands that folder to the library to unpack.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using JalleLioContract;
using ValdaLor;
using VALMEVIO;
using VALMEVIO.Crypt_MR;
using static VALMEVIO.class_GalveVia_Aggregate;

namespace VALMEVIO_Example
{
    // XML に保存する設定 (class_XML、class_sXML)
    public class ExampleSettings
    {
        public string Server { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// The list is created here so that the collection initializer in Xml, Targets = { ... },
        /// can call Add on an existing list.
        /// </summary>
        public List<string> Targets { get; set; } = new List<string>();
    }

    // 画面の設定を自分で保存する形 (class_derivation_XML)
    public class ExampleFormSettings : class_derivation_XML
    {
        public string txt_Memo { get; set; }
        public bool chk_Notice { get; set; }
    }

    // ライブラリ VALMEVIO の、どのプログラムも呼ばない用途を、自分で作った入力で1回ずつ呼び、返った結果を表示する。
    // 使い方: VALMEVIO_Example.exe <鍵のフォルダ>  (tests/data: own.p12/own.pem = 自社、partner.pem/partner.key = 取引先)
    static class Program
    {
        /// <summary>
        /// The same PIN opens own.p12 in Crypt and becomes the file name of the key copy in
        /// CinetMail.
        /// </summary>
        const string OwnPin = "OwnPin1234";   // 試験用の自社の秘密鍵 (own.p12) の PIN
        /// <summary>
        /// Main sets this before any demo runs, and W depends on it, so a demo called first would
        /// pass null to Path.Combine and throw.
        /// </summary>
        static string work;

        static string W(string name) => Path.Combine(work, name);
        static void Title(string s) => Console.WriteLine("== " + s + " ==");
        static void Show(object label, object value) => Console.WriteLine("  " + label + ": " + value);

        /// <summary>
        /// PrintPreview opens Windows Forms UI and runs a Forms timer, which need a single-threaded
        /// apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Returns 2 without the key folder and 0 after all demos. Any exception a demo throws,
            // such as a failed openssl run, is not caught and ends the process.
            if (args.Length < 1) { Console.WriteLine("usage: VALMEVIO_Example.exe <keyFolder>"); return 2; }
            string keys = Path.GetFullPath(args[0]);
            work = Path.Combine(Environment.CurrentDirectory, "VALMEVIO_Example");
            // Starting from an empty folder ensures that later patterns like "*_00_log.txt" match
            // only this run's files.
            if (Directory.Exists(work)) Directory.Delete(work, true);
            Directory.CreateDirectory(work);

            DataTableFiles();
            ZipGzip();
            Crypt(keys);
            Xml();
            CinetMail(keys);
            Asn1(keys);
            Oracle();
            CloudAudit();
            Contract();
            SyncAndList();
            Helpers();
            PrintPreview();
            return 0;
        }

        static void DataTableFiles()
        {
            Title("CSV/TSV/XML の DataTable ファイル");
            var dt = new DataTable("資材");
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("price", typeof(decimal));
            dt.Rows.Add(1, "セメント", 1200m);
            dt.Rows.Add(2, "鉄筋", 98000m);
            dt.WriteCsv(W("items.csv"));
            dt.WriteTsv(W("items.tsv"));
            dt.WriteMsv(W("items.msv"));
            // WriteSchema puts the column types into the XML next to the rows, and bol_XML_To_CSV
            // reads this file below.
            dt.WriteXml(W("items.xml"), XmlWriteMode.WriteSchema);
            // Line breaks become " | " so each file prints on one line, and for TSV the tabs are
            // made visible too.
            Show("csv", File.ReadAllText(W("items.csv")).Replace("\r\n", " | "));
            Show("tsv", File.ReadAllText(W("items.tsv")).Replace("\r\n", " | ").Replace("\t", "<TAB>"));
            Console.WriteLine(File.ReadAllText(W("items.msv")));
            Show("xml → csv", bol_XML_To_CSV(W("items.xml"), W("from_xml.csv")) + " " + File.ReadAllText(W("from_xml.csv")).Replace("\r\n", " | "));
            // CSV の読込は Jet OLE DB を通る (Mono では動かない): 失敗は標準エラーへ出て、空の表が返る
            Show("csv → DataTable (Jet OLE DB)", dttb_CSV_To_Datatable(W("items.csv")).Rows.Count + " 行");
        }

        static void ZipGzip()
        {
            Title("zip / gzip");
            string src = W("zip_src"), dst = W("zip_out");
            // The subfolder tests that zipping keeps nested paths.
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "見積書");
            File.WriteAllText(Path.Combine(src, "sub", "b.txt"), "注文書");
            zip_Compression(src, W("src.zip"));
            zip_deCompression(W("src.zip"), dst);
            // The +1 removes the target folder and its separator, so zip_out\sub\b.txt prints as
            // sub\b.txt=注文書. Sorting keeps the listing order stable.
            Show("zip", new FileInfo(W("src.zip")).Length + " バイト → 展開 " + string.Join(", ",
                Directory.GetFiles(dst, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(f => f.Substring(dst.Length + 1) + "=" + File.ReadAllText(f))));
            gz_Compression(W("items.csv"));
            // Reads the compressed file under the name items.csv.gz. The byte comparison below
            // then prints True only if the round trip returns exactly the original bytes.
            gz_deCompression(W("items.csv.gz"), W("items_gz.csv"));
            Show("gzip", new FileInfo(W("items.csv.gz")).Length + " バイト → 展開して元と同じ: " + File.ReadAllBytes(W("items_gz.csv")).SequenceEqual(File.ReadAllBytes(W("items.csv"))));
        }

        static void Crypt(string keys)
        {
            Title("暗号 (DES/RSA/Rijndael/AES)");
            byte[] plain = Encoding.UTF8.GetBytes("CI-NET 注文書 No.0001");
            // DES keys are 8 bytes, and these 8 ASCII characters give exactly that.
            byte[] desKey = Encoding.ASCII.GetBytes("Key8Byte");
            byte[] des = class_Crypt._DES(plain, desKey, class_Crypt.e_ED_Type.Encrypt);
            Show("DES", Convert.ToBase64String(des) + " → " + new class_Decrypt_FromByteOrBase64String_ToPlainText(des, null).DES(desKey));

            // 自社の証明書の公開鍵で暗号化し、秘密鍵 (p12) で復号する
            string p12 = Path.Combine(keys, "own.p12");
            // ToXmlString(false) exports only the public key from the certificate. What gets
            // encrypted is the 8-byte DES key, not the message.
            byte[] rsa = class_Crypt._RSA(desKey, new X509Certificate2(p12, OwnPin).PublicKey.Key.ToXmlString(false), class_Crypt.e_ED_Type.Encrypt);
            var rsaDec = new class_Decrypt_FromByteOrBase64String_ToPlainText(rsa, null);
            // The decrypt object holds its result in p_byteA_CryptTarget, which is read as ASCII
            // on the next line, so the DES key text should reappear.
            rsaDec.RSA(p12, OwnPin);
            Show("RSA", rsa.Length + " バイト → " + Encoding.ASCII.GetString(rsaDec.p_byteA_CryptTarget));

            byte[] rij = class_Crypt._Rijndael(plain, "合言葉", null, 1000, class_Crypt.e_ED_Type.Encrypt);
            Show("Rijndael", Convert.ToBase64String(rij) + " → " + new class_Decrypt_FromByteOrBase64String_ToPlainText(rij, null).Rijndael("合言葉"));

            // SHA-256 gives 32 bytes, the length of an AES-256 key.
            byte[] aesKey = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("AES の鍵"));
            byte[] aes = class_Crypt._AES(plain, aesKey, class_Crypt.e_ED_Type.Encrypt);
            var aesDec = new class_Decrypt_FromByteOrBase64String_ToPlainText(aes, null);
            // After AES runs, the plain text is read from p_str_CryptTarget instead of being
            // returned.
            aesDec.AES(aesKey);
            Show("AES", aes.Length + " バイト → " + aesDec.p_str_CryptTarget);
        }

        static void Xml()
        {
            Title("XML の設定 (class_XML / class_derivation_XML / class_sXML)");
            var xml = new class_XML(W("settings.xml"), typeof(ExampleSettings));
            xml.Save(new ExampleSettings { Server = "127.0.0.1", Port = 1110, Targets = { "jallelio@localhost", "partner@localhost" } });
            // Load returns object, so the result is cast back to the type given to the
            // constructor.
            var loaded = (ExampleSettings)xml.Load();
            Show("class_XML", loaded.Server + ":" + loaded.Port + " " + string.Join(",", loaded.Targets));

            var form = new ExampleFormSettings { txt_Memo = "1行目\r\n2行目", chk_Notice = true };
            // The file path is set through fn_InfoSet before Save, and a fresh instance later
            // reads it back with fn_InfoSet_And_Load.
            form.fn_InfoSet(W("form.xml"), null);
            form.Save();
            var back = new ExampleFormSettings();
            back.fn_InfoSet_And_Load(W("form.xml"), null);
            // CR and LF are printed as escapes to show whether the memo's line break survives the
            // XML round trip.
            Show("class_derivation_XML", back.txt_Memo.Replace("\r", "\\r").Replace("\n", "\\n") + " / " + back.chk_Notice);

            // Targets is left as the empty default list, and only Server and Port are checked
            // after deserialising.
            string s = new ExampleSettings { Server = "smtp", Port = 2525 }.str_Serialize();
            var d = class_sXML.Deserialize<ExampleSettings>(s);
            Show("class_sXML", s.Length + " 文字 → " + d.Server + ":" + d.Port);
        }

        static void CinetMail(string keys)
        {
            Title("CI-NET メールの復号と CII の分解 (class_CINET / class_Asn1 / class_CII)");
            // 取引先が CII を署名し (multipart/signed)、自社の証明書へ DES で暗号化したメールを openssl で作る
            string dir = W("cinet");
            Directory.CreateDirectory(dir);
            // Wraps the CII bytes as a base64 MIME part, which is what openssl signs next.
            File.WriteAllText(W("cii.part"), "Content-Type: application/octet-stream\r\nContent-Transfer-Encoding: base64\r\n\r\n"
                + Convert.ToBase64String(Cii(), Base64FormattingOptions.InsertLineBreaks) + "\r\n");
            Openssl($"smime -sign -in \"{W("cii.part")}\" -signer \"{keys}/partner.pem\" -inkey \"{keys}/partner.key\" -out \"{W("signed.txt")}\"");
            // The signed file is encrypted with DES to the own certificate, with CRLF line ends.
            Openssl($"smime -encrypt -des -provider legacy -provider default -crlfeol -in \"{W("signed.txt")}\" -from asp@webcon-cinet.jp"
                + $" -to jallelio@localhost -subject CII -out \"{W("mail.txt")}\" \"{keys}/own.pem\"");
            // Only this copy inside the cinet folder, with a Date header in RFC 1123 format
            // prepended, is what the library processes.
            File.WriteAllText(Path.Combine(dir, "mail.txt"), "Date: " + DateTime.UtcNow.ToString("r") + "\r\n" + File.ReadAllText(W("mail.txt")));
            // 秘密鍵はファイル名がパスワード
            File.Copy(Path.Combine(keys, "own.p12"), Path.Combine(dir, OwnPin + ".p12"));

            class_CINET.fn_MailData_To_CIIData(dir);
            // Indexing [0] throws if the library wrote no log file.
            foreach (string line in File.ReadAllLines(Directory.GetFiles(dir, "*_00_log.txt")[0])) Console.WriteLine("  " + line);
            string[] tsv = Directory.GetFiles(dir, "*_CII_Message.tsv");
            // Without a TSV, only the log is shown.
            if (tsv.Length == 0) return;
            var lines = File.ReadAllLines(tsv[0]);
            // The view column is found by its header name. If the header lacks it, IndexOf gives
            // -1 and indexing the split line throws.
            int view = Array.IndexOf(lines[0].Split('\t'), "view");
            foreach (string line in lines.Skip(1)) Show("CII", line.Split('\t')[view]);
            Show("情報区分 0502", class_CINET.str_x2_ToName("0502") + " " + class_CINET.str_x2_ToSubSet("0502"));
        }

        // CII 1件: ヘッダー、データ (先取り平文形: 1 バイトのタグと長さ)、トレーラーの 251 バイトのレコード3つ
        static byte[] Cii()
        {
            // a turns ASCII text into bytes.
            Func<string, byte[]> a = Encoding.ASCII.GetBytes;
            var tags = new List<byte>();
            // Each item is one tag byte, one length byte, then the value. A value longer than 255
            // bytes would have its length cut to one byte.
            Action<int, byte[]> tag = (t, v) => { tags.Add((byte)t); tags.Add((byte)v.Length); tags.AddRange(v); };
            // Code page 50220 is ISO-2022-JP, whose output starts and ends with a 3-byte escape.
            byte[] jis = Encoding.GetEncoding(50220).GetBytes("本社ビル新築工事");   // ESC $ B … ESC ( B の間が JIS X 0208
            tag(1, a("202401151030")); tag(2, a("0502")); tag(3, a("000000001")); tag(4, a("117330000000")); tag(5, a("222205000004"));
            // Removing the 3-byte escape at each end leaves the JIS X 0208 pairs: 22 bytes in, 16
            // bytes out for the 8 characters.
            tag(6, jis.Skip(3).Take(jis.Length - 6).ToArray()); tag(7, a("00000012345000"));
            string s12 = new string(' ', 12);
            // The 12-space fillers pad the empty fields of the header record, which is 129 bytes
            // before padding.
            return Rec(a("0A1" + s12 + s12 + "117330000000" + s12 + s12 + "222205000004" + "CI  0101" + s12 + "0502" + new string(' ', 18) + "202401151030"))
                .Concat(Rec(a("1D00001").Concat(new byte[] { 0, (byte)tags.Count }).Concat(tags)))
                .Concat(Rec(a("9Z00001000000000000001"))).ToArray();
        }

        /// <summary>
        /// Pads each record with spaces to 251 bytes. A record longer than 251 gives a negative
        /// count, and Enumerable.Repeat throws.
        /// </summary>
        static IEnumerable<byte> Rec(IEnumerable<byte> b) { var l = b.ToList(); return l.Concat(Enumerable.Repeat((byte)' ', 251 - l.Count)); }

        static void Openssl(string args)
        {
            // Only standard error is redirected, so openssl's normal output goes straight to the
            // console.
            using (var p = Process.Start(new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                // Reading standard error to the end before WaitForExit keeps a full pipe from
                // blocking both processes.
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("openssl " + args + "\n" + err);
            }
        }

        static void Asn1(string keys)
        {
            Title("ASN.1 (class_Asn1)");
            // The certificate's DER bytes are parsed into one row per element, and GetAsn1Data
            // looks up a value by its OID.
            var asn1 = class_Asn1.dttb_Asn1(new X509Certificate2(Path.Combine(keys, "partner.pem")).RawData);
            Show("取引先の証明書", asn1.Rows.Count + " 要素");
            Show("CN (2.5.4.3)", asn1.GetAsn1Data("2.5.4.3"));
            Show("O (2.5.4.10)", asn1.GetAsn1Data("2.5.4.10"));
            Show("メール (1.2.840.113549.1.9.1)", asn1.GetAsn1Data("1.2.840.113549.1.9.1"));
        }

        static void Oracle()
        {
            Title("Oracle (class_Oracle)");
            // DbProviderFactories に Oracle のプロバイダ (Oracle.DataAccess.Client) が無い: 例外は標準エラーへ出て null が返る
            DataTable dt = new class_Oracle("127.0.0.1:1521/ORCL", "jallelio", "jallelio").dttb_Get("select sysdate from dual");
            Show("select sysdate from dual", dt == null ? "失敗" : dt.Columns.Count + " 列 " + dt.Rows.Count + " 行");
        }

        static void CloudAudit()
        {
            Title("クラウド DB の監査付き書込み (class_JalleLio_Cloud_SQL / _Tran)");
            string conn = class_Share.p_str_Cloud_JalleLio_ConnectionString;
            // Ticks/10000 is milliseconds, and the remainder keeps the last six digits, so
            // ...7123456 ms gives "E123456". The value repeats every 1000 seconds.
            string censno = "E" + (DateTime.Now.Ticks / 10000 % 1000000).ToString("000000");
            var sql = new class_JalleLio_Cloud_SQL(conn);
            // The column values are collected first, and Insert_Update_from then writes them to
            // the named table.
            sql.Insert_Update("censno", censno);
            sql.Insert_Update("user_company_code", "999900000001");
            sql.Insert_Update("user_company_name", "例題建設");
            Show("insert m_user " + censno, sql.Insert_Update_from("m_user"));
            // The using block disposes the transaction object once the commit result has been
            // printed.
            using (var tran = new class_JalleLio_Cloud_SQL_Tran(conn))
            {
                tran.Insert_Update("user_company_name", "例題建設 (更新)");
                // censno is built only from "E" and digits, which is what makes it fit inside the
                // N'...' literal.
                Show("update (トランザクション)", tran.Insert_Update_from("m_user", "censno = N'" + censno + "'") + ", commit " + tran.Commit());
            }
            Show("delete", sql.Delete_Row("m_user", "censno = N'" + censno + "'"));
            // 監査: 操作ごとの t_db_log、主キーの値は t_db_pk_log、その他の列の値は t_db_ntext_log
            var log = new class_SQL(conn);
            foreach (DataRow pk in log.dttb_SQL_SelectWhere("t_db_pk_log", "pk_value", censno, SqlDbType.NVarChar).Rows)
            {
                // Rows[0] assumes every primary-key log row has a matching operation row.
                DataRow op = log.dttb_SQL_SelectWhere("t_db_log", "db_log_id", pk["db_log_id"], SqlDbType.BigInt).Rows[0];
                var values = log.dttb_SQL_SelectWhere("t_db_ntext_log", "db_log_id", pk["db_log_id"], SqlDbType.BigInt).Rows.Cast<DataRow>()
                    .Where(r => (string)r["column_name"] != "created").Select(r => r["column_name"] + "=" + r["ntext_value"]);
                Show("t_db_log " + op["db_log_id"], op["instruction"] + " " + op["table_name"] + " by " + op["updated_by"] + " [" + string.Join(", ", values) + "]");
            }
        }

        static void Contract()
        {
            Title("契約データの確認 (class_CLContract)");
            string file = W("contract.txt");
            // Header lines and the body are separated by a blank line.
            File.WriteAllText(file, "From-Address: asp@webcon-cinet.jp\r\nTo-Address: jallelio@localhost\r\nBPID: CI  0101\r\nCreate-Date: 20240115103000\r\n\r\n注文書 本社ビル新築工事\r\n");
            Show("CheckData", class_CLContract.CheckData(file));
            Show("CheckData (無いファイル)", class_CLContract.CheckData(W("none.txt")));
            Show("GetCIDataFromClearFile(byte[])", class_CLContract.GetCIDataFromClearFile(File.ReadAllBytes(file)).Trim());
            // This file-path overload's return value is not used. Its effect is checked through
            // the log read next.
            class_CLContract.GetCIDataFromClearFile(file);
            // Picks the newest VALMEVIO_Example.log under the HardEDI folder. Last throws if none
            // exists.
            FileInfo edi = new DirectoryInfo(class_Path_And_Name.Dir.HardEDI).GetFiles("VALMEVIO_Example.log", SearchOption.AllDirectories).OrderBy(f => f.LastWriteTime).Last();
            // The log is read as code page 932, Shift_JIS.
            foreach (string line in File.ReadAllLines(edi.FullName, Encoding.GetEncoding(932))) Console.WriteLine("  " + line);
        }

        static void SyncAndList()
        {
            Title("フォルダの同期と一覧");
            string a = W("sync_a"), b = W("sync_b");
            Directory.CreateDirectory(Path.Combine(a, "図面"));
            Directory.CreateDirectory(b);
            File.WriteAllText(Path.Combine(a, "図面", "1F.txt"), "1階平面図");
            File.WriteAllText(Path.Combine(a, "共通.txt"), "古い版");
            // Backdating a's copy of 共通.txt by an hour makes b's copy the newer one, and b also
            // has a file a lacks.
            File.SetLastWriteTime(Path.Combine(a, "共通.txt"), DateTime.Now.AddHours(-1));
            File.WriteAllText(Path.Combine(b, "共通.txt"), "新しい版");
            File.WriteAllText(Path.Combine(b, "bだけ.txt"), "b");
            Show("File_Synchronization", File_Synchronization(a, b));
            // The listing of a after the sync shows which version of 共通.txt it now holds.
            foreach (DataRow r in dttb_GetFileList_LineCount(a).Rows.Cast<DataRow>().OrderBy(r => r["RelativePath"]))
                Show(r["RelativePath"], File.ReadAllText((string)r["FullName"]));
            DirectorySynchronism(a, W("sync_copy"), false);
            foreach (DataRow r in dttb_GetTopDirectoryList(W("sync_copy")).Rows)
                Show("sync_copy の " + r["DirectoryName"], r["InFileCount"] + " ファイル " + r["InFileSize_Total"] + " バイト");
        }

        static void Helpers()
        {
            Title("日付・数値・日本語の文字列");
            // Each line prints one extension's result for a fixed input, with the label naming the
            // case.
            Show("和暦 2024/04/01", new DateTime(2024, 4, 1).GetWAREKI() + " " + new DateTime(2024, 4, 1).ToStringJP1());
            Show("年度 2024/03/31 (4月始まり)", int_FiscalYear(new DateTime(2024, 3, 31), 4));
            Show("月末 2024/02", dtt_End_Of_Month(new DateTime(2024, 2, 10)).ToString("yyyy/MM/dd"));
            Show("3桁区切り", 12345678.str_ThousandsSeparator_Parse());
            Show("税込 12345 (10%)", lng_TaxIn(12345, 0.1m));
            Show("全角", "ABC123ｹﾝｾﾂ".ToWide());
            Show("半角", "ＡＢＣ１２３".ToNarrow());
            Show("カタカナ", "けんせつ".ToKatakana());
            Show("バイト長 (Shift_JIS)", "本社ビルabc".LengthB());
            Show("JIS 第1・第2水準だけ", str_JISx0208_Only("髙橋①ビル"));
            Show("挟まれた文字", str_Pinch("件名[注文書]です", "[", "]"));
            Show("数える", "注文書と注文請書".int_CountString("注文"));
        }

        static void PrintPreview()
        {
            Title("印刷プレビュー");
            // The image is saved to a PNG, and that PNG is the input to the preview.
            using (var bmp = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.DrawString("JalleLio 印刷プレビュー", new Font(FontFamily.GenericSansSerif, 20), Brushes.Black, 10, 10);
                }
                bmp.Save(W("preview.png"));
            }
            // 表示されたプレビューを少し後に閉じる。プリンタが1台も無いと PageSettings が InvalidPrinterException を投げ、
            // プレビューは開かない (例外は標準エラーへ)
            Show("プリンタ", System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count + " 台");
            bool shown = false;
            // A Forms timer raises Tick through the message loop of this thread, so it fires only
            // while the preview's loop is running.
            var timer = new Timer { Interval = 1500 };
            timer.Tick += (s, e) =>
            {
                // Stopping first makes the handler run once.
                timer.Stop();
                // ToList copies OpenForms because closing a form removes it from the collection
                // during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    shown = true;
                    Show("表示", f.GetType().Name + " " + f.WindowState);
                    f.Close();
                }
            };
            timer.Start();
            // If the preview never opens, no loop runs, the timer never ticks, and shown stays
            // false.
            PrintPreviewShow(W("preview.png"));
            Show("プレビュー", shown ? "表示して閉じた" : "開かなかった");
        }
    }
}
