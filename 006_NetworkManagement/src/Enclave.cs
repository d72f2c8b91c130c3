/*
 * Maps the Enclave entity: a Guid key, a required name and an optional description. It has
 * collections for credentials, devices, services, filters and name/value attributes. Setters
 * follow the hook-and-report order, and each collection comes from the RelationshipManager by
 * relationship name. The Enclave part in LogicalLayer.cs does case-insensitive attribute lookups
 * on EnclaveAttributes. The same part walks EnclaveFilters in efOrder to decide whether an address
 * is allowed.
 */
namespace NetworkManagement
{
    using System;
    using System.Data.Common;
    using System.Data.Common.CommandTrees;
    using System.Data.Metadata.Edm;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [EdmEntityType(NamespaceName="GhostDBModel", Name="Enclave")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class Enclave : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new Enclave object.
        /// </summary>
        /// <param name="encID">Initial value of the encID property.</param>
        /// <param name="encName">Initial value of the encName property.</param>
        public static Enclave CreateEnclave(global::System.Guid encID, global::System.String encName)
        {
            // encName's setter rejects null, so CreateEnclave(id, null) throws
            // ConstraintException; an empty name is accepted.
            Enclave enclave = new Enclave();
            enclave.encID = encID;
            enclave.encName = encName;
            return enclave;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// Key property; the equality check keeps a same-value assignment from reaching
        /// ReportPropertyChanging.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid encID
        {
            get
            {
                return _encID;
            }
            set
            {
                if (_encID != value)
                {
                    OnencIDChanging(value);
                    ReportPropertyChanging("encID");
                    _encID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("encID");
                    OnencIDChanged();
                }
            }
        }
        private global::System.Guid _encID;
        partial void OnencIDChanging(global::System.Guid value);
        partial void OnencIDChanged();
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String encName
        {
            get
            {
                return _encName;
            }
            set
            {
                OnencNameChanging(value);
                ReportPropertyChanging("encName");
                _encName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("encName");
                OnencNameChanged();
            }
        }
        private global::System.String _encName;
        partial void OnencNameChanging(global::System.String value);
        partial void OnencNameChanged();
        /// <summary>
        /// Optional, and not a factory parameter, so it starts null.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String encDescription
        {
            get
            {
                return _encDescription;
            }
            set
            {
                OnencDescriptionChanging(value);
                ReportPropertyChanging("encDescription");
                _encDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("encDescription");
                OnencDescriptionChanged();
            }
        }
        private global::System.String _encDescription;
        partial void OnencDescriptionChanging(global::System.String value);
        partial void OnencDescriptionChanged();
        #endregion
        #region Navigation Properties
        /// <summary>
        /// Credentials linked through Credentials_Enclave. UpdateDefaultCredentials does not read
        /// this collection; it picks credentials by crdIsGlobalDefault across the whole context.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Credentials_Enclave", "Credential")]
        public EntityCollection<Credential> Credentials
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Credential>("GhostDBModel.Credentials_Enclave", "Credential");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Credential>("GhostDBModel.Credentials_Enclave", "Credential", value);
                }
            }
        }
        /// <summary>
        /// Uses Device_Enclave, while Device.Enclaves uses Device_Enclaves. The two collections
        /// belong to different relationships, so adding a device here does not put this enclave
        /// into that device's Enclaves.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Device_Enclave", "Device")]
        public EntityCollection<Device> Devices
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Device>("GhostDBModel.Device_Enclave", "Device");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Device>("GhostDBModel.Device_Enclave", "Device", value);
                }
            }
        }
        /// <summary>
        /// Bound to Serivce_Enclave exactly as spelled; the string must match the model's
        /// relationship name character for character.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Serivce_Enclave", "Service")]
        public EntityCollection<Service> Services
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Service>("GhostDBModel.Serivce_Enclave", "Service");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Service>("GhostDBModel.Serivce_Enclave", "Service", value);
                }
            }
        }
        /// <summary>
        /// The filters NetworkFilterAllows walks in efOrder. When the collection is empty, every
        /// address is allowed.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "EnclaveFilter_Enclave", "EnclaveFilter")]
        public EntityCollection<EnclaveFilter> EnclaveFilters
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EnclaveFilter>("GhostDBModel.EnclaveFilter_Enclave", "EnclaveFilter");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EnclaveFilter>("GhostDBModel.EnclaveFilter_Enclave", "EnclaveFilter", value);
                }
            }
        }
        /// <summary>
        /// Searched by SetAttribute and GetAttribute. Nothing here stops two entries whose names
        /// differ only in case, and the lookups then use the first one found.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Enclave_EnclaveAttributes", "EnclaveAttribute")]
        public EntityCollection<EnclaveAttribute> EnclaveAttributes
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<EnclaveAttribute>("GhostDBModel.Enclave_EnclaveAttributes", "EnclaveAttribute");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<EnclaveAttribute>("GhostDBModel.Enclave_EnclaveAttributes", "EnclaveAttribute", value);
                }
            }
        }
        #endregion
    }
}
