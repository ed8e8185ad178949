#!/usr/bin/env bash
# Starts the game: the time service replacement, then the host from scene 0 with the typed
# commands of SCRIPT (or standard input); stops the service at the end. The builds ignore PLATFORM,
# which MSBuild would take for its Platform; the game reads it.
set -u
cd "$(dirname "$0")"
dotnet build host/Host.csproj -p:Platform=AnyCPU -v q -nologo > .build.log 2>&1 || { cat .build.log; exit 1; }
dotnet build stubs/TimeServer/TimeServer.csproj -p:Platform=AnyCPU -v q -nologo >> .build.log 2>&1 || { cat .build.log; exit 1; }
mkdir -p .run
PORT=${TIME_PORT:-8642}
dotnet stubs/TimeServer/bin/Debug/net10.0/TimeServer.dll "$PORT" > /dev/null &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
export http_proxy="http://127.0.0.1:$PORT"
export PLAYERPREFS="${PLAYERPREFS:-$PWD/.run/playerprefs.txt}"
export CLOUD_SAVES="${CLOUD_SAVES:-$PWD/.run/cloud}"
sleep 1
dotnet host/bin/Debug/net10.0/Host.dll "$@"
