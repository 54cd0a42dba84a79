#!/bin/bash
# Builds, starts the page on a loopback port, runs the tests and stops all it started.
set -e
cd "$(dirname "$0")"
dotnet build src
export PORT=${PORT:-8089}
mkdir -p run
unset MONO_REGISTRY_PATH
setsid ./start.sh > run/start.log 2>&1 &
trap "kill -- -$!" EXIT
for i in $(seq 60); do curl -sf -o /dev/null http://127.0.0.1:$PORT/AuditTrailReportViewer.aspx && break; sleep 1; done
dotnet test tests/AuditTrailWebReportViewer.Tests
