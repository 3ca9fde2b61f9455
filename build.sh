#!/usr/bin/env bash
# Builds the native stand-in (stubs/native) and every project of Program.sln.
set -euo pipefail
cd "$(dirname "$0")"
mkdir -p stubs/native/bin
gcc -shared -fPIC -O2 -Wall -o stubs/native/bin/libprogram_native.so stubs/native/*.c -ldl
dotnet build Program.sln -nologo -v quiet -clp:ErrorsOnly
