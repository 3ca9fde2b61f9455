#!/usr/bin/env bash
# Builds everything, then runs all tests under Xvfb and Mono. Last line: "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
./build.sh || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
mkdir -p out
export MONO_IOMAP=all
xvfb-run -a -s "-screen 0 1280x1024x24" mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow -parallel none "$@" 2>&1 | tee out/test.log
summary=$(grep -E "Total: [0-9]+" out/test.log | tail -n 1)
total=$(echo "$summary" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$summary" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$summary" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$summary" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
[ -n "$summary" ] || { total=0; failed=1; errors=0; skipped=0; }
failed=$((failed + errors))
echo "$((total - failed - skipped)) passed, $failed failed"
[ "$failed" -eq 0 ]
