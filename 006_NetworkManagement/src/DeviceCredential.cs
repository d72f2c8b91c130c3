/*
 * Maps the DeviceCredential entity, which pairs a device Guid with a credential Guid. It also
 * holds a success flag, an int order and a nullable last-attempt time. Scalar setters use the same
 * hook-and-report sequence. The two navigation pairs resolve the Credential and the Device through
 * DeviceCred_Creds and DeviceCreds_Device. SessionFailedAttempts is an in-memory counter outside
 * the model. Enclave.UpdateDefaultCredentials creates these rows with new and sets only dcID, so
 * its rows keep default values in the other columns.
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
    
    
    [EdmEntityType(NamespaceName="GhostDBModel", Name="DeviceCredential")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class DeviceCredential : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new DeviceCredential object.
        /// </summary>
        /// <param name="dcID">Initial value of the dcID property.</param>
        /// <param name="dcDeviceID">Initial value of the dcDeviceID property.</param>
        /// <param name="dcCredID">Initial value of the dcCredID property.</param>
        /// <param name="dcSuccessful">Initial value of the dcSuccessful property.</param>
        /// <param name="dcOrder">Initial value of the dcOrder property.</param>
        public static DeviceCredential CreateDeviceCredential(global::System.Guid dcID, global::System.Guid dcDeviceID, global::System.Guid dcCredID, global::System.Boolean dcSuccessful, global::System.Int32 dcOrder)
        {
            // The factory takes all five required values, and dcLastAttempt is left null.
            DeviceCredential deviceCredential = new DeviceCredential();
            deviceCredential.dcID = dcID;
            deviceCredential.dcDeviceID = dcDeviceID;
            deviceCredential.dcCredID = dcCredID;
            deviceCredential.dcSuccessful = dcSuccessful;
            deviceCredential.dcOrder = dcOrder;
            return deviceCredential;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// Key property; the equality check keeps a same-value assignment away from
        /// ReportPropertyChanging, which throws for key changes once attached.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dcID
        {
            get
            {
                return _dcID;
            }
            set
            {
                if (_dcID != value)
                {
                    OndcIDChanging(value);
                    ReportPropertyChanging("dcID");
                    _dcID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("dcID");
                    OndcIDChanged();
                }
            }
        }
        private global::System.Guid _dcID;
        partial void OndcIDChanging(global::System.Guid value);
        partial void OndcIDChanged();
        /// <summary>
        /// UpdateDefaultCredentials compares dcCredID with each default credential's crdID to
        /// decide whether a link already exists. A row whose dcCredID does not hold its
        /// credential's ID is therefore not recognised as that link.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dcDeviceID
        {
            get
            {
                return _dcDeviceID;
            }
            set
            {
                OndcDeviceIDChanging(value);
                ReportPropertyChanging("dcDeviceID");
                _dcDeviceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dcDeviceID");
                OndcDeviceIDChanged();
            }
        }
        private global::System.Guid _dcDeviceID;
        partial void OndcDeviceIDChanging(global::System.Guid value);
        partial void OndcDeviceIDChanged();
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid dcCredID
        {
            get
            {
                return _dcCredID;
            }
            set
            {
                OndcCredIDChanging(value);
                ReportPropertyChanging("dcCredID");
                _dcCredID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dcCredID");
                OndcCredIDChanged();
            }
        }
        private global::System.Guid _dcCredID;
        partial void OndcCredIDChanging(global::System.Guid value);
        partial void OndcCredIDChanged();
        /// <summary>
        /// Non-nullable bool; a row created with new, as UpdateDefaultCredentials does, starts
        /// false.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Boolean dcSuccessful
        {
            get
            {
                return _dcSuccessful;
            }
            set
            {
                OndcSuccessfulChanging(value);
                ReportPropertyChanging("dcSuccessful");
                _dcSuccessful = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dcSuccessful");
                OndcSuccessfulChanged();
            }
        }
        private global::System.Boolean _dcSuccessful;
        partial void OndcSuccessfulChanging(global::System.Boolean value);
        partial void OndcSuccessfulChanged();
        /// <summary>
        /// Int32 with no range check. Rows created with new start at 0, so several such rows can
        /// share order 0.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 dcOrder
        {
            get
            {
                return _dcOrder;
            }
            set
            {
                OndcOrderChanging(value);
                ReportPropertyChanging("dcOrder");
                _dcOrder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dcOrder");
                OndcOrderChanged();
            }
        }
        private global::System.Int32 _dcOrder;
        partial void OndcOrderChanging(global::System.Int32 value);
        partial void OndcOrderChanged();
        /// <summary>
        /// Nullable; null until an attempt time is stored.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.DateTime? dcLastAttempt
        {
            get
            {
                return _dcLastAttempt;
            }
            set
            {
                OndcLastAttemptChanging(value);
                ReportPropertyChanging("dcLastAttempt");
                _dcLastAttempt = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("dcLastAttempt");
                OndcLastAttemptChanged();
            }
        }
        private global::System.DateTime? _dcLastAttempt;
        partial void OndcLastAttemptChanging(global::System.DateTime? value);
        partial void OndcLastAttemptChanged();
        #endregion
        #region Navigation Properties
        /// <summary>
        /// Credential and CredentialReference share DeviceCred_Creds. Assigning null to Credential
        /// removes the link.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "DeviceCred_Creds", "Credential")]
        public Credential Credential
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Credential>("GhostDBModel.DeviceCred_Creds", "Credential").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Credential>("GhostDBModel.DeviceCred_Creds", "Credential").Value = value;
            }
        }
        [DataMember()]
        [Browsable(false)]
        public EntityReference<Credential> CredentialReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Credential>("GhostDBModel.DeviceCred_Creds", "Credential");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Credential>("GhostDBModel.DeviceCred_Creds", "Credential", value);
                }
            }
        }
        /// <summary>
        /// Device and DeviceReference share DeviceCreds_Device. UpdateDefaultCredentials adds rows
        /// through Device.DeviceCredentials rather than through this property.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "DeviceCreds_Device", "Device")]
        public Device Device
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.DeviceCreds_Device", "Device").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.DeviceCreds_Device", "Device").Value = value;
            }
        }
        /// <summary>
        /// The setter binds a non-null reference through InitializeRelatedReference and ignores
        /// null.
        /// </summary>
        [DataMember()]
        [Browsable(false)]
        public EntityReference<Device> DeviceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.DeviceCreds_Device", "Device");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("GhostDBModel.DeviceCreds_Device", "Device", value);
                }
            }
        }
        #endregion
        #region Session Variables
        /// <summary>
        /// Held only in memory. It has neither EdmScalarProperty nor DataMember, so the context
        /// never stores it and DataContract serialization leaves it out. Each new or newly
        /// materialized object starts at 0.
        /// </summary>
        public int SessionFailedAttempts { get { return sessionFailedAttempts; } set { sessionFailedAttempts = value; } }
        private int sessionFailedAttempts;
        #endregion
    }
}
