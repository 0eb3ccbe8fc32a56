#!/usr/bin/env bash
# Installs what the project needs on Debian, starts MariaDB and loads the schema (idempotent).
set -e
cd "$(dirname "$0")"
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v mysqld >/dev/null || need="$need mariadb-server"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
# Table names in any letter case, as the code writes them (tblrenalmacen, tblRenAlmacen).
cnf=/etc/mysql/mariadb.conf.d/60-ps.cnf
[ -f $cnf ] || printf '[mysqld]\nlower_case_table_names=1\n' > $cnf
# The server is started without the file descriptors above 2: it must not keep the callers' lock (flock /tmp/ps-db.lock).
servidor() { ( for fd in /proc/$BASHPID/fd/*; do fd=${fd##*/}; [ "$fd" -gt 2 ] && eval "exec $fd>&-"; done; service mariadb "$1" >/dev/null ) }
mysqladmin ping >/dev/null 2>&1 || servidor start
if [ "$(mysql -u root -N -e 'SELECT @@lower_case_table_names')" != 1 ]; then
  mysql -u root -e 'DROP DATABASE IF EXISTS ps'
  servidor restart
fi
mysql -u root <<SQL
CREATE DATABASE IF NOT EXISTS ps;
CREATE USER IF NOT EXISTS 'ps'@'localhost' IDENTIFIED BY 'ps';
CREATE USER IF NOT EXISTS 'ps'@'127.0.0.1' IDENTIFIED BY 'ps';
GRANT ALL ON ps.* TO 'ps'@'localhost';
GRANT ALL ON ps.* TO 'ps'@'127.0.0.1';
SQL
mysql -u root ps < db/schema.sql
