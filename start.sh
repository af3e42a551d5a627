#!/usr/bin/env bash
# Builds if needed and starts the program under the 32-bit runtime: ./start.sh RECORDING.wav
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
"$here/tools/mono32.sh"
build=$(dotnet build "$here/Program.csproj" -c Release -nologo -v q) || { echo "$build" >&2; exit 1; }
exec "$here/tools/mono32.sh" "$here/bin/Release/net48/Program.exe" "$@"
