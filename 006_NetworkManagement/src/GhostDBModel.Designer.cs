namespace NetworkManagement
{
    using System;
    using System.ComponentModel;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="EnclaveFilter")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class EnclaveFilter : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new EnclaveFilter object.
        /// </summary>
        /// <param name="efID">Initial value of the efID property.</param>
        /// <param name="efIsInclude">Initial value of the efIsInclude property.</param>
        /// <param name="efEnclaveID">Initial value of the efEnclaveID property.</param>
        /// <param name="efOrder">Initial value of the efOrder property.</param>
        public static EnclaveFilter CreateEnclaveFilter(global::System.Guid efID, global::System.Boolean efIsInclude, global::System.Guid efEnclaveID, global::System.Int32 efOrder)
        {
            EnclaveFilter enclaveFilter = new EnclaveFilter();
            enclaveFilter.efID = efID;
            enclaveFilter.efIsInclude = efIsInclude;
            enclaveFilter.efEnclaveID = efEnclaveID;
            enclaveFilter.efOrder = efOrder;
            return enclaveFilter;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid efID
        {
            get
            {
                return _efID;
            }
            set
            {
                if (_efID != value)
                {
                    OnefIDChanging(value);
                    ReportPropertyChanging("efID");
                    _efID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("efID");
                    OnefIDChanged();
                }
            }
        }
        private global::System.Guid _efID;
        partial void OnefIDChanging(global::System.Guid value);
        partial void OnefIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean efIsInclude
        {
            get
            {
                return _efIsInclude;
            }
            set
            {
                OnefIsIncludeChanging(value);
                ReportPropertyChanging("efIsInclude");
                _efIsInclude = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("efIsInclude");
                OnefIsIncludeChanged();
            }
        }
        private global::System.Boolean _efIsInclude;
        partial void OnefIsIncludeChanging(global::System.Boolean value);
        partial void OnefIsIncludeChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid efEnclaveID
        {
            get
            {
                return _efEnclaveID;
            }
            set
            {
                OnefEnclaveIDChanging(value);
                ReportPropertyChanging("efEnclaveID");
                _efEnclaveID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("efEnclaveID");
                OnefEnclaveIDChanged();
            }
        }
        private global::System.Guid _efEnclaveID;
        partial void OnefEnclaveIDChanging(global::System.Guid value);
        partial void OnefEnclaveIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String efStartIP
        {
            get
            {
                return _efStartIP;
            }
            set
            {
                OnefStartIPChanging(value);
                ReportPropertyChanging("efStartIP");
                _efStartIP = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("efStartIP");
                OnefStartIPChanged();
            }
        }
        private global::System.String _efStartIP;
        partial void OnefStartIPChanging(global::System.String value);
        partial void OnefStartIPChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String efEndIP
        {
            get
            {
                return _efEndIP;
            }
            set
            {
                OnefEndIPChanging(value);
                ReportPropertyChanging("efEndIP");
                _efEndIP = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("efEndIP");
                OnefEndIPChanged();
            }
        }
        private global::System.String _efEndIP;
        partial void OnefEndIPChanging(global::System.String value);
        partial void OnefEndIPChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 efOrder
        {
            get
            {
                return _efOrder;
            }
            set
            {
                OnefOrderChanging(value);
                ReportPropertyChanging("efOrder");
                _efOrder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("efOrder");
                OnefOrderChanged();
            }
        }
        private global::System.Int32 _efOrder;
        partial void OnefOrderChanging(global::System.Int32 value);
        partial void OnefOrderChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "EnclaveFilter_Enclave", "Enclave")]
        public Enclave Enclave
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.EnclaveFilter_Enclave", "Enclave").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.EnclaveFilter_Enclave", "Enclave").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Enclave> EnclaveReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.EnclaveFilter_Enclave", "Enclave");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Enclave>("GhostDBModel.EnclaveFilter_Enclave", "Enclave", value);
                }
            }
        }

        #endregion
        public bool? IsMatch(string IP)
        {
            System.Net.IPAddress ip;
            System.Net.IPAddress start;
            System.Net.IPAddress end;
            if (System.Net.IPAddress.TryParse(IP, out ip) &&
                System.Net.IPAddress.TryParse(efStartIP, out start) &&
                System.Net.IPAddress.TryParse(efEndIP, out end))
            {
                if ((ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork ||
                    start.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork ||
                    end.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) &&
                    (ip.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6 ||
                    start.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6 ||
                    end.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6))
                {
                    return null;
                }
                var ipInt = new CommonLib.Primitives.Int128(ip.GetAddressBytes().Reverse().ToArray());
                var startInt = new CommonLib.Primitives.Int128(start.GetAddressBytes().Reverse().ToArray());
                var endInt = new CommonLib.Primitives.Int128(end.GetAddressBytes().Reverse().ToArray());

                return (ipInt >= startInt && ipInt <= endInt) || (ipInt <= startInt && ipInt >= endInt);
            }
            return null;
        }
        public bool IsValid()
        {
            System.Net.IPAddress start;
            System.Net.IPAddress end;
            if (System.Net.IPAddress.TryParse(efStartIP, out start) &&
                System.Net.IPAddress.TryParse(efEndIP, out end))
            {
                if (start.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork ||
                    end.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    if (start.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6 ||
                        end.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            return string.Format("{2}: {0} - {1}", efStartIP, efEndIP, efIsInclude ? "Include" : "Exclude");
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Interface")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Interface : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Interface object.
        /// </summary>
        /// <param name="intID">Initial value of the intID property.</param>
        /// <param name="intDeviceID">Initial value of the intDeviceID property.</param>
        public static Interface CreateInterface(global::System.Guid intID, global::System.Guid intDeviceID)
        {
            Interface @interface = new Interface();
            @interface.intID = intID;
            @interface.intDeviceID = intDeviceID;
            return @interface;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid intID
        {
            get
            {
                return _intID;
            }
            set
            {
                if (_intID != value)
                {
                    OnintIDChanging(value);
                    ReportPropertyChanging("intID");
                    _intID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("intID");
                    OnintIDChanged();
                }
            }
        }
        private global::System.Guid _intID;
        partial void OnintIDChanging(global::System.Guid value);
        partial void OnintIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String intName
        {
            get
            {
                return _intName;
            }
            set
            {
                OnintNameChanging(value);
                ReportPropertyChanging("intName");
                _intName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("intName");
                OnintNameChanged();
            }
        }
        private global::System.String _intName;
        partial void OnintNameChanging(global::System.String value);
        partial void OnintNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid intDeviceID
        {
            get
            {
                return _intDeviceID;
            }
            set
            {
                OnintDeviceIDChanging(value);
                ReportPropertyChanging("intDeviceID");
                _intDeviceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("intDeviceID");
                OnintDeviceIDChanged();
            }
        }
        private global::System.Guid _intDeviceID;
        partial void OnintDeviceIDChanging(global::System.Guid value);
        partial void OnintDeviceIDChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Interface_Device", "Device")]
        public Device Device
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Interface_Device", "Device").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Interface_Device", "Device").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Device> DeviceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Interface_Device", "Device");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("GhostDBModel.Interface_Device", "Device", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "IPAddress_Interface", "IPAddress")]
        public EntityCollection<IPAddress> IPAddresses
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<IPAddress>("GhostDBModel.IPAddress_Interface", "IPAddress");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<IPAddress>("GhostDBModel.IPAddress_Interface", "IPAddress", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="IPAddress")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class IPAddress : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new IPAddress object.
        /// </summary>
        /// <param name="ipID">Initial value of the ipID property.</param>
        /// <param name="ipIPAddress">Initial value of the ipIPAddress property.</param>
        public static IPAddress CreateIPAddress(global::System.Guid ipID, global::System.String ipIPAddress)
        {
            IPAddress iPAddress = new IPAddress();
            iPAddress.ipID = ipID;
            iPAddress.ipIPAddress = ipIPAddress;
            return iPAddress;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid ipID
        {
            get
            {
                return _ipID;
            }
            set
            {
                if (_ipID != value)
                {
                    OnipIDChanging(value);
                    ReportPropertyChanging("ipID");
                    _ipID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("ipID");
                    OnipIDChanged();
                }
            }
        }
        private global::System.Guid _ipID;
        partial void OnipIDChanging(global::System.Guid value);
        partial void OnipIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Guid> ipInterfaceID
        {
            get
            {
                return _ipInterfaceID;
            }
            set
            {
                OnipInterfaceIDChanging(value);
                ReportPropertyChanging("ipInterfaceID");
                _ipInterfaceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ipInterfaceID");
                OnipInterfaceIDChanged();
            }
        }
        private Nullable<global::System.Guid> _ipInterfaceID;
        partial void OnipInterfaceIDChanging(Nullable<global::System.Guid> value);
        partial void OnipInterfaceIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String ipIPAddress
        {
            get
            {
                return _ipIPAddress;
            }
            set
            {
                OnipIPAddressChanging(value);
                ReportPropertyChanging("ipIPAddress");
                _ipIPAddress = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("ipIPAddress");
                OnipIPAddressChanged();
            }
        }
        private global::System.String _ipIPAddress;
        partial void OnipIPAddressChanging(global::System.String value);
        partial void OnipIPAddressChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "IPAddress_Interface", "Interface")]
        public Interface Interface
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Interface>("GhostDBModel.IPAddress_Interface", "Interface").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Interface>("GhostDBModel.IPAddress_Interface", "Interface").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Interface> InterfaceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Interface>("GhostDBModel.IPAddress_Interface", "Interface");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Interface>("GhostDBModel.IPAddress_Interface", "Interface", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Job")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Job : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Job object.
        /// </summary>
        /// <param name="jobID">Initial value of the jobID property.</param>
        /// <param name="jobName">Initial value of the jobName property.</param>
        /// <param name="jobRunDiscovery">Initial value of the jobRunDiscovery property.</param>
        /// <param name="jobGenerateSubFolder">Initial value of the jobGenerateSubFolder property.</param>
        /// <param name="jobIsReadonly">Initial value of the jobIsReadonly property.</param>
        /// <param name="jobThreads">Initial value of the jobThreads property.</param>
        /// <param name="jobRunImageHash">Initial value of the jobRunImageHash property.</param>
        /// <param name="jobRequiresFTPService">Initial value of the jobRequiresFTPService property.</param>
        /// <param name="jobIsHidden">Initial value of the jobIsHidden property.</param>
        /// <param name="jobOrder">Initial value of the JobOrder property.</param>
        public static Job CreateJob(global::System.Guid jobID, global::System.String jobName, global::System.Boolean jobRunDiscovery, global::System.Boolean jobGenerateSubFolder, global::System.Boolean jobIsReadonly, global::System.Byte jobThreads, global::System.Boolean jobRunImageHash, global::System.Boolean jobRequiresFTPService, global::System.Boolean jobIsHidden, global::System.Int32 jobOrder)
        {
            Job job = new Job();
            job.jobID = jobID;
            job.jobName = jobName;
            job.jobRunDiscovery = jobRunDiscovery;
            job.jobGenerateSubFolder = jobGenerateSubFolder;
            job.jobIsReadonly = jobIsReadonly;
            job.jobThreads = jobThreads;
            job.jobRunImageHash = jobRunImageHash;
            job.jobRequiresFTPService = jobRequiresFTPService;
            job.jobIsHidden = jobIsHidden;
            job.JobOrder = jobOrder;
            return job;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid jobID
        {
            get
            {
                return _jobID;
            }
            set
            {
                if (_jobID != value)
                {
                    OnjobIDChanging(value);
                    ReportPropertyChanging("jobID");
                    _jobID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("jobID");
                    OnjobIDChanged();
                }
            }
        }
        private global::System.Guid _jobID;
        partial void OnjobIDChanging(global::System.Guid value);
        partial void OnjobIDChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String jobName
        {
            get
            {
                return _jobName;
            }
            set
            {
                OnjobNameChanging(value);
                ReportPropertyChanging("jobName");
                _jobName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("jobName");
                OnjobNameChanged();
            }
        }
        private global::System.String _jobName;
        partial void OnjobNameChanging(global::System.String value);
        partial void OnjobNameChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String jobDescription
        {
            get
            {
                return _jobDescription;
            }
            set
            {
                OnjobDescriptionChanging(value);
                ReportPropertyChanging("jobDescription");
                _jobDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jobDescription");
                OnjobDescriptionChanged();
            }
        }
        private global::System.String _jobDescription;
        partial void OnjobDescriptionChanging(global::System.String value);
        partial void OnjobDescriptionChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean jobRunDiscovery
        {
            get
            {
                return _jobRunDiscovery;
            }
            set
            {
                OnjobRunDiscoveryChanging(value);
                ReportPropertyChanging("jobRunDiscovery");
                _jobRunDiscovery = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobRunDiscovery");
                OnjobRunDiscoveryChanged();
            }
        }
        private global::System.Boolean _jobRunDiscovery;
        partial void OnjobRunDiscoveryChanging(global::System.Boolean value);
        partial void OnjobRunDiscoveryChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String jobOutputFolder
        {
            get
            {
                return _jobOutputFolder;
            }
            set
            {
                OnjobOutputFolderChanging(value);
                ReportPropertyChanging("jobOutputFolder");
                _jobOutputFolder = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jobOutputFolder");
                OnjobOutputFolderChanged();
            }
        }
        private global::System.String _jobOutputFolder;
        partial void OnjobOutputFolderChanging(global::System.String value);
        partial void OnjobOutputFolderChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean jobGenerateSubFolder
        {
            get
            {
                return _jobGenerateSubFolder;
            }
            set
            {
                OnjobGenerateSubFolderChanging(value);
                ReportPropertyChanging("jobGenerateSubFolder");
                _jobGenerateSubFolder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobGenerateSubFolder");
                OnjobGenerateSubFolderChanged();
            }
        }
        private global::System.Boolean _jobGenerateSubFolder;
        partial void OnjobGenerateSubFolderChanging(global::System.Boolean value);
        partial void OnjobGenerateSubFolderChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean jobIsReadonly
        {
            get
            {
                return _jobIsReadonly;
            }
            set
            {
                OnjobIsReadonlyChanging(value);
                ReportPropertyChanging("jobIsReadonly");
                _jobIsReadonly = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobIsReadonly");
                OnjobIsReadonlyChanged();
            }
        }
        private global::System.Boolean _jobIsReadonly;
        partial void OnjobIsReadonlyChanging(global::System.Boolean value);
        partial void OnjobIsReadonlyChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String jobDisclaimer
        {
            get
            {
                return _jobDisclaimer;
            }
            set
            {
                OnjobDisclaimerChanging(value);
                ReportPropertyChanging("jobDisclaimer");
                _jobDisclaimer = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jobDisclaimer");
                OnjobDisclaimerChanged();
            }
        }
        private global::System.String _jobDisclaimer;
        partial void OnjobDisclaimerChanging(global::System.String value);
        partial void OnjobDisclaimerChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Byte jobThreads
        {
            get
            {
                return _jobThreads;
            }
            set
            {
                OnjobThreadsChanging(value);
                ReportPropertyChanging("jobThreads");
                _jobThreads = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobThreads");
                OnjobThreadsChanged();
            }
        }
        private global::System.Byte _jobThreads;
        partial void OnjobThreadsChanging(global::System.Byte value);
        partial void OnjobThreadsChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean jobRunImageHash
        {
            get
            {
                return _jobRunImageHash;
            }
            set
            {
                OnjobRunImageHashChanging(value);
                ReportPropertyChanging("jobRunImageHash");
                _jobRunImageHash = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobRunImageHash");
                OnjobRunImageHashChanged();
            }
        }
        private global::System.Boolean _jobRunImageHash;
        partial void OnjobRunImageHashChanging(global::System.Boolean value);
        partial void OnjobRunImageHashChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean jobRequiresFTPService
        {
            get
            {
                return _jobRequiresFTPService;
            }
            set
            {
                OnjobRequiresFTPServiceChanging(value);
                ReportPropertyChanging("jobRequiresFTPService");
                _jobRequiresFTPService = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobRequiresFTPService");
                OnjobRequiresFTPServiceChanged();
            }
        }
        private global::System.Boolean _jobRequiresFTPService;
        partial void OnjobRequiresFTPServiceChanging(global::System.Boolean value);
        partial void OnjobRequiresFTPServiceChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean jobIsHidden
        {
            get
            {
                return _jobIsHidden;
            }
            set
            {
                OnjobIsHiddenChanging(value);
                ReportPropertyChanging("jobIsHidden");
                _jobIsHidden = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobIsHidden");
                OnjobIsHiddenChanged();
            }
        }
        private global::System.Boolean _jobIsHidden;
        partial void OnjobIsHiddenChanging(global::System.Boolean value);
        partial void OnjobIsHiddenChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 JobOrder
        {
            get
            {
                return _JobOrder;
            }
            set
            {
                OnJobOrderChanging(value);
                ReportPropertyChanging("JobOrder");
                _JobOrder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("JobOrder");
                OnJobOrderChanged();
            }
        }
        private global::System.Int32 _JobOrder;
        partial void OnJobOrderChanging(global::System.Int32 value);
        partial void OnJobOrderChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> jobLastRun
        {
            get
            {
                return _jobLastRun;
            }
            set
            {
                OnjobLastRunChanging(value);
                ReportPropertyChanging("jobLastRun");
                _jobLastRun = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jobLastRun");
                OnjobLastRunChanged();
            }
        }
        private Nullable<global::System.DateTime> _jobLastRun;
        partial void OnjobLastRunChanging(Nullable<global::System.DateTime> value);
        partial void OnjobLastRunChanged();
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String jobPostParseScript
        {
            get
            {
                return _jobPostParseScript;
            }
            set
            {
                OnjobPostParseScriptChanging(value);
                ReportPropertyChanging("jobPostParseScript");
                _jobPostParseScript = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jobPostParseScript");
                OnjobPostParseScriptChanged();
            }
        }
        private global::System.String _jobPostParseScript;
        partial void OnjobPostParseScriptChanging(global::System.String value);
        partial void OnjobPostParseScriptChanged();

        #endregion

    
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobCommands_Job", "JobCommand")]
        public EntityCollection<JobCommand> JobCommands
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobCommand>("GhostDBModel.JobCommands_Job", "JobCommand");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobCommand>("GhostDBModel.JobCommands_Job", "JobCommand", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobDevice_Job", "JobsDevice")]
        public EntityCollection<JobsDevice> JobsDevices
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobsDevice>("GhostDBModel.JobDevice_Job", "JobsDevice");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobsDevice>("GhostDBModel.JobDevice_Job", "JobsDevice", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Jobs_JobSchedule", "JobSchedule")]
        public EntityCollection<JobSchedule> JobSchedules
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobSchedule>("GhostDBModel.Jobs_JobSchedule", "JobSchedule");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobSchedule>("GhostDBModel.Jobs_JobSchedule", "JobSchedule", value);
                }
            }
        }

        #endregion
        #region Status Functions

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

        #endregion
        private int percentComplete;
        private string statusMessage;

        public bool AllowSelectedDevices
        {
            get
            {
                return !JobCommands.Any(x => x.JobParsings.Any());
            }
        }

        public bool jobKeepCollection
        {
            get { return !string.IsNullOrEmpty(jobOutputFolder); }
        }
    }
}
