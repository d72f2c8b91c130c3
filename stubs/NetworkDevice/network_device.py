#!/usr/bin/python3
# A plain stand-in for a network device (a Cisco IOS router's command line); it is a device, not
# rebuilt code. It answers the login, enable, terminal length, show version, interface, CDP
# neighbour, route and boot image commands that the network management code sends.
#   network_device.py --telnet [PORT]   Telnet on 127.0.0.1 (default 23), Username:/Password: login
#   network_device.py                   the same command line on stdin/stdout (an sshd login shell)
# Every address it gives as a neighbour or next hop is 127.0.0.1, so discovery stays on this host.
import os, socketserver, sys, termios, tty

HOSTNAME = "LAB-R1"
USERNAME = "nmtest"          # tests/sshd/start.sh gives the ssh account the same name and password
PASSWORD = "Nm-Test-1"
ENABLE_PASSWORD = "Nm-Enable-1"
IAC, DONT, DO, WONT, WILL, SB, SE, ECHO, SGA = 255, 254, 253, 252, 251, 250, 240, 1, 3

SHOW_VERSION = """Cisco IOS Software, C2900 Software (C2900-UNIVERSALK9-M), Version 15.4(3)M3, RELEASE SOFTWARE (fc2)
Technical Support: http://www.cisco.com/techsupport
Copyright (c) 1986-2015 by Cisco Systems, Inc.
Compiled Fri 05-Jun-15 13:24 by prod_rel_team

ROM: System Bootstrap, Version 15.0(1r)M15, RELEASE SOFTWARE (fc1)

{host} uptime is 2 weeks, 3 days, 4 hours, 12 minutes
System returned to ROM by power-on
System restarted at 09:14:27 UTC Mon Mar 2 2015
System image file is "flash0:c2900-universalk9-mz.SPA.154-3.M3.bin"
Last reload type: Normal Reload
Last reload reason: power-on

Cisco CISCO2911/K9 (revision 1.0) with 483328K/40960K bytes of memory.
Processor board ID FTX1840ALBY
3 Gigabit Ethernet interfaces
1 Serial(sync/async) interface
1 terminal line
DRAM configuration is 64 bits wide with parity disabled.
255K bytes of non-volatile configuration memory.
250880K bytes of ATA System CompactFlash 0 (Read/Write)

Configuration register is 0x2102
"""

INTERFACES = [("Embedded-Service-Engine0/0", "unassigned", "unset", "administratively down", "down"),
              ("GigabitEthernet0/0", "10.10.1.1", "NVRAM", "up", "up"),
              ("GigabitEthernet0/1", "10.10.2.1", "NVRAM", "up", "up"),
              ("GigabitEthernet0/2", "unassigned", "unset", "administratively down", "down"),
              ("Serial0/0/0", "172.16.1.1", "NVRAM", "up", "up"),
              ("Loopback0", "10.255.0.1", "NVRAM", "up", "up")]
SHOW_IP_INT_BRIEF = "".join("%-26s %-15s %-3s %-6s %-21s %-8s\n" % row for row in
                            [("Interface", "IP-Address", "OK?", "Method", "Status", "Protocol")] +
                            [(i, a, "YES", m, s, p) for i, a, m, s, p in INTERFACES])

SHOW_CDP_NEIGHBORS_DETAIL = """-------------------------
Device ID: SW-ACCESS1.lab.local
Entry address(es): 
  IP address: 127.0.0.1
Platform: cisco WS-C2960X-48TS-L,  Capabilities: Switch IGMP 
Interface: GigabitEthernet0/1,  Port ID (outgoing port): GigabitEthernet1/0/48
Holdtime : 152 sec

Version :
Cisco IOS Software, C2960X Software (C2960X-UNIVERSALK9-M), Version 15.2(2)E3, RELEASE SOFTWARE (fc3)
Technical Support: http://www.cisco.com/techsupport
Copyright (c) 1986-2015 by Cisco Systems, Inc.
Compiled Wed 18-Feb-15 11:49 by prod_rel_team

advertisement version: 2
Protocol Hello:  OUI=0x00000C, Protocol ID=0x0112; payload len=27, value=00000000FFFFFFFF010221FF0000000000000CD996E38700FF0000
VTP Management Domain: 'LAB'
Native VLAN: 1
Duplex: full
Management address(es): 
  IP address: 127.0.0.1

-------------------------
Device ID: LAB-R2
Entry address(es): 
  IP address: 127.0.0.1
Platform: Cisco CISCO1941/K9,  Capabilities: Router Source-Route-Bridge 
Interface: Serial0/0/0,  Port ID (outgoing port): Serial0/0/0
Holdtime : 171 sec

Version :
Cisco IOS Software, C1900 Software (C1900-UNIVERSALK9-M), Version 15.2(4)M6, RELEASE SOFTWARE (fc2)
Technical Support: http://www.cisco.com/techsupport
Copyright (c) 1986-2014 by Cisco Systems, Inc.
Compiled Wed 19-Feb-14 14:01 by prod_rel_team

advertisement version: 2
Management address(es): 
  IP address: 127.0.0.1


Total cdp entries displayed : 2
"""

