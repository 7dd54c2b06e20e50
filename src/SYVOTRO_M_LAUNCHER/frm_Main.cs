/*
 * Borderless login form. It checks a numeric user ID and password against staff records loaded
 * through class_JalleLio, then starts SYVOTRO_M_MAIN and closes itself. Picture boxes act as
 * buttons, swapping images on mouse events, and dragging the background moves the form. Pressing
 * Enter in the password box runs the same path as the Login button.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ValdaLor;

using VALMEVIO;

namespace SYVOTRO_M_LAUNCHER
{
    /// <summary>
    /// ログイン画面。自社担当者Ｍの担当者ID・パスワードで認証し、SYVOTRO_M_MAIN を起動する。
    /// </summary>
    public partial class frm_Main : Form
    {
        public frm_Main()
        {
            InitializeComponent();

            // 画像ボタン (通常 _1 / マウスオーバー _2 / 押下 _3)
            fn_SetImageButton(pic_Login, Properties.Resources.login_1, Properties.Resources.login_2, Properties.Resources.login_3);
            fn_SetImageButton(pic_Cancel, Properties.Resources.cancel_1, Properties.Resources.cancel_2, Properties.Resources.cancel_3);
            fn_SetImageButton(pic_Close, Properties.Resources.close_1, Properties.Resources.close_2, Properties.Resources.close_3);
            fn_SetImageButton(pic_Minimized, Properties.Resources.minimized_1, Properties.Resources.minimized_2, Properties.Resources.minimized_3);

            // 枠なしフォームなので背景のドラッグで移動する
            new class_From_Control_DefaultSettings_instance.ObjectMove_FormMove(this, false).Add(this);
        }

        /// <summary>
        /// Each handler captures its own images. On MouseUp, the hover image returns only if the
        /// pointer is still inside the picture box, so releasing outside shows the normal image.
        /// </summary>
        private static void fn_SetImageButton(PictureBox pic, Image img_Normal, Image img_Hover, Image img_Down)
        {
            pic.Image = img_Normal;
            pic.MouseEnter += (s, e) => pic.Image = img_Hover;
            pic.MouseLeave += (s, e) => pic.Image = img_Normal;
            pic.MouseDown += (s, e) => pic.Image = img_Down;
            pic.MouseUp += (s, e) => pic.Image = pic.ClientRectangle.Contains(e.Location) ? img_Hover : img_Normal;
        }

        #region "ボタン"
        private void pic_Login_Click(object sender, EventArgs e)
        {
            // The user ID is trimmed but the password is not, so spaces in the password must match
            // exactly.
            if (txt_UserID.Text.Trim() == "" || txt_Password.Text == "")
            {
                class_GalveVia_Aggregate.MsgBox_W("ユーザーIDとパスワードを入力してください。");
                (txt_UserID.Text.Trim() == "" ? txt_UserID : txt_Password).Focus();
                return;
            }

            // 自社Ｍ・自社担当者Ｍ (担当者パスワードは復号済み) を読み込む
            class_JalleLio cls_JalleLio = new class_JalleLio(new class_t_notification_log());
            // If p_bol_Standby is false, login stops here and no lookup is done.
            if (!cls_JalleLio.p_bol_Standby)
            {
                class_GalveVia_Aggregate.MsgBox_E("担当者情報を取得できませんでした。\r\nデータベースの設定を確認してください。");
                return;
            }

            int int_ID;
            // A non-numeric ID such as "abc" gives null without searching. Otherwise every
            // company's staff list is searched and the first record with matching int_MID and an
            // exactly equal password wins.
            class_jishaTantoshaM tanto = !int.TryParse(txt_UserID.Text.Trim(), out int_ID) ? null
                : cls_JalleLio.cls_list_jishaM
                    .SelectMany(j => j.list_jishaTantoshaM)
                    .FirstOrDefault(t => t.int_MID == int_ID && t.str_Password == txt_Password.Text);
            // The ID and the password failures share one message, and only the password box is
            // cleared.
            if (tanto == null)
            {
                class_GalveVia_Aggregate.MsgBox_W("ユーザーIDまたはパスワードが違います。");
                txt_Password.Clear();
                txt_Password.Focus();
                return;
            }

            string str_Main = class_Path_And_Name.Exe.SYVOTRO_M_MAIN;
            // A null path shows an error and keeps the form open.
            if (str_Main == null)
            {
                class_GalveVia_Aggregate.MsgBox_E("SYVOTRO_M_MAIN.exe が見つかりません。");
                return;
            }
            Process.Start(str_Main);
            Close();
        }

        private void pic_Cancel_Click(object sender, EventArgs e)
        {
            // Clears both boxes only; no data was loaded yet, so nothing else needs resetting.
            txt_UserID.Clear();
            txt_Password.Clear();
            txt_UserID.Focus();
        }

        private void pic_Close_Click(object sender, EventArgs e) => Close();

        private void pic_Minimized_Click(object sender, EventArgs e) => WindowState = FormWindowState.Minimized;

        private void txt_Password_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys are ignored, and Enter goes through the same empty-field and credential
            // checks as the Login button.
            if (e.KeyCode == Keys.Enter) pic_Login_Click(sender, e);
        }
        #endregion
    }
}
