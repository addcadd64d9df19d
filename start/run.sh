#!/usr/bin/env bash
# Starts the game server stand-in on 127.0.0.1:7301 (the port that Assets/Resources/settings.json names), then the game,
# whose commands are read here. The server's console reads a pipe; from another terminal:
#   echo 'invite 10002 2002 x' > PIPE      (PIPE is printed below; the server lists its commands when it starts)
# A server already listening on 7301 (e.g. `dotnet run --project stubs/GameServer` in another terminal) is used instead,
# and outlives the game; the one started here stops with the game. Arguments go to the game (a persistentDataPath folder).
cd "$(dirname "$0")/.." || exit 1
for project in stubs/GameServer start; do
  log=$(dotnet build "$project" -v q -nologo 2>&1) || { echo "$log"; exit 1; }
done
listening() { (exec 4<> /dev/tcp/127.0.0.1/7301) 2> /dev/null; }
if listening; then
  echo "using the game server already on 127.0.0.1:7301"
else
  pipe="${TMPDIR:-/tmp}/gameserver-$$.in"
  mkfifo "$pipe" || exit 1
  dotnet run --no-build --project stubs/GameServer -- 7301 < "$pipe" &
  exec 3> "$pipe"   # holds the server's console open; closing it ends the server
  trap 'exec 3>&-; rm -f "$pipe"; wait' EXIT
  echo "server console: echo 'COMMAND' > $pipe"
  until listening; do sleep 0.2; done
fi
dotnet run --no-build --project start -- "$@"
