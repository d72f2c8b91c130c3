using System;
using System.Linq;
using GhostPluginFramework.WindowsServices;
using NetworkManagement;
using Ghost.Tests.NetworkManagement;
using Xunit;

namespace Ghost.Tests.Plugins
{
    public class ServiceNetworkTests
    {
        [Fact]
        public void SettingsAppliedBackKeepTheDevicesMonitoringStatus()
        {
            var network = Enclave.CreateEnclave(Guid.NewGuid(), "net");
            var device = ModelTests.NewDevice("10.0.0.1", "core1");
            device.MonitoringStatus = global::NetworkManagement.Model.MonitorStatus.UP;
            network.Devices.Add(device);

            var settings = ServiceNetwork.CreateServiceNetwork(network, "Ping");
            settings.Devices.Single().SetAttributeValue("Ping:Timeout", "5");
            ServiceNetwork.ApplyChanges(settings, network);

            Assert.Equal("5", device.GetAttribute("Ping:Timeout"));
            Assert.Equal(global::NetworkManagement.Model.MonitorStatus.UP, device.MonitoringStatus);
        }
    }
}
