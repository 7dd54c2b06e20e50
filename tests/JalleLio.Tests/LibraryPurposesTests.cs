/*
 * Exercises library functions that no program calls. First it runs the example program and checks
 * its printed lines, then it tests each function directly. The direct tests cover encryption round
 * trips, XML settings files, CSV/TSV and XML-to-CSV output, zip/gzip, text and number helpers,
 * ASN.1 and CII parsing, audited cloud writes, folder synchronisation, registry and service
 * helpers, and running a console exe from bytes. NewDir, Put, A and Rec build the test files and
 * byte records. The static import of class_GalveVia_Aggregate lets most helpers be called without
 * a class name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using ValdaLor;
using VALMEVIO;
using VALMEVIO.Crypt_MR;
using Xunit;
using static VALMEVIO.class_GalveVia_Aggregate;

namespace JalleLio.Tests
{
    /// <summary>
    /// どのプログラムも呼ばないライブラリの用途 (X2): 例題プログラム VALMEVIO_Example と、各用途の規則
    /// </summary>
    public class LibraryPurposesTests
    {
        /// <summary>
        /// Test keys live in tests/data: own.p12, own.pem and the folder passed to the example
        /// program.
        /// </summary>
        static readonly string Keys = Path.Combine(TestEnv.Repo, "tests", "data");
        /// <summary>
        /// PIN of own.p12, used both to load its certificate and to decrypt RSA data.
        /// </summary>
        const string OwnPin = "OwnPin1234";
        /// <summary>
        /// The expected CSV and TSV texts join their lines with Environment.NewLine.
        /// </summary>
        static readonly string NL = Environment.NewLine;

        /// <summary>
        /// A plain type for class_XML and class_sXML. Items is pre-initialised so that the
        /// collection initializer in the tests adds to it.
        /// </summary>
        public class XmlSample
        {
            public string Name { get; set; }
            public int Port { get; set; }
            public List<string> Items { get; set; } = new List<string>();
        }

        /// <summary>
        /// Public properties of this class_derivation_XML subclass are what Save writes and
        /// fn_InfoSet_And_Load reads back.
        /// </summary>
        public class FormSample : class_derivation_XML
        {
            public string txt_Memo { get; set; }
            public bool chk_On { get; set; }
        }

        /// <summary>
        /// Makes a new temp folder with a unique name for each call; the tests do not delete these
        /// folders.
        /// </summary>
        static string NewDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "jl_purposes_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>
        /// Creates any subfolders in the name and shifts the file's write time by the given hours.
        /// For example, -2 makes one copy two hours older than a copy written with 0, so the sync
        /// tests control which copy is newer.
        /// </summary>
        static void Put(string dir, string name, string text, double hours = 0)
        {
            string f = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(f));
            File.WriteAllText(f, text);
            File.SetLastWriteTime(f, DateTime.Now.AddHours(hours));
        }

        static byte[] A(string s) => Encoding.ASCII.GetBytes(s);

        /// <summary>
        /// Pads a record with spaces to 251 bytes. For example, "0A1" gets 248 spaces, while a body
        /// chunk of 1 + 250 bytes gets none. Input longer than 251 bytes makes Enumerable.Repeat
        /// throw, because the count goes negative.
        /// </summary>
        static IEnumerable<byte> Rec(IEnumerable<byte> b) { var l = b.ToList(); return l.Concat(Enumerable.Repeat((byte)' ', 251 - l.Count)); }

        [Fact]
        public void Example_DecryptsCinetMailAndPrintsEachPurpose()
        {
            // The example program gets the keys folder. Output and error are both put into the
            // failure message.
            var (code, output, error) = TestEnv.Start("VALMEVIO_Example", Keys);
            Assert.True(code == 0, output + error);
            Assert.Contains("\"2\",\"鉄筋\",\"98000\"", output);   // CSV の最後の行が欠けない
            Assert.Contains("RSA復号化成功", output);
            // Here the example's lines are joined with "\n", not Environment.NewLine.
            Assert.Contains("  CII: [6]工事名称=本社ビル新築工事\n  CII: [7]注文金額=00000012345000", output);
            Assert.Contains("情報区分 0502: 確定注文 ORDERS02.00", output);
            Assert.Contains("select sysdate from dual: 失敗", output);   // 空の表ではなく失敗と分かる
            // With no Oracle server reachable, dttb_Get returns null, the same failure the example
            // prints.
            Assert.Null(new GalveVia.class_Oracle("127.0.0.1:1521/ORCL", "jallelio", "jallelio").dttb_Get("select sysdate from dual"));
            Assert.Matches(@"t_db_log \d+: update m_user by \S+ \[user_company_name=例題建設\]", output);   // 変わった列の変更前の値だけ
            Assert.Contains("get_clearfile =注文書 本社ビル新築工事", output);
            Assert.Contains("共通.txt: 新しい版", output);
            Assert.Contains("プレビュー: 表示して閉じた", output);
        }

        [Fact]
        public void Crypt_DesRsaRijndaelAes_RoundTrip()
        {
            const string text = "CI-NET 注文書 No.0001";
            byte[] plain = Encoding.UTF8.GetBytes(text), key = A("Key8Byte");
            var enc = class_Crypt.e_ED_Type.Encrypt;

            // DES takes an 8-byte key. The decrypting class is given the Base64 form and returns
            // the plain text.
            byte[] des = class_Crypt._DES(plain, key, enc);
            Assert.NotEqual(plain, des);
            Assert.Equal(text, new class_Decrypt_FromByteOrBase64String_ToPlainText(Convert.ToBase64String(des), null).DES(key));
            Assert.Null(class_Crypt._DES(plain, new byte[7], enc));   // DES の鍵は 8 バイトだけ

            // Rijndael is keyed by a passphrase string instead of raw key bytes.
            byte[] rij = class_Crypt._Rijndael(plain, "合言葉", null, 1000, enc);
            Assert.Equal(text, new class_Decrypt_FromByteOrBase64String_ToPlainText(rij, null).Rijndael("合言葉"));

            byte[] aesKey = new byte[32];
            byte[] aes1 = class_Crypt._AES(plain, aesKey, enc), aes2 = class_Crypt._AES(plain, aesKey, enc);
            Assert.NotEqual(aes1, aes2);   // IV は毎回作って先頭に付ける
            var aes = new class_Decrypt_FromByteOrBase64String_ToPlainText(aes2, null);
            // AES has no return value that the test uses; the result is read from
            // p_str_CryptTarget.
            aes.AES(aesKey);
            Assert.Equal(text, aes.p_str_CryptTarget);

            string p12 = Path.Combine(Keys, "own.p12");
            // The RSA data is encrypted with the public key XML from own.p12's certificate and
            // decrypted with the p12 file and its PIN. The decrypted bytes are compared through
            // p_byteA_CryptTarget.
            byte[] rsa = class_Crypt._RSA(key, new X509Certificate2(p12, OwnPin).PublicKey.Key.ToXmlString(false), enc);
            var dec = new class_Decrypt_FromByteOrBase64String_ToPlainText(rsa, null);
            Assert.False(string.IsNullOrEmpty(dec.RSA(p12, OwnPin)));
            Assert.Equal(key, dec.p_byteA_CryptTarget);
        }

        /// <summary>暗号化側 (ライブラリには復号のクラスだけがある)</summary>
        class EncryptSample : class_Crypt
        {
            /// <summary>
            /// Setting the protected e to Encrypt makes the inherited RSA() encrypt the bytes given
            /// to the constructor.
            /// </summary>
            public EncryptSample(byte[] b) : base(b) { e = e_ED_Type.Encrypt; }
        }

        [Fact]
        public void Crypt_BinaryData_WrongKey_PublicCertificate()
        {
            byte[] plain = Encoding.UTF8.GetBytes("CI-NET 注文書 No.0001"), key = A("Key8Byte");
            var enc = class_Crypt.e_ED_Type.Encrypt;

            // AES: UTF-8 の文字でないバイト列 (鍵や圧縮データ) もそのまま戻る
            byte[] binary = { 0x00, 0xFF, 0x80, 0xC3, 0x28, 0xFE, 0x7F }, aesKey = new byte[32];
            var aes = new class_Decrypt_FromByteOrBase64String_ToPlainText(class_Crypt._AES(binary, aesKey, enc), null);
            aes.AES(aesKey);
            // Comparing p_byteA_CryptTarget instead of the string shows that bytes which are not
            // valid UTF-8 survive the round trip.
            Assert.Equal(binary, aes.p_byteA_CryptTarget);

            // 違う鍵・合言葉での復号は例外でなく null
            string des = Convert.ToBase64String(class_Crypt._DES(plain, key, enc));
            Assert.Null(new class_Decrypt_FromByteOrBase64String_ToPlainText(des, null).DES(A("WrongKey")));
            byte[] rij = class_Crypt._Rijndael(plain, "合言葉", null, 1000, enc);
            Assert.Null(new class_Decrypt_FromByteOrBase64String_ToPlainText(rij, null).Rijndael("違う合言葉"));

            // 公開鍵だけの証明書で暗号化し、秘密鍵 (p12) で復号する
            var rsa = new EncryptSample(key);
            // Set_x509 loads a PEM certificate that holds only the public key, and RSA() then
            // returns Base64 text.
            Assert.True(rsa.Set_x509(Path.Combine(Keys, "own.pem")));
            string b64 = rsa.RSA();
            Assert.False(string.IsNullOrEmpty(b64));
            var dec = new class_Decrypt_FromByteOrBase64String_ToPlainText(b64, null);
            dec.RSA(Path.Combine(Keys, "own.p12"), OwnPin);
            Assert.Equal(key, dec.p_byteA_CryptTarget);
        }

        [Fact]
        public void XmlSettings_SaveAndLoadBack()
        {
            string dir = NewDir();
            var xml = new class_XML(Path.Combine(dir, "s.xml"), typeof(XmlSample));
            // The collection initializer fills the Items list that already exists in XmlSample.
            xml.Save(new XmlSample { Name = "テスト建設", Port = 1110, Items = { "a@localhost", "b@localhost" } });
            var back = (XmlSample)xml.Load();
            Assert.Equal(("テスト建設", 1110, "a@localhost,b@localhost"), (back.Name, back.Port, string.Join(",", back.Items)));
            // Loading a file that does not exist returns null.
            Assert.Null(new class_XML(Path.Combine(dir, "none.xml"), typeof(XmlSample)).Load());

            var form = new FormSample { txt_Memo = "1行目\r\n2行目", chk_On = true };
            // fn_InfoSet sets the file path, and Save writes the form properties there.
            form.fn_InfoSet(Path.Combine(dir, "f.xml"), null);
            form.Save();
            var loaded = new FormSample { txt_Memo = "前の値" };
            // The load replaces "前の値", and the text keeps its embedded CRLF.
            loaded.fn_InfoSet_And_Load(Path.Combine(dir, "f.xml"), null);
            Assert.Equal(("1行目\r\n2行目", true), (loaded.txt_Memo, loaded.chk_On));

            // str_Serialize, Deserialize and the ref form fn_Deserialize are the string round
            // trip, with no file involved.
            string s = new XmlSample { Name = "smtp", Port = 2525 }.str_Serialize();
            Assert.Equal(2525, class_sXML.Deserialize<XmlSample>(s).Port);
            var r = new XmlSample();
            s.fn_Deserialize(ref r);
            Assert.Equal("smtp", r.Name);
            Assert.Null(class_sXML.Deserialize<XmlSample>("<壊れた").Name);   // 読めなければ新しい既定の値
        }

        [Fact]
        public void XmlSettings_LockedFileAndFailedSave_KeepTheFile()
        {
            string dir = NewDir(), path = Path.Combine(dir, "s.xml"), fpath = Path.Combine(dir, "f.xml");
            var xml = new class_XML(path, typeof(XmlSample));
            xml.Save(new XmlSample { Name = "テスト建設", Port = 1110 });
            var form = new FormSample { txt_Memo = "メモ", chk_On = true };
            form.fn_InfoSet(fpath, null);
            form.Save();

            // ほかのプログラムが読んでいる間も読める
            using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (new FileStream(fpath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Assert.Equal("テスト建設", ((XmlSample)xml.Load())?.Name);
                var loaded = new FormSample();
                loaded.fn_InfoSet_And_Load(fpath, null);
                Assert.Equal("メモ", loaded.txt_Memo);
            }
            // 書き込み中で開けないときは読めないだけで、ファイルは消えない
            using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            using (new FileStream(fpath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                // Exclusive handles make Load return null, and the form load must not throw.
                // File.Exists afterwards shows that neither file was deleted.
                Assert.Null(xml.Load());
                new FormSample().fn_InfoSet_And_Load(fpath, null);
            }
            Assert.True(File.Exists(path) && File.Exists(fpath));

            // 保存に失敗したら (文字数で切って絵文字の半分が残った名前)、呼び出し元に伝わり前の内容が残る
            string half = "現場😀".Substring(0, 3);
            Assert.ThrowsAny<InvalidOperationException>(() => xml.Save(new XmlSample { Name = half }));
            // The failed Save left the earlier content in place, so the old Name still loads.
            Assert.Equal("テスト建設", ((XmlSample)xml.Load())?.Name);
            form.txt_Memo = half;
            Assert.ThrowsAny<InvalidOperationException>(() => form.Save());
            var back = new FormSample();
            back.fn_InfoSet_And_Load(fpath, null);
            Assert.Equal("メモ", back.txt_Memo);
        }

        [Fact]
        public void StringBuilderMR_FailedConstructor_ProcessGoesOn()
        {
            // 容量が負で作れなかったものの後始末 (ファイナライザー) でプロセスが落ちない。
            // テストの AppDomain では Mono がファイナライザーの例外を捨てるので、別のプロセス (csharp) で作る
            string code = "try { new VALMEVIO.class_Standard_Instance.StringBuilder_MR(-1); } catch (ArgumentOutOfRangeException) { } GC.Collect(); GC.WaitForPendingFinalizers();";
            // The csharp tool runs the snippet with the library assembly referenced through -r. An
            // exit code of 0 shows that the finalizer of the half-built object did not end the
            // process.
            var psi = new System.Diagnostics.ProcessStartInfo("csharp", "-r:\"" + typeof(class_Standard_Instance).Assembly.Location + "\" -e \"" + code + "\"")
                { UseShellExecute = false, RedirectStandardError = true };
            using (var p = System.Diagnostics.Process.Start(psi))
            {
                // Standard error is read to the end before WaitForExit, so a full pipe cannot
                // block the child process.
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, err);
            }
        }

        [Fact]
        public void DataTableFiles_CsvTsvAndXmlToCsv()
        {
            string dir = NewDir(), csv = Path.Combine(dir, "t.csv"), xml = Path.Combine(dir, "t.xml");
            var dt = new DataTable("資材");
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Rows.Add(1, "セメント");
            dt.Rows.Add(2, "鉄筋");
            Assert.True(dt.WriteCsv(csv));
            // WriteCsv writes a quoted header row and quotes every field, with no line break after
            // the last row.
            Assert.Equal("\"id\",\"name\"" + NL + "\"1\",\"セメント\"" + NL + "\"2\",\"鉄筋\"", File.ReadAllText(csv));
            // GetTsv(false, false) writes neither a header nor quotes.
            Assert.Equal("1\tセメント" + NL + "2\t鉄筋", dt.GetTsv(false, false));
            dt.WriteXml(xml, XmlWriteMode.WriteSchema);
            // Given only the XML path, bol_XML_To_CSV writes a .csv file next to it, which must
            // equal WriteCsv's output.
            Assert.True(bol_XML_To_CSV(xml));
            Assert.Equal(File.ReadAllText(csv), File.ReadAllText(Path.ChangeExtension(xml, ".csv")));
        }

        [Fact]
        public void ZipAndGzip_RoundTrip()
        {
            // The unzip target is a sibling folder that does not exist yet.
            string src = NewDir(), out1 = src + "_out";
            Put(src, "a.txt", "見積書");
            Put(src, "sub/b.txt", "注文書");
            zip_Compression(src, src + ".zip");
            zip_deCompression(src + ".zip", out1);
            Assert.Equal("見積書", File.ReadAllText(Path.Combine(out1, "a.txt")));
            // The subfolder survives the zip round trip.
            Assert.Equal("注文書", File.ReadAllText(Path.Combine(out1, "sub", "b.txt")));

            string a = Path.Combine(src, "a.txt");
            gz_Compression(a, a + ".gz");
            gz_deCompression(a + ".gz", a + ".back");
            // The gzip round trip gives back identical bytes, and the .gz bytes differ from the
            // original.
            Assert.Equal(File.ReadAllBytes(a), File.ReadAllBytes(a + ".back"));
            Assert.NotEqual(File.ReadAllBytes(a), File.ReadAllBytes(a + ".gz"));
        }

        [Fact]
        public void TextHelpers_PinchReplaceAndUrlEncode()
        {
            // 挟まれた文字: 右文字なし・右文字が見つからない・左文字が見つからない
            Assert.Equal("注文書]です", str_Pinch("件名[注文書]です", "["));
            Assert.Equal("注文書", str_Pinch("件名[注文書", "[", "]"));
            Assert.Null(str_Pinch("件名 注文書", "[", "]"));
            // 大文字・小文字を無視した置換は、どの書き方も置き換える
            Assert.Equal("x, x, x", str_Replace_UpperLowerNeglect("Abc, abc, ABC", "abc", "x"));
            // 置換後の文字列が検索文字列を含んでも終わる（２つの空白を１つにする使い方はそのまま）
            var loop = System.Threading.Tasks.Task.Run(() => str_ReplaceLoop("見積 No.1", "No.", "No.No."));
            // The task and the 10-second wait turn an endless replace loop into a failed test
            // instead of a hung run. "No." is replaced only once, even though the replacement
            // contains it.
            Assert.True(loop.Wait(10000) && loop.Result == "見積 No.No.1");
            // Repeated passes collapse four spaces into one.
            Assert.Equal("見積 No.1", str_ReplaceLoop("見積    No.1", "  ", " "));
            // URLエンコードは %xx だけ大文字にし、デコードで元の文字列に戻る
            Assert.Equal("Report+%E8%A6%8B%E7%A9%8D", "Report 見積".GetUrlEncode());
            Assert.Equal("Report 見積", "Report 見積".GetUrlEncode().GetUrlDecode());
        }

        [Fact]
        public void NumberAndDateHelpers_NumericGetYenDecimalAndMonth()
        {
            // 長音は既定ではマイナスにならない
            Assert.Equal(100, int_NumericGet("ボーナス100"));
            Assert.Equal(100L, lng_NumericGet("ボーナス100"));
            // 小数部は小数のまま・円表記は整数部だけ
            Assert.Equal(1234.5m, dec_Parse("1,234.5"));
            // Full-width yen sign, digits and period are read, and only the integer part is kept.
            Assert.Equal("10", str_YenMark_Comma_Del("￥１０．００"));
            // Exponent notation is expanded into plain digits.
            Assert.Equal("1500", "1.5E+3".str_E_plus__Adjustment());
            // 月初は時刻が 0
            Assert.Equal(new DateTime(2024, 2, 1), dtt_Begin_Of_Month(new DateTime(2024, 2, 20, 13, 45, 30)));
        }

        [Fact]
        public void Asn1_CertificateParsedIntoItsItems()
        {
            byte[] der = File.ReadAllBytes(Path.Combine(TestEnv.Repo, "install", "JalleLio", "Setup", "TestPartner.der"));
            // Each ASN.1 row has a DataType and a Hierarchy depth. GetAsn1Data looks a value up by
            // OID: commonName and emailAddress here.
            var asn1 = class_Asn1.dttb_Asn1(der);
            Assert.Equal(("DerSequence", 0), (asn1[0].DataType, asn1[0].Hierarchy));
            Assert.Equal("Test Partner CI-NET", asn1.GetAsn1Data("2.5.4.3"));
            Assert.Equal("asp@webcon-cinet.jp", asn1.GetAsn1Data("1.2.840.113549.1.9.1"));
            // 2つ目の INTEGER がシリアル番号 (補足に全桁)
            var serial = BigInteger.Parse("0" + new X509Certificate2(der).SerialNumber, System.Globalization.NumberStyles.HexNumber);
            Assert.Equal(serial.ToString(), asn1.Where(r => r.DataType == "DerInteger").ElementAt(1).SubData);
            // A 256-byte signature bit string matches a 2048-bit RSA key.
            Assert.Equal(256, ((byte[])asn1.Last(r => r.DataType == "DerBitString").Data).Length);   // 署名 (RSA 2048 ビット)
        }

        [Fact]
        public void Cii_RecordsParsedIntoTags_AcrossRecordsAndMultiDetails()
        {
            // 本文: 1 バイトのタグと長さ、複数明細 (FA 開始・FB 改行・FC 終了) を 20 回、F0 の後は 2 バイトのタグ
            var body = new List<byte>(A("D00001")) { 0x01, 0x40 };
            // Each field is the tag bytes, one length byte, then the value.
            Action<byte[], byte[]> tag = (t, v) => { body.AddRange(t); body.Add((byte)v.Length); body.AddRange(v); };
            tag(new byte[] { 1 }, A("202401151030"));
            body.AddRange(new byte[] { 0xFA, (byte)'1' });
            for (int i = 1; i <= 20; i++)
            {
                if (i > 1) body.Add(0xFB);
                tag(new byte[] { 7 }, A(i.ToString("00000000000000")));
            }
            body.AddRange(new byte[] { 0xFC, 0xF0 });
            // Code page 50220 is ISO-2022-JP. Skipping 3 bytes and dropping 6 in total removes the
            // escape sequences at both ends, leaving only the JIS bytes.
            byte[] jis = Encoding.GetEncoding(50220).GetBytes("工事");
            tag(new byte[] { 0, 6 }, jis.Skip(3).Take(jis.Length - 6).ToArray());
            // 251 バイトのレコード: ヘッダー、本文 (先頭 1 バイトが分割区分)、トレーラー
            var cii = Rec(A("0A1")).ToList();
            // The body is cut into 250-byte chunks, and each chunk gets the division byte '1',
            // which makes it 251 bytes. The 372-byte body gives two chunks of 250 and 122 bytes.
            for (int i = 0; i < body.Count; i += 250) cii.AddRange(Rec(new[] { (byte)'1' }.Concat(body.Skip(i).Take(250))));
            cii.AddRange(Rec(A("9Z00001")));
            // Header, two body records and trailer make 4 records. The check fails if the body's
            // length changes the number of chunks.
            Assert.Equal(4 * 251, cii.Count);

            // class_CII_Format is found by name in the class_CII assembly and built with the
            // record bytes and "CII".
            Type t = typeof(class_CII).Assembly.GetType("VALMEVIO.class_CII_Format");
            object cif = Activator.CreateInstance(t, cii.ToArray(), "CII");
            // Rows with Tag -1 are left out, and the rest are ordered by No to compare with the
            // expected view texts.
            DataRow[] rows = ((DataTable)t.GetField("dttb_CMN").GetValue(cif)).Select("Tag <> -1", "No");
            var expected = new[] { "[1]処理日時=202401151030" }
                .Concat(Enumerable.Range(1, 20).Select(i => "[7][" + i + "回目]注文金額=" + i.ToString("00000000000000")))
                .Concat(new[] { "[6]工事名称=工事" });
            Assert.Equal(expected, rows.Select(r => (string)r["view"]));
            // Each repeated 注文金額 row is marked with MultiLevel "1".
            Assert.All(rows.Where(r => (int)r["Tag"] == 7), r => Assert.Equal("1", r["MultiLevel"]));

            // 分解できない (ヘッダーとトレーラーに足りない) データは、空の表のまま返らず失敗として伝わる
            Assert.Throws<System.Reflection.TargetInvocationException>(() => Activator.CreateInstance(t, Rec(A("0A1")).ToArray(), "CII"));
        }

        [Fact]
        public void Contract_ClearFileFromInterFile_KeepsJapaneseText()
        {
            string file = Path.Combine(NewDir(), "inter.txt");
            // An inter file is header lines, blank lines, then the body. get_clearfile returns
            // only the body, as UTF-8 bytes.
            File.WriteAllText(file, "From-Address: asp@webcon-cinet.jp\r\nBPID: CI  0101\r\n\r\n\r\n注文書 本社ビル新築工事\r\n");
            Assert.Equal("注文書 本社ビル新築工事\r\n", Encoding.UTF8.GetString(JalleLioContract.class_CLContract.get_clearfile_FromInterFile(file)));
        }

        [Fact]
        public void CloudAuditedWrites_LogOldValues_AndRollbackLeavesNoTrace()
        {
            string conn = class_Share.p_str_Cloud_JalleLio_ConnectionString;
            // censno is "T" plus six digits taken from the clock, so reruns rarely collide; where
            // selects that row.
            string censno = "T" + (DateTime.Now.Ticks / 10000 % 1000000).ToString("000000"), where = "censno = N'" + censno + "'";
            var sql = new class_JalleLio_Cloud_SQL(conn);
            sql.Insert_Update("censno", censno);
            sql.Insert_Update("user_company_code", "999900000002");
            sql.Insert_Update("user_company_name", "旧名");
            Assert.True(sql.Insert_Update_from("m_user"));
            // Disposing without Commit rolls back the update, so "取り消す名" never shows in the data
            // or in the log.
            using (var tran = new class_JalleLio_Cloud_SQL_Tran(conn))
            {
                tran.Insert_Update("user_company_name", "取り消す名");
                Assert.True(tran.Insert_Update_from("m_user", where));   // Commit しないまま Dispose: 取り消し
            }
            using (var tran = new class_JalleLio_Cloud_SQL_Tran(conn))
            {
                tran.Insert_Update("user_company_name", "新名");
                Assert.True(tran.Insert_Update_from("m_user", where));
                Assert.True(tran.Commit());
            }

            var q = new class_SQL(conn);
            Func<DataTable> user = () => q.dttb_SQL_SelectWhere("m_user", "censno", censno, SqlDbType.NVarChar);
            // logIds collects every audit log id recorded under this censno as the primary-key
            // value.
            Func<List<long>> logIds = () => q.dttb_SQL_SelectWhere("t_db_pk_log", "pk_value", censno, SqlDbType.NVarChar).Rows.Cast<DataRow>().Select(r => (long)r["db_log_id"]).ToList();
            Func<long, string, DataTable> byLog = (id, table) => q.dttb_SQL_SelectWhere(table, "db_log_id", id, SqlDbType.BigInt);
            Assert.Equal("新名", user().Rows[0]["user_company_name"]);
            var ids = logIds();
            // Exactly two log entries, insert then update, also show that the rolled-back update
            // left no entry.
            Assert.Equal(new[] { "insert", "update" }, ids.Select(id => (string)byLog(id, "t_db_log").Rows[0]["instruction"]));
            // Maps column name to the value stored in t_db_ntext_log for one log entry.
            Func<long, Dictionary<string, string>> values = id => byLog(id, "t_db_ntext_log").Rows.Cast<DataRow>().ToDictionary(r => (string)r["column_name"], r => r["ntext_value"] as string);
            Assert.Equal("旧名", values(ids[0])["user_company_name"]);
            Assert.Equal("旧名", values(ids[1])["user_company_name"]);   // 更新は変更前の値を残す
            Assert.False(values(ids[1]).ContainsKey("user_company_code"));   // 変わらない列は残さない

            // null への更新、条件に合う全部の行の変更前の値
            string censno2 = "U" + censno.Substring(1);
            sql.Insert_Update("censno", censno2);
            sql.Insert_Update("user_company_code", "999900000003");
            sql.Insert_Update("user_company_name", "二社目");
            Assert.True(sql.Insert_Update_from("m_user"));
            using (var tran = new class_JalleLio_Cloud_SQL_Tran(conn))
            {
                tran.Insert_Update("user_company_name", null);
                Assert.True(tran.Insert_Update_from("m_user", "censno in (N'" + censno + "', N'" + censno2 + "')"));
                Assert.True(tran.Commit());
            }
            Assert.Equal(DBNull.Value, user().Rows[0]["user_company_name"]);
            long both = logIds().Last();
            // One update that covered both rows writes a single log entry, listed under each row's
            // key.
            Assert.Contains(both, q.dttb_SQL_SelectWhere("t_db_pk_log", "pk_value", censno2, SqlDbType.NVarChar).Rows.Cast<DataRow>().Select(r => (long)r["db_log_id"]));
            // The ordering puts "新名" first, because false sorts before true.
            Assert.Equal(new[] { "新名", "二社目" }, byLog(both, "t_db_ntext_log").Rows.Cast<DataRow>().Select(r => r["ntext_value"] as string).OrderBy(v => v != "新名"));
            Assert.True(sql.Delete_Row("m_user", "censno = N'" + censno2 + "'"));

            // 失敗した書込みのログに接続文字列のパスワードを出さない
            var err = new StringWriter();
            // Console.Error is captured to read the failure log and is restored in finally, even
            // if the assertion throws.
            TextWriter stderr = Console.Error;
            Console.SetError(err);
            try
            {
                sql.Insert_Update("censno", censno);
                sql.Insert_Update("user_company_code", "999900000002");
                // Inserting censno again breaks the primary key, so the write fails and is logged.
                Assert.False(sql.Insert_Update_from("m_user"));   // 主キーの重複
            }
            finally { Console.SetError(stderr); }
            Assert.Contains("Connection :", err.ToString());
            // The log names the connection, but the password taken from the connection string must
            // not appear in it.
            Assert.DoesNotContain(new System.Data.SqlClient.SqlConnectionStringBuilder(conn).Password, err.ToString());

            Assert.True(sql.Delete_Row("m_user", where));
            Assert.Equal(0, user().Rows.Count);
            // Deleting the row adds a "delete" entry as the newest log record.
            Assert.Equal("delete", byLog(logIds().Last(), "t_db_log").Rows[0]["instruction"]);
        }

        [Fact]
        public void FolderSync_NewerAndMissingFilesGoBothWays_OneWayCopyKeepsExtras()
        {
            string a = NewDir(), b = NewDir(), c = NewDir();
            Put(a, "only_a.txt", "A");
            Put(b, "sub/only_b.txt", "B");
            Put(a, "both.txt", "old", -2);
            Put(b, "both.txt", "new");
            Put(a, "newer_a.txt", "a new");
            Put(b, "newer_a.txt", "b old", -2);
            // A two-way sync copies files missing on either side and lets the newer copy win.
            // newer_a.txt goes from a to b, and both.txt goes from b to a.
            Assert.True(File_Synchronization(a, b));
            foreach (string d in new[] { a, b })
            {
                Assert.Equal("A", File.ReadAllText(Path.Combine(d, "only_a.txt")));
                Assert.Equal("B", File.ReadAllText(Path.Combine(d, "sub", "only_b.txt")));
                Assert.Equal("new", File.ReadAllText(Path.Combine(d, "both.txt")));
                Assert.Equal("a new", File.ReadAllText(Path.Combine(d, "newer_a.txt")));
            }

            Put(c, "extra.txt", "x");
            Put(c, "both.txt", "newest", 1);
            // A one-way copy with true keeps extra.txt, and keeps c's both.txt because it is an
            // hour newer than a's.
            DirectorySynchronism(a, c, true);
            Assert.Equal("x", File.ReadAllText(Path.Combine(c, "extra.txt")));
            Assert.Equal("newest", File.ReadAllText(Path.Combine(c, "both.txt")));
            Assert.Equal("B", File.ReadAllText(Path.Combine(c, "sub", "only_b.txt")));
        }

        [Fact]
        public void FolderTools_TableSyncCopyAndFileList()
        {
            // 末尾に区切りのないフォルダ同士の同期: 相対名で比べ、足りないほうへコピーする
            string a = NewDir(), b = NewDir();
            Put(a, "only_a.txt", "A");
            Put(b, "only_b.txt", "B");
            Put(a, "both.txt", "old", -2);
            Put(b, "both.txt", "new");
            // One table row per relative file name: three names give three rows.
            DataTable t = dttb_File_Synchronization(a, b);
            Assert.NotNull(t);
            Assert.Equal(3, t.Rows.Count);
            foreach (string d in new[] { a, b })
                Assert.Equal("A B new", string.Join(" ", new[] { "only_a.txt", "only_b.txt", "both.txt" }.Select(n => File.ReadAllText(Path.Combine(d, n)))));

            // サブフォルダでコピーに失敗したら (コピー先のファイルを他で開いている) false
            string from = NewDir(), to = NewDir();
            Put(from, "sub/x.txt", "x");
            Put(to, "sub/x.txt", "old");
            // An exclusive handle on the target file makes the copy into the subfolder fail, and
            // CopyDirectory returns false.
            using (new FileStream(Path.Combine(to, "sub", "x.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                Assert.False(CopyDirectory(from, to));

            // ファイル一覧: 基準フォルダなしでも1件取れ、検索パターンで絞られる
            Put(a, "note.log", "L");
            Assert.NotNull(GetFileList_Info(Path.Combine(a, "only_a.txt")));
            // Only the three .txt files in the top folder match; note.log is filtered out.
            Assert.Equal(3, dttb_GetFileList_Info(a, "*.txt", SearchOption.TopDirectoryOnly).Rows.Count);
        }

        [Fact]
        public void DataTableText_QuotesInValuesAndXmlToCsvSettings()
        {
            var dt = new DataTable("資材");
            dt.Columns.Add("id", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Rows.Add(1, "12\"管");
            dt.Rows.Add(2, "鉄筋,D13");
            // 値の中の「"」は「""」、囲まない指定でも区切り文字を含む値は囲む
            Assert.Equal("\"id\",\"name\"" + NL + "\"1\",\"12\"\"管\"" + NL + "\"2\",\"鉄筋,D13\"", dt.GetCsv());
            Assert.Equal("1,\"12\"\"管\"" + NL + "2,\"鉄筋,D13\"", dt.GetCsv(false, false));

            // xml → csv は囲み・見出しの指定どおりに書く
            string dir = NewDir(), xml = Path.Combine(dir, "t.xml"), csv = Path.Combine(dir, "t.csv");
            dt.Rows[0]["name"] = "セメント";
            dt.Rows[1]["name"] = "鉄筋";
            dt.WriteXml(xml, XmlWriteMode.WriteSchema);
            // Passing false, false writes neither quotes nor a header row.
            Assert.True(bol_XML_To_CSV(xml, csv, false, false));
            Assert.Equal("1,セメント" + NL + "2,鉄筋", File.ReadAllText(csv));
        }

        [Fact]
        public void Registry_SingleKeyDeleteLeavesKeyWithSubkeys()
        {
            // 該当キーだけの削除: 下にキーがあれば消さずに false、末端のキーは消す
            string top = @"SOFTWARE\JalleLioTest_" + Guid.NewGuid().ToString("N"), error = null;
            // A unique key with two levels below it, so the single-key delete meets a key that has
            // subkeys.
            Microsoft.Win32.Registry.LocalMachine.CreateSubKey(top + @"\child\grand").Close();
            try
            {
                // The delete refuses a key that has subkeys, returns false, fills error and leaves
                // grand in place.
                Assert.False(bol_DeleteRegistry_Key__HKEY_LOCAL_MACHINE(@"HKEY_LOCAL_MACHINE\" + top + @"\child", ref error));
                Assert.NotNull(error);
                using (var k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(top + @"\child\grand")) Assert.NotNull(k);
                // A leaf key is deleted, which leaves child with no subkeys.
                Assert.True(bol_DeleteRegistry_Key__HKEY_LOCAL_MACHINE(@"HKEY_LOCAL_MACHINE\" + top + @"\child\grand", ref error));
                using (var k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(top + @"\child")) Assert.Equal(0, k.SubKeyCount);
            }
            finally
            {
                // Passing false to DeleteSubKeyTree means a tree that is already gone does not
                // throw.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(top, false);
            }
        }

        [Fact]
        public void Service_StartedThenStopped()
        {
            // 起動したサービスを停止の指定で止める
            string name = "JalleLioTest" + Guid.NewGuid().ToString("N"), key = @"SYSTEM\CurrentControlSet\Services\" + name;
            using (var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue("DisplayName", "Test " + name);
                // A two-minute sleep keeps the service Running until it is told to stop.
                k.SetValue("ImagePath", "/bin/sleep 120");
            }
            Func<System.ServiceProcess.ServiceController> service = () => System.ServiceProcess.ServiceController.GetServices(Environment.MachineName).Single(s => s.DisplayName == "Test " + name);
            try
            {
                // Start and stop use the registry key name, while the lookup goes by display name.
                Assert.True(bol_StartService(name));
                Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Running, service().Status);
                Assert.True(bol_StopService(name));
                Assert.Equal(System.ServiceProcess.ServiceControllerStatus.Stopped, service().Status);
            }
            finally
            {
                // A service left running by a failed assert is stopped before its key is removed.
                if (service().Status == System.ServiceProcess.ServiceControllerStatus.Running) service().Stop();
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }

        [Fact]
        public void ConsoleExe_RunInProcess_GetsItsArgumentArray()
        {
            // 引数を読む Main も、引数のない Main も実行できる
            string dir = NewDir();
            // Compiles a one-class exe from source into the temp folder and returns its bytes.
            Func<string, byte[]> exe = main =>
            {
                string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".exe");
                var result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
                    new System.CodeDom.Compiler.CompilerParameters { GenerateExecutable = true, OutputAssembly = path }, "class P { " + main + " }");
                Assert.Empty(result.Errors);
                return File.ReadAllBytes(path);
            };
            // This Main throws when it gets any arguments, and reading args.Length would throw on
            // null, so success means bol_ConsoleExe_Run passed an empty array.
            Assert.True(bol_ConsoleExe_Run(exe("static void Main(string[] args) { if (args.Length != 0) throw new System.Exception(); }")));
            Assert.True(bol_ConsoleExe_Run(exe("static void Main() { }")));
        }
    }
}
