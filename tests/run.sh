#!/usr/bin/env bash
# The README's test command: installs what a new machine lacks, starts the private database with
# the sample company, builds everything, runs all tests, then stops the database.
set -e
cd "$(dirname "$0")/.."
SUDO=; [ "$(id -u)" = 0 ] || SUDO=sudo
need=
command -v mono >/dev/null || need="$need mono-devel"
command -v xvfb-run >/dev/null || need="$need xvfb"
command -v xauth >/dev/null || need="$need xauth"
[ -x /usr/sbin/mariadbd ] || command -v mariadbd >/dev/null || need="$need mariadb-server"
if [ -n "$need" ]; then
    $SUDO apt-get update -qq
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y -qq $need
fi
bash stubs/db.sh start
trap 'bash stubs/db.sh stop' EXIT
dotnet build Backend.slnx
xvfb-run -a dotnet test tests/Backend.Tests --no-build
