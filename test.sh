#!/usr/bin/env bash
# Builds the library and its example, then builds and runs every test.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example
dotnet test tests/EksportDokument.Tests
