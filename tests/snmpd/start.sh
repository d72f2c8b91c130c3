#!/bin/sh
# Starts Net-SNMP's snmpd on udp:127.0.0.1:161 with tests/snmpd/snmpd.conf, in the background.
# Everything the daemon writes (users, engine data, pid, log) goes under $SNMPD_TMP.
# Stops an instance that an earlier run of this script started, then waits until the agent answers.
set -e
here=$(cd "$(dirname "$0")" && pwd)
SNMPD_TMP=${SNMPD_TMP:-/tmp/snmpd-tests}

pid=$(cat "$SNMPD_TMP/snmpd.pid" 2>/dev/null || true)
if [ -n "$pid" ] && grep -q snmpd "/proc/$pid/cmdline" 2>/dev/null; then
    kill "$pid"
    i=0
    while grep -q snmpd "/proc/$pid/cmdline" 2>/dev/null && [ $i -lt 25 ]; do sleep 0.2; i=$((i + 1)); done
fi
rm -rf "$SNMPD_TMP"
mkdir -p "$SNMPD_TMP"

SNMP_PERSISTENT_DIR="$SNMPD_TMP" MIBS= /usr/sbin/snmpd -C -c "$here/snmpd.conf" \
    -p "$SNMPD_TMP/snmpd.pid" -Lf "$SNMPD_TMP/snmpd.log"

i=0
until SNMP_PERSISTENT_DIR="$SNMPD_TMP" snmpget -v2c -c public -t 1 -r 0 -On 127.0.0.1:161 1.3.6.1.2.1.1.5.0 >/dev/null 2>&1; do
    i=$((i + 1))
    if [ $i -ge 20 ]; then
        echo "snmpd did not answer; log: $SNMPD_TMP/snmpd.log" >&2
        exit 1
    fi
    sleep 0.5
done
echo "snmpd is answering on udp:127.0.0.1:161 (pid $(cat "$SNMPD_TMP/snmpd.pid"))"
