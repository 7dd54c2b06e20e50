// 型指定 DataSet JALLELIO_Compact と TableAdapter (デザイナー形式の手書き)。NecessaryFile\JALLELIO_Compact.mdb の m_kill_list を読む。

#pragma warning disable 1591

namespace ValdaLor.DB {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlRootAttribute("JALLELIO_Compact")]
    public partial class JALLELIO_Compact : global::System.Data.DataSet {

        private m_kill_listDataTable tablem_kill_list;

        public JALLELIO_Compact() {
            this.BeginInit();
            this.InitClass();
            this.EndInit();
        }

        [global::System.ComponentModel.Browsable(false)]
        public m_kill_listDataTable m_kill_list { get { return this.tablem_kill_list; } }

        private void InitClass() {
            this.DataSetName = "JALLELIO_Compact";
            this.EnforceConstraints = true;
            this.tablem_kill_list = new m_kill_listDataTable();
            base.Tables.Add(this.tablem_kill_list);
        }

        /// <summary>
        ///m_kill_list DataTable を表します。
        ///</summary>
        public partial class m_kill_listDataTable : global::System.Data.TypedTableBase<m_kill_listRow> {

            private global::System.Data.DataColumn columnfile_name;
            private global::System.Data.DataColumn columnkill_flag;
            private global::System.Data.DataColumn columnkill_all_flag;
            private global::System.Data.DataColumn columntask_app;

            public m_kill_listDataTable() {
                this.TableName = "m_kill_list";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }

            public global::System.Data.DataColumn file_nameColumn { get { return this.columnfile_name; } }
            public global::System.Data.DataColumn kill_flagColumn { get { return this.columnkill_flag; } }
            public global::System.Data.DataColumn kill_all_flagColumn { get { return this.columnkill_all_flag; } }
            public global::System.Data.DataColumn task_appColumn { get { return this.columntask_app; } }

            [global::System.ComponentModel.Browsable(false)]
            public int Count { get { return this.Rows.Count; } }

            public m_kill_listRow this[int index] { get { return ((m_kill_listRow)(this.Rows[index])); } }

            public void Addm_kill_listRow(m_kill_listRow row) {
                this.Rows.Add(row);
            }

            public m_kill_listRow Addm_kill_listRow(string file_name, bool kill_flag, bool kill_all_flag, bool task_app) {
                m_kill_listRow rowm_kill_listRow = ((m_kill_listRow)(this.NewRow()));
                object[] columnValuesArray = new object[] { file_name, kill_flag, kill_all_flag, task_app };
                rowm_kill_listRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowm_kill_listRow);
                return rowm_kill_listRow;
            }

            public override global::System.Data.DataTable Clone() {
                m_kill_listDataTable cln = ((m_kill_listDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }

            protected override global::System.Data.DataTable CreateInstance() {
                return new m_kill_listDataTable();
            }

            internal void InitVars() {
                this.columnfile_name = base.Columns["file_name"];
                this.columnkill_flag = base.Columns["kill_flag"];
                this.columnkill_all_flag = base.Columns["kill_all_flag"];
                this.columntask_app = base.Columns["task_app"];
            }

            private void InitClass() {
                this.columnfile_name = new global::System.Data.DataColumn("file_name", typeof(global::System.String), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnfile_name);
                this.columnkill_flag = new global::System.Data.DataColumn("kill_flag", typeof(global::System.Boolean), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnkill_flag);
                this.columnkill_all_flag = new global::System.Data.DataColumn("kill_all_flag", typeof(global::System.Boolean), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columnkill_all_flag);
                this.columntask_app = new global::System.Data.DataColumn("task_app", typeof(global::System.Boolean), null, global::System.Data.MappingType.Element);
                base.Columns.Add(this.columntask_app);
            }

            public m_kill_listRow Newm_kill_listRow() {
                return ((m_kill_listRow)(this.NewRow()));
            }

            protected override global::System.Data.DataRow NewRowFromBuilder(global::System.Data.DataRowBuilder builder) {
                return new m_kill_listRow(builder);
            }

            protected override global::System.Type GetRowType() {
                return typeof(m_kill_listRow);
            }
        }

        /// <summary>
        ///m_kill_list 行を表します。
        ///</summary>
        public partial class m_kill_listRow : global::System.Data.DataRow {

            private m_kill_listDataTable tablem_kill_list;

            internal m_kill_listRow(global::System.Data.DataRowBuilder rb) : 
                    base(rb) {
                this.tablem_kill_list = ((m_kill_listDataTable)(this.Table));
            }

            public string file_name {
                get { try { return ((string)(this[this.tablem_kill_list.file_nameColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'m_kill_list\' にある列 \'file_name\' の値は DBNull です。", e); } }
                set { this[this.tablem_kill_list.file_nameColumn] = value; }
            }

            public bool kill_flag {
                get { try { return ((bool)(this[this.tablem_kill_list.kill_flagColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'m_kill_list\' にある列 \'kill_flag\' の値は DBNull です。", e); } }
                set { this[this.tablem_kill_list.kill_flagColumn] = value; }
            }

            public bool kill_all_flag {
                get { try { return ((bool)(this[this.tablem_kill_list.kill_all_flagColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'m_kill_list\' にある列 \'kill_all_flag\' の値は DBNull です。", e); } }
                set { this[this.tablem_kill_list.kill_all_flagColumn] = value; }
            }

            public bool task_app {
                get { try { return ((bool)(this[this.tablem_kill_list.task_appColumn])); } catch (global::System.InvalidCastException e) { throw new global::System.Data.StrongTypingException("テーブル \'m_kill_list\' にある列 \'task_app\' の値は DBNull です。", e); } }
                set { this[this.tablem_kill_list.task_appColumn] = value; }
            }
        }
    }
}
namespace ValdaLor.DB.JALLELIO_CompactTableAdapters {
    
    
    /// <summary>
    ///m_kill_list の TableAdapter（NecessaryFile\JALLELIO_Compact.mdb）
    ///</summary>
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.ComponentModel.DataObjectAttribute(true)]
    public partial class m_kill_listTableAdapter : global::System.ComponentModel.Component {
        
        private global::System.Data.OleDb.OleDbDataAdapter _adapter;
        
        private global::System.Data.OleDb.OleDbConnection _connection;
        
        private global::System.Data.OleDb.OleDbCommand[] _commandCollection;
        
        private bool _clearBeforeFill;
        
        public m_kill_listTableAdapter() {
            this.ClearBeforeFill = true;
        }
        
        protected internal global::System.Data.OleDb.OleDbDataAdapter Adapter {
            get {
                if ((this._adapter == null)) {
                    this.InitAdapter();
                }
                return this._adapter;
            }
        }
        
        internal global::System.Data.OleDb.OleDbConnection Connection {
            get {
                if ((this._connection == null)) {
                    this.InitConnection();
                }
                return this._connection;
            }
            set {
                this._connection = value;
                if ((this._commandCollection != null)) {
                    for (int i = 0; (i < this._commandCollection.Length); i = (i + 1)) {
                        if ((this._commandCollection[i] != null)) {
                            ((global::System.Data.OleDb.OleDbCommand)(this._commandCollection[i])).Connection = value;
                        }
                    }
                }
            }
        }
        
        protected global::System.Data.OleDb.OleDbCommand[] CommandCollection {
            get {
                if ((this._commandCollection == null)) {
                    this.InitCommandCollection();
                }
                return this._commandCollection;
            }
        }
        
        public bool ClearBeforeFill {
            get {
                return this._clearBeforeFill;
            }
            set {
                this._clearBeforeFill = value;
            }
        }
        
        private void InitAdapter() {
            this._adapter = new global::System.Data.OleDb.OleDbDataAdapter();
            global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
            tableMapping.SourceTable = "Table";
            tableMapping.DataSetTable = "m_kill_list";
            tableMapping.ColumnMappings.Add("file_name", "file_name");
            tableMapping.ColumnMappings.Add("kill_flag", "kill_flag");
            tableMapping.ColumnMappings.Add("kill_all_flag", "kill_all_flag");
            tableMapping.ColumnMappings.Add("task_app", "task_app");
            this._adapter.TableMappings.Add(tableMapping);
        }
        
        private void InitConnection() {
            this._connection = new global::System.Data.OleDb.OleDbConnection();
            // 接続先はインストールフォルダの NecessaryFile\JALLELIO_Compact.mdb
            this._connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + global::ValdaLor.class_Path_And_Name.AccessDatabase.JALLELIO_Compact;
        }
        
        private void InitCommandCollection() {
            this._commandCollection = new global::System.Data.OleDb.OleDbCommand[1];
            this._commandCollection[0] = new global::System.Data.OleDb.OleDbCommand();
            this._commandCollection[0].Connection = this.Connection;
            this._commandCollection[0].CommandText = "SELECT file_name, kill_flag, kill_all_flag, task_app FROM m_kill_list";
            this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
        }
        
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Fill, true)]
        public virtual int Fill(JALLELIO_Compact.m_kill_listDataTable dataTable) {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            int returnValue = this.Adapter.Fill(dataTable);
            return returnValue;
        }
        
        [global::System.ComponentModel.DataObjectMethodAttribute(global::System.ComponentModel.DataObjectMethodType.Select, true)]
        public virtual JALLELIO_Compact.m_kill_listDataTable GetData() {
            this.Adapter.SelectCommand = this.CommandCollection[0];
            JALLELIO_Compact.m_kill_listDataTable dataTable = new JALLELIO_Compact.m_kill_listDataTable();
            this.Adapter.Fill(dataTable);
            return dataTable;
        }
    }
}

#pragma warning restore 1591
