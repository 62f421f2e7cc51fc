#!/usr/bin/env bash
# Stand-in for the resistance tester (a device, not rebuilt): runs the program in this folder
# behind a pseudo-terminal made by socat, so that App setting Com = LINK connects Com to it.
# Usage: stubs/tester.sh LINK [READING...]   (readings in ohms, answered to Single in turn)
set -e
here=$(cd "$(dirname "$0")" && pwd)
link=${1:?usage: stubs/tester.sh LINK [READING...]}
shift
dll="$here/bin/Debug/net10.0/Tester.dll"
[ -f "$dll" ] || dotnet build "$here/Tester.csproj" -nologo -v q >&2
exec socat PTY,link="$link",raw,echo=0 EXEC:"dotnet $dll${*:+ $*}"
