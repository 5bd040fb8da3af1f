#!/bin/sh
# Stand-in for the Print plugin's printer: Debian's CUPS with its PDF printer (cups-pdf), which
# System.Drawing.Printing reaches through libgdiplus and libcups. Each page printed becomes a PDF in
# the folder given (default /tmp/printer). Needs: apt-get install -y cups printer-driver-cups-pdf
# Start: sh stubs/Printer/start.sh [printer name, default PDF] [folder]
set -e
Name=${1:-PDF}
Folder=${2:-/tmp/printer}
mkdir -p "$Folder"
chmod 1777 "$Folder"
# cups-pdf writes to the folder named by its Out setting (read for each job).
sed -i "s|^#\?Out .*|Out $Folder|" /etc/cups/cups-pdf.conf
pgrep -x cupsd >/dev/null || cupsd
lpadmin -p "$Name" -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
# The default printer is the one a print request that names none goes to.
lpoptions -d "$Name" >/dev/null
echo "Printer $Name (CUPS PDF) ready; pages printed go to $Folder"
