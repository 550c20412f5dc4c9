#!/usr/bin/env bash
# Builds everything, starts a copy of the site with fresh data on port 18080 (or $VALVINIX_TEST_PORT), runs the
# tests (arguments go to the xunit console, e.g. -class ValviNix.Tests.EntryJobTests), stops the site.
set -e
source "$(dirname "$0")/host/site.sh"
PORT=${VALVINIX_TEST_PORT:-18080}
RUN="$REPO_DIR/.run/test-$PORT"
ROOT="$RUN/web"
site_build
site_build "$REPO_DIR/tests/ValviNix.Tests/ValviNix.Tests.csproj"
rm -rf "$RUN"; mkdir -p "$RUN"
cp -r "$REPO_DIR/004_ValviNixBBS/web" "$ROOT"
rm -f "$ROOT"/Database/*.db
site_databases "$ROOT"
trap 'site_stop "$RUN"' EXIT
site_start "$ROOT" "$PORT" $((PORT + 1000)) "$RUN"
export VALVINIX_URL=http://127.0.0.1:$PORT/ VALVINIX_ROOT="$ROOT"
RUNNER=$(ls -d "$HOME"/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
mono "$RUNNER/xunit.console.exe" "$REPO_DIR/tests/ValviNix.Tests/bin/ValviNix.Tests.dll" -parallel none "$@"
