/*
 * Decodes a byte stream of fixed 251-byte records into typed DataTables that describe each field,
 * and builds the tag reference tables used for that decoding. class_CII rebuilds the reference
 * tables from embedded XML strings. class_CII_Basic turns tab-separated text files on the desktop
 * into XML that includes its schema. class_CII_Format does all its work in the constructor: it
 * cuts the input into the first record (header), the last record (trailer) and the body between
 * them, lists every record, then fills one table each for the header, a receipt-confirmation
 * layout read from the body, the tagged body elements and the trailer. The body parse looks up
 * each tag in the CINET_TagList table to name it and choose a text decoding, and the Get*_Artifact
 * methods return copies without the raw byte columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace VALMEVIO
{
    /// <summary>
    /// CII で使用するTableアダプタ生成、定義作成等
    /// </summary>
    public static class class_CII
    {
        /// <summary>
        /// CINET_TagListのTable型の結果セットを取得
        /// </summary>
        /// <returns></returns>
        public static DB.CII.CINET_TagListDataTable dttb_Get_CINET_TagList()
        {
            // The returned table is freshly built on every call, so callers may change it without
            // affecting later calls.
            return dttb_Get<DB.CII.CINET_TagListDataTable>(VALMEVIO.Properties.Resources.CINET_TagList);
        }

        /// <summary>
        /// x2のTable型の結果セットを取得
        /// </summary>
        /// <returns></returns>
        public static DB.CII.x2DataTable dttb_Get_x2()
        {
            return dttb_Get<DB.CII.x2DataTable>(VALMEVIO.Properties.Resources.x2);
        }

        /// <summary>
        /// x2_InfoDivisionのTable型の結果セットを取得
        /// </summary>
        /// <returns></returns>
        public static DB.CII.x2_InfoDivisionDataTable dttb_Get_x2_InfoDivision()
        {
            return dttb_Get<DB.CII.x2_InfoDivisionDataTable>(VALMEVIO.Properties.Resources.x2_InfoDivision);
        }

        /// <summary>
        /// Creates an empty typed table through the new() constraint and fills it with ReadXml
        /// through an XmlReader over a StringReader. The reader is closed before the table is
        /// returned. Malformed XML makes ReadXml throw, and the exception reaches the caller
        /// unhandled.
        /// </summary>
        private static T dttb_Get<T>(string xml)
            where T : DataTable, new()
        {
            var t = new T();
            using (var r = XmlReader.Create(new StringReader(xml)))
            {
                t.ReadXml(r);
            }
            return t;
        }
    }

    /// <summary>
    /// CII 補完的テーブルの作成処理
    /// </summary>
    internal static class class_CII_Basic
    {
        /// <summary>
        /// CINET_TagListを作成する
        /// </summary>
        public static void Local_fn_Create_TagList()
        {
            // The file names are appended directly to p_str_GetPath_DeskTop, so that path must
            // already end with a directory separator for both files to land in the desktop folder.
            string Path_CII_File = class_GalveVia_Aggregate.p_str_GetPath_DeskTop + @"tag.tsv";
            string Path_XML = class_GalveVia_Aggregate.p_str_GetPath_DeskTop + @"CINET_TagList.xml";
            var dttb = new DB.CII.CINET_TagListDataTable();
            // Lines are read with code page 932 (Shift_JIS). Every line, including a blank or
            // header line, is parsed as a record, so each must have at least nine tab-separated
            // columns or the indexing below throws.
            string[] Lines = class_GalveVia_Aggregate.strA_GetLineByFile(Path_CII_File, 932);
            foreach (string line in Lines)
            {
                // tsv:タグ番号 項目名 属性 バイト長 小数点桁数 桁数 複数回目数 複数レベル 漢字／通貨
                // 1	処理日時	X	12	0	12	1	-	非KM
                string[] Colmuns = line.Split('\t'); //カラムの分割
                DB.CII.CINET_TagListRow row = dttb.NewCINET_TagListRow();
                // Columns are consumed through the post-incremented index, so reordering these
                // assignments shifts every later field by one column. Columns after the ninth are
                // ignored.
                int i = 0;
                row.Tag = class_GalveVia_Aggregate.int_Parse(Colmuns[i++]);
                row.Name = Colmuns[i++];
                row.attribute = Colmuns[i++];
                row._byte = class_GalveVia_Aggregate.int_Parse(Colmuns[i++]);
                row.decimal_ = class_GalveVia_Aggregate.int_Parse(Colmuns[i++]);
                row.digit = class_GalveVia_Aggregate.int_Parse(Colmuns[i++]);
                row.MultiMax = class_GalveVia_Aggregate.int_Parse(Colmuns[i++]);
                row.MultiLevel = Colmuns[i++];
                row.KMtype = Colmuns[i++];
                dttb.Rows.Add(row);
            }
            // The schema is written inline, so the file carries its typed column definitions
            // together with the rows.
            dttb.WriteXml(Path_XML, XmlWriteMode.WriteSchema);
        }

        /// <summary>
        /// x2テキストから、DataSetを作成する。（x2とx2_InfoDivisionは重複）
        /// </summary>
        public static void Local_fn_Create_x2_InfoDivision()
        {
            string Path_CII_File = class_GalveVia_Aggregate.p_str_GetPath_DeskTop + @"x2_InfoDivision.tsv";
            string Path_XML = class_GalveVia_Aggregate.p_str_GetPath_DeskTop + @"x2_InfoDivision.xml";
            var dttb = new DB.CII.x2_InfoDivisionDataTable();
            // The parsing matches the tag list: each line needs at least five tab-separated
            // columns, read in order as x2, No, Tag, Required and KMtype.
            string[] Lines = class_GalveVia_Aggregate.strA_GetLineByFile(Path_CII_File, 932);
            foreach (string line in Lines)
            {
                string[] Colmuns = line.Split('\t'); //カラムの分割
                DB.CII.x2_InfoDivisionRow row = dttb.Newx2_InfoDivisionRow();
                int i = 0;
                row.x2 = Colmuns[i++];
                row.No = class_GalveVia_Aggregate.int_Parse(Colmuns[i++]);
                row.Tag = class_GalveVia_Aggregate.int_Parse(Colmuns[i++]);
                row.Required = Colmuns[i++];
                row.KMtype = Colmuns[i++];
                dttb.Rows.Add(row);
            }
            dttb.WriteXml(Path_XML, XmlWriteMode.WriteSchema);
        }
    }

    /// <summary>
    /// 分解処理（ホスト→端末（返却伝））
    /// </summary>
    internal class class_CII_Format : IDisposable
    {
        /// <summary>
        /// The constructor sets the three byte arrays once. CII_MGH holds bytes 0–250, CII_MGT
        /// holds the final 251 bytes and CII_CNM holds everything between them. The tables beside
        /// them hold the parsed fields of each part.
        /// </summary>
        public byte[] CII_FullData { get; set; }
        public byte[] CII_MGH { get; set; }
        public DB.CII.CII_ElementDataTable dttb_MGH;
        public byte[] CII_CNM { get; set; }
        public DB.CII.CII_MessageDataTable dttb_CMN;
        public byte[] CII_MGT { get; set; }
        public DB.CII.CII_ElementDataTable dttb_MGT;
        /// <summary>
        /// Holds the fixed-layout reading of the body. It is filled from the same bytes as dttb_CMN
        /// but separately from it.
        /// </summary>
        public DB.CII.CII_ElementDataTable dttb_MGJ;

        private const string HS = " ";
        /// <summary>
        /// Set in the constructor: enc8bit is code page 50222 and enc16bit is 50220 (both
        /// ISO-2022-JP variants), and encJis is 932 (Shift_JIS).
        /// </summary>
        private Encoding enc8bit;
        private Encoding enc16bit;
        private Encoding encJis;

        public DataTable GetMGH_Artifact()
        {
            // CopyToDataTable builds a detached copy, so removing the raw byte columns leaves
            // dttb_MGH unchanged. It throws InvalidOperationException when the source has no rows.
            var tt = dttb_MGH.CopyToDataTable();
            tt.Columns.Remove(@"data");
            tt.Columns.Remove(@"dataHex");
            return tt;
        }

        public DataTable GetCMN_Artifact()
        {
            // Rows with Tag −1 are the structural and control bytes that fn_MessageDisassembly
            // records. Filtering them out leaves only tagged data elements, and if none remain
            // CopyToDataTable throws.
            var tt = dttb_CMN.Where(w => w.Tag != -1).CopyToDataTable();
            tt.Columns.Remove(@"No");
            tt.Columns.Remove(@"data");
            tt.Columns.Remove(@"dataHex");
            return tt;
        }

        public DataTable GetMGT_Artifact()
        {
            var tt = dttb_MGT.CopyToDataTable();
            tt.Columns.Remove(@"data");
            tt.Columns.Remove(@"dataHex");
            return tt;
        }

        public DataTable GetMGJ_Artifact()
        {
            var tt = dttb_MGJ.CopyToDataTable();
            tt.Columns.Remove(@"data");
            tt.Columns.Remove(@"dataHex");
            return tt;
        }

        /// <summary>
        /// 中身が漢字の場合に【1b 24 42】を付与する。
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        private static byte[] AddJis(byte[] b)
        {
            // 1B 24 42 is the ISO-2022-JP escape sequence that switches to the JIS X 0208
            // double-byte set. With it in front, a decoder reads the following raw byte pairs as
            // kanji. The input array is left as is and a new array is returned.
            var l = class_GalveVia_Aggregate.byteA_FromHexString(@"1B 24 42").ToList();
            l.AddRange(b);
            return l.ToArray();
        }
        private string Get8bv(byte[] b)
        {
            return class_GalveVia_Aggregate.str_byteA_Parse(b, enc8bit);
        }
        private string Get16bv(byte[] b)
        {
            // Kanji fields carry bare JIS byte pairs without the escape, so AddJis is applied
            // before decoding with enc8bit.
            return class_GalveVia_Aggregate.str_byteA_Parse(AddJis(b), enc8bit);
        }
        private string GetJbv(byte[] b)
        {
            return class_GalveVia_Aggregate.str_byteA_Parse(b, encJis);
        }

        /// <summary>
        /// fn_analysis replaces CII_251_List with a new list but appends to these three text lists.
        /// After construction, all four hold one entry per complete 251-byte record.
        /// </summary>
        public List<byte[]> CII_251_List = new List<byte[]>();
        public List<string> CII_251_HexLine = new List<string>();
        public List<string> CII_251_8bitLine = new List<string>();
        public List<string> CII_251_16bitLine = new List<string>();

        /// <summary>
        /// 分解されたデータを取得する
        /// </summary>
        public class_CII_Format(byte[] _CII_FullData, string Subject = null)
        {

            try
            {
                // These encodings must be set before fn_analysis and the Get8bv/Get16bv/GetJbv
                // helpers run, because all of them decode with these fields.
                enc8bit = Encoding.GetEncoding(50222);
                enc16bit = Encoding.GetEncoding(50220);
                encJis = Encoding.GetEncoding(932);
                //
                this.CII_FullData = _CII_FullData;
                CII_MGH = new ArraySegment<byte>(CII_FullData, 0, 251).ToArray();
                // Everything between the first and last 251-byte record counts as the message
                // body, so the input must be at least 502 bytes long. A 502-byte input gives an
                // empty body, and anything shorter throws, which the catch below logs and passes on.
                CII_CNM = new ArraySegment<byte>(CII_FullData, 251, CII_FullData.Length - 502).ToArray();
                CII_MGT = new ArraySegment<byte>(CII_FullData, (CII_FullData.Length - 251), 251).ToArray();
                // fn_analysis must run before fn_MessageDisassembly, which uses CII_251_List.Count
                // to know how many body records begin with a split byte. The other parsers read
                // only their own slice arrays.
                fn_analysis();
                //
                fn_HeaderDisassembly();
                // fn_jusinKakuninMessageDisassembly and fn_MessageDisassembly each copy CII_CNM
                // into their own list, so both read the same body bytes without disturbing each
                // other.
                fn_jusinKakuninMessageDisassembly();
                fn_MessageDisassembly();
                fn_TrailerDisassembly();
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with a bare throw, which keeps its
                // stack trace, so construction fails and no half-built object reaches the caller.
                class_Developer_LorviDor.Console_Write(ex);
                throw;
            }
        }

        private bool disposedValue = false;
        /// <summary>
        /// 251バイト毎に分ける
        /// </summary>
        private void fn_analysis()
        {
            ////From:http://stackoverflow.com/questions/172544/ienumerable-to-array-conversion
            CII_251_List = new List<byte[]>();
            // Works on a list copy so records can be peeled off the front with RemoveRange while
            // CII_FullData stays intact.
            var CII_L_FullData = CII_FullData.ToList();
            int i = 0;
            while (true)
            {
                i++;
                // A trailing remainder shorter than 251 bytes ends the loop and is not listed. For
                // example, 800 bytes give three records and leave 47 bytes unlisted.
                if (CII_L_FullData.Count < 251)
                {
                    break;
                }
                byte[] byteA_Record = CII_L_FullData.GetRange(0, 251).ToArray();
                CII_251_List.Add(byteA_Record);
                // Each record is kept raw, as space-separated hex text, and decoded under both
                // code page 50222 and code page 50220.
                CII_251_HexLine.Add(class_GalveVia_Aggregate.ToHexString(byteA_Record, " "));
                CII_251_8bitLine.Add(class_GalveVia_Aggregate.str_byteA_Parse(byteA_Record, enc8bit));
                CII_251_16bitLine.Add(class_GalveVia_Aggregate.str_byteA_Parse(byteA_Record, enc16bit));
                CII_L_FullData.RemoveRange(0, 251);
            }
        }

        /// <summary>
        /// メッセージグループヘッダー（任意定義形）
        /// </summary>
        private void fn_HeaderDisassembly()
        {
            dttb_MGH = new DB.CII.CII_ElementDataTable();
            // The field lengths below add up to exactly 251 bytes, so the calls consume CII_MGH
            // completely. Fields are cut from the front in call order, so inserting, removing or
            // resizing one shifts every later field.
            var CII_L_MessageGroupHeader = CII_MGH.ToList();
            int No = 0;
            //ローカルプロシージャ
            Action<string, int> PrivateProc_AddRecord = (FormatName, byteLengh) =>
            {
                // Takes the next byteLengh bytes from the front, records them with a running
                // number, hex text and an enc8bit decoding, then removes them so the next call
                // starts just after them. Asking for more bytes than remain makes GetRange throw.
                byte[] byteL = CII_L_MessageGroupHeader.GetRange(0, byteLengh).ToArray();
                DB.CII.CII_ElementRow row = dttb_MGH.NewCII_ElementRow();
                row.No = ++No;
                row.Name = FormatName;
                row.data = byteL;
                row.dataHex = class_GalveVia_Aggregate.ToHexString(byteL, @" ");
                row.Length = byteLengh;
                row.value8bit = Get8bv(byteL);
                dttb_MGH.Rows.Add(row);
                CII_L_MessageGroupHeader.RemoveRange(0, byteLengh);
            };
            //ローカルプロシージャ
            PrivateProc_AddRecord(@"分割区分", 1);
            PrivateProc_AddRecord(@"レコード区分", 1);
            PrivateProc_AddRecord(@"運用モード", 1);
            PrivateProc_AddRecord(@"受信センターコード:所属VANコード", 12);
            PrivateProc_AddRecord(@"受信センターコード:発信センターコード", 12);
            PrivateProc_AddRecord(@"発信者コード", 12);
            PrivateProc_AddRecord(@"受信センターコード:所属VANコード", 12);
            PrivateProc_AddRecord(@"受信センターコード:受信センターコード", 12);
            PrivateProc_AddRecord(@"受信者コード", 12);
            PrivateProc_AddRecord(@"BPID:機関", 4);
            PrivateProc_AddRecord(@"BPID:サブ機関", 2);
            PrivateProc_AddRecord(@"BPID:版", 2);
            PrivateProc_AddRecord(@"リザーブ", 12);
            PrivateProc_AddRecord(@"情報区分", 4);
            PrivateProc_AddRecord(@"第1トータル項目No:1", 3);
            PrivateProc_AddRecord(@"第1トータル項目No:2", 3);
            PrivateProc_AddRecord(@"フォーマットID", 2);
            PrivateProc_AddRecord(@"リザーブ", 10);
            PrivateProc_AddRecord(@"作成日付時刻", 12);
            PrivateProc_AddRecord(@"リザーブ", 12);
            PrivateProc_AddRecord(@"シンタックスIDバージョン", 6);
            PrivateProc_AddRecord(@"拡張モード", 1);
            PrivateProc_AddRecord(@"分割モード", 1);
            PrivateProc_AddRecord(@"文字コード:8", 1);
            PrivateProc_AddRecord(@"文字コード:16", 1);
            PrivateProc_AddRecord(@"非透過", 1);
            PrivateProc_AddRecord(@"第2トータル項目No:1", 5);
            PrivateProc_AddRecord(@"第2トータル項目No:2", 5);
            PrivateProc_AddRecord(@"リザーブ", 89);
        }

        /// <summary>
        /// メッセージグループ（先取平文形伝送）データ部
        /// 返却伝側
        /// </summary>
        private void fn_MessageDisassembly()
        {
            dttb_CMN = new DB.CII.CII_MessageDataTable();
            // Every step below consumes bytes from this list copy, and the element loop runs until
            // the list is empty.
            var CII_L_CNM = CII_CNM.ToList();
            // Once any of F0, F2, F7, F8 or 20 has been seen, this stays true for the rest of the
            // body, and later elements are read with a two-byte tag instead of a one-byte tag.
            bool sentakiri = false;
            int No = 0;

            //タイプ１２の場合はメッセージ長が8080となるので対応（DL_JG改ではMPが抜けてこなかったので、取る必要がなかった）
            bool type12_8080 = false;

            // Records a structural field cut from the front of the body. These rows get Tag −1 and
            // MultiCount −1, which is how GetCMN_Artifact recognises and drops them.
            Action<string, int> PrivateProc_AddRecord = (FormatName, byteLengh) =>
            {
                byte[] byteL = CII_L_CNM.GetRange(0, byteLengh).ToArray();
                DB.CII.CII_MessageRow row = dttb_CMN.NewCII_MessageRow();
                row.No = ++No;
                row.data = byteL;
                row.dataHex = class_GalveVia_Aggregate.ToHexString(byteL, @" ");
                row.Tag = -1;
                row.Length = byteLengh;
                row.MultiCount = -1;
                row.TagName = FormatName;
                if (FormatName == @"メッセージ長")
                {
                    // The message-length bytes are converted from their hex text by
                    // int_Digit16_Convert rather than decoded as characters. Comparing with "8080"
                    // does not depend on hex letter case, because that text has no letters. A
                    // match renames the row and sets type12_8080 so the extra eight bytes are read
                    // next.
                    row.value = class_GalveVia_Aggregate.int_Digit16_Convert(class_GalveVia_Aggregate.ToHexString(byteL)).ToString();
                    //メッセージ長が8080の場合メッセージ長指示子の表記とする
                    if (class_GalveVia_Aggregate.ToHexString(byteL) == @"8080")
                    {
                        row.TagName = @"メッセージ長指示子(固定値)";
                        type12_8080 = true;
                    }
                }
                else
                {
                    row.value = Get8bv(byteL);
                }
                dttb_CMN.Rows.Add(row);
                CII_L_CNM.RemoveRange(0, byteLengh);
            };

            #region "先取り平文形データ部"
            if (true)
            {
                // The tag list is loaded once per parse and used for every lookup in the loop
                // below.
                var TagDb = class_CII.dttb_Get_CINET_TagList();
                Action<int, byte[], DB.CII.CII_MessageRow> PrivateProc_AddRecord_SakiDori = (Tag, data, CII_MessageRow) =>
                {
                    // When a tag appears more than once in the list, only the first matching row
                    // is used. Attribute K adds the JIS escape and decodes with enc8bit, M decodes
                    // with Shift_JIS, and anything else uses plain enc8bit. An unlisted tag is
                    // still decoded with enc8bit and labelled 不明.
                    var M_Tag = TagDb.Where(w => w.Tag == Tag);
                    if (M_Tag.Any())
                    {
                        var M = M_Tag.ToArray()[0];
                        CII_MessageRow.TagName = M.Name;
                        CII_MessageRow.attribute = M.attribute;
                        switch (M.attribute)
                        {
                            case "K": //漢字
                                CII_MessageRow.value = Get16bv(data);
                                break;
                            case "M": // JIS
                                CII_MessageRow.value = GetJbv(data);
                                break;
                            default: // ANK
                                CII_MessageRow.value = Get8bv(data);
                                break;
                        }
                        CII_MessageRow.KMType = M.KMtype;
                    }
                    else
                    {
                        CII_MessageRow.TagName = @"不明";
                        CII_MessageRow.value = Get8bv(data);
                        CII_MessageRow.KMType = @"不明";
                    }
                };
                //
                if (true)
                {
                    // Removes the leading split byte of each middle record so the body becomes one
                    // continuous run. Each removal shifts later bytes left by one, so record i's
                    // split byte, first at 251·i, sits at 251·i − i = 250·i. For example, record
                    // 1's byte moves from 251 to 250 after byte 0 is removed. The loop runs
                    // CII_251_List.Count − 2 times, once per record between header and trailer.
                    for (int i = 0; i < CII_251_List.Count - 2; i++)
                    {
                        int idx = 250 * i;
                        //分割区分
                        byte[] Bunkatu = CII_L_CNM.GetRange(idx, 1).ToArray();
                        DB.CII.CII_MessageRow row = dttb_CMN.NewCII_MessageRow();
                        row.No = ++No;
                        row.data = Bunkatu;
                        row.dataHex = class_GalveVia_Aggregate.ToHexString(Bunkatu, @" ");
                        row.Tag = -1;
                        row.Length = 1;
                        row.MultiCount = -1;
                        row.TagName = @"分割区分(先取)";
                        row.value = Get8bv(Bunkatu);
                        dttb_CMN.Rows.Add(row);
                        CII_L_CNM.RemoveRange(idx, 1);
                    }
                    // With the split bytes gone, the body begins with the record type (1 byte),
                    // sequence number (5) and message length (2), read in that order.
                    PrivateProc_AddRecord(@"レコード区分", 1);
                    PrivateProc_AddRecord(@"シーケンスNo", 5);
                    PrivateProc_AddRecord(@"メッセージ長", 2);
                    //拡張モードとして対応
                    if (type12_8080)
                    {
                        // Only when the length was 8080 are these eight further bytes taken as
                        // structure rather than as elements.
                        PrivateProc_AddRecord(@"メッセージ長指示子", 1);
                        PrivateProc_AddRecord(@"メッセージ長(拡張)", 7);
                    }
                }
                //
                int multiCount = 0;
                bool multiLevel = false;
                string MultiLevelString = null;
                //
                byte[] MultiMsg_Hd240 = class_GalveVia_Aggregate.byteA_FromHexString(@"F0");//拡張モード指示子
                byte[] MultiMsg_Ex242 = class_GalveVia_Aggregate.byteA_FromHexString(@"F2");//データ長拡張子
                byte[] MultiMsg_Ln247 = class_GalveVia_Aggregate.byteA_FromHexString(@"F7");//メッセージ長指示子
                byte[] MultiMsg_IS248 = class_GalveVia_Aggregate.byteA_FromHexString(@"F8");//バイナリーデータ捕捉指示子
                byte[] MultiMsg_SP032 = class_GalveVia_Aggregate.byteA_FromHexString(@"20");//予約
                byte[] MultiMsg_IS249 = class_GalveVia_Aggregate.byteA_FromHexString(@"F9");//インターナルセグメント指示
                byte[] MultiMsg_HD250 = class_GalveVia_Aggregate.byteA_FromHexString(@"FA");//複数明細ヘッダー
                byte[] MultiMsg_CR251 = class_GalveVia_Aggregate.byteA_FromHexString(@"FB");//複数明細改行マーク
                byte[] MultiMsg_TR252 = class_GalveVia_Aggregate.byteA_FromHexString(@"FC");//複数明細トレーラ
                byte[] MultiMsg_TR254 = class_GalveVia_Aggregate.byteA_FromHexString(@"FE");//トレーラ
                //
                while (CII_L_CNM.Count > 0)
                {
                    //////////////////////////////////////////////////////////////
                    //FA以降は複数明細が始まるので、下のパートへ移る             //
                    //拡張は存在しないので、下のパートへ行かない=F0,F2,F7は対応 //
                    //それ以外は251バイトに存在しないはず。                      //
                    //その他=251を超えているので、タグ分解へ行く                 //
                    //////////////////////////////////////////////////////////////
                    if (CII_L_CNM[0] == MultiMsg_Hd240[0])
                    {
                        // Besides being recorded, F0, F2, F7, F8 and 20 switch every later element
                        // to two-byte tags.
                        sentakiri = true;
                        PrivateProc_AddRecord(@"拡張モード指示子", 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_Ex242[0])
                    {
                        sentakiri = true;
                        PrivateProc_AddRecord(@"データ長拡張子", 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_Ln247[0])
                    {
                        sentakiri = true;
                        PrivateProc_AddRecord(@"メッセージ長指示子", 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_IS248[0])
                    {
                        sentakiri = true;
                        PrivateProc_AddRecord(@"バイナリーデータ補正子", 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_SP032[0])
                    {
                        sentakiri = true;
                        PrivateProc_AddRecord(@"リザーブ", 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_IS249[0])
                    {
                        PrivateProc_AddRecord(@"インターナルセグメント指示子", 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_HD250[0])
                    {
                        // The byte after FA is taken as the multi-level label. It is decoded into
                        // MultiLevelString and removed without a row of its own, and repeat
                        // numbering restarts at 1.
                        PrivateProc_AddRecord(@"マルチ明細ヘッダー", 1);
                        //マルチLevel開始
                        multiLevel = true;
                        multiCount = 1;
                        byte[] byteL = CII_L_CNM.GetRange(0, 1).ToArray();
                        MultiLevelString = Get8bv(byteL);
                        CII_L_CNM.RemoveRange(0, 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_CR251[0])
                    {
                        // Each FB starts the next repeat, so tagged rows after the first FB get
                        // MultiCount 2.
                        ++multiCount;
                        PrivateProc_AddRecord(@"マルチ明細改行マーク", 1);
                    }
                    else if (CII_L_CNM[0] == MultiMsg_TR252[0])
                    {
                        //一旦-1にしておく
                        multiCount = -1;
                        // After FC, tagged rows carry MultiCount −1 and no MultiLevel, so their
                        // view text shows no repeat number until another FA appears. Before the
                        // first FA the count is 0, which has the same effect.
                        PrivateProc_AddRecord(@"マルチ明細トレーラ", 1);
                        //マルチLevel終了
                        multiLevel = false;
                    }
                    else if (CII_L_CNM[0] == MultiMsg_TR254[0])
                    {
                        PrivateProc_AddRecord(@"トレーラ", 1);
                    }
                    else if (sentakiri == false)
                    {
                        // Element layout: one tag byte, one length byte, then Length value bytes,
                        // and data keeps all 2 + Length bytes. The length byte's hex text loses
                        // its leading zeros before conversion, so 0C becomes C. If fewer bytes
                        // remain than the length claims, GetRange throws and the constructor logs
                        // and rethrows.
                        byte[] MPID = CII_L_CNM.GetRange(0, 1).ToArray();
                        int Length = class_GalveVia_Aggregate.int_Digit16_Convert(class_GalveVia_Aggregate.ToHexString(CII_L_CNM.GetRange(1, 1).ToArray()).TrimStart('0'));
                        byte[] value = CII_L_CNM.GetRange(2, Length).ToArray();
                        byte[] byteL = CII_L_CNM.GetRange(0, 2 + Length).ToArray();
                        DB.CII.CII_MessageRow row = dttb_CMN.NewCII_MessageRow();
                        row.No = ++No;
                        row.data = byteL;
                        row.dataHex = class_GalveVia_Aggregate.ToHexString(byteL, @" ");
                        row.Tag = class_GalveVia_Aggregate.int_Digit16_Convert(class_GalveVia_Aggregate.ToHexString(MPID));
                        row.Length = Length;
                        row.MultiCount = multiCount;
                        if (multiLevel)
                        {
                            row.MultiLevel = MultiLevelString;
                        }
                        // The lookup fills in name, attribute, decoded value and KM type before
                        // the view text is built. For example, tag 12 in the second repeat with
                        // name N and value V gives [12][2回目]N=V.
                        PrivateProc_AddRecord_SakiDori(row.Tag, value, row);
                        row.view = string.Format(@"[{0}]{1}{2}={3}",
                            row.Tag,
                            row.MultiCount > 0 ? string.Format(@"[{0}回目]", row.MultiCount) : @"",
                            row.TagName,
                            row.value);
                        dttb_CMN.Rows.Add(row);
                        CII_L_CNM.RemoveRange(0, 2 + Length);
                    }
                    else
                    {
                        // Same as the one-byte form but with a two-byte tag: tag bytes 01 2C give
                        // the hex text 012C, and the element occupies 3 + Length bytes.
                        byte[] MPID = CII_L_CNM.GetRange(0, 2).ToArray();
                        int Length = class_GalveVia_Aggregate.int_Digit16_Convert(class_GalveVia_Aggregate.ToHexString(CII_L_CNM.GetRange(2, 1).ToArray()).TrimStart('0'));
                        byte[] value = CII_L_CNM.GetRange(3, Length).ToArray();
                        byte[] byteL = CII_L_CNM.GetRange(0, 3 + Length).ToArray();
                        DB.CII.CII_MessageRow row = dttb_CMN.NewCII_MessageRow();
                        row.No = ++No;
                        row.data = byteL;
                        row.dataHex = class_GalveVia_Aggregate.ToHexString(byteL, @" ");
                        row.Tag = class_GalveVia_Aggregate.int_Digit16_Convert(class_GalveVia_Aggregate.ToHexString(MPID));
                        row.Length = Length;
                        row.MultiCount = multiCount;
                        if (multiLevel)
                        {
                            row.MultiLevel = MultiLevelString;
                        }
                        PrivateProc_AddRecord_SakiDori(row.Tag, value, row);
                        row.view = string.Format(@"[{0}]{1}{2}={3}",
                            row.Tag,
                            row.MultiCount > 0 ? string.Format(@"[{0}回目]", row.MultiCount) : @"",
                            row.TagName,
                            row.value);
                        dttb_CMN.Rows.Add(row);
                        CII_L_CNM.RemoveRange(0, 3 + Length);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// メッセージグループ（受信確認形）データ部
        /// 返却伝側
        /// </summary>
        private void fn_jusinKakuninMessageDisassembly()
        {
            dttb_MGJ = new DB.CII.CII_ElementDataTable();
            // Reads a fixed 251-byte layout from the start of the body, in groups of 7, 129, 7 and
            // 108 bytes. A body shorter than 251 bytes makes GetRange throw, and any bytes after
            // the layout are ignored.
            var byteL = CII_CNM.ToList();
            int No = 0;
            //ローカルプロシージャ
            Action<string, int> PrivateProc_AddRecord = (FormatName, byteLengh) =>
            {
                // This is the header's front-cutting helper again, writing to dttb_MGJ.
                byte[] byteA = byteL.GetRange(0, byteLengh).ToArray();
                DB.CII.CII_ElementRow row = dttb_MGJ.NewCII_ElementRow();
                row.No = ++No;
                row.Name = FormatName;
                row.data = byteA;
                row.dataHex = class_GalveVia_Aggregate.ToHexString(byteA, @" ");
                row.Length = byteLengh;
                row.value8bit = Get8bv(byteA);
                dttb_MGJ.Rows.Add(row);
                byteL.RemoveRange(0, byteLengh);
            };
            //ローカルプロシージャ
            PrivateProc_AddRecord(@"分割区分", 1);
            PrivateProc_AddRecord(@"レコード区分", 1);
            PrivateProc_AddRecord(@"シーケンスNo", 5);
            //
            PrivateProc_AddRecord(@"分割区分", 1);
            PrivateProc_AddRecord(@"レコード区分", 1);
            PrivateProc_AddRecord(@"運用モード", 1);
            PrivateProc_AddRecord(@"受信センターコード:所属VANコード", 12);
            PrivateProc_AddRecord(@"受信センターコード:発信センターコード", 12);
            PrivateProc_AddRecord(@"発信者コード", 12);
            PrivateProc_AddRecord(@"受信センターコード:所属VANコード", 12);
            PrivateProc_AddRecord(@"受信センターコード:受信センターコード", 12);
            PrivateProc_AddRecord(@"受信者コード", 12);
            PrivateProc_AddRecord(@"BPID:機関", 4);
            PrivateProc_AddRecord(@"BPID:サブ機関", 2);
            PrivateProc_AddRecord(@"BPID:版", 2);
            PrivateProc_AddRecord(@"リザーブ", 12);
            PrivateProc_AddRecord(@"情報区分", 4);
            PrivateProc_AddRecord(@"第1トータル項目No:1", 3);
            PrivateProc_AddRecord(@"第1トータル項目No:2", 3);
            PrivateProc_AddRecord(@"フォーマットID", 2);
            PrivateProc_AddRecord(@"リザーブ", 10);
            PrivateProc_AddRecord(@"作成日付時刻", 12);
            //
            PrivateProc_AddRecord(@"分割区分", 1);
            PrivateProc_AddRecord(@"レコード区分", 1);
            PrivateProc_AddRecord(@"最終シーケンス番号", 5);
            //
            PrivateProc_AddRecord(@"トータル項目No:項目合計1", 15);
            PrivateProc_AddRecord(@"トータル項目No:項目合計2", 15);
            PrivateProc_AddRecord(@"エラーフラグ1", 2);
            PrivateProc_AddRecord(@"エラーフラグ2", 2);
            PrivateProc_AddRecord(@"エラーフラグ3", 2);
            PrivateProc_AddRecord(@"エラーフラグ4", 2);
            PrivateProc_AddRecord(@"エラーフラグ5", 2);
            PrivateProc_AddRecord(@"日付時刻", 12);
            PrivateProc_AddRecord(@"リザーブ", 56);

        }

        /// <summary>
        /// トレーラーの分解
        /// </summary>
        private void fn_TrailerDisassembly()
        {
            dttb_MGT = new DB.CII.CII_ElementDataTable();
            // The fields below take 7 + 30 + 214 = 251 bytes, the whole trailer record.
            var byteL = CII_MGT.ToList();
            int No = 0;
            //ローカルプロシージャ
            Action<string, int> PrivateProc_AddRecord = (FormatName, byteLengh) =>
            {
                byte[] byteA = byteL.GetRange(0, byteLengh).ToArray();
                DB.CII.CII_ElementRow row = dttb_MGT.NewCII_ElementRow();
                row.No = ++No;
                row.Name = FormatName;
                row.data = byteA;
                row.dataHex = class_GalveVia_Aggregate.ToHexString(byteA, @" ");
                row.Length = byteLengh;
                row.value8bit = Get8bv(byteA);
                dttb_MGT.Rows.Add(row);
                byteL.RemoveRange(0, byteLengh);
            };
            //ローカルプロシージャ
            PrivateProc_AddRecord(@"分割区分", 1);
            PrivateProc_AddRecord(@"レコード区分", 1);
            PrivateProc_AddRecord(@"最終シーケンス番号", 5);
            //
            PrivateProc_AddRecord(@"トータル項目No:項目合計1", 15);
            PrivateProc_AddRecord(@"トータル項目No:項目合計2", 15);
            PrivateProc_AddRecord(@"リザーブ", 214);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // disposedValue makes repeated calls do nothing. The disposing branch drops only the
            // full data and the header table references.
            if (!disposedValue)
            {
                if (disposing)
                {
                    CII_FullData = null;
                    dttb_MGH = null;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// The class has no finalizer and this is the only caller, so the disposing branch runs on
        /// the first call.
        /// </summary>
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
        }
        #endregion
    }
}
