#!/bin/sh
# Builds everything and runs all tests under a virtual display; the tests start the device
# stand-in themselves. Results: bin/TestResults/results.trx.
set -e
cd "$(dirname "$0")"
dotnet build DCON.sln
export MONO_IOMAP=all
LD_PRELOAD="$PWD/bin/ptyshim.so" timeout 1800 xvfb-run -a dotnet test tests/DCON.Tests --no-build \
    --results-directory bin/TestResults --logger "trx;LogFileName=results.trx" "$@"
