#!/usr/bin/env bash
# Starts the site on 127.0.0.1:$PORT (default 8080): builds, creates the database from the schema
# through the SQL Server stand-in when it is missing, runs fastcgi-mono-server4 behind nginx.
# Ctrl-C stops both.
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}

dotnet build AlraRia.slnx -nologo -v q
mkdir -p site/App_Data
if [ ! -f site/App_Data/alraria.db ]; then
  mono site/bin/SqlServerStandIn.exe "Data Source=site/App_Data/alraria.db" 002_AlraRiaCMS/sql/alraria_learning.sql
fi

RUN=$(mktemp -d)
chmod 755 "$RUN"
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
  access_log off;
  client_max_body_size 10m;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi;
  scgi_temp_path $RUN/scgi;
  include /etc/nginx/mime.types;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT/site;
    location /upload/ { }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME $ROOT/site\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF

fastcgi-mono-server4 --applications=/:"$ROOT/site" --socket=tcp:127.0.0.1:$FCGI_PORT &
FCGI=$!
nginx -c "$RUN/nginx.conf" &
NGINX=$!
trap 'kill $FCGI $NGINX 2>/dev/null; wait; rm -rf "$RUN"' EXIT
trap 'exit 0' INT TERM

echo "API:   http://127.0.0.1:$PORT/api/services/learningcentre/action?type=learningcentreclassifyquery (POST)"
echo "Admin: http://127.0.0.1:$PORT/cms/console_learningClassify.aspx"
wait
