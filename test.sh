#!/usr/bin/env bash
# Builds everything and runs all tests under Mono and Xvfb, with the local IMAP server up.
set -euo pipefail
cd "$(dirname "$0")"

dotnet build ZenvoTec.slnx
bash stubs/dovecot/start.sh

export MONO_IOMAP=all
packages="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')"
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/ZenvoTec.Tests.dll "$@"
