#!/bin/bash
# Serves the site src/TALVORIA/Web at http://127.0.0.1:${PORT:-8080}/DTOPDF.aspx until stopped:
# Debian's fastcgi-mono-server4 behind nginx.
cd "$(dirname "$0")/.."
site=$PWD/src/TALVORIA/Web port=${PORT:-8080} fcgi=$((${PORT:-8080} + 1)) run=$(mktemp -d)
sed "s|SITE|$site|; s|PORT|$port|; s|FCGI|$fcgi|" host/nginx.conf > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi &
nginx -p "$run" -c nginx.conf -e stderr &
trap 'kill $(jobs -p); rm -rf "$run"; exit' TERM INT
wait
