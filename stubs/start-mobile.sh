#!/bin/sh
# Starts the mobile program (TorsaRio.exe) under Mono on the device task store of the PocketOutlook stand-in.
# The store is POCKETOUTLOOK_STORE (default ~/.local/share/TorsaRio/device-tasks.xml), seeded from stubs/ on first use.
set -e
cd "$(dirname "$0")/.."
dotnet build 002_FormsTest/src/TorsaRio/TorsaRio.csproj -v q -nologo
export POCKETOUTLOOK_STORE="${POCKETOUTLOOK_STORE:-$HOME/.local/share/TorsaRio/device-tasks.xml}"
if [ ! -f "$POCKETOUTLOOK_STORE" ]; then
  mkdir -p "$(dirname "$POCKETOUTLOOK_STORE")"
  cp stubs/Microsoft.WindowsMobile.PocketOutlook/device-tasks.xml "$POCKETOUTLOOK_STORE"
fi
exec mono 002_FormsTest/src/TorsaRio/bin/Debug/net48/TorsaRio.exe "$@"