SHOW_IP_ROUTE = """Codes: L - local, C - connected, S - static, R - RIP, M - mobile, B - BGP
       D - EIGRP, EX - EIGRP external, O - OSPF, IA - OSPF inter area 
       N1 - OSPF NSSA external type 1, N2 - OSPF NSSA external type 2
       E1 - OSPF external type 1, E2 - OSPF external type 2
       i - IS-IS, su - IS-IS summary, L1 - IS-IS level-1, L2 - IS-IS level-2
       ia - IS-IS inter area, * - candidate default, U - per-user static route
       o - ODR, P - periodic downloaded static route, H - NHRP, l - LISP
       a - application route
       + - replicated route, % - next hop override

Gateway of last resort is 127.0.0.1 to network 0.0.0.0

S*    0.0.0.0/0 [1/0] via 127.0.0.1
      10.0.0.0/8 is variably subnetted, 6 subnets, 3 masks
C        10.10.1.0/24 is directly connected, GigabitEthernet0/0
L        10.10.1.1/32 is directly connected, GigabitEthernet0/0
C        10.10.2.0/24 is directly connected, GigabitEthernet0/1
L        10.10.2.1/32 is directly connected, GigabitEthernet0/1
O        10.20.0.0/16 [110/65] via 127.0.0.1, 2d04h, Serial0/0/0
C        10.255.0.1/32 is directly connected, Loopback0
      172.16.0.0/16 is variably subnetted, 2 subnets, 2 masks
C        172.16.1.0/30 is directly connected, Serial0/0/0
L        172.16.1.1/32 is directly connected, Serial0/0/0
"""

SHOW_BOOTVAR = """BOOT variable = flash0:c2900-universalk9-mz.SPA.154-3.M3.bin,12;
CONFIG_FILE variable does not exist
BOOTLDR variable does not exist
Configuration register is 0x2102

"""

DIR_FLASH = """Directory of flash0:/

    1  -rw-    97794040   Jun 5 2015 14:22:44 +00:00  c2900-universalk9-mz.SPA.154-3.M3.bin
    2  -rw-        2903   Mar 2 2015 09:20:12 +00:00  cpconfig-29xx.cfg
    3  -rw-        1038   Mar 2 2015 09:20:30 +00:00  home.shtml

256487424 bytes total (158629888 bytes free)
"""

# Keyword sequences (each typed word may be any prefix of its keyword, as on IOS), "<0-512>" takes
# a number, then whether enable mode is needed and what the command does.
COMMANDS = [
    (["enable"], False, "enable"), (["disable"], True, "disable"),
    (["exit"], False, "exit"), (["logout"], False, "exit"), (["quit"], False, "exit"),
    (["terminal", "length", "<0-512>"], False, "termlen"),
    (["show", "version"], False, SHOW_VERSION),
    (["show", "ip", "interface", "brief"], False, SHOW_IP_INT_BRIEF),
    (["show", "ip", "route"], False, SHOW_IP_ROUTE),
    (["show", "cdp", "neighbors", "detail"], False, SHOW_CDP_NEIGHBORS_DETAIL),
    (["show", "bootvar"], False, SHOW_BOOTVAR),
    (["dir"], True, DIR_FLASH), (["dir", "flash0:"], True, DIR_FLASH),
]


def word_fits(word, keyword):
    if keyword.startswith("<"):
        return word.isdigit() and int(word) <= 512
    return keyword.startswith(word.lower())


