#!/usr/bin/env bash
# Starts the program: the stand-in game server on 127.0.0.1, then the host with the proxy
# setting pointing at it; stops the server afterwards. Run it twice: the first start creates the
# save and registers, the second finds them and reaches the main menu.
set -euo pipefail
cd "$(dirname "$0")"
port=${PORT:-8090}
dotnet build Program.sln -v q -nologo > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$port" > server.log 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 50); do grep -q listening server.log && break; sleep 0.2; done
http_proxy=http://127.0.0.1:$port no_proxy= dotnet host/bin/Debug/net10.0/Host.dll "$@"
