#!/usr/bin/env bash
# Starts all the panel needs: PostgreSQL, the SolmeRex API stand-in (http://127.0.0.1:5080) and the
# SilverSHELL host example with the panel (http://127.0.0.1:5090/proxy). Ctrl+C stops both programs.
set -euo pipefail
cd "$(dirname "$0")/.."
bash scripts/start-postgres.sh
dotnet build SolmeRex.slnx
dotnet run --no-build --project stubs/SolmeRex.Api &
API=$!
trap 'kill $API 2>/dev/null' EXIT
until curl -sf http://127.0.0.1:5080/api/solmerex/proxy-hosts/stats >/dev/null; do sleep 1; done
echo "Panel: open http://127.0.0.1:5090/proxy"
dotnet run --no-build --project stubs/SilverSHELL.Host
