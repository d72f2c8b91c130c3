/*
 * Represents a stored credential as an Entity Framework EntityObject in GhostDBModel. It holds a
 * Guid key, required Guid links to a credential type and an enclave, a required global-default
 * flag, and optional strings for username, password, encryption, hash type, crdPrivAuth and
 * crdPrivPhrase. Scalar setters pass through ReportPropertyChanging, SetValidValue and
 * ReportPropertyChanged, and navigation properties read and write through the RelationshipManager
 * over the Credential_CredentialType, Credentials_Enclave and DeviceCred_Creds associations.
 * ToString builds a label from the loaded type and the username or a masked password, and
 * PreDelete removes the linked DeviceCredential objects through a context the caller supplies.
 */
#pragma warning disable 1591

namespace NetworkManagement
{
    using System;
    using System.ComponentModel;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Credential")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class Credential : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Credential object.
        /// </summary>
        /// <param name="crdID">Initial value of the crdID property.</param>
        /// <param name="crdTypeID">Initial value of the crdTypeID property.</param>
        /// <param name="crdEnclaveID">Initial value of the crdEnclaveID property.</param>
        /// <param name="crdIsGlobalDefault">Initial value of the crdIsGlobalDefault property.</param>
        public static Credential CreateCredential(global::System.Guid crdID, global::System.Guid crdTypeID, global::System.Guid crdEnclaveID, global::System.Boolean crdIsGlobalDefault)
        {
            // The four parameters are exactly the non-nullable columns; the optional strings start
            // out null and are set afterwards through their own properties.
            Credential credential = new Credential();
            credential.crdID = crdID;
            credential.crdTypeID = crdTypeID;
            credential.crdEnclaveID = crdEnclaveID;
            credential.crdIsGlobalDefault = crdIsGlobalDefault;
            return credential;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid crdID
        {
            get
            {
                return _crdID;
            }
            set
            {
                // Only the key setter compares first, so reassigning the current crdID raises no
                // change events; every other setter here reports each assignment, even an
                // unchanged one.
                if (_crdID != value)
                {
                    ReportPropertyChanging("crdID");
                    _crdID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("crdID");
                }
            }
        }
        private global::System.Guid _crdID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String crdUsername
        {
            get
            {
                return _crdUsername;
            }
            set
            {
                ReportPropertyChanging("crdUsername");
                // Passing true lets SetValidValue accept null, matching IsNullable=true on the
                // attribute; all optional string columns in this class follow that pattern.
                _crdUsername = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("crdUsername");
            }
        }
        private global::System.String _crdUsername;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String crdPassword
        {
            get
            {
                return _crdPassword;
            }
            set
            {
                // Changing is reported before the field is overwritten and Changed after it, so
                // the tracker can still read the original value during the Changing call; swapping
                // these steps would record the new value as the original.
                ReportPropertyChanging("crdPassword");
                _crdPassword = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("crdPassword");
            }
        }
        private global::System.String _crdPassword;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid crdTypeID
        {
            get
            {
                return _crdTypeID;
            }
            set
            {
                // This Guid is what CredentialType.GetCredentialTypeEnumByID maps to a
                // CredentialUse value; any Guid outside that method's five known values makes the
                // lookup throw.
                ReportPropertyChanging("crdTypeID");
                _crdTypeID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("crdTypeID");
            }
        }
        private global::System.Guid _crdTypeID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String crdEncryption
        {
            get
            {
                return _crdEncryption;
            }
            set
            {
                ReportPropertyChanging("crdEncryption");
                _crdEncryption = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("crdEncryption");
            }
        }
        private global::System.String _crdEncryption;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String crdHashType
        {
            get
            {
                return _crdHashType;
            }
            set
            {
                ReportPropertyChanging("crdHashType");
                _crdHashType = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("crdHashType");
            }
        }
        private global::System.String _crdHashType;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String crdPrivAuth
        {
            get
            {
                return _crdPrivAuth;
            }
            set
            {
                ReportPropertyChanging("crdPrivAuth");
                _crdPrivAuth = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("crdPrivAuth");
            }
        }
        private global::System.String _crdPrivAuth;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String crdPrivPhrase
        {
            get
            {
                return _crdPrivPhrase;
            }
            set
            {
                ReportPropertyChanging("crdPrivPhrase");
                _crdPrivPhrase = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("crdPrivPhrase");
            }
        }
        private global::System.String _crdPrivPhrase;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid crdEnclaveID
        {
            get
            {
                return _crdEnclaveID;
            }
            set
            {
                ReportPropertyChanging("crdEnclaveID");
                _crdEnclaveID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("crdEnclaveID");
            }
        }
        private global::System.Guid _crdEnclaveID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean crdIsGlobalDefault
        {
            get
            {
                return _crdIsGlobalDefault;
            }
            set
            {
                ReportPropertyChanging("crdIsGlobalDefault");
                _crdIsGlobalDefault = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("crdIsGlobalDefault");
            }
        }
        private global::System.Boolean _crdIsGlobalDefault;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Credential_CredentialType", "CredentialType")]
        public NetworkManagement.CredentialType CredentialType
        {
            get
            {
                // Value is null until the related CredentialType has been loaded, for example
                // through CredentialTypeReference.Load() or an Include in the query, and assigning
                // it here changes the relationship the context tracks.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<NetworkManagement.CredentialType>("GhostDBModel.Credential_CredentialType", "CredentialType").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<NetworkManagement.CredentialType>("GhostDBModel.Credential_CredentialType", "CredentialType").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<NetworkManagement.CredentialType> CredentialTypeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<NetworkManagement.CredentialType>("GhostDBModel.Credential_CredentialType", "CredentialType");
            }
            set
            {
                // A null assignment is ignored and the current reference stays; a non-null
                // EntityReference is attached to this entity's relationship manager through
                // InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<NetworkManagement.CredentialType>("GhostDBModel.Credential_CredentialType", "CredentialType", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Credentials_Enclave", "Enclave")]
        public NetworkManagement.Enclave Enclave
        {
            get
            {
                // Same pattern as CredentialType, over the Credentials_Enclave association; the
                // value is null until the enclave is loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<NetworkManagement.Enclave>("GhostDBModel.Credentials_Enclave", "Enclave").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<NetworkManagement.Enclave>("GhostDBModel.Credentials_Enclave", "Enclave").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<NetworkManagement.Enclave> EnclaveReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<NetworkManagement.Enclave>("GhostDBModel.Credentials_Enclave", "Enclave");
            }
            set
            {
                // As with CredentialTypeReference, null is silently ignored rather than clearing
                // the relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<NetworkManagement.Enclave>("GhostDBModel.Credentials_Enclave", "Enclave", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "DeviceCred_Creds", "DeviceCredential")]
        public EntityCollection<NetworkManagement.DeviceCredential> DeviceCredentials
        {
            get
            {
                // Returns the live collection for the DeviceCred_Creds association; PreDelete
                // reads it repeatedly while its deletions shrink it.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<NetworkManagement.DeviceCredential>("GhostDBModel.DeviceCred_Creds", "DeviceCredential");
            }
            set
            {
                // A null collection is ignored; a non-null one is attached through
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<NetworkManagement.DeviceCredential>("GhostDBModel.DeviceCred_Creds", "DeviceCredential", value);
                }
            }
        }

        /// <summary>
        /// Shows "&lt;type name&gt; - &lt;username&gt;". If there is no username, it shows the
        /// first characters of the password, at most three and at most half of it, followed by five
        /// asterisks. For example, password "secret" gives "sec*****", and password "ab" gives
        /// "a*****". CredentialType must be loaded, and either crdUsername or crdPassword must be
        /// non-null, or this throws NullReferenceException.
        /// </summary>
        public override string ToString()
        {
            // The prefix length is Math.Min(Length / 2, 3) with integer division: an 8-character
            // password gives min(4,3)=3, a 5-character one gives 2, and a 1-character one gives 0,
            // which leaves only the asterisks. An empty username counts as missing, so it falls
            // through to the password branch.
            return string.Format("{0} - {1}", CredentialType.crtName, !string.IsNullOrEmpty(crdUsername) ? crdUsername : crdPassword.Substring(0, Math.Min(crdPassword.Length / 2, 3)) + "*****");
        }

        /// <summary>
        /// Marks every DeviceCredential linked to this credential as Deleted in dbmodel; nothing
        /// leaves the database until the caller saves that context.
        /// </summary>
        public void PreDelete(GhostDBEntities dbmodel)
        {
            DeviceCredential devcred;
            // The first item is re-read on each pass instead of using foreach, because
            // DeleteObject removes the deleted object from this relationship collection, and
            // changing a collection while enumerating it throws. The loop ends once the collection
            // is empty and does nothing if it starts empty.
            while ((devcred = DeviceCredentials.FirstOrDefault()) != null)
            {
                dbmodel.DeviceCredentials.DeleteObject(devcred);
            }

        }
        #endregion

    }
}
