#!/usr/bin/env bash
# Builds the TSCLib.dll stand-in as libTSCLib.so beside Printer.dll (bin/ComposeParts/Printer/), where Mono finds it.
set -euo pipefail
here="$(cd "$(dirname "$0")" && pwd)"
out="${1:-$here/../../bin/ComposeParts/Printer}"
mkdir -p "$out"
gcc -shared -fPIC -O2 -o "$out/libTSCLib.so" "$here/TSCLib.c" -ldl
