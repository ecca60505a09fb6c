#!/usr/bin/env bash
# Starts the program: builds it, runs the backend stand-in (stubs/Server) in the background on
# 127.0.0.1, and the phone (stubs/Device) in the foreground with the app. Device options pass
# through (see stubs/Device/README.md). The server's output, where verification codes appear,
# goes to server.log; the server stops when the device quits.
set -euo pipefail
cd "$(dirname "$0")"
port="${BELROREL_SERVER_PORT:-5080}"
dotnet build -v q -nologo stubs/Server/Server.csproj
dotnet build -v q -nologo stubs/Device/Device.csproj
dotnet run --no-build --project stubs/Server -- --urls "http://127.0.0.1:$port" > server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
export BELROREL_SERVER_PORT="$port"
dotnet run --no-build --project stubs/Device -- "$@"
