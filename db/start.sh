#!/usr/bin/env bash
# Starts PostgreSQL 15 on localhost:5432 (role postgres, local connections trusted) and creates
# database CONNC from db/CONNC.sql. A server that already answers on 5432 is left as it is.
set -euo pipefail
cd "$(dirname "$0")"
bin=/usr/lib/postgresql/15/bin
data=/tmp/WFrmAppIOC-pgdata
if [ ! -x $bin/initdb ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq postgresql-15 >/dev/null
fi
if ! $bin/pg_isready -q -h localhost -p 5432; then
    if [ ! -f $data/PG_VERSION ]; then
        install -d -o postgres -m 700 $data
        su postgres -c "$bin/initdb -A trust -U postgres -D $data" >/dev/null
    fi
    # Nothing answers on 5432, so lock files left by a killed server are stale.
    rm -f $data/postmaster.pid /tmp/.s.PGSQL.5432.lock
    su postgres -c "$bin/pg_ctl -D $data -l $data/server.log -o '-p 5432 -k /tmp' -w start" >/dev/null
fi
psql="psql -h localhost -p 5432 -U postgres -v ON_ERROR_STOP=1 -qtA"
if [ -z "$($psql -d postgres -c "select 1 from pg_database where datname = 'CONNC'")" ]; then
    $psql -d postgres -c 'create database "CONNC"'
    $psql -d CONNC -f CONNC.sql
fi
