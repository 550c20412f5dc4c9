#!/usr/bin/env bash
# Builds if needed, makes the databases when missing, serves the forum at http://127.0.0.1:8080/ (or $VALVINIX_PORT)
# until Ctrl-C.
set -e
source "$(dirname "$0")/host/site.sh"
ROOT="$REPO_DIR/004_ValviNixBBS/web"
PORT=${VALVINIX_PORT:-8080}
RUN="$REPO_DIR/.run/site-$PORT"
site_build
site_databases "$ROOT"
trap 'site_stop "$RUN"; exit 0' INT TERM
site_start "$ROOT" "$PORT" $((PORT + 1000)) "$RUN"
echo "ValviNixBBS: http://127.0.0.1:$PORT/ValviNixBBS.aspx (Ctrl-C stops it)"
wait
