#!/usr/bin/env bash
# Starts what the program needs here, in place of its hosts: PostgreSQL 15 as SQL Server's stand-in (role and
# database galvelin, stubs/sqlserver.sql, then src/Database/schema.sql) and an SMTP sink on localhost:2525 that
# prints each mail (in place of the mail server). Safe to run twice.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! /usr/bin/python3 -c 'import aiosmtpd' 2>/dev/null; then
    apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq python3-aiosmtpd >/dev/null
fi
pg_ctlcluster 15 main start >/dev/null 2>&1 || pg_lsclusters | grep -q '15 *main.*online'
as_postgres() { PGOPTIONS='-c client_min_messages=warning' runuser -u postgres -- psql -v ON_ERROR_STOP=1 -q "$@"; }
as_postgres -tc "select 1 from pg_roles where rolname='galvelin'" | grep -q 1 \
    || as_postgres -c "create role galvelin login password 'galvelin'"
as_postgres -tc "select 1 from pg_database where datname='galvelin'" | grep -q 1 \
    || as_postgres -c "create database galvelin owner galvelin"
as_postgres -d galvelin -f - < stubs/sqlserver.sql
PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=galvelin psql -v ON_ERROR_STOP=1 -q -h localhost -U galvelin -d galvelin -f src/Database/schema.sql
if ! (exec 3<>/dev/tcp/127.0.0.1/2525) 2>/dev/null; then
    nohup /usr/bin/python3 -u -m aiosmtpd -n -l 127.0.0.1:2525 > /tmp/galvelin-smtp.log 2>&1 &
    sleep 1
fi
echo "PostgreSQL and the SMTP sink (mails in /tmp/galvelin-smtp.log) are running."
