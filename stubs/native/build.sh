#!/bin/sh
# Builds the native stand-ins (each src/*.c says what it stands in for) into stubs/native/lib.
# Programs find them through LD_LIBRARY_PATH=stubs/native/lib and the <dllmap> files in config/.
set -e
cd "$(dirname "$0")"
mkdir -p lib
CFLAGS="-shared -fPIC -O2 -Wall -Wextra -Wno-unused-parameter"
gcc $CFLAGS -o lib/libwinapi.so src/kernel32.c src/user32.c src/gdi32.c src/winmm.c
gcc $CFLAGS -o lib/libxdb.so src/xdb.c
gcc $CFLAGS -o lib/libxfile.so src/xfile.c
gcc $CFLAGS -o lib/libxlicense.so src/xlicense.c
gcc $CFLAGS -o lib/libxfilter.so src/xfilter.c
# DentrixID.dll's exports, forwarded to DentrixId through Mono's embedding API (headers: libmono-2.0-dev).
gcc $CFLAGS $(pkg-config --cflags mono-2) -o lib/libDentrixID.so src/dentrixid.c
