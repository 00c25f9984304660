#!/usr/bin/env bash
# Starts the game's server stand-in (stubs/GameServer) in the background, then the game's console player (host/),
# which reads commands (wait, show, tap, text, ..., quit) on standard input. The server stops when the player exits.
# The server takes the configured port (that of GAME_SERVER_URL, else of src/Resources/Settings/ServerURL.txt), or a
# free one when that port is taken; the player gets the server's address in GAME_SERVER_URL.
set -euo pipefail
cd "$(dirname "$0")"

if ! out=$(dotnet build stubs/GameServer/GameServer.csproj -nologo -v quiet 2>&1); then
	echo "$out" >&2
	exit 1
fi
server=stubs/GameServer/bin/Debug/net10.0/GameServer.dll

url=${GAME_SERVER_URL:-$(tr -d '[:space:]' < src/Resources/Settings/ServerURL.txt)}
port=7780
[[ $url =~ ^[A-Za-z]+://[^/:]+:([0-9]+) ]] && port=${BASH_REMATCH[1]}
# A port that answers a connection is taken: the server then picks a free one (port 0).
(exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && port=0

log=$(mktemp)
pid=
stop_server() {
	if [[ -n $pid ]]; then
		kill "$pid" 2>/dev/null || true
		wait "$pid" 2>/dev/null || true
	fi
	rm -f "$log"
}
trap stop_server EXIT

# Starts the server on port $1 and waits for its "serving" line; false if it stops first.
start_server() {
	dotnet "$server" "$1" >"$log" 2>&1 &
	pid=$!
	for _ in $(seq 200); do
		grep -q '^GameServer: serving ' "$log" && return 0
		kill -0 "$pid" 2>/dev/null || { pid=; return 1; }
		sleep 0.05
	done
	return 1
}

if ! start_server "$port" && { [[ $port == 0 ]] || ! start_server 0; }; then
	echo "run.sh: the server stand-in did not start:" >&2
	cat "$log" >&2
	exit 1
fi
url=$(sed -n 's/^GameServer: serving //p' "$log" | head -n 1)

status=0
GAME_SERVER_URL=$url dotnet run --project host -- "$@" || status=$?
exit $status
