namespace EnCnt_MailCheck
{
    partial class frm_MailCheck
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
            this.lsv_Mail = new System.Windows.Forms.ListView();
            this.col_Date = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.col_From = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.col_Subject = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.btn_Close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lsv_Mail
            // 
            this.lsv_Mail.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lsv_Mail.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.col_Date,
            this.col_From,
            this.col_Subject});
            this.lsv_Mail.FullRowSelect = true;
            this.lsv_Mail.GridLines = true;
            this.lsv_Mail.HideSelection = false;
            this.lsv_Mail.Location = new System.Drawing.Point(12, 12);
            this.lsv_Mail.MultiSelect = false;
            this.lsv_Mail.Name = "lsv_Mail";
            this.lsv_Mail.Size = new System.Drawing.Size(576, 243);
            this.lsv_Mail.TabIndex = 0;
            this.lsv_Mail.UseCompatibleStateImageBehavior = false;
            this.lsv_Mail.View = System.Windows.Forms.View.Details;
            // 
            // col_Date
            // 
            this.col_Date.Text = "受信日時";
            this.col_Date.Width = 140;
            // 
            // col_From
            // 
            this.col_From.Text = "差出人";
            this.col_From.Width = 210;
            // 
            // col_Subject
            // 
            this.col_Subject.Text = "件名";
            this.col_Subject.Width = 200;
            // 
            // btn_Close
            // 
            this.btn_Close.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_Close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Close.Location = new System.Drawing.Point(516, 261);
            this.btn_Close.Name = "btn_Close";
            this.btn_Close.Size = new System.Drawing.Size(72, 27);
            this.btn_Close.TabIndex = 1;
            this.btn_Close.Text = "閉じる(&C)";
            this.btn_Close.UseVisualStyleBackColor = true;
            this.btn_Close.Click += new System.EventHandler(this.btn_Close_Click);
            // 
            // frm_MailCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Close;
            this.ClientSize = new System.Drawing.Size(600, 300);
            this.Controls.Add(this.btn_Close);
            this.Controls.Add(this.lsv_Mail);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.MinimizeBox = false;
            this.Name = "frm_MailCheck";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JalleLio メール一覧";
            this.TopMost = true;
            this.VisibleChanged += new System.EventHandler(this.frm_MailCheck_VisibleChanged);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView lsv_Mail;
        private System.Windows.Forms.ColumnHeader col_Date;
        private System.Windows.Forms.ColumnHeader col_From;
        private System.Windows.Forms.ColumnHeader col_Subject;
        private System.Windows.Forms.Button btn_Close;
    }
}
