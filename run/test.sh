#!/bin/bash
# README のテストコマンド: 必要なものを入れ、全プロジェクトをビルドし、代役のサーバーを起動してテストを流す。
set -euo pipefail
cd "$(dirname "$0")/.."
pkgs="mono-complete xvfb fonts-ipafont-gothic imagemagick xdotool x11-utils python3-aiosmtpd dovecot-pop3d cups-daemon cups-client gcc libssl-dev"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $pkgs
fi
export JALLELIO_RUN=$PWD/.run-test
source run/common.sh
dotnet build JalleLio.sln -c $CONFIG
run/servers.sh stop >/dev/null 2>&1 || true
run/prepare.sh --fresh
run/servers.sh start
trap 'run/servers.sh stop >/dev/null 2>&1 || true' EXIT
xvfb-run -a -s "-screen 0 1024x768x24" dotnet test tests/JalleLio.Tests/JalleLio.Tests.csproj -c $CONFIG --no-build "$@"
