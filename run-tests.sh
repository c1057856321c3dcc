#!/bin/sh
# Builds every project of ZenveNo.sln, then runs every test assembly under Mono (windows on Xvfb).
# The runner's XML report goes to out/tests.xml; the exit code is the runner's.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
# All test assemblies share one Mono process: its registry is a folder of this run, never the machine's.
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$(mktemp -d)}"
dotnet build ZenveNo.sln -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mkdir -p out
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/*/bin/Debug/*.Tests.dll -noshadow -xml out/tests.xml "$@"
