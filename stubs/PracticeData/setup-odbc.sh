#!/bin/sh
# Stand-in for the practice program's G5 database: an ODBC data source "Dentrix" on this
# machine, unixODBC with Debian's SQLite ODBC driver (apt packages unixodbc libsqliteodbc) over a
# SQLite file loaded from g5-patients.sql. Writes the driver into odbcinst.ini and the data
# source into the system odbc.ini (root), replacing what an earlier run wrote. The file's place
# can be set with PRACTICE_G5_DB.
set -e
here=$(cd "$(dirname "$0")" && pwd)
db=${PRACTICE_G5_DB:-/var/tmp/practicedata/g5.sqlite}
tmp=$(mktemp)
trap 'rm -f "$tmp"' EXIT

if ! odbcinst -q -d -n SQLite3 >/dev/null 2>&1; then
    printf '[SQLite3]\nDescription=SQLite3 ODBC Driver\nDriver=libsqlite3odbc.so\nSetup=libsqlite3odbc.so\n' > "$tmp"
    odbcinst -i -d -f "$tmp" >/dev/null
fi

odbcinst -u -s -l -n Dentrix >/dev/null 2>&1 || true
printf '[Dentrix]\nDescription=Practice data stand-in\nDriver=SQLite3\nDatabase=%s\nTimeout=2000\n' "$db" > "$tmp"
odbcinst -i -s -l -f "$tmp" >/dev/null

mkdir -p "$(dirname "$db")"
rm -f "$db"
grep -v '^--' "$here/g5-patients.sql" | isql -b Dentrix >/dev/null
echo "ODBC data source Dentrix -> $db"
