#!/usr/bin/env bash
# Installs Debian's MariaDB when it is missing, starts it in Oracle mode in a data directory of its
# own (db/.data) on 127.0.0.1, and recreates the database from db/schema.sql. A server that it
# started before is reused. The connection string of the tests and the example, BASEOBJECTS_DB,
# defaults to the database made here.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
data="$here/.data"
socket="$data/mariadb.sock"
port=3307

if ! command -v mariadbd >/dev/null 2>&1; then
	apt-get update
	DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin --no-defaults --socket="$socket" -uroot ping >/dev/null 2>&1; then
	if [ ! -d "$data/mysql" ]; then
		mkdir -p "$data"
		mariadb-install-db --no-defaults --datadir="$data" --user=root --lower-case-table-names=1 >"$data/install.log" 2>&1
	fi
	setsid mariadbd --no-defaults --datadir="$data" --socket="$socket" --pid-file="$data/mariadb.pid" \
		--bind-address=127.0.0.1 --port="$port" --skip-name-resolve --user=root \
		--sql-mode=ORACLE --lower-case-table-names=1 --character-set-server=utf8mb4 --collation-server=utf8mb4_bin \
		--log-error="$data/error.log" </dev/null >/dev/null 2>&1 &
	for i in $(seq 60); do
		mariadb-admin --no-defaults --socket="$socket" -uroot ping >/dev/null 2>&1 && break
		[ "$i" = 60 ] && { echo "MariaDB did not start; see $data/error.log" >&2; exit 1; }
		sleep 1
	done
fi

mariadb --no-defaults --socket="$socket" -uroot <<'SQL'
DROP DATABASE IF EXISTS baseobjects;
CREATE DATABASE baseobjects CHARACTER SET utf8mb4 COLLATE utf8mb4_bin;
CREATE USER IF NOT EXISTS 'baseobjects'@'127.0.0.1' IDENTIFIED BY 'baseobjects';
GRANT ALL ON baseobjects.* TO 'baseobjects'@'127.0.0.1';
SQL
mariadb --no-defaults --socket="$socket" -uroot baseobjects <"$here/schema.sql"
echo "MariaDB (Oracle mode) ready on 127.0.0.1:$port, database baseobjects"
