#!/bin/bash
# 代役のサーバーを起動/停止する: SQL Server (stubs/SqlServer、127.0.0.1:14330、RUN/sql にデータ) と
# SMTP/POP3 (run/mailservers.sh、RUN/mail)。起動は冪等。   usage: run/servers.sh start|stop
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
    "$REPO/run/mailservers.sh" start "$RUN/mail" ;;
  stop)
    [[ -f $RUN/sql/server.pid ]] && kill "$(cat "$RUN/sql/server.pid")" 2>/dev/null || true
    rm -f "$RUN/sql/server.pid"
    "$REPO/run/mailservers.sh" stop "$RUN/mail" ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
