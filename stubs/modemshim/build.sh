#!/bin/sh
# Builds libmodemshim.so (LD_PRELOAD stand-in for a serial port's modem lines, see modemshim.c)
# into the folder given as $1 (default: this folder).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
${CC:-gcc} -shared -fPIC -O2 -Wall -o "$out/libmodemshim.so" "$here/modemshim.c" -ldl
echo "built $out/libmodemshim.so"
