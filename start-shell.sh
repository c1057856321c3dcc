#!/bin/sh
# Starts the SQL Server stand-in (stubs/SqlServer, catalog MIA created from 005's schema when missing)
# and the WinForms program under Mono. Registry and data live in the run folder ($1, default out/run).
# The first start asks for the database on the setup dialog's database tab: server 127.0.0.1,<port>
# (port 1433 unless SQLSTUB_PORT says otherwise) or <machine>\ZALNERO, login and password anything, catalog MIA.
set -e
cd "$(dirname "$0")"
run=$(mkdir -p "${1:-out/run}" && cd "${1:-out/run}" && pwd)
dotnet build Shell/ZenveNo.WELBEVIO.Shell.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServerStub.csproj -nologo -v q
export MONO_IOMAP=all MONO_REGISTRY_PATH="$run/registry"
mono stubs/SqlServer/bin/Debug/SqlServerStub.exe --port "${SQLSTUB_PORT:-1433}" --data "$run/data" --schema 005_ZenveNoWELBEVIO/sql/MIA.sql > "$run/sqlstub.out" &
stub=$!
trap 'kill $stub' EXIT
until grep -q '^port' "$run/sqlstub.out" 2>/dev/null; do sleep 0.2; done
echo "SQL Server stand-in: 127.0.0.1,$(sed -n 's/^port //p' "$run/sqlstub.out") and $(hostname)\\ZALNERO"
mono Shell/bin/Debug/ZenveNo.WELBEVIO.Shell.exe
