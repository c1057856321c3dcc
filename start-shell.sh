#!/bin/sh
# Starts the SQL Server stand-in (stubs/SqlServer, catalog MIA created from 005's schema when missing)
# and the WinForms program under Mono, with the measuring modules installed over stubs/MeasuringProgram.
# Registry, data and install folder live in the run folder ($1, default out/run).
# The first start asks for the database on the setup dialog's database tab: server 127.0.0.1,<port>
# (port 1433 unless SQLSTUB_PORT says otherwise) or <machine>\ZALNERO, login and password anything, catalog MIA.
set -e
cd "$(dirname "$0")"
run=$(mkdir -p "${1:-out/run}" && cd "${1:-out/run}" && pwd)
dotnet build ZenveNo.WELBEVIO.Shell/ZenveNo.WELBEVIO.Shell.csproj -nologo -v q
dotnet build stubs/SqlServer/SqlServerStub.csproj -nologo -v q
dotnet build stubs/MeasuringProgram/MeasuringProgram.csproj -nologo -v q
export MONO_IOMAP=all MONO_REGISTRY_PATH="$run/registry"
# A run folder without an install folder gets one: the modules' folders and .i2a files, the stand-in measuring
# program in place of each module's program, and InstallPath in the registry (Mono's registry folder).
if [ ! -d "$run/install" ]; then
  i="$run/install"; p=stubs/MeasuringProgram/bin/Debug/MeasuringProgram.exe; key="$run/registry/LocalMachine/software/evrovex/zenmeto"
  mkdir -p "$i/ERA" "$i/TEOAE" "$i/DPOAE" "$i/VNG" "$i/IAP" "$key"
  for f in ERA/Ep10 ERA/Ep15 ERA/Ep25 ERA/EclipseEP TEOAE/EclipseTE TEOAE/TEOAE25 DPOAE/EclipseDP; do echo '"ZenmeTo","MeasuringProgram.exe"' > "$i/$f.i2a"; done
  echo "\"ZenmeTo\",\"$i/VNG/MeasuringProgram.exe\"" > "$i/VNG/VN1.i2a"
  for d in ERA TEOAE DPOAE VNG; do cp $p "$i/$d/"; done; cp $p "$i/IAP/IADBWIN.EXE"
  printf '<values>\n<value name="InstallPath" type="string">%s/</value>\n</values>\n' "$i" > "$key/values.xml"
fi
mono stubs/SqlServer/bin/Debug/SqlServerStub.exe --port "${SQLSTUB_PORT:-1433}" --data "$run/data" --schema ZenveNo.WELBEVIO/sql/MIA.sql > "$run/sqlstub.out" &
stub=$!
trap 'kill $stub' EXIT
until grep -q '^port' "$run/sqlstub.out" 2>/dev/null; do sleep 0.2; done
echo "SQL Server stand-in: 127.0.0.1,$(sed -n 's/^port //p' "$run/sqlstub.out") and $(hostname)\\ZALNERO"
mono ZenveNo.WELBEVIO.Shell/bin/Debug/ZenveNo.WELBEVIO.Shell.exe
