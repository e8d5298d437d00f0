#!/bin/bash
# Starts PostgreSQL, loads schema.sql and sample.sql, builds the site and serves it on http://127.0.0.1:8080 (fastcgi-mono-server4 behind nginx).
set -e
cd "$(dirname "$0")"
root=$PWD
web=$root/src/actReceiptAudit.Web
dbmodel=$root/src/ShareTable/DBModel

service postgresql start
until su postgres -c "pg_isready -q"; do sleep 1; done
su postgres -c "psql -tAc \"select 1 from pg_roles where rolname = 'actreceiptaudit'\"" | grep -q 1 ||
    su postgres -c "psql -qc \"create role actreceiptaudit login password 'actreceiptaudit'\""
su postgres -c "psql -tAc \"select 1 from pg_database where datname = 'actreceiptaudit'\"" | grep -q 1 ||
    su postgres -c "createdb -O actreceiptaudit actreceiptaudit"
PGPASSWORD=actreceiptaudit psql -h 127.0.0.1 -U actreceiptaudit -d actreceiptaudit -q -v ON_ERROR_STOP=1 -f "$dbmodel/schema.sql" -f "$dbmodel/sample.sql"

dotnet build "$web" -nologo -v q

pkill -f fastcgi-mono-server4 || true
pkill -f "nginx -c /tmp/actReceiptAudit-nginx.conf" || true
sleep 1
cat > /tmp/actReceiptAudit-nginx.conf <<NGINX
pid /tmp/actReceiptAudit-nginx.pid;
error_log /tmp/actReceiptAudit-nginx.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:8080;
        root $web;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
NGINX
nohup fastcgi-mono-server4 /applications=/:"$web"/ /socket=tcp:127.0.0.1:9000 > /tmp/actReceiptAudit-fastcgi.log 2>&1 &
nginx -c /tmp/actReceiptAudit-nginx.conf

for i in $(seq 120); do
    curl -sf "http://127.0.0.1:8080/FrmactReceiptAudit_actPay/Modify.aspx?FormStatus=Create&acmKidNumOption=B&Keys=%7B%22acmYear%22:115,%22acmNo%22:1%7D" > /dev/null && exit 0
    sleep 1
done
echo "the site did not answer; see /tmp/actReceiptAudit-fastcgi.log" >&2
exit 1
