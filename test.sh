#!/usr/bin/env bash
# Builds every part of the solution and runs all tests. The net48 test assembly runs through
# Mono; WinForms code under test needs a display, so the tests run under Xvfb.
set -eu
cd "$(dirname "$0")"
dotnet build AOCrafter.slnx
xvfb-run -a dotnet test AOCrafter.slnx --no-build
