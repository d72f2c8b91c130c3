/*
 * A serializable name and value pair, used for network and device attributes in service settings.
 */
using System.Runtime.Serialization;
using NetworkManagement;

namespace GhostPluginFramework.WindowsServices
{
    [DataContract]
    public class DataAttribute
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
