#!/bin/bash
# Stand-in mail hosts for runs and tests (Debian packages python3-aiosmtpd and dovecot-pop3d):
#   SMTP 127.0.0.1:2525  aiosmtpd with the Mailbox handler (AUTH PLAIN/LOGIN checked against the one account),
#                        delivering every mail into the test mailbox's Maildir
#   POP3 127.0.0.1:1110  dovecot serving that Maildir to the one account
# All state (config, Maildir, logs, pids) lives under the folder given. Run as root (dovecot serves the mail as
# nobody, so the folder must be reachable by nobody).
# Usage: run/mailservers.sh start|stop DIR      (start is idempotent and returns when both ports answer;
#        SMTP_PORT / POP3_PORT in the environment move the ports)
set -euo pipefail
MAIL_USER=jallelio
MAIL_PASS=JalleLioPop3
SMTP_PORT=${SMTP_PORT:-2525}
POP3_PORT=${POP3_PORT:-1110}

cmd=${1:-}; dir=${2:-}
[[ ( $cmd == start || $cmd == stop ) && -n $dir ]] || { echo "usage: $0 start|stop DIR" >&2; exit 2; }
mkdir -p "$dir"; dir=$(cd "$dir" && pwd)
maildir=$dir/mail/$MAIL_USER/Maildir

answers() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
alive() { [[ -f $1 ]] && kill -0 "$(cat "$1")" 2>/dev/null; }

if [[ $cmd == stop ]]; then
  for f in "$dir/smtp.pid" "$dir/pop3/run/master.pid"; do
    if alive "$f"; then
      pid=$(cat "$f"); kill "$pid"
      for i in $(seq 50); do kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
    fi
    rm -f "$f"
  done
  echo "mail servers stopped ($dir)"
  exit 0
fi

[[ $(id -u) == 0 ]] || { echo "$0: run as root" >&2; exit 1; }
mkdir -p "$maildir"/{cur,new,tmp} "$dir/pop3/run" "$dir/pop3/state"
chown -R nobody:nogroup "$dir/mail"
setpriv --reuid=nobody --regid=nogroup --clear-groups test -w "$maildir/new" ||
  { echo "$0: $dir is not reachable by user nobody (a parent folder lacks o+x)" >&2; exit 1; }

# POP3: dovecot
if ! alive "$dir/pop3/run/master.pid"; then
  answers $POP3_PORT && { echo "$0: port $POP3_PORT is taken by another program" >&2; exit 1; }
  echo "$MAIL_USER:{PLAIN}$MAIL_PASS" > "$dir/pop3/users"
  cat > "$dir/pop3/dovecot.conf" <<EOF
protocols = pop3
listen = 127.0.0.1
base_dir = $dir/pop3/run
state_dir = $dir/pop3/state
log_path = $dir/pop3/dovecot.log
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
mail_location = maildir:$dir/mail/%u/Maildir
passdb {
  driver = passwd-file
  args = scheme=PLAIN username_format=%u $dir/pop3/users
}
userdb {
  driver = static
  args = uid=nobody gid=nogroup home=$dir/mail/%u
}
service pop3-login {
  inet_listener pop3 {
    address = 127.0.0.1
    port = $POP3_PORT
  }
}
EOF
  dovecot -c "$dir/pop3/dovecot.conf"
fi

# SMTP: aiosmtpd, Mailbox handler into the test Maildir, AUTH without TLS against the one account
if ! alive "$dir/smtp.pid"; then
  answers $SMTP_PORT && { echo "$0: port $SMTP_PORT is taken by another program" >&2; exit 1; }
  MAIL_USER=$MAIL_USER MAIL_PASS=$MAIL_PASS nohup setpriv --reuid=nobody --regid=nogroup --clear-groups \
    /usr/bin/python3 -c '
import os, sys, asyncio
from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult
def auth(server, session, envelope, mechanism, data):
    ok = data.login.decode() == os.environ["MAIL_USER"] and data.password.decode() == os.environ["MAIL_PASS"]
    return AuthResult(success=ok, handled=False)
c = Controller(Mailbox(sys.argv[1]), hostname="127.0.0.1", port=int(sys.argv[2]),
               authenticator=auth, auth_require_tls=False)
c.start()
asyncio.new_event_loop().run_forever()
' "$maildir" $SMTP_PORT > "$dir/smtp.log" 2>&1 &
  echo $! > "$dir/smtp.pid"
fi

for i in $(seq 100); do
  answers $SMTP_PORT && answers $POP3_PORT && break
  [[ $i == 100 ]] && { echo "$0: servers did not answer; see $dir/smtp.log $dir/pop3/dovecot.log" >&2; exit 1; }
  sleep 0.2
done
echo "mail servers up ($dir): SMTP 127.0.0.1:$SMTP_PORT, POP3 127.0.0.1:$POP3_PORT, user $MAIL_USER password $MAIL_PASS"
