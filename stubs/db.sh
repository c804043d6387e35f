#!/bin/bash
# Stand-in for the ERP's SQL Server: a private MariaDB holding the sample company (stubs/sql/*.sql).
#   db.sh start        start it (port 3399, 127.0.0.1) and load the sample company into database podmiot
#   db.sh stop         stop it
#   db.sh load NAME    (re)create database NAME from stubs/sql/*.sql
set -e
D=${BACKEND_DB_DIR:-/tmp/backend-mariadb}
SQL=$(cd "$(dirname "$0")" && pwd)/sql

dziala() { mariadb-admin --no-defaults -S "$D/mysql.sock" -uroot ping >/dev/null 2>&1; }

laduj() {
    mariadb --no-defaults -S "$D/mysql.sock" -uroot -e "DROP DATABASE IF EXISTS \`$1\`; CREATE DATABASE \`$1\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;"
    for f in "$SQL"/*.sql; do
        [ -e "$f" ] || continue
        mariadb --no-defaults -S "$D/mysql.sock" -uroot --default-character-set=utf8mb4 "$1" < "$f" || { echo "Błąd w $f" >&2; exit 1; }
    done
}

case "$1" in
start)
    if dziala; then echo "MariaDB już działa ($D)"; exit 0; fi
    if [ ! -d "$D/mysql" ]; then
        mkdir -p "$D"
        mariadb-install-db --no-defaults --datadir="$D" --user=root --auth-root-authentication-method=normal \
            --skip-test-db --lower-case-table-names=1 >"$D/install.log" 2>&1
    fi
    mariadbd --no-defaults --datadir="$D" --socket="$D/mysql.sock" --pid-file="$D/mariadbd.pid" --port=3399 \
        --bind-address=127.0.0.1 --lower-case-table-names=1 --user=root --character-set-server=utf8mb4 \
        --collation-server=utf8mb4_general_ci >"$D/mariadbd.log" 2>&1 &
    for i in $(seq 1 60); do dziala && break; sleep 0.5; done
    dziala || { echo "MariaDB nie wystartował, zob. $D/mariadbd.log" >&2; exit 1; }
    mariadb --no-defaults -S "$D/mysql.sock" -uroot -e "CREATE USER IF NOT EXISTS root@'127.0.0.1' IDENTIFIED BY ''; GRANT ALL PRIVILEGES ON *.* TO root@'127.0.0.1' WITH GRANT OPTION; FLUSH PRIVILEGES;"
    laduj podmiot
    echo "MariaDB działa na 127.0.0.1:3399 ($D), baza podmiot załadowana"
    ;;
stop)
    [ -f "$D/mariadbd.pid" ] || { echo "MariaDB nie działa"; exit 0; }
    pid=$(cat "$D/mariadbd.pid")
    kill "$pid" 2>/dev/null || true
    while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
    echo "MariaDB zatrzymany"
    ;;
load)
    [ -n "$2" ] || { echo "Użycie: $0 load NAZWA_BAZY" >&2; exit 1; }
    laduj "$2"
    ;;
*)
    echo "Użycie: $0 start|stop|load NAZWA_BAZY" >&2; exit 1
    ;;
esac
