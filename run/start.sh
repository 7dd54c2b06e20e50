#!/bin/bash
# プログラムを1つ起動する: 実行フォルダを用意し、代役のサーバーを起動して、RUN をカレントに mono で実行する。
# 画面のあるプログラムは DISPLAY が無ければ Xvfb の中で動かす。   usage: run/start.sh <program> [args...]
set -euo pipefail
source "$(dirname "$0")/common.sh"
prog=$1; shift
exe=$(exe_path "$prog")
"$REPO/run/prepare.sh"
"$REPO/run/servers.sh" start >/dev/null
cd "$RUN"
# Windows のコマンドプロンプト (%ComSpec%) は cmd の代役 (get_settings の reg・find・systeminfo・wmic・dxdiag も中に持つ)
export ComSpec=$REPO/stubs/cmd/bin/$CONFIG/net48/cmd.exe
if [[ $prog == MailSendRecive_Registration ]]; then
  # 007 は cmd.exe /C <実行環境のフォルダ>/RegAsm.exe "C:\JalleLio\MailSendRecive.dll" を流す: インストール先に dll と
  # その依存、PATH に cmd.exe、Mono の実行環境のフォルダ (RuntimeEnvironment.GetRuntimeDirectory()、root で書く) に RegAsm.exe
  cp "$REPO"/src/MailSendRecive/bin/$CONFIG/net48/*.dll "$INSTALL/"
  mkdir -p "$RUN/bin" && install -m 755 "$REPO/stubs/cmd/bin/$CONFIG/net48/cmd.exe" "$RUN/bin/"
  install -m 755 "$REPO/stubs/RegAsm/bin/$CONFIG/net48/RegAsm.exe" "$(dirname "$(command -v mono)")/../lib/mono/4.5/"
  export PATH=$RUN/bin:$PATH
fi
if [[ -z ${DISPLAY:-} ]]; then
  exec xvfb-run -a -s "-screen 0 1024x768x24" mono "$exe" "$@"
fi
exec mono "$exe" "$@"
