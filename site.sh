#!/usr/bin/env bash
# ./site.sh install | start | test   (see README.md)
set -e
cd "$(dirname "$0")"
root=$PWD
db=src/App_Data/Trading.db

if [ "$1" = install ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-fastcgi-server4 libmono-sqlite4.0-cil sqlite3 nginx-light
    exit
fi

[ "$1" = test ] && rm -f $db src/App_Data/Error.log
[ -f $db ] || sqlite3 $db < src/App_Data/Trading.sql
mkdir -p .run
cat > .run/nginx.conf <<END
daemon off;
pid $root/.run/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME $root/src\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
END
fastcgi-mono-server4 /applications=/:$root/src /socket=tcp:127.0.0.1:9000 > .run/site.log 2>&1 &
pids=$!
nginx -p $root/.run -c $root/.run/nginx.conf >> .run/site.log 2>&1 &
pids="$pids $!"
echo "$pids" > .run/pids
for i in $(seq 30); do (echo > /dev/tcp/127.0.0.1/9000) 2> /dev/null && break; sleep 1; done
echo "Open http://127.0.0.1:8080/stubs/Login.aspx?UserCode=U1 (stop with: kill \$(cat .run/pids))"

if [ "$1" = test ]; then
    trap 'kill $pids' EXIT
    dotnet test tests
fi
