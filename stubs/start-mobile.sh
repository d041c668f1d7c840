#!/bin/sh
# Starts the mobile program (TorsaRio.exe) under Mono on the device task store of the PocketOutlook stand-in.
# The store is POCKETOUTLOOK_STORE (default ~/.local/share/TorsaRio/device-tasks.xml), seeded from stubs/ on first use.
# The Google stand-in server runs beside it (sign in as GOOGLE_ACCOUNT, default user@example.com with password secret).
# Under Xvfb when no DISPLAY is set.
set -e
cd "$(dirname "$0")/.."
dotnet build stubs/GoogleServer/GoogleServer.csproj -v q -nologo
dotnet build 002_FormsTest/src/TorsaRio/TorsaRio.csproj -v q -nologo
export POCKETOUTLOOK_STORE="${POCKETOUTLOOK_STORE:-$HOME/.local/share/TorsaRio/device-tasks.xml}"
if [ ! -f "$POCKETOUTLOOK_STORE" ]; then
  mkdir -p "$(dirname "$POCKETOUTLOOK_STORE")"
  cp stubs/Microsoft.WindowsMobile.PocketOutlook/device-tasks.xml "$POCKETOUTLOOK_STORE"
fi
PORT="${GOOGLE_SERVER_PORT:-8643}"
mono stubs/GoogleServer/bin/Debug/net48/GoogleServer.exe --port "$PORT" --data "$(dirname "$POCKETOUTLOOK_STORE")/google" \
  --account "${GOOGLE_ACCOUNT:-user@example.com:secret}" &
SERVER=$!
trap 'kill $SERVER' EXIT INT TERM
# The server names itself by 127.0.0.1 in its redirects, so the sign-in cookies stay on one host.
export GOOGLE_BASE_URL="http://127.0.0.1:$PORT" http_proxy="http://127.0.0.1:$PORT"
RUN=""
[ -z "$DISPLAY" ] && RUN="xvfb-run -a"
$RUN mono 002_FormsTest/src/TorsaRio/bin/Debug/net48/TorsaRio.exe "$@"
