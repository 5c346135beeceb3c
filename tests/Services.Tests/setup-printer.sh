#!/usr/bin/env bash
# Sets up a file printer for the printing test; run as root after
#   apt-get install -y cups-daemon cups-client cups-core-drivers cups-ppdc
# Starts cupsd unless it runs and adds FilePrinter, a generic PostScript printer (sample.drv's
# generic.ppd, made by ppdc) that writes to /tmp/printed/out.prn, as the default. Safe to run again.
set -euo pipefail
out=/tmp/printed
conf=/etc/cups/cups-files.conf
grep -q '^FileDevice Yes' "$conf" || { sed -i '/^#\?FileDevice /d' "$conf"; echo 'FileDevice Yes' >> "$conf"; changed=1; }
mkdir -p "$out"
chown lp "$out"
chmod 1777 "$out"
if ! lpstat -r 2>/dev/null | grep -q 'is running'; then
    cupsd
elif [ -n "${changed:-}" ]; then
    kill -HUP "$(pgrep -o -x cupsd)"
    sleep 1
fi
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q 'is running' && break; sleep 0.2; done
ppd=$(mktemp -d)
ppdc -d "$ppd" /usr/share/cups/drv/sample.drv
lpadmin -p FilePrinter -E -v "file://$out/out.prn" -P "$ppd/generic.ppd"
rm -rf "$ppd"
lpadmin -d FilePrinter
lpoptions -d FilePrinter > /dev/null
lpstat -p FilePrinter -d
