#!/usr/bin/env bash
# Builds the solution and runs every test. The tests need MariaDB on loopback: when no server
# answers, this installs Debian's mariadb-server (as root) and starts it, then creates the test
# database and user that the tests' default DATANESS_TEST_DB connection string names.
set -euo pipefail
cd "$(dirname "$0")/.."

DB_NAME=dataness_test
DB_USER=dataness
DB_PASSWORD=dataness

if ! mariadb-admin --protocol=socket ping >/dev/null 2>&1; then
    if ! command -v mariadbd >/dev/null 2>&1; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mariadb-server >/dev/null
    fi
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld 2>/dev/null || true
    (mariadbd --user=mysql --bind-address=127.0.0.1 --port=3306 >/tmp/dataness-mariadb.log 2>&1 &)
    for _ in $(seq 1 60); do
        mariadb-admin --protocol=socket ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb --protocol=socket <<SQL
CREATE DATABASE IF NOT EXISTS $DB_NAME;
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
GRANT ALL PRIVILEGES ON $DB_NAME.* TO '$DB_USER'@'localhost';
GRANT ALL PRIVILEGES ON $DB_NAME.* TO '$DB_USER'@'127.0.0.1';
FLUSH PRIVILEGES;
SQL

dotnet test Dataness.sln "$@"
