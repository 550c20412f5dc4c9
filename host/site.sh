# Shared by start.sh and test.sh: build, make the databases, start and stop the two servers.
# Usage (sourced): site_build; site_databases ROOT; site_start ROOT PORT FCGI_PORT RUN_DIR; site_stop RUN_DIR
HOST_DIR=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
REPO_DIR=$(dirname "$HOST_DIR")
export MONO_IOMAP=all

site_build() {  # one build at a time: several runs may share this tree
  mkdir -p "$REPO_DIR/.run"
  flock "$REPO_DIR/.run/build.lock" dotnet build "${1:-$REPO_DIR/ValviNix.slnx}" -nologo -v q
}

site_databases() {
  local db="$1/Database"
  for name in ValviNixBBS ValviNixAgent; do
    if [ -f "$db/$name.sql" ] && [ ! -f "$db/$name.db" ]; then
      sqlite3 "$db/$name.db" < "$db/$name.sql"
    fi
  done
}

site_start() {
  local root=$1 port=$2 fcgi=$3 run=$4
  mkdir -p "$run"
  sed -e "s#@ROOT@#$root#g" -e "s#@PORT@#$port#g" -e "s#@FCGI@#$fcgi#g" -e "s#@RUN@#$run#g" \
    "$HOST_DIR/nginx.conf" > "$run/nginx.conf"
  fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:"$fcgi" > "$run/fastcgi.log" 2>&1 &
  echo $! > "$run/fastcgi.pid"
  nginx -c "$run/nginx.conf" -p "$run"
  for _ in $(seq 1 60); do  # nginx answers 502 until the mono server is up: wait for the home page itself
    curl -sf -o /dev/null --max-time 60 "http://127.0.0.1:$port/ValviNixBBS.aspx" && return 0
    sleep 1
  done
  echo "site did not answer on port $port" >&2
  return 1
}

site_stop() {
  local run=$1
  [ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null
  [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null
  rm -f "$run/nginx.pid" "$run/fastcgi.pid"
}
