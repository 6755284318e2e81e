#!/bin/bash
# Builds the screen (web/bin) and runs the tests under Mono: "bash build.sh" builds and tests,
# "bash build.sh build" only builds. Ends with the line "N passed, N failed".
set -e
cd "$(dirname "${BASH_SOURCE[0]}")"
dotnet build src -c Release -nologo -v q
[ "${1:-}" = "build" ] && exit 0
dotnet build tests -c Release -nologo -v q
RUNNER="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
set +e
mono "$RUNNER" tests/bin/Release/net48/Tests.dll -noshadow -parallel none | tee tests/bin/result.txt
status=${PIPESTATUS[0]}
python3 - tests/bin/result.txt <<'PY'
import re, sys
m = re.findall(r"Total: (\d+), Errors: (\d+), Failed: (\d+), Skipped: (\d+)", open(sys.argv[1]).read())
total, errors, failed, skipped = map(int, m[-1]) if m else (0, 1, 0, 0)
print(f"{total - errors - failed - skipped} passed, {errors + failed} failed")
PY
exit $status
