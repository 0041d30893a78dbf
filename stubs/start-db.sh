#!/usr/bin/env bash
# Stand-in for the Oracle database: Debian's MariaDB in Oracle mode on 127.0.0.1:3306, with its own
# data folder outside git, the login garneto/garneto and db/schema.sql loaded afresh.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
data=${GARNETO_DB_DIR:-/tmp/garneto-mariadb}
socket=$data/mysqld.sock
options=(--user=mysql --datadir="$data/db" --socket="$socket" --bind-address=127.0.0.1 --port=3306
    --sql-mode=ORACLE,NO_BACKSLASH_ESCAPES --lower-case-table-names=1)

if ! mariadb-admin --socket="$socket" ping >/dev/null 2>&1; then
    mkdir -p "$data" && chown mysql:mysql "$data"
    [ -d "$data/db/mysql" ] || mariadb-install-db "${options[@]}" --auth-root-authentication-method=socket >/dev/null
    mariadbd "${options[@]}" --log-error="$data/error.log" --pid-file="$data/mysqld.pid" >/dev/null 2>&1 &
    for _ in $(seq 60); do
        mariadb-admin --socket="$socket" ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb --socket="$socket" < "$root/db/schema.sql"
mariadb --socket="$socket" -e "CREATE USER IF NOT EXISTS 'garneto'@'127.0.0.1' IDENTIFIED BY 'garneto';
    GRANT ALL ON PLATFORM_FRAMEWORK.* TO 'garneto'@'127.0.0.1';"
echo "database stand-in ready on 127.0.0.1:3306 (PLATFORM_FRAMEWORK)"
