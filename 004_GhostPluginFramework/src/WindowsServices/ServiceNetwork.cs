/*
 * Converts a network and its devices from the NetworkManagement library into serializable settings
 * for one service, and writes edited settings back. CreateServiceNetwork keeps only attributes
 * whose names start with the service name and copies every device through CreateServiceDevice.
 * ApplyChanges writes every carried attribute and matches devices by ID, skipping any that are not
 * found. ServiceDevice tracks edits in ChangesPending, which its Status setter and
 * SetAttributeValue raise and ClearPendingChanges lowers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NetworkManagement;

namespace GhostPluginFramework.WindowsServices
{
    [DataContract]
    public class ServiceNetwork
    {
        /// <summary>
        /// DataContractSerializer does not run constructors, so a deserialized instance gets its
        /// lists only from the serialized data.
        /// </summary>
        public ServiceNetwork()
        {
            Attributes = new List<DataAttribute>();
            Devices = new List<ServiceDevice>();
        }

        [DataMember]
        public List<DataAttribute> Attributes { get; set; }

        [DataMember]
        public List<ServiceDevice> Devices { get; set; }

        public static ServiceNetwork CreateServiceNetwork(Enclave network, string serviceName)
        {
            var serviceNetwork = new ServiceNetwork();

            // The filter is a plain prefix test: with serviceName "Ping", "PingTimeout" is kept,
            // "Timeout" is dropped, and "Pinger" is also kept.
            foreach (var attribute in network.EnclaveAttributes.Where(x => x.eatName.StartsWith(serviceName)))
            {
                serviceNetwork.Attributes.Add(new DataAttribute { Name = attribute.eatName, Value = attribute.eatValue });
            }

            // Every device is copied whatever the service; only each device's attributes pass the
            // same prefix filter.
            foreach (var device in network.Devices)
            {
                serviceNetwork.Devices.Add(ServiceDevice.CreateServiceDevice(device, serviceName));
            }

            return serviceNetwork;
        }

        /// <summary>
        /// Only attributes present in the list are written; any others on the network are not
        /// touched by this method.
        /// </summary>
        public static void ApplyChanges(ServiceNetwork serviceNetwork, Enclave network)
        {
            foreach (var a in serviceNetwork.Attributes)
            {
                network.SetAttribute(a.Name, a.Value);
            }

            // Each device with a matching ID is written whether or not its ChangesPending is set;
            // a device whose ID is not found is skipped.
            foreach (var sd in serviceNetwork.Devices)
            {
                var d = network.Devices.FirstOrDefault(x => x.dvcID == sd.ID);

                if (d != null)
                {
                    ServiceDevice.ApplyChanges(sd, d);
                }
            }
        }

        /// <summary>
        /// On duplicate names the first match wins; a missing name returns an empty string, which
        /// reads the same as an empty value.
        /// </summary>
        public string GetAttributeValue(string name)
        {
            if (Attributes.Any(x => x.Name == name))
            {
                return Attributes.First(x => x.Name == name).Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the ServiceDevice version, this updates the first match or appends a new pair
        /// without tracking any pending change.
        /// </summary>
        public void SetAttributeValue(string name, string value)
        {
            if (Attributes.Any(x => x.Name == name))
            {
                var a = Attributes.First(x => x.Name == name);

                a.Value = value;
            }
            else
            {
                Attributes.Add(new DataAttribute { Name = name, Value = value });
            }
        }

        /// <summary>
        /// Only devices carry a pending flag, so network attributes are unaffected.
        /// </summary>
        public void ClearPendingChanges()
        {
            foreach (var device in Devices)
            {
                device.ChangesPending = false;
            }
        }
    }

    [DataContract]
    public class ServiceDevice
    {
        /// <summary>
        /// Backing field for Status, so CreateServiceDevice can load a value without raising
        /// ChangesPending.
        /// </summary>
        private MonitorStatus status;

        public ServiceDevice()
        {
            Attributes = new List<DataAttribute>();
        }
        
        [DataMember]
        public MonitorStatus Status
        {
            get { return status; }
            // Any assignment raises ChangesPending, including one that repeats the current value.
            set
            {
                status = value;
                ChangesPending = true;
            }
        }
 
        [DataMember]
        public System.Guid ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<string> IPAddresses { get; set; }

        [DataMember]
        public List<DataAttribute> Attributes { get; set; }

        /// <summary>
        /// Not a data member, so it is not serialized with the device.
        /// </summary>
        public bool ChangesPending { get; set; }

        public static ServiceDevice CreateServiceDevice(Device device, string serviceName)
        {
            var serviceDevice = new ServiceDevice();

            serviceDevice.Name = device.Name;
            serviceDevice.ID = device.dvcID;
            // The field is set, not Status, so the copy does not mark the device as changed.
            serviceDevice.status = (MonitorStatus)device.MonitoringStatus;
            // The addresses are copied into a new list owned by this device.
            serviceDevice.IPAddresses = new List<string>(device.GetAllIPAddresses());

            // The same service-name prefix filter as for network attributes.
            foreach (var a in device.DeviceAttributes.Where(x => x.daName.StartsWith(serviceName)))
            {
                serviceDevice.Attributes.Add(new DataAttribute { Name = a.daName, Value = a.daValue });
            }

            return serviceDevice;
        }

        /// <summary>
        /// Status is always written. CreateServiceDevice copies the stored status in, so such a
        /// device whose Status was never set writes back the status it was read with.
        /// </summary>
        public static void ApplyChanges(ServiceDevice serviceDevice, Device device)
        {
            device.MonitoringStatus = (NetworkManagement.Model.MonitorStatus)serviceDevice.Status;

            // Every carried attribute is written; attributes missing from the list are neither
            // written nor removed.
            foreach (var a in serviceDevice.Attributes)
            {
                device.SetAttribute(a.Name, a.Value);
            }

        }

        /// <summary>
        /// On duplicate names the first match wins; a missing name returns an empty string.
        /// </summary>
        public string GetAttributeValue(string name)
        {
            if (Attributes.Any(x => x.Name == name))
            {
                return Attributes.First(x => x.Name == name).Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// ChangesPending is raised only on a real change: setting "PingTimeout" to "5" when it is
        /// already "5" leaves the flag as it was, while a new name or a different value raises it.
        /// </summary>
        public void SetAttributeValue(string name, string value)
        {
            if (Attributes.Any(x => x.Name == name))
            {
                var a = Attributes.First(x => x.Name == name);

                if (a.Value != value)
                {
                    a.Value = value;
                    ChangesPending = true;
                }
            }
            else
            {
                Attributes.Add(new DataAttribute { Name = name, Value = value });
                ChangesPending = true;
            }
        }
    }
}
