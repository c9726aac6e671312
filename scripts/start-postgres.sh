#!/usr/bin/env bash
# Starts (once) a local PostgreSQL cluster for the panel, the API stand-in and the tests:
# 127.0.0.1:5433, trust auth for the `postgres` user, data in $SOLMEREX_PGDATA (default /tmp/solmerex-pg).
# initdb refuses root, so as root the cluster runs as the `postgres` user.
set -euo pipefail
BIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
DATA=${SOLMEREX_PGDATA:-/tmp/solmerex-pg}
PORT=5433
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }

if [ ! -s "$DATA/PG_VERSION" ]; then
    mkdir -p "$DATA"
    if [ "$(id -u)" = 0 ]; then chown postgres "$DATA"; fi
    as_pg "$BIN/initdb" -D "$DATA" -U postgres --auth=trust >/dev/null
fi
if ! as_pg "$BIN/pg_ctl" -D "$DATA" status >/dev/null 2>&1; then
    as_pg "$BIN/pg_ctl" -D "$DATA" -l "$DATA/server.log" -w \
        -o "-p $PORT -k /tmp -c listen_addresses=127.0.0.1" start >/dev/null
fi
echo "PostgreSQL running on 127.0.0.1:$PORT"
