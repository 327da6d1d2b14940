#!/usr/bin/env bash
# The printer stand-in: starts Debian's cupsd when it is not running and adds a default queue
# "PDF" of printer-driver-cups-pdf, so that the program's Print lands as a PDF file (under
# ~/PDF of the printing user, as /etc/cups/cups-pdf.conf sets).
set -eu
if ! lpstat -r 2>/dev/null | grep -q "is running"; then
	(setsid /usr/sbin/cupsd -f >/dev/null 2>&1 &)
	for i in $(seq 1 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.2; done
fi
if ! lpstat -p PDF >/dev/null 2>&1; then
	lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
fi
lpadmin -d PDF
lpstat -d
