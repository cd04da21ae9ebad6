#!/usr/bin/env bash
# Builds the module, fills example/bin and serves the example site on http://127.0.0.1:8080/
# with fastcgi-mono-server4 behind nginx; Ctrl-C stops both.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v fastcgi-mono-server4 >/dev/null || ! command -v nginx >/dev/null || [ ! -e /usr/lib/mono/4.5/System.Web.dll ]; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-devel libmono-system-web4.0-cil mono-fastcgi-server4 nginx-light >/dev/null
fi
dotnet build src/Telerik.Events.csproj -nologo -v q
site="$PWD/example"
mkdir -p "$site/bin"
cp src/bin/Debug/net48/Telerik.Events.dll src/bin/Debug/net48/Telerik.Cms.dll "$site/bin/"
# The module's templates are written out again from the new build.
rm -rf "$site/App_Templates"
# The map services' stand-in script, where the site's configuration points their API URLs.
mkdir -p "$site/maps"
cp stubs/Maps/maps.js "$site/maps/maps.js"
run=$(mktemp -d)
# nginx's workers run as another user and keep large request bodies in this folder.
chmod 755 "$run"
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  access_log $run/access.log;
  client_body_temp_path $run/body; fastcgi_temp_path $run/fastcgi; proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi; scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:8080;
    root $site;
    location / {
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_index Default.aspx;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$site"/ /socket=tcp:127.0.0.1:9000 &
mono_pid=$!
nginx -c "$run/nginx.conf" &
nginx_pid=$!
trap 'kill $nginx_pid $mono_pid 2>/dev/null; wait 2>/dev/null; rm -rf "$run"' EXIT INT TERM
echo "Serving http://127.0.0.1:8080/Default.aspx (public) and http://127.0.0.1:8080/Admin.aspx (administration)"
wait
