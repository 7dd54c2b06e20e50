using System.Windows.Forms;

namespace ValdaLor
{
////ユーザ情報クラス
public class MemberProfile
{
    //プロパティ
    //ユーザ情報マスタＩＤ
    public int int_MID { get; set; }

    //ユーザ単位承認タグ
    public string str_Approva { get; set; }

    //名前
    public string str_Name { get; set; }

    //パスワード
    public string str_Password { get; set; }

    //部署
    public string str_Department { get; set; }

    //郵便番号
    public string str_PostNo { get; set; }

    //県
    public string str_State { get; set; }

    //電話番号
    public string str_TEL { get; set; }

    //FAXNo
    public string str_FAX { get; set; }

    //コンストラクタ
    public MemberProfile()
    {
    }
}
}
