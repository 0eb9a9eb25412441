#!/usr/bin/env bash
# Installs what is missing, builds everything and runs the tests under Xvfb (with a window
# manager), with the stand-in web server running on 127.0.0.1:8731.
set -e
cd "$(dirname "$0")"
need=""
for p in mono-complete xvfb openbox xdg-utils gcc; do dpkg -s "$p" >/dev/null 2>&1 || need="$need $p"; done
if [ -n "$need" ]; then apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $need; fi
dotnet build stubs/WebServer/WebServer.csproj
mono stubs/WebServer/bin/Debug/net48/bririvel-webserver.exe 8731 & server_pid=$!
trap 'kill $server_pid 2>/dev/null' EXIT
export MONO_IOMAP=all
# A window manager lets the window be minimised and maximised, as on a desktop.
xvfb-run -a -s "-screen 0 1280x800x24" bash -c "openbox >/dev/null 2>&1 & dotnet test tests/Bririvel.Tests/Bririvel.Tests.csproj"
