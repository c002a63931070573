#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono (under Xvfb when there is no display).
# Closes with the line "N passed, N failed"; exits non-zero when the build or a test fails.
set -e
cd "$(dirname "$0")"
dotnet build brimelio.FiscalPOS.sln -nologo -v q -clp:NoSummary
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=tests/bin/Debug
rm -f $out/results.xml
cmd="mono $runner $out/brimelio.FiscalPOS.Tests.dll -noshadow -xml $out/results.xml"
[ -n "$DISPLAY" ] || cmd="xvfb-run -a $cmd"
set +e; eval "MONO_IOMAP=all $cmd"; rc=$?; set -e
[ -f $out/results.xml ] || { echo "0 passed, 1 failed"; exit 1; }
passed=$(grep -o '<assembly [^>]*' $out/results.xml | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*')
failed=$(grep -o '<assembly [^>]*' $out/results.xml | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
echo "$passed passed, $failed failed"
[ "$rc" = 0 ] && [ "$failed" = 0 ]
