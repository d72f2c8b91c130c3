/*
 * Maps the EnclaveAttribute entity: a required name and an optional text value owned by an
 * enclave. It is keyed by its own Guid and holds the enclave's Guid. Setters run the usual
 * hook-and-report sequence. The Enclave/EnclaveReference pair uses Enclave_EnclaveAttributes, the
 * same relationship as Enclave.EnclaveAttributes, so a link made from either side shows on the
 * other.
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
    
    [EdmEntityType(NamespaceName="GhostDBModel", Name="EnclaveAttribute")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class EnclaveAttribute : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new EnclaveAttribute object.
        /// </summary>
        /// <param name="eatID">Initial value of the eatID property.</param>
        /// <param name="eatEnclaveID">Initial value of the eatEnclaveID property.</param>
        /// <param name="eatName">Initial value of the eatName property.</param>
        public static EnclaveAttribute CreateEnclaveAttribute(global::System.Guid eatID, global::System.Guid eatEnclaveID, global::System.String eatName)
        {
            // eatName must be non-null here because its setter passes false; eatValue is left
            // null.
            EnclaveAttribute enclaveAttribute = new EnclaveAttribute();
            enclaveAttribute.eatID = eatID;
            enclaveAttribute.eatEnclaveID = eatEnclaveID;
            enclaveAttribute.eatName = eatName;
            return enclaveAttribute;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// Key property; the equality check keeps a same-value assignment from reaching
        /// ReportPropertyChanging.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid eatID
        {
            get
            {
                return _eatID;
            }
            set
            {
                if (_eatID != value)
                {
                    OneatIDChanging(value);
                    ReportPropertyChanging("eatID");
                    _eatID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("eatID");
                    OneatIDChanged();
                }
            }
        }
        private global::System.Guid _eatID;
        partial void OneatIDChanging(global::System.Guid value);
        partial void OneatIDChanged();
        /// <summary>
        /// Enclave.SetAttribute creates attributes with new and never assigns this field, so rows
        /// made there hold Guid.Empty here unless something else sets it.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid eatEnclaveID
        {
            get
            {
                return _eatEnclaveID;
            }
            set
            {
                OneatEnclaveIDChanging(value);
                ReportPropertyChanging("eatEnclaveID");
                _eatEnclaveID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("eatEnclaveID");
                OneatEnclaveIDChanged();
            }
        }
        private global::System.Guid _eatEnclaveID;
        partial void OneatEnclaveIDChanging(global::System.Guid value);
        partial void OneatEnclaveIDChanged();
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String eatName
        {
            get
            {
                return _eatName;
            }
            set
            {
                OneatNameChanging(value);
                ReportPropertyChanging("eatName");
                // Null throws ConstraintException, so a value set through this setter never leaves
                // eatName null for the ToLower() calls in Enclave's lookups.
                _eatName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("eatName");
                OneatNameChanged();
            }
        }
        private global::System.String _eatName;
        partial void OneatNameChanging(global::System.String value);
        partial void OneatNameChanged();
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String eatValue
        {
            get
            {
                return _eatValue;
            }
            set
            {
                OneatValueChanging(value);
                ReportPropertyChanging("eatValue");
                // Nullable text. Enclave.SetAttribute fills it with Value.ToString(), so
                // non-string values are kept in their ToString form.
                _eatValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("eatValue");
                OneatValueChanged();
            }
        }
        private global::System.String _eatValue;
        partial void OneatValueChanging(global::System.String value);
        partial void OneatValueChanged();
        #endregion
        #region Navigation Properties
        /// <summary>
        /// Shares Enclave_EnclaveAttributes with Enclave.EnclaveAttributes. Setting an enclave
        /// links from both sides, and setting null removes the link.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Enclave_EnclaveAttributes", "Enclave")]
        public Enclave Enclave
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Enclave_EnclaveAttributes", "Enclave").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Enclave_EnclaveAttributes", "Enclave").Value = value;
            }
        }
        /// <summary>
        /// The setter binds a non-null reference through InitializeRelatedReference and ignores
        /// null.
        /// </summary>
        [DataMember()]
        [Browsable(false)]
        public EntityReference<Enclave> EnclaveReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Enclave>("GhostDBModel.Enclave_EnclaveAttributes", "Enclave");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Enclave>("GhostDBModel.Enclave_EnclaveAttributes", "Enclave", value);
                }
            }
        }
        #endregion
    }
}
