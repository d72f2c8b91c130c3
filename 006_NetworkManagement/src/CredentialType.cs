/*
 * Represents a credential type entity in GhostDBModel, with a Guid key, a required name, a byte
 * order value, and the Credentials collection on the other side of the Credential_CredentialType
 * association. Three helpers translate between five fixed type Guids and
 * NetworkManagement.Terminal.CredentialUse: two static ones convert a Guid to the enum and back,
 * and an instance one converts this entity's own crtID. All three hard-code the same five pairs
 * and throw an Exception carrying the nm1000 message for anything else, so adding or changing a
 * type means editing every switch alike.
 */
#pragma warning disable 1591

namespace NetworkManagement
{
    using System;
    using System.Data.Objects;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="CredentialType")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class CredentialType : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new CredentialType object.
        /// </summary>
        /// <param name="crtID">Initial value of the crtID property.</param>
        /// <param name="crtName">Initial value of the crtName property.</param>
        /// <param name="crtOrder">Initial value of the crtOrder property.</param>
        public static CredentialType CreateCredentialType(global::System.Guid crtID, global::System.String crtName, global::System.Byte crtOrder)
        {
            CredentialType credentialType = new CredentialType();
            credentialType.crtID = crtID;
            credentialType.crtName = crtName;
            credentialType.crtOrder = crtOrder;
            return credentialType;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid crtID
        {
            get
            {
                return _crtID;
            }
            set
            {
                // As with the other key setters, an unchanged Guid is skipped without raising
                // change events.
                if (_crtID != value)
                {
                    ReportPropertyChanging("crtID");
                    _crtID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("crtID");
                }
            }
        }
        private global::System.Guid _crtID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String crtName
        {
            get
            {
                return _crtName;
            }
            set
            {
                ReportPropertyChanging("crtName");
                // False makes SetValidValue reject a null name, matching IsNullable=false.
                _crtName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("crtName");
            }
        }
        private global::System.String _crtName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Byte crtOrder
        {
            get
            {
                return _crtOrder;
            }
            set
            {
                // crtOrder is a Byte, so it can hold only 0 to 255; as a value type it has no null
                // case to check.
                ReportPropertyChanging("crtOrder");
                _crtOrder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("crtOrder");
            }
        }
        private global::System.Byte _crtOrder;
        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Credential_CredentialType", "Credential")]
        public EntityCollection<NetworkManagement.Credential> Credentials
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<NetworkManagement.Credential>("GhostDBModel.Credential_CredentialType", "Credential");
            }
            set
            {
                // Null is ignored here too; a non-null EntityCollection is attached through
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<NetworkManagement.Credential>("GhostDBModel.Credential_CredentialType", "Credential", value);
                }
            }
        }


        public static NetworkManagement.Terminal.CredentialUse GetCredentialTypeEnumByID(Guid guid)
        {
            // Guid.ToString() with no format gives lowercase hex in 8-4-4-4-12 form with hyphens,
            // which is why the case labels are written that way; a label in capitals or braces
            // would never match.
            String TypeID = guid.ToString();
            switch (TypeID)
            {
                case ("69bcde7a-1676-44bc-91cb-a9b8695a7cbf"):
                    return NetworkManagement.Terminal.CredentialUse.AAA;
                case ("1cbf3cca-3259-4bbd-a05a-d51fc00816d3"):
                    return NetworkManagement.Terminal.CredentialUse.ENABLE;
                case ("fc33f840-7d38-4e56-8267-344c2cc47b4f"):
                    return NetworkManagement.Terminal.CredentialUse.SNMP2;
                case ("922b43d3-aefa-457d-bc81-397fc99ccfd7"):
                    return NetworkManagement.Terminal.CredentialUse.SNMP3;
                case ("fe7d1d4d-4ec0-4915-9ed7-d0c2b4cb7a8d"):
                    return NetworkManagement.Terminal.CredentialUse.VTY;

                // Any Guid other than the five listed, such as a newly added type row, lands here
                // and throws instead of returning a default member.
                default:
                    throw new Exception(Global.GetErrorMessage("nm1000"));
            }

        }
        /// <summary>
        /// Inverse of GetCredentialTypeEnumByID: for each of the five members,
        /// GetCredentialTypeEnumByID(GetCredentialTypeID(x)) returns x again.
        /// </summary>
        public static Guid GetCredentialTypeID(NetworkManagement.Terminal.CredentialUse CredType)
        {
            switch (CredType)
            {
                case NetworkManagement.Terminal.CredentialUse.AAA:
                    return Guid.Parse("69bcde7a-1676-44bc-91cb-a9b8695a7cbf");
                case NetworkManagement.Terminal.CredentialUse.ENABLE:
                    return Guid.Parse("1cbf3cca-3259-4bbd-a05a-d51fc00816d3");
                case NetworkManagement.Terminal.CredentialUse.SNMP2:
                    return Guid.Parse("fc33f840-7d38-4e56-8267-344c2cc47b4f");
                case NetworkManagement.Terminal.CredentialUse.SNMP3:
                    return Guid.Parse("922b43d3-aefa-457d-bc81-397fc99ccfd7");
                case NetworkManagement.Terminal.CredentialUse.VTY:
                    return Guid.Parse("fe7d1d4d-4ec0-4915-9ed7-d0c2b4cb7a8d");

                // Reached for any CredentialUse value outside these five cases, such as an integer
                // cast to the enum type.
                default:
                    throw new Exception(Global.GetErrorMessage("nm1000"));
            }

        }
        /// <summary>
        /// Same table as GetCredentialTypeEnumByID, applied to this entity's own crtID, so a loaded
        /// row can be converted without passing its key.
        /// </summary>
        public NetworkManagement.Terminal.CredentialUse GetCredentialTypeEnum()
        {
            String TypeID = crtID.ToString();
            switch (TypeID)
            {
                case ("69bcde7a-1676-44bc-91cb-a9b8695a7cbf"):
                    return NetworkManagement.Terminal.CredentialUse.AAA;
                case ("1cbf3cca-3259-4bbd-a05a-d51fc00816d3"):
                    return NetworkManagement.Terminal.CredentialUse.ENABLE;
                case ("fc33f840-7d38-4e56-8267-344c2cc47b4f"):
                    return NetworkManagement.Terminal.CredentialUse.SNMP2;
                case ("922b43d3-aefa-457d-bc81-397fc99ccfd7"):
                    return NetworkManagement.Terminal.CredentialUse.SNMP3;
                case ("fe7d1d4d-4ec0-4915-9ed7-d0c2b4cb7a8d"):
                    return NetworkManagement.Terminal.CredentialUse.VTY;

                default:
                    throw new Exception(Global.GetErrorMessage("nm1000"));
            }

        }

        #endregion

    }
}
