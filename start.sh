#!/usr/bin/env bash
# Starts the desktop app. When stubs/ has the stand-ins, they start first (they also export PATH and
# SSL_CERT_FILE for the sign-in); with no DISPLAY the app runs under xvfb-run.
cd "$(dirname "$0")"
if [ -f stubs/start-stubs.sh ]; then
    . stubs/start-stubs.sh || echo "start: the stand-ins did not start, see stubs/.run/stubs.log" >&2
fi
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a dotnet run --project 002_JalriTiaPC/JalriTia.PC.csproj "$@"
fi
exec dotnet run --project 002_JalriTiaPC/JalriTia.PC.csproj "$@"
