#!/bin/sh
# Builds the native helper SQL_DLL.dll (a Linux shared library despite the name) into the
# program's output folder given as the first argument. Needs gcc and libffi-dev.
set -e
if [ -z "$1" ]; then
    echo "usage: $0 OUTPUT_FOLDER" >&2
    exit 2
fi
mkdir -p "$1"
OUT=$(cd "$1" && pwd)
cd "$(dirname "$0")"
gcc -shared -fPIC -O2 -o "$OUT/SQL_DLL.dll" SQL_DLL.c -lffi -ldl
