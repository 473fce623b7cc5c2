#!/usr/bin/env bash
# Sets up this machine for the library (Mono, to run net48 here), then runs the command given,
# e.g. `stubs/run.sh dotnet test tests`.
set -euo pipefail

if ! command -v mono >/dev/null 2>&1; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel
fi

# Windows paths written with '\' (Logs\..., driver\...) resolve as on Windows.
export MONO_IOMAP=all

exec "$@"
