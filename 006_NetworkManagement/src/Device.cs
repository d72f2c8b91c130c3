/*
 * Represents a managed network device as an Entity Framework entity that is also a diagram shape
 * and runs terminal and SNMP sessions against the device. Scalar columns raise the framework's
 * change notifications, and navigation properties reach credentials, interfaces, neighbors,
 * attributes and jobs through the relationship manager. Diagram geometry and the label are stored
 * as name/value rows in DeviceAttributes. A terminal session starts with Login, which
 * authenticates, sets terminal length, detects the Vendor and reaches enable mode; later discovery
 * calls need that Vendor, and the SNMP path gets it from UpdateSNMP. Every command and parse rule
 * comes from the VendorCommandingParsing list passed in, chosen by vcpName and vendor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ServiceModel;
using NetworkManagement.Terminal;
using NetworkManagement.Diagrams;
using NetworkManagement.SNMP;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using NetworkManagement.Model;

namespace NetworkManagement
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName = "GhostDBModel", Name = "Device")]
    public partial class Device : EntityObject, IShape
    {
        #region Factory Method
    
        /// <summary>
        /// Takes exactly the non-nullable scalar columns; string, nullable Guid and DateTime
        /// columns stay null until assigned, and no relationships or attributes exist yet. Each
        /// assignment goes through the property setters, so change notifications and partial hooks
        /// fire even though the new object belongs to no context.
        /// </summary>
        public static Device CreateDevice(global::System.Guid dvcID, global::System.Boolean dvcConnectSSH, global::System.Boolean dvcConnectTelnet, global::System.Boolean dvcConnectSNMPv2, global::System.Boolean dvcConnectSNMPv3, global::System.Guid dvcEnclaveID, global::System.Byte dvcLastSuccessfulTerminalType, global::System.Int32 dvcMalImageState)
        {
            Device device = new Device();
            device.dvcID = dvcID;
            device.dvcConnectSSH = dvcConnectSSH;
            device.dvcConnectTelnet = dvcConnectTelnet;
            device.dvcConnectSNMPv2 = dvcConnectSNMPv2;
            device.dvcConnectSNMPv3 = dvcConnectSNMPv3;
            device.dvcEnclaveID = dvcEnclaveID;
            device.dvcLastSuccessfulTerminalType = dvcLastSuccessfulTerminalType;
            device.dvcMalImageState = dvcMalImageState;
            return device;
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// The entity key. This is the only scalar setter in the class that compares first, so
        /// assigning the current key raises no Changing/Changed notifications and skips the partial
        /// hooks; every other setter reports a change even for an unchanged value.
        /// </summary>
        [DataMember]
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        public global::System.Guid dvcID
        {
            get
            {
                return _dvcID;
            }
            set
            {
                if (_dvcID != value)
                {
                    OndvcIDChanging(value);
                    ReportPropertyChanging("dvcID");
                    _dvcID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("dvcID");
                    OndvcIDChanged();
                }
            }
        }
        private global::System.Guid _dvcID;
        /// <summary>
        /// Partial method hooks: when no other part of this partial class implements them, the
        /// compiler removes the calls, so they add nothing at run time.
        /// </summary>
        partial void OndvcIDChanging(global::System.Guid value);
        partial void OndvcIDChanged();
    
        /// <summary>
        /// Nullable string column: SetValidValue is called with isNullable true, so null is stored
        /// rather than rejected. Login and ParseShowVersion write it, and Name and LabelText read
        /// it before falling back to dvcIPAddress.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcHostname
        {
            get
            {
                return _dvcHostname;
            }
            set
            {
                OndvcHostnameChanging(value);
                ReportPropertyChanging("dvcHostname");
                _dvcHostname = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcHostname");
                OndvcHostnameChanged();
            }
        }
        private global::System.String _dvcHostname;
        partial void OndvcHostnameChanging(global::System.String value);
        partial void OndvcHostnameChanged();

        /// <summary>
        /// Nullable primary address. Name and LabelText use it when the hostname is empty, and
        /// GetAllIPAddresses always places it first, so DeviceType counts it among the device's
        /// addresses.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcIPAddress
        {
            get
            {
                return _dvcIPAddress;
            }
            set
            {
                OndvcIPAddressChanging(value);
                ReportPropertyChanging("dvcIPAddress");
                _dvcIPAddress = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcIPAddress");
                OndvcIPAddressChanged();
            }
        }
        private global::System.String _dvcIPAddress;
        partial void OndvcIPAddressChanging(global::System.String value);
        partial void OndvcIPAddressChanged();

        /// <summary>
        /// Non-nullable flag column set by CreateDevice; SetValidValue returns value-type arguments
        /// unchanged, so the setter only adds the notifications around a plain assignment.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public global::System.Boolean dvcConnectSSH
        {
            get
            {
                return _dvcConnectSSH;
            }
            set
            {
                OndvcConnectSSHChanging(value);
                ReportPropertyChanging("dvcConnectSSH");
                _dvcConnectSSH = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcConnectSSH");
                OndvcConnectSSHChanged();
            }
        }
        private global::System.Boolean _dvcConnectSSH;
        partial void OndvcConnectSSHChanging(global::System.Boolean value);
        partial void OndvcConnectSSHChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public global::System.Boolean dvcConnectTelnet
        {
            get
            {
                return _dvcConnectTelnet;
            }
            set
            {
                OndvcConnectTelnetChanging(value);
                ReportPropertyChanging("dvcConnectTelnet");
                _dvcConnectTelnet = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcConnectTelnet");
                OndvcConnectTelnetChanged();
            }
        }
        private global::System.Boolean _dvcConnectTelnet;
        partial void OndvcConnectTelnetChanging(global::System.Boolean value);
        partial void OndvcConnectTelnetChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public global::System.Boolean dvcConnectSNMPv2
        {
            get
            {
                return _dvcConnectSNMPv2;
            }
            set
            {
                OndvcConnectSNMPv2Changing(value);
                ReportPropertyChanging("dvcConnectSNMPv2");
                _dvcConnectSNMPv2 = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcConnectSNMPv2");
                OndvcConnectSNMPv2Changed();
            }
        }
        private global::System.Boolean _dvcConnectSNMPv2;
        partial void OndvcConnectSNMPv2Changing(global::System.Boolean value);
        partial void OndvcConnectSNMPv2Changed();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public global::System.Boolean dvcConnectSNMPv3
        {
            get
            {
                return _dvcConnectSNMPv3;
            }
            set
            {
                OndvcConnectSNMPv3Changing(value);
                ReportPropertyChanging("dvcConnectSNMPv3");
                _dvcConnectSNMPv3 = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcConnectSNMPv3");
                OndvcConnectSNMPv3Changed();
            }
        }
        private global::System.Boolean _dvcConnectSNMPv3;
        partial void OndvcConnectSNMPv3Changing(global::System.Boolean value);
        partial void OndvcConnectSNMPv3Changed();

        /// <summary>
        /// Plain Guid column set by CreateDevice. The Enclave navigation property further down
        /// reaches the related entity through the relationship manager, and nothing in this class
        /// copies one into the other.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public global::System.Guid dvcEnclaveID
        {
            get
            {
                return _dvcEnclaveID;
            }
            set
            {
                OndvcEnclaveIDChanging(value);
                ReportPropertyChanging("dvcEnclaveID");
                _dvcEnclaveID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcEnclaveID");
                OndvcEnclaveIDChanged();
            }
        }
        private global::System.Guid _dvcEnclaveID;
        partial void OndvcEnclaveIDChanging(global::System.Guid value);
        partial void OndvcEnclaveIDChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcSerialNumber
        {
            get
            {
                return _dvcSerialNumber;
            }
            set
            {
                OndvcSerialNumberChanging(value);
                ReportPropertyChanging("dvcSerialNumber");
                _dvcSerialNumber = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcSerialNumber");
                OndvcSerialNumberChanged();
            }
        }
        private global::System.String _dvcSerialNumber;
        partial void OndvcSerialNumberChanging(global::System.String value);
        partial void OndvcSerialNumberChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<global::System.Guid> dvcProxyDeviceID
        {
            get
            {
                return _dvcProxyDeviceID;
            }
            set
            {
                OndvcProxyDeviceIDChanging(value);
                ReportPropertyChanging("dvcProxyDeviceID");
                _dvcProxyDeviceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcProxyDeviceID");
                OndvcProxyDeviceIDChanged();
            }
        }
        private Nullable<global::System.Guid> _dvcProxyDeviceID;
        partial void OndvcProxyDeviceIDChanging(Nullable<global::System.Guid> value);
        partial void OndvcProxyDeviceIDChanged();

        /// <summary>
        /// Nullable vendor Guid column. DeviceType compares it with a fixed Guid and
        /// ParseShowVersion uses it to find the image-name rule; the Vendor navigation property is
        /// a separate path that most methods here read instead.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<global::System.Guid> dvcVendorID
        {
            get
            {
                return _dvcVendorID;
            }
            set
            {
                OndvcVendorIDChanging(value);
                ReportPropertyChanging("dvcVendorID");
                _dvcVendorID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcVendorID");
                OndvcVendorIDChanged();
            }
        }
        private Nullable<global::System.Guid> _dvcVendorID;
        partial void OndvcVendorIDChanging(Nullable<global::System.Guid> value);
        partial void OndvcVendorIDChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcModel
        {
            get
            {
                return _dvcModel;
            }
            set
            {
                OndvcModelChanging(value);
                ReportPropertyChanging("dvcModel");
                _dvcModel = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcModel");
                OndvcModelChanged();
            }
        }
        private global::System.String _dvcModel;
        partial void OndvcModelChanging(global::System.String value);
        partial void OndvcModelChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcOS
        {
            get
            {
                return _dvcOS;
            }
            set
            {
                OndvcOSChanging(value);
                ReportPropertyChanging("dvcOS");
                _dvcOS = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcOS");
                OndvcOSChanged();
            }
        }
        private global::System.String _dvcOS;
        partial void OndvcOSChanging(global::System.String value);
        partial void OndvcOSChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public global::System.Byte dvcLastSuccessfulTerminalType
        {
            get
            {
                return _dvcLastSuccessfulTerminalType;
            }
            set
            {
                OndvcLastSuccessfulTerminalTypeChanging(value);
                ReportPropertyChanging("dvcLastSuccessfulTerminalType");
                _dvcLastSuccessfulTerminalType = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcLastSuccessfulTerminalType");
                OndvcLastSuccessfulTerminalTypeChanged();
            }
        }
        private global::System.Byte _dvcLastSuccessfulTerminalType;
        partial void OndvcLastSuccessfulTerminalTypeChanging(global::System.Byte value);
        partial void OndvcLastSuccessfulTerminalTypeChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcGroup
        {
            get
            {
                return _dvcGroup;
            }
            set
            {
                OndvcGroupChanging(value);
                ReportPropertyChanging("dvcGroup");
                _dvcGroup = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcGroup");
                OndvcGroupChanged();
            }
        }
        private global::System.String _dvcGroup;
        partial void OndvcGroupChanging(global::System.String value);
        partial void OndvcGroupChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public Nullable<global::System.DateTime> dvcCreated
        {
            get
            {
                return _dvcCreated;
            }
            set
            {
                OndvcCreatedChanging(value);
                ReportPropertyChanging("dvcCreated");
                _dvcCreated = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcCreated");
                OndvcCreatedChanged();
            }
        }
        private Nullable<global::System.DateTime> _dvcCreated;
        partial void OndvcCreatedChanging(Nullable<global::System.DateTime> value);
        partial void OndvcCreatedChanged();

        /// <summary>
        /// Holds the last path segment of the boot image as split by ParseShowVersion, which also
        /// compares the new segment with this stored value before overwriting it.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcImageName
        {
            get
            {
                return _dvcImageName;
            }
            set
            {
                OndvcImageNameChanging(value);
                ReportPropertyChanging("dvcImageName");
                _dvcImageName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcImageName");
                OndvcImageNameChanged();
            }
        }
        private global::System.String _dvcImageName;
        partial void OndvcImageNameChanging(global::System.String value);
        partial void OndvcImageNameChanged();

        /// <summary>
        /// Holds the part of the boot image path that precedes dvcImageName, separators included,
        /// as cut by ParseShowVersion.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcImageLocation
        {
            get
            {
                return _dvcImageLocation;
            }
            set
            {
                OndvcImageLocationChanging(value);
                ReportPropertyChanging("dvcImageLocation");
                _dvcImageLocation = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcImageLocation");
                OndvcImageLocationChanged();
            }
        }
        private global::System.String _dvcImageLocation;
        partial void OndvcImageLocationChanging(global::System.String value);
        partial void OndvcImageLocationChanged();

        /// <summary>
        /// Non-nullable integer set by CreateDevice; ParseShowVersion sets it to 0 when a newly
        /// parsed image name differs from a previously stored non-empty one.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = false)]
        [DataMember]
        public global::System.Int32 dvcMalImageState
        {
            get
            {
                return _dvcMalImageState;
            }
            set
            {
                OndvcMalImageStateChanging(value);
                ReportPropertyChanging("dvcMalImageState");
                _dvcMalImageState = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dvcMalImageState");
                OndvcMalImageStateChanged();
            }
        }
        private global::System.Int32 _dvcMalImageState;
        partial void OndvcMalImageStateChanging(global::System.Int32 value);
        partial void OndvcMalImageStateChanged();

        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember]
        public global::System.String dvcImageHash
        {
            get
            {
                return _dvcImageHash;
            }
            set
            {
                OndvcImageHashChanging(value);
                ReportPropertyChanging("dvcImageHash");
                _dvcImageHash = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dvcImageHash");
                OndvcImageHashChanged();
            }
        }
        private global::System.String _dvcImageHash;
        partial void OndvcImageHashChanging(global::System.String value);
        partial void OndvcImageHashChanged();

        #endregion

        #region Navigation Properties

        /// <summary>
        /// The getter asks the relationship manager for the related collection on every read. The
        /// setter only attaches a non-null collection through InitializeRelatedCollection, and null
        /// is ignored. GetCredential searches this collection, ResetCredentialAttempts walks it and
        /// PreDelete empties it.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "DeviceCreds_Device", "DeviceCredential")]
        public EntityCollection<DeviceCredential> DeviceCredentials
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DeviceCredential>("GhostDBModel.DeviceCreds_Device", "DeviceCredential");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DeviceCredential>("GhostDBModel.DeviceCreds_Device", "DeviceCredential", value);
                }
            }
        }
        
        /// <summary>
        /// Returns the Value of the related reference, which stays null until a vendor is assigned
        /// or loaded. Most discovery methods throw when it is null, so Login or UpdateSNMP must set
        /// it before they are called.
        /// </summary>
        [SoapIgnore()]
        [XmlIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Device_Vendor", "Vendor")]
        public Vendor Vendor
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.Device_Vendor", "Vendor").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.Device_Vendor", "Vendor").Value = value;
            }
        }
        
        /// <summary>
        /// Exposes the EntityReference itself rather than the vendor, hidden from property grids by
        /// Browsable(false); assigning null is ignored.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public EntityReference<Vendor> VendorReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.Device_Vendor", "Vendor");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Vendor>("GhostDBModel.Device_Vendor", "Vendor", value);
                }
            }
        }

        /// <summary>
        /// Read by GetAllIPAddresses and hence by DeviceType. GetInterfaces and GetInterfacesSNMP
        /// return new Interface objects without adding them here, so callers must attach them.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Interface_Device", "Interface")]
        public EntityCollection<Interface> Interfaces
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Interface>("GhostDBModel.Interface_Device", "Interface");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Interface>("GhostDBModel.Interface_Device", "Interface", value);
                }
            }
        }
        
        /// <summary>
        /// The neighbor discovery methods below return new Neighbor lists and do not add them to
        /// this collection.
        /// </summary>
        [SoapIgnore()]
        [XmlIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Neighbor_Device", "Neighbor")]
        public EntityCollection<Neighbor> Neighbors
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Neighbor>("GhostDBModel.Neighbor_Device", "Neighbor");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Neighbor>("GhostDBModel.Neighbor_Device", "Neighbor", value);
                }
            }
        }
        
        /// <summary>
        /// Reads and writes the related Enclave through the relationship manager's reference Value,
        /// separately from the dvcEnclaveID column.
        /// </summary>
        [SoapIgnore()]
        [XmlIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Device_Enclave", "Enclave")]
        public Enclave Enclave
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Device_Enclave", "Enclave").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Device_Enclave", "Enclave").Value = value;
            }
        }
        
        [Browsable(false)]
        [DataMember]
        public EntityReference<Enclave> EnclaveReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Device_Enclave", "Enclave");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Enclave>("GhostDBModel.Device_Enclave", "Enclave", value);
                }
            }
        }

        /// <summary>
        /// PreDelete deletes every entity in this collection before the device itself is removed.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobDevice_Device", "JobsDevice")]
        public EntityCollection<JobsDevice> JobsDevices
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobsDevice>("GhostDBModel.JobDevice_Device", "JobsDevice");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobsDevice>("GhostDBModel.JobDevice_Device", "JobsDevice", value);
                }
            }
        }
        
        [SoapIgnore()]
        [XmlIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "DCC_Device", "DeviceCommandCollection")]
        public EntityCollection<DeviceCommandCollection> DeviceCommandCollections
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DeviceCommandCollection>("GhostDBModel.DCC_Device", "DeviceCommandCollection");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DeviceCommandCollection>("GhostDBModel.DCC_Device", "DeviceCommandCollection", value);
                }
            }
        }
        
        /// <summary>
        /// Backing store for every diagram value and for the label: SetAttribute and GetAttribute
        /// search it by name and lock on it while they do.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Device_DeviceAttributes", "DeviceAttribute")]
        public EntityCollection<DeviceAttribute> DeviceAttributes
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DeviceAttribute>("GhostDBModel.Device_DeviceAttributes", "DeviceAttribute");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DeviceAttribute>("GhostDBModel.Device_DeviceAttributes", "DeviceAttribute", value);
                }
            }
        }
        
        [SoapIgnore()]
        [XmlIgnore()]
        [DataMember]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Devices_JobScheduleDevices", "JobScheduleDevice")]
        public EntityCollection<JobScheduleDevice> JobScheduleDevices
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobScheduleDevice>("GhostDBModel.Devices_JobScheduleDevices", "JobScheduleDevice");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobScheduleDevice>("GhostDBModel.Devices_JobScheduleDevices", "JobScheduleDevice", value);
                }
            }
        }

        #endregion

        #region Property Implementations

        /// <summary>
        /// Returns the device IP or hostname preferring hostname
        /// </summary>
        public string Name
        {
            // Null and empty hostnames both fall back to dvcIPAddress, which may itself be null,
            // so the result can be null.
            get
            {
                if (string.IsNullOrEmpty(dvcHostname))
                    return dvcIPAddress;
                else
                    return dvcHostname;
            }
        }

        /// <summary>
        /// Synchronized object tracking the current monitoring status for this device
        /// </summary>
        private MonitorStatus monitoringStatus;
        /// <summary>
        /// Unlike the mapped columns above, this property and the state properties that follow
        /// carry no Edm or DataMember attributes, so they live only in memory and are left out of
        /// the entity model and data-contract serialization. Each setter raises OnPropertyChanged
        /// unconditionally so bound views refresh.
        /// </summary>
        public MonitorStatus MonitoringStatus
        {
            get
            {
                return monitoringStatus;
            }
            set
            {
                monitoringStatus = value;
                OnPropertyChanged("MonitoringStatus");
            }
        }
        private string statusMessage;
        public string StatusMessage
        {
            get
            {
                return statusMessage;
            }
            set
            {
                statusMessage = value;
                OnPropertyChanged("StatusMessage");
            }
        }
        /// <summary>
        /// Synchronized object tracking the current currently selected activity device
        /// </summary>
        private bool isCurrentSelectedActivity;
        public bool IsCurrentSelectedActivity
        {
            get
            {
                return isCurrentSelectedActivity;
            }
            set
            {
                isCurrentSelectedActivity = value;
                OnPropertyChanged("IsCurrentSelectedActivity");
            }
        }
        /// <summary>
        /// Synchronized object tracking whether the current credential is applied to this device
        /// </summary>
        private bool isCurrentCredentialApplied;
        public bool IsCurrentCredentialApplied
        {
            get
            {
                return isCurrentCredentialApplied;
            }
            set
            {
                isCurrentCredentialApplied = value;
                OnPropertyChanged("IsCurrentCredentialApplied");
            }
        }
        /// <summary>
        /// Synchronized object tracking the current progress of the devices job
        /// </summary>
        private int percentComplete;
        /// <summary>
        /// Written by UpdateProgress, which only ever raises it; any other writer can lower it
        /// directly.
        /// </summary>
        public int PercentComplete
        {
            get
            {
                return percentComplete;
            }
            set
            {
                percentComplete = value;
                OnPropertyChanged("PercentComplete");
            }
        }
        /// <summary>
        /// Synchronized object used to track whether or not the 
        /// device is selected within the Device Gui Listing
        /// </summary>
        bool isSelected;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        
        /// <summary>
        /// Synchronized object used to track whether or not the 
        /// device is discovery state
        /// </summary>
        DiscoveryState discoveryStatus;
        public DiscoveryState DiscoveryStatus
        {
            get
            {
                return discoveryStatus;
            }
            set
            {
                discoveryStatus = value;
                OnPropertyChanged("DiscoveryStatus");
            }
        }


        #endregion

        #region Diagram Accessors

        public string LabelText
        {
            get
            {
                string label = GetAttribute("LabelText");
                if (label == null)
                {
                    if (!String.IsNullOrEmpty(dvcHostname))
                        return dvcHostname;
                    return dvcIPAddress;
                }
                return label;
            }
            set
            {
                SetAttribute("LabelText", value);
                this.OnPropertyChanged("LabelText");
            }

        }

        /// <summary>
        /// Determine  stencil to be used in diagram
        /// </summary>
        public DeviceType DeviceType
        {
            get
            {
                if (dvcVendorID == Guid.Parse("71f8e02d-6535-4e13-9bf8-91aba1bbada0"))
                    return DeviceType.FIREWALL;

                if (GetAllIPAddresses().Count > 1)
                    return DeviceType.ROUTER;

                return DeviceType.SWITCH;
            }
        }

        public double LabelX
        {
            get
            {
                return X;
            }
        }

        /// <summary>
        /// Places the label 3 units below the shape's bottom edge: Y 100 with the default Height of
        /// 50 gives 153. Y is read again here, so an unset Y also feeds its fallback value into
        /// this result.
        /// </summary>
        public double LabelY
        {
            get
            {
                return Y + Height + 3;
            }
        }

        /// <summary>
        /// Reads the stored X attribute with double.TryParse. When the attribute is missing or does
        /// not parse, a new Random returns an integer from 10 to 499 (upper bound exclusive) and
        /// nothing is stored, so separate reads can differ until X is assigned.
        /// </summary>
        public double X
        {
            get
            {
                double I;
                if(double.TryParse(GetAttribute("X"), out I))
                    return I;
                Random rand = new Random();
                return rand.Next(10,500);
            }
            // Stores the value as its ToString text and notifies LabelX too, because LabelX is
            // read straight from X.
            set
            {
                SetAttribute("X", value);
                OnPropertyChanged("X");
                OnPropertyChanged("LabelX");
            }

        }

        /// <summary>
        /// Works like X, but an unset or unparsable value falls back to a random integer from 10 to
        /// 399. The setter also notifies LabelY, which is derived from Y.
        /// </summary>
        public double Y
        {
            get
            {
                double I;
                if(double.TryParse(GetAttribute("Y"), out I))
                    return I;
                Random rand = new Random();
                return rand.Next(10,400);
            }
            set
            {
                SetAttribute("Y", value);
                OnPropertyChanged("Y");
                OnPropertyChanged("LabelY");
            }

        }

        /// <summary>
        /// Defaults to 0 when the attribute is missing or does not parse; no random fallback here.
        /// </summary>
        public double Z
        {
            get
            {
                double I;
                if (double.TryParse(GetAttribute("Z"), out I))
                    return I;
                return 0;
            }
            set
            {
                SetAttribute("Z", value);
                OnPropertyChanged("Z");
            }
        }



        /// <summary>
        /// Plain auto-properties: unlike X, Y, Z, the size values and ShapePlacementLevel, they are
        /// not written to DeviceAttributes, so their values hold only in memory.
        /// </summary>
        public int DrawOrder { get; set; }
        public System.Windows.Point ReferencePoint { get; set; }
        public Dictionary<string, string> ShapeProperties { get; set; }

        /// <summary>
        /// -1 when the attribute is missing or not an integer, so a stored text such as 2.5 also
        /// reads as -1.
        /// </summary>
        public int ShapePlacementLevel
        {
            get
            {
                int I;
                if (int.TryParse(GetAttribute("ShapePlacementLevel"), out I))
                    return I;
                return -1;
            }
            set
            {
                SetAttribute("ShapePlacementLevel", value);
                OnPropertyChanged("ShapePlacementLevel");
            }
        }

        public int ShapeNeighborCount { get; set; }

        /// <summary>
        /// The key Guid as its default string form, 32 hex digits grouped by hyphens.
        /// </summary>
        public string ID
        {
            get { return _dvcID.ToString(); }
        }

        /// <summary>
        /// Defaults to 50 when the attribute is missing or does not parse; the setter stores the
        /// value's text through SetAttribute.
        /// </summary>
        public double Height
        {
            get
            {
                double I;
                if (double.TryParse(GetAttribute("Height"), out I))
                    return I;
                return 50;
            }
            set
            {
                SetAttribute("Height", value);
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Defaults to 75 when the attribute is missing or does not parse.
        /// </summary>
        public double Width
        {
            get
            {
                double I;
                if (double.TryParse(GetAttribute("Width"), out I))
                    return I;
                return 75;
            }
            set
            {
                SetAttribute("Width", value);
                OnPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Finds the row by name compared after ToLower, so "x" and "X" share one row. A missing
        /// row is created with a fresh Guid and added to DeviceAttributes, which links it to this
        /// device through the relationship manager. Every value is stored as its ToString text, so
        /// a null Value throws. The lock on the collection only serializes callers that also lock
        /// it, as GetAttribute does.
        /// </summary>
        [OperationContract]
        public void SetAttribute(string Name, object Value)
        {
            lock (DeviceAttributes)
            {
                DeviceAttribute attribute = DeviceAttributes.FirstOrDefault(x => x.daName.ToLower() == Name.ToLower());
                if (attribute == null)
                {
                    attribute = new DeviceAttribute() { daID = Guid.NewGuid(), daName = Name, daValue = Value.ToString() };
                    DeviceAttributes.Add(attribute);
                }

                // Runs for new and existing rows alike; for an existing row this assignment is the
                // actual update.
                attribute.daValue = Value.ToString();
            }
        }
        /// <summary>
        /// Same case-insensitive name match as SetAttribute. Returns null only when no row exists,
        /// otherwise the raw stored text, which each caller parses and replaces with its own
        /// default on failure.
        /// </summary>
        [OperationContract]
        public string GetAttribute(string Name)
        {
            lock (DeviceAttributes)
            {
                DeviceAttribute attribute = DeviceAttributes.FirstOrDefault(x => x.daName.ToLower() == Name.ToLower());
                if (attribute == null)
                    return null;
                else
                    return attribute.daValue;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Cleanup common related data before actually deleting this object
        /// </summary>
        /// <param name="dbmodel"></param>
        public void PreDelete(GhostDBEntities dbmodel)
        {
            // Each pass takes whatever entity is currently first. The loop ends because
            // DeleteObject also removes the deleted entity from this device's collection; a
            // foreach over the collection would be changing it under its own enumerator. The
            // device itself is not deleted here, so callers delete it afterwards through the same
            // context.
            DeviceCredential credential;
            while ((credential = this.DeviceCredentials.FirstOrDefault()) != null)
                dbmodel.DeviceCredentials.DeleteObject(credential);

            JobsDevice jd;
            while ((jd = this.JobsDevices.FirstOrDefault()) != null)
                dbmodel.JobsDevices.DeleteObject(jd);

        }

        /// <summary>
        /// Progress counters. SetTotalIterations must be called before UpdateProgress, which
        /// returns at once while totalIntervals is 0; SetTotalIterations leaves percentComplete
        /// untouched.
        /// </summary>
        private int totalIntervals, currentInterval;
        public void SetTotalIterations(int total)
        {
            totalIntervals = total;
            currentInterval = 0;
        }
        public void UpdateProgress()
        {
            // Stops once currentInterval reaches the total, so extra calls never go past 100
            // percent.
            if (totalIntervals == 0 || currentInterval >= totalIntervals)
                return;

            currentInterval++;
            // The percentage is truncated toward zero and published only when it rises: with a
            // total of 3 the calls give 33, 66 and 100. A new run therefore publishes nothing
            // until it passes the value left by the previous one.
            double Pct = ((double)currentInterval / totalIntervals) * 100;
            if ((int)Pct > percentComplete)
                this.PercentComplete = (int)Pct;
        }

        /// <summary>
        /// Returns a list of all know ip addresses on this device
        /// </summary>
        /// <returns></returns>
        public List<string> GetAllIPAddresses()
        {
            List<string> lst = new List<string>();

            lst.Add(this.dvcIPAddress);

            foreach (Interface inp in this.Interfaces)
            {
                foreach (IPAddress ip in inp.IPAddresses)
                {
                    if (!lst.Contains(ip.ipIPAddress))
                        lst.Add(ip.ipIPAddress);
                }
            }

            return lst;
        }

        /// <summary>
        /// return the boot image for this device
        /// </summary>
        public string GetBootImage(ITerminal connection, List<VendorCommandingParsing> commanding)
        {
            Device d = connection.CurrentDevice;
            // Needs a detected Vendor, normally set by Login, because both definition lists are
            // chosen by vendor.
            if (Vendor == null)
                throw new Exception(Global.GetErrorMessage("nm1001"));

            List<VendorCommandingParsing> commanddefs = commanding.GetCommandDefs("Command_GetImageName", Vendor);
            List<VendorCommandingParsing> parses = commanding.GetCommandDefs("Parse_ImageName", Vendor);

            // Each command is sent in turn and its output tested against every Parse_ImageName
            // regex. The first non-empty whole match is returned (Value, not a capture group), so
            // later commands are never sent once a name is found. An empty string means nothing
            // matched.
            foreach (VendorCommandingParsing commanddef in commanddefs)
            {
                string output = connection.Send(commanddef.vcpCommand);
                foreach (VendorCommandingParsing parse in parses)
                {
                    string imagename = Regex.Match(output, parse.vcpRegex, RegexOptions.IgnoreCase).Value;
                    if (!String.IsNullOrEmpty(imagename))
                        return imagename;
                }
            }

            return "";
        }

        /// <summary>
        /// Issues commands to a device to copy a file to another location for the purpose of a later transfer to another device
        /// </summary>
        /// <param name="connection">The device connection used to send the copy commands</param>
        /// <param name="commanding">A collection of defined commands used to build the copy command</param>
        /// <param name="transferMethod">The method used to transfer</param>
        /// <param name="sourceFilename">Local filename to transfer</param>
        /// <param name="destinationHost">Destination TFTP/FTP host</param>
        /// <param name="destinationFilename">Destination TFTP/FTP filename</param>
        public void CopyFileFromDevice(ITerminal connection, List<VendorCommandingParsing> commanding, FileTransferMethod transferMethod, string sourceFilename, string destinationHost, string destinationFilename, string username = "", string password = "")
        {
            Device d = connection.CurrentDevice;
            if (Vendor == null)
                throw new Exception(Global.GetErrorMessage("nm1001"));

            //Get Transfer Method Commands
            VendorCommandingParsing commanddef = commanding.GetCommandDef(String.Format("Command_CopyFromDevice_{0}", transferMethod), Vendor, true);
            // The definition name is built from the transfer method's enum name appended to
            // Command_CopyFromDevice_; with no such definition for this vendor the copy fails.
            if (commanddef == null)
                throw new Exception(Global.GetErrorMessage("nm1002", transferMethod.ToString(), Vendor.venName));

            // vcpCommand must hold exactly three comma-separated templates: index 0 for no
            // credentials, 1 for a username without a password, 2 for a username with a password.
            // Because the split is on commas, no template can contain a comma itself.
            string[] commands = commanddef.vcpCommand.Split(',');
            if (commands.Length != 3)
                throw new Exception(Global.GetErrorMessage("nm1003", transferMethod.ToString(), Vendor.venName));

            // Template 0 is used whenever the username is empty, even if a password was given; a
            // username alone picks 1 and both pick 2. A chosen template that is blank after
            // trimming is rejected just below.
            string command = commands[0].Trim();
            if (!String.IsNullOrEmpty(username) && String.IsNullOrEmpty(password))
                command = commands[1].Trim();
            else if (!String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(password))
                command = commands[2].Trim();

            if (String.IsNullOrEmpty(command))
                throw new Exception(Global.GetErrorMessage("nm1004", Vendor.venName));

            //Format Command
            command = string.Format(command, sourceFilename, destinationHost, destinationFilename, username, password);

            // The command sent here was filled by string.Format with {0} source filename, {1}
            // destination host, {2} destination filename, {3} username and {4} password. A
            // template may leave any of them out, but a literal brace in it makes string.Format
            // throw.
            Console.WriteLine(connection.Send(command));

            //Answer any confirmation prompts
            int confirmations = 0;
            // While the terminal reports a CONFIRM prompt, a bare CRLF accepts it. Status is
            // checked before the counter, and the counter is compared before it is incremented, so
            // at most five answers are sent.
            while (connection.Status == TerminalStatus.CONFIRM && confirmations++ < 5)
                Console.WriteLine(connection.Send("\r\n"));

            // The log names the address of the terminal's current device, d, not a column of this
            // instance.
            connection.Log(string.Format("Transferred file {0} to host {1} using {2} to server {3}.", sourceFilename, d.dvcIPAddress, transferMethod, destinationHost));
        }

        public void CopyFileToDevice(ITerminal connection, FileTransferMethod transferMethod, string source, string username = "", string password = "")
        {
           
        }

        /// <summary>
        /// Issues commands to a device including authentication to a device (if needed), to modify the terminal length setting,
        /// and then provides vendor specific commands to enable the device.  This command will also update the terminal status.
        /// </summary>
        /// <param name="connection">The device connection to use to parse the hostname</param>
        /// <param name="vendors">A collection of defined vendors used to detect the vendor</param>
        /// <param name="commanding">A collection of defined commands used to parse the device hostname</param>
        /// <returns></returns>
        public void Login(ITerminal connection, List<Vendor> vendors, List<VendorCommandingParsing> commanding)
        {
            // d is the terminal's current device: credentials, hostname, vendor and parsed version
            // data are read from and written to it, not to this instance. connection.Status is
            // read again after every Send, and each branch below depends on the state the previous
            // send left.
            Device d = connection.CurrentDevice;

            connection.Log("Authenticating");
            DeviceCredential credential;
            // Username prompt: send the AAA login from GetUserLogin, and its password only if a
            // password prompt follows. Any state other than user or enable mode marks that
            // credential's attempt as failed and aborts the login.
            if (connection.Status == TerminalStatus.USERNAME)
            {
                credential = d.GetUserLogin();
                if (credential == null)
                    throw new Exception(Global.GetErrorMessage("nm1005"));

                connection.Send(credential.Credential.crdUsername);
                if (connection.Status == TerminalStatus.PASSWORD)
                    connection.Send(credential.Credential.crdPassword);

                if (connection.Status != TerminalStatus.USERMODE && connection.Status != TerminalStatus.ENABLEMODE)
                {
                    credential.UpdateAttempt(false);
                    throw new Exception(Global.GetErrorMessage("nm1006", credential.Credential.crdUsername));
                }

                d.GetUserLogin().UpdateAttempt(true);
            }

            // An intermediate prompt reported as CTRLY is answered with U+0019, the Ctrl+Y control
            // character, and one reported as SHIFTC with the letter c. Each is answered at most
            // once, in this order, before the password check below.
            if (connection.Status == TerminalStatus.CTRLY)
            {
                connection.Send("\u0019");
            }

            if (connection.Status == TerminalStatus.SHIFTC)
            {
                connection.Send("c");
            }

            // Password-only prompt: GetVTYPassword prefers a VTY credential and falls back to the
            // AAA login. A failure aborts here only when the credential's type name is
            // VTYPassword; with any other type the method carries on, and the final enable-mode
            // checks decide.
            if (connection.Status == TerminalStatus.PASSWORD)
            {
                credential = d.GetVTYPassword();
                connection.Send(d.GetVTYPassword().Credential.crdPassword);

                if (connection.Status != TerminalStatus.USERMODE && connection.Status != TerminalStatus.ENABLEMODE && credential.Credential.CredentialType.crtName == "VTYPassword")
                {
                    credential.UpdateAttempt(false);
                    throw new Exception(Global.GetErrorMessage("nm1007"));
                }
            }

            // Every terminal-length command is sent and the hostname is parsed again from each
            // output, so only the prompt after the last command counts, even when it yields
            // nothing. Before a vendor is known CommandTermLen0 returns one generic command.
            string hostname = "";
            foreach (string cmd in d.CommandTermLen0(commanding))
            {
                hostname = d.ParsePromptHostname(connection.Send(cmd));
            }

            //If the device has no hostname yet, use the one parsed from the prompt
            if (!String.IsNullOrEmpty(hostname) && String.IsNullOrEmpty(d.dvcHostname))
                d.dvcHostname = hostname;

            if (d.Vendor == null)
                connection.Log("Detecting vendor");
            else
                connection.Log("Updating device data");

            string output;
            // Vendor-detect commands are taken from every vendor's definitions, ordered by vcpID,
            // and sent one at a time. The loop stops at the first output ParseVendor recognises;
            // an unrecognised output waits 400 ms before the next command. If none is recognised
            // and no vendor was set before, the login fails below.
            foreach (string cmd in commanding.Where(x => x.vcpName == "Command_VendorDetect").OrderBy(x => x.vcpID).Select(z => z.vcpCommand).ToList())
            {
                output = connection.Send(cmd);
                Vendor vendor = NetworkManagement.Vendor.ParseVendor(output, commanding);
                if (vendor != null)
                {
                    // Once found, the vendor's show-version commands are sent and their outputs
                    // appended to the detect output, so ParseShowVersion sees both texts and may
                    // overwrite hostname, OS, model, serial and image fields on d.
                    d.Vendor = vendor;

                    //Send any associated authenticated vendor commands
                    foreach (string vendorcmd in d.CommandShowVersion(commanding))
                        output += "\n" + connection.Send(vendorcmd);

                    d.ParseShowVersion(output, commanding);
                    connection.Log("Vendor detected: " + vendor.venName);
                    break;
                }
                else
                    System.Threading.Thread.Sleep(400);
            }

            //If vendor is still blank at this point disconnect with a fatal error.
            if (d.Vendor == null)
                throw new Exception(Global.GetErrorMessage("nm1001"));

            // Only a session that landed in user mode goes through enable-mode entry; one already
            // in enable mode skips to the final check.
            if (connection.Status == TerminalStatus.USERMODE)
            {
                connection.Log("Entering enable mode");

                // Each pass sends the vendor's enable command if still in user mode, then answers
                // a password prompt with GetEnablePassword (falling back to the AAA login) or a
                // username prompt with the AAA login and its password. A wrong answer only marks
                // the credential as failed and the loop retries. The counter allows three passes:
                // the fourth increment exceeds 3 and breaks.
                int x = 0;
                do
                {
                    if (++x > 3)
                        break;


                    if (connection.Status == TerminalStatus.USERMODE)
                        connection.Send(d.CommandEnableMode(commanding));

                    if (connection.Status == TerminalStatus.PASSWORD)
                    {
                        credential = d.GetEnablePassword();
                        if (credential == null)
                            throw new Exception(Global.GetErrorMessage("nm1008"));

                        connection.Send(credential.Credential.crdPassword);

                        if (connection.Status != TerminalStatus.ENABLEMODE)
                            credential.UpdateAttempt(false);
                    }
                    else if (connection.Status == TerminalStatus.USERNAME)
                    {
                        credential = d.GetUserLogin();
                        if (credential == null)
                            throw new Exception(Global.GetErrorMessage("nm1009"));

                        connection.Send(credential.Credential.crdUsername);

                        if (connection.Status == TerminalStatus.PASSWORD)
                            connection.Send(credential.Credential.crdPassword);

                        if (connection.Status != TerminalStatus.ENABLEMODE)
                            credential.UpdateAttempt(false);
                    }
                } while (connection.Status != TerminalStatus.ENABLEMODE);

                // Three passes without reaching enable mode are fatal.
                if (connection.Status != TerminalStatus.ENABLEMODE)
                    throw new Exception(Global.GetErrorMessage("nm1010"));

            }

            // Catches every other ending state, such as a session that was never in user mode and
            // sits at an unknown prompt; only enable mode counts as a successful login.
            if (connection.Status != TerminalStatus.ENABLEMODE)
                throw new Exception(Global.GetErrorMessage("nm1011"));
        }

        /// <summary>
        /// When only SNMP is configured on a device.  This function will detect
        /// the vendor and then detect other features so that the Vendor field is not accessed
        /// in the other methods.
        /// </summary>
        /// <param name="vendors"></param>
        /// <param name="commanding"></param>
        /// <returns></returns>
        public void UpdateSNMP(List<Vendor> vendors, List<VendorCommandingParsing> commanding)
        {
            SNMPAgent snmp = new SNMPAgent();

            // Unlike Login, this works on this instance directly, with a new SNMPAgent. The first
            // Command_SNMP_VendorDetect definition of any vendor gives what SNMPGet requests, and
            // an empty answer ends the call.
            VendorCommandingParsing commanddef = commanding.FirstOrDefault(x => x.vcpName == "Command_SNMP_VendorDetect");
            if (commanddef == null)
                throw new Exception("SNMP discovery commanding missing.");

            string response = snmp.SNMPGet(this, commanddef.vcpCommand);
            if (string.IsNullOrEmpty(response))
                throw new Exception("Invalid SNMP response.");

            // When the response matches no vendor, an already assigned Vendor is kept, so the
            // method fails only if the device had none before.
            Vendor vendor = NetworkManagement.Vendor.ParseVendorSNMP(response, commanding);
            if (vendor != null)
                this.Vendor = vendor;

            if (this.Vendor != null)
            {
                //Send any associated authenticated vendor commands
                var vendorcmds = commanding.GetCommandDefs("Command_SNMP_ShowVersion", this.Vendor).Select(x => x.vcpCommand);
                // All show-version requests for this vendor go in one SNMPGet call and the answer
                // is appended after a newline, giving the parsers one combined text as on the
                // terminal path.
                if (vendorcmds.Any())
                    response += "\n" + snmp.SNMPGet(this, vendorcmds.ToArray());

                // Uses the _SNMP parse definitions and upper-cases the model as ParseShowVersion
                // does; hostname and boot image are not parsed on this path.
                dvcOS = GetVendorCommands("ParseOS_SNMP", commanding).Parse(response);
                dvcModel = GetVendorCommands("ParseModel_SNMP", commanding).Parse(response).ToUpper();
                dvcSerialNumber = GetVendorCommands("ParseSerialNumber_SNMP", commanding).Parse(response);
            }
            else
                throw new Exception("Unable to detect vendor via SNMP");
        }

        /// <summary>
        /// When only SNMP is configured on a device.  This function will detect
        /// all known interface IPs accordingly via SNMP.
        /// </summary>
        /// <param name="vendors"></param>
        /// <param name="commanding"></param>
        /// <returns></returns>
        public List<Interface> GetInterfacesSNMP(List<Vendor> vendors, List<VendorCommandingParsing> commanding)
        {
            try
            {
                List<Interface> lst = new List<Interface>();
                if (this.Vendor == null)
                    throw new Exception(Global.GetErrorMessage("nm1001"));

                // All addresses found by SNMP go into one synthetic Interface with a fixed name,
                // so on success the returned list holds exactly one entry, possibly with no
                // addresses.
                Interface inf = new Interface() { intName = "SNMPDetected IPs" };

                SNMPAgent snmp = new SNMPAgent();
                var defs = commanding.GetCommandDefs("Command_IPAddresses_SNMP", this.Vendor);
                foreach (VendorCommandingParsing def in defs)
                {
                    // Each row returned by the walk is parsed with the definition that produced
                    // it. Empty results and addresses already collected are skipped, so an IP
                    // reported by two definitions appears once.
                    foreach (string attr in snmp.SNMPWalkAggregate(this, def.vcpCommand))
                    {
                        string ip = def.Parse(attr);
                        if (!String.IsNullOrEmpty(ip) && !inf.IPAddresses.Any(x => x.ipIPAddress == ip))
                            inf.IPAddresses.Add(new IPAddress() { ipIPAddress = ip, ipID = Guid.NewGuid() });
                    }
                }
                lst.Add(inf);

                return lst;
            }
            catch (Exception ex)
            {
                // Every failure, the missing-vendor check included, is rethrown as a new exception
                // with the nm1070 message holding only the inner message text; the original type
                // and stack trace are dropped.
                throw new Exception(Global.GetErrorMessage("nm1070", ex.Message));
            }
        }


        /// <summary>
        /// Issues commands to a device including to parse the device interface names and associated IPs from a device
        /// </summary>
        /// <param name="connection">The device connection to use to parse the hostname</param>
        /// <param name="vendors">A collection of defined vendors used to detect the vendor</param>
        /// <param name="commanding">A collection of defined commands used to parse the device hostname</param>
        /// <returns></returns>
        public List<Interface> GetInterfaces(ITerminal connection, List<Vendor> vendors, List<VendorCommandingParsing> commanding)
        {
            try
            {
                List<Interface> ifaces = new List<Interface>();
                if (this.Vendor == null)
                    throw new Exception(Global.GetErrorMessage("nm1001"));

                // Four definitions are needed: the commands to send, one regex that cuts the
                // output into entries, and two regexes whose vcpCaptureGroup groups give the
                // address and the interface name inside each entry.
                List<VendorCommandingParsing> defs = commanding.GetCommandDefs("Command_ActiveIPInterfaces", Vendor);
                VendorCommandingParsing parseint = commanding.GetCommandDef("ParseIPIntEntry", Vendor, true);
                VendorCommandingParsing parseip = commanding.GetCommandDef("ParseIPIntIP", Vendor, true);
                VendorCommandingParsing parseinterface = commanding.GetCommandDef("ParseIPIntInterface", Vendor, true);

                // The outputs of all commands are joined with newlines and parsed as one text.
                StringBuilder sb = new StringBuilder();
                foreach (VendorCommandingParsing p in defs)
                    sb.Append(connection.Send(p.vcpCommand)).Append("\n");

                foreach (Match m in Regex.Matches(sb.ToString(), parseint.vcpRegex, RegexOptions.IgnoreCase))
                {
                    string address = Regex.Match(m.Value, parseip.vcpRegex, RegexOptions.IgnoreCase).Groups[parseip.vcpCaptureGroup].Value;
                    string iname = Regex.Match(m.Value, parseinterface.vcpRegex, RegexOptions.IgnoreCase).Groups[parseinterface.vcpCaptureGroup].Value;

                    // An entry is kept only when both address and name were found. Each kept entry
                    // becomes its own Interface with one IPAddress and fresh Guids, so two entries
                    // naming the same interface produce two Interface objects.
                    if (!String.IsNullOrEmpty(address) && !String.IsNullOrEmpty(iname))
                    {
                        Interface i = new Interface();
                        i.intID = Guid.NewGuid();
                        i.intName = iname;
                        IPAddress ip = new IPAddress();
                        ip.ipID = Guid.NewGuid();
                        ip.ipIPAddress = address;
                        i.IPAddresses.Add(ip);

                        ifaces.Add(i);
                    }
                }

                return ifaces;
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the nm1012 message holding only the inner message
                // text.
                throw new Exception(Global.GetErrorMessage("nm1012", ex.Message));
            }
        }
   
        /// <summary>
        /// Issues commands to a device via SNMP to parse the device neighbor names, interfaces and associated IPs
        /// </summary>
        /// <param name="vendors">A collection of defined vendors used to detect the vendor</param>
        /// <param name="commanding">A collection of defined commands used to parse the neighbors</param>
        /// <returns></returns>
        public List<Neighbor> GetNeighborsSNMP(List<Vendor> vendors, List<VendorCommandingParsing> commanding)
        {
            try
            {
                List<Neighbor> neighbors = new List<Neighbor>();
                SNMPAgent snmp = new SNMPAgent();

                if (this.Vendor == null)
                    throw new Exception(Global.GetErrorMessage("nm1001"));

                // NeighborFilterHostname definitions are taken from every vendor. A neighbor whose
                // name the filter parses to a non-empty value is excluded; no filter, or an empty
                // name, keeps it.
                var namefilter = commanding.Where(x => x.vcpName == "NeighborFilterHostname");

                foreach (VendorCommandingParsing def in commanding.GetCommandDefs("ParseCommands_AuxNeighbors_SNMP", this.Vendor))
                {
                    // Each command field holds six comma-separated values: [0] the
                    // discovery-method label stored on the neighbor, [1] the SNMP table walked,
                    // and [2] to [5] the names of parse definitions for remote IP, remote name,
                    // remote interface and local interface. Only [2] to [5] are trimmed.
                    string[] commands = def.vcpCommand.Split(',');
                    if (commands.Length != 6)
                        throw new Exception("SNMP Neighbor Definition must have 6 comma seperated values in the command field.");


                    foreach (string attr in snmp.SNMPWalkAggregate(this, commands[1]))
                    {

                        // One Neighbor is built for each walked row, and all four values are
                        // parsed from that same row text.
                        Neighbor nb = new Neighbor();
                        nb.neiID = Guid.NewGuid();
                        nb.neiRemoteIP = commanding.GetCommandDefs(commands[2].Trim(), this.Vendor).Parse(attr);
                        nb.neiRemoteName = commanding.GetCommandDefs(commands[3].Trim(), this.Vendor).Parse(attr);
                        nb.neiRemoteInterface = commanding.GetCommandDefs(commands[4].Trim(), this.Vendor).Parse(attr);
                        nb.neiLocalInterface = commanding.GetCommandDefs(commands[5].Trim(), this.Vendor).Parse(attr);
                        nb.neiDiscoveryMethod = commands[0];

                        if (String.IsNullOrEmpty(nb.neiRemoteName) || !namefilter.Any() || String.IsNullOrEmpty(namefilter.Parse(nb.neiRemoteName)))
                        {
                            //Does this neighbor already exist 
                            Neighbor existing = neighbors.FirstOrDefault(x => x.neiRemoteName == nb.neiRemoteName);
                            if (existing != null)
                            {
                                if (String.IsNullOrEmpty(existing.neiRemoteInterface))
                                    existing.neiRemoteInterface = nb.neiRemoteInterface;

                                if (String.IsNullOrEmpty(existing.neiLocalInterface))
                                    existing.neiLocalInterface = nb.neiLocalInterface;
                            }
                            else if (!String.IsNullOrEmpty(nb.neiRemoteIP))
                                neighbors.Add(nb);
                        }
                    }
                }
                return neighbors;
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the nm1070 message holding only the inner message
                // text.
                throw new Exception(Global.GetErrorMessage("nm1070", ex.Message));
            }
        }


        /// <summary>
        /// Issues commands to a device to parse the device neighbor names and associated IPs (if CDP is configured)
        /// </summary>
        /// <param name="connection">The device connection to use to parse the hostname</param>
        /// <param name="vendors">A collection of defined vendors used to detect the vendor</param>
        /// <param name="commanding">A collection of defined commands used to parse the device hostname</param>
        /// <returns></returns>
        public List<Neighbor> GetNeighbors(ITerminal connection, List<Vendor> vendors, List<VendorCommandingParsing> commanding)
        {
            try
            {
                List<Neighbor> neighbors = new List<Neighbor>();
                if (this.Vendor == null)
                    throw new Exception(Global.GetErrorMessage("nm1001"));

                // The first four definitions are requested with true and the last three with
                // false; the code null-checks only those three, treating local and remote
                // interface and capabilities as optional.
                VendorCommandingParsing parsecdp = commanding.GetCommandDef("ParseShowCDP", this.Vendor, true);
                VendorCommandingParsing parsentry = commanding.GetCommandDef("ParseCDPEntry", this.Vendor, true);
                VendorCommandingParsing parseip = commanding.GetCommandDef("ParseCDPIP", this.Vendor, true);
                VendorCommandingParsing parsehostname = commanding.GetCommandDef("ParseCDPHostname", this.Vendor, true);
                VendorCommandingParsing parselocalint = commanding.GetCommandDef("ParseCDPLocalInt", this.Vendor, false);
                VendorCommandingParsing parseremoteint = commanding.GetCommandDef("ParseCDPRemoteInt", this.Vendor, false);
                VendorCommandingParsing parsecaps = commanding.GetCommandDef("ParseCDPCapabilities", this.Vendor, false);
                var namefilter = commanding.Where(x => x.vcpName == "NeighborFilterHostname");

                VendorCommandingParsing def = commanding.GetCommandDef("Command_Neighbors", Vendor, true);
                string output = connection.Send(def.vcpCommand);

                // The neighbor output is first narrowed to the block matched by ParseShowCDP; if
                // that match is empty, no neighbors are returned, even when entries appear
                // elsewhere in the output.
                string shwcdpoutput = Regex.Match(output, parsecdp.vcpRegex, RegexOptions.IgnoreCase).Value;
                if (!String.IsNullOrEmpty(shwcdpoutput))
                {
                    // Each ParseCDPEntry match is one neighbor; IP and hostname come from the
                    // groups named by vcpCaptureGroup. Entries without an IP are dropped and the
                    // hostname filter works as in GetNeighborsSNMP, but no merging happens, so
                    // repeated entries give repeated neighbors labelled CDP.
                    foreach (Match m in Regex.Matches(shwcdpoutput, parsentry.vcpRegex, RegexOptions.IgnoreCase))
                    {
                        string ip = Regex.Match(m.Value, parseip.vcpRegex, RegexOptions.IgnoreCase).Groups[parseip.vcpCaptureGroup].Value;
                        string hostname = Regex.Match(m.Value, parsehostname.vcpRegex, RegexOptions.IgnoreCase).Groups[parsehostname.vcpCaptureGroup].Value;

                        if (!namefilter.Any() || String.IsNullOrEmpty(hostname) || String.IsNullOrEmpty(namefilter.Parse(hostname)))
                        {
                            if (!String.IsNullOrEmpty(ip))
                            {
                                Neighbor n = new Neighbor();
                                n.neiID = Guid.NewGuid();
                                n.neiRemoteIP = ip;
                                n.neiRemoteName = hostname;
                                n.neiDiscoveryMethod = "CDP";
                                // Interfaces are set only when both parsers exist, so a neighbor
                                // never gets one side without the other.
                                if (parselocalint != null && parseremoteint != null)
                                {
                                    n.neiLocalInterface = parselocalint.Parse(m.Value);
                                    n.neiRemoteInterface = parseremoteint.Parse(m.Value);
                                }
                                if (parsecaps != null)
                                    n.neiCapabilities = parsecaps.Parse(m.Value);

                                neighbors.Add(n);
                            }
                        }
                    }
                }

                return neighbors;
            }
            catch (Exception ex)
            {
                // Every failure is rethrown with the nm1013 message holding only the inner message
                // text.
                throw new Exception(Global.GetErrorMessage("nm1013", ex.Message));
            }
        }
        /// <summary>
        /// Issues additional neighbor commands to a device additional neighbors(if configured)
        /// </summary>
        /// <param name="connection">The device connection to use to parse the hostname</param>
        /// <param name="vendors">A collection of defined vendors used to detect the vendor</param>
        /// <param name="commanding">A collection of defined commands used to parse the device hostname</param>
        /// <returns></returns>
        public List<Neighbor> GetAuxilaryNeighbors(ITerminal connection, List<Vendor> vendors, List<VendorCommandingParsing> commanding)
        {
            try
            {
                List<Neighbor> neighbors = new List<Neighbor>();
                if (this.Vendor == null)
                    throw new Exception(Global.GetErrorMessage("nm1001"));

                var namefilter = commanding.Where(x => x.vcpName == "NeighborFilterHostname");

                // Definitions are selected by this vendor's ID directly. Each command field lists
                // six untrimmed values, so a space after a comma becomes part of the name looked
                // up: [0] method label, [1] the definition whose command is sent, [2] the block
                // regex, [3] the entry regex, [4] the IP regex and [5] the hostname regex.
                foreach (VendorCommandingParsing def in commanding.Where(x => x.vcpVendorID == Vendor.venID && x.vcpName == "ParseCommands_AuxNeighbors"))
                {
                    string[] commands = def.vcpCommand.Split(',');
                    if (commands.Length != 6)
                        throw new Exception("Auxilary Neighbor Definition must have 6 comma seperated command names.");

                    VendorCommandingParsing parseaux = commanding.GetCommandDef(commands[2], Vendor, true);
                    VendorCommandingParsing parseaentry = commanding.GetCommandDef(commands[3], Vendor, true);
                    VendorCommandingParsing parseip = commanding.GetCommandDef(commands[4], Vendor, true);
                    VendorCommandingParsing parsehostname = commanding.GetCommandDef(commands[5], Vendor, true);

                    //Send Neighbor Discovery Command
                    VendorCommandingParsing sendcmd = commanding.GetCommandDef(commands[1], Vendor, true);
                    // Each definition sends its own command, so every definition costs one round
                    // trip to the device.
                    string output = connection.Send(sendcmd.vcpCommand);

                    string shwauxoutput = Regex.Match(output, parseaux.vcpRegex, RegexOptions.IgnoreCase).Value;
                    if (!String.IsNullOrEmpty(shwauxoutput))
                    {
                        foreach (Match m in Regex.Matches(shwauxoutput, parseaentry.vcpRegex, RegexOptions.IgnoreCase))
                        {
                            string ip = Regex.Match(m.Value, parseip.vcpRegex, RegexOptions.IgnoreCase).Groups[parseip.vcpCaptureGroup].Value;
                            string hostname = "";
                            // An empty hostname regex is allowed and leaves the hostname empty;
                            // such neighbors bypass the name filter and are kept whenever an IP is
                            // found.
                            if (!String.IsNullOrEmpty(parsehostname.vcpRegex))
                                hostname = Regex.Match(m.Value, parsehostname.vcpRegex, RegexOptions.IgnoreCase).Groups[parsehostname.vcpCaptureGroup].Value;

                            if (String.IsNullOrEmpty(hostname) || !namefilter.Any() || String.IsNullOrEmpty(namefilter.Parse(hostname)))
                            {
                                if (!String.IsNullOrEmpty(ip))
                                {
                                    Neighbor n = new Neighbor();
                                    n.neiID = Guid.NewGuid();
                                    n.neiRemoteIP = ip;
                                    n.neiRemoteName = hostname;
                                    n.neiDiscoveryMethod = commands[0];
                                    neighbors.Add(n);
                                }
                            }
                        }
                    }
                }

                return neighbors;
            }
            catch (Exception ex)
            {
                // Every failure, including a definition with the wrong number of fields, is
                // rethrown with the nm1015 message holding only the inner message text.
                throw new Exception(Global.GetErrorMessage("nm1015", ex.Message));
            }
        }

        /// <summary>
        /// Return the vendor specific command to enable
        /// </summary>
        /// <param name="commanding">A collection of defined commands used to parse the device hostname</param>
        /// <returns></returns>
        public string CommandEnableMode(List<VendorCommandingParsing> commanding)
        {
            if (this.Vendor == null)
                throw new Exception(Global.GetErrorMessage("nm1001"));

            // Returns the first matching definition's command text unsplit, unlike
            // CommandShowVersion and CommandTermLen0, which split on commas.
            VendorCommandingParsing cmd = commanding.FirstOrDefault(x => x.vcpVendorID == this.Vendor.venID && x.vcpName == "Command_EnterEnableMode");
            if (cmd == null)
                throw new Exception(Global.GetErrorMessage("nm1016"));

            else
                return cmd.vcpCommand;
        }
        /// <summary>
        /// Reset the fail attempt on all associated credentials for this device
        /// </summary>
        public void ResetCredentialAttempts()
        {
            // Clearing SessionFailedAttempts makes every credential eligible again, since
            // GetCredential passes over any credential with a non-zero count.
            foreach (DeviceCredential dc in this.DeviceCredentials)
                dc.SessionFailedAttempts = 0;
        }

        /// <summary>
        /// Get the device credential for they specified credential use 
        /// </summary>
        /// <param name="credentialType"></param>
        /// <returns></returns>
        public DeviceCredential GetCredential(CredentialUse credentialType)
        {
            // Credentials are filtered by the type Guid for the requested use and tried in
            // descending dcSuccessful order; the first with no failed attempts this session is
            // returned. Null means none is left, and Login treats a null AAA login as fatal.
            Guid ctid = CredentialType.GetCredentialTypeID(credentialType);

            var creds = this.DeviceCredentials.Where(x => x.Credential.crdTypeID == ctid);

            Console.WriteLine(_dvcHostname);
            foreach (DeviceCredential dc in creds.OrderByDescending(x => x.dcSuccessful))
            {
                Console.WriteLine("cred {0}", dvcHostname);
                if (dc.SessionFailedAttempts == 0)
                    return dc;
            }

            return null;
        }

        /// <summary>
        /// Return the user login credential
        /// </summary>
        /// <returns></returns>
        public DeviceCredential GetUserLogin()
        {
            return GetCredential(CredentialUse.AAA);
        }
        /// <summary>
        /// Return the vty password or related user login credential if no vty passwords are available
        /// </summary>
        /// <returns></returns>
        public DeviceCredential GetVTYPassword()
        {
            // Falls back to the AAA login when no VTY credential is left, so the result is null
            // only when neither kind is available.
            DeviceCredential credential = GetCredential(CredentialUse.VTY);
            if (credential == null)
                return GetUserLogin();
            else
                return credential;

        }
        /// <summary>
        /// Return the enable password or related user login credential if no enable passwords are available
        /// </summary>
        /// <returns></returns>
        public DeviceCredential GetEnablePassword()
        {
            // Same fallback as GetVTYPassword: the AAA login is used when no enable credential is
            // left, and null means neither is available.
            DeviceCredential credential = GetCredential(CredentialUse.ENABLE);
            if (credential == null)
                return GetUserLogin();
            else
                return credential;

        }
        /// <summary>
        /// Return the show version authenicted commands
        /// </summary>
        /// <returns></returns>
        public string[] CommandShowVersion(List<VendorCommandingParsing> commanding)
        {
            // Unlike CommandTermLen0, a missing vendor throws here, while a missing definition
            // only means there are no extra commands. The text is split on commas without
            // trimming.
            Vendor v = this.Vendor;
            if (v == null)
                throw new Exception(Global.GetErrorMessage("nm1017"));

            VendorCommandingParsing cmd = commanding.FirstOrDefault(x => x.vcpVendorID == v.venID && x.vcpName == "Command_ShowVersion");
            if (cmd == null)
                return new string[0];

            return cmd.vcpCommand.Split(',');
        }

        /// <summary>
        /// Return the commands required to set the terminal length
        /// </summary>
        /// <param name="commanding"></param>
        /// <returns></returns>
        public string[] CommandTermLen0(List<VendorCommandingParsing> commanding)
        {
            // Before vendor detection a single generic command is returned; once a vendor is known
            // its own definition is required and a missing one throws.
            Vendor v = this.Vendor;
            if (v == null)
                return new string[] { "term len 0" };

            VendorCommandingParsing cmd = commanding.FirstOrDefault(x => x.vcpVendorID == v.venID && x.vcpName == "Command_TermLen0");
            if (cmd == null)
                throw new Exception(Global.GetErrorMessage("nm1018", v.venName));

            return cmd.vcpCommand.Split(',');
        }

        /// <summary>
        /// Parse the hostname from the devices prompt.  This allows
        /// you to detect the hostname without having to issue a show running config.
        /// </summary>
        /// <param name="output">The output to parse</param>
        /// <returns></returns>
        public string ParsePromptHostname(string output)
        {
            // Group 2 is a run of characters other than >, # and whitespace that ends in # or > at
            // the very start of the output or right after a CR or LF; the first such prompt wins.
            // For "show clock\r\nedge-sw1#" it returns edge-sw1, and output with no such prompt
            // gives an empty string.
            return Regex.Match(output, @"(^|[\r\n])([^>#\s]+)[#>]").Groups[2].Value;
        }

        /// <summary>
        /// Return commands defined for a specific vendor 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="commanding"></param>
        /// <returns></returns>
        public List<VendorCommandingParsing> GetVendorCommands(string name, List<VendorCommandingParsing> commanding)
        {
            if (this.Vendor == null)
                throw new Exception(Global.GetErrorMessage("nm1019"));

            // Returns every definition with this name for this vendor in list order, possibly an
            // empty list.
            IEnumerable<VendorCommandingParsing> cmds = commanding.Where(x => x.vcpVendorID == Vendor.venID && x.vcpName == name);
            if (cmds == null)
                throw new Exception(Global.GetErrorMessage("nm1020", name, this.Vendor.venName));

            return cmds.ToList();
        }
        /// <summary>
        /// Parse the device show version output looking for hostname, os, model, and serial number
        /// </summary>
        /// <param name="showversionoutput"></param>
        /// <returns></returns>
        public void ParseShowVersion(string showversionoutput, List<VendorCommandingParsing> commanding)
        {
            // OS, model and serial are overwritten on every call with whatever the parse yields,
            // and the model is upper-cased; the hostname changes only when the parse is non-empty,
            // so a device keeps its last known name.
            dvcOS = GetVendorCommands("ParseOS", commanding).Parse(showversionoutput);
            dvcModel = GetVendorCommands("ParseModel", commanding).Parse(showversionoutput).ToUpper();
            dvcSerialNumber = GetVendorCommands("ParseSerialNumber", commanding).Parse(showversionoutput);

            string hostname = GetVendorCommands("ParseHostnameShowVersion", commanding).Parse(showversionoutput);
            if (!String.IsNullOrEmpty(hostname))
                dvcHostname = hostname;

            // The image rule is found through the dvcVendorID column, not Vendor.venID; without a
            // rule the image fields stay untouched.
            VendorCommandingParsing p = commanding.FirstOrDefault(x => x.vcpVendorID == dvcVendorID && x.vcpName == "Parse_ImageName");
            if (p == null)
                return;

            string image = p.Parse(showversionoutput);

            //Parse Image Name and Location
            string[] parts = image.Split(new char[] { '/', '\\', ':' });

            // The split is on slash, backslash and colon: flash:/ios/img.bin gives flash, an empty
            // part, ios and img.bin, so the name is img.bin. A change from a previously stored
            // non-empty name resets dvcMalImageState to 0; a first name leaves it alone.
            if (!string.IsNullOrEmpty(dvcImageName) && dvcImageName != parts[parts.Length - 1])
                dvcMalImageState = 0;

            dvcImageName = parts[parts.Length - 1];
            // The location is the text in front of the name, trailing separator included,
            // flash:/ios/ in the example above; an image without separators gives an empty
            // location.
            dvcImageLocation = image.Substring(0, image.Length - dvcImageName.Length);
        }

        /// <summary>
        /// Parse valid commands from the device for commonly found commands.  
        /// This command is used to parse commands during a login process.
        /// </summary>
        /// <param name="commanding">A collection of defined commands used to parse the device hostname</param>
        /// <param name="vendors">A collection of defined vendors used to detect the vendor</param>
        /// <param name="output">The device output to parse</param>
        /// <returns></returns>
        public TerminalStatus GetPrompt(List<VendorCommandingParsing> commanding, List<Vendor> vendors, string output)
        {
            // Before detection the vendor falls back to the entry with a fixed name in the vendors
            // list; if that is missing too, the call fails at once.
            Vendor v = this.Vendor;
            if (v == null)
                v = vendors.FirstOrDefault(x => x.venName == "Cisco_IOS");

            if (v == null)
                throw new Exception(Global.GetErrorMessage("nm1021"));

            try
            {
                VendorCommandingParsing parsecmd = commanding.GetCommandDef("ParsePrompt", v, true);
                // The ParsePrompt regex is matched case-sensitively and its capture group
                // lower-cased. Each Prompt definition is then tried case-insensitively in order,
                // and the first match maps vcpValue, upper-cased, onto a TerminalStatus member by
                // name: a value of enablemode gives ENABLEMODE.
                string prompt = Regex.Match(output, parsecmd.vcpRegex).Groups[parsecmd.vcpCaptureGroup].Value.ToLower();

                foreach (VendorCommandingParsing def in commanding.GetCommandDefs("Prompt", v))
                {
                    if (Regex.IsMatch(prompt, def.vcpRegex, RegexOptions.IgnoreCase))
                    {
                        return (TerminalStatus)Enum.Parse(typeof(TerminalStatus), def.vcpValue.ToUpper());
                    }
                }

                // Output whose prompt matches no Prompt definition yields UNKOWN.
                return TerminalStatus.UNKOWN;
            }
            catch
            {
                // Any failure inside, such as a missing ParsePrompt definition or a vcpValue that
                // names no TerminalStatus member, is replaced by the nm1022 error for the vendor,
                // and the cause is dropped.
                throw new Exception(Global.GetErrorMessage("nm1022", v.venName));
            }
        }

        #endregion
    }
}
