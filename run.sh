#!/bin/bash
set -e
cd "$(dirname "$0")"
if ! command -v fastcgi-mono-server4 mcs nginx mysqld >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-fastcgi-server4 mono-mcs nginx-light mariadb-server
fi
service mariadb start
mysql -e "DROP DATABASE IF EXISTS challan; CREATE DATABASE challan; CREATE USER IF NOT EXISTS challan IDENTIFIED BY 'challan'; GRANT ALL ON challan.* TO challan"
mysql challan < db/schema.sql
dotnet build deps -o deps/bin
mkdir -p src/bin
cp deps/bin/*.dll src/bin/
pkill -f 'fastcgi-mono-server4|nginx: master' || true
mkdir -p /tmp/challan
cat > /tmp/challan/nginx.conf <<CONF
pid /tmp/challan/nginx.pid;
error_log /tmp/challan/error.log;
events {}
http {
    server {
        listen 127.0.0.1:8080;
        root $PWD/src;
        location = / {
            return 302 /MasterForms/frmChallanList.aspx;
        }
        location / {
            include /etc/nginx/fastcgi.conf;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
nginx -c /tmp/challan/nginx.conf
server="fastcgi-mono-server4 /applications=/:$PWD/src /socket=tcp:127.0.0.1:9000"
if [ "$1" != test ]; then
    exec $server
fi
$server > /tmp/challan/mono.log 2>&1 &
until curl -sf -o /dev/null http://127.0.0.1:8080/frmLogin.aspx; do sleep 1; done
dotnet test tests
