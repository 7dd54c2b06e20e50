/*
 * Holds ini templates as string constants, one per target file. They mostly list sections with
 * empty keys, and a few keys carry default values.
 */
namespace ValdaLor
{
    /// <summary>
    /// 組み込みのiniテンプレート。インストール先のiniへマージされ、足りないセクション・キーを補う。
    /// パスの値は class_Share.fn_set_ini が、メールの値は fn_set_ini_mail が後から書き込む。
    /// </summary>
    public static class class_Rsources
    {
        /// <summary>
        /// Besides its empty keys, this template presets DB_NAME and HardEDI_DeleteCount.
        /// </summary>
        public const string str_SyvoTro_ini =
@"[DATABASE]
SERVER_NAME=
DB_NAME=JALLELIO
USER_NAME=
PASSWORD=

[Agreement]
CensNo=

[JALLELIO]
PATH=
SENDROOT=
GENPONRIREKIOUTPATH=

[GIJYUTU]
PATH=

[SYVOTRO_M_LAUNCHER]
HardEDI_DeleteCount=30
";

        public const string str_RSMail_ini =
@"[folder]
SendFolder=
ReceiveFolder=
CmdbFolder=
WorkFolder=

[keymanage]
KeyRoot=
LogDir=

[JALLELIO]
EasyEDIPath=

[network]
VerifyAlgorithm=
";

        /// <summary>
        /// A reduced form of str_RSMail_ini that keeps only ReceiveFolder and LogDir.
        /// </summary>
        public const string str_CONTRACT_RSMail_ini =
@"[folder]
ReceiveFolder=

[keymanage]
LogDir=
";

        public const string str_CinetAPI_ini =
@"[Folder]
RootPath=
";

        public const string str_EDITRL_ini =
@"[DIRECTORY]
OWN=
USR=
SMC=
TPC=
PIC=
PICLIST=
PICHEAD=
ACKNOWLEDGE=
LOCAL=
STANDARD=
STAT=
WORK=
LOG=
";

        /// <summary>
        /// Reuses the text of str_EDITRL_ini, so both templates change together.
        /// </summary>
        public const string str_CONTRACT_EDITRL_ini = str_EDITRL_ini;

        public const string str_MSDE_DBTOOL_ini = "";

        public const string str_MailCheck_ini =
@"[MailCheck]
Timer=10
Interval=3000
PopUp=ON
MCompCount=0
OCompCount=0

[MComp1]
Name=
Address=
PopServer=
Port=110
PopSSL=0
SSLCheck=0
Account=
Password=
SmtpServer=
SmtpPort=25
SmtpSSL=0
SmtpAUTH=0
SmtpAccount=
SmtpPassword=

[Auth]
APOP=0
VerifyAlgorithm=
";
    }
}
