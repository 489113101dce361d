#!/usr/bin/env bash
# Starts the MariaDB stand-in for the store database and loads its schema, builds the library
# and its example, then builds and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql < stubs/scan.sql
dotnet build example
dotnet test tests/EksportDokument.Tests
