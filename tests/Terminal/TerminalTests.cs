// Tests of the terminals (Telnet, SSH, auto, emulated), the terminal scripting language and the CLI
// discovery steps of Device, against the device stand-in (stubs/NetworkDevice/network_device.py) that
// .ci/run starts beforehand with tests/sshd/start.sh: over Telnet on 127.0.0.1:23 and as the login
// shell of sshd on 127.0.0.1:22 (account nmtest/Nm-Test-1, enable password Nm-Enable-1, hostname LAB-R1).
// The Cisco_IOS rules are built here as the code reads them, with the regexes of the seed data
// (006_NetworkManagement/src/Properties/Resources.resx, DatabaseUpdates).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetworkManagement;
using NetworkManagement.Terminal;
using NetworkManagement.Terminal.Scripting;
using Xunit;

namespace Ghost.Tests.Terminal
{
    /// <summary>
    /// Drives every terminal kind and the Device login and discovery steps against a live device,
    /// with no database involved. The constructor registers one vendor, fills the commander's rule
    /// table with rows looked up by name, and attaches two credentials to one shared Device. Each
    /// test opens a Telnet, SSH, automatic or emulated terminal, logs in, and checks statuses,
    /// parsed device fields or exact error texts. xUnit creates a new instance for each test, so
    /// password changes, cleared lists and removed rules in one test never reach another.
    /// </summary>
    public class TerminalTests
    {
        /// <summary>
        /// Keeps every logged text, exception messages included, in Messages and refuses Connect.
        /// Tests therefore build terminals themselves, and any path that asks the commander for a
        /// terminal fails at once.
        /// </summary>
        private class Commander : ITerminalCommander
        {
            public readonly List<string> Messages = new List<string>();
            public void Log(Device device, string message) { Messages.Add(message); }
            public void Log(Device device, string message, global::CommonLib.LogLevel level) { Messages.Add(message); }
            public void Log(Device device, Exception ex) { Messages.Add(ex.Message); }
            public ITerminal Connect(Device device) { throw new NotSupportedException(); }
            public List<Device> Devices { get; set; }
            public GhostDBEntities DBContainer { get; set; }
            public List<Vendor> Vendors { get; set; }
            public List<VendorCommandingParsing> Commanding { get; set; }
        }

        /// <summary>
        /// Tests compare with Assert.Same, so login and vendor detection must return this exact
        /// object from the Vendors list.
        /// </summary>
        private readonly Vendor ios = Vendor.CreateVendor(Guid.Parse("F50CE667-0BAD-5C32-AC33-F8DC01DEF747"), "Cisco_IOS", true);
        /// <summary>
        /// Both lists start empty and are filled by the constructor. Tests then clear, remove from
        /// or re-add to them to provoke the missing-vendor and missing-rule errors.
        /// </summary>
        private readonly Commander commander = new Commander { Vendors = new List<Vendor>(), Commanding = new List<VendorCommandingParsing>() };
        /// <summary>
        /// Both protocols start allowed so AutoTerminal can choose either. The fresh dvcID is what
        /// Assign links each DeviceCredential to.
        /// </summary>
        private readonly Device device = new Device { dvcID = Guid.NewGuid(), dvcIPAddress = "127.0.0.1", dvcConnectSSH = true, dvcConnectTelnet = true };
        /// <summary>
        /// Kept so tests can change passwords later. The device reaches the same objects through
        /// DeviceCredentials, so a change takes effect on the next connect or login.
        /// </summary>
        private readonly Credential aaa, enable;

