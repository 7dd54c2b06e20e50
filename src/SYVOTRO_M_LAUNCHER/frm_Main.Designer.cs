namespace SYVOTRO_M_LAUNCHER
{
    partial class frm_Main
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
            this.lbl_UserID = new System.Windows.Forms.Label();
            this.txt_UserID = new System.Windows.Forms.TextBox();
            this.lbl_Password = new System.Windows.Forms.Label();
            this.txt_Password = new System.Windows.Forms.TextBox();
            this.pic_Login = new System.Windows.Forms.PictureBox();
            this.pic_Cancel = new System.Windows.Forms.PictureBox();
            this.pic_Close = new System.Windows.Forms.PictureBox();
            this.pic_Minimized = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Login)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Cancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Minimized)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_UserID
            // 
            this.lbl_UserID.AutoSize = true;
            this.lbl_UserID.BackColor = System.Drawing.Color.Transparent;
            this.lbl_UserID.Location = new System.Drawing.Point(120, 124);
            this.lbl_UserID.Name = "lbl_UserID";
            this.lbl_UserID.Size = new System.Drawing.Size(59, 12);
            this.lbl_UserID.TabIndex = 4;
            this.lbl_UserID.Text = "ユーザーID";
            // 
            // txt_UserID
            // 
            this.txt_UserID.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txt_UserID.Location = new System.Drawing.Point(210, 120);
            this.txt_UserID.MaxLength = 20;
            this.txt_UserID.Name = "txt_UserID";
            this.txt_UserID.Size = new System.Drawing.Size(150, 19);
            this.txt_UserID.TabIndex = 0;
            // 
            // lbl_Password
            // 
            this.lbl_Password.AutoSize = true;
            this.lbl_Password.BackColor = System.Drawing.Color.Transparent;
            this.lbl_Password.Location = new System.Drawing.Point(120, 154);
            this.lbl_Password.Name = "lbl_Password";
            this.lbl_Password.Size = new System.Drawing.Size(53, 12);
            this.lbl_Password.TabIndex = 5;
            this.lbl_Password.Text = "パスワード";
            // 
            // txt_Password
            // 
            this.txt_Password.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txt_Password.Location = new System.Drawing.Point(210, 150);
            this.txt_Password.Name = "txt_Password";
            this.txt_Password.PasswordChar = '*';
            this.txt_Password.Size = new System.Drawing.Size(150, 19);
            this.txt_Password.TabIndex = 1;
            this.txt_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_Password_KeyDown);
            // 
            // pic_Login
            // 
            this.pic_Login.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_Login.Location = new System.Drawing.Point(140, 200);
            this.pic_Login.Name = "pic_Login";
            this.pic_Login.Size = new System.Drawing.Size(96, 28);
            this.pic_Login.TabIndex = 2;
            this.pic_Login.TabStop = false;
            this.pic_Login.Click += new System.EventHandler(this.pic_Login_Click);
            // 
            // pic_Cancel
            // 
            this.pic_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_Cancel.Location = new System.Drawing.Point(246, 200);
            this.pic_Cancel.Name = "pic_Cancel";
            this.pic_Cancel.Size = new System.Drawing.Size(96, 28);
            this.pic_Cancel.TabIndex = 3;
            this.pic_Cancel.TabStop = false;
            this.pic_Cancel.Click += new System.EventHandler(this.pic_Cancel_Click);
            // 
            // pic_Close
            // 
            this.pic_Close.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_Close.Location = new System.Drawing.Point(452, 8);
            this.pic_Close.Name = "pic_Close";
            this.pic_Close.Size = new System.Drawing.Size(20, 20);
            this.pic_Close.TabIndex = 7;
            this.pic_Close.TabStop = false;
            this.pic_Close.Click += new System.EventHandler(this.pic_Close_Click);
            // 
            // pic_Minimized
            // 
            this.pic_Minimized.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_Minimized.Location = new System.Drawing.Point(428, 8);
            this.pic_Minimized.Name = "pic_Minimized";
            this.pic_Minimized.Size = new System.Drawing.Size(20, 20);
            this.pic_Minimized.TabIndex = 6;
            this.pic_Minimized.TabStop = false;
            this.pic_Minimized.Click += new System.EventHandler(this.pic_Minimized_Click);
            // 
            // frm_Main
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::SYVOTRO_M_LAUNCHER.Properties.Resources.Main_t7;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(480, 300);
            this.Controls.Add(this.pic_Minimized);
            this.Controls.Add(this.pic_Close);
            this.Controls.Add(this.pic_Cancel);
            this.Controls.Add(this.pic_Login);
            this.Controls.Add(this.txt_Password);
            this.Controls.Add(this.lbl_Password);
            this.Controls.Add(this.txt_UserID);
            this.Controls.Add(this.lbl_UserID);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = global::SYVOTRO_M_LAUNCHER.Properties.Resources.JalleLio;
            this.MaximizeBox = false;
            this.Name = "frm_Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JalleLio ログイン";
            ((System.ComponentModel.ISupportInitialize)(this.pic_Login)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Cancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Minimized)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbl_UserID;
        private System.Windows.Forms.TextBox txt_UserID;
        private System.Windows.Forms.Label lbl_Password;
        private System.Windows.Forms.TextBox txt_Password;
        private System.Windows.Forms.PictureBox pic_Login;
        private System.Windows.Forms.PictureBox pic_Cancel;
        private System.Windows.Forms.PictureBox pic_Close;
        private System.Windows.Forms.PictureBox pic_Minimized;
    }
}
