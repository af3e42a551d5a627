#!/usr/bin/env bash
# Installs what is missing, builds, and runs the xunit tests of tests/ under the 32-bit runtime.
set -euo pipefail
cd "$(dirname "$0")"
tools/mono32.sh
dotnet build tests/Tests.csproj -c Release -nologo -v q
tools/mono32.sh "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Release/net48/Tests.dll
