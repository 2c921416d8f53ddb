#!/usr/bin/env bash
# Builds and starts the program (./start.sh), runs the tests under tests/ with xunit's console
# runner under Mono against it, stops what it started, and exits non-zero when a test fails.
set -euo pipefail
cd "$(dirname "$0")"
trap './start.sh stop' EXIT
./start.sh
dotnet build tests -nologo -v q
runner=${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe
status=0
mono "$runner" tests/bin/Debug/net48/KitchenMonitor.Tests.dll | tee .run/tests.log || status=$?
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*' .run/tests.log |
    awk -F'[:,] *' '{ print "tests: " $2 - $4 - $6 " passed, " $4 + $6 " failed" }'
exit $status
