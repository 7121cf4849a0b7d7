#!/usr/bin/env bash
# Serial device stand-in, part 1: builds the ioctl shim and makes a pty pair with socat.
# The program opens /tmp/ttyApp; /tmp/ttyDevice plays the device (a barcode scanner).
# Run programs with LD_PRELOAD="$(dirname "$0")/libptyshim.so".
here=$(cd "$(dirname "$0")" && pwd)
gcc -shared -fPIC -o "$here/libptyshim.so" "$here/ptyshim.c" -ldl || exit 1
pkill -f "link=/tmp/ttyApp" 2>/dev/null
socat pty,raw,echo=0,link=/tmp/ttyApp pty,raw,echo=0,link=/tmp/ttyDevice &
for i in $(seq 50); do [ -e /tmp/ttyApp ] && [ -e /tmp/ttyDevice ] && exit 0; sleep 0.1; done
echo "socat did not make the pty pair" >&2; exit 1
