// 型指定 DataSet VB6_Liquidation (デザイナー形式の手書き)。class_Share.class_VB6_Liquidation が使う db_lines だけを持つ。

#pragma warning disable 1591

namespace ValdaLor.DB {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlRootAttribute("VB6_Liquidation")]
    public partial class VB6_Liquidation : global::System.Data.DataSet {

        private db_linesDataTable tabledb_lines;

        public VB6_Liquidation() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.ComponentModel.Browsable(false)]
        public db_linesDataTable db_lines { get { return this.tabledb_lines; } }

        private void InitClass() {
            this.DataSetName = "VB6_Liquidation";
            this.EnforceConstraints = true;
            this.tabledb_lines = new db_linesDataTable();
            base.Tables.Add(this.tabledb_lines);
        }

        /// <summary>
        ///db_lines DataTable を表します。
        ///</summary>
        public partial class db_linesDataTable : global::System.Data.TypedTableBase<db_linesRow> {

            private global::System.Data.DataColumn columnファイル;
            private global::System.Data.DataColumn column行番号;
            private global::System.Data.DataColumn columnソース;
            private global::System.Data.DataColumn columnキーワード種別;
            private global::System.Data.DataColumn columnキーワード;
            private global::System.Data.DataColumn column有効参照数;
            private global::System.Data.DataColumn columnラインタイプ;

            public db_linesDataTable() {
                this.TableName = "db_lines";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn ファイルColumn { get { return this.columnファイル; } }
            public global::System.Data.DataColumn 行番号Column { get { return this.column行番号; } }
            public global::System.Data.DataColumn ソースColumn { get { return this.columnソース; } }
            public global::System.Data.DataColumn キーワード種別Column { get { return this.columnキーワード種別; } }
            public global::System.Data.DataColumn キーワードColumn { get { return this.columnキーワード; } }
            public global::System.Data.DataColumn 有効参照数Column { get { return this.column有効参照数; } }
            public global::System.Data.DataColumn ラインタイプColumn { get { return this.columnラインタイプ; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public db_linesRow this[int index] { get { return ((db_linesRow)(this.Rows[index])); } }

            public void Adddb_linesRow(db_linesRow row) {
                this.Rows.Add(row);
            }

            public db_linesRow Adddb_linesRow(string ファイル, int 行番号, string ソース, string キーワード種別, string キーワード, int 有効参照数, string ラインタイプ) {
                db_linesRow rowdb_linesRow = ((db_linesRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { ファイル, 行番号, ソース, キーワード種別, キーワード, 有効参照数, ラインタイプ };
                rowdb_linesRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowdb_linesRow);
                return rowdb_linesRow;
            }

            public override global::System.Data.DataTable Clone() {
                db_linesDataTable cln = ((db_linesDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new db_linesDataTable();
            }

            internal void InitVars() {
                this.columnファイル = base.Columns["ファイル"];
                this.column行番号 = base.Columns["行番号"];
                this.columnソース = base.Columns["ソース"];
                this.columnキーワード種別 = base.Columns["キーワード種別"];
                this.columnキーワード = base.Columns["キーワード"];
                this.column有効参照数 = base.Columns["有効参照数"];
                this.columnラインタイプ = base.Columns["ラインタイプ"];
            }

            private void InitClass() {
                this.columnファイル = new global::System.Data.DataColumn("ファイル", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnファイル);
                this.column行番号 = new global::System.Data.DataColumn("行番号", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column行番号);
                this.columnソース = new global::System.Data.DataColumn("ソース", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnソース);
                this.columnキーワード種別 = new global::System.Data.DataColumn("キーワード種別", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnキーワード種別);
                this.columnキーワード = new global::System.Data.DataColumn("キーワード", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnキーワード);
                this.column有効参照数 = new global::System.Data.DataColumn("有効参照数", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.column有効参照数);
                this.columnラインタイプ = new global::System.Data.DataColumn("ラインタイプ", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnラインタイプ);
            }

            public db_linesRow Newdb_linesRow() {
                return ((db_linesRow)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new db_linesRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(db_linesRow);
            }
        }

        /// <summary>
        ///db_lines 行を表します。
        ///</summary>
        public partial class db_linesRow : global::System.Data.DataRow {

            private db_linesDataTable tabledb_lines;

            internal db_linesRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tabledb_lines = ((db_linesDataTable)(this.Table));
            }

            public string ファイル {
                get { try { return ((string)(this[this.tabledb_lines.ファイルColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'db_lines\' にある列 \'ファイル\' の値は DBNull です。", e); } }
                set { this[this.tabledb_lines.ファイルColumn] = value; }
            }

            public int 行番号 {
                get { try { return ((int)(this[this.tabledb_lines.行番号Column])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'db_lines\' にある列 \'行番号\' の値は DBNull です。", e); } }
                set { this[this.tabledb_lines.行番号Column] = value; }
            }

            public string ソース {
                get { try { return ((string)(this[this.tabledb_lines.ソースColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'db_lines\' にある列 \'ソース\' の値は DBNull です。", e); } }
                set { this[this.tabledb_lines.ソースColumn] = value; }
            }

            public string キーワード種別 {
                get { try { return ((string)(this[this.tabledb_lines.キーワード種別Column])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'db_lines\' にある列 \'キーワード種別\' の値は DBNull です。", e); } }
                set { this[this.tabledb_lines.キーワード種別Column] = value; }
            }

            public string キーワード {
                get { try { return ((string)(this[this.tabledb_lines.キーワードColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'db_lines\' にある列 \'キーワード\' の値は DBNull です。", e); } }
                set { this[this.tabledb_lines.キーワードColumn] = value; }
            }

            public int 有効参照数 {
                get { try { return ((int)(this[this.tabledb_lines.有効参照数Column])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'db_lines\' にある列 \'有効参照数\' の値は DBNull です。", e); } }
                set { this[this.tabledb_lines.有効参照数Column] = value; }
            }

            public string ラインタイプ {
                get { try { return ((string)(this[this.tabledb_lines.ラインタイプColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'db_lines\' にある列 \'ラインタイプ\' の値は DBNull です。", e); } }
                set { this[this.tabledb_lines.ラインタイプColumn] = value; }
            }
        }
    }
}

#pragma warning restore 1591
