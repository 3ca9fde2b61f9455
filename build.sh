#!/usr/bin/env bash
# Builds every project of Program.sln (and, once there are any, the native stand-ins in stubs/).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Program.sln -nologo -v quiet -clp:ErrorsOnly
