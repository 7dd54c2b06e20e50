// 型指定 DataSet MR のテーブル (デザイナー形式の手書き)。呼び出し側 (class_GalveVia_Aggregate.FileListsZipAndProcesses.cs) が使う列だけを持つ。

#pragma warning disable 1591

namespace VALMEVIO.db {
    
    
    // MR の型指定テーブル（ファイル一覧・フォルダ集計・TreeView）。DataSet 本体と Mail テーブルは別の partial にある。
    public partial class MR {

        /// <summary>
        ///FileList_LineCount DataTable を表します。
        ///</summary>
        public partial class FileList_LineCountDataTable : global::System.Data.TypedTableBase<FileList_LineCountRow> {

            /// <summary>
            /// Each field caches the DataColumn object that InitClass creates, so the typed
            /// accessors and row properties can index rows by column object instead of looking the
            /// column up by name on every read.
            /// </summary>
            private global::System.Data.DataColumn columnFullName;
            private global::System.Data.DataColumn columnDirectoryName;
            private global::System.Data.DataColumn columnRelativePath;
            private global::System.Data.DataColumn columnName;
            private global::System.Data.DataColumn columnExtension;
            private global::System.Data.DataColumn columnLastWriteTime;
            private global::System.Data.DataColumn columnLength;
            /// <summary>
            /// LineCount is the last of the eight columns, so it sits at index 7 in ItemArray; the
            /// positional value array in the AddFileList_LineCountRow overload relies on this
            /// order.
            /// </summary>
            private global::System.Data.DataColumn columnLineCount;

