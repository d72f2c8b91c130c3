/*
 * Defines the Service entity for the GhostDBModel "Service" type, with a Guid key, a required
 * name, two required Guids, a running flag and two optional strings. Every mapped setter sends its
 * value through StructuralObject.SetValidValue between ReportPropertyChanging and
 * ReportPropertyChanged, so the object context tracks each edit. Enclave and EnclaveReference
 * share one RelationshipManager reference for the "Serivce_Enclave" association, spelled exactly
 * as the model names it. CreateService fills the five required values through those setters.
 */
namespace NetworkManagement
{
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Service")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Service : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Service object.
        /// </summary>
        /// <param name="svcID">Initial value of the svcID property.</param>
        /// <param name="svcName">Initial value of the svcName property.</param>
        /// <param name="svcEnclaveID">Initial value of the svcEnclaveID property.</param>
        /// <param name="svcPlugInID">Initial value of the svcPlugInID property.</param>
        /// <param name="svcIsRunning">Initial value of the svcIsRunning property.</param>
        public static Service CreateService(global::System.Guid svcID, global::System.String svcName, global::System.Guid svcEnclaveID, global::System.Guid svcPlugInID, global::System.Boolean svcIsRunning)
        {
            // svcName is the only argument that can make this throw. The name setter rejects null,
            // while the Guid and bool values are stored as given.
            Service service = new Service();
            service.svcID = svcID;
            service.svcName = svcName;
            service.svcEnclaveID = svcEnclaveID;
            service.svcPlugInID = svcPlugInID;
            service.svcIsRunning = svcIsRunning;
            return service;
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid svcID
        {
            get
            {
                return _svcID;
            }
            set
            {
                // Reassigning the current key does nothing and raises no notifications. Only a
                // different Guid goes through the change-reporting path.
                if (_svcID != value)
                {
                    ReportPropertyChanging("svcID");
                    _svcID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("svcID");
                }
            }
        }
        private global::System.Guid _svcID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String svcName
        {
            get
            {
                return _svcName;
            }
            set
            {
                ReportPropertyChanging("svcName");
                // Non-nullable string. A null name throws a ConstraintException, and an empty
                // string is accepted.
                _svcName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("svcName");
            }
        }
        private global::System.String _svcName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String svcDescription
        {
            get
            {
                return _svcDescription;
            }
            set
            {
                ReportPropertyChanging("svcDescription");
                // Nullable string. Null is stored as is, and every write is reported as a change.
                _svcDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("svcDescription");
            }
        }
        private global::System.String _svcDescription;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String svcSettings
        {
            get
            {
                return _svcSettings;
            }
            set
            {
                ReportPropertyChanging("svcSettings");
                // Settings are kept as one opaque string. This class neither parses nor validates
                // its content.
                _svcSettings = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("svcSettings");
            }
        }
        private global::System.String _svcSettings;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid svcEnclaveID
        {
            get
            {
                return _svcEnclaveID;
            }
            set
            {
                // svcEnclaveID is a separate scalar column from the Enclave navigation property
                // below. Nothing in this class keeps the two in step.
                ReportPropertyChanging("svcEnclaveID");
                _svcEnclaveID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("svcEnclaveID");
            }
        }
        private global::System.Guid _svcEnclaveID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid svcPlugInID
        {
            get
            {
                return _svcPlugInID;
            }
            set
            {
                ReportPropertyChanging("svcPlugInID");
                _svcPlugInID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("svcPlugInID");
            }
        }
        private global::System.Guid _svcPlugInID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean svcIsRunning
        {
            get
            {
                return _svcIsRunning;
            }
            set
            {
                // Reported on every assignment, including writing the same bool again.
                ReportPropertyChanging("svcIsRunning");
                _svcIsRunning = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("svcIsRunning");
            }
        }
        private global::System.Boolean _svcIsRunning;

        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Serivce_Enclave", "Enclave")]
        public Enclave Enclave
        {
            get
            {
                // The association name and role must match the model exactly as written, including
                // "Serivce_Enclave". The result can be null when no Enclave is attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Serivce_Enclave", "Enclave").Value;
            }
            // Setting Value updates the association in the context. Assigning null removes the
            // related Enclave.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Serivce_Enclave", "Enclave").Value = value;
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
                // Returns the same EntityReference the Enclave property uses. This gives callers
                // access to load or inspect the reference directly.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Serivce_Enclave", "Enclave");
            }
            set
            {
                // Null assignments are ignored, so the existing reference stays in place. Only a
                // non-null reference is passed to InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Enclave>("GhostDBModel.Serivce_Enclave", "Enclave", value);
                }
            }
        }

        #endregion
    }
}
