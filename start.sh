#!/bin/bash
# Serves src/ as http://127.0.0.1:$PORT/ (default 8080): nginx in front of Mono's FastCGI server, both in the
# foreground, with their socket, pid, logs and temp files in run/. Build first: dotnet build src
set -e
cd "$(dirname "$0")"
top=$PWD
run=$top/run
mkdir -p "$run/tmp"

# The platform's registry values that the page reads, unless MONO_REGISTRY_PATH names a registry already
if [ -z "$MONO_REGISTRY_PATH" ]; then
    export MONO_REGISTRY_PATH=$run/registry
    key="$MONO_REGISTRY_PATH/LocalMachine/software/security systems/platform"
    mkdir -p "$key"
    cat > "$key/values.xml" <<VALUES
<values>
<value name="InstallationPath" type="string">$top/stubs/Platform/</value>
<value name="ReportingServicesURL" type="string">http://localhost/ReportServer</value>
<value name="ReportingServicesDomainEnabled" type="string">False</value>
<value name="Language" type="int">1033</value>
</values>
VALUES
fi

cat > "$run/nginx.conf" <<CONF
daemon off;
user root;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log $run/access.log;
    client_body_temp_path $run/tmp/body;
    fastcgi_temp_path $run/tmp/fastcgi;
    proxy_temp_path $run/tmp/proxy;
    scgi_temp_path $run/tmp/scgi;
    uwsgi_temp_path $run/tmp/uwsgi;
    server {
        listen 127.0.0.1:${PORT:-8080};
        root $top/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass unix:$run/fcgi.sock;
        }
    }
}
CONF

fastcgi-mono-server4 /applications=/:$top/src/ /socket=unix:$run/fcgi.sock &
exec nginx -e "$run/error.log" -c "$run/nginx.conf"
