#!/usr/bin/env bash
# Starts KitchenMonitor on this machine: installs what is missing, builds, then starts the SQL Server
# stand-in (stubs/) with the schema and the SQL scripts given, fastcgi-mono-server4 serving src/ and
# nginx on 127.0.0.1.   Usage: ./start.sh [orders.sql ...]    ./start.sh stop
# Settings: WEB_PORT (nginx, 8080), FASTCGI_PORT (9000); the database's port is the one that
# src/web.config's DD_ConnectionString names.
set -euo pipefail
scripts=()
for script in "$@"; do [ "$script" = stop ] || scripts+=("$(realpath "$script")"); done
cd "$(dirname "$0")"
ROOT=$PWD
RUN=$ROOT/.run
WEB_PORT=${WEB_PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}
DB_PORT=$(grep -o 'Data Source=127.0.0.1,[0-9]*' src/web.config | cut -d, -f2)

stop() {
    [ -f "$RUN/nginx.pid" ] && nginx -p "$RUN" -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
    for name in fastcgi standin; do
        [ -f "$RUN/$name.pid" ] && kill "$(cat "$RUN/$name.pid")" 2>/dev/null || true
        rm -f "$RUN/$name.pid"
    done
}

wait_for() {
    for _ in $(seq 1 120); do
        if eval "$1" 2>/dev/null; then return 0; fi
        sleep 1
    done
    echo "no answer from: $1; logs are in $RUN" >&2
    exit 1
}

if [ "${1:-}" = stop ]; then stop; exit 0; fi

if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || ! command -v mcs >/dev/null; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete mono-fastcgi-server4 nginx-light curl >/dev/null
fi

stop
mkdir -p "$RUN/tmp"
dotnet build src -nologo -v q
mcs -nologo -out:"$RUN/SqlServerStandIn.exe" -r:Mono.Data.Sqlite -r:System.Data stubs/*.cs

rm -f "$RUN/kitchen.db"
mono "$RUN/SqlServerStandIn.exe" "$DB_PORT" "$RUN/kitchen.db" src/App_Data/schema.sql "${scripts[@]}" >"$RUN/standin.log" 2>&1 &
echo $! >"$RUN/standin.pid"
wait_for "(exec 3<>/dev/tcp/127.0.0.1/$DB_PORT)"

fastcgi-mono-server4 /socket=tcp:127.0.0.1:"$FASTCGI_PORT" /applications=/:"$ROOT/src/" >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"

cat >"$RUN/nginx.conf" <<EOF
pid $RUN/nginx.pid;
error_log $RUN/nginx.log;
events { worker_connections 64; }
http {
    access_log off;
    client_body_temp_path $RUN/tmp;
    fastcgi_temp_path $RUN/tmp;
    server {
        listen 127.0.0.1:$WEB_PORT;
        root $ROOT/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
EOF
nginx -p "$RUN" -c "$RUN/nginx.conf"
wait_for "curl -sf -m 120 -o /dev/null http://127.0.0.1:$WEB_PORT/index.aspx"
echo "KitchenMonitor: http://127.0.0.1:$WEB_PORT/index.aspx"
