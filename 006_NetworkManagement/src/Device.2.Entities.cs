/*
 * Declares the GhostDBModel associations and a set of EntityObject classes to Entity Framework's
 * attribute-based metadata, so that an ObjectContext can load, track and save them. Each
 * EdmRelationship gives an association name, two roles with their CLR types and multiplicities,
 * and a final flag that is true for foreign-key associations. Only Services_Device, Jobs_Device1
 * and the many-to-many Device_Enclaves pass false. Most of the classes sit on the Many side of an
 * association with Device. Every class backs each public Guid property with a private field and
 * routes every assignment through ReportPropertyChanging and ReportPropertyChanged, so the
 * context's change tracker sees the old value before the new one lands. Key setters skip both
 * calls when the value is unchanged, while the other setters notify on every assignment.
 */
using System;
using System.Data.Metadata.Edm;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

// The model's relationships, as the navigation properties name them (roles, multiplicities, types);
// EF needs one for every relationship a navigation property uses, attached or not.
[assembly: EdmSchema]
[assembly: EdmRelationship("GhostDBModel", "Credential_CredentialType", "CredentialType", RelationshipMultiplicity.One, typeof(NetworkManagement.CredentialType), "Credential", RelationshipMultiplicity.Many, typeof(NetworkManagement.Credential), true)]
[assembly: EdmRelationship("GhostDBModel", "Credentials_Enclave", "Enclave", RelationshipMultiplicity.One, typeof(NetworkManagement.Enclave), "Credential", RelationshipMultiplicity.Many, typeof(NetworkManagement.Credential), true)]
[assembly: EdmRelationship("GhostDBModel", "DeviceCred_Creds", "Credential", RelationshipMultiplicity.One, typeof(NetworkManagement.Credential), "DeviceCredential", RelationshipMultiplicity.Many, typeof(NetworkManagement.DeviceCredential), true)]
[assembly: EdmRelationship("GhostDBModel", "DeviceCreds_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "DeviceCredential", RelationshipMultiplicity.Many, typeof(NetworkManagement.DeviceCredential), true)]
[assembly: EdmRelationship("GhostDBModel", "Device_Vendor", "Vendor", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.Vendor), "Device", RelationshipMultiplicity.Many, typeof(NetworkManagement.Device), true)]
[assembly: EdmRelationship("GhostDBModel", "Interface_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Interface", RelationshipMultiplicity.Many, typeof(NetworkManagement.Interface), true)]
[assembly: EdmRelationship("GhostDBModel", "Neighbor_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Neighbor", RelationshipMultiplicity.Many, typeof(NetworkManagement.Neighbor), true)]
[assembly: EdmRelationship("GhostDBModel", "Device_Enclave", "Enclave", RelationshipMultiplicity.One, typeof(NetworkManagement.Enclave), "Device", RelationshipMultiplicity.Many, typeof(NetworkManagement.Device), true)]
[assembly: EdmRelationship("GhostDBModel", "JobDevice_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "JobsDevice", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobsDevice), true)]
[assembly: EdmRelationship("GhostDBModel", "DCC_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "DeviceCommandCollection", RelationshipMultiplicity.Many, typeof(NetworkManagement.DeviceCommandCollection), true)]
[assembly: EdmRelationship("GhostDBModel", "Device_DeviceAttributes", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "DeviceAttribute", RelationshipMultiplicity.Many, typeof(NetworkManagement.DeviceAttribute), true)]
[assembly: EdmRelationship("GhostDBModel", "Devices_JobScheduleDevices", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "JobScheduleDevice", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobScheduleDevice), true)]
[assembly: EdmRelationship("GhostDBModel", "DCC_Command", "JobCommand", RelationshipMultiplicity.One, typeof(NetworkManagement.JobCommand), "DeviceCommandCollection", RelationshipMultiplicity.Many, typeof(NetworkManagement.DeviceCommandCollection), true)]
[assembly: EdmRelationship("GhostDBModel", "Serivce_Enclave", "Enclave", RelationshipMultiplicity.One, typeof(NetworkManagement.Enclave), "Service", RelationshipMultiplicity.Many, typeof(NetworkManagement.Service), true)]
[assembly: EdmRelationship("GhostDBModel", "EnclaveFilter_Enclave", "Enclave", RelationshipMultiplicity.One, typeof(NetworkManagement.Enclave), "EnclaveFilter", RelationshipMultiplicity.Many, typeof(NetworkManagement.EnclaveFilter), true)]
[assembly: EdmRelationship("GhostDBModel", "Enclave_EnclaveAttributes", "Enclave", RelationshipMultiplicity.One, typeof(NetworkManagement.Enclave), "EnclaveAttribute", RelationshipMultiplicity.Many, typeof(NetworkManagement.EnclaveAttribute), true)]
[assembly: EdmRelationship("GhostDBModel", "JobCommands_Job", "Job", RelationshipMultiplicity.One, typeof(NetworkManagement.Job), "JobCommand", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobCommand), true)]
[assembly: EdmRelationship("GhostDBModel", "JobParsing_JobCommand", "JobCommand", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.JobCommand), "JobParsing", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobParsing), true)]
[assembly: EdmRelationship("GhostDBModel", "JobCommand_Vendor", "Vendor", RelationshipMultiplicity.One, typeof(NetworkManagement.Vendor), "JobCommand", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobCommand), true)]
[assembly: EdmRelationship("GhostDBModel", "JobParsing_JobParsing", "JobParsing", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.JobParsing), "JobParsing1", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobParsing), true)]
[assembly: EdmRelationship("GhostDBModel", "IPAddress_Interface", "Interface", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.Interface), "IPAddress", RelationshipMultiplicity.Many, typeof(NetworkManagement.IPAddress), true)]
[assembly: EdmRelationship("GhostDBModel", "JobDevice_Job", "Job", RelationshipMultiplicity.One, typeof(NetworkManagement.Job), "JobsDevice", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobsDevice), true)]
[assembly: EdmRelationship("GhostDBModel", "Jobs_JobSchedule", "Job", RelationshipMultiplicity.One, typeof(NetworkManagement.Job), "JobSchedule", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobSchedule), true)]
[assembly: EdmRelationship("GhostDBModel", "JobSchedules_JobScheduleDevices", "JobSchedule", RelationshipMultiplicity.One, typeof(NetworkManagement.JobSchedule), "JobScheduleDevice", RelationshipMultiplicity.Many, typeof(NetworkManagement.JobScheduleDevice), true)]
[assembly: EdmRelationship("GhostDBModel", "CommandParsing_Vendor", "Vendor", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.Vendor), "VendorCommandingParsing", RelationshipMultiplicity.Many, typeof(NetworkManagement.VendorCommandingParsing), true)]
[assembly: EdmRelationship("GhostDBModel", "Devices_Building", "Building", RelationshipMultiplicity.One, typeof(NetworkManagement.Building), "Device", RelationshipMultiplicity.Many, typeof(NetworkManagement.Device), true)]
[assembly: EdmRelationship("GhostDBModel", "Log_Device", "Device", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.Device), "Log", RelationshipMultiplicity.Many, typeof(NetworkManagement.Log), true)]
[assembly: EdmRelationship("GhostDBModel", "Services_Device", "Device", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.Device), "Service", RelationshipMultiplicity.Many, typeof(NetworkManagement.Service), false)]
[assembly: EdmRelationship("GhostDBModel", "Jobs_Device1", "Device", RelationshipMultiplicity.ZeroOrOne, typeof(NetworkManagement.Device), "Job", RelationshipMultiplicity.Many, typeof(NetworkManagement.Job), false)]
[assembly: EdmRelationship("GhostDBModel", "Device_Enclaves", "Device", RelationshipMultiplicity.Many, typeof(NetworkManagement.Device), "Enclave", RelationshipMultiplicity.Many, typeof(NetworkManagement.Enclave), false)]
[assembly: EdmRelationship("GhostDBModel", "Discovery_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Discovery", RelationshipMultiplicity.Many, typeof(NetworkManagement.Discovery), true)]
[assembly: EdmRelationship("GhostDBModel", "MonitorChecks_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "MonitorCheck", RelationshipMultiplicity.Many, typeof(NetworkManagement.MonitorCheck), true)]
[assembly: EdmRelationship("GhostDBModel", "MonitorChecks_Device1", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "MonitorCheck", RelationshipMultiplicity.Many, typeof(NetworkManagement.MonitorCheck), true)]
[assembly: EdmRelationship("GhostDBModel", "Device_Node", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Node", RelationshipMultiplicity.Many, typeof(NetworkManagement.Node), true)]
[assembly: EdmRelationship("GhostDBModel", "UtilizationStores_Device1", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "UtilizationStore", RelationshipMultiplicity.Many, typeof(NetworkManagement.UtilizationStore), true)]
[assembly: EdmRelationship("GhostDBModel", "Device_VLANAssignment", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "VLANAssignment", RelationshipMultiplicity.Many, typeof(NetworkManagement.VLANAssignment), true)]
[assembly: EdmRelationship("GhostDBModel", "MACLearn_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "MACLearn", RelationshipMultiplicity.Many, typeof(NetworkManagement.MACLearn), true)]
[assembly: EdmRelationship("GhostDBModel", "DecisionNode_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "DecisionNode", RelationshipMultiplicity.Many, typeof(NetworkManagement.DecisionNode), true)]
[assembly: EdmRelationship("GhostDBModel", "Links_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Link", RelationshipMultiplicity.Many, typeof(NetworkManagement.Link), true)]
[assembly: EdmRelationship("GhostDBModel", "Scans_Device1", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Scan", RelationshipMultiplicity.Many, typeof(NetworkManagement.Scan), true)]
[assembly: EdmRelationship("GhostDBModel", "Scans_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Scan", RelationshipMultiplicity.Many, typeof(NetworkManagement.Scan), true)]
[assembly: EdmRelationship("GhostDBModel", "MatrixScan_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "MatrixScan", RelationshipMultiplicity.Many, typeof(NetworkManagement.MatrixScan), true)]
[assembly: EdmRelationship("GhostDBModel", "Paths_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "Path", RelationshipMultiplicity.Many, typeof(NetworkManagement.Path), true)]
[assembly: EdmRelationship("GhostDBModel", "CDP_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "CDP", RelationshipMultiplicity.Many, typeof(NetworkManagement.CDP), true)]
[assembly: EdmRelationship("GhostDBModel", "CDPC_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "CDPCNeighbor", RelationshipMultiplicity.Many, typeof(NetworkManagement.CDPCNeighbor), true)]
[assembly: EdmRelationship("GhostDBModel", "CDPC_Device1", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "CDPCNeighbor", RelationshipMultiplicity.Many, typeof(NetworkManagement.CDPCNeighbor), true)]
[assembly: EdmRelationship("GhostDBModel", "CDPNeigh_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "CDPNeighbor", RelationshipMultiplicity.Many, typeof(NetworkManagement.CDPNeighbor), true)]
[assembly: EdmRelationship("GhostDBModel", "CDPNeigh_Device1", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "CDPNeighbor", RelationshipMultiplicity.Many, typeof(NetworkManagement.CDPNeighbor), true)]
[assembly: EdmRelationship("GhostDBModel", "UtilRule_Device", "Device", RelationshipMultiplicity.One, typeof(NetworkManagement.Device), "UtilRuleAssignment", RelationshipMultiplicity.Many, typeof(NetworkManagement.UtilRuleAssignment), true)]

namespace NetworkManagement
{
    /// <summary>
    /// Named by Device.2.cs; its key and the device id of Discovery_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="Discovery")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class Discovery : EntityObject
    {
        /// <summary>
        /// EntityKeyProperty=true makes disID the entity key, so the object state manager
        /// identifies a Discovery by this value. Attaching a second Discovery with an equal disID
        /// to the same context fails.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid disID
        {
            get { return _disID; }
            // The inequality guard turns a repeat assignment into a no-op. If disID is set to g
            // and then to g again, only the first assignment calls ReportPropertyChanging and
            // ReportPropertyChanged. Entity Framework refuses a key change on an attached entity
            // that is not in the Added state, so the guard keeps an equal reassignment from ever
            // reaching the tracker.
            set { if (_disID != value) { ReportPropertyChanging("disID"); _disID = value; ReportPropertyChanged("disID"); } }
        }
        /// <summary>
        /// Binary serialization through [Serializable] copies this field directly. The DataContract
        /// serializer instead reads and writes through the disID property, because the DataMember
        /// attribute sits on the property.
        /// </summary>
        private global::System.Guid _disID;
        /// <summary>
        /// IsNullable=false matches Discovery_Device, which gives the Device role multiplicity One:
        /// each Discovery belongs to exactly one Device, and the Guid type cannot hold null anyway.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid disDeviceID
        {
            get { return _disDeviceID; }
            // This setter has no equality check, so assigning the value already held still fires
            // both notifications and reports the property as changed. Changing must come before
            // the assignment so the tracker can capture the old value, and Changed must follow it.
            set { ReportPropertyChanging("disDeviceID"); _disDeviceID = value; ReportPropertyChanged("disDeviceID"); }
        }
        private global::System.Guid _disDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device ids of MonitorChecks_Device, MonitorChecks_Device1.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="MonitorCheck")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class MonitorCheck : EntityObject
    {
        /// <summary>
        /// The string passed to ReportPropertyChanging and ReportPropertyChanged in the setter must
        /// equal this property's name, because the tracker looks the member up by that name.
        /// Renaming the property means renaming both strings too.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid mchID
        {
            get { return _mchID; }
            // As with the other keys, an unchanged mchID produces no notifications, and a changed
            // one is subject to Entity Framework's rule against editing the key of a tracked,
            // non-Added entity.
            set { if (_mchID != value) { ReportPropertyChanging("mchID"); _mchID = value; ReportPropertyChanged("mchID"); } }
        }
        private global::System.Guid _mchID;
        /// <summary>
        /// Both MonitorChecks associations give Device the multiplicity One, so both device ids are
        /// required. Nothing in this class stops them from naming the same device; for example, a
        /// check on device A alone would store A in both properties.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid mchFromDeviceID
        {
            get { return _mchFromDeviceID; }
            // Like every non-key setter in this file, this one notifies even when the new Guid
            // equals the current one.
            set { ReportPropertyChanging("mchFromDeviceID"); _mchFromDeviceID = value; ReportPropertyChanged("mchFromDeviceID"); }
        }
        private global::System.Guid _mchFromDeviceID;
        /// <summary>
        /// The two device-id setters are independent. Changing one end leaves the other untouched,
        /// and each assignment is tracked as its own property change.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid mchToDeviceID
        {
            get { return _mchToDeviceID; }
            // Both the from and to values are plain Guids with no check here that they name
            // existing devices; the store enforces that, not this setter.
            set { ReportPropertyChanging("mchToDeviceID"); _mchToDeviceID = value; ReportPropertyChanged("mchToDeviceID"); }
        }
        private global::System.Guid _mchToDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of Device_Node.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="Node")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class Node : EntityObject
    {
        /// <summary>
        /// The DataMember attribute carries nodID through a DataContract round trip. Because the
        /// class sets IsReference=true, a Node reached twice in one object graph is written once
        /// and referenced by id afterwards, and cycles serialize without looping.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid nodID
        {
            get { return _nodID; }
            // A repeat assignment of the same nodID returns without touching the tracker.
            set { if (_nodID != value) { ReportPropertyChanging("nodID"); _nodID = value; ReportPropertyChanged("nodID"); } }
        }
        private global::System.Guid _nodID;
        /// <summary>
        /// Device_Node puts Node on the Many side, so any number of Node rows may carry the same
        /// nodDeviceID while each names exactly one device.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid nodDeviceID
        {
            get { return _nodDeviceID; }
            // The notification names "nodDeviceID" must match the property name exactly; the
            // prefixes differ from class to class, so copying this setter into another type means
            // changing the strings too.
            set { ReportPropertyChanging("nodDeviceID"); _nodDeviceID = value; ReportPropertyChanged("nodDeviceID"); }
        }
        private global::System.Guid _nodDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of UtilizationStores_Device1.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="UtilizationStore")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class UtilizationStore : EntityObject
    {
        /// <summary>
        /// Once the object is attached or queried, the EntityKey that EntityObject exposes is built
        /// from this value. The key should therefore be set before the entity is added to a
        /// context.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid utsID
        {
            get { return _utsID; }
            // Assigning a different utsID to an attached, unchanged UtilizationStore makes Entity
            // Framework reject the change. The guard only spares equal assignments from that rule.
            set { if (_utsID != value) { ReportPropertyChanging("utsID"); _utsID = value; ReportPropertyChanged("utsID"); } }
        }
        private global::System.Guid _utsID;
        /// <summary>
        /// UtilizationStores_Device1 is the one association listed here for this type, with Device
        /// as One and UtilizationStore as Many, so a single required device id is enough.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid utsDeviceID
        {
            get { return _utsDeviceID; }
            set { ReportPropertyChanging("utsDeviceID"); _utsDeviceID = value; ReportPropertyChanged("utsDeviceID"); }
        }
        private global::System.Guid _utsDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of Device_VLANAssignment.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="VLANAssignment")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class VLANAssignment : EntityObject
    {
        /// <summary>
        /// This is the VLANAssignment key. It is a Guid like every key in this file, so ids are
        /// compared by value and ordering means nothing.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid vlaID
        {
            get { return _vlaID; }
            // When the value differs, the tracker records the old vlaID at ReportPropertyChanging
            // before the field is overwritten.
            set { if (_vlaID != value) { ReportPropertyChanging("vlaID"); _vlaID = value; ReportPropertyChanged("vlaID"); } }
        }
        private global::System.Guid _vlaID;
        /// <summary>
        /// Many VLANAssignment rows may share one vlaDeviceID, since Device_VLANAssignment puts
        /// them on the Many side against a single required Device.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid vlaDeviceID
        {
            get { return _vlaDeviceID; }
            // An unconditional notify: setting vlaDeviceID to its own value still reports a change
            // to an attached entity.
            set { ReportPropertyChanging("vlaDeviceID"); _vlaDeviceID = value; ReportPropertyChanged("vlaDeviceID"); }
        }
        private global::System.Guid _vlaDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of MACLearn_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="MACLearn")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class MACLearn : EntityObject
    {
        /// <summary>
        /// This is the MACLearn key. The short prefix ml differs from the three-letter prefixes on
        /// most other types, so renaming anything here must keep the notification strings in step.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid mlID
        {
            get { return _mlID; }
            // Skips notifications when the value is unchanged, exactly as in the other key
            // setters.
            set { if (_mlID != value) { ReportPropertyChanging("mlID"); _mlID = value; ReportPropertyChanged("mlID"); } }
        }
        private global::System.Guid _mlID;
        /// <summary>
        /// MACLearn_Device makes Device the One end, so each MACLearn row belongs to exactly one
        /// device and its id must not be left unset when saving.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid mlDeviceID
        {
            get { return _mlDeviceID; }
            set { ReportPropertyChanging("mlDeviceID"); _mlDeviceID = value; ReportPropertyChanged("mlDeviceID"); }
        }
        private global::System.Guid _mlDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs (KnownType only); its key.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="DirectEdge")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class DirectEdge : EntityObject
    {
        /// <summary>
        /// None of the EdmRelationship attributes above names DirectEdge, so it takes part in no
        /// association here. It has no device id, and its key alone identifies it.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid deID
        {
            get { return _deID; }
            // The guard leaves a DirectEdge untouched when the same deID is assigned again.
            set { if (_deID != value) { ReportPropertyChanging("deID"); _deID = value; ReportPropertyChanged("deID"); } }
        }
        private global::System.Guid _deID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of DecisionNode_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="DecisionNode")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class DecisionNode : EntityObject
    {
        /// <summary>
        /// This is the DecisionNode key. Its IsNullable=false flag is metadata for Entity
        /// Framework; the Guid type already rules out null at run time.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dnID
        {
            get { return _dnID; }
            set { if (_dnID != value) { ReportPropertyChanging("dnID"); _dnID = value; ReportPropertyChanged("dnID"); } }
        }
        private global::System.Guid _dnID;
        /// <summary>
        /// DecisionNode_Device declares Device as One and DecisionNode as Many, so many decision
        /// nodes can point at one device, but none can point at two.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dnDeviceID
        {
            get { return _dnDeviceID; }
            set { ReportPropertyChanging("dnDeviceID"); _dnDeviceID = value; ReportPropertyChanged("dnDeviceID"); }
        }
        private global::System.Guid _dnDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of Links_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="Link")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class Link : EntityObject
    {
        /// <summary>
        /// This is the Link key. It is serialized both as a DataMember and through its backing
        /// field, depending on which serializer is in use.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid lnkID
        {
            get { return _lnkID; }
            set { if (_lnkID != value) { ReportPropertyChanging("lnkID"); _lnkID = value; ReportPropertyChanged("lnkID"); } }
        }
        private global::System.Guid _lnkID;
        /// <summary>
        /// Links_Device gives Device multiplicity One, so every Link names exactly one device
        /// through this Guid.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid lnkDeviceID
        {
            get { return _lnkDeviceID; }
            // Reports the change even when the value is unchanged, so an attached Link moves into
            // the modified state on any assignment.
            set { ReportPropertyChanging("lnkDeviceID"); _lnkDeviceID = value; ReportPropertyChanged("lnkDeviceID"); }
        }
        private global::System.Guid _lnkDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device ids of Scans_Device1, Scans_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="Scan")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class Scan : EntityObject
    {
        /// <summary>
        /// This is the Scan key, guarded like the other keys against notifying on an equal
        /// reassignment.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid scnID
        {
            get { return _scnID; }
            set { if (_scnID != value) { ReportPropertyChanging("scnID"); _scnID = value; ReportPropertyChanged("scnID"); } }
        }
        private global::System.Guid _scnID;
        /// <summary>
        /// Scans_Device and Scans_Device1 each tie Scan to a required Device, which is why Scan
        /// holds two device Guids. For a scan from device A toward device B, A and B are stored
        /// separately, and either may be changed without touching the other.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid scnFromDeviceID
        {
            get { return _scnFromDeviceID; }
            set { ReportPropertyChanging("scnFromDeviceID"); _scnFromDeviceID = value; ReportPropertyChanged("scnFromDeviceID"); }
        }
        private global::System.Guid _scnFromDeviceID;
        /// <summary>
        /// The second required device id has the same non-nullable metadata and the same unguarded
        /// setter as scnFromDeviceID.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid scnToDeviceID
        {
            get { return _scnToDeviceID; }
            set { ReportPropertyChanging("scnToDeviceID"); _scnToDeviceID = value; ReportPropertyChanged("scnToDeviceID"); }
        }
        private global::System.Guid _scnToDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of MatrixScan_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="MatrixScan")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class MatrixScan : EntityObject
    {
        /// <summary>
        /// This is the MatrixScan key. With IsReference=true on the class, a MatrixScan reached
        /// twice in one graph serializes once.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid msID
        {
            get { return _msID; }
            set { if (_msID != value) { ReportPropertyChanging("msID"); _msID = value; ReportPropertyChanged("msID"); } }
        }
        private global::System.Guid _msID;
        /// <summary>
        /// MatrixScan_Device places MatrixScan on the Many side, so one device may own many matrix
        /// scans through this id.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid msDeviceID
        {
            get { return _msDeviceID; }
            set { ReportPropertyChanging("msDeviceID"); _msDeviceID = value; ReportPropertyChanged("msDeviceID"); }
        }
        private global::System.Guid _msDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of Paths_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="Path")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class Path : EntityObject
    {
        /// <summary>
        /// This is the Path key. The class name also exists in the base class library, so code that
        /// imports both namespaces must qualify which Path it means.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid pthID
        {
            get { return _pthID; }
            set { if (_pthID != value) { ReportPropertyChanging("pthID"); _pthID = value; ReportPropertyChanged("pthID"); } }
        }
        private global::System.Guid _pthID;
        /// <summary>
        /// Paths_Device makes Device the One end, and pthDeviceID is non-nullable to match.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid pthDeviceID
        {
            get { return _pthDeviceID; }
            set { ReportPropertyChanging("pthDeviceID"); _pthDeviceID = value; ReportPropertyChanged("pthDeviceID"); }
        }
        private global::System.Guid _pthDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; the building a device's devBuilding points to (Devices_Building).
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="Building")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class Building : EntityObject
    {
        /// <summary>
        /// Building sits on the One side of Devices_Building, so it holds no device id itself.
        /// Devices point at it instead, and one Building can be referenced by many devices.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid bldID
        {
            get { return _bldID; }
            // Equal reassignment of bldID is ignored; a different value goes through the
            // key-change rules of the tracker.
            set { if (_bldID != value) { ReportPropertyChanging("bldID"); _bldID = value; ReportPropertyChanged("bldID"); } }
        }
        private global::System.Guid _bldID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of CDP_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="CDP")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class CDP : EntityObject
    {
        /// <summary>
        /// This is the CDP key. Like the other keys, its setter is the only place the backing field
        /// changes outside serialization.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid cdpID
        {
            get { return _cdpID; }
            set { if (_cdpID != value) { ReportPropertyChanging("cdpID"); _cdpID = value; ReportPropertyChanged("cdpID"); } }
        }
        private global::System.Guid _cdpID;
        /// <summary>
        /// CDP_Device declares Device as One, so each CDP row names exactly one device here, while
        /// a device may own many CDP rows.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid cdpDeviceID
        {
            get { return _cdpDeviceID; }
            set { ReportPropertyChanging("cdpDeviceID"); _cdpDeviceID = value; ReportPropertyChanged("cdpDeviceID"); }
        }
        private global::System.Guid _cdpDeviceID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device ids of CDPC_Device, CDPC_Device1.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="CDPCNeighbor")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class CDPCNeighbor : EntityObject
    {
        /// <summary>
        /// This is the CDPCNeighbor key. The type takes part in two associations with Device, both
        /// with Device as One.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid ccnID
        {
            get { return _ccnID; }
            set { if (_ccnID != value) { ReportPropertyChanging("ccnID"); _ccnID = value; ReportPropertyChanged("ccnID"); } }
        }
        private global::System.Guid _ccnID;
        /// <summary>
        /// One of two required device ids. CDPC_Device and CDPC_Device1 each need their own end on
        /// Device, so a neighbor pairing between devices A and B can store A here and B in
        /// ccnDevice1ID.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid ccnDeviceID
        {
            get { return _ccnDeviceID; }
            set { ReportPropertyChanging("ccnDeviceID"); _ccnDeviceID = value; ReportPropertyChanged("ccnDeviceID"); }
        }
        private global::System.Guid _ccnDeviceID;
        /// <summary>
        /// This is set independently of ccnDeviceID. Swapping the two ends takes two assignments
        /// and produces two tracked changes.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid ccnDevice1ID
        {
            get { return _ccnDevice1ID; }
            set { ReportPropertyChanging("ccnDevice1ID"); _ccnDevice1ID = value; ReportPropertyChanged("ccnDevice1ID"); }
        }
        private global::System.Guid _ccnDevice1ID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device ids of CDPNeigh_Device, CDPNeigh_Device1.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="CDPNeighbor")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class CDPNeighbor : EntityObject
    {
        /// <summary>
        /// This is the CDPNeighbor key, with the same guarded-setter pattern as the rest of the
        /// file.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid cnbID
        {
            get { return _cnbID; }
            set { if (_cnbID != value) { ReportPropertyChanging("cnbID"); _cnbID = value; ReportPropertyChanged("cnbID"); } }
        }
        private global::System.Guid _cnbID;
        /// <summary>
        /// CDPNeigh_Device and CDPNeigh_Device1 both give Device multiplicity One, so this id and
        /// cnbDevice1ID are both required when saving.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid cnbDeviceID
        {
            get { return _cnbDeviceID; }
            set { ReportPropertyChanging("cnbDeviceID"); _cnbDeviceID = value; ReportPropertyChanged("cnbDeviceID"); }
        }
        private global::System.Guid _cnbDeviceID;
        /// <summary>
        /// The second device end notifies on every assignment, equal or not, like every other
        /// non-key setter.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid cnbDevice1ID
        {
            get { return _cnbDevice1ID; }
            set { ReportPropertyChanging("cnbDevice1ID"); _cnbDevice1ID = value; ReportPropertyChanged("cnbDevice1ID"); }
        }
        private global::System.Guid _cnbDevice1ID;
    }

    /// <summary>
    /// Named by Device.2.cs; its key and the device id of UtilRule_Device.
    /// </summary>
    [EdmEntityType(NamespaceName="GhostDBModel", Name="UtilRuleAssignment")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class UtilRuleAssignment : EntityObject
    {
        /// <summary>
        /// This is the UtilRuleAssignment key. Setting it to a new value after the entity is
        /// tracked and not Added is rejected by Entity Framework.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid uraID
        {
            get { return _uraID; }
            set { if (_uraID != value) { ReportPropertyChanging("uraID"); _uraID = value; ReportPropertyChanged("uraID"); } }
        }
        private global::System.Guid _uraID;
        /// <summary>
        /// UtilRule_Device puts UtilRuleAssignment on the Many side of a required Device, so one
        /// device can carry several rule assignments through this id.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid uraDeviceID
        {
            get { return _uraDeviceID; }
            // ReportPropertyChanging runs before the field is written so that the tracker keeps
            // the prior device id as the original value for the update.
            set { ReportPropertyChanging("uraDeviceID"); _uraDeviceID = value; ReportPropertyChanged("uraDeviceID"); }
        }
        private global::System.Guid _uraDeviceID;
    }
}
