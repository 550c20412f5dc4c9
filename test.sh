#!/usr/bin/env bash
# Builds everything, starts a copy of the site with fresh data on port 18080, runs the tests, stops the site.
set -e
source "$(dirname "$0")/host/site.sh"
RUN="$REPO_DIR/.run/test"
ROOT="$RUN/web"
site_build
dotnet build "$REPO_DIR/tests/ValviNix.Tests/ValviNix.Tests.csproj" -nologo -v q
rm -rf "$RUN"; mkdir -p "$RUN"
cp -r "$REPO_DIR/004_ValviNixBBS/web" "$ROOT"
rm -f "$ROOT"/Database/*.db
site_databases "$ROOT"
trap 'site_stop "$RUN"' EXIT
site_start "$ROOT" 18080 19000 "$RUN"
export VALVINIX_URL=http://127.0.0.1:18080/ VALVINIX_ROOT="$ROOT"
RUNNER=$(ls -d "$HOME"/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
mono "$RUNNER/xunit.console.exe" "$REPO_DIR/tests/ValviNix.Tests/bin/ValviNix.Tests.dll" -parallel none
