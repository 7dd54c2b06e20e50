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
if [[ -z ${DISPLAY:-} ]]; then
  exec xvfb-run -a -s "-screen 0 1024x768x24" mono "$exe" "$@"
fi
exec mono "$exe" "$@"
