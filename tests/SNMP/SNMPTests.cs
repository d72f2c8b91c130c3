// Tests of NetworkManagement.SNMP.SNMPAgent and the device's SNMP discovery against Net-SNMP's snmpd,
// which .ci/run starts beforehand with tests/snmpd/start.sh (udp:127.0.0.1:161; community, v3 users and
// the playpen neighbour table are in tests/snmpd/snmpd.conf).
using System;
using System.Collections.Generic;
using System.Linq;
using Lextm.SharpSnmpLib;
using NetworkManagement;
using NetworkManagement.SNMP;
using NetworkManagement.Terminal;
using Xunit;

namespace Ghost.Tests.SNMP
{
    public class SNMPTests
    {
        /// <summary>
        /// The standard MIB-II sysName object; snmpd-test is the name the tests expect from the
        /// agent.
        /// </summary>
        private const string SysName = "1.3.6.1.2.1.1.5.0";
        /// <summary>
        /// A private table whose columns .4 and .6 hold each neighbour's address and name, under
        /// indexes .1 and .2.
        /// </summary>
        private const string NeighbourTable = "1.3.6.1.4.1.8072.9999.9999.1";
        /// <summary>
        /// A new device per test, so credentials added by Assign do not carry over between tests.
        /// </summary>
        private readonly Device device = new Device { dvcID = Guid.NewGuid(), dvcIPAddress = "127.0.0.1" };
        private readonly Vendor vendor = Vendor.CreateVendor(Guid.NewGuid(), "Net-SNMP", false);
        private readonly List<VendorCommandingParsing> commanding = new List<VendorCommandingParsing>();

        private static Credential V2(string community)
        {
            // For SNMPv2c the community string is kept in crdPassword.
            var c = Credential.CreateCredential(Guid.NewGuid(), CredentialType.GetCredentialTypeID(CredentialUse.SNMP2), Guid.Empty, false);
            c.crdPassword = community;
            return c;
        }

        /// <summary>
        /// The security level, hash and encryption are passed as text, and the tests use the level
        /// in several casings. The auth and privacy phrases go in crdPassword and crdPrivPhrase.
        /// </summary>
        private static Credential V3(string user, string level, string hash, string authPhrase, string encryption, string privPhrase)
        {
            var c = Credential.CreateCredential(Guid.NewGuid(), CredentialType.GetCredentialTypeID(CredentialUse.SNMP3), Guid.Empty, false);
            c.crdUsername = user;
            c.crdPrivAuth = level;
            c.crdHashType = hash;
            c.crdPassword = authPhrase;
            c.crdEncryption = encryption;
            c.crdPrivPhrase = privPhrase;
            return c;
        }

        // attaches the credential to the device and switches on its SNMP version
        private void Assign(Credential credential)
        {
            var dc = DeviceCredential.CreateDeviceCredential(Guid.NewGuid(), device.dvcID, credential.crdID, false, 0);
            dc.Credential = credential;
            device.DeviceCredentials.Add(dc);
            // Each credential sets only its own version flag, so adding both kinds turns on both.
            if (CredentialType.GetCredentialTypeEnumByID(credential.crdTypeID) == CredentialUse.SNMP3)
                device.dvcConnectSNMPv3 = true;
            else
                device.dvcConnectSNMPv2 = true;
        }

        // a vendor rule row as the code reads it: by name, by vcpVendorID and through its Vendor reference
        private void Rule(string name, string command, string regex = null, int group = 1)
        {
            var r = VendorCommandingParsing.CreateVendorCommandingParsing(Guid.NewGuid(), name, group);
            r.vcpVendorID = vendor.venID;
            r.Vendor = vendor;
            r.vcpCommand = command;
            r.vcpRegex = regex;
            commanding.Add(r);
        }

        [Fact]
        public void SNMPGet_V2c_ListsEachOidWithItsValue()
        {
            string text = new SNMPAgent().SNMPGet(device, V2("public"), SysName, "1.3.6.1.2.1.1.4.0");
            // Each requested OID comes back, in order, as the OID in parentheses followed by its
            // value in square brackets, one per line.
            Assert.Equal("(1.3.6.1.2.1.1.5.0)\n[snmpd-test]\n(1.3.6.1.2.1.1.4.0)\n[tests@localhost]\n", text);
        }

        [Fact]
        public void SNMPGet_V3_AuthPrivShaAes()
        {
            var cred = V3("shaaesuser", "AUTHPRIV", "SHA", "shaauthpass", "AES", "aesprivpass");
            Assert.Equal("(1.3.6.1.2.1.1.6.0)\n[SNMP test lab]\n", new SNMPAgent().SNMPGet(device, cred, "1.3.6.1.2.1.1.6.0"));
        }

