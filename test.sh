#!/usr/bin/env bash
# Builds everything and runs all tests under Mono and Xvfb, with the local IMAP server up.
set -euo pipefail
cd "$(dirname "$0")"

dotnet build ZenvoTec.slnx
bash stubs/dovecot/start.sh

export MONO_IOMAP=all
packages="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')"
log="$(mktemp)"
rc=0
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/ZenvoTec.Tests.dll "$@" | tee "$log" || rc=$?
# The runner's summary as a plain closing line.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
    while read -r total errors failed skipped; do echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"; done
exit "$rc"
