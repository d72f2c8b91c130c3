/*
 * Maps the DeviceCommandCollection entity, which ties one device to one JobCommand through two
 * required Guid columns. It also holds an optional text value and a required last-updated time.
 * Scalar setters follow the usual hook-and-report order. Two navigation pairs reach the device and
 * the command through the DCC_Device and DCC_Command relationships. The factory takes all four
 * non-nullable values, and dccValue starts null.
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
    
    [EdmEntityType(NamespaceName="GhostDBModel", Name="DeviceCommandCollection")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class DeviceCommandCollection : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new DeviceCommandCollection object.
        /// </summary>
        /// <param name="dccID">Initial value of the dccID property.</param>
        /// <param name="dccDeviceID">Initial value of the dccDeviceID property.</param>
        /// <param name="dccCommandID">Initial value of the dccCommandID property.</param>
        /// <param name="dccLastUpdated">Initial value of the dccLastUpdated property.</param>
        public static DeviceCommandCollection CreateDeviceCommandCollection(global::System.Guid dccID, global::System.Guid dccDeviceID, global::System.Guid dccCommandID, global::System.DateTime dccLastUpdated)
        {
            // Every required column is a factory parameter, so no Guid.Empty or default time is
            // left behind unless the caller passes one.
            DeviceCommandCollection deviceCommandCollection = new DeviceCommandCollection();
            deviceCommandCollection.dccID = dccID;
            deviceCommandCollection.dccDeviceID = dccDeviceID;
            deviceCommandCollection.dccCommandID = dccCommandID;
            deviceCommandCollection.dccLastUpdated = dccLastUpdated;
            return deviceCommandCollection;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// Key property. The equality check stops a same-value assignment from reaching
        /// ReportPropertyChanging, which throws for key changes on an attached entity.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dccID
        {
            get
            {
                return _dccID;
            }
            set
            {
                if (_dccID != value)
                {
                    OndccIDChanging(value);
                    ReportPropertyChanging("dccID");
                    _dccID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("dccID");
                    OndccIDChanged();
                }
            }
        }
        private global::System.Guid _dccID;
        partial void OndccIDChanging(global::System.Guid value);
        partial void OndccIDChanged();
        /// <summary>
        /// dccValue is the only nullable column. It is not a factory parameter and starts null.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String dccValue
        {
            get
            {
                return _dccValue;
            }
            set
            {
                OndccValueChanging(value);
                ReportPropertyChanging("dccValue");
                _dccValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dccValue");
                OndccValueChanged();
            }
        }
        private global::System.String _dccValue;
        partial void OndccValueChanging(global::System.String value);
        partial void OndccValueChanged();
        /// <summary>
        /// dccDeviceID and dccCommandID are plain Guids and accept Guid.Empty. Neither setter
        /// touches the Device or JobCommand navigation properties below.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dccDeviceID
        {
            get
            {
                return _dccDeviceID;
            }
            set
            {
                OndccDeviceIDChanging(value);
                ReportPropertyChanging("dccDeviceID");
                _dccDeviceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dccDeviceID");
                OndccDeviceIDChanged();
            }
        }
        private global::System.Guid _dccDeviceID;
        partial void OndccDeviceIDChanging(global::System.Guid value);
        partial void OndccDeviceIDChanged();
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dccCommandID
        {
            get
            {
                return _dccCommandID;
            }
            set
            {
                OndccCommandIDChanging(value);
                ReportPropertyChanging("dccCommandID");
                _dccCommandID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dccCommandID");
                OndccCommandIDChanged();
            }
        }
        private global::System.Guid _dccCommandID;
        partial void OndccCommandIDChanging(global::System.Guid value);
        partial void OndccCommandIDChanged();
        /// <summary>
        /// A non-nullable DateTime, so an instance made with new and never assigned holds
        /// DateTime.MinValue here. SetValidValue keeps the DateTimeKind as passed, and local and
        /// UTC values are stored without conversion.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.DateTime dccLastUpdated
        {
            get
            {
                return _dccLastUpdated;
            }
            set
            {
                OndccLastUpdatedChanging(value);
                ReportPropertyChanging("dccLastUpdated");
                _dccLastUpdated = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dccLastUpdated");
                OndccLastUpdatedChanged();
            }
        }
        private global::System.DateTime _dccLastUpdated;
        partial void OndccLastUpdatedChanging(global::System.DateTime value);
        partial void OndccLastUpdatedChanged();
        #endregion
        #region Navigation Properties
        /// <summary>
        /// Device and DeviceReference share the DCC_Device relationship and role. Assigning null to
        /// Device removes the link.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "DCC_Device", "Device")]
        public Device Device
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.DCC_Device", "Device").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.DCC_Device", "Device").Value = value;
            }
        }
        [DataMember()]
        [Browsable(false)]
        public EntityReference<Device> DeviceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.DCC_Device", "Device");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("GhostDBModel.DCC_Device", "Device", value);
                }
            }
        }
        /// <summary>
        /// Uses DCC_Command. JobCommand's IDataErrorInfo part reports a blank jcCommand as an
        /// error.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "DCC_Command", "JobCommand")]
        public JobCommand JobCommand
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobCommand>("GhostDBModel.DCC_Command", "JobCommand").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobCommand>("GhostDBModel.DCC_Command", "JobCommand").Value = value;
            }
        }
        /// <summary>
        /// The setter binds a non-null EntityReference through InitializeRelatedReference; null is
        /// ignored.
        /// </summary>
        [DataMember()]
        [Browsable(false)]
        public EntityReference<JobCommand> JobCommandReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobCommand>("GhostDBModel.DCC_Command", "JobCommand");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<JobCommand>("GhostDBModel.DCC_Command", "JobCommand", value);
                }
            }
        }
        #endregion
    }
}
