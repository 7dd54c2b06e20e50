# 実行用の共通設定 (他のスクリプトが source する)
#   REPO  リポジトリ、RUN  実行フォルダ (既定 <repo>/.run、JALLELIO_RUN で変更)
#   RUN/JalleLio がインストール先、RUN/registry が Mono のレジストリ (HKLM)
REPO=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
RUN=${JALLELIO_RUN:-$REPO/.run}
INSTALL=$RUN/JalleLio
CONFIG=${JALLELIO_CONFIG:-Release}
export MONO_IOMAP=all
export MONO_REGISTRY_PATH=$RUN/registry
export CUPS_SERVER=$RUN/cups/cups.sock
# Process.Start("C:\JalleLio\X.exe") の子の mono は Windows のパスのままで、横の dll を探せない: インストール先でも探させる
export MONO_PATH=$INSTALL
SQL_PORT=14330
SQL_SA_PASSWORD='<SA_PASSWORD>'

# プログラム名 → ビルド出力の exe
exe_path() {
  local p
  case $1 in
    SYVOTRO_M_WRAPPER)            p=src/SYVOTRO_M_WRAPPER ;;
    SYVOTRO_M_LAUNCHER)           p=src/SYVOTRO_M_LAUNCHER ;;
    JalleLio_CertUpdate_201801|JalleLio_CertUpdate_201801@010) p=src/JalleLio_CertUpdate_201801; set -- JalleLio_CertUpdate_201801 ;;
    JalleLio_CertUpdate_201801@005) p=older/JalleLio_CertUpdate_201801; set -- JalleLio_CertUpdate_201801 ;;
    EnCnt_MailCheck)              p=src/EnCnt_MailCheck ;;
    _20170807_DropCreateIndex_IX) p=src/_20170807_DropCreateIndex_IX ;;
    DropCreateIndexIx)            p=src/DropCreateIndexIx ;;
    certficate_relation_repair)   p=src/certficate_relation_repair ;;
    Send_Report_mail)             p=src/Send_Report_mail ;;
    Genecon_Setting)              p=src/Genecon_Setting ;;
    MailSendRecive_Registration)  p=src/MailSendRecive_Registration ;;
    MailSendRecive_Example)       p=src/MailSendRecive_Example ;;
    VALMEVIO_Example)             p=src/VALMEVIO_Example ;;
    SYVOTRO_M_MAIN)               p=stubs/SYVOTRO_M_MAIN ;;
    *) echo "unknown program: $1" >&2; return 1 ;;
  esac
  echo "$REPO/$p/bin/$CONFIG/net48/$1.exe"
}
