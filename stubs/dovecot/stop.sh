#!/bin/bash
# Stops the local Dovecot started by start.sh (same DOVECOT_DIR).
DIR=${DOVECOT_DIR:-/tmp/zenvotec-dovecot}
[ -f "$DIR/dovecot.conf" ] && /usr/sbin/dovecot -c "$DIR/dovecot.conf" stop
