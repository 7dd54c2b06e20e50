// 型指定 DataSet dsAsn1 (デザイナー形式の手書き)。class_Asn1 / class_CINET が使う Asn1 テーブルだけを持つ。

#pragma warning disable 1591

namespace VALMEVIO.db {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlRootAttribute("dsAsn1")]
    public partial class dsAsn1 : global::System.Data.DataSet {

        private Asn1DataTable tableAsn1;

        public dsAsn1() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.ComponentModel.Browsable(false)]
        public Asn1DataTable Asn1 { get { return this.tableAsn1; } }

        private void InitClass() {
            this.DataSetName = "dsAsn1";
            this.EnforceConstraints = true;
            this.tableAsn1 = new Asn1DataTable();
            base.Tables.Add(this.tableAsn1);
        }

        /// <summary>
        ///Asn1 DataTable を表します。
        ///</summary>
        public partial class Asn1DataTable : global::System.Data.TypedTableBase<Asn1Row> {

            private global::System.Data.DataColumn columnNo;
            private global::System.Data.DataColumn columnHierarchy;
            private global::System.Data.DataColumn columnDataType;
            private global::System.Data.DataColumn columnData;
            private global::System.Data.DataColumn columnSubData;

            public Asn1DataTable() {
                this.TableName = "Asn1";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn NoColumn { get { return this.columnNo; } }
            public global::System.Data.DataColumn HierarchyColumn { get { return this.columnHierarchy; } }
            public global::System.Data.DataColumn DataTypeColumn { get { return this.columnDataType; } }
            public global::System.Data.DataColumn DataColumn { get { return this.columnData; } }
            public global::System.Data.DataColumn SubDataColumn { get { return this.columnSubData; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public Asn1Row this[int index] { get { return ((Asn1Row)(this.Rows[index])); } }

            public void AddAsn1Row(Asn1Row row) {
                this.Rows.Add(row);
            }

            public Asn1Row AddAsn1Row(int No, int Hierarchy, string DataType, object Data, string SubData) {
                Asn1Row rowAsn1Row = ((Asn1Row)(this.NewRow()));
                object[] columnValuesArray = new object[] { No, Hierarchy, DataType, Data, SubData };
                rowAsn1Row.ItemArray = columnValuesArray;
                this.Rows.Add(rowAsn1Row);
                return rowAsn1Row;
            }

            public override global::System.Data.DataTable Clone() {
                Asn1DataTable cln = ((Asn1DataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new Asn1DataTable();
            }

            internal void InitVars() {
                this.columnNo = base.Columns["No"];
                this.columnHierarchy = base.Columns["Hierarchy"];
                this.columnDataType = base.Columns["DataType"];
                this.columnData = base.Columns["Data"];
                this.columnSubData = base.Columns["SubData"];
            }

            private void InitClass() {
                this.columnNo = new global::System.Data.DataColumn("No", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNo);
                this.columnHierarchy = new global::System.Data.DataColumn("Hierarchy", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnHierarchy);
                this.columnDataType = new global::System.Data.DataColumn("DataType", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDataType);
                this.columnData = new global::System.Data.DataColumn("Data", typeof(global::System.Object), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnData);
                this.columnSubData = new global::System.Data.DataColumn("SubData", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnSubData);
            }

            public Asn1Row NewAsn1Row() {
                return ((Asn1Row)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new Asn1Row(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(Asn1Row);
            }
        }

        /// <summary>
        ///Asn1 行を表します。
        ///</summary>
        public partial class Asn1Row : global::System.Data.DataRow {

            private Asn1DataTable tableAsn1;

            internal Asn1Row(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableAsn1 = ((Asn1DataTable)(this.Table));
            }

            public int No {
                get { try { return ((int)(this[this.tableAsn1.NoColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'Asn1\' にある列 \'No\' の値は DBNull です。", e); } }
                set { this[this.tableAsn1.NoColumn] = value; }
            }

            public int Hierarchy {
                get { try { return ((int)(this[this.tableAsn1.HierarchyColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'Asn1\' にある列 \'Hierarchy\' の値は DBNull です。", e); } }
                set { this[this.tableAsn1.HierarchyColumn] = value; }
            }

            public string DataType {
                get { try { return ((string)(this[this.tableAsn1.DataTypeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'Asn1\' にある列 \'DataType\' の値は DBNull です。", e); } }
                set { this[this.tableAsn1.DataTypeColumn] = value; }
            }

            public object Data {
                get { try { return ((object)(this[this.tableAsn1.DataColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'Asn1\' にある列 \'Data\' の値は DBNull です。", e); } }
                set { this[this.tableAsn1.DataColumn] = value; }
            }

            public string SubData {
                get { return this.IsSubDataNull() ? null : ((string)(this[this.tableAsn1.SubDataColumn])); }
                set { this[this.tableAsn1.SubDataColumn] = value; }
            }

            public bool IsSubDataNull() {
                return this.IsNull(this.tableAsn1.SubDataColumn);
            }
        }
    }
}

#pragma warning restore 1591