        /// <summary>
        /// Rows are matched by vcpName, and the Prompt rows differ only by regex and vcpValue.
        /// ParseCommands_AuxNeighbors packs a discovery label and four rule names into one
        /// comma-separated command string.
        /// </summary>
        public TerminalTests()
        {
            commander.Vendors.Add(ios);
            // With vendor: false, this row has neither vcpVendorID nor a Vendor reference, unlike
            // every other row here.
            Rule("Command_VendorDetect", "show version", vendor: false);
            Rule("DetectVendor", null, @"Cisco IOS Software|Cisco Internetwork Operating System Software|IOS \(tm\)");
            // Group 1 is the last non-blank line. For "show version output\r\nLAB-R1#", the match
            // attempts at earlier line starts fail at $, and the match at "LAB-R1#" succeeds.
            Rule("ParsePrompt", null, @"([^\r\n]*)\s*$", 1);
            // vcpValue holds the TerminalStatus name that a matching prompt maps to, as USERNAME
            // is asserted after a Telnet connect.
            Rule("Prompt", null, @"^(username|login):\s*$", value: "USERNAME");
            Rule("Prompt", null, @"^password:\s*$", value: "PASSWORD");
            Rule("Prompt", null, @"-+\s*more\s*-+", value: "MORE");
            // Matches both "[confirm]" and bracketed questions ending in "]?", such as a default
            // file name offered by a copy command.
            Rule("Prompt", null, @"(\[confirm\]|\]\?)\s*$", value: "CONFIRM");
            // The optional parenthesised part lets configuration prompts like "LAB-R1(config-if)#"
            // still count as ENABLEMODE. A '>' ending falls to the USERMODE row below.
            Rule("Prompt", null, @"^[^\s>#]+(\([^)\s]*\))?#\s*$", value: "ENABLEMODE");
            Rule("Prompt", null, @"^[^\s>#]+>\s*$", value: "USERMODE");
            Rule("Command_TermLen0", "terminal length 0");
            Rule("Command_EnterEnableMode", "enable");
            Rule("ParseOS", null, @",\s*Version\s+([^,\s]+)", 1);
            // (?m) lets ^ match at every line start. Group 1 is the word after the first one on
            // the memory line, e.g. "CISCO2911/K9". "physical" is optional so both wordings of
            // that line match.
            Rule("ParseModel", null, @"(?m)^cisco\s+(\S+)\s.*bytes of (?:physical )?memory", 1);
            Rule("ParseSerialNumber", null, @"Processor board ID\s+([^\s,]+)", 1);
            Rule("ParseHostnameShowVersion", null, @"(?m)^(\S+)\s+uptime is", 1);
            // The lookbehind keeps the quote text out of the match, so group 0 is the bare path
            // that GetBootImage is expected to return.
            Rule("Parse_ImageName", null, "(?<=System image file is \")[^\"]+");
            Rule("Command_ActiveIPInterfaces", "show ip interface brief");
            // Only rows with a dotted address and both status columns "up" pass. In the recorded
            // file, GigabitEthernet0/1 is "unassigned" and "administratively down down", so it is
            // dropped and the emulated test finds a single interface.
            Rule("ParseIPIntEntry", null, @"(?m)^\S+\s+\d{1,3}(?:\.\d{1,3}){3}\s+\S+\s+\S+\s+up\s+up\b");
            // Applied to each entry found above: the address is the second column, and the
            // interface name (next row) is the first.
            Rule("ParseIPIntIP", null, @"^\S+\s+(\d{1,3}(?:\.\d{1,3}){3})", 1);
            Rule("ParseIPIntInterface", null, @"^(\S+)", 1);
            Rule("Command_Neighbors", "show cdp neighbors detail");
            // Keeps everything from the first run of five or more dashes, which drops the text
            // before the first neighbour block.
            Rule("ParseShowCDP", null, @"-{5,}[\s\S]*");
            // The lazy body ends at the next dash separator, the totals line or the end of input,
            // so each match is one neighbour's block.
            Rule("ParseCDPEntry", null, @"Device ID:[\s\S]*?(?=-{5,}|Total cdp entries|\z)");
            Rule("ParseCDPIP", null, @"IP(?:v4)? address:\s*(\d{1,3}(?:\.\d{1,3}){3})", 1);
            Rule("ParseCDPHostname", null, @"Device ID:\s*([^\s(]+)", 1);
            Rule("ParseCDPLocalInt", null, @"Interface:\s*([^,\s]+)", 1);
            Rule("ParseCDPRemoteInt", null, @"Port ID \(outgoing port\):\s*(\S+)", 1);
            // [ \t] instead of \s keeps the capture on one line. The lazy group drops trailing
            // blanks, so "Capabilities: Router Source-Route-Bridge " yields the two words alone.
            Rule("ParseCDPCapabilities", null, @"Capabilities:[ \t]*([^\r\n]*?)[ \t]*(?:\r|\n|\z)", 1);
            // not in the seed data: the boot image from show version, and next hops of the routing table as neighbours
            Rule("Command_GetImageName", "show version");
            // The first field, ROUTE, is asserted later as neiDiscoveryMethod. The other fields
            // name the rows defined just below.
            Rule("ParseCommands_AuxNeighbors", "ROUTE,Command_ShowIPRoute,ParseShowIPRoute,ParseRouteEntry,ParseRouteIP,ParseRouteHostname");
            Rule("Command_ShowIPRoute", "show ip route");
            Rule("ParseShowIPRoute", null, @"Gateway of last resort[\s\S]*");
            // The lookahead keeps a line only if its next hop never appears again further on. Each
            // next hop therefore yields one entry, the last line naming it, which is why the
            // discovery test expects a single auxiliary neighbour.
            Rule("ParseRouteEntry", null, @"[^\r\n]*via (\d{1,3}(?:\.\d{1,3}){3})\b(?![\s\S]*via \1\b)[^\r\n]*");
            Rule("ParseRouteIP", null, @"via (\d{1,3}(?:\.\d{1,3}){3})", 1);
            // No regex, and the discovery test expects neiRemoteName to be empty, which is the
            // double space in its assertion.
            Rule("ParseRouteHostname", null);
            aaa = Assign(CredentialUse.AAA, "nmtest", "Nm-Test-1");
            // The enable credential has no username; only its password is used.
            enable = Assign(CredentialUse.ENABLE, null, "Nm-Enable-1");
        }

