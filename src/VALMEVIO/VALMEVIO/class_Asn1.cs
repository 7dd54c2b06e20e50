/*
 * Turns a DER/BER-encoded byte array into a flat DataTable with one row per ASN.1 node, and lets
 * callers look up the values that follow an object identifier. dttb_Asn1 reads the first top-level
 * object and hands it to fn_Asn1Object. That method walks the tree depth first, adding each node's
 * row before its children's rows. SearchValue relies on this order and on the Hierarchy depth
 * stored in each row to find the siblings that follow a matching OID. GetAsn1Data and
 * GetAsn1SubData return the first of those siblings.
 */
using static VALMEVIO.db.dsAsn1;
using Org.BouncyCastle.Asn1;

namespace VALMEVIO
{
    /// <summary>
    /// dttb_Asn1 reads only one object from the stream, so bytes after the first complete top-level
    /// element are ignored. It names the table only after every row has been added.
    /// </summary>
    public static class class_Asn1
    {
        /// <summary>
        /// byte配列型のPKCS#7からAsn1データのDataTableを生成する。
        /// </summary>
        /// <param name="byteA_Asn1Data">byte配列型のas証明書Pkcs#7データ</param>
        /// <returns>Asn1データのDataTable</returns>
        public static Asn1DataTable dttb_Asn1(byte[] byteA_Asn1Data)
        {
            //1. あるバイトのストリームから解析された次のオブジェクトを読み取り、可能であればそれを返します。
            //   あるべきオブジェクトが不足している場合は、EndOfStreamException例外がスローされます。
            //   解析に失敗すると、ParsingException例外がスローされます。IOExceptionストリームからの読み取り中にエラーが発生した場合にスローされます。
            Asn1InputStream Asn1InputStream = new Asn1InputStream(byteA_Asn1Data);

            //2. Asn1データのDataTable作成
            Asn1DataTable db = new Asn1DataTable();

            //3. Asn1データのDataRow作成
            fn_Asn1Object(Asn1InputStream.ReadObject(), 0, db);

            //4. Asn1データのDataTableの名称変更
            db.TableName = "dttb_Asn1";

            //5. Asn1データのDataTableの返却
            return db;
        }

