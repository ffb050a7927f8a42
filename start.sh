#!/usr/bin/env bash
# Builds and starts the example host, which loads the plug-in; in a virtual display when there is none.
set -e
cd "$(dirname "$0")"
dotnet build example/Example.csproj
cd example/bin/Debug/net48
if [ -n "$DISPLAY" ]; then exec mono Example.exe "$@"; else exec xvfb-run -a mono Example.exe "$@"; fi
