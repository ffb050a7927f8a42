#!/usr/bin/env bash
# Builds the plug-in, its stand-ins, the example host and the tests, then runs the tests under Mono
# in a virtual display. Installs mono-complete and xvfb when they are missing.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb
fi
dotnet build tests/Obsalin.Tests.csproj
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Obsalin.Tests.dll "$@"