        [Fact]
        public void SNMPGetAndWalk_V3_AuthNoPrivSendsNoPrivacy()
        {
            // no encryption chosen, and a privacy phrase left over from an authPriv setting
            var get = V3("md5user", "AUTHNOPRIV", "MD5", "md5authpass", null, null);
            // Level names match regardless of case: AUTHNOPRIV here, authNoPriv below.
            Assert.Equal("(1.3.6.1.2.1.1.5.0)\n[snmpd-test]\n", new SNMPAgent().SNMPGet(device, get, SysName));
            // The leftover AES settings must not be used at authNoPriv; the walk succeeding shows
            // no privacy was sent.
            var walk = V3("shauser", "authNoPriv", "SHA", "shaauthpass", "AES", "aesprivpass");
            Assert.Contains(new SNMPAgent().SNMPWalk(device, walk, NeighbourTable), v => v.Data.ToString() == "switch-a");
        }

        [Fact]
        public void SNMPWalk_V2c_StaysInsideTheSubtree()
        {
            var vars = new SNMPAgent().SNMPWalk(device, V2("public"), "1.3.6.1.2.1.1");
            Assert.True(vars.Count > 8);
            // Every result shares the subtree prefix plus a dot, so the walk stopped at the
            // group's end rather than running into the next subtree.
            Assert.All(vars, v => Assert.StartsWith("1.3.6.1.2.1.1.", v.Id.ToString()));
            Assert.Equal("snmpd-test", vars.Single(v => v.Id.ToString() == SysName).Data.ToString());
        }

        [Fact]
        public void SNMPWalk_V3_AuthPrivMd5Des_TakesManyBulkRounds()
        {
            var cred = V3("md5desuser", "authPriv", "MD5", "md5authpass", "3DES", "desprivpass");
            // Walks the interfaces table with MD5 authentication and 3DES privacy, and expects
            // more than twenty values, all inside the table.
            var vars = new SNMPAgent().SNMPWalk(device, cred, "1.3.6.1.2.1.2.2.1");
            Assert.True(vars.Count > 20);
            Assert.All(vars, v => Assert.StartsWith("1.3.6.1.2.1.2.2.1.", v.Id.ToString()));
            Assert.Contains(vars, v => v.Id.ToString() == "1.3.6.1.2.1.2.2.1.2.1" && v.Data.ToString() == "lo");
        }

        [Fact]
        public void SNMPWalk_WithTheDevicesOwnV3Credential()
        {
            Assign(V3("shauser", "authNoPriv", "SHA", "shaauthpass", "AES", null));
            // With no credential argument, the agent uses the device's assigned credential, here
            // SNMPv3 because Assign set that flag.
            var vars = new SNMPAgent().SNMPWalk(device, NeighbourTable);
            // Keeps only column .6, the names, which come back in index order.
            Assert.Equal(new[] { "switch-a", "switch-b" }, vars.Where(v => v.Id.ToString().StartsWith(NeighbourTable + ".6.")).Select(v => v.Data.ToString()));
        }

        [Fact]
        public void SNMPWalkAggregate_GroupsRowsByLastIndexAndPrintsFourByteStringsAsAddresses()
        {
            // At noAuthNoPriv the MD5 and AES fields go unused.
            Assign(V3("noauthuser", "noAuthNoPriv", "MD5", null, "AES", null));
            var rows = new SNMPAgent().SNMPWalkAggregate(device, NeighbourTable);
            // Each string is one index. Each line holds the column-and-index suffix of the OID and
            // its value, so .4.1 and .6.1 share row 1. The four-byte address column is printed in
            // dotted form rather than as raw bytes.
            Assert.Equal(new[] { ".4.1: 10.0.0.1\n.6.1: switch-a\n", ".4.2: 10.0.0.2\n.6.2: switch-b\n" }, rows);
        }

