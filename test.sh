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
# Mail goes to stubs/mailsink.py on a loopback port (one file a mail in $RUN/mail/): the test site names it as its
# SMTP server ([11,0]) and sends new members the welcome message and mail ([12,1], [13,1]).
MAIL_PORT=$((PORT + 2000))
python3 -c 'import sqlite3, sys; db = sqlite3.connect(sys.argv[1]); s = [p.split(",") for p in db.execute("select BBS_Setting from ValviNixBBSInfo").fetchone()[0].split("#")]
s[0][11] = "127.0.0.1:" + sys.argv[2]; s[1][12] = s[1][13] = "1"
db.execute("update ValviNixBBSInfo set BBS_Setting=?", ("#".join(",".join(p) for p in s),)); db.commit()' "$ROOT/Database/ValviNixBBS.db" "$MAIL_PORT"
python3 "$REPO_DIR/stubs/mailsink.py" "$MAIL_PORT" "$RUN/mail" & echo $! > "$RUN/mailsink.pid"
trap 'kill "$(cat "$RUN/mailsink.pid")" 2>/dev/null; site_stop "$RUN"' EXIT
site_start "$ROOT" "$PORT" $((PORT + 1000)) "$RUN"
export VALVINIX_URL=http://127.0.0.1:$PORT/ VALVINIX_ROOT="$ROOT" VALVINIX_MAIL="$RUN/mail"
RUNNER=$(ls -d "$HOME"/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
# The runner has been seen to hang under mono after its summary, its timer thread aborted as the test AppDomain
# unloaded (hence -noappdomain); should it still hang after writing its XML report, that report decides.
set +e
timeout 2400 mono "$RUNNER/xunit.console.exe" "$REPO_DIR/tests/ValviNix.Tests/bin/ValviNix.Tests.dll" -parallel none -noappdomain \
  -xml "$RUN/results.xml" "$@"
rc=$?
if [ $rc = 124 ] && grep -q ' failed="0"' "$RUN/results.xml" 2>/dev/null && grep -q ' errors="0"' "$RUN/results.xml"; then
  rc=0
fi
exit $rc
