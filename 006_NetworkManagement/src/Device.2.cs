/*
 * Declares the stored columns and relationship accessors of the Device entity in the GhostDBModel
 * model. Each scalar setter runs one sequence: partial Changing hook, ReportPropertyChanging,
 * SetValidValue, field write, ReportPropertyChanged, partial Changed hook. That sequence lets the
 * context's change tracker and any PropertyChanged listeners see every write. Navigation
 * properties keep no state of their own; they ask the RelationshipManager for the end named by a
 * relationship string and role, and those strings must match the model exactly. CreateDevice
 * returns an instance attached to no context, which a caller must add to one before it can be
 * saved.
 */
namespace NetworkManagement
{
    using System;
    using System.ComponentModel;
    using System.Data.Common;
    using System.Data.Common.CommandTrees;
    using System.Data.Metadata.Edm;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    
    [KnownType(typeof(Discovery))]
    [KnownType(typeof(Interface))]
    [KnownType(typeof(Job))]
    [KnownType(typeof(Log))]
    [KnownType(typeof(MonitorCheck))]
    [KnownType(typeof(Node))]
    [KnownType(typeof(Service))]
    [KnownType(typeof(UtilizationStore))]
    [KnownType(typeof(VLANAssignment))]
    [KnownType(typeof(MACLearn))]
    [KnownType(typeof(DirectEdge))]
    [KnownType(typeof(DecisionNode))]
    [KnownType(typeof(Link))]
    [KnownType(typeof(Scan))]
    [KnownType(typeof(MatrixScan))]
    [KnownType(typeof(Path))]

