#!/usr/bin/env bash
# Runs a command with the MGBox stand-in started on /dev/$MGBOX_LINK (default ttyUSB9) and the modem-line
# library preloaded, so that Mono's SerialPort opens the stand-in's pseudo-terminal.
#   bash stubs/mgbox-device/run-with-device.sh COMMAND [ARGS...]
set -u
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$here/build"
gcc -shared -fPIC -O2 -o "$here/build/modemlines.so" "$here/modemlines.c" -ldl || exit 1
link=${MGBOX_LINK:-ttyUSB9}
python3 -u "$here/mgbox_device.py" --link "$link" ${MGBOX_DEVICE_ARGS:-} &
device=$!
trap 'kill $device 2>/dev/null; wait $device 2>/dev/null' EXIT
for _ in $(seq 50); do [ -e "/dev/$link" ] && break; sleep 0.1; done
LD_PRELOAD="$here/build/modemlines.so${LD_PRELOAD:+:$LD_PRELOAD}" "$@"
