#!/bin/sh
# Starts the desktop program (FormsTest.exe, -f unless other arguments are given) as on a Windows PC with Outlook:
# the Google/licence stand-in server, the Outlook stand-in's store (OUTLOOK_STORE) and the .NET 3.5 SP1 registry
# value (HKLM\Software\Microsoft\NET Framework Setup\NDP\v3.5 SP=1) that WindowsFunctions checks. Under Xvfb when no DISPLAY is set.
set -e
cd "$(dirname "$0")/.."
DATA="${TORSARIO_DESKTOP_DATA:-$HOME/.local/share/TorsaRio-desktop}"
PORT="${GOOGLE_SERVER_PORT:-8642}"
dotnet build stubs/GoogleServer/GoogleServer.csproj -v q -nologo
dotnet build 002_FormsTest/src/FormsTest/FormsTest.csproj -v q -nologo
export OUTLOOK_STORE="${OUTLOOK_STORE:-$DATA/outlook-store.xml}"
export MONO_REGISTRY_PATH="${MONO_REGISTRY_PATH:-$DATA/registry}"
SP="$MONO_REGISTRY_PATH/LocalMachine/software/microsoft/net framework setup/ndp/v3.5"
mkdir -p "$SP"
printf '<values>\n<value name="SP"\ntype="int">1</value>\n</values>\n' > "$SP/values.xml"
mono stubs/GoogleServer/bin/Debug/net48/GoogleServer.exe --port "$PORT" --data "$DATA/google" --latest 0.0.0.0 --minimum 0.0.0.0 &
SERVER=$!
trap 'kill $SERVER' EXIT INT TERM
export GOOGLE_BASE_URL="http://localhost:$PORT" http_proxy="http://localhost:$PORT"
[ $# -eq 0 ] && set -- -f
RUN=""
[ -z "$DISPLAY" ] && RUN="xvfb-run -a"
$RUN mono 002_FormsTest/src/FormsTest/bin/Debug/net48/FormsTest.exe "$@"
