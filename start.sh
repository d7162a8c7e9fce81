#!/bin/bash
# Starts MariaDB, builds src and serves it on http://127.0.0.1:8080/Default.aspx
set -e
cd "$(dirname "$0")"
root=$(pwd)
mysqladmin ping >/dev/null 2>&1 || service mariadb start
if ! mysql -e "use sysbase" 2>/dev/null; then
    mysql -e "create database sysbase; create user sysbase@localhost identified by 'sysbase'; grant all on sysbase.* to sysbase@localhost;"
    mysql sysbase < db/schema.sql
fi
dotnet build src -nologo -v q
pkill -f fastcgi-mono-server4 || true
nginx -p "$root/" -c nginx.conf -s stop 2>/dev/null || true
fastcgi-mono-server4 --applications=/:"$root/src" --socket=tcp:127.0.0.1:9000 > /tmp/fastcgi-mono.log 2>&1 &
nginx -p "$root/" -c nginx.conf
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:8080/Default.aspx && exit 0; sleep 2; done
echo "the page does not answer: see /tmp/fastcgi-mono.log" >&2
exit 1
