#!/bin/sh
# Stand-in for a meter on a serial cable: makes a pseudo-terminal pair with socat and writes the
# given frame (printf escapes allowed) to it twice a second. The program opens PORT as the
# meter's serial port; mono must run with LD_PRELOAD=stubs/pty-modem-lines.so (see README).
# Usage: stubs/meter-feed.sh PORT FRAME    e.g. stubs/meter-feed.sh /tmp/dmm '112345;00080\r\n'
while :; do printf "$2"; sleep 0.5; done | socat -u - pty,raw,echo=0,link="$1"
