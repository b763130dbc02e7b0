#!/usr/bin/env bash
# Sets up the stand-ins the tests talk to: PostgreSQL in place of the SQL Server databases and
# the AS400 (reached through its ODBC driver under their driver names), and libmpr.so in place
# of Windows' mpr.dll. Runs again without harm.
set -euo pipefail
cd "$(dirname "$0")/.."

packages="mono-complete libgdiplus unixodbc odbc-postgresql postgresql gcc"
if ! dpkg -s $packages > /dev/null 2>&1; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $packages > /dev/null
fi

odbcinst -i -d -f stubs/odbcinst.ini > /dev/null

service postgresql start > /dev/null
until runuser -u postgres -- pg_isready -q; do sleep 1; done
psql_su() { runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qtA "$@"; }
if [ -z "$(psql_su -c "SELECT 1 FROM pg_roles WHERE rolname='tntlib'")" ]; then
    psql_su -c "CREATE ROLE tntlib LOGIN PASSWORD 'tntlib'"
fi
for db in brims fiodata minoviomobile as400; do
    if [ -z "$(psql_su -c "SELECT 1 FROM pg_database WHERE datname='$db'")" ]; then
        psql_su -c "CREATE DATABASE $db OWNER tntlib"
    fi
    PGPASSWORD=tntlib PGOPTIONS="-c client_min_messages=warning" psql -h localhost -U tntlib -d "$db" -v ON_ERROR_STOP=1 -q -f "db/$db.sql"
done

gcc -shared -fPIC -o stubs/libmpr.so stubs/mpr.c
