#!/usr/bin/env bash
# Builds a web app and serves it on 127.0.0.1 with fastcgi-mono-server4 behind nginx.
# Usage: ./serve.sh PROJECT.csproj WEB_ROOT PORT   (Ctrl-C stops both servers)
set -euo pipefail
project=$1; root=$(realpath "$2"); port=$3
cd "$(dirname "$0")"
dotnet build "$project"

# A site that ships a membership schema gets its database created on first start.
if [ -f "$root/App_Data/Membership.sql" ] && [ ! -f "$root/App_Data/Membership.sqlite" ]; then
    sqlite3 "$root/App_Data/Membership.sqlite" < "$root/App_Data/Membership.sql"
fi

run=$(mktemp -d)
fcgi_port=$((port + 1000))
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    uwsgi_temp_path $run/uwsgi;
    scgi_temp_path $run/scgi;
    server {
        listen 127.0.0.1:$port;
        root $root;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
    }
}
CONF

MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$fcgi_port > "$run/fastcgi.log" 2>&1 &
fcgi=$!
nginx -c "$run/nginx.conf" -p "$run" &
web=$!
trap 'kill $fcgi $web 2>/dev/null; rm -rf "$run"' EXIT INT TERM
echo "Serving $root at http://127.0.0.1:$port/"
wait
