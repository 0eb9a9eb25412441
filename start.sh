#!/usr/bin/env bash
# Builds and starts Bririvel with what it needs from stubs/: the stand-in web server on 127.0.0.1:8731,
# then the program (under xvfb-run when there is no display). Arguments go to the program,
# e.g. ./start.sh open song.mp3, or ./start.sh add song.mp3 while it runs.
set -e
cd "$(dirname "$0")"
exe=src/bin/Debug/net48/bririvel.exe
server=stubs/WebServer/bin/Debug/net48/bririvel-webserver.exe
dotnet build -v q -nologo src/Bririvel.csproj >/dev/null
dotnet build -v q -nologo stubs/WebServer/WebServer.csproj >/dev/null
mono "$server" 8731 & server_pid=$!
trap 'kill $server_pid 2>/dev/null' EXIT
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then
    mono "$exe" "$@"
else
    xvfb-run -a -s "-screen 0 1280x800x24" mono "$exe" "$@"
fi
