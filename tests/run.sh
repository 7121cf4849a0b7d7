#!/usr/bin/env bash
# Builds every part and runs all tests under Xvfb; ends with "N passed, N failed".
cd "$(dirname "$0")/.." || exit 1
dotnet build Meltatra.slnx -nologo -v q || { echo "0 passed, 1 failed"; exit 1; }
# The serial device stand-in's shim (stubs/serial/start.sh builds it) lets RTS/DTR be set on a pty.
[ -f stubs/serial/libptyshim.so ] && export LD_PRELOAD="$PWD/stubs/serial/libptyshim.so"
out=$(timeout 900 xvfb-run -a -s "-screen 0 1920x1080x24" dotnet test tests/Tests.csproj --no-build -nologo 2>&1)
rc=$?
echo "$out"
summary=$(echo "$out" | grep -E "(Passed|Failed)! +- " | tail -1)
passed=$(echo "$summary" | sed -nE 's/.*Passed: *([0-9]+).*/\1/p')
failed=$(echo "$summary" | sed -nE 's/.*Failed: *([0-9]+).*/\1/p')
[ -n "$passed" ] || { passed=0; failed=1; }
echo "$passed passed, $failed failed"
[ "$rc" -eq 0 ] && [ "$failed" -eq 0 ]
