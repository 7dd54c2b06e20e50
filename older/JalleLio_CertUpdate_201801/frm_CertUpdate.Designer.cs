namespace JalleLio_CertUpdate_201801
{
	partial class frm_CertUpdate
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ValdaLor.class_HardEDI p_log = new ValdaLor.class_HardEDI("JalleLio_CertUpdate_201801.log");

		private bool p_bol_PW_MaskDel
		{
			get;
			set;
		}

		private string strC_MailTo
		{
			get
			{
				return Properties.Settings.Default.strC_MailTo;
			}
		}

		private string strC_Password
		{
			get
			{
				return Properties.Settings.Default.strC_Password;
			}
		}

		private frm_CertUpdate.MailContent Mail = new frm_CertUpdate.MailContent();

		private System.Data.DataRow jisha;

		private System.Data.DataTable tasha;

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.lbl_Main = new System.Windows.Forms.Label();
            this.txt_Password = new System.Windows.Forms.TextBox();
            this.btn_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbl_Main
            // 
            this.lbl_Main.AutoSize = true;
            this.lbl_Main.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lbl_Main.Location = new System.Drawing.Point(12, 9);
            this.lbl_Main.Name = "lbl_Main";
            this.lbl_Main.Size = new System.Drawing.Size(204, 16);
            this.lbl_Main.TabIndex = 0;
            this.lbl_Main.Text = "パスワードを入力して下さい。";
            this.lbl_Main.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbl_Main_MouseDoubleClick);
            // 
            // txt_Password
            // 
            this.txt_Password.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txt_Password.Location = new System.Drawing.Point(16, 32);
            this.txt_Password.Name = "txt_Password";
            this.txt_Password.PasswordChar = '*';
            this.txt_Password.Size = new System.Drawing.Size(129, 25);
            this.txt_Password.TabIndex = 1;
            this.txt_Password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_Password_KeyDown);
            // 
            // btn_OK
            // 
            this.btn_OK.Location = new System.Drawing.Point(151, 32);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(52, 25);
            this.btn_OK.TabIndex = 2;
            this.btn_OK.Text = "OK(&O)";
            this.btn_OK.UseVisualStyleBackColor = true;
            this.btn_OK.Click += new System.EventHandler(this.btn_OK_Click);
            // 
            // frm_CertUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(224, 71);
            this.Controls.Add(this.btn_OK);
            this.Controls.Add(this.txt_Password);
            this.Controls.Add(this.lbl_Main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frm_CertUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "JalleLio証明書更新";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frm_CertUpdate_FormClosing);
            this.Load += new System.EventHandler(this.frm_CertUpdate_Load);
            this.Shown += new System.EventHandler(this.frm_CertUpdate_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lbl_Main;

		private System.Windows.Forms.TextBox txt_Password;

		private System.Windows.Forms.Button btn_OK;
	}
}
