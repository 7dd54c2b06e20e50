#!/bin/bash
# 実行フォルダを用意する: インストールイメージを RUN/JalleLio へ写し、レジストリへインストール先を入れて
# SYVOTRO_M_WRAPPER SetRegistry (インストーラの手順) を流す。C:\JalleLio を名指しするプログラムのために
# RUN/C: と RUN/JalleLio/C: を RUN へのリンクにする。インストール先にはランチャー (と横に要るもの) と本体の代役を
# 置く (起動のたびに新しいビルドで)。   usage: run/prepare.sh [--fresh]
set -euo pipefail
source "$(dirname "$0")/common.sh"
[[ ${1:-} == --fresh ]] && rm -rf "$RUN"
if [[ ! -d $INSTALL ]]; then
  mkdir -p "$RUN"
  cp -r "$REPO/install/JalleLio" "$INSTALL"
  ln -sfn . "$RUN/C:"
  ln -sfn .. "$INSTALL/C:"
  key="$MONO_REGISTRY_PATH/LocalMachine/software/garrobex corp./jallelio"
  mkdir -p "$key"
  printf '<values>\n<value name="InstallPath"\ntype="string">%s</value>\n</values>\n' "$INSTALL" > "$key/values.xml"
  mkdir -p "$INSTALL/KEYMANAGE" "$INSTALL/HardEDI/shouhizei"
  # インストーラの手順: レジストリ、iniのパス、自社の秘密鍵と取引先の証明書の登録
  wrapper() { (cd "$RUN" && mono "$(exe_path SYVOTRO_M_WRAPPER)" "$@" > /dev/null); }
  wrapper SetRegistry
  wrapper set_ini
  wrapper set_p12 "$INSTALL/Setup/JalleLioTest.p12" OwnPin1234
  wrapper set_p7 "$INSTALL/Setup/TestPartner.der" テスト取引先
fi
cp -u "$(dirname "$(exe_path SYVOTRO_M_LAUNCHER)")"/* "$(exe_path SYVOTRO_M_MAIN)" "$INSTALL/"
# Mono (MONO_IOMAP=all) の Process.Start は C:\JalleLio\X.exe のドライブを落として /JalleLio/X.exe を探す: そこを
# インストール先へのリンクにする (root で書く。最後に準備した実行フォルダを指す)
ln -sfn "$INSTALL" /JalleLio
