#!/bin/sh
# Starts the program with its stand-ins: builds what is missing, starts the device stand-in
# (pseudo-terminals COM0, COM1, ... in run/), runs the program in run/ and stops the stand-in
# when the window closes. Without a display, put xvfb-run -a in front.
set -e
cd "$(dirname "$0")"
if [ ! -f bin/DCON_Utility.exe ] || [ ! -f bin/DeviceSim.exe ]; then
    dotnet build DCON.sln
fi
mkdir -p run
cd run
export MONO_IOMAP=all
export DCON_SIM_DATA="${DCON_SIM_DATA:-$PWD/../bin/devices.txt}"
# The stand-in stops when its standard input ends: this script holds a fifo open as that input.
rm -f devicesim.in
mkfifo devicesim.in
exec 3<>devicesim.in
mono ../bin/DeviceSim.exe "$DCON_SIM_DATA" <&3 > devicesim.log 2>&1 &
SIM=$!
trap 'kill $SIM 2>/dev/null; wait $SIM 2>/dev/null; rm -f devicesim.in' EXIT INT TERM
i=0
until grep -q ready devicesim.log; do
    i=$((i + 1))
    if [ $i -gt 100 ]; then cat devicesim.log; exit 1; fi
    sleep 0.1
done
LD_PRELOAD="$PWD/../bin/ptyshim.so" mono ../bin/DCON_Utility.exe
