namespace EnCnt_MailCheck
{
    partial class frm_Settings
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
            this.lbl_Timer = new System.Windows.Forms.Label();
            this.nud_Timer = new System.Windows.Forms.NumericUpDown();
            this.chk_PopUp = new System.Windows.Forms.CheckBox();
            this.lbl_PopServer = new System.Windows.Forms.Label();
            this.txt_PopServer = new System.Windows.Forms.TextBox();
            this.lbl_Port = new System.Windows.Forms.Label();
            this.nud_Port = new System.Windows.Forms.NumericUpDown();
            this.lbl_Account = new System.Windows.Forms.Label();
            this.txt_Account = new System.Windows.Forms.TextBox();
            this.lbl_Password = new System.Windows.Forms.Label();
            this.txt_Password = new System.Windows.Forms.TextBox();
            this.chk_PopSSL = new System.Windows.Forms.CheckBox();
            this.chk_APOP = new System.Windows.Forms.CheckBox();
            this.lbl_SmtpServer = new System.Windows.Forms.Label();
            this.txt_SmtpServer = new System.Windows.Forms.TextBox();
            this.lbl_SmtpPort = new System.Windows.Forms.Label();
            this.nud_SmtpPort = new System.Windows.Forms.NumericUpDown();
            this.lbl_SmtpAccount = new System.Windows.Forms.Label();
            this.txt_SmtpAccount = new System.Windows.Forms.TextBox();
            this.lbl_SmtpPassword = new System.Windows.Forms.Label();
            this.txt_SmtpPassword = new System.Windows.Forms.TextBox();
            this.lbl_SmtpSSL = new System.Windows.Forms.Label();
            this.cmb_SmtpSSL = new System.Windows.Forms.ComboBox();
            this.chk_SmtpAUTH = new System.Windows.Forms.CheckBox();
            this.lbl_VerifyAlgorithm = new System.Windows.Forms.Label();
            this.cmb_VerifyAlgorithm = new System.Windows.Forms.ComboBox();
            this.chk_SSLCheck = new System.Windows.Forms.CheckBox();
            this.btn_Save = new System.Windows.Forms.Button();
            this.btn_Cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Timer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Port)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_SmtpPort)).BeginInit();
            this.SuspendLayout();
            // 
            // lbl_Timer
            // 
            this.lbl_Timer.AutoSize = true;
            this.lbl_Timer.Location = new System.Drawing.Point(12, 15);
            this.lbl_Timer.Name = "lbl_Timer";
            this.lbl_Timer.Size = new System.Drawing.Size(96, 12);
            this.lbl_Timer.TabIndex = 0;
            this.lbl_Timer.Text = "チェック間隔(分)";
            // 
            // nud_Timer
            // 
            this.nud_Timer.Location = new System.Drawing.Point(116, 12);
            this.nud_Timer.Maximum = new decimal(new int[] { 1440, 0, 0, 0});
            this.nud_Timer.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            this.nud_Timer.Name = "nud_Timer";
            this.nud_Timer.Size = new System.Drawing.Size(60, 19);
            this.nud_Timer.TabIndex = 1;
            this.nud_Timer.Value = new decimal(new int[] { 10, 0, 0, 0});
            // 
            // chk_PopUp
            // 
            this.chk_PopUp.AutoSize = true;
            this.chk_PopUp.Location = new System.Drawing.Point(200, 14);
            this.chk_PopUp.Name = "chk_PopUp";
            this.chk_PopUp.Size = new System.Drawing.Size(186, 16);
            this.chk_PopUp.TabIndex = 2;
            this.chk_PopUp.Text = "新着時にメール一覧を表示する";
            this.chk_PopUp.UseVisualStyleBackColor = true;
            // 
            // lbl_PopServer
            // 
            this.lbl_PopServer.AutoSize = true;
            this.lbl_PopServer.Location = new System.Drawing.Point(12, 49);
            this.lbl_PopServer.Name = "lbl_PopServer";
            this.lbl_PopServer.Size = new System.Drawing.Size(66, 12);
            this.lbl_PopServer.TabIndex = 3;
            this.lbl_PopServer.Text = "POPサーバー";
            // 
            // txt_PopServer
            // 
            this.txt_PopServer.Location = new System.Drawing.Point(96, 46);
            this.txt_PopServer.Name = "txt_PopServer";
            this.txt_PopServer.Size = new System.Drawing.Size(170, 19);
            this.txt_PopServer.TabIndex = 4;
            // 
            // lbl_Port
            // 
            this.lbl_Port.AutoSize = true;
            this.lbl_Port.Location = new System.Drawing.Point(12, 76);
            this.lbl_Port.Name = "lbl_Port";
            this.lbl_Port.Size = new System.Drawing.Size(54, 12);
            this.lbl_Port.TabIndex = 5;
            this.lbl_Port.Text = "POPポート";
            // 
            // nud_Port
            // 
            this.nud_Port.Location = new System.Drawing.Point(96, 73);
            this.nud_Port.Maximum = new decimal(new int[] { 65535, 0, 0, 0});
            this.nud_Port.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            this.nud_Port.Name = "nud_Port";
            this.nud_Port.Size = new System.Drawing.Size(70, 19);
            this.nud_Port.TabIndex = 6;
            this.nud_Port.Value = new decimal(new int[] { 110, 0, 0, 0});
            // 
            // lbl_Account
            // 
            this.lbl_Account.AutoSize = true;
            this.lbl_Account.Location = new System.Drawing.Point(12, 103);
            this.lbl_Account.Name = "lbl_Account";
            this.lbl_Account.Size = new System.Drawing.Size(60, 12);
            this.lbl_Account.TabIndex = 7;
            this.lbl_Account.Text = "アカウント";
            // 
            // txt_Account
            // 
            this.txt_Account.Location = new System.Drawing.Point(96, 100);
            this.txt_Account.Name = "txt_Account";
            this.txt_Account.Size = new System.Drawing.Size(170, 19);
            this.txt_Account.TabIndex = 8;
            // 
            // lbl_Password
            // 
            this.lbl_Password.AutoSize = true;
            this.lbl_Password.Location = new System.Drawing.Point(12, 130);
            this.lbl_Password.Name = "lbl_Password";
            this.lbl_Password.Size = new System.Drawing.Size(60, 12);
            this.lbl_Password.TabIndex = 9;
            this.lbl_Password.Text = "パスワード";
            // 
            // txt_Password
            // 
            this.txt_Password.Location = new System.Drawing.Point(96, 127);
            this.txt_Password.Name = "txt_Password";
            this.txt_Password.PasswordChar = '*';
            this.txt_Password.Size = new System.Drawing.Size(170, 19);
            this.txt_Password.TabIndex = 10;
            // 
            // chk_PopSSL
            // 
            this.chk_PopSSL.AutoSize = true;
            this.chk_PopSSL.Location = new System.Drawing.Point(96, 154);
            this.chk_PopSSL.Name = "chk_PopSSL";
            this.chk_PopSSL.Size = new System.Drawing.Size(120, 16);
            this.chk_PopSSL.TabIndex = 11;
            this.chk_PopSSL.Text = "SSL/TLSで接続する";
            this.chk_PopSSL.UseVisualStyleBackColor = true;
            // 
            // chk_APOP
            // 
            this.chk_APOP.AutoSize = true;
            this.chk_APOP.Location = new System.Drawing.Point(96, 176);
            this.chk_APOP.Name = "chk_APOP";
            this.chk_APOP.Size = new System.Drawing.Size(102, 16);
            this.chk_APOP.TabIndex = 12;
            this.chk_APOP.Text = "APOP認証を使う";
            this.chk_APOP.UseVisualStyleBackColor = true;
            // 
            // lbl_SmtpServer
            // 
            this.lbl_SmtpServer.AutoSize = true;
            this.lbl_SmtpServer.Location = new System.Drawing.Point(290, 49);
            this.lbl_SmtpServer.Name = "lbl_SmtpServer";
            this.lbl_SmtpServer.Size = new System.Drawing.Size(72, 12);
            this.lbl_SmtpServer.TabIndex = 13;
            this.lbl_SmtpServer.Text = "SMTPサーバー";
            // 
            // txt_SmtpServer
            // 
            this.txt_SmtpServer.Location = new System.Drawing.Point(386, 46);
            this.txt_SmtpServer.Name = "txt_SmtpServer";
            this.txt_SmtpServer.Size = new System.Drawing.Size(170, 19);
            this.txt_SmtpServer.TabIndex = 14;
            // 
            // lbl_SmtpPort
            // 
            this.lbl_SmtpPort.AutoSize = true;
            this.lbl_SmtpPort.Location = new System.Drawing.Point(290, 76);
            this.lbl_SmtpPort.Name = "lbl_SmtpPort";
            this.lbl_SmtpPort.Size = new System.Drawing.Size(60, 12);
            this.lbl_SmtpPort.TabIndex = 15;
            this.lbl_SmtpPort.Text = "SMTPポート";
            // 
            // nud_SmtpPort
            // 
            this.nud_SmtpPort.Location = new System.Drawing.Point(386, 73);
            this.nud_SmtpPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0});
            this.nud_SmtpPort.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            this.nud_SmtpPort.Name = "nud_SmtpPort";
            this.nud_SmtpPort.Size = new System.Drawing.Size(70, 19);
            this.nud_SmtpPort.TabIndex = 16;
            this.nud_SmtpPort.Value = new decimal(new int[] { 25, 0, 0, 0});
            // 
            // lbl_SmtpAccount
            // 
            this.lbl_SmtpAccount.AutoSize = true;
            this.lbl_SmtpAccount.Location = new System.Drawing.Point(290, 103);
            this.lbl_SmtpAccount.Name = "lbl_SmtpAccount";
            this.lbl_SmtpAccount.Size = new System.Drawing.Size(60, 12);
            this.lbl_SmtpAccount.TabIndex = 17;
            this.lbl_SmtpAccount.Text = "アカウント";
            // 
            // txt_SmtpAccount
            // 
            this.txt_SmtpAccount.Location = new System.Drawing.Point(386, 100);
            this.txt_SmtpAccount.Name = "txt_SmtpAccount";
            this.txt_SmtpAccount.Size = new System.Drawing.Size(170, 19);
            this.txt_SmtpAccount.TabIndex = 18;
            // 
            // lbl_SmtpPassword
            // 
            this.lbl_SmtpPassword.AutoSize = true;
            this.lbl_SmtpPassword.Location = new System.Drawing.Point(290, 130);
            this.lbl_SmtpPassword.Name = "lbl_SmtpPassword";
            this.lbl_SmtpPassword.Size = new System.Drawing.Size(60, 12);
            this.lbl_SmtpPassword.TabIndex = 19;
            this.lbl_SmtpPassword.Text = "パスワード";
            // 
            // txt_SmtpPassword
            // 
            this.txt_SmtpPassword.Location = new System.Drawing.Point(386, 127);
            this.txt_SmtpPassword.Name = "txt_SmtpPassword";
            this.txt_SmtpPassword.PasswordChar = '*';
            this.txt_SmtpPassword.Size = new System.Drawing.Size(170, 19);
            this.txt_SmtpPassword.TabIndex = 20;
            // 
            // lbl_SmtpSSL
            // 
            this.lbl_SmtpSSL.AutoSize = true;
            this.lbl_SmtpSSL.Location = new System.Drawing.Point(290, 157);
            this.lbl_SmtpSSL.Name = "lbl_SmtpSSL";
            this.lbl_SmtpSSL.Size = new System.Drawing.Size(36, 12);
            this.lbl_SmtpSSL.TabIndex = 21;
            this.lbl_SmtpSSL.Text = "暗号化";
            // 
            // cmb_SmtpSSL
            // 
            this.cmb_SmtpSSL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_SmtpSSL.FormattingEnabled = true;
            this.cmb_SmtpSSL.Items.AddRange(new object[] {
            "なし",
            "SSL/TLS",
            "STARTTLS"});
            this.cmb_SmtpSSL.Location = new System.Drawing.Point(386, 154);
            this.cmb_SmtpSSL.Name = "cmb_SmtpSSL";
            this.cmb_SmtpSSL.Size = new System.Drawing.Size(170, 20);
            this.cmb_SmtpSSL.TabIndex = 22;
            // 
            // chk_SmtpAUTH
            // 
            this.chk_SmtpAUTH.AutoSize = true;
            this.chk_SmtpAUTH.Location = new System.Drawing.Point(386, 180);
            this.chk_SmtpAUTH.Name = "chk_SmtpAUTH";
            this.chk_SmtpAUTH.Size = new System.Drawing.Size(102, 16);
            this.chk_SmtpAUTH.TabIndex = 23;
            this.chk_SmtpAUTH.Text = "SMTP認証を使う";
            this.chk_SmtpAUTH.UseVisualStyleBackColor = true;
            // 
            // lbl_VerifyAlgorithm
            // 
            this.lbl_VerifyAlgorithm.AutoSize = true;
            this.lbl_VerifyAlgorithm.Location = new System.Drawing.Point(290, 205);
            this.lbl_VerifyAlgorithm.Name = "lbl_VerifyAlgorithm";
            this.lbl_VerifyAlgorithm.Size = new System.Drawing.Size(48, 12);
            this.lbl_VerifyAlgorithm.TabIndex = 24;
            this.lbl_VerifyAlgorithm.Text = "認証方式";
            // 
            // cmb_VerifyAlgorithm
            // 
            this.cmb_VerifyAlgorithm.FormattingEnabled = true;
            this.cmb_VerifyAlgorithm.Items.AddRange(new object[] {
            "PLAIN",
            "CRAM-MD5"});
            this.cmb_VerifyAlgorithm.Location = new System.Drawing.Point(386, 202);
            this.cmb_VerifyAlgorithm.Name = "cmb_VerifyAlgorithm";
            this.cmb_VerifyAlgorithm.Size = new System.Drawing.Size(170, 20);
            this.cmb_VerifyAlgorithm.TabIndex = 25;
            // 
            // chk_SSLCheck
            // 
            this.chk_SSLCheck.AutoSize = true;
            this.chk_SSLCheck.Location = new System.Drawing.Point(12, 236);
            this.chk_SSLCheck.Name = "chk_SSLCheck";
            this.chk_SSLCheck.Size = new System.Drawing.Size(174, 16);
            this.chk_SSLCheck.TabIndex = 26;
            this.chk_SSLCheck.Text = "サーバー証明書を検証しない";
            this.chk_SSLCheck.UseVisualStyleBackColor = true;
            // 
            // btn_Save
            // 
            this.btn_Save.Location = new System.Drawing.Point(406, 262);
            this.btn_Save.Name = "btn_Save";
            this.btn_Save.Size = new System.Drawing.Size(72, 27);
            this.btn_Save.TabIndex = 27;
            this.btn_Save.Text = "保存(&S)";
            this.btn_Save.UseVisualStyleBackColor = true;
            this.btn_Save.Click += new System.EventHandler(this.btn_Save_Click);
            // 
            // btn_Cancel
            // 
            this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_Cancel.Location = new System.Drawing.Point(484, 262);
            this.btn_Cancel.Name = "btn_Cancel";
            this.btn_Cancel.Size = new System.Drawing.Size(72, 27);
            this.btn_Cancel.TabIndex = 28;
            this.btn_Cancel.Text = "キャンセル";
            this.btn_Cancel.UseVisualStyleBackColor = true;
            this.btn_Cancel.Click += new System.EventHandler(this.btn_Cancel_Click);
            // 
            // frm_Settings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_Cancel;
            this.ClientSize = new System.Drawing.Size(568, 301);
            this.Controls.Add(this.btn_Cancel);
            this.Controls.Add(this.btn_Save);
            this.Controls.Add(this.chk_SSLCheck);
            this.Controls.Add(this.cmb_VerifyAlgorithm);
            this.Controls.Add(this.lbl_VerifyAlgorithm);
            this.Controls.Add(this.chk_SmtpAUTH);
            this.Controls.Add(this.cmb_SmtpSSL);
            this.Controls.Add(this.lbl_SmtpSSL);
            this.Controls.Add(this.txt_SmtpPassword);
            this.Controls.Add(this.lbl_SmtpPassword);
            this.Controls.Add(this.txt_SmtpAccount);
            this.Controls.Add(this.lbl_SmtpAccount);
            this.Controls.Add(this.nud_SmtpPort);
            this.Controls.Add(this.lbl_SmtpPort);
            this.Controls.Add(this.txt_SmtpServer);
            this.Controls.Add(this.lbl_SmtpServer);
            this.Controls.Add(this.chk_APOP);
            this.Controls.Add(this.chk_PopSSL);
            this.Controls.Add(this.txt_Password);
            this.Controls.Add(this.lbl_Password);
            this.Controls.Add(this.txt_Account);
            this.Controls.Add(this.lbl_Account);
            this.Controls.Add(this.nud_Port);
            this.Controls.Add(this.lbl_Port);
            this.Controls.Add(this.txt_PopServer);
            this.Controls.Add(this.lbl_PopServer);
            this.Controls.Add(this.chk_PopUp);
            this.Controls.Add(this.nud_Timer);
            this.Controls.Add(this.lbl_Timer);
            this.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_Settings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JalleLio 新着メールチェック設定";
            ((System.ComponentModel.ISupportInitialize)(this.nud_Timer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Port)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nud_SmtpPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbl_Timer;
        private System.Windows.Forms.NumericUpDown nud_Timer;
        private System.Windows.Forms.CheckBox chk_PopUp;
        private System.Windows.Forms.Label lbl_PopServer;
        private System.Windows.Forms.TextBox txt_PopServer;
        private System.Windows.Forms.Label lbl_Port;
        private System.Windows.Forms.NumericUpDown nud_Port;
        private System.Windows.Forms.Label lbl_Account;
        private System.Windows.Forms.TextBox txt_Account;
        private System.Windows.Forms.Label lbl_Password;
        private System.Windows.Forms.TextBox txt_Password;
        private System.Windows.Forms.CheckBox chk_PopSSL;
        private System.Windows.Forms.CheckBox chk_APOP;
        private System.Windows.Forms.Label lbl_SmtpServer;
        private System.Windows.Forms.TextBox txt_SmtpServer;
        private System.Windows.Forms.Label lbl_SmtpPort;
        private System.Windows.Forms.NumericUpDown nud_SmtpPort;
        private System.Windows.Forms.Label lbl_SmtpAccount;
        private System.Windows.Forms.TextBox txt_SmtpAccount;
        private System.Windows.Forms.Label lbl_SmtpPassword;
        private System.Windows.Forms.TextBox txt_SmtpPassword;
        private System.Windows.Forms.Label lbl_SmtpSSL;
        private System.Windows.Forms.ComboBox cmb_SmtpSSL;
        private System.Windows.Forms.CheckBox chk_SmtpAUTH;
        private System.Windows.Forms.Label lbl_VerifyAlgorithm;
        private System.Windows.Forms.ComboBox cmb_VerifyAlgorithm;
        private System.Windows.Forms.CheckBox chk_SSLCheck;
        private System.Windows.Forms.Button btn_Save;
        private System.Windows.Forms.Button btn_Cancel;
    }
}
