/*
 * Unit tests for the network model entities with no database behind them. They cover attribute
 * lookup on devices and enclaves, credential choice and display, credential type IDs,
 * address-range filters, and the ServiceNetwork slice sent to a plug-in and applied back.
 * NewDevice is shared with DiagramTests and builds a device with new random IDs, a given address
 * and an optional hostname.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using GhostPluginFramework.WindowsServices;
using NetworkManagement;
using NetworkManagement.Terminal;
using Xunit;

namespace Ghost.Tests.NetworkManagement
{
    public class ModelTests
    {
        internal static Device NewDevice(string ip, string hostname = null)
        {
            var device = Device.CreateDevice(Guid.NewGuid(), false, false, false, false, Guid.NewGuid(), 0, 0);
            device.dvcIPAddress = ip;
            device.dvcHostname = hostname;
            return device;
        }

        [Fact]
        public void Attributes_MatchNamesIgnoringCaseAndOverwrite()
        {
            var device = NewDevice("10.0.0.1");
            device.SetAttribute("Ping:Timeout", 2);
            // Names match regardless of case: the second call overwrites the value, stored as the
            // string "5", but keeps the first call's spelling and a single attribute row.
            device.SetAttribute("ping:timeout", 5);
            Assert.Equal("5", device.GetAttribute("PING:TIMEOUT"));
            Assert.Equal("Ping:Timeout", device.DeviceAttributes.Single().daName);
            Assert.Null(device.GetAttribute("missing"));

            var network = Enclave.CreateEnclave(Guid.NewGuid(), "net");
            network.SetAttribute("FTP Server:Root", "c:\\ftp");
            network.SetAttribute("ftp server:root", "d:\\ftp");
            Assert.Equal("d:\\ftp", network.GetAttribute("FTP SERVER:ROOT"));
            Assert.Null(network.GetAttribute("Mode"));
            // A missing name with a default returns the default and also stores it, so the later
            // lookup in another case finds "fast" and the count becomes 2.
            Assert.Equal("fast", network.GetAttribute("Mode", "fast"));
            Assert.Equal("fast", network.GetAttribute("mode"));
            Assert.Equal(2, network.EnclaveAttributes.Count);
        }

        private static DeviceCredential AddCredential(Device device, CredentialUse use, bool successful)
        {
            // The credential's type comes from the CredentialUse, and it is created in the
            // device's enclave.
            var credential = Credential.CreateCredential(Guid.NewGuid(), CredentialType.GetCredentialTypeID(use), device.dvcEnclaveID, false);
            var link = new DeviceCredential { dcID = Guid.NewGuid(), dcSuccessful = successful, Credential = credential };
            device.DeviceCredentials.Add(link);
            return link;
        }

        [Fact]
        public void Device_ListsAddressesAndPicksCredentials()
        {
            var device = NewDevice("10.0.0.1");
            var first = Interface.CreateInterface(Guid.NewGuid(), device.dvcID);
            first.IPAddresses.Add(global::NetworkManagement.IPAddress.CreateIPAddress(Guid.NewGuid(), "10.0.0.1"));
            first.IPAddresses.Add(global::NetworkManagement.IPAddress.CreateIPAddress(Guid.NewGuid(), "10.0.1.1"));
            var second = Interface.CreateInterface(Guid.NewGuid(), device.dvcID);
            second.IPAddresses.Add(global::NetworkManagement.IPAddress.CreateIPAddress(Guid.NewGuid(), "192.168.0.1"));
            device.Interfaces.Add(first);
            device.Interfaces.Add(second);
            Assert.Equal(new[] { "10.0.0.1", "10.0.1.1", "192.168.0.1" }, device.GetAllIPAddresses());

            var untried = AddCredential(device, CredentialUse.AAA, false);
            var proven = AddCredential(device, CredentialUse.AAA, true);
            var enable = AddCredential(device, CredentialUse.ENABLE, false);
            // A successful AAA credential is preferred over an untried one for login, and
            // GetVTYPassword returns it too; the enable password comes from the ENABLE credential,
            // and a use with no credential gives null.
            Assert.Same(proven, device.GetUserLogin());
            Assert.Same(enable, device.GetEnablePassword());
            Assert.Same(proven, device.GetVTYPassword());
            Assert.Null(device.GetCredential(CredentialUse.SNMP2));

            // A failed attempt puts a credential out of the running: first the untried one takes
            // over, then with both failed there is no login, and ResetCredentialAttempts restores
            // the first choice.
            proven.SessionFailedAttempts = 1;
            Assert.Same(untried, device.GetUserLogin());
            untried.SessionFailedAttempts = 1;
            Assert.Null(device.GetUserLogin());
            device.ResetCredentialAttempts();
            Assert.Same(proven, device.GetUserLogin());
        }

        [Fact]
        public void CredentialType_MapsIdsBothWaysAndRejectsUnknown()
        {
            // Every enum value must map to an ID and back to itself.
            foreach (CredentialUse use in Enum.GetValues(typeof(CredentialUse)))
                Assert.Equal(use, CredentialType.GetCredentialTypeEnumByID(CredentialType.GetCredentialTypeID(use)));
            Assert.Equal("The credential type is not recognised.", Assert.Throws<Exception>(() => CredentialType.GetCredentialTypeEnumByID(Guid.NewGuid())).Message);
        }

        [Fact]
        public void Credential_WithoutUsernameShowsAtMostHalfItsPassword()
        {
            // With no username the text is the type name, then the first half of the password,
            // rounded down, then five asterisks whatever the length: "public" (6) shows "pub",
            // "abc" (3) shows "a".
            var credential = Credential.CreateCredential(Guid.NewGuid(), CredentialType.GetCredentialTypeID(CredentialUse.SNMP2), Guid.Empty, false);
            credential.CredentialType = CredentialType.CreateCredentialType(credential.crdTypeID, "SNMP2", 0);
            credential.crdPassword = "public";
            Assert.Equal("SNMP2 - pub*****", credential.ToString());
            credential.crdPassword = "abc";
            Assert.Equal("SNMP2 - a*****", credential.ToString());
        }

        private static EnclaveFilter AddFilter(Enclave network, int order, bool include, string start, string end)
        {
            var filter = EnclaveFilter.CreateEnclaveFilter(Guid.NewGuid(), include, network.encID, order);
            filter.efStartIP = start;
            filter.efEndIP = end;
            network.EnclaveFilters.Add(filter);
            return filter;
        }

        [Fact]
        public void NetworkFilter_FirstMatchingFilterInOrderDecides()
        {
            var network = Enclave.CreateEnclave(Guid.NewGuid(), "net");
            AddFilter(network, 3, false, "0.0.0.0", "255.255.255.255");
            AddFilter(network, 2, true, "10.0.0.0", "10.255.255.255");
            AddFilter(network, 1, false, "10.1.255.255", "10.1.0.0");
            AddFilter(network, 0, false, "fe80::", "2001:db8::");

            Assert.True(network.NetworkFilterAllows("10.2.0.1"));
            // Excluded by filter 1 even though its bounds are given high to low.
            Assert.False(network.NetworkFilterAllows("10.1.2.3"));
            Assert.False(network.NetworkFilterAllows("192.168.1.1"));
            // 2001:db8::10 lies between the reversed bounds, so filter 0 excludes it. fe80::1 is
            // just above fe80::, matches no filter and is allowed, as are ::1 and text that is not
            // an address; a network with no filters allows everything.
            Assert.False(network.NetworkFilterAllows("2001:db8::10"));
            Assert.True(network.NetworkFilterAllows("fe80::1"));
            Assert.True(network.NetworkFilterAllows("::1"));
            Assert.True(network.NetworkFilterAllows("not an address"));
            Assert.True(Enclave.CreateEnclave(Guid.NewGuid(), "open").NetworkFilterAllows("10.1.2.3"));
        }

        [Fact]
        public void EnclaveFilter_RejectsInvalidAndMixedAddresses()
        {
            var network = Enclave.CreateEnclave(Guid.NewGuid(), "net");
            var v4 = AddFilter(network, 0, true, "10.0.0.0", "10.0.0.255");
            Assert.True(v4.IsValid());
            // The end address is inclusive.
            Assert.True(v4.IsMatch("10.0.0.255"));
            Assert.False(v4.IsMatch("10.0.1.0"));
            // IsMatch gives null, not false, for an address of the other family and for one that
            // does not parse.
            Assert.Null(v4.IsMatch("::a00:1"));
            Assert.Null(v4.IsMatch("10.0.0.x"));
            Assert.True(AddFilter(network, 1, true, "::1", "::2").IsValid());
            var mixed = AddFilter(network, 2, true, "10.0.0.0", "::2");
            // A range mixing IPv4 and IPv6 bounds is invalid and matches nothing, giving null.
            Assert.False(mixed.IsValid());
            Assert.Null(mixed.IsMatch("10.0.0.1"));
            Assert.False(AddFilter(network, 3, true, "x", "10.0.0.1").IsValid());
        }

        [Fact]
        public void ServiceNetwork_CarriesTheServiceSliceToAPlugInAndBack()
        {
            var network = Enclave.CreateEnclave(Guid.NewGuid(), "net");
            network.SetAttribute("Ping:Interval", 30);
            network.SetAttribute("FTP Server:Root", "c:\\ftp");
            var device = NewDevice("10.0.0.1", "core1");
            device.SetAttribute("Ping:Timeout", 2);
            device.SetAttribute("X", 10);
            device.MonitoringStatus = global::NetworkManagement.Model.MonitorStatus.UP;
            network.Devices.Add(device);

            // The slice holds only the Ping service's attributes: FTP Server:Root and the device's
            // X are left out.
            var sent = ServiceNetwork.CreateServiceNetwork(network, "Ping");
            // A DataContractSerializer round trip checks that the slice survives the form a
            // plug-in receives.
            var serializer = new DataContractSerializer(typeof(ServiceNetwork));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, sent);
            stream.Position = 0;
            var received = (ServiceNetwork)serializer.ReadObject(stream);

            Assert.Equal("30", received.GetAttributeValue("Ping:Interval"));
            // An attribute outside the slice reads as an empty string, not null.
            Assert.Equal("", received.GetAttributeValue("FTP Server:Root"));
            var serviceDevice = received.Devices.Single();
            Assert.Equal("core1", serviceDevice.Name);
            Assert.Equal(new[] { "10.0.0.1" }, serviceDevice.IPAddresses);
            Assert.Equal(new[] { "Ping:Timeout" }, serviceDevice.Attributes.Select(a => a.Name));
            // The model's MonitorStatus is carried over to the plug-in framework's MonitorStatus
            // of the same name.
            Assert.Equal(global::GhostPluginFramework.MonitorStatus.UP, serviceDevice.Status);

            received.ClearPendingChanges();
            serviceDevice.SetAttributeValue("Ping:Timeout", "2");
            // After ClearPendingChanges, setting the value it already has ("2") marks nothing; a
            // different value does.
            Assert.False(serviceDevice.ChangesPending);
            serviceDevice.SetAttributeValue("Ping:Timeout", "5");
            Assert.True(serviceDevice.ChangesPending);
            serviceDevice.Status = global::GhostPluginFramework.MonitorStatus.DOWN;
            received.SetAttributeValue("Ping:Interval", "60");
            received.Devices.Add(new ServiceDevice { ID = Guid.NewGuid(), Status = global::GhostPluginFramework.MonitorStatus.UP });

            // ApplyChanges copies the network attribute, device attribute and status back; the
            // added ServiceDevice, whose ID matches no device, does not become a new device.
            ServiceNetwork.ApplyChanges(received, network);
            Assert.Equal("60", network.GetAttribute("Ping:Interval"));
            Assert.Equal("5", device.GetAttribute("Ping:Timeout"));
            Assert.Equal(global::NetworkManagement.Model.MonitorStatus.DOWN, device.MonitoringStatus);
            Assert.Single(network.Devices);
        }
    }
}