            /// <summary>
            /// The parameterless constructor is the only place the schema is built, and
            /// CreateInstance calls it again when a copy of the table is needed.
            /// </summary>
            public FileList_LineCountDataTable() {
                this.TableName = "FileList_LineCount";
                // InitClass runs between BeginInit and EndInit, the DataTable ISupportInitialize
                // pair, so all eight columns are added as one initialization step before any row
                // can exist.
                this.BeginInit();
                // The table name must be set before the columns are added; the same name also
                // appears in the StrongTypingException messages raised by the row getters.
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// These accessors return the cached fields unchanged; after Clone they are valid only
            /// because InitVars has re-read the fields from the clone's own column collection.
            /// </summary>
            public global::System.Data.DataColumn FullNameColumn { get { return this.columnFullName; } }
            public global::System.Data.DataColumn DirectoryNameColumn { get { return this.columnDirectoryName; } }
            public global::System.Data.DataColumn RelativePathColumn { get { return this.columnRelativePath; } }
            public global::System.Data.DataColumn NameColumn { get { return this.columnName; } }
            public global::System.Data.DataColumn ExtensionColumn { get { return this.columnExtension; } }
            public global::System.Data.DataColumn LastWriteTimeColumn { get { return this.columnLastWriteTime; } }
            public global::System.Data.DataColumn LengthColumn { get { return this.columnLength; } }
            public global::System.Data.DataColumn LineCountColumn { get { return this.columnLineCount; } }

            /// <summary>
            /// Browsable(false) hides Count from designer property grids. Rows.Count also includes
            /// rows marked Deleted until AcceptChanges removes them, so Count can be larger than
            /// the number of rows a user sees.
            /// </summary>
            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// The cast always succeeds for rows created by this table, because NewRowFromBuilder
            /// builds every row as a FileList_LineCountRow. An index outside 0 to Count-1 makes the
            /// Rows indexer throw.
            /// </summary>
            public FileList_LineCountRow this[int index] { get { return ((FileList_LineCountRow)(this.Rows[index])); } }

            /// <summary>
            /// The row must come from this table's NewFileList_LineCountRow or NewRow. Adding a row
            /// that belongs to another table, or adding the same row twice, makes Rows.Add throw
            /// ArgumentException.
            /// </summary>
            public void AddFileList_LineCountRow(FileList_LineCountRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Builds a new typed row, fills all eight columns in one assignment, appends it and
            /// returns it, so the caller gets a row that is already attached and in the Added
            /// state.
            /// </summary>
            public FileList_LineCountRow AddFileList_LineCountRow(string FullName, string DirectoryName, string RelativePath, string Name, string Extension, global::System.DateTime LastWriteTime, long Length, int LineCount) {
                FileList_LineCountRow rowFileList_LineCountRow = ((FileList_LineCountRow)(this.NewRow()));
                // The array order must match the column order in InitClass, because ItemArray
                // assigns values by position. For example, Length 2048 goes to index 6 and
                // LineCount 40 goes to index 7.
                object[] columnValuesArray = new object[] { FullName, DirectoryName, RelativePath, Name, Extension, LastWriteTime, Length, LineCount };
                // The ItemArray setter writes every column in a single edit. Because each
                // parameter already has its column's type, no conversion step can reorder or
                // reject the values.
                rowFileList_LineCountRow.ItemArray = columnValuesArray;
                // The row joins the table only here. Until this line it is detached, and a caller
                // of the other overload must add it explicitly.
                this.Rows.Add(rowFileList_LineCountRow);
                return rowFileList_LineCountRow;
            }

            /// <summary>
            /// The base Clone copies the schema but not the rows, and creates the new instance
            /// through CreateInstance. The result is a FileList_LineCountDataTable, so the cast
            /// holds.
            /// </summary>
            public override global::System.Data.DataTable Clone() {
                FileList_LineCountDataTable cln = ((FileList_LineCountDataTable)(base.Clone()));
                // The clone's column collection is rebuilt by the base copy, so the fields its
                // constructor set may no longer point at the columns it actually holds. InitVars
                // rebinds them by name.
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Returning the typed table, and not a plain DataTable, is what makes the cast in
            /// Clone valid and keeps copies producing typed rows.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() {
                return new FileList_LineCountDataTable();
            }

            /// <summary>
            /// Looks up each column by name. If a name here differs from the one used in InitClass,
            /// the indexer returns null for it, and after a Clone the matching accessor and row
            /// property stop working.
            /// </summary>
            internal void InitVars() {
                this.columnFullName = base.Columns["FullName"];
                this.columnDirectoryName = base.Columns["DirectoryName"];
                this.columnRelativePath = base.Columns["RelativePath"];
                this.columnName = base.Columns["Name"];
                this.columnExtension = base.Columns["Extension"];
                this.columnLastWriteTime = base.Columns["LastWriteTime"];
                this.columnLength = base.Columns["Length"];
                this.columnLineCount = base.Columns["LineCount"];
            }

            /// <summary>
            /// The eight columns are created in the order FullName, DirectoryName, RelativePath,
            /// Name, Extension, LastWriteTime, Length, LineCount; this order defines the ItemArray
            /// positions used by AddFileList_LineCountRow.
            /// </summary>
            private void InitClass() {
                this.columnFullName = new global::System.Data.DataColumn("FullName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFullName);
                this.columnDirectoryName = new global::System.Data.DataColumn("DirectoryName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDirectoryName);
                this.columnRelativePath = new global::System.Data.DataColumn("RelativePath", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnRelativePath);
                this.columnName = new global::System.Data.DataColumn("Name", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnExtension = new global::System.Data.DataColumn("Extension", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExtension);
                this.columnLastWriteTime = new global::System.Data.DataColumn("LastWriteTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWriteTime);
                // Length is Int64 in this table, so it holds the long passed to
                // AddFileList_LineCountRow without narrowing.
                this.columnLength = new global::System.Data.DataColumn("Length", typeof(global::System.Int64), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLength);
                // LineCount is Int32, so a count must fit in int before it reaches this column.
                this.columnLineCount = new global::System.Data.DataColumn("LineCount", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLineCount);
            }

            /// <summary>
            /// Returns a detached typed row. It has the table's schema but is not in Rows until it
            /// is passed to AddFileList_LineCountRow(row).
            /// </summary>
            public FileList_LineCountRow NewFileList_LineCountRow() {
                return ((FileList_LineCountRow)(this.NewRow()));
            }

            /// <summary>
            /// DataTable.NewRow calls this hook, so every row the table creates, whether through
            /// NewRow, the typed overloads or a load, is a FileList_LineCountRow.
            /// </summary>
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new FileList_LineCountRow(builder);
            }

            /// <summary>
            /// Reports the typed row class to the base DataTable, which uses it when it builds row
            /// arrays, so arrays it returns can hold FileList_LineCountRow elements.
            /// </summary>
            protected override global::System.Type GetRowType() {
                return typeof(FileList_LineCountRow);
            }
        }

        /// <summary>
        ///FileList_LineCount 行を表します。
        ///</summary>
        public partial class FileList_LineCountRow : global::System.Data.DataRow {

            /// <summary>
            /// Set once in the constructor. Every property reads its column object through this
            /// reference instead of casting Table again.
            /// </summary>
            private FileList_LineCountDataTable tableFileList_LineCount;

            /// <summary>
            /// Only the DataRowBuilder path can construct rows, which is internal, so rows of this
            /// type come from the table's NewRowFromBuilder and always belong to a
            /// FileList_LineCountDataTable.
            /// </summary>
            internal FileList_LineCountRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableFileList_LineCount = ((FileList_LineCountDataTable)(this.Table));
            }

            /// <summary>
            /// Each getter casts the stored object to the column's CLR type. A DBNull value fails
            /// that cast, and the InvalidCastException is rethrown as StrongTypingException with a
            /// message naming the table and column.
            /// </summary>
            public string FullName {
                // Reading a row marked Deleted fails inside the indexer before the cast, so that
                // error passes through unwrapped and is not turned into StrongTypingException.
                get { try { return ((string)(this[this.tableFileList_LineCount.FullNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'FullName\' の値は DBNull です。", e); } }
                // Setters write through the column indexer, so the value goes through DataRow's
                // type checks and row-state tracking like any untyped assignment.
                set { this[this.tableFileList_LineCount.FullNameColumn] = value; }
            }

            public string DirectoryName {
                get { try { return ((string)(this[this.tableFileList_LineCount.DirectoryNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'DirectoryName\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_LineCount.DirectoryNameColumn] = value; }
            }

            public string RelativePath {
                get { try { return ((string)(this[this.tableFileList_LineCount.RelativePathColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'RelativePath\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_LineCount.RelativePathColumn] = value; }
            }

            public string Name {
                get { try { return ((string)(this[this.tableFileList_LineCount.NameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'Name\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_LineCount.NameColumn] = value; }
            }

            public string Extension {
                get { try { return ((string)(this[this.tableFileList_LineCount.ExtensionColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'Extension\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_LineCount.ExtensionColumn] = value; }
            }

            /// <summary>
            /// A row added with every column set returns the stored DateTime here; only a row whose
            /// LastWriteTime was never set, or was cleared to DBNull, throws.
            /// </summary>
            public global::System.DateTime LastWriteTime {
                get { try { return ((global::System.DateTime)(this[this.tableFileList_LineCount.LastWriteTimeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'LastWriteTime\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_LineCount.LastWriteTimeColumn] = value; }
            }

            /// <summary>
            /// The long cast matches the Int64 column created in InitClass; if the column type
            /// changed, this unboxing cast would throw and be reported as DBNull.
            /// </summary>
            public long Length {
                get { try { return ((long)(this[this.tableFileList_LineCount.LengthColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'Length\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_LineCount.LengthColumn] = value; }
            }

            /// <summary>
            /// The getter unboxes to int. Any value stored in the column is Int32 because DataRow
            /// converts assignments to the column type.
            /// </summary>
            public int LineCount {
                get { try { return ((int)(this[this.tableFileList_LineCount.LineCountColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_LineCount\' にある列 \'LineCount\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_LineCount.LineCountColumn] = value; }
            }
        }

        /// <summary>
        ///TopDirectoryList DataTable を表します。
        ///</summary>
        public partial class TopDirectoryListDataTable : global::System.Data.TypedTableBase<TopDirectoryListRow> {

            /// <summary>
            /// Six cached columns: one DirectoryName string, three Int64 file-size columns and two
            /// Int32 count columns, in the same order as InitClass.
            /// </summary>
            private global::System.Data.DataColumn columnDirectoryName;
            /// <summary>
            /// InFileSize_Total, InFileSize_Max and InFileSize_Min are separate stored values.
            /// Nothing here computes them or checks that Min is at most Max; the caller supplies
            /// all three.
            /// </summary>
            private global::System.Data.DataColumn columnInFileSize_Total;
            private global::System.Data.DataColumn columnInFileSize_Max;
            private global::System.Data.DataColumn columnInFileSize_Min;
            private global::System.Data.DataColumn columnInDirectoryCount;
            private global::System.Data.DataColumn columnInFileCount;

            /// <summary>
            /// Same construction pattern as the other tables: set the name, then build the six
            /// columns inside BeginInit and EndInit.
            /// </summary>
            public TopDirectoryListDataTable() {
                this.TableName = "TopDirectoryList";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// The returned column objects are the ones rows are indexed by. They stay valid across
            /// Clone only because InitVars rebinds them.
            /// </summary>
            public global::System.Data.DataColumn DirectoryNameColumn { get { return this.columnDirectoryName; } }
            public global::System.Data.DataColumn InFileSize_TotalColumn { get { return this.columnInFileSize_Total; } }
            public global::System.Data.DataColumn InFileSize_MaxColumn { get { return this.columnInFileSize_Max; } }
            public global::System.Data.DataColumn InFileSize_MinColumn { get { return this.columnInFileSize_Min; } }
            public global::System.Data.DataColumn InDirectoryCountColumn { get { return this.columnInDirectoryCount; } }
            public global::System.Data.DataColumn InFileCountColumn { get { return this.columnInFileCount; } }

            /// <summary>
            /// Counts every entry in Rows, including rows marked Deleted but not yet accepted.
            /// </summary>
            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts to TopDirectoryListRow. This holds because NewRowFromBuilder creates only that
            /// type for this table.
            /// </summary>
            public TopDirectoryListRow this[int index] { get { return ((TopDirectoryListRow)(this.Rows[index])); } }

            /// <summary>
            /// Accepts only a detached row created by this table; a row that already belongs to a
            /// table makes Rows.Add throw.
            /// </summary>
            public void AddTopDirectoryListRow(TopDirectoryListRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// The values land by position. For example, ("x", 5000, 3000, 200, 2, 4) stores Total
            /// 5000 at index 1, Max 3000 at 2, Min 200 at 3, InDirectoryCount 2 at 4 and
            /// InFileCount 4 at 5.
            /// </summary>
            public TopDirectoryListRow AddTopDirectoryListRow(string DirectoryName, long InFileSize_Total, long InFileSize_Max, long InFileSize_Min, int InDirectoryCount, int InFileCount) {
                TopDirectoryListRow rowTopDirectoryListRow = ((TopDirectoryListRow)(this.NewRow()));
                // The parameter order Total, Max, Min must match InitClass; swapping two long
                // arguments compiles cleanly but stores each size in the wrong column.
                object[] columnValuesArray = new object[] { DirectoryName, InFileSize_Total, InFileSize_Max, InFileSize_Min, InDirectoryCount, InFileCount };
                rowTopDirectoryListRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowTopDirectoryListRow);
                return rowTopDirectoryListRow;
            }

            /// <summary>
            /// Copies only the schema, then calls InitVars so the six fields refer to the clone's
            /// own columns.
            /// </summary>
            public override global::System.Data.DataTable Clone() {
                TopDirectoryListDataTable cln = ((TopDirectoryListDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Ensures the base Clone and other internal copies produce a
            /// TopDirectoryListDataTable, not a plain DataTable.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() {
                return new TopDirectoryListDataTable();
            }

            /// <summary>
            /// Rebinds the six fields by name after a Clone. A renamed column would leave its field
            /// null here.
            /// </summary>
            internal void InitVars() {
                this.columnDirectoryName = base.Columns["DirectoryName"];
                this.columnInFileSize_Total = base.Columns["InFileSize_Total"];
                this.columnInFileSize_Max = base.Columns["InFileSize_Max"];
                this.columnInFileSize_Min = base.Columns["InFileSize_Min"];
                this.columnInDirectoryCount = base.Columns["InDirectoryCount"];
                this.columnInFileCount = base.Columns["InFileCount"];
            }

            /// <summary>
            /// Column order here fixes the ItemArray layout: DirectoryName at 0, the three sizes at
            /// 1 to 3, then InDirectoryCount at 4 and InFileCount at 5.
            /// </summary>
            private void InitClass() {
                this.columnDirectoryName = new global::System.Data.DataColumn("DirectoryName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDirectoryName);
                // The three size columns are Int64, so totals that exceed int range are stored
                // without overflow once computed as long.
                this.columnInFileSize_Total = new global::System.Data.DataColumn("InFileSize_Total", typeof(global::System.Int64), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnInFileSize_Total);
                this.columnInFileSize_Max = new global::System.Data.DataColumn("InFileSize_Max", typeof(global::System.Int64), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnInFileSize_Max);
                this.columnInFileSize_Min = new global::System.Data.DataColumn("InFileSize_Min", typeof(global::System.Int64), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnInFileSize_Min);
                // The two count columns are Int32, unlike the sizes, so counts must fit in int.
                this.columnInDirectoryCount = new global::System.Data.DataColumn("InDirectoryCount", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnInDirectoryCount);
                this.columnInFileCount = new global::System.Data.DataColumn("InFileCount", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnInFileCount);
            }

            /// <summary>
            /// Gives a detached row that must be added with AddTopDirectoryListRow(row) before it
            /// appears in Rows.
            /// </summary>
            public TopDirectoryListRow NewTopDirectoryListRow() {
                return ((TopDirectoryListRow)(this.NewRow()));
            }

            /// <summary>
            /// Called by NewRow, so every row of this table is a TopDirectoryListRow and the casts
            /// elsewhere in the class succeed.
            /// </summary>
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new TopDirectoryListRow(builder);
            }

            /// <summary>
            /// Lets the base DataTable build arrays of TopDirectoryListRow when it returns several
            /// rows.
            /// </summary>
            protected override global::System.Type GetRowType() {
                return typeof(TopDirectoryListRow);
            }
        }

        /// <summary>
        ///TopDirectoryList 行を表します。
        ///</summary>
        public partial class TopDirectoryListRow : global::System.Data.DataRow {

            /// <summary>
            /// Cached typed owner table; the property accessors reach their columns through it.
            /// </summary>
            private TopDirectoryListDataTable tableTopDirectoryList;

            /// <summary>
            /// The constructor is internal and takes a builder, so rows are only created through
            /// the table's NewRowFromBuilder.
            /// </summary>
            internal TopDirectoryListRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableTopDirectoryList = ((TopDirectoryListDataTable)(this.Table));
            }

            /// <summary>
            /// Throws StrongTypingException when DirectoryName holds DBNull, which is the state of
            /// a row created by NewTopDirectoryListRow until the column is assigned.
            /// </summary>
            public string DirectoryName {
                get { try { return ((string)(this[this.tableTopDirectoryList.DirectoryNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'TopDirectoryList\' にある列 \'DirectoryName\' の値は DBNull です。", e); } }
                set { this[this.tableTopDirectoryList.DirectoryNameColumn] = value; }
            }

            /// <summary>
            /// Unboxes the Int64 total. A freshly created row whose total was never set throws
            /// instead of returning 0.
            /// </summary>
            public long InFileSize_Total {
                get { try { return ((long)(this[this.tableTopDirectoryList.InFileSize_TotalColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'TopDirectoryList\' にある列 \'InFileSize_Total\' の値は DBNull です。", e); } }
                set { this[this.tableTopDirectoryList.InFileSize_TotalColumn] = value; }
            }

            /// <summary>
            /// The Max and Min getters behave the same way; both throw on DBNull rather than
            /// returning a default.
            /// </summary>
            public long InFileSize_Max {
                get { try { return ((long)(this[this.tableTopDirectoryList.InFileSize_MaxColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'TopDirectoryList\' にある列 \'InFileSize_Max\' の値は DBNull です。", e); } }
                set { this[this.tableTopDirectoryList.InFileSize_MaxColumn] = value; }
            }

            /// <summary>
            /// Min is read as stored. When a directory has no files, the value is whatever the
            /// caller wrote, since this class assigns nothing itself.
            /// </summary>
            public long InFileSize_Min {
                get { try { return ((long)(this[this.tableTopDirectoryList.InFileSize_MinColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'TopDirectoryList\' にある列 \'InFileSize_Min\' の値は DBNull です。", e); } }
                set { this[this.tableTopDirectoryList.InFileSize_MinColumn] = value; }
            }

            /// <summary>
            /// InDirectoryCount unboxes as int, matching the Int32 column.
            /// </summary>
            public int InDirectoryCount {
                get { try { return ((int)(this[this.tableTopDirectoryList.InDirectoryCountColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'TopDirectoryList\' にある列 \'InDirectoryCount\' の値は DBNull です。", e); } }
                set { this[this.tableTopDirectoryList.InDirectoryCountColumn] = value; }
            }

            /// <summary>
            /// InFileCount is the last column, at ItemArray index 5, and throws
            /// StrongTypingException while unset.
            /// </summary>
            public int InFileCount {
                get { try { return ((int)(this[this.tableTopDirectoryList.InFileCountColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'TopDirectoryList\' にある列 \'InFileCount\' の値は DBNull です。", e); } }
                set { this[this.tableTopDirectoryList.InFileCountColumn] = value; }
            }
        }

        /// <summary>
        ///FileList_Info DataTable を表します。
        ///</summary>
        public partial class FileList_InfoDataTable : global::System.Data.TypedTableBase<FileList_InfoRow> {

            /// <summary>
            /// Twenty-three cached columns, one per field below, in the same order as InitClass and
            /// the AddFileList_InfoRow parameter list.
            /// </summary>
            private global::System.Data.DataColumn columnFullName;
            /// <summary>
            /// FullName_Len and FullName_LenB are independent Int32 values supplied by the caller;
            /// nothing here derives them from FullName.
            /// </summary>
            private global::System.Data.DataColumn columnFullName_Len;
            private global::System.Data.DataColumn columnFullName_LenB;
            private global::System.Data.DataColumn columnFullName_Cut;
            private global::System.Data.DataColumn columnFullName_CutTop;
            private global::System.Data.DataColumn columnDirectoryName;
            private global::System.Data.DataColumn columnFolderName;
            private global::System.Data.DataColumn columnName;
            private global::System.Data.DataColumn columnWithoutExtension;
            private global::System.Data.DataColumn columnExtension;
            private global::System.Data.DataColumn columnCreationTime;
            private global::System.Data.DataColumn columnLastWriteTime;
            private global::System.Data.DataColumn columnLength;
            /// <summary>
            /// Length and LengthB are both Int32 columns in this table, unlike the Int64 Length
            /// column of FileList_LineCount.
            /// </summary>
            private global::System.Data.DataColumn columnLengthB;
            private global::System.Data.DataColumn columnCRLF;
            private global::System.Data.DataColumn columnFileVersion;
            private global::System.Data.DataColumn columnFileDescription;
            private global::System.Data.DataColumn columnLegalCopyright;
            private global::System.Data.DataColumn columnCompanyName;
            private global::System.Data.DataColumn columnLegalTrademarks;
            private global::System.Data.DataColumn columnComments;
            private global::System.Data.DataColumn columnProductName;
            private global::System.Data.DataColumn columnProductVersion;

            /// <summary>
            /// Builds the full 23-column schema once, inside BeginInit and EndInit.
            /// </summary>
            public FileList_InfoDataTable() {
                this.TableName = "FileList_Info";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// Returns the cached columns. Every row property indexes through these, so they must
            /// be rebound whenever the column set is rebuilt.
            /// </summary>
            public global::System.Data.DataColumn FullNameColumn { get { return this.columnFullName; } }
            public global::System.Data.DataColumn FullName_LenColumn { get { return this.columnFullName_Len; } }
            public global::System.Data.DataColumn FullName_LenBColumn { get { return this.columnFullName_LenB; } }
            public global::System.Data.DataColumn FullName_CutColumn { get { return this.columnFullName_Cut; } }
            public global::System.Data.DataColumn FullName_CutTopColumn { get { return this.columnFullName_CutTop; } }
            public global::System.Data.DataColumn DirectoryNameColumn { get { return this.columnDirectoryName; } }
            public global::System.Data.DataColumn FolderNameColumn { get { return this.columnFolderName; } }
            public global::System.Data.DataColumn NameColumn { get { return this.columnName; } }
            public global::System.Data.DataColumn WithoutExtensionColumn { get { return this.columnWithoutExtension; } }
            public global::System.Data.DataColumn ExtensionColumn { get { return this.columnExtension; } }
            public global::System.Data.DataColumn CreationTimeColumn { get { return this.columnCreationTime; } }
            public global::System.Data.DataColumn LastWriteTimeColumn { get { return this.columnLastWriteTime; } }
            public global::System.Data.DataColumn LengthColumn { get { return this.columnLength; } }
            public global::System.Data.DataColumn LengthBColumn { get { return this.columnLengthB; } }
            public global::System.Data.DataColumn CRLFColumn { get { return this.columnCRLF; } }
            public global::System.Data.DataColumn FileVersionColumn { get { return this.columnFileVersion; } }
            public global::System.Data.DataColumn FileDescriptionColumn { get { return this.columnFileDescription; } }
            public global::System.Data.DataColumn LegalCopyrightColumn { get { return this.columnLegalCopyright; } }
            public global::System.Data.DataColumn CompanyNameColumn { get { return this.columnCompanyName; } }
            public global::System.Data.DataColumn LegalTrademarksColumn { get { return this.columnLegalTrademarks; } }
            public global::System.Data.DataColumn CommentsColumn { get { return this.columnComments; } }
            public global::System.Data.DataColumn ProductNameColumn { get { return this.columnProductName; } }
            public global::System.Data.DataColumn ProductVersionColumn { get { return this.columnProductVersion; } }

            /// <summary>
            /// Counts all rows in Rows, including rows marked Deleted but not yet accepted.
            /// </summary>
            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// The cast relies on NewRowFromBuilder; an index outside 0 to Count-1 throws from the
            /// Rows indexer.
            /// </summary>
            public FileList_InfoRow this[int index] { get { return ((FileList_InfoRow)(this.Rows[index])); } }

            /// <summary>
            /// Only detached rows created by this table can be added; a row already in a table
            /// makes Rows.Add throw.
            /// </summary>
            public void AddFileList_InfoRow(FileList_InfoRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Takes all 23 column values positionally. Because many parameters share the type
            /// string or int, an argument swapped by mistake compiles and silently lands in the
            /// wrong column.
            /// </summary>
            public FileList_InfoRow AddFileList_InfoRow(string FullName, int FullName_Len, int FullName_LenB, string FullName_Cut, string FullName_CutTop, string DirectoryName, string FolderName, string Name, string WithoutExtension, string Extension, global::System.DateTime CreationTime, global::System.DateTime LastWriteTime, int Length, int LengthB, int CRLF, string FileVersion, string FileDescription, string LegalCopyright, string CompanyName, string LegalTrademarks, string Comments, string ProductName, string ProductVersion) {
                FileList_InfoRow rowFileList_InfoRow = ((FileList_InfoRow)(this.NewRow()));
                // The array follows InitClass order, so CreationTime is at index 10, LastWriteTime
                // at 11, Length at 12, LengthB at 13 and CRLF at 14; the version-resource strings
                // fill indices 15 to 22.
                object[] columnValuesArray = new object[] { FullName, FullName_Len, FullName_LenB, FullName_Cut, FullName_CutTop, DirectoryName, FolderName, Name, WithoutExtension, Extension, CreationTime, LastWriteTime, Length, LengthB, CRLF, FileVersion, FileDescription, LegalCopyright, CompanyName, LegalTrademarks, Comments, ProductName, ProductVersion };
                rowFileList_InfoRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowFileList_InfoRow);
                return rowFileList_InfoRow;
            }

            /// <summary>
            /// Copies the schema without rows, then rebinds all 23 fields through InitVars.
            /// </summary>
            public override global::System.Data.DataTable Clone() {
                FileList_InfoDataTable cln = ((FileList_InfoDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Makes the base copy create a FileList_InfoDataTable so the cast in Clone holds.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() {
                return new FileList_InfoDataTable();
            }

            /// <summary>
            /// Rebinds each of the 23 fields by column name. Each string here must match the name
            /// used in InitClass, or the field becomes null after Clone.
            /// </summary>
            internal void InitVars() {
                this.columnFullName = base.Columns["FullName"];
                this.columnFullName_Len = base.Columns["FullName_Len"];
                this.columnFullName_LenB = base.Columns["FullName_LenB"];
                this.columnFullName_Cut = base.Columns["FullName_Cut"];
                this.columnFullName_CutTop = base.Columns["FullName_CutTop"];
                this.columnDirectoryName = base.Columns["DirectoryName"];
                this.columnFolderName = base.Columns["FolderName"];
                this.columnName = base.Columns["Name"];
                this.columnWithoutExtension = base.Columns["WithoutExtension"];
                this.columnExtension = base.Columns["Extension"];
                this.columnCreationTime = base.Columns["CreationTime"];
                this.columnLastWriteTime = base.Columns["LastWriteTime"];
                this.columnLength = base.Columns["Length"];
                this.columnLengthB = base.Columns["LengthB"];
                this.columnCRLF = base.Columns["CRLF"];
                this.columnFileVersion = base.Columns["FileVersion"];
                this.columnFileDescription = base.Columns["FileDescription"];
                this.columnLegalCopyright = base.Columns["LegalCopyright"];
                this.columnCompanyName = base.Columns["CompanyName"];
                this.columnLegalTrademarks = base.Columns["LegalTrademarks"];
                this.columnComments = base.Columns["Comments"];
                this.columnProductName = base.Columns["ProductName"];
                this.columnProductVersion = base.Columns["ProductVersion"];
            }

            /// <summary>
            /// Creates the 23 columns in one fixed order. Adding, removing or reordering a column
            /// also requires the same change in InitVars, the field list and the
            /// AddFileList_InfoRow value array.
            /// </summary>
            private void InitClass() {
                this.columnFullName = new global::System.Data.DataColumn("FullName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFullName);
                this.columnFullName_Len = new global::System.Data.DataColumn("FullName_Len", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFullName_Len);
                this.columnFullName_LenB = new global::System.Data.DataColumn("FullName_LenB", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFullName_LenB);
                this.columnFullName_Cut = new global::System.Data.DataColumn("FullName_Cut", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFullName_Cut);
                this.columnFullName_CutTop = new global::System.Data.DataColumn("FullName_CutTop", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFullName_CutTop);
                this.columnDirectoryName = new global::System.Data.DataColumn("DirectoryName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnDirectoryName);
                this.columnFolderName = new global::System.Data.DataColumn("FolderName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFolderName);
                this.columnName = new global::System.Data.DataColumn("Name", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnName);
                this.columnWithoutExtension = new global::System.Data.DataColumn("WithoutExtension", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnWithoutExtension);
                this.columnExtension = new global::System.Data.DataColumn("Extension", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnExtension);
                // CreationTime and LastWriteTime are DateTime columns and take the DateTime
                // parameters without conversion.
                this.columnCreationTime = new global::System.Data.DataColumn("CreationTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCreationTime);
                this.columnLastWriteTime = new global::System.Data.DataColumn("LastWriteTime", typeof(global::System.DateTime), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLastWriteTime);
                // Length is Int32 here, so only sizes up to 2147483647 can be passed through the
                // int parameter.
                this.columnLength = new global::System.Data.DataColumn("Length", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLength);
                // LengthB shares Length's Int32 range; the value is taken as given.
                this.columnLengthB = new global::System.Data.DataColumn("LengthB", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLengthB);
                // CRLF is an Int32 column filled only by what the caller passes.
                this.columnCRLF = new global::System.Data.DataColumn("CRLF", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCRLF);
                // The remaining seven columns, from FileVersion to ProductVersion, are strings
                // that the caller passes.
                this.columnFileVersion = new global::System.Data.DataColumn("FileVersion", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFileVersion);
                this.columnFileDescription = new global::System.Data.DataColumn("FileDescription", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFileDescription);
                this.columnLegalCopyright = new global::System.Data.DataColumn("LegalCopyright", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLegalCopyright);
                this.columnCompanyName = new global::System.Data.DataColumn("CompanyName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnCompanyName);
                this.columnLegalTrademarks = new global::System.Data.DataColumn("LegalTrademarks", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLegalTrademarks);
                this.columnComments = new global::System.Data.DataColumn("Comments", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnComments);
                this.columnProductName = new global::System.Data.DataColumn("ProductName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnProductName);
                this.columnProductVersion = new global::System.Data.DataColumn("ProductVersion", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnProductVersion);
            }

            /// <summary>
            /// Returns a detached row whose 23 columns are all DBNull until assigned, so any getter
            /// read before then throws StrongTypingException.
            /// </summary>
            public FileList_InfoRow NewFileList_InfoRow() {
                return ((FileList_InfoRow)(this.NewRow()));
            }

            /// <summary>
            /// Called by NewRow; every row of this table is therefore a FileList_InfoRow.
            /// </summary>
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new FileList_InfoRow(builder);
            }

            /// <summary>
            /// Lets the base DataTable build arrays of FileList_InfoRow when it returns several
            /// rows.
            /// </summary>
            protected override global::System.Type GetRowType() {
                return typeof(FileList_InfoRow);
            }
        }

        /// <summary>
        ///FileList_Info 行を表します。
        ///</summary>
        public partial class FileList_InfoRow : global::System.Data.DataRow {

            /// <summary>
            /// Typed owner reference set once at construction, used by every property to find its
            /// column.
            /// </summary>
            private FileList_InfoDataTable tableFileList_Info;

            /// <summary>
            /// The constructor is internal, so only this table's NewRowFromBuilder creates these
            /// rows.
            /// </summary>
            internal FileList_InfoRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tableFileList_Info = ((FileList_InfoDataTable)(this.Table));
            }

            /// <summary>
            /// Like every getter in this class, it turns the InvalidCastException from a DBNull
            /// value into StrongTypingException naming FileList_Info and the column.
            /// </summary>
            public string FullName {
                get { try { return ((string)(this[this.tableFileList_Info.FullNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FullName\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FullNameColumn] = value; }
            }

            /// <summary>
            /// Unboxes to int, matching the Int32 FullName_Len column.
            /// </summary>
            public int FullName_Len {
                get { try { return ((int)(this[this.tableFileList_Info.FullName_LenColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FullName_Len\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FullName_LenColumn] = value; }
            }

            /// <summary>
            /// FullName_LenB is read as stored; its value comes entirely from the caller.
            /// </summary>
            public int FullName_LenB {
                get { try { return ((int)(this[this.tableFileList_Info.FullName_LenBColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FullName_LenB\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FullName_LenBColumn] = value; }
            }

            /// <summary>
            /// FullName_Cut and FullName_CutTop are plain stored strings; no trimming happens in
            /// this class.
            /// </summary>
            public string FullName_Cut {
                get { try { return ((string)(this[this.tableFileList_Info.FullName_CutColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FullName_Cut\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FullName_CutColumn] = value; }
            }

            public string FullName_CutTop {
                get { try { return ((string)(this[this.tableFileList_Info.FullName_CutTopColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FullName_CutTop\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FullName_CutTopColumn] = value; }
            }

            public string DirectoryName {
                get { try { return ((string)(this[this.tableFileList_Info.DirectoryNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'DirectoryName\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.DirectoryNameColumn] = value; }
            }

            public string FolderName {
                get { try { return ((string)(this[this.tableFileList_Info.FolderNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FolderName\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FolderNameColumn] = value; }
            }

            public string Name {
                get { try { return ((string)(this[this.tableFileList_Info.NameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'Name\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.NameColumn] = value; }
            }

            public string WithoutExtension {
                get { try { return ((string)(this[this.tableFileList_Info.WithoutExtensionColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'WithoutExtension\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.WithoutExtensionColumn] = value; }
            }

            public string Extension {
                get { try { return ((string)(this[this.tableFileList_Info.ExtensionColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'Extension\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.ExtensionColumn] = value; }
            }

            /// <summary>
            /// Returns the stored DateTime unchanged; this class applies no time-zone conversion.
            /// </summary>
            public global::System.DateTime CreationTime {
                get { try { return ((global::System.DateTime)(this[this.tableFileList_Info.CreationTimeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'CreationTime\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.CreationTimeColumn] = value; }
            }

            public global::System.DateTime LastWriteTime {
                get { try { return ((global::System.DateTime)(this[this.tableFileList_Info.LastWriteTimeColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'LastWriteTime\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.LastWriteTimeColumn] = value; }
            }

            /// <summary>
            /// The int cast matches this table's Int32 Length column; it is not interchangeable
            /// with the long Length of FileList_LineCountRow.
            /// </summary>
            public int Length {
                get { try { return ((int)(this[this.tableFileList_Info.LengthColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'Length\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.LengthColumn] = value; }
            }

            public int LengthB {
                get { try { return ((int)(this[this.tableFileList_Info.LengthBColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'LengthB\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.LengthBColumn] = value; }
            }

            /// <summary>
            /// Reads the Int32 CRLF value and throws while the column holds DBNull.
            /// </summary>
            public int CRLF {
                get { try { return ((int)(this[this.tableFileList_Info.CRLFColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'CRLF\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.CRLFColumn] = value; }
            }

            /// <summary>
            /// The version-resource string getters have no empty-string fallback; an unset column
            /// throws rather than returning "".
            /// </summary>
            public string FileVersion {
                get { try { return ((string)(this[this.tableFileList_Info.FileVersionColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FileVersion\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FileVersionColumn] = value; }
            }

            public string FileDescription {
                get { try { return ((string)(this[this.tableFileList_Info.FileDescriptionColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'FileDescription\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.FileDescriptionColumn] = value; }
            }

            public string LegalCopyright {
                get { try { return ((string)(this[this.tableFileList_Info.LegalCopyrightColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'LegalCopyright\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.LegalCopyrightColumn] = value; }
            }

            public string CompanyName {
                get { try { return ((string)(this[this.tableFileList_Info.CompanyNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'CompanyName\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.CompanyNameColumn] = value; }
            }

            public string LegalTrademarks {
                get { try { return ((string)(this[this.tableFileList_Info.LegalTrademarksColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'LegalTrademarks\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.LegalTrademarksColumn] = value; }
            }

            public string Comments {
                get { try { return ((string)(this[this.tableFileList_Info.CommentsColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'Comments\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.CommentsColumn] = value; }
            }

            public string ProductName {
                get { try { return ((string)(this[this.tableFileList_Info.ProductNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'ProductName\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.ProductNameColumn] = value; }
            }

            /// <summary>
            /// ProductVersion is the last column, at ItemArray index 22.
            /// </summary>
            public string ProductVersion {
                get { try { return ((string)(this[this.tableFileList_Info.ProductVersionColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'FileList_Info\' にある列 \'ProductVersion\' の値は DBNull です。", e); } }
                set { this[this.tableFileList_Info.ProductVersionColumn] = value; }
            }
        }

        /// <summary>
        ///tvNodes DataTable を表します。
        ///</summary>
        public partial class tvNodesDataTable : global::System.Data.TypedTableBase<tvNodesRow> {

            /// <summary>
            /// Seven cached columns for the tvNodes table, in the same order as InitClass and the
            /// AddtvNodesRow parameters.
            /// </summary>
            private global::System.Data.DataColumn columnNo;
            private global::System.Data.DataColumn columnLevel;
            private global::System.Data.DataColumn columnkey_Name;
            private global::System.Data.DataColumn columnvalue_Text;
            private global::System.Data.DataColumn columnParentName;
            private global::System.Data.DataColumn columnChildCount;
            private global::System.Data.DataColumn columnFullPath;

            /// <summary>
            /// Builds the seven-column schema inside BeginInit and EndInit, like the other tables.
            /// </summary>
            public tvNodesDataTable() {
                this.TableName = "tvNodes";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            /// <summary>
            /// The accessors expose the cached columns; key_NameColumn and value_TextColumn keep
            /// their lowercase prefixes, which the property names must match.
            /// </summary>
            public global::System.Data.DataColumn NoColumn { get { return this.columnNo; } }
            public global::System.Data.DataColumn LevelColumn { get { return this.columnLevel; } }
            public global::System.Data.DataColumn key_NameColumn { get { return this.columnkey_Name; } }
            public global::System.Data.DataColumn value_TextColumn { get { return this.columnvalue_Text; } }
            public global::System.Data.DataColumn ParentNameColumn { get { return this.columnParentName; } }
            public global::System.Data.DataColumn ChildCountColumn { get { return this.columnChildCount; } }
            public global::System.Data.DataColumn FullPathColumn { get { return this.columnFullPath; } }

            /// <summary>
            /// Includes rows marked Deleted until they are accepted, like the other Count
            /// properties.
            /// </summary>
            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            /// <summary>
            /// Casts a row from Rows to tvNodesRow; this is valid because NewRowFromBuilder creates
            /// only that type.
            /// </summary>
            public tvNodesRow this[int index] { get { return ((tvNodesRow)(this.Rows[index])); } }

            /// <summary>
            /// Accepts only a detached row created by this table.
            /// </summary>
            public void AddtvNodesRow(tvNodesRow row) {
                this.Rows.Add(row);
            }

            /// <summary>
            /// Fills all seven columns by position. For example, (1, 0, "k", "v", "", 3, "p")
            /// stores No 1 at index 0, Level 0 at 1 and ChildCount 3 at 5. Nothing checks that
            /// ChildCount matches the rows naming this one as parent.
            /// </summary>
            public tvNodesRow AddtvNodesRow(int No, int Level, string key_Name, string value_Text, string ParentName, int ChildCount, string FullPath) {
                tvNodesRow rowtvNodesRow = ((tvNodesRow)(this.NewRow()));
                // The three int parameters No, Level and ChildCount are not adjacent, but the four
                // strings can still be swapped without a compile error.
                object[] columnValuesArray = new object[] { No, Level, key_Name, value_Text, ParentName, ChildCount, FullPath };
                rowtvNodesRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowtvNodesRow);
                return rowtvNodesRow;
            }

            /// <summary>
            /// Copies the schema only, then rebinds the seven fields by name through InitVars.
            /// </summary>
            public override global::System.Data.DataTable Clone() {
                tvNodesDataTable cln = ((tvNodesDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            /// <summary>
            /// Keeps clones typed as tvNodesDataTable so the cast in Clone holds.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() {
                return new tvNodesDataTable();
            }

            /// <summary>
            /// Rebinds by name; the names No, Level, key_Name, value_Text, ParentName, ChildCount
            /// and FullPath must match InitClass exactly.
            /// </summary>
            internal void InitVars() {
                this.columnNo = base.Columns["No"];
                this.columnLevel = base.Columns["Level"];
                this.columnkey_Name = base.Columns["key_Name"];
                this.columnvalue_Text = base.Columns["value_Text"];
                this.columnParentName = base.Columns["ParentName"];
                this.columnChildCount = base.Columns["ChildCount"];
                this.columnFullPath = base.Columns["FullPath"];
            }

            /// <summary>
            /// Column order here fixes the ItemArray layout: No, Level, key_Name, value_Text,
            /// ParentName, ChildCount, FullPath.
            /// </summary>
            private void InitClass() {
                // No and Level are Int32 columns with no uniqueness or range constraint; duplicate
                // values are accepted.
                this.columnNo = new global::System.Data.DataColumn("No", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnNo);
                this.columnLevel = new global::System.Data.DataColumn("Level", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnLevel);
                this.columnkey_Name = new global::System.Data.DataColumn("key_Name", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnkey_Name);
                this.columnvalue_Text = new global::System.Data.DataColumn("value_Text", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnvalue_Text);
                this.columnParentName = new global::System.Data.DataColumn("ParentName", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnParentName);
                // ChildCount is Int32 and stores whatever the caller passes.
                this.columnChildCount = new global::System.Data.DataColumn("ChildCount", typeof(global::System.Int32), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnChildCount);
                this.columnFullPath = new global::System.Data.DataColumn("FullPath", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnFullPath);
            }

            /// <summary>
            /// Returns a detached row with every column DBNull until set.
            /// </summary>
            public tvNodesRow NewtvNodesRow() {
                return ((tvNodesRow)(this.NewRow()));
            }

            /// <summary>
            /// Called by NewRow, so every row of this table is a tvNodesRow.
            /// </summary>
            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new tvNodesRow(builder);
            }

            /// <summary>
            /// Lets the base DataTable build arrays of tvNodesRow when it returns several rows.
            /// </summary>
            protected override global::System.Type GetRowType() {
                return typeof(tvNodesRow);
            }
        }

        /// <summary>
        ///tvNodes 行を表します。
        ///</summary>
        public partial class tvNodesRow : global::System.Data.DataRow {

            /// <summary>
            /// Typed owner table, cached once so each property can reach its column.
            /// </summary>
            private tvNodesDataTable tabletvNodes;

            /// <summary>
            /// The internal builder constructor limits creation of these rows to this table's
            /// NewRowFromBuilder.
            /// </summary>
            internal tvNodesRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tabletvNodes = ((tvNodesDataTable)(this.Table));
            }

            /// <summary>
            /// Unboxes the Int32 No column; a row whose No was never assigned throws
            /// StrongTypingException.
            /// </summary>
            public int No {
                get { try { return ((int)(this[this.tabletvNodes.NoColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'tvNodes\' にある列 \'No\' の値は DBNull です。", e); } }
                set { this[this.tabletvNodes.NoColumn] = value; }
            }

            /// <summary>
            /// Level is read as an int, with the same DBNull behaviour.
            /// </summary>
            public int Level {
                get { try { return ((int)(this[this.tabletvNodes.LevelColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'tvNodes\' にある列 \'Level\' の値は DBNull です。", e); } }
                set { this[this.tabletvNodes.LevelColumn] = value; }
            }

            /// <summary>
            /// key_Name keeps its lowercase prefix and maps to the key_Name column.
            /// </summary>
            public string key_Name {
                get { try { return ((string)(this[this.tabletvNodes.key_NameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'tvNodes\' にある列 \'key_Name\' の値は DBNull です。", e); } }
                set { this[this.tabletvNodes.key_NameColumn] = value; }
            }

            public string value_Text {
                get { try { return ((string)(this[this.tabletvNodes.value_TextColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'tvNodes\' にある列 \'value_Text\' の値は DBNull です。", e); } }
                set { this[this.tabletvNodes.value_TextColumn] = value; }
            }

            /// <summary>
            /// ParentName is a plain stored string; this class resolves no parent row from it.
            /// </summary>
            public string ParentName {
                get { try { return ((string)(this[this.tabletvNodes.ParentNameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'tvNodes\' にある列 \'ParentName\' の値は DBNull です。", e); } }
                set { this[this.tabletvNodes.ParentNameColumn] = value; }
            }

            /// <summary>
            /// Returns the stored ChildCount; the value is not recounted from other rows.
            /// </summary>
            public int ChildCount {
                get { try { return ((int)(this[this.tabletvNodes.ChildCountColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'tvNodes\' にある列 \'ChildCount\' の値は DBNull です。", e); } }
                set { this[this.tabletvNodes.ChildCountColumn] = value; }
            }

            /// <summary>
            /// FullPath is the last column, at ItemArray index 6, and throws while unset.
            /// </summary>
            public string FullPath {
                get { try { return ((string)(this[this.tabletvNodes.FullPathColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'tvNodes\' にある列 \'FullPath\' の値は DBNull です。", e); } }
                set { this[this.tabletvNodes.FullPathColumn] = value; }
            }
        }
    }
}

#pragma warning restore 1591