        /// <summary>
        /// asn1のオブジェクトからDataTableを作り、DataRowを追加(再帰)
        /// </summary>
        /// <param name="Asn1Object">asn1のオブジェクト</param>
        /// <param name="int_hierarchy">asn1パーサーの暗黙の階層</param>
        /// <param name="db">DataTableのカラム情報</param>
        private static void fn_Asn1Object(Asn1Object Asn1Object, int int_hierarchy, Asn1DataTable db)
        {
            //変数
            string Hierarchy = int_hierarchy.ToString();
            // The switch below compares exact runtime class names. An object whose class name
            // matches no case, even if it is the same ASN.1 kind, falls through to the default
            // row.
            string type = Asn1Object.GetType().Name;
            // SubData stays empty for the string cases, which never assign it.
            string SubData = string.Empty;
            // The lambda captures the SubData variable rather than its current value, so each case
            // must assign SubData before calling DataRowAdd. The row number is Rows.Count before
            // the add, so rows are numbered 0, 1, 2 in the order they are added.
            System.Action<object> DataRowAdd = (Data) => db.AddAsn1Row(db.Rows.Count, int_hierarchy, type, Data, SubData);

            //Asn1データの型別処理
            switch (type)
            {
                case nameof(DerObjectIdentifier):
                    string strId = ((DerObjectIdentifier)Asn1Object).Id;
                    // The FriendlyName comes from the platform's OID name table; the dotted Id
                    // itself goes into Data.
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★ID : " + strId + " / " + new System.Security.Cryptography.Oid(strId).FriendlyName);
                    SubData = (new System.Security.Cryptography.Oid(strId).FriendlyName);
                    DataRowAdd(strId);
                    return;

                // A tagged object adds its own row and then recurses into its inner object one
                // level deeper. The label is the same fixed text for every tag number.
                case nameof(DerTaggedObject):
                    SubData = "★[0] / DerTaggedObject";
                    DataRowAdd(null);
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★[0] / DerTaggedObject");
                    fn_Asn1Object(((DerTaggedObject)Asn1Object).GetObject(), int_hierarchy + 1, db);
                    return;
                // Children come right after the parent's row. For SEQUENCE{OID, SET{X}} the rows
                // are SEQUENCE at depth 0, OID at 1, SET at 1, and X at 2.
                case nameof(DerSequence):
                    SubData = "★SEQUENCE";
                    DataRowAdd(null);
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★SEQUENCE");
                    foreach (Asn1Object Asn1TaggedObject in (DerSequence)Asn1Object) fn_Asn1Object(Asn1TaggedObject, int_hierarchy + 1, db);
                    return;
                case nameof(DerSet):
                    SubData = "★SET";
                    DataRowAdd(null);
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★SET");
                    foreach (Asn1Object Asn1TaggedObject in (DerSet)Asn1Object) fn_Asn1Object(Asn1TaggedObject, int_hierarchy + 1, db);
                    return;

                // BER tagged objects get the same label and handling as DER tagged objects, so
                // rows do not show which encoding was read.
                case nameof(BerTaggedObject):
                    SubData = "★[0] / DerTaggedObject"; 
                    DataRowAdd(null);
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★[0] / DerTaggedObject");
                    fn_Asn1Object(((BerTaggedObject)Asn1Object).GetObject(), int_hierarchy + 1, db);
                    return;
                case nameof(BerSequence):
                    SubData = "★SEQUENCE";
                    DataRowAdd(null);
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★SEQUENCE");
                    foreach (Asn1Object Asn1TaggedObject in (BerSequence)Asn1Object) fn_Asn1Object(Asn1TaggedObject, int_hierarchy + 1, db);
                    return;

                // The detailed dump below goes only to the console; only the two values after it
                // are stored.
                case nameof(Org.BouncyCastle.Asn1.DerInteger):
                    DerInteger DerInteger = (DerInteger)Asn1Object;
                    class_Standard_Instance.StringBuilder_MR StringBuilder_MR = new class_Standard_Instance.StringBuilder_MR();
                    StringBuilder_MR.AppendLine(Hierarchy + "★Integer : " + DerInteger.ToString());
                    StringBuilder_MR.AppendLine("   Integer.Value : " + DerInteger.Value.ToString());
                    StringBuilder_MR.AppendLine("   Integer.Value.IntValue : " + DerInteger.Value.IntValue.ToString());
                    StringBuilder_MR.AppendLine("   Integer.Value.LongValue : " + DerInteger.Value.LongValue.ToString());
                    StringBuilder_MR.AppendLine("   Integer.Value.BitCount : " + DerInteger.Value.BitCount.ToString());
                    StringBuilder_MR.AppendLine("   Integer.Value.BitLength : " + DerInteger.Value.BitLength.ToString());
                    StringBuilder_MR.AppendLine("   Integer.Value.SignValue : " + DerInteger.Value.SignValue.ToString());
                    StringBuilder_MR.AppendLine("   Integer.PositiveValue : " + DerInteger.PositiveValue.ToString());
                    StringBuilder_MR.AppendLine("   Integer.PositiveValue.IntValue : " + DerInteger.PositiveValue.IntValue.ToString());
                    StringBuilder_MR.AppendLine("   Integer.PositiveValue.LongValue : " + DerInteger.PositiveValue.LongValue.ToString());
                    StringBuilder_MR.AppendLine("   Integer.PositiveValue.BitCount : " + DerInteger.PositiveValue.BitCount.ToString());
                    StringBuilder_MR.AppendLine("   Integer.PositiveValue.BitLength : " + DerInteger.PositiveValue.BitLength.ToString());
                    StringBuilder_MR.AppendLine("   Integer.PositiveValue.SignValue : " + DerInteger.PositiveValue.SignValue.ToString());
                    class_Developer_LorviDor.Console_Write(StringBuilder_MR.ToString());
                    SubData = (DerInteger.Value.ToString());
                    // Data keeps LongValue, which holds only the low 64 bits for larger integers
                    // such as certificate serials. SubData keeps the full decimal text.
                    DataRowAdd(DerInteger.Value.LongValue);
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerOctetString):
                    DerOctetString DerOctetString = (DerOctetString)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★OctetString.Length : " + DerOctetString.GetOctets().Length.ToString());
                    // Data holds the raw octets, while SubData holds hex text made by ToHexString
                    // with "-" as the separator argument.
                    SubData = (class_GalveVia_Aggregate.ToHexString(DerOctetString.GetOctets(), "-"));
                    DataRowAdd(DerOctetString.GetOctets());
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerPrintableString):
                    DerPrintableString DerPrintableString = (DerPrintableString)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★PrintableString : " + DerPrintableString.ToString());
                    // PrintableString, Utf8String and IA5String rows carry the text in Data and
                    // leave SubData empty.
                    DataRowAdd(DerPrintableString.GetString());
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerUtf8String):
                    DerUtf8String DerUtf8String = (DerUtf8String)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★Utf8String : " + DerUtf8String.ToString());
                    DataRowAdd(DerUtf8String.GetString());
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerUtcTime):
                    DerUtcTime DerUtcTime = (DerUtcTime)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★DerUtcTime : " + class_GalveVia_Aggregate.ToString3( DerUtcTime.ToDateTime()));
                    // Data gets the parsed DateTime. SubData gets BouncyCastle's adjusted time
                    // string, which expands the two-digit UTC year.
                    SubData = DerUtcTime.AdjustedTimeString;
                    DataRowAdd(DerUtcTime.ToDateTime());
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerBitString):
                    DerBitString DerBitString = (DerBitString)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★DerBitString : " + DerBitString.GetOctets());
                    // Like the octet string case, Data holds the bytes from GetOctets and SubData
                    // holds their hex text.
                    SubData = (class_GalveVia_Aggregate.ToHexString(DerBitString.GetOctets(), "-"));
                    DataRowAdd(DerBitString.GetOctets());
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerBoolean):
                    DerBoolean DerBoolean = (DerBoolean)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★DerBoolean : " + DerBoolean.IsTrue.ToString());
                    // The boolean is stored as the string "True" or "False", not as a bool.
                    DataRowAdd(DerBoolean.IsTrue.ToString());
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerIA5String):
                    DerIA5String DerIA5String = (DerIA5String)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★DerIA5String : " + DerIA5String.GetString());
                    DataRowAdd(DerIA5String.GetString());
                    return;
                case nameof(Org.BouncyCastle.Asn1.DerNull):
                    DerNull DerNull = (DerNull)Asn1Object;
                    class_Developer_LorviDor.Console_Write(Hierarchy + "★Null");
                    SubData = "★Null";
                    // A NULL node records no value, only the marker text in SubData.
                    DataRowAdd(null);
                    return;
                default:
                    break;
            }
            // The default case is reached only through break. It records the class name and does
            // not descend into any children, so nested content of an unhandled type produces no
            // rows.
            class_Developer_LorviDor.Console_Write(Hierarchy + "★default : " + type);
            SubData = "★default";
            DataRowAdd(null);
        }

        /// <summary>
        /// ObjectIdentifierをもとにデータを検索して取得
        /// </summary>
        /// <param name="Asn1">Asn1データのDataTable</param>
        /// <param name="OID">ObjectIdentifierの文字列</param>
        /// <returns>Asn1データのDataRowのリスト</returns>
        public static System.Collections.Generic.List<Asn1Row> SearchValue(this Asn1DataTable Asn1, string OID)
        {
            // The returned rows are detached copies made with NewAsn1Row. They are never added to
            // the table, so editing them leaves the table unchanged.
            var Asn1Rows = new System.Collections.Generic.List<Asn1Row>();

            int count = Asn1.Rows.Count;

            for (int i = 0; i < count; i++)
            {
                Asn1Row Asn1Row = (Asn1Row)Asn1.Rows[i];

                //ObjectIdentifierを取得
                if (class_GalveVia_Aggregate.bol_Including(Asn1Row.DataType, "ObjectIdentifier") && class_GalveVia_Aggregate.TRIM(Asn1Row.Data) == OID)
                {
                    // The values belonging to an OID are the rows right after it at the same
                    // depth. Deeper rows are skipped, and the run stops at the first row whose
                    // depth differs.
                    int Hierarchy = Asn1Row.Hierarchy;
                    for(int j = 1; j < count - i; j++)
                    {
                        // For rows 1 OID at depth 1, 2 UTF8 at 1, 3 SET at 1, 4 X at 2, matching
                        // i=1 copies rows 2 and 3, then returns at row 4.
                        if (count > i + j && Hierarchy == (Asn1.Rows[i + j] as Asn1Row).Hierarchy)
                        {
                            Asn1Row ItemRow = Asn1.NewAsn1Row();
                            ItemRow.ItemArray = Asn1.Rows[i + j].ItemArray;
                            Asn1Rows.Add(ItemRow);
                        }
                        else
                        {
                            // The method returns as soon as a run ends, so later occurrences of
                            // the same OID are not searched. A run that reaches the table end
                            // instead lets the outer loop go on scanning.
                            return Asn1Rows;
                        }
                    }
                }
            }
            // This is reached with an empty list when the OID never matches, or when the match is
            // the last row.
            return Asn1Rows;
        }
        
        /// <summary>
        /// ObjectIdentifierをもとに検索して1行目の値を返却する。
        /// </summary>
        /// <param name="Asn1">Asn1データのDataTable</param>
        /// <param name="OID">ObjectIdentifierの文字列</param>
        /// <returns>1行目のAsn1値</returns>
        public static object GetAsn1Data(this Asn1DataTable Asn1, string OID) 
        {
            // Returns the Data of the first sibling after the OID, or null when none exists. A
            // matching row whose Data is null also yields null.
            System.Collections.Generic.List<Asn1Row> Asn1DataRow = SearchValue(Asn1, OID);
            if (Asn1DataRow.Count > 0) return Asn1DataRow[0].Data;
            else return null;
        }
        
        /// <summary>
        /// ObjectIdentifierをもとに検索して1行目の補足値を返却する。
        /// </summary>
        /// <param name="Asn1">Asn1データのDataTable</param>
        /// <param name="OID">ObjectIdentifierの文字列</param>
        /// <returns>1行目のAsn1補足値</returns>
        public static string GetAsn1SubData(this Asn1DataTable Asn1, string OID) 
        {
            // SubData is empty for string values, so GetAsn1Data is the one that returns their
            // text. Null means no sibling was found.
            System.Collections.Generic.List<Asn1Row> Asn1DataRow = SearchValue(Asn1, OID);
            if (Asn1DataRow.Count > 0) return Asn1DataRow[0].SubData;
            else return null;
        }

    }
}