class Cli:
    """One exec session: reads characters from source() (None at the end), writes bytes with write()."""

    def __init__(self, read, write):
        self.source, self.write, self.echo = read, write, True
        self.enabled, self.length, self.after_cr = False, 24, False

    def read(self):
        # CR LF and CR NUL end one line, as do a lone CR or LF.
        c = self.source()
        if self.after_cr and c in ("\n", "\0"):
            c = self.source()
        self.after_cr = c == "\r"
        return c

    def out(self, text):
        self.write(text.replace("\r\n", "\n").replace("\n", "\r\n").encode())

    def readline(self, echo=True):
        line = ""
        while True:
            c = self.read()
            if c is None:
                return None
            if c in "\r\n":
                self.out("\n")
                return line
            if c in "\x08\x7f":
                if line:
                    line = line[:-1]
                    if echo and self.echo:
                        self.out("\b \b")
            elif c >= " ":
                line += c
                if echo and self.echo:
                    self.out(c)

    def login(self):
        self.out("\n\nUser Access Verification\n\n")
        for attempt in range(3):
            self.out("Username: ")
            user = self.readline()
            if user is None:
                return False
            self.out("Password: ")
            password = self.readline(echo=False)
            if password is None:
                return False
            if user == USERNAME and password == PASSWORD:
                self.out("\n")
                return True
            self.out("% Login invalid\n\n")
        return False

    def page(self, text):
        # Pages of terminal length - 1 lines; at --More-- a space shows a page, Enter a line.
        lines = text[:-1].split("\n")
        shown, size = 0, len(lines) if self.length == 0 else self.length - 1
        take = size
        while True:
            self.out("".join(line + "\n" for line in lines[shown:shown + take]))
            shown += take
            if shown >= len(lines):
                return
            self.out(" --More-- ")
            c = self.read()
            self.out("\b" * 10 + " " * 10 + "\b" * 10)
            if c is None or c not in " \r\n":
                return
            take = size if c == " " else 1

    def enable(self):
        for attempt in range(3):
            self.out("Password: ")
            password = self.readline(echo=False)
            if password is None or password == ENABLE_PASSWORD:
                self.enabled = password is not None
                return
        self.out("% Bad secrets\n\n")

    def run(self):
        while True:
            prompt = HOSTNAME + ("#" if self.enabled else ">")
            self.out(prompt)
            line = self.readline()
            if line is None:
                return
            words = line.split()
            if not words:
                continue
            fits = [c for c in COMMANDS if (not c[1] or self.enabled) and len(c[0]) >= len(words)
                    and all(word_fits(w, k) for w, k in zip(words, c[0]))]
            actions = set(c[2] for c in fits if len(c[0]) == len(words))
            action = actions.pop() if len(actions) == 1 else None
            if len(actions) > 1:
                self.out('% Ambiguous command:  "' + line + '"\n')
            elif action is None and fits:
                self.out("% Incomplete command.\n\n")
            elif action is None:
                # The caret points at the first word that no command takes.
                bad = next(i for i in range(len(words)) if not any(
                    (not c[1] or self.enabled) and len(c[0]) > i and
                    all(word_fits(w, k) for w, k in zip(words[:i + 1], c[0])) for c in COMMANDS))
                column = len(prompt) + line.index(words[bad], sum(len(w) for w in words[:bad]))
                self.out(" " * column + "^\n% Invalid input detected at '^' marker.\n\n")
            elif action == "exit":
                return
            elif action == "enable":
                if not self.enabled:
                    self.enable()
            elif action == "disable":
                self.enabled = False
            elif action == "termlen":
                self.length = int(words[2])
            else:
                self.page(action.format(host=HOSTNAME))


class TelnetSession(socketserver.BaseRequestHandler):
    def handle(self):
        sock = self.request
        sock.sendall(bytes([IAC, WILL, ECHO, IAC, WILL, SGA]))
        cli = Cli(None, sock.sendall)
        pending = []

        def byte():
            if not pending:
                data = sock.recv(1024)
                if not data:
                    return None
                pending.extend(data)
            return pending.pop(0)

        def read():
            # Telnet commands are taken out of the stream; the client's answer to WILL ECHO
            # decides whether typed characters are echoed.
            while True:
                b = byte()
                if b is None:
                    return None
                if b == IAC:
                    verb = byte()
                    if verb in (DO, DONT, WILL, WONT):
                        option = byte()
                        if option == ECHO and verb in (DO, DONT):
                            cli.echo = verb == DO
                        continue
                    if verb == SB:
                        while byte() not in (SE, None):
                            pass
                        continue
                    if verb != IAC:
                        continue
                return chr(b)

        cli.source = read
        try:
            if cli.login():
                cli.run()
        except OSError:
            pass


def main():
    if len(sys.argv) > 1 and sys.argv[1] == "--telnet":
        port = int(sys.argv[2]) if len(sys.argv) > 2 else 23
        socketserver.ThreadingTCPServer.allow_reuse_address = True
        socketserver.ThreadingTCPServer.daemon_threads = True
        with socketserver.ThreadingTCPServer(("127.0.0.1", port), TelnetSession) as server:
            server.serve_forever()
        return
    # As a login shell sshd has already authenticated the user; the terminal is put in raw mode
    # so that this program echoes and ends lines itself, as the device does over Telnet.
    saved = termios.tcgetattr(0) if os.isatty(0) else None
    if saved:
        tty.setraw(0)
    pending = []

    def read():
        if not pending:
            data = os.read(0, 1024)
            if not data:
                return None
            pending.extend(data.decode("latin-1"))
        return pending.pop(0)

    def write(data):
        sys.stdout.buffer.write(data)
        sys.stdout.buffer.flush()

    try:
        Cli(read, write).run()
    finally:
        if saved:
            termios.tcsetattr(0, termios.TCSADRAIN, saved)


if __name__ == "__main__":
    main()