        // a vendor rule row as the code reads it: by name, by vcpVendorID and through its Vendor reference
        private void Rule(string name, string command, string regex = null, int group = 0, string value = null, bool vendor = true)
        {
            // The third argument is the capture group read from a match. 0 means the whole match,
            // as for rows like ParseIPIntEntry.
            var r = VendorCommandingParsing.CreateVendorCommandingParsing(Guid.NewGuid(), name, group);
            if (vendor)
            {
                r.vcpVendorID = ios.venID;
                r.Vendor = ios;
            }
            r.vcpCommand = command;
            r.vcpRegex = regex;
            r.vcpValue = value;
            commander.Commanding.Add(r);
        }

        private Credential Assign(CredentialUse use, string user, string password)
        {
            // The DeviceCredential's Credential reference is set by hand, since no database
            // context fills it. Device finds the username and password only through
            // device.DeviceCredentials.
            var c = Credential.CreateCredential(Guid.NewGuid(), CredentialType.GetCredentialTypeID(use), Guid.Empty, false);
            c.crdUsername = user;
            c.crdPassword = password;
            var dc = DeviceCredential.CreateDeviceCredential(Guid.NewGuid(), device.dvcID, c.crdID, false, 0);
            dc.Credential = c;
            device.DeviceCredentials.Add(dc);
            return c;
        }

        private void Login(ITerminal terminal)
        {
            // Connect comes first, so Login starts from whatever prompt the device shows. The
            // vendor and rule lists are passed in explicitly rather than read from the commander.
            terminal.Connect(device);
            device.Login(terminal, commander.Vendors, commander.Commanding);
        }

        [Fact]
        public void Telnet_LogsInReachesEnableModeAndRunsACommand()
        {
            var telnet = new TelnetTerminal(commander);
            telnet.Connect(device);
            try
            {
                // Over Telnet the device asks for the username itself, unlike SSH, where
                // authentication happens during Connect.
                Assert.Equal(TerminalStatus.USERNAME, telnet.Status);
                device.Login(telnet, commander.Vendors, commander.Commanding);
                Assert.Equal(TerminalStatus.ENABLEMODE, telnet.Status);
                Assert.Same(ios, device.Vendor);
                Assert.Equal("LAB-R1", device.dvcHostname);
                // Turns off paging so the dir listing is not cut by a MORE prompt.
                telnet.Send("terminal length 0");
                // dir is an enable-mode command of the device
                Assert.Contains("c2900-universalk9-mz.SPA.154-3.M3.bin", telnet.Send("dir"));
                Assert.Equal(TerminalStatus.ENABLEMODE, telnet.Status);
            }
            finally { telnet.Disconnect(); }
        }

