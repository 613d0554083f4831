#!/usr/bin/env bash
# Starts a site on 127.0.0.1: ./run-site.sh [upgrade|example] [port]
#   upgrade  the upgrade tool (001_*/src), the default
#   example  the controls library's example (002_*/example)
# WebForms pages are served by fastcgi-mono-server4 behind nginx; Ctrl+C stops both.
set -euo pipefail
cd "$(dirname "$0")"
site=${1:-upgrade}
port=${2:-8080}
case "$site" in
  upgrade) root=$(pwd)/001_SitecoreEmailCampaignUpgradeTool/src; project=$root/UpgradeTool.csproj ;;
  example) root=$(pwd)/002_SitecoreWebUI/example; project=$root/Example.csproj ;;
  *) echo "unknown site: $site" >&2; exit 2 ;;
esac
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v fastcgi-mono-server4 >/dev/null || need="$need mono-fastcgi-server4"
command -v nginx >/dev/null || need="$need nginx-light"
[ -e /usr/lib/mono/4.5/System.Web.Mvc.dll ] || need="$need libmono-system-web-mvc3.0-cil"
if [ -n "$need" ]; then
  apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need
fi
[ -n "${NO_BUILD:-}" ] || dotnet build "$project" -nologo -v q
fcgi_port=$((port + 1000))
run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $run;
  fastcgi_temp_path $run;
  server {
    listen 127.0.0.1:$port;
    root $root;
    location / {
      index index.html;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_buffering off;
      fastcgi_pass 127.0.0.1:$fcgi_port;
    }
  }
}
CONF
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$fcgi_port > "$run/fastcgi.log" 2>&1 &
fcgi=$!
nginx -c "$run/nginx.conf" -g 'daemon off;' &
web=$!
trap 'kill $fcgi $web 2>/dev/null' EXIT INT TERM
echo "Serving $site at http://127.0.0.1:$port/ (logs in $run)"
wait
