// 型指定 DataSet CII (デザイナー形式の手書き)。class_CII / class_CINET が使うテーブル・列だけを持つ。

#pragma warning disable 1591

namespace VALMEVIO.DB {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlRootAttribute("CII")]
    public partial class CII : global::System.Data.DataSet {

        private CINET_TagListDataTable tableCINET_TagList;
        private x2DataTable tablex2;
        private x2_InfoDivisionDataTable tablex2_InfoDivision;
        private CII_ElementDataTable tableCII_Element;
        private CII_MessageDataTable tableCII_Message;

        public CII() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.ComponentModel.Browsable(false)]
        public CINET_TagListDataTable CINET_TagList { get { return this.tableCINET_TagList; } }

        [global::System.ComponentModel.Browsable(false)]
        public x2DataTable x2 { get { return this.tablex2; } }

        [global::System.ComponentModel.Browsable(false)]
        public x2_InfoDivisionDataTable x2_InfoDivision { get { return this.tablex2_InfoDivision; } }

        [global::System.ComponentModel.Browsable(false)]
        public CII_ElementDataTable CII_Element { get { return this.tableCII_Element; } }

        [global::System.ComponentModel.Browsable(false)]
        public CII_MessageDataTable CII_Message { get { return this.tableCII_Message; } }

        private void InitClass() {
            this.DataSetName = "CII";
            this.EnforceConstraints = true;
            this.tableCINET_TagList = new CINET_TagListDataTable();
            base.Tables.Add(this.tableCINET_TagList);
            this.tablex2 = new x2DataTable();
            base.Tables.Add(this.tablex2);
            this.tablex2_InfoDivision = new x2_InfoDivisionDataTable();
            base.Tables.Add(this.tablex2_InfoDivision);
            this.tableCII_Element = new CII_ElementDataTable();
            base.Tables.Add(this.tableCII_Element);
            this.tableCII_Message = new CII_MessageDataTable();
            base.Tables.Add(this.tableCII_Message);
        }

        /// <summary>
        ///CINET_TagList DataTable を表します。
        ///</summary>
        public partial class CINET_TagListDataTable : global::System.Data.TypedTableBase<CINET_TagListRow> {

            private global::System.Data.DataColumn columnTag;
            private global::System.Data.DataColumn columnName;
            private global::System.Data.DataColumn columnattribute;
            private global::System.Data.DataColumn column_byte;
            private global::System.Data.DataColumn columndecimal_;
            private global::System.Data.DataColumn columndigit;
            private global::System.Data.DataColumn columnMultiMax;
            private global::System.Data.DataColumn columnMultiLevel;
            private global::System.Data.DataColumn columnKMtype;

            public CINET_TagListDataTable() {
                this.TableName = "CINET_TagList";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn TagColumn { get { return this.columnTag; } }
            public global::System.Data.DataColumn NameColumn { get { return this.columnName; } }
            public global::System.Data.DataColumn attributeColumn { get { return this.columnattribute; } }
            public global::System.Data.DataColumn _byteColumn { get { return this.column_byte; } }
            public global::System.Data.DataColumn decimal_Column { get { return this.columndecimal_; } }
            public global::System.Data.DataColumn digitColumn { get { return this.columndigit; } }
            public global::System.Data.DataColumn MultiMaxColumn { get { return this.columnMultiMax; } }
            public global::System.Data.DataColumn MultiLevelColumn { get { return this.columnMultiLevel; } }
            public global::System.Data.DataColumn KMtypeColumn { get { return this.columnKMtype; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public CINET_TagListRow this[int index] { get { return ((CINET_TagListRow)(this.Rows[index])); } }

            public void AddCINET_TagListRow(CINET_TagListRow row) {
                this.Rows.Add(row);
            }

            public CINET_TagListRow AddCINET_TagListRow(int Tag, string Name, string attribute, int _byte, int decimal_, int digit, int MultiMax, string MultiLevel, string KMtype) {
                CINET_TagListRow rowCINET_TagListRow = ((CINET_TagListRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { Tag, Name, attribute, _byte, decimal_, digit, MultiMax, MultiLevel, KMtype };
                rowCINET_TagListRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowCINET_TagListRow);
                return rowCINET_TagListRow;
            }

            public override global::System.Data.DataTable Clone() {
                CINET_TagListDataTable cln = ((CINET_TagListDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new CINET_TagListDataTable();
            }

            internal void InitVars() {
                this.columnTag = base.Columns["Tag"];
                this.columnName = base.Columns["Name"];
                this.columnattribute = base.Columns["attribute"];
                this.column_byte = base.Columns["byte"];
                this.columndecimal_ = base.Columns["decimal_"];
                this.columndigit = base.Columns["digit"];
                this.columnMultiMax = base.Columns["MultiMax"];
                this.columnMultiLevel = base.Columns["MultiLevel"];
                this.columnKMtype = base.Columns["KMtype"];
            }

            private void InitClass() {
                this.columnTag = new global::System.Data.DataColumn("Tag", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTag);
                this.columnName = new global::System.Data.DataColumn("Name", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnattribute = new global::System.Data.DataColumn("attribute", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnattribute);
                this.column_byte = new global::System.Data.DataColumn("byte", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column_byte);
                this.columndecimal_ = new global::System.Data.DataColumn("decimal_", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndecimal_);
                this.columndigit = new global::System.Data.DataColumn("digit", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndigit);
                this.columnMultiMax = new global::System.Data.DataColumn("MultiMax", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMultiMax);
                this.columnMultiLevel = new global::System.Data.DataColumn("MultiLevel", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMultiLevel);
                this.columnKMtype = new global::System.Data.DataColumn("KMtype", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnKMtype);
            }

            public CINET_TagListRow NewCINET_TagListRow() {
                return ((CINET_TagListRow)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new CINET_TagListRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(CINET_TagListRow);
            }
        }

        /// <summary>
        ///CINET_TagList 行を表します。
        ///</summary>
        public partial class CINET_TagListRow : global::System.Data.DataRow {

            private CINET_TagListDataTable tableCINET_TagList;

            internal CINET_TagListRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableCINET_TagList = ((CINET_TagListDataTable)(this.Table));
            }

            public int Tag {
                get { try { return ((int)(this[this.tableCINET_TagList.TagColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'Tag\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.TagColumn] = value; }
            }

            public string Name {
                get { try { return ((string)(this[this.tableCINET_TagList.NameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'Name\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.NameColumn] = value; }
            }

            public string attribute {
                get { try { return ((string)(this[this.tableCINET_TagList.attributeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'attribute\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.attributeColumn] = value; }
            }

            public int _byte {
                get { try { return ((int)(this[this.tableCINET_TagList._byteColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'byte\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList._byteColumn] = value; }
            }

            public int decimal_ {
                get { try { return ((int)(this[this.tableCINET_TagList.decimal_Column])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'decimal_\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.decimal_Column] = value; }
            }

            public int digit {
                get { try { return ((int)(this[this.tableCINET_TagList.digitColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'digit\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.digitColumn] = value; }
            }

            public int MultiMax {
                get { try { return ((int)(this[this.tableCINET_TagList.MultiMaxColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'MultiMax\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.MultiMaxColumn] = value; }
            }

            public string MultiLevel {
                get { try { return ((string)(this[this.tableCINET_TagList.MultiLevelColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'MultiLevel\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.MultiLevelColumn] = value; }
            }

            public string KMtype {
                get { try { return ((string)(this[this.tableCINET_TagList.KMtypeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CINET_TagList\' にある列 \'KMtype\' の値は DBNull です。", e); } }
                set { this[this.tableCINET_TagList.KMtypeColumn] = value; }
            }
        }

        /// <summary>
        ///x2 DataTable を表します。
        ///</summary>
        public partial class x2DataTable : global::System.Data.TypedTableBase<x2Row> {

            private global::System.Data.DataColumn column情報区分コード;
            private global::System.Data.DataColumn column情報;
            private global::System.Data.DataColumn columnサブセットバージョン;

            public x2DataTable() {
                this.TableName = "x2";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn 情報区分コードColumn { get { return this.column情報区分コード; } }
            public global::System.Data.DataColumn 情報Column { get { return this.column情報; } }
            public global::System.Data.DataColumn サブセットバージョンColumn { get { return this.columnサブセットバージョン; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public x2Row this[int index] { get { return ((x2Row)(this.Rows[index])); } }

            public void Addx2Row(x2Row row) {
                this.Rows.Add(row);
            }

            public x2Row Addx2Row(string 情報区分コード, string 情報, string サブセットバージョン) {
                x2Row rowx2Row = ((x2Row)(this.NewRow()));
                object[] columnValuesArray = new object[] { 情報区分コード, 情報, サブセットバージョン };
                rowx2Row.ItemArray = columnValuesArray;
                this.Rows.Add(rowx2Row);
                return rowx2Row;
            }

            public override global::System.Data.DataTable Clone() {
                x2DataTable cln = ((x2DataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new x2DataTable();
            }

            internal void InitVars() {
                this.column情報区分コード = base.Columns["情報区分コード"];
                this.column情報 = base.Columns["情報"];
                this.columnサブセットバージョン = base.Columns["サブセットバージョン"];
            }

            private void InitClass() {
                this.column情報区分コード = new global::System.Data.DataColumn("情報区分コード", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column情報区分コード);
                this.column情報 = new global::System.Data.DataColumn("情報", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column情報);
                this.columnサブセットバージョン = new global::System.Data.DataColumn("サブセットバージョン", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnサブセットバージョン);
            }

            public x2Row Newx2Row() {
                return ((x2Row)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new x2Row(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(x2Row);
            }
        }

        /// <summary>
        ///x2 行を表します。
        ///</summary>
        public partial class x2Row : global::System.Data.DataRow {

            private x2DataTable tablex2;

            internal x2Row(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tablex2 = ((x2DataTable)(this.Table));
            }

            public string 情報区分コード {
                get { try { return ((string)(this[this.tablex2.情報区分コードColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2\' にある列 \'情報区分コード\' の値は DBNull です。", e); } }
                set { this[this.tablex2.情報区分コードColumn] = value; }
            }

            public string 情報 {
                get { try { return ((string)(this[this.tablex2.情報Column])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2\' にある列 \'情報\' の値は DBNull です。", e); } }
                set { this[this.tablex2.情報Column] = value; }
            }

            public string サブセットバージョン {
                get { try { return ((string)(this[this.tablex2.サブセットバージョンColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2\' にある列 \'サブセットバージョン\' の値は DBNull です。", e); } }
                set { this[this.tablex2.サブセットバージョンColumn] = value; }
            }
        }

        /// <summary>
        ///x2_InfoDivision DataTable を表します。
        ///</summary>
        public partial class x2_InfoDivisionDataTable : global::System.Data.TypedTableBase<x2_InfoDivisionRow> {

            private global::System.Data.DataColumn columnx2;
            private global::System.Data.DataColumn columnNo;
            private global::System.Data.DataColumn columnTag;
            private global::System.Data.DataColumn columnRequired;
            private global::System.Data.DataColumn columnKMtype;

            public x2_InfoDivisionDataTable() {
                this.TableName = "x2_InfoDivision";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn x2Column { get { return this.columnx2; } }
            public global::System.Data.DataColumn NoColumn { get { return this.columnNo; } }
            public global::System.Data.DataColumn TagColumn { get { return this.columnTag; } }
            public global::System.Data.DataColumn RequiredColumn { get { return this.columnRequired; } }
            public global::System.Data.DataColumn KMtypeColumn { get { return this.columnKMtype; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public x2_InfoDivisionRow this[int index] { get { return ((x2_InfoDivisionRow)(this.Rows[index])); } }

            public void Addx2_InfoDivisionRow(x2_InfoDivisionRow row) {
                this.Rows.Add(row);
            }

            public x2_InfoDivisionRow Addx2_InfoDivisionRow(string x2, int No, int Tag, string Required, string KMtype) {
                x2_InfoDivisionRow rowx2_InfoDivisionRow = ((x2_InfoDivisionRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { x2, No, Tag, Required, KMtype };
                rowx2_InfoDivisionRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowx2_InfoDivisionRow);
                return rowx2_InfoDivisionRow;
            }

            public override global::System.Data.DataTable Clone() {
                x2_InfoDivisionDataTable cln = ((x2_InfoDivisionDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new x2_InfoDivisionDataTable();
            }

            internal void InitVars() {
                this.columnx2 = base.Columns["x2"];
                this.columnNo = base.Columns["No"];
                this.columnTag = base.Columns["Tag"];
                this.columnRequired = base.Columns["Required"];
                this.columnKMtype = base.Columns["KMtype"];
            }

            private void InitClass() {
                this.columnx2 = new global::System.Data.DataColumn("x2", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnx2);
                this.columnNo = new global::System.Data.DataColumn("No", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNo);
                this.columnTag = new global::System.Data.DataColumn("Tag", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTag);
                this.columnRequired = new global::System.Data.DataColumn("Required", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRequired);
                this.columnKMtype = new global::System.Data.DataColumn("KMtype", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnKMtype);
            }

            public x2_InfoDivisionRow Newx2_InfoDivisionRow() {
                return ((x2_InfoDivisionRow)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new x2_InfoDivisionRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(x2_InfoDivisionRow);
            }
        }

        /// <summary>
        ///x2_InfoDivision 行を表します。
        ///</summary>
        public partial class x2_InfoDivisionRow : global::System.Data.DataRow {

            private x2_InfoDivisionDataTable tablex2_InfoDivision;

            internal x2_InfoDivisionRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tablex2_InfoDivision = ((x2_InfoDivisionDataTable)(this.Table));
            }

            public string x2 {
                get { try { return ((string)(this[this.tablex2_InfoDivision.x2Column])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2_InfoDivision\' にある列 \'x2\' の値は DBNull です。", e); } }
                set { this[this.tablex2_InfoDivision.x2Column] = value; }
            }

            public int No {
                get { try { return ((int)(this[this.tablex2_InfoDivision.NoColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2_InfoDivision\' にある列 \'No\' の値は DBNull です。", e); } }
                set { this[this.tablex2_InfoDivision.NoColumn] = value; }
            }

            public int Tag {
                get { try { return ((int)(this[this.tablex2_InfoDivision.TagColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2_InfoDivision\' にある列 \'Tag\' の値は DBNull です。", e); } }
                set { this[this.tablex2_InfoDivision.TagColumn] = value; }
            }

            public string Required {
                get { try { return ((string)(this[this.tablex2_InfoDivision.RequiredColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2_InfoDivision\' にある列 \'Required\' の値は DBNull です。", e); } }
                set { this[this.tablex2_InfoDivision.RequiredColumn] = value; }
            }

            public string KMtype {
                get { try { return ((string)(this[this.tablex2_InfoDivision.KMtypeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'x2_InfoDivision\' にある列 \'KMtype\' の値は DBNull です。", e); } }
                set { this[this.tablex2_InfoDivision.KMtypeColumn] = value; }
            }
        }

        /// <summary>
        ///CII_Element DataTable を表します。
        ///</summary>
        public partial class CII_ElementDataTable : global::System.Data.TypedTableBase<CII_ElementRow> {

            private global::System.Data.DataColumn columnNo;
            private global::System.Data.DataColumn columnName;
            private global::System.Data.DataColumn columnLength;
            private global::System.Data.DataColumn columnvalue8bit;
            private global::System.Data.DataColumn columndata;
            private global::System.Data.DataColumn columndataHex;

            public CII_ElementDataTable() {
                this.TableName = "CII_Element";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn NoColumn { get { return this.columnNo; } }
            public global::System.Data.DataColumn NameColumn { get { return this.columnName; } }
            public global::System.Data.DataColumn LengthColumn { get { return this.columnLength; } }
            public global::System.Data.DataColumn value8bitColumn { get { return this.columnvalue8bit; } }
            public global::System.Data.DataColumn dataColumn { get { return this.columndata; } }
            public global::System.Data.DataColumn dataHexColumn { get { return this.columndataHex; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public CII_ElementRow this[int index] { get { return ((CII_ElementRow)(this.Rows[index])); } }

            public void AddCII_ElementRow(CII_ElementRow row) {
                this.Rows.Add(row);
            }

            public CII_ElementRow AddCII_ElementRow(int No, string Name, int Length, string value8bit, byte[] data, string dataHex) {
                CII_ElementRow rowCII_ElementRow = ((CII_ElementRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { No, Name, Length, value8bit, data, dataHex };
                rowCII_ElementRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowCII_ElementRow);
                return rowCII_ElementRow;
            }

            public override global::System.Data.DataTable Clone() {
                CII_ElementDataTable cln = ((CII_ElementDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new CII_ElementDataTable();
            }

            internal void InitVars() {
                this.columnNo = base.Columns["No"];
                this.columnName = base.Columns["Name"];
                this.columnLength = base.Columns["Length"];
                this.columnvalue8bit = base.Columns["value8bit"];
                this.columndata = base.Columns["data"];
                this.columndataHex = base.Columns["dataHex"];
            }

            private void InitClass() {
                this.columnNo = new global::System.Data.DataColumn("No", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNo);
                this.columnName = new global::System.Data.DataColumn("Name", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnLength = new global::System.Data.DataColumn("Length", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLength);
                this.columnvalue8bit = new global::System.Data.DataColumn("value8bit", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalue8bit);
                this.columndata = new global::System.Data.DataColumn("data", typeof(global::System.Byte[]), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndata);
                this.columndataHex = new global::System.Data.DataColumn("dataHex", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndataHex);
            }

            public CII_ElementRow NewCII_ElementRow() {
                return ((CII_ElementRow)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new CII_ElementRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(CII_ElementRow);
            }
        }

        /// <summary>
        ///CII_Element 行を表します。
        ///</summary>
        public partial class CII_ElementRow : global::System.Data.DataRow {

            private CII_ElementDataTable tableCII_Element;

            internal CII_ElementRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableCII_Element = ((CII_ElementDataTable)(this.Table));
            }

            public int No {
                get { try { return ((int)(this[this.tableCII_Element.NoColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Element\' にある列 \'No\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Element.NoColumn] = value; }
            }

            public string Name {
                get { try { return ((string)(this[this.tableCII_Element.NameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Element\' にある列 \'Name\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Element.NameColumn] = value; }
            }

            public int Length {
                get { try { return ((int)(this[this.tableCII_Element.LengthColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Element\' にある列 \'Length\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Element.LengthColumn] = value; }
            }

            public string value8bit {
                get { try { return ((string)(this[this.tableCII_Element.value8bitColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Element\' にある列 \'value8bit\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Element.value8bitColumn] = value; }
            }

            public byte[] data {
                get { try { return ((byte[])(this[this.tableCII_Element.dataColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Element\' にある列 \'data\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Element.dataColumn] = value; }
            }

            public string dataHex {
                get { try { return ((string)(this[this.tableCII_Element.dataHexColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Element\' にある列 \'dataHex\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Element.dataHexColumn] = value; }
            }
        }

        /// <summary>
        ///CII_Message DataTable を表します。
        ///</summary>
        public partial class CII_MessageDataTable : global::System.Data.TypedTableBase<CII_MessageRow> {

            private global::System.Data.DataColumn columnNo;
            private global::System.Data.DataColumn columnTag;
            private global::System.Data.DataColumn columnTagName;
            private global::System.Data.DataColumn columnattribute;
            private global::System.Data.DataColumn columnLength;
            private global::System.Data.DataColumn columnMultiCount;
            private global::System.Data.DataColumn columnMultiLevel;
            private global::System.Data.DataColumn columnvalue;
            private global::System.Data.DataColumn columnKMType;
            private global::System.Data.DataColumn columnview;
            private global::System.Data.DataColumn columndata;
            private global::System.Data.DataColumn columndataHex;

            public CII_MessageDataTable() {
                this.TableName = "CII_Message";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn NoColumn { get { return this.columnNo; } }
            public global::System.Data.DataColumn TagColumn { get { return this.columnTag; } }
            public global::System.Data.DataColumn TagNameColumn { get { return this.columnTagName; } }
            public global::System.Data.DataColumn attributeColumn { get { return this.columnattribute; } }
            public global::System.Data.DataColumn LengthColumn { get { return this.columnLength; } }
            public global::System.Data.DataColumn MultiCountColumn { get { return this.columnMultiCount; } }
            public global::System.Data.DataColumn MultiLevelColumn { get { return this.columnMultiLevel; } }
            public global::System.Data.DataColumn valueColumn { get { return this.columnvalue; } }
            public global::System.Data.DataColumn KMTypeColumn { get { return this.columnKMType; } }
            public global::System.Data.DataColumn viewColumn { get { return this.columnview; } }
            public global::System.Data.DataColumn dataColumn { get { return this.columndata; } }
            public global::System.Data.DataColumn dataHexColumn { get { return this.columndataHex; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public CII_MessageRow this[int index] { get { return ((CII_MessageRow)(this.Rows[index])); } }

            public void AddCII_MessageRow(CII_MessageRow row) {
                this.Rows.Add(row);
            }

            public CII_MessageRow AddCII_MessageRow(int No, int Tag, string TagName, string attribute, int Length, int MultiCount, string MultiLevel, string value, string KMType, string view, byte[] data, string dataHex) {
                CII_MessageRow rowCII_MessageRow = ((CII_MessageRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { No, Tag, TagName, attribute, Length, MultiCount, MultiLevel, value, KMType, view, data, dataHex };
                rowCII_MessageRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowCII_MessageRow);
                return rowCII_MessageRow;
            }

            public override global::System.Data.DataTable Clone() {
                CII_MessageDataTable cln = ((CII_MessageDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new CII_MessageDataTable();
            }

            internal void InitVars() {
                this.columnNo = base.Columns["No"];
                this.columnTag = base.Columns["Tag"];
                this.columnTagName = base.Columns["TagName"];
                this.columnattribute = base.Columns["attribute"];
                this.columnLength = base.Columns["Length"];
                this.columnMultiCount = base.Columns["MultiCount"];
                this.columnMultiLevel = base.Columns["MultiLevel"];
                this.columnvalue = base.Columns["value"];
                this.columnKMType = base.Columns["KMType"];
                this.columnview = base.Columns["view"];
                this.columndata = base.Columns["data"];
                this.columndataHex = base.Columns["dataHex"];
            }

            private void InitClass() {
                this.columnNo = new global::System.Data.DataColumn("No", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNo);
                this.columnTag = new global::System.Data.DataColumn("Tag", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTag);
                this.columnTagName = new global::System.Data.DataColumn("TagName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnTagName);
                this.columnattribute = new global::System.Data.DataColumn("attribute", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnattribute);
                this.columnLength = new global::System.Data.DataColumn("Length", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLength);
                this.columnMultiCount = new global::System.Data.DataColumn("MultiCount", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMultiCount);
                this.columnMultiLevel = new global::System.Data.DataColumn("MultiLevel", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnMultiLevel);
                this.columnvalue = new global::System.Data.DataColumn("value", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalue);
                this.columnKMType = new global::System.Data.DataColumn("KMType", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnKMType);
                this.columnview = new global::System.Data.DataColumn("view", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnview);
                this.columndata = new global::System.Data.DataColumn("data", typeof(global::System.Byte[]), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndata);
                this.columndataHex = new global::System.Data.DataColumn("dataHex", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columndataHex);
            }

            public CII_MessageRow NewCII_MessageRow() {
                return ((CII_MessageRow)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new CII_MessageRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(CII_MessageRow);
            }
        }

        /// <summary>
        ///CII_Message 行を表します。
        ///</summary>
        public partial class CII_MessageRow : global::System.Data.DataRow {

            private CII_MessageDataTable tableCII_Message;

            internal CII_MessageRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableCII_Message = ((CII_MessageDataTable)(this.Table));
            }

            public int No {
                get { try { return ((int)(this[this.tableCII_Message.NoColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'No\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.NoColumn] = value; }
            }

            public int Tag {
                get { try { return ((int)(this[this.tableCII_Message.TagColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'Tag\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.TagColumn] = value; }
            }

            public string TagName {
                get { try { return ((string)(this[this.tableCII_Message.TagNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'TagName\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.TagNameColumn] = value; }
            }

            public string attribute {
                get { try { return ((string)(this[this.tableCII_Message.attributeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'attribute\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.attributeColumn] = value; }
            }

            public int Length {
                get { try { return ((int)(this[this.tableCII_Message.LengthColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'Length\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.LengthColumn] = value; }
            }

            public int MultiCount {
                get { try { return ((int)(this[this.tableCII_Message.MultiCountColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'MultiCount\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.MultiCountColumn] = value; }
            }

            public string MultiLevel {
                get { try { return ((string)(this[this.tableCII_Message.MultiLevelColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'MultiLevel\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.MultiLevelColumn] = value; }
            }

            public string value {
                get { try { return ((string)(this[this.tableCII_Message.valueColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'value\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.valueColumn] = value; }
            }

            public string KMType {
                get { try { return ((string)(this[this.tableCII_Message.KMTypeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'KMType\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.KMTypeColumn] = value; }
            }

            public string view {
                get { try { return ((string)(this[this.tableCII_Message.viewColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'view\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.viewColumn] = value; }
            }

            public byte[] data {
                get { try { return ((byte[])(this[this.tableCII_Message.dataColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'data\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.dataColumn] = value; }
            }

            public string dataHex {
                get { try { return ((string)(this[this.tableCII_Message.dataHexColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'CII_Message\' にある列 \'dataHex\' の値は DBNull です。", e); } }
                set { this[this.tableCII_Message.dataHexColumn] = value; }
            }
        }
    }
}

#pragma warning restore 1591
