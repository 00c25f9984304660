#!/usr/bin/env bash
# Starts the game's console player; type commands (wait, show, key escape, offline on|off, quit) on standard input.
set -euo pipefail
cd "$(dirname "$0")"
exec dotnet run --project host -- "$@"
