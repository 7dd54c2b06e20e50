using System.Data.SqlClient;
using System.DirectoryServices;

namespace ValdaLor.frm
{
    partial class frm_PrivateCertImport
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を破棄しない場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.lbl_newCert_p12_Path = new System.Windows.Forms.Label();
            this.txt_newCert_p12_Path = new System.Windows.Forms.TextBox();
            this.lbl_PIN = new System.Windows.Forms.Label();
            this.txt_PIN = new System.Windows.Forms.TextBox();
            this.btn_Import = new System.Windows.Forms.Button();
            this.lbl_oldCert_valid_to = new System.Windows.Forms.Label();
            this.txt_oldCert_valid_to = new System.Windows.Forms.TextBox();
            this.txt_Result = new System.Windows.Forms.TextBox();
            this.timer_CD_Check = new System.Windows.Forms.Timer(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.dgv_Result = new GalveVia_Controls.dataGridView_MR();
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this.btn_OpenDialog = new System.Windows.Forms.Button();
            this.btn_Close = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Result)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label1.Location = new System.Drawing.Point(482, 154);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(5);
            this.label1.Size = new System.Drawing.Size(311, 96);
            this.label1.TabIndex = 0;
            this.label1.Text = "現在使用されている電子証明書に対して、\r\n新たに発行された電子証明書データを使用し、\r\nJalleLioの電子証明書を更新します。\r\n\r\n≪必要なもの≫\r\n" +
    "新しい電子証明書CD-R (パソコンにセットして下さい)\r\n" +
    "新しいパスワードが書かれたPIN通知書(ピンク色A4)";
            // 
            // lbl_newCert_p12_Path
            // 
            this.lbl_newCert_p12_Path.AutoSize = true;
            this.helpProvider1.SetHelpString(this.lbl_newCert_p12_Path, "インポートする証明書です。テキストボックスをダブルクリックし、手動選択も可能です。");
            this.lbl_newCert_p12_Path.Location = new System.Drawing.Point(12, 192);
            this.lbl_newCert_p12_Path.Name = "lbl_newCert_p12_Path";
            this.helpProvider1.SetShowHelp(this.lbl_newCert_p12_Path, true);
            this.lbl_newCert_p12_Path.Size = new System.Drawing.Size(191, 12);
            this.lbl_newCert_p12_Path.TabIndex = 2;
            this.lbl_newCert_p12_Path.Text = "新しい電子証明書CD-R セット状況";
            // 
            // txt_newCert_p12_Path
            // 
            this.helpProvider1.SetHelpString(this.txt_newCert_p12_Path, "インポートする証明書です。テキストボックスをダブルクリックし、手動選択も可能です。");
            this.txt_newCert_p12_Path.Location = new System.Drawing.Point(12, 207);
            this.txt_newCert_p12_Path.Name = "txt_newCert_p12_Path";
            this.txt_newCert_p12_Path.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txt_newCert_p12_Path, true);
            this.txt_newCert_p12_Path.Size = new System.Drawing.Size(250, 19);
            this.txt_newCert_p12_Path.TabIndex = 3;
            this.txt_newCert_p12_Path.Text = "(読み込み中...)セットされていません。";
            // 
            // lbl_PIN
            // 
            this.lbl_PIN.AutoSize = true;
            this.helpProvider1.SetHelpString(this.lbl_PIN, "インポートする証明書のPIN(≒パスワード)です。テキストボックスをダブルクリックし、5秒間マスク解除可能です。");
            this.lbl_PIN.Location = new System.Drawing.Point(12, 238);
            this.lbl_PIN.Name = "lbl_PIN";
            this.helpProvider1.SetShowHelp(this.lbl_PIN, true);
            this.lbl_PIN.Size = new System.Drawing.Size(65, 12);
            this.lbl_PIN.TabIndex = 4;
            this.lbl_PIN.Text = "PIN 入力欄";
            // 
            // txt_PIN
            // 
            this.txt_PIN.Font = new System.Drawing.Font("ＭＳ ゴシック", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.helpProvider1.SetHelpString(this.txt_PIN, "インポートする証明書のPIN(≒パスワード)です。テキストボックスをダブルクリックし、5秒間マスク解除可能です。");
            this.txt_PIN.Location = new System.Drawing.Point(12, 253);
            this.txt_PIN.Name = "txt_PIN";
            this.txt_PIN.PasswordChar = '*';
            this.helpProvider1.SetShowHelp(this.txt_PIN, true);
            this.txt_PIN.Size = new System.Drawing.Size(185, 26);
            this.txt_PIN.TabIndex = 3;
            this.txt_PIN.Text = "aaaaaa";
            this.txt_PIN.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.txt_PIN_MouseDoubleClick);
            // 
            // btn_Import
            // 
            this.btn_Import.Enabled = false;
            this.helpProvider1.SetHelpString(this.btn_Import, "インポート処理を開始します。");
            this.btn_Import.Location = new System.Drawing.Point(203, 253);
            this.btn_Import.Name = "btn_Import";
            this.helpProvider1.SetShowHelp(this.btn_Import, true);
            this.btn_Import.Size = new System.Drawing.Size(120, 27);
            this.btn_Import.TabIndex = 5;
            this.btn_Import.Text = "インポート開始(&S)";
            this.btn_Import.UseVisualStyleBackColor = true;
            this.btn_Import.Click += new System.EventHandler(this.btn_Import_Click);
            // 
            // lbl_oldCert_valid_to
            // 
            this.lbl_oldCert_valid_to.AutoSize = true;
            this.helpProvider1.SetHelpString(this.lbl_oldCert_valid_to, "今現在DBに登録されている証明書Mの有効期限です。");
            this.lbl_oldCert_valid_to.Location = new System.Drawing.Point(12, 146);
            this.lbl_oldCert_valid_to.Name = "lbl_oldCert_valid_to";
            this.helpProvider1.SetShowHelp(this.lbl_oldCert_valid_to, true);
            this.lbl_oldCert_valid_to.Size = new System.Drawing.Size(221, 12);
            this.lbl_oldCert_valid_to.TabIndex = 6;
            this.lbl_oldCert_valid_to.Text = "現在使用している電子証明書の有効期限";
            // 
            // txt_oldCert_valid_to
            // 
            this.helpProvider1.SetHelpString(this.txt_oldCert_valid_to, "今現在DBに登録されている証明書Mの有効期限です。");
            this.txt_oldCert_valid_to.Location = new System.Drawing.Point(14, 161);
            this.txt_oldCert_valid_to.Name = "txt_oldCert_valid_to";
            this.txt_oldCert_valid_to.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txt_oldCert_valid_to, true);
            this.txt_oldCert_valid_to.Size = new System.Drawing.Size(311, 19);
            this.txt_oldCert_valid_to.TabIndex = 3;
            this.txt_oldCert_valid_to.Text = "2017年11月28日まで (あと -1 日)";
            // 
            // txt_Result
            // 
            this.txt_Result.Dock = System.Windows.Forms.DockStyle.Fill;
            this.helpProvider1.SetHelpString(this.txt_Result, "案内、並びに、実行結果を表示します。");
            this.txt_Result.Location = new System.Drawing.Point(0, 0);
            this.txt_Result.Multiline = true;
            this.txt_Result.Name = "txt_Result";
            this.txt_Result.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.txt_Result, true);
            this.txt_Result.Size = new System.Drawing.Size(313, 30);
            this.txt_Result.TabIndex = 3;
            this.txt_Result.Text = "※この作業は3年に1度の作業です。\r\n\r\n現在使用されている電子証明書に対して、\r\n新たに発行された電子証明書データを使用し、\r\nJalleLioの電子証明書を更新します。\r\n\r\n≪必要なもの≫\r\n" +
    "新しい電子証明書CD-R (パソコンにセットして下さい)\r\n" +
    "新しいパスワードが書かれたPIN通知書(ピンク色A4)";
            // 
            // timer_CD_Check
            // 
            this.timer_CD_Check.Interval = 1000;
            this.timer_CD_Check.Tick += new System.EventHandler(this.timer_CD_Check_Tick);
            // 
            // dgv_Result
            // 
            this.dgv_Result.AllowUserToAddRows = false;
            this.dgv_Result.AllowUserToResizeColumns = false;
            this.dgv_Result.AllowUserToResizeRows = false;
            this.dgv_Result.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_Result.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_Result.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_Result.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgv_Result.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_Result.Location = new System.Drawing.Point(0, 0);
            this.dgv_Result.MultiSelect = false;
            this.dgv_Result.Name = "dgv_Result";
            this.dgv_Result.p_bol_ColumnHeaders_WrapMode = true;
            this.dgv_Result.p_bol_Row_Numberring = true;
            this.dgv_Result.p_int_RowCount_Keep = 0;
            this.dgv_Result.p_int_RowIndex_Keep = -1;
            this.dgv_Result.ReadOnly = true;
            this.dgv_Result.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgv_Result.RowTemplate.Height = 21;
            this.dgv_Result.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgv_Result.Size = new System.Drawing.Size(313, 85);
            this.dgv_Result.TabIndex = 7;
            this.dgv_Result.Leave += new System.EventHandler(this.dgv_Result_Leave);
            // 
            // _splitContainer
            // 
            this._splitContainer.Location = new System.Drawing.Point(12, 12);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.txt_Result);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this.dgv_Result);
            this._splitContainer.Size = new System.Drawing.Size(313, 119);
            this._splitContainer.SplitterDistance = 30;
            this._splitContainer.TabIndex = 8;
            // 
            // btn_OpenDialog
            // 
            this.btn_OpenDialog.Location = new System.Drawing.Point(268, 206);
            this.btn_OpenDialog.Name = "btn_OpenDialog";
            this.btn_OpenDialog.Size = new System.Drawing.Size(57, 25);
            this.btn_OpenDialog.TabIndex = 5;
            this.btn_OpenDialog.Text = "参照(&R)";
            this.btn_OpenDialog.UseVisualStyleBackColor = true;
            this.btn_OpenDialog.Click += new System.EventHandler(this.btn_OpenDialog_Click);
            // 
            // btn_Close
            // 
            this.btn_Close.Enabled = false;
            this.helpProvider1.SetHelpString(this.btn_Close, "画面を閉じます。");
            this.btn_Close.Location = new System.Drawing.Point(251, 296);
            this.btn_Close.Name = "btn_Close";
            this.helpProvider1.SetShowHelp(this.btn_Close, true);
            this.btn_Close.Size = new System.Drawing.Size(72, 27);
            this.btn_Close.TabIndex = 9;
            this.btn_Close.Text = "閉じる(&C)";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // frm_PrivateCertImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(337, 334);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.btn_OpenDialog);
            this.Controls.Add(this.btn_Import);
            this.Controls.Add(this.txt_PIN);
            this.Controls.Add(this.txt_oldCert_valid_to);
            this.Controls.Add(this.txt_newCert_p12_Path);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbl_oldCert_valid_to);
            this.Controls.Add(this.lbl_PIN);
            this.Controls.Add(this.lbl_newCert_p12_Path);
            this.Controls.Add(this._splitContainer);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_PrivateCertImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JalleLio 証明書インポート";
            this.Load += new System.EventHandler(this.frm_PrivateCertImport_Load);
            this.Shown += new System.EventHandler(this.frm_PrivateCertImport_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.dgv_Result)).EndInit();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbl_newCert_p12_Path;
        private System.Windows.Forms.TextBox txt_newCert_p12_Path;
        private System.Windows.Forms.Label lbl_PIN;
        private System.Windows.Forms.TextBox txt_PIN;
        private System.Windows.Forms.Button btn_Import;
        private System.Windows.Forms.Label lbl_oldCert_valid_to;
        private System.Windows.Forms.TextBox txt_oldCert_valid_to;
        private System.Windows.Forms.TextBox txt_Result;
        private System.Windows.Forms.Timer timer_CD_Check;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private GalveVia_Controls.dataGridView_MR dgv_Result;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private System.Windows.Forms.Button btn_OpenDialog;
        private System.Windows.Forms.Button btn_Close;
    }
}
