#!/bin/sh
# Builds every stand-in in stubs/: libcoredll.so and libmodemshim.so into the folder given as $1
# (default: stubs/lib), and the ME endpoint stand-in (stubs/EndpointStandIn/bin/Debug/net48).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here/lib}
"$here/coredll/build.sh" "$out"
"$here/modemshim/build.sh" "$out"
(cd "$here/EndpointStandIn" && dotnet build -nologo -v q)
echo "built $here/EndpointStandIn/bin/Debug/net48/EndpointStandIn.exe"
(cd "$here/TransceiverStandIn" && dotnet build -nologo -v q) && echo "built $here/TransceiverStandIn/bin/Debug/net48/TransceiverStandIn.exe"