        [Fact]
        public void Ssh_LogsInReachesEnableModeAndRunsACommand_AndARefusedPasswordFails()
        {
            var ssh = new SSHTerminal(commander);
            ssh.Connect(device);
            try
            {
                // sshd has authenticated the user: the device starts at its user-mode prompt
                Assert.Equal(TerminalStatus.USERMODE, ssh.Status);
                device.Login(ssh, commander.Vendors, commander.Commanding);
                // dir is an enable-mode command of the device
                Assert.Contains("c2900-universalk9-mz.SPA.154-3.M3.bin", ssh.Send("dir"));
            }
            finally { ssh.Disconnect(); }
            // Disconnect alone puts the terminal back to NOTCONNECTED.
            Assert.Equal(TerminalStatus.NOTCONNECTED, ssh.Status);

            aaa.crdPassword = "wrong";
            // Assert.Throws demands the exact type, so the SSH failure must surface as
            // System.Exception itself with the wrapped message, not as a subclass.
            var ex = Assert.Throws<Exception>(() => new SSHTerminal(commander).Connect(device));
            Assert.Equal("The SSH connection failed: SSH authentication error: Error code 20.", ex.Message);
            // the refused login is marked on the credential, so no AAA login is left to try
            Assert.Null(device.GetUserLogin());
        }

        [Fact]
        public void AutoTerminal_PicksSshOrTelnetByWhatTheDeviceAllowsAndWhatLastWorked()
        {
            var auto = new AutoTerminal(commander);
            // nothing worked before: SSH first, where the device starts in user mode
            auto.Connect(device);
            // A successful connect records the protocol used on the device, which steers the next
            // AutoTerminal choice.
            Assert.Equal((byte)TerminalTypes.SSH, device.dvcLastSuccessfulTerminalType);
            Assert.Equal(TerminalStatus.USERMODE, auto.Status);
            auto.Disconnect();

            // Telnet worked last: Telnet first, where the device asks for the username
            device.dvcLastSuccessfulTerminalType = (byte)TerminalTypes.Telnet;
            auto.Connect(device);
            Assert.Equal((byte)TerminalTypes.Telnet, device.dvcLastSuccessfulTerminalType);
            Assert.Equal(TerminalStatus.USERNAME, auto.Status);
            auto.Disconnect();

            // Telnet worked last but the device no longer allows it
            device.dvcConnectTelnet = false;
            auto.Connect(device);
            auto.Disconnect();
            Assert.Equal((byte)TerminalTypes.SSH, device.dvcLastSuccessfulTerminalType);

            // SSH not allowed
            device.dvcConnectTelnet = true;
            device.dvcConnectSSH = false;
            auto.Connect(device);
            Assert.Equal((byte)TerminalTypes.Telnet, device.dvcLastSuccessfulTerminalType);
            Assert.Equal(TerminalStatus.USERNAME, auto.Status);
            auto.Disconnect();
        }

