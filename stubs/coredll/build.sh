#!/bin/sh
# Builds libcoredll.so (stand-in for Windows CE's coredll.dll, see coredll.c) into the folder
# given as $1 (default: this folder), e.g. the folder holding the program's exe.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:-$here}
mkdir -p "$out"
${CC:-gcc} -shared -fPIC -O2 -Wall -o "$out/libcoredll.so" "$here/coredll.c"
echo "built $out/libcoredll.so"
