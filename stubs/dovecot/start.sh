#!/bin/bash
# Starts the local Dovecot IMAP server in the background on a fresh mail folder and waits until
# its port answers; prints the port. Running it again restarts it on fresh mail.
# Environment: DOVECOT_DIR (runtime folder, default /tmp/zenvotec-dovecot), IMAP_PORT (10143).
# Account: test@example.com / secret (see users).
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
DIR=${DOVECOT_DIR:-/tmp/zenvotec-dovecot}
PORT=${IMAP_PORT:-10143}

"$HERE/stop.sh" >/dev/null 2>&1 || true
rm -rf "$DIR"
mkdir -p "$DIR/run" "$DIR/state" "$DIR/mail"
cp "$HERE/users" "$DIR/users"
LOGIN_USER=$(id -un)
MAIL_USER=$(id -un)
if [ "$(id -u)" = 0 ]; then
    LOGIN_USER=nobody
    id dovenull >/dev/null 2>&1 && LOGIN_USER=dovenull
    MAIL_USER=mail
    chown "$MAIL_USER:$(id -gn $MAIL_USER)" "$DIR/mail"
fi
sed -e "s|@DIR@|$DIR|g" -e "s|@PORT@|$PORT|g" \
    -e "s|@USER@|$(id -un)|g" -e "s|@LOGIN_USER@|$LOGIN_USER|g" -e "s|@GROUP@|$(id -gn)|g" \
    -e "s|@UID@|$(id -u $MAIL_USER)|g" -e "s|@GID@|$(id -g $MAIL_USER)|g" \
    "$HERE/dovecot.conf" > "$DIR/dovecot.conf"

/usr/sbin/dovecot -c "$DIR/dovecot.conf" </dev/null >>"$DIR/dovecot.log" 2>&1

i=0
until (exec 3<>"/dev/tcp/127.0.0.1/$PORT") 2>/dev/null; do
    i=$((i + 1))
    if [ $i -ge 100 ]; then
        echo "dovecot did not answer on port $PORT; see $DIR/dovecot.log" >&2
        exit 1
    fi
    sleep 0.1
done
echo "$PORT"