        [Fact]
        public void EmulateTerminal_ReplaysRecordedOutputThroughLoginAndDiscovery()
        {
            // <exe dir>\Debug\StandardCommandSet\<host>.txt, the first label of the host name (Mono matches its case exactly)
            string folder = System.IO.Path.Combine(global::CommonLib.Reflection.Assembly.GetExecutingPath(), "Debug", "StandardCommandSet");
            // Named after the first label of the hostname set below: "REPLAY-R9.lab.local" becomes
            // REPLAY-R9. CreateDirectory does nothing if the folder already exists.
            string file = System.IO.Path.Combine(folder, "REPLAY-R9.txt");
            Directory.CreateDirectory(folder);
            // Laid out as a session transcript, with each "REPLAY-R9#<command>" line followed by
            // that command's output. The text ends with the bare prompt, so the last reply closes
            // at a prompt like a live one.
            File.WriteAllText(file, "REPLAY-R9#show version\r\nCisco IOS Software, C1900 Software (C1900-UNIVERSALK9-M), Version 15.2(4)M6, RELEASE SOFTWARE (fc2)\r\n"
                + "REPLAY-R9 uptime is 1 day\r\nCisco CISCO1941/K9 (revision 1.0) with 491520K/32768K bytes of memory.\r\nProcessor board ID FTX0000REPL\r\n"
                + "REPLAY-R9#show ip interface brief\r\nInterface   IP-Address   OK? Method Status   Protocol\r\n"
                + "GigabitEthernet0/0   192.0.2.1   YES NVRAM  up   up\r\nGigabitEthernet0/1   unassigned   YES unset  administratively down down\r\nREPLAY-R9#");
            try
            {
                device.dvcHostname = "REPLAY-R9.lab.local";
                var emulator = new EmulateTerminal(commander);
                Login(emulator);
                Assert.Equal(TerminalStatus.ENABLEMODE, emulator.Status);
                // Login replaces the dotted name with the hostname parsed from the replayed
                // output.
                Assert.Equal("REPLAY-R9", device.dvcHostname);
                Assert.Equal("CISCO1941/K9", device.dvcModel);
                Assert.Equal("FTX0000REPL", device.dvcSerialNumber);
                var iface = Assert.Single(device.GetInterfaces(emulator, commander.Vendors, commander.Commanding));
                Assert.Equal("GigabitEthernet0/0 192.0.2.1", iface.intName + " " + iface.IPAddresses.Single().ipIPAddress);
                // a command that was not recorded gives the prompt alone
                Assert.Equal(Environment.NewLine + "REPLAY-R9#", emulator.Send("show clock"));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void Script_SendsMatchesBranchesAndReadsDeviceVariables()
        {
            // The script reads @device.hostname and Login is never called here, so the hostname is
            // set by hand.
            device.dvcHostname = "LAB-R1";
            const string script = @"
                @ver = send('show version');
                @re = 'Processor board ID (\S+)';
                @serial = match(@ver, @re, 1);
                @board = match(@ver, 'Processor board ID (\S+)', 1);
                @host = @device.hostname;
                ifmatch(@ver, 'Cisco IOS Software') { @route = send('show ip route'); }
                ifmatch(@ver, 'Adaptive Security Appliance') { @pager = send('terminal pager 0'); }
                @brief = send('show ip interface brief');
                @entry = '(\S+)\s+(\d+\.\d+\.\d+\.\d+)\s+YES';
                matches(@brief, @entry) { @name = @parent.group1 + '=' + @parent.group2 + ' '; }
                @first = '^(\d+)';
                matches(@brief, @entry) { @octet = match(@parent.group2, @first, 1); }
                @summary = @host + ' ' + @serial;";
            ICommand root = new RootCommand(script, null, device);
            // Parses the script into child commands under root. root is passed by ref, so the
            // factory may replace it.
            BaseCommand.CommandFactory(script, ref root);

            var ssh = new SSHTerminal(commander);
            ssh.Connect(device);
            string output;
            // Execute runs the children in order over the raw SSH session, without a Login call,
            // and returns their combined output.
            try { output = root.Execute(ssh); }
            finally { ssh.Disconnect(); }

            // The last child is @summary, built from @host and the serial captured through the
            // regex held in @re.
            Assert.Equal("LAB-R1 FTX1840ALBY", root.Children.Last().Value);
            // a regex argument written in place, with a capture group of its own
            Assert.Equal("FTX1840ALBY", root.Children.Single(x => x.Name == "@board").Value);
            Assert.Contains("Gateway of last resort is 127.0.0.1", output);
            // The ASA branch's ifmatch finds no match in the show version text, so its send never
            // runs.
            Assert.DoesNotContain("terminal pager", output);
            Assert.Contains("GigabitEthernet0/0=10.10.1.1 GigabitEthernet0/1=10.10.2.1 Serial0/0/0=172.16.1.1 Loopback0=10.255.0.1 ", output);
            // The second matches loop takes the first octet of each address in interface order:
            // 10, 10, 172 and 10, concatenated as "101017210".
            Assert.Contains("101017210", output);
        }

        [Fact]
        public void Discovery_VendorVersionPromptInterfacesNeighboursAndBootImage()
        {
            // the way the discovery task joins them: an automatic terminal, the login, then each step
            var connection = new AutoTerminal(commander);
            Login(connection);
            try
            {
                // ParseVendor takes no device; it only runs the DetectVendor regex over the output
                // and returns the vendor that owns the matching row.
                Assert.Same(ios, Vendor.ParseVendor(connection.Send("show version"), commander.Commanding));
                // Only Login has touched the device before this line, so Login is what filled
                // these four fields.
                Assert.Equal("15.4(3)M3 CISCO2911/K9 FTX1840ALBY LAB-R1", string.Join(" ", device.dvcOS, device.dvcModel, device.dvcSerialNumber, device.dvcHostname));
                Assert.Equal(TerminalStatus.ENABLEMODE, connection.Status);
                // CommandTermLen0 returns the command list for the vendor, and the first one is
                // sent. ParsePromptHostname reads the prompt ending that output, so "LAB-R1#"
                // gives the bare name.
                Assert.Equal("LAB-R1", device.ParsePromptHostname(connection.Send(device.CommandTermLen0(commander.Commanding)[0])));

                var interfaces = device.GetInterfaces(connection, commander.Vendors, commander.Commanding);
                Assert.Equal(new[] { "GigabitEthernet0/0 10.10.1.1", "GigabitEthernet0/1 10.10.2.1", "Serial0/0/0 172.16.1.1", "Loopback0 10.255.0.1" },
                             interfaces.Select(i => i.intName + " " + i.IPAddresses.Single().ipIPAddress));

                // Each neighbour's fields come from the ParseCDP rows applied to one ParseCDPEntry
                // block, with "CDP" as its discovery method.
                var cdp = device.GetNeighbors(connection, commander.Vendors, commander.Commanding);
                Assert.Equal(new[] { "SW-ACCESS1.lab.local 127.0.0.1 GigabitEthernet0/1>GigabitEthernet1/0/48 Switch IGMP CDP",
                                     "LAB-R2 127.0.0.1 Serial0/0/0>Serial0/0/0 Router Source-Route-Bridge CDP" },
                             cdp.Select(n => string.Format("{0} {1} {2}>{3} {4} {5}", n.neiRemoteName, n.neiRemoteIP, n.neiLocalInterface, n.neiRemoteInterface, n.neiCapabilities, n.neiDiscoveryMethod)));

                // Single holds because ParseRouteEntry keeps one line per distinct next hop.
                var aux = Assert.Single(device.GetAuxilaryNeighbors(connection, commander.Vendors, commander.Commanding));
                Assert.Equal("127.0.0.1  ROUTE", aux.neiRemoteIP + " " + aux.neiRemoteName + " " + aux.neiDiscoveryMethod);

                // Sends Command_GetImageName and returns the Parse_ImageName match, the whole path
                // without quotes.
                Assert.Equal("flash0:c2900-universalk9-mz.SPA.154-3.M3.bin", device.GetBootImage(connection, commander.Commanding));
            }
            finally { connection.Disconnect(); }
        }

        [Fact]
        public void Errors_LoginFails()
        {
            aaa.crdPassword = "wrong";
            var telnet = new TelnetTerminal(commander);
            telnet.Connect(device);
            try
            {
                // the device answers "% Login invalid" and asks for the username again
                Assert.Equal("Login as nmtest failed: invalid credentials.", Assert.Throws<Exception>(() => device.Login(telnet, commander.Vendors, commander.Commanding)).Message);
                Assert.Equal(TerminalStatus.USERNAME, telnet.Status);
                // The second Login finds no unmarked AAA credential and fails without sending
                // anything more.
                Assert.Equal("The device asks for a username, but no AAA login credential is left to try.",
                             Assert.Throws<Exception>(() => device.Login(telnet, commander.Vendors, commander.Commanding)).Message);
            }
            finally { telnet.Disconnect(); }

            // the automatic terminal takes Telnet when SSH refuses the login
            device.ResetCredentialAttempts();
            var auto = new AutoTerminal(commander);
            auto.Connect(device);
            Assert.Equal((byte)TerminalTypes.Telnet, device.dvcLastSuccessfulTerminalType);
            // SSH refused the only AAA credential and marked it, and Connect alone does not log in
            // over Telnet, so none is left.
            Assert.Null(device.GetUserLogin());
            auto.Disconnect();

            // a refused enable password: the login password is tried in its place, then none is left
            aaa.crdPassword = "Nm-Test-1";
            enable.crdPassword = "wrong";
            device.ResetCredentialAttempts();
            telnet = new TelnetTerminal(commander);
            try
            {
                Assert.Equal("The device asks for an enable password, but no enable credential is left to try.",
                             Assert.Throws<Exception>(() => Login(telnet)).Message);
                // After the last refusal the terminal stays at the password prompt; Login does not
                // send anything further.
                Assert.Equal(TerminalStatus.PASSWORD, telnet.Status);
            }
            finally { telnet.Disconnect(); }
        }

        [Fact]
        public void Errors_MissingRule()
        {
            // prompts are read with the Cisco_IOS rules until the vendor is known
            commander.Vendors.Clear();
            // Before the vendor is known, the Cisco_IOS row is looked up in Vendors to read
            // prompts. With the list empty, Connect itself fails, wrapped as "The connection
            // failed:".
            Assert.Equal("The connection failed: The device has no vendor and the Cisco_IOS vendor, used to read prompts, is missing.",
                         Assert.Throws<Exception>(() => new TelnetTerminal(commander).Connect(device)).Message);
            commander.Vendors.Add(ios);

            // Removes three rows so each later step meets a different missing rule.
            commander.Commanding.RemoveAll(x => x.vcpName == "Command_EnterEnableMode" || x.vcpName == "ParseCDPEntry" || x.vcpName == "Command_TermLen0");
            var telnet = new TelnetTerminal(commander);
            try
            {
                // Login gets far enough to set the vendor, then stops at the user-mode prompt
                // because there is no enable command.
                Assert.Equal("The device vendor has no command to enter enable mode.", Assert.Throws<Exception>(() => Login(telnet)).Message);
                Assert.Same(ios, device.Vendor);
                Assert.Equal(TerminalStatus.USERMODE, telnet.Status);
                Assert.Equal("CDP neighbor discovery failed: Vendor Cisco_IOS has no command definition named ParseCDPEntry.",
                             Assert.Throws<Exception>(() => device.GetNeighbors(telnet, commander.Vendors, commander.Commanding)).Message);
                // CommandTermLen0 takes no terminal, so this fails from the rule list alone,
                // before anything is sent.
                Assert.Equal("Vendor Cisco_IOS has no terminal length 0 command.", Assert.Throws<Exception>(() => device.CommandTermLen0(commander.Commanding)).Message);
            }
            finally { telnet.Disconnect(); }
        }

        [Fact]
        public void Errors_LostConnection()
        {
            // Timeout bounds how long Send waits for output after the device ends the session.
            var ssh = new SSHTerminal(commander) { Timeout = 3000 };
            ssh.Connect(device);
            try
            {
                // the device ends the session, and nothing more comes
                ssh.Send("exit");
                // Once the session has closed, any Send fails with this message, even one with a
                // null command.
                Assert.Equal("The terminal is not connected.", Assert.Throws<Exception>(() => ssh.Send(null)).Message);
            }
            finally { ssh.Disconnect(); }

            var auto = new AutoTerminal(commander);
            // An AutoTerminal that never connected has no inner terminal to pass the command to.
            Assert.Equal("There is no underlying terminal connection.", Assert.Throws<Exception>(() => auto.Send("show version")).Message);
            // With neither protocol allowed, AutoTerminal has nothing to try and Connect throws.
            device.dvcConnectSSH = device.dvcConnectTelnet = false;
            Assert.Equal("", Assert.Throws<Exception>(() => auto.Connect(device)).Message);
        }
    }
}
