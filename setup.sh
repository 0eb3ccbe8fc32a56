#!/usr/bin/env bash
# Installs what the project needs on Debian, starts MariaDB and loads the schema (idempotent).
set -e
cd "$(dirname "$0")"
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v mysqld >/dev/null || need="$need mariadb-server"
command -v xvfb-run >/dev/null || need="$need xvfb xauth"
command -v isql >/dev/null && [ -f /etc/odbcinst.ini ] && grep -q '^\[MariaDB' /etc/odbcinst.ini || need="$need unixodbc odbc-mariadb"
if [ -n "$need" ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
# The SAT-catalog server's fixed names, and the name BrireTro resolves to check the internet, point at this machine
# (stubs/BrireTroServer listens there).
for h in catalogos.example catalogos-test.example www.google.com; do
  grep -q "^127\.0\.0\.1 $h\$" /etc/hosts || echo "127.0.0.1 $h" >> /etc/hosts
done
# Table names in any letter case, as the code writes them (tblrenalmacen, tblRenAlmacen).
cnf=/etc/mysql/mariadb.conf.d/60-ps.cnf
[ -f $cnf ] || printf '[mysqld]\nlower_case_table_names=1\n' > $cnf
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
if [ "$(mysql -u root -N -e 'SELECT @@lower_case_table_names')" != 1 ]; then
  mysql -u root -e 'DROP DATABASE IF EXISTS ps'
  service mariadb restart >/dev/null
fi
mysql -u root <<SQL
CREATE DATABASE IF NOT EXISTS ps;
CREATE USER IF NOT EXISTS 'ps'@'localhost' IDENTIFIED BY 'ps';
CREATE USER IF NOT EXISTS 'ps'@'127.0.0.1' IDENTIFIED BY 'ps';
GRANT ALL ON ps.* TO 'ps'@'localhost';
GRANT ALL ON ps.* TO 'ps'@'127.0.0.1';
SQL
mysql -u root ps < db/schema.sql
# The ODBC data source "ps" (user ps/ps), for connection strings of the form DSN=ps.
grep -q '^\[ps\]' /etc/odbc.ini 2>/dev/null || printf '[ps]\nDriver=MariaDB Unicode\nServer=127.0.0.1\nPort=3306\nDatabase=ps\nUser=ps\nPassword=ps\n' >> /etc/odbc.ini
