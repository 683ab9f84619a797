#!/usr/bin/env bash
# Starts the game: builds it, runs the content server stand-in on 127.0.0.1:8765, then the Player,
# which reads commands from standard input (see README).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo >/dev/null
mono stubs/ContentServer/bin/Debug/net48/ContentServer.exe 8765 >/dev/null &
server=$!
trap 'kill $server' EXIT
sleep 1
PERSISTENT_DATA_PATH="${PERSISTENT_DATA_PATH:-$PWD/save}" CONTENT_SERVER="${CONTENT_SERVER:-http://127.0.0.1:8765}" \
  mono stubs/Player/bin/Debug/net48/Player.exe
