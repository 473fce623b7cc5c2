#!/usr/bin/env bash
# Sets up this machine for the library (Mono, to run net48 here) and the stand-ins of the Windows
# host (cmd.exe, reg, pnputil, the registry), then runs the command given, e.g.
# `stubs/run.sh dotnet test tests`.
set -euo pipefail

if ! command -v mono >/dev/null 2>&1; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-devel
fi

stubs=$(cd "$(dirname "$0")" && pwd)
host=$(mktemp -d)
trap 'rm -rf "$host"' EXIT

# Mono looks up the literal name C:\Windows\System32\cmd.exe on PATH, then runs it with '/' for '\'.
ln -s "$stubs/windows/cmd" "$host/C:\\Windows\\System32\\cmd.exe"
mkdir -p "$host/C:/Windows/System32"
ln -s "$stubs/windows/cmd" "$host/C:/Windows/System32/cmd.exe"
export PATH="$host:$stubs/windows:$PATH"

# Mono reads the machine's registry from here and writes into it, so it gets a copy.
cp -r "$stubs/registry" "$host/registry"
export MONO_REGISTRY_PATH="$host/registry"

# Windows paths written with '\' (Logs\..., driver\...) resolve as on Windows.
export MONO_IOMAP=all

"$@"
