#!/bin/bash
# 代役のサーバーを起動/停止する: SQL Server (stubs/SqlServer、127.0.0.1:14330、RUN/sql にデータ)、
# SMTP/POP3 (run/mailservers.sh、RUN/mail) と、印刷先のプリンタ (CUPS、RUN/cups、出力は捨てる)。起動は冪等。
#   usage: run/servers.sh start|stop
set -euo pipefail
source "$(dirname "$0")/common.sh"
sqldll=$REPO/stubs/SqlServer/bin/$CONFIG/net10.0/SqlServer.dll
answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
case ${1:-} in
  start)
    mkdir -p "$RUN/sql"
    if ! answers $SQL_PORT; then
      # データベースが無ければスキーマの後にインストールイメージの内容を流して作る
      for db in JALLELIO:local JalleLioCloud:cloud; do
        cat "$REPO/schema/${db#*:}.sql" "$REPO/install/${db%:*}.data.sql" > "$RUN/sql/${db%:*}.init.sql"
      done
      nohup dotnet "$sqldll" --port $SQL_PORT --data "$RUN/sql" --sa "$SQL_SA_PASSWORD" \
        --init "JALLELIO=$RUN/sql/JALLELIO.init.sql" --init "JalleLioCloud=$RUN/sql/JalleLioCloud.init.sql" \
        > "$RUN/sql/server.log" 2>&1 &
      echo $! > "$RUN/sql/server.pid"
      for i in $(seq 100); do answers $SQL_PORT && break; sleep 0.2; done
      answers $SQL_PORT || { cat "$RUN/sql/server.log" >&2; exit 1; }
    fi
    "$REPO/run/mailservers.sh" start "$RUN/mail"
    if [[ ! -S $CUPS_SERVER ]]; then
      mkdir -p "$RUN/cups/spool" "$RUN/cups/tmp" "$RUN/cups/state" "$RUN/cups/cache"
      printf 'FileDevice Yes\nServerRoot %s\nRequestRoot %s/spool\nTempDir %s/tmp\nStateDir %s/state\nCacheDir %s/cache\nErrorLog %s/error_log\nAccessLog %s/access_log\nPageLog %s/page_log\n' \
        "$RUN/cups" "$RUN/cups" "$RUN/cups" "$RUN/cups" "$RUN/cups" "$RUN/cups" "$RUN/cups" "$RUN/cups" > "$RUN/cups/cups-files.conf"
      printf 'Listen %s\nWebInterface No\n<Location />\n  Order allow,deny\n  Allow all\n</Location>\n' "$CUPS_SERVER" > "$RUN/cups/cupsd.conf"
      cupsd -c "$RUN/cups/cupsd.conf" -s "$RUN/cups/cups-files.conf"
      for i in $(seq 50); do [[ -S $CUPS_SERVER ]] && break; sleep 0.1; done
      lpadmin -p JalleLio -E -v file:///dev/null && lpadmin -d JalleLio
    fi ;;
  stop)
    [[ -f $RUN/sql/server.pid ]] && kill "$(cat "$RUN/sql/server.pid")" 2>/dev/null || true
    rm -f "$RUN/sql/server.pid"
    "$REPO/run/mailservers.sh" stop "$RUN/mail"
    [[ -f $RUN/cups/state/cupsd.pid ]] && kill "$(cat "$RUN/cups/state/cupsd.pid")" 2>/dev/null || true
    rm -f "$CUPS_SERVER" ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
