#!/usr/bin/env bash
# Starts the SQL Server stand-in on the address and port of settings.json, with fresh sample data.
here=$(cd "$(dirname "$0")" && pwd)
pkill -f "tds_server.py" 2>/dev/null; sleep 0.3
rm -f "$here/data.db"
nohup python3 "$here/tds_server.py" "$@" > /tmp/sqlserver-stand-in.log 2>&1 &
for i in $(seq 50); do grep -q "stand-in on" /tmp/sqlserver-stand-in.log 2>/dev/null && exit 0; sleep 0.1; done
cat /tmp/sqlserver-stand-in.log >&2; exit 1