    public partial class Device : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new Device object.
        /// </summary>
        /// <param name="devID">Initial value of the devID property.</param>
        /// <param name="devName">Initial value of the devName property.</param>
        /// <param name="devDNSName">Initial value of the devDNSName property.</param>
        /// <param name="devIP">Initial value of the devIP property.</param>
        /// <param name="devIcon">Initial value of the devIcon property.</param>
        /// <param name="devAssetTag">Initial value of the devAssetTag property.</param>
        /// <param name="devManufacturer">Initial value of the devManufacturer property.</param>
        /// <param name="devBootImage">Initial value of the devBootImage property.</param>
        public static Device CreateDevice(global::System.Guid devID, global::System.String devName, global::System.String devDNSName, global::System.String devIP, global::System.String devIcon, global::System.String devAssetTag, global::System.String devManufacturer, global::System.String devBootImage)
        {
            // Only the factory's parameters are set here; other columns such as devDescription,
            // devEnclosureID and the ping fields stay null until assigned.
            Device device = new Device();
            // Every assignment goes through the public setter, so the full notification sequence
            // runs even on this unattached object. devID's equality check has one visible effect
            // here: a fresh Device already holds Guid.Empty, so CreateDevice(Guid.Empty, ...)
            // takes the unchanged branch and raises no notification for devID.
            device.devID = devID;
            // No argument is validated here. The string setters called below all accept null, so
            // CreateDevice(id, null, null, null, null, null, null, null) succeeds and leaves those
            // columns null.
            device.devName = devName;
            device.devDNSName = devDNSName;
            // devIP is kept as a plain string and nothing parses or normalises it, so two
            // spellings of the same address are stored as two different values.
            device.devIP = devIP;
            device.devIcon = devIcon;
            device.devAssetTag = devAssetTag;
            device.devManufacturer = devManufacturer;
            device.devBootImage = devBootImage;
            // The returned object is attached to no context, so nothing is saved until a caller
            // adds it to one.
            return device;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// The entity key is dvcID (Device.cs); the setter skips the change notifications when the
        /// value is unchanged.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid devID
        {
            get
            {
                // Getters return the backing field directly; they raise no event and do no
                // loading.
                return _devID;
            }
            set
            {
                if (_devID != value)
                {
                    // The Changing hook runs first, so an implementation sees the old value still
                    // in _devID and the incoming one in value. An exception thrown there abandons
                    // the assignment before the tracker is told anything.
                    OndevIDChanging(value);
                    // ReportPropertyChanging has to come before the field write, because the
                    // change tracker takes the current value as the original at this point;
                    // ReportPropertyChanged afterwards marks the property modified. When the
                    // entity is attached, the string must equal a mapped property name or the
                    // tracker rejects it.
                    ReportPropertyChanging("devID");
                    // For a Guid, SetValidValue returns its argument unchanged and has no failure
                    // case.
                    _devID = StructuralObject.SetValidValue(value);
                    // ReportPropertyChanged also raises PropertyChanged for data-bound listeners,
                    // and the Changed hook after it sees the new value already stored.
                    ReportPropertyChanged("devID");
                    OndevIDChanged();
                }
            }
        }
        /// <summary>
        /// Backing field for devID; a Device built with new and never assigned holds Guid.Empty
        /// here.
        /// </summary>
        private global::System.Guid _devID;
        /// <summary>
        /// Partial method declarations. When no other part of Device supplies a body, these methods
        /// and every call to them are removed, so the setter does nothing extra. A body must use
        /// this exact signature and return void.
        /// </summary>
        partial void OndevIDChanging(global::System.Guid value);
        partial void OndevIDChanged();
        /// <summary>
        /// Nullable Guid backing field; null is a legal stored value, matching IsNullable=true on
        /// the attribute below.
        /// </summary>
        private global::System.Guid? _devEnclosureID;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.Guid? devEnclosureID
        {
            get
            {
                return _devEnclosureID;
            }
            set
            {
                // Unlike devID, this setter has no equality check. Assigning the value already
                // held still runs both hooks and both reports, so listeners get a PropertyChanged
                // for devEnclosureID even when nothing differs. Every other scalar setter in this
                // class follows this unguarded form.
                OndevEnclosureIDChanging(value);
                ReportPropertyChanging("devEnclosureID");
                // SetValidValue on a Nullable<Guid> passes null and non-null values through as
                // they are.
                _devEnclosureID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devEnclosureID");
                OndevEnclosureIDChanged();
            }
        }
        partial void OndevEnclosureIDChanging(global::System.Guid? value);
        partial void OndevEnclosureIDChanged();
        /// <summary>
        /// devName is a nullable string column. CreateDevice assigns it, but a Device made with new
        /// starts with null here.
        /// </summary>
        private global::System.String _devName;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devName
        {
            get
            {
                return _devName;
            }
            set
            {
                OndevNameChanging(value);
                ReportPropertyChanging("devName");
                // Passing true lets SetValidValue take null, matching IsNullable=true on devName;
                // devices created through the dvc factory leave it unset.
                _devName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devName");
                OndevNameChanged();
            }
        }
        partial void OndevNameChanging(global::System.String value);
        partial void OndevNameChanged();
        /// <summary>
        /// Free-text column; the setter below stores any string, empty included, without trimming
        /// or length checks.
        /// </summary>
        private global::System.String _devDescription;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devDescription
        {
            get
            {
                return _devDescription;
            }
            set
            {
                OndevDescriptionChanging(value);
                ReportPropertyChanging("devDescription");
                _devDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devDescription");
                OndevDescriptionChanged();
            }
        }
        partial void OndevDescriptionChanging(global::System.String value);
        partial void OndevDescriptionChanged();
        private global::System.String _devDNSName;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devDNSName
        {
            get
            {
                return _devDNSName;
            }
            set
            {
                OndevDNSNameChanging(value);
                ReportPropertyChanging("devDNSName");
                // Nullable like devName: assigning null stores null.
                _devDNSName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devDNSName");
                OndevDNSNameChanged();
            }
        }
        partial void OndevDNSNameChanging(global::System.String value);
        partial void OndevDNSNameChanged();
        private global::System.String _devIP;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devIP
        {
            get
            {
                return _devIP;
            }
            set
            {
                OndevIPChanging(value);
                ReportPropertyChanging("devIP");
                _devIP = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devIP");
                OndevIPChanged();
            }
        }
        partial void OndevIPChanging(global::System.String value);
        partial void OndevIPChanged();
        private global::System.String _devIcon;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devIcon
        {
            get
            {
                return _devIcon;
            }
            set
            {
                OndevIconChanging(value);
                ReportPropertyChanging("devIcon");
                // Nullable: a null icon is stored as null.
                _devIcon = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devIcon");
                OndevIconChanged();
            }
        }
        partial void OndevIconChanging(global::System.String value);
        partial void OndevIconChanged();
        private global::System.String _devSysDesc;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devSysDesc
        {
            get
            {
                return _devSysDesc;
            }
            set
            {
                OndevSysDescChanging(value);
                ReportPropertyChanging("devSysDesc");
                // Passing true means null is stored. With false, SetValidValue throws
                // ConstraintException for null, as the required string setters of DeviceAttribute
                // and Enclave do.
                _devSysDesc = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devSysDesc");
                OndevSysDescChanged();
            }
        }
        partial void OndevSysDescChanging(global::System.String value);
        partial void OndevSysDescChanged();
        private global::System.String _devAssetTag;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devAssetTag
        {
            get
            {
                return _devAssetTag;
            }
            set
            {
                OndevAssetTagChanging(value);
                ReportPropertyChanging("devAssetTag");
                // Nullable: CreateDevice may be given a null asset tag.
                _devAssetTag = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devAssetTag");
                OndevAssetTagChanged();
            }
        }
        partial void OndevAssetTagChanging(global::System.String value);
        partial void OndevAssetTagChanged();
        private global::System.String _devManufacturer;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devManufacturer
        {
            get
            {
                return _devManufacturer;
            }
            set
            {
                OndevManufacturerChanging(value);
                ReportPropertyChanging("devManufacturer");
                // Nullable: a null manufacturer is stored as null.
                _devManufacturer = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devManufacturer");
                OndevManufacturerChanged();
            }
        }
        partial void OndevManufacturerChanging(global::System.String value);
        partial void OndevManufacturerChanged();
        /// <summary>
        /// Nullable DateTime field. SetValidValue stores the value with its DateTimeKind untouched,
        /// so local and UTC times are neither converted nor told apart here.
        /// </summary>
        private global::System.DateTime? _devManufactureDate;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> devManufactureDate
        {
            get
            {
                return _devManufactureDate;
            }
            set
            {
                OndevManufactureDateChanging(value);
                ReportPropertyChanging("devManufactureDate");
                _devManufactureDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devManufactureDate");
                OndevManufactureDateChanged();
            }
        }
        partial void OndevManufactureDateChanging(Nullable<global::System.DateTime> value);
        partial void OndevManufactureDateChanged();
        /// <summary>
        /// Nothing here relates this date to devManufactureDate, so an install date earlier than
        /// the manufacture date is accepted.
        /// </summary>
        private global::System.DateTime? _devInstallDate;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> devInstallDate
        {
            get
            {
                return _devInstallDate;
            }
            set
            {
                OndevInstallDateChanging(value);
                ReportPropertyChanging("devInstallDate");
                _devInstallDate = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devInstallDate");
                OndevInstallDateChanged();
            }
        }
        partial void OndevInstallDateChanging(Nullable<global::System.DateTime> value);
        partial void OndevInstallDateChanged();
        /// <summary>
        /// devLastPingStart, devLastPingEnd and devLastPingStatus are independent fields. Setting
        /// the start clears neither the end nor the status, so until a caller updates all three a
        /// reader can see a new start next to an older end and status. Nothing checks that the end
        /// is not before the start.
        /// </summary>
        private global::System.DateTime? _devLastPingStart;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> devLastPingStart
        {
            get
            {
                return _devLastPingStart;
            }
            set
            {
                OndevLastPingStartChanging(value);
                ReportPropertyChanging("devLastPingStart");
                _devLastPingStart = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devLastPingStart");
                OndevLastPingStartChanged();
            }
        }
        partial void OndevLastPingStartChanging(Nullable<global::System.DateTime> value);
        partial void OndevLastPingStartChanged();
        private global::System.DateTime? _devLastPingEnd;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.DateTime> devLastPingEnd
        {
            get
            {
                return _devLastPingEnd;
            }
            set
            {
                OndevLastPingEndChanging(value);
                ReportPropertyChanging("devLastPingEnd");
                _devLastPingEnd = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devLastPingEnd");
                OndevLastPingEndChanged();
            }
        }
        partial void OndevLastPingEndChanging(Nullable<global::System.DateTime> value);
        partial void OndevLastPingEndChanged();
        /// <summary>
        /// Three states are possible: null when never assigned, true and false. A test written as
        /// devLastPingStatus == true treats null as false, and GetValueOrDefault() does the same.
        /// </summary>
        private global::System.Boolean? _devLastPingStatus;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Boolean> devLastPingStatus
        {
            get
            {
                return _devLastPingStatus;
            }
            set
            {
                OndevLastPingStatusChanging(value);
                ReportPropertyChanging("devLastPingStatus");
                _devLastPingStatus = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devLastPingStatus");
                OndevLastPingStatusChanged();
            }
        }
        partial void OndevLastPingStatusChanging(Nullable<global::System.Boolean> value);
        partial void OndevLastPingStatusChanged();
        private global::System.String _devBootImage;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devBootImage
        {
            get
            {
                return _devBootImage;
            }
            set
            {
                OndevBootImageChanging(value);
                ReportPropertyChanging("devBootImage");
                // Nullable: a null boot image is stored as null.
                _devBootImage = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devBootImage");
                OndevBootImageChanged();
            }
        }
        partial void OndevBootImageChanging(global::System.String value);
        partial void OndevBootImageChanged();
        /// <summary>
        /// devSysLocation and devSysObjectID below are plain strings with no format check. Neither
        /// is a factory parameter, so both start null.
        /// </summary>
        private global::System.String _devSysLocation;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devSysLocation
        {
            get
            {
                return _devSysLocation;
            }
            set
            {
                OndevSysLocationChanging(value);
                ReportPropertyChanging("devSysLocation");
                _devSysLocation = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devSysLocation");
                OndevSysLocationChanged();
            }
        }
        partial void OndevSysLocationChanging(global::System.String value);
        partial void OndevSysLocationChanged();
        private global::System.String _devSysObjectID;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devSysObjectID
        {
            get
            {
                return _devSysObjectID;
            }
            set
            {
                OndevSysObjectIDChanging(value);
                ReportPropertyChanging("devSysObjectID");
                _devSysObjectID = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devSysObjectID");
                OndevSysObjectIDChanged();
            }
        }
        partial void OndevSysObjectIDChanging(global::System.String value);
        partial void OndevSysObjectIDChanged();
        /// <summary>
        /// Nullable flag in which null is distinct from false. A filter on devIsCollectable ==
        /// false does not match devices where it is null, in C# or in a LINQ to Entities query.
        /// </summary>
        private global::System.Boolean? _devIsCollectable;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Boolean> devIsCollectable
        {
            get
            {
                return _devIsCollectable;
            }
            set
            {
                OndevIsCollectableChanging(value);
                ReportPropertyChanging("devIsCollectable");
                _devIsCollectable = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devIsCollectable");
                OndevIsCollectableChanged();
            }
        }
        partial void OndevIsCollectableChanging(Nullable<global::System.Boolean> value);
        partial void OndevIsCollectableChanged();
        /// <summary>
        /// devIsHub, devIsSwitch, devIsRouter and devIsFirewall are four separate flags. Nothing in
        /// their setters keeps them exclusive, so a device can have several set to true or all left
        /// null.
        /// </summary>
        private global::System.Boolean? _devIsHub;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Boolean> devIsHub
        {
            get
            {
                return _devIsHub;
            }
            set
            {
                OndevIsHubChanging(value);
                ReportPropertyChanging("devIsHub");
                _devIsHub = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devIsHub");
                OndevIsHubChanged();
            }
        }
        partial void OndevIsHubChanging(Nullable<global::System.Boolean> value);
        partial void OndevIsHubChanged();
        private global::System.Boolean? _devIsSwitch;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Boolean> devIsSwitch
        {
            get
            {
                return _devIsSwitch;
            }
            set
            {
                OndevIsSwitchChanging(value);
                ReportPropertyChanging("devIsSwitch");
                _devIsSwitch = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devIsSwitch");
                OndevIsSwitchChanged();
            }
        }
        partial void OndevIsSwitchChanging(Nullable<global::System.Boolean> value);
        partial void OndevIsSwitchChanged();
        private global::System.Boolean? _devIsRouter;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Boolean> devIsRouter
        {
            get
            {
                return _devIsRouter;
            }
            set
            {
                OndevIsRouterChanging(value);
                ReportPropertyChanging("devIsRouter");
                _devIsRouter = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devIsRouter");
                OndevIsRouterChanged();
            }
        }
        partial void OndevIsRouterChanging(Nullable<global::System.Boolean> value);
        partial void OndevIsRouterChanged();
        private global::System.Boolean? _devIsFirewall;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Boolean> devIsFirewall
        {
            get
            {
                return _devIsFirewall;
            }
            set
            {
                OndevIsFirewallChanging(value);
                ReportPropertyChanging("devIsFirewall");
                _devIsFirewall = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devIsFirewall");
                OndevIsFirewallChanged();
            }
        }
        partial void OndevIsFirewallChanging(Nullable<global::System.Boolean> value);
        partial void OndevIsFirewallChanged();
        /// <summary>
        /// The version is kept as free text rather than a number, and any string is accepted.
        /// </summary>
        private global::System.String _devSNMPVersion;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String devSNMPVersion
        {
            get
            {
                return _devSNMPVersion;
            }
            set
            {
                OndevSNMPVersionChanging(value);
                ReportPropertyChanging("devSNMPVersion");
                _devSNMPVersion = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devSNMPVersion");
                OndevSNMPVersionChanged();
            }
        }
        partial void OndevSNMPVersionChanging(global::System.String value);
        partial void OndevSNMPVersionChanged();
        /// <summary>
        /// A required Guid (IsNullable=false) that is not a CreateDevice parameter, so a device
        /// built through the factory holds Guid.Empty here until assigned. The setter does not
        /// reject Guid.Empty.
        /// </summary>
        private global::System.Guid _devBuilding;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid devBuilding
        {
            get
            {
                return _devBuilding;
            }
            set
            {
                OndevBuildingChanging(value);
                ReportPropertyChanging("devBuilding");
                _devBuilding = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devBuilding");
                OndevBuildingChanged();
            }
        }
        partial void OndevBuildingChanging(global::System.Guid value);
        partial void OndevBuildingChanged();
        /// <summary>
        /// Nullable int. Null and 0 are different values, and nothing here limits the range.
        /// </summary>
        private global::System.Int32? _devMasterIndex;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<global::System.Int32> devMasterIndex
        {
            get
            {
                return _devMasterIndex;
            }
            set
            {
                OndevMasterIndexChanging(value);
                ReportPropertyChanging("devMasterIndex");
                _devMasterIndex = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("devMasterIndex");
                OndevMasterIndexChanged();
            }
        }
        partial void OndevMasterIndexChanging(Nullable<global::System.Int32> value);
        partial void OndevMasterIndexChanged();
        /// <summary>
        /// Nullable free-text column with no length or format check in this class.
        /// </summary>
        private global::System.String _devMetaData;
        [EdmScalarProperty(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public global::System.String devMetaData
        {
            get
            {
                return _devMetaData;
            }
            set
            {
                OndevMetaDataChanging(value);
                ReportPropertyChanging("devMetaData");
                _devMetaData = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("devMetaData");
                OndevMetaDataChanged();
            }
        }
        partial void OndevMetaDataChanging(global::System.String value);
        partial void OndevMetaDataChanged();
        #endregion
        #region Navigation Properties
        /// <summary>
        /// Building and BuildingReference below use the same relationship name and role, so they
        /// read and write one link. Assigning a building links it; assigning null removes the link.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Devices_Building", "Building")]
        public Building Building
        {
            get
            {
                // Value is null when no building is related or the reference has not been loaded.
                // On an attached entity, BuildingReference.Load() fetches it explicitly.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Building>("GhostDBModel.Devices_Building", "Building").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Building>("GhostDBModel.Devices_Building", "Building").Value = value;
            }
        }
        /// <summary>
        /// Exposes the EntityReference itself, which gives access to Load(), IsLoaded and
        /// EntityKey. Browsable(false) hides it from property grids and designers.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [Browsable(false)]
        public EntityReference<Building> BuildingReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Building>("GhostDBModel.Devices_Building", "Building");
            }
            set
            {
                // Only a non-null value takes effect. It is passed to InitializeRelatedReference,
                // which binds a reference built elsewhere, for example by a deserializer, to this
                // entity. Assigning null is ignored without error.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Building>("GhostDBModel.Devices_Building", "Building", value);
                }
            }
        }
        /// <summary>
        /// CDPs, like every collection below, is marked XmlIgnore and SoapIgnore but also
        /// DataMember. Related rows therefore travel with DataContract serialization but not with
        /// XML or SOAP serialization.
        /// </summary>
        [SoapIgnore]
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "CDP_Device", "CDP")]
        public EntityCollection<CDP> CDPs
        {
            get
            {
                // The relationship manager returns its collection for this relationship and role.
                // Adding an entity to it links that entity to this device, and removing the entity
                // unlinks it.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CDP>("GhostDBModel.CDP_Device", "CDP");
            }
            set
            {
                // As with BuildingReference, only a non-null collection is bound, through
                // InitializeRelatedCollection; null leaves the current collection in place. The
                // other collection setters below work the same way.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CDP>("GhostDBModel.CDP_Device", "CDP", value);
                }
            }
        }
        /// <summary>
        /// CDPCNeighbors and CDPCNeighbors1 reach the same entity type through two relationships:
        /// this one through CDPC_Device1, the next through CDPC_Device. The trailing 1 sits on
        /// opposite sides in each pair, so pick by the relationship string, not the property name.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "CDPC_Device1", "CDPCNeighbor")]
        public EntityCollection<CDPCNeighbor> CDPCNeighbors
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CDPCNeighbor>("GhostDBModel.CDPC_Device1", "CDPCNeighbor");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CDPCNeighbor>("GhostDBModel.CDPC_Device1", "CDPCNeighbor", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "CDPC_Device", "CDPCNeighbor")]
        public EntityCollection<CDPCNeighbor> CDPCNeighbors1
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CDPCNeighbor>("GhostDBModel.CDPC_Device", "CDPCNeighbor");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CDPCNeighbor>("GhostDBModel.CDPC_Device", "CDPCNeighbor", value);
                }
            }
        }
        /// <summary>
        /// The CDP neighbour pair follows the same pattern: CDPNeighbors is bound to
        /// CDPNeigh_Device1 and CDPNeighbors1 to CDPNeigh_Device.
        /// </summary>
        [SoapIgnore]
        [XmlIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "CDPNeigh_Device1", "CDPNeighbor")]
        public EntityCollection<CDPNeighbor> CDPNeighbors
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CDPNeighbor>("GhostDBModel.CDPNeigh_Device1", "CDPNeighbor");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CDPNeighbor>("GhostDBModel.CDPNeigh_Device1", "CDPNeighbor", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "CDPNeigh_Device", "CDPNeighbor")]
        public EntityCollection<CDPNeighbor> CDPNeighbors1
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<CDPNeighbor>("GhostDBModel.CDPNeigh_Device", "CDPNeighbor");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<CDPNeighbor>("GhostDBModel.CDPNeigh_Device", "CDPNeighbor", value);
                }
            }
        }
        /// <summary>
        /// Discovery is one of the types in the KnownType list on this class, so
        /// DataContractSerializer accepts Discovery instances met in a serialized Device graph.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Discovery_Device", "Discovery")]
        public EntityCollection<Discovery> Discoveries
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Discovery>("GhostDBModel.Discovery_Device", "Discovery");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Discovery>("GhostDBModel.Discovery_Device", "Discovery", value);
                }
            }
        }
        /// <summary>
        /// Bound to Jobs_Device1 with role Job. Both strings have to match the model's association
        /// and end names character for character.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Jobs_Device1", "Job")]
        public EntityCollection<Job> Jobs
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Job>("GhostDBModel.Jobs_Device1", "Job");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Job>("GhostDBModel.Jobs_Device1", "Job", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Log_Device", "Log")]
        public EntityCollection<Log> Logs
        {
            get
            {
                // Without lazy loading, the collection holds only logs already loaded or added
                // locally. On an attached device, Logs.Load() fetches the rest.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Log>("GhostDBModel.Log_Device", "Log");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Log>("GhostDBModel.Log_Device", "Log", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "MACLearn_Device", "MACLearn")]
        public EntityCollection<MACLearn> MACLearns
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MACLearn>("GhostDBModel.MACLearn_Device", "MACLearn");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MACLearn>("GhostDBModel.MACLearn_Device", "MACLearn", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "MatrixScan_Device", "MatrixScan")]
        public EntityCollection<MatrixScan> MatrixScans
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MatrixScan>("GhostDBModel.MatrixScan_Device", "MatrixScan");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MatrixScan>("GhostDBModel.MatrixScan_Device", "MatrixScan", value);
                }
            }
        }
        /// <summary>
        /// ChecksToMe is bound to MonitorChecks_Device1 and ChecksFromMe, below, to
        /// MonitorChecks_Device. The direction each name claims rests only on which relationship
        /// string it uses, so swapping the strings would swap the meaning with no error.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "MonitorChecks_Device1", "MonitorCheck")]
        public EntityCollection<MonitorCheck> MonitorChecks_ChecksToMe
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MonitorCheck>("GhostDBModel.MonitorChecks_Device1", "MonitorCheck");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MonitorCheck>("GhostDBModel.MonitorChecks_Device1", "MonitorCheck", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "MonitorChecks_Device", "MonitorCheck")]
        public EntityCollection<MonitorCheck> MonitorChecks_ChecksFromMe
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<MonitorCheck>("GhostDBModel.MonitorChecks_Device", "MonitorCheck");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<MonitorCheck>("GhostDBModel.MonitorChecks_Device", "MonitorCheck", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Device_Node", "Node")]
        public EntityCollection<Node> Nodes
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Node>("GhostDBModel.Device_Node", "Node");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Node>("GhostDBModel.Device_Node", "Node", value);
                }
            }
        }
        /// <summary>
        /// Many enclaves can hold one device through Device_Enclaves (Device.Enclave keeps
        /// Device_Enclave, the enclave the device belongs to).
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Device_Enclaves", "Enclave")]
        public EntityCollection<Enclave> Enclaves
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Enclave>("GhostDBModel.Device_Enclaves", "Enclave");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Enclave>("GhostDBModel.Device_Enclaves", "Enclave", value);
                }
            }
        }
        /// <summary>
        /// Bound to Services_Device. Enclave.Services uses a different relationship, so a service's
        /// link to a device and its link to an enclave are kept separately.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Services_Device", "Service")]
        public EntityCollection<Service> Services
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Service>("GhostDBModel.Services_Device", "Service");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Service>("GhostDBModel.Services_Device", "Service", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "UtilizationStores_Device1", "UtilizationStore")]
        public EntityCollection<UtilizationStore> UtilizationStores
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<UtilizationStore>("GhostDBModel.UtilizationStores_Device1", "UtilizationStore");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<UtilizationStore>("GhostDBModel.UtilizationStores_Device1", "UtilizationStore", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Device_VLANAssignment", "VLANAssignment")]
        public EntityCollection<VLANAssignment> VLANAssignments
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<VLANAssignment>("GhostDBModel.Device_VLANAssignment", "VLANAssignment");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<VLANAssignment>("GhostDBModel.Device_VLANAssignment", "VLANAssignment", value);
                }
            }
        }
        /// <summary>
        /// UtilRuleAssignment is not in the KnownType list. As the element type of a declared
        /// DataMember it is still known to DataContractSerializer.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "UtilRule_Device", "UtilRuleAssignment")]
        public EntityCollection<UtilRuleAssignment> UtilRuleAssignments
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<UtilRuleAssignment>("GhostDBModel.UtilRule_Device", "UtilRuleAssignment");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<UtilRuleAssignment>("GhostDBModel.UtilRule_Device", "UtilRuleAssignment", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "DecisionNode_Device", "DecisionNode")]
        public EntityCollection<DecisionNode> DecisionNodes
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DecisionNode>("GhostDBModel.DecisionNode_Device", "DecisionNode");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DecisionNode>("GhostDBModel.DecisionNode_Device", "DecisionNode", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Links_Device", "Link")]
        public EntityCollection<Link> Links
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Link>("GhostDBModel.Links_Device", "Link");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Link>("GhostDBModel.Links_Device", "Link", value);
                }
            }
        }
        /// <summary>
        /// Path here is the NetworkManagement entity. The file imports System but not System.IO, so
        /// the name does not clash with System.IO.Path.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Paths_Device", "Path")]
        public EntityCollection<Path> Paths
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Path>("GhostDBModel.Paths_Device", "Path");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Path>("GhostDBModel.Paths_Device", "Path", value);
                }
            }
        }
        /// <summary>
        /// Scans_ScansFromMe uses Scans_Device1 and Scans_ScansToMe, below, uses Scans_Device. As
        /// with the monitor checks, only those strings fix which direction each property covers.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Scans_Device1", "Scan")]
        public EntityCollection<Scan> Scans_ScansFromMe
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Scan>("GhostDBModel.Scans_Device1", "Scan");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Scan>("GhostDBModel.Scans_Device1", "Scan", value);
                }
            }
        }
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Scans_Device", "Scan")]
        public EntityCollection<Scan> Scans_ScansToMe
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Scan>("GhostDBModel.Scans_Device", "Scan");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Scan>("GhostDBModel.Scans_Device", "Scan", value);
                }
            }
        }
        #endregion
    }
}