        [Fact]
        public void Discovery_SystemValuesVendorInterfacesAndNeighbours()
        {
            Assign(V2("public"));
            // Vendor detection reads the standard sysDescr object and tests its bracketed value
            // with DetectVendorSNMP's pattern.
            Rule("Command_SNMP_VendorDetect", "1.3.6.1.2.1.1.1.0");
            Rule("DetectVendorSNMP", null, @"\[Linux ");
            // Two ShowVersion rows make two OIDs, whose output feeds the OS, model and serial
            // patterns.
            Rule("Command_SNMP_ShowVersion", SysName);
            Rule("Command_SNMP_ShowVersion", "1.3.6.1.2.1.1.6.0");
            Rule("ParseOS_SNMP", null, @"\[(\w+) ");
            // The model and serial are cut from the lines that follow their OIDs in that output.
            Rule("ParseModel_SNMP", null, @"1\.5\.0\)\n\[(.*)\]");
            Rule("ParseSerialNumber_SNMP", null, @"1\.6\.0\)\n\[(.*)\]");
            // The address walk's output is matched with the pattern after the colon to pick out
            // each address.
            Rule("Command_IPAddresses_SNMP", "1.3.6.1.2.1.4.20.1.1", @": (\S+)");
            // The command is a comma list: the discovery label, the table to walk aggregated, then
            // the names of the rules for each neighbour field. Only the first two of those names
            // have rules.
            Rule("ParseCommands_AuxNeighbors_SNMP", "SNMP-TEST," + NeighbourTable + ",NbrIP, NbrName, NbrRemoteInt, NbrLocalInt");
            // These patterns run over the aggregated rows, picking the values of columns .4 and
            // .6.
            Rule("NbrIP", null, @"\.4\.\d+: (\S+)");
            Rule("NbrName", null, @"\.6\.\d+: (\S+)");
            var vendors = new List<Vendor> { vendor };

            device.UpdateSNMP(vendors, commanding);
            // The chosen vendor is the same object that was passed in.
            Assert.Same(vendor, device.Vendor);
            Assert.Equal("Linux", device.dvcOS);
            // The model is upper-cased, while the serial keeps its text as stored.
            Assert.Equal("SNMPD-TEST", device.dvcModel);
            Assert.Equal("SNMP test lab", device.dvcSerialNumber);

            var iface = Assert.Single(device.GetInterfacesSNMP(vendors, commanding));
            // All detected addresses are gathered on one interface with a made-up name.
            Assert.Equal("SNMPDetected IPs", iface.intName);
            Assert.Contains(iface.IPAddresses, ip => ip.ipIPAddress == "127.0.0.1");

            var neighbours = device.GetNeighborsSNMP(vendors, commanding);
            // Each neighbour carries the label from the command's first field as its discovery
            // method.
            Assert.Equal(new[] { "10.0.0.1 switch-a SNMP-TEST", "10.0.0.2 switch-b SNMP-TEST" },
                         neighbours.Select(n => n.neiRemoteIP + " " + n.neiRemoteName + " " + n.neiDiscoveryMethod));
        }

        [Fact]
        public void Errors_NotAnSnmpCredentialOrNotAnIPAddress()
        {
            var vty = Credential.CreateCredential(Guid.NewGuid(), CredentialType.GetCredentialTypeID(CredentialUse.VTY), Guid.Empty, false);
            // These errors are plain Exception with exact messages, and Assert.Throws matches the
            // exception type exactly.
            Assert.Equal("The passed credential is not an SNMP Credential.", Assert.Throws<Exception>(() => new SNMPAgent().SNMPGet(device, vty, SysName)).Message);
            // A host name is not resolved; only a literal IPv4 or IPv6 address is accepted.
            device.dvcIPAddress = "localhost";
            Assert.Equal("Unable to convert string IP address into a valid IPv4 or IPv6 address.",
                         Assert.Throws<Exception>(() => new SNMPAgent().SNMPWalk(device, V2("public"), "1.3.6.1.2.1.1")).Message);
        }

        [Fact]
        public void Errors_WrongCommunityTimesOut()
        {
            // A wrong community gets no answer, so a short Timeout makes the library's
            // SnmpException arrive quickly.
            var agent = new SNMPAgent { Timeout = 300 };
            Assert.Throws<SnmpException>(() => agent.SNMPGet(device, V2("wrong"), SysName));
        }

        [Fact]
        public void Errors_V3UnknownUserOrWrongPassPhraseReport()
        {
            var agent = new SNMPAgent();
            // An unknown v3 user and a wrong authentication phrase are each reported by message.
            Assert.Equal("unknown user name", Assert.Throws<Exception>(() => agent.SNMPGet(device, V3("nobody", "noAuthNoPriv", "MD5", null, "AES", null), SysName)).Message);
            Assert.Contains("wrong digest", Assert.Throws<Exception>(() => agent.SNMPGet(device, V3("md5user", "authNoPriv", "MD5", "wrongpass1", "3DES", null), SysName)).Message);
        }

        [Fact]
        public void Errors_DeviceFallsBackFromV3ToV2cAndReportsBothWhenBothFail()
        {
            // The v3 credential has a wrong phrase, so only the v2c credential can succeed.
            Assign(V3("md5user", "authNoPriv", "MD5", "wrongpass1", "3DES", null));
            Assign(V2("public"));
            var agent = new SNMPAgent { Timeout = 300 };
            // The get falls back from v3 to v2c and returns the v2c answer.
            Assert.Equal("(1.3.6.1.2.1.1.5.0)\n[snmpd-test]\n", agent.SNMPGet(device, SysName));

            // The credential object is shared with the device, so changing its community here
            // breaks the v2c path too.
            device.DeviceCredentials.Single(dc => dc.Credential.crdPassword == "public").Credential.crdPassword = "wrong";
            var ex = Assert.Throws<Exception>(() => agent.SNMPWalk(device, "1.3.6.1.2.1.1"));
            // v3 is tried first, and its failure leads the combined message.
            Assert.StartsWith("SNMPv3 failed: wrong digest", ex.Message);
            Assert.Contains("SNMPv2 failed: ", ex.Message);
        }
    }
}
