/*
 * Adds behaviour to the entity classes: IDataErrorInfo checks for JobCommand and DeviceCollection,
 * and default-credential linking for devices. It also gives Enclave case-insensitive attributes
 * and first-match address filtering.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;

namespace NetworkManagement
{
    public partial class JobCommand
    : IDataErrorInfo { public string Error { get { return string.Empty; } } public string this[string columnName] { get { if (columnName == "cmdName") return validateName(); return string.Empty; } } }

    public partial class JobCommand
    {
        /// <summary>
        /// The indexer calls this for the column name cmdName, but it tests jcCommand. Null, empty
        /// or whitespace text yields the nm1071 message.
        /// </summary>
        private string validateName()
        {
            return string.IsNullOrWhiteSpace(jcCommand) ? Global.GetErrorMessage("nm1071") : string.Empty;
        }
    }

    public partial class Enclave
    {
        /// <summary>
        /// Links d to each credential with crdIsGlobalDefault unless one of d's DeviceCredentials
        /// already has that dcCredID.
        /// </summary>
        public static void UpdateDefaultCredentials(Device d, GhostDBEntities dbmodel)
        {
            foreach (Credential c in dbmodel.Credentials.Where(x => x.crdIsGlobalDefault))
            {
                if (!d.DeviceCredentials.Any(x => x.dcCredID == c.crdID))
                {
                    // Only dcID is set, so dcSuccessful is false and dcOrder is 0.
                    DeviceCredential deviceCredential = new DeviceCredential() { dcID = Guid.NewGuid() };
                    d.DeviceCredentials.Add(deviceCredential);
                    // The row is added to both collections, so the device and the credential each
                    // list it.
                    c.DeviceCredentials.Add(deviceCredential);
                }
            }
        }

        /// <summary>
        /// Runs the per-device version for each device, querying the default credentials again for
        /// every device.
        /// </summary>
        public static void UpdateDefaultCredentials(GhostDBEntities dbmodel)
        {
            foreach (Device device in dbmodel.Devices)
            {
                UpdateDefaultCredentials(device, dbmodel);
            }
        }

        public void SetAttribute(string Name, object Value)
        {
            // Names are compared after ToLower(), so "Port" and "PORT" share one attribute. A null
            // Value throws at ToString().
            EnclaveAttribute attribute = EnclaveAttributes.FirstOrDefault(x => x.eatName.ToLower() == Name.ToLower());
            if (attribute == null)
            {
                attribute = new EnclaveAttribute();
                attribute.eatID = Guid.NewGuid();
                attribute.eatName = Name;
                attribute.eatValue = Value.ToString();
                EnclaveAttributes.Add(attribute);
            }
            // Runs for new and existing attributes alike, so an existing value is overwritten.
            attribute.eatValue = Value.ToString();
        }

        public string GetAttribute(string Name)
        {
            EnclaveAttribute attribute = EnclaveAttributes.FirstOrDefault(x => x.eatName.ToLower() == Name.ToLower());
            if (attribute == null)
                return null;
            return attribute.eatValue;
        }

        public string GetAttribute(string Name, string DefaultValue)
        {
            EnclaveAttribute attribute = EnclaveAttributes.FirstOrDefault(x => x.eatName.ToLower() == Name.ToLower());
            if (attribute == null)
            {
                // On a miss, DefaultValue is stored as a new attribute, so this read adds a row to
                // EnclaveAttributes.
                SetAttribute(Name, DefaultValue);
                return DefaultValue;
            }
            return attribute.eatValue;
        }

        public bool NetworkFilterAllows(string IPAddress)
        {
            // With no filters, or no filter that matches, the address is allowed.
            bool allows = true;
            foreach (EnclaveFilter filter in EnclaveFilters.OrderBy(x => x.efOrder))
            {
                bool? match = filter.IsMatch(IPAddress);
                // Null and false both fall through to the next filter. With an exclude at efOrder
                // 1 and an include at 2, both matching, order 1 decides and the result is false.
                if (match == true)
                {
                    allows = filter.efIsInclude;
                    break;
                }
            }
            return allows;
        }
    }

    public partial class Credential
    {
        /// <summary>
        /// Each read builds a new AttributeCollection and the setter discards its value, so nothing
        /// assigned is kept.
        /// </summary>
        [DataMember]
        public AttributeCollection WithAttributes { get { AttributeCollection ac = new AttributeCollection(); return ac; } set { } }
    }

    public partial class DeviceCollection
        : IDataErrorInfo { public string Error { get { return string.Empty; } } public string this[string columnName] { get { if (columnName == "dcName") return validateName(); return string.Empty; } } }

    /// <summary>
    /// A named group of devices.
    /// </summary>
    public partial class DeviceCollection
    {
        /// <summary>
        /// Plain auto-property; unlike the entity setters it raises no change notification.
        /// </summary>
        public string dcName { get; set; }

        /// <summary>
        /// A blank dcName yields the nm1072 message, while Error always stays empty.
        /// </summary>
        private string validateName()
        {
            return string.IsNullOrWhiteSpace(dcName) ? Global.GetErrorMessage("nm1072") : string.Empty;
        }
    }
}
