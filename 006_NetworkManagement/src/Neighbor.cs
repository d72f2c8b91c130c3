/*
 * Defines the Neighbor entity that Entity Framework maps to the GhostDBModel "Neighbor" type: a
 * row keyed by neiID and tied to a device through neiDeviceID, plus nullable Guid and string
 * columns. Each mapped property keeps its value in a private field and wraps every write between
 * ReportPropertyChanging and ReportPropertyChanged, so the object context's change tracker and any
 * PropertyChanged listeners see each edit. Device and DeviceReference both resolve the same
 * RelationshipManager reference for the "Neighbor_Device" association, so a change made through
 * one is visible through the other. CreateNeighbor builds a new instance with only the two
 * required Guids filled in.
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
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Neighbor")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Neighbor : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Neighbor object.
        /// </summary>
        /// <param name="neiID">Initial value of the neiID property.</param>
        /// <param name="neiDeviceID">Initial value of the neiDeviceID property.</param>
        public static Neighbor CreateNeighbor(global::System.Guid neiID, global::System.Guid neiDeviceID)
        {
            // The values are assigned through the public setters rather than the fields, so the
            // usual change notifications fire. Every nullable property is left at null.
            Neighbor neighbor = new Neighbor();
            neighbor.neiID = neiID;
            neighbor.neiDeviceID = neiDeviceID;
            return neighbor;
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid neiID
        {
            get
            {
                return _neiID;
            }
            set
            {
                // Assigning the key its current value is a no-op with no notifications. Only a
                // real change is reported to the change tracker, where a key change on a tracked
                // entity is treated differently from an ordinary edit.
                if (_neiID != value)
                {
                    ReportPropertyChanging("neiID");
                    // For a Guid, SetValidValue only returns the value, so this step cannot reject
                    // input. The notification pair around it is what matters.
                    _neiID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("neiID");
                }
            }
        }
        private global::System.Guid _neiID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid neiDeviceID
        {
            get
            {
                return _neiDeviceID;
            }
            set
            {
                // Unlike the key, this setter has no equality check. It reports a change on every
                // assignment, even when the same Guid is written again, which can mark the
                // property modified without a real change.
                ReportPropertyChanging("neiDeviceID");
                _neiDeviceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("neiDeviceID");
            }
        }
        private global::System.Guid _neiDeviceID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> neiRemoteDeviceID
        {
            get
            {
                return _neiRemoteDeviceID;
            }
            set
            {
                // Nullable Guid columns accept null. SetValidValue passes both null and a value
                // through unchanged.
                ReportPropertyChanging("neiRemoteDeviceID");
                _neiRemoteDeviceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("neiRemoteDeviceID");
            }
        }
        private Nullable<global::System.Guid> _neiRemoteDeviceID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String neiRemoteName
        {
            get
            {
                return _neiRemoteName;
            }
            set
            {
                ReportPropertyChanging("neiRemoteName");
                // The true argument tells SetValidValue that null is allowed here. The same rule
                // holds for every string column in this class, so none of them can throw on a null
                // assignment.
                _neiRemoteName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("neiRemoteName");
            }
        }
        private global::System.String _neiRemoteName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String neiRemoteIP
        {
            get
            {
                return _neiRemoteIP;
            }
            set
            {
                ReportPropertyChanging("neiRemoteIP");
                _neiRemoteIP = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("neiRemoteIP");
            }
        }
        private global::System.String _neiRemoteIP;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String neiRemoteInterface
        {
            get
            {
                return _neiRemoteInterface;
            }
            set
            {
                ReportPropertyChanging("neiRemoteInterface");
                _neiRemoteInterface = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("neiRemoteInterface");
            }
        }
        private global::System.String _neiRemoteInterface;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> neiRemoteIntID
        {
            get
            {
                return _neiRemoteIntID;
            }
            set
            {
                ReportPropertyChanging("neiRemoteIntID");
                // Stored independently of neiRemoteDeviceID and neiRemoteInterface. Nothing in
                // this class keeps the Guid and the string forms consistent with each other.
                _neiRemoteIntID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("neiRemoteIntID");
            }
        }
        private Nullable<global::System.Guid> _neiRemoteIntID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String neiLocalInterface
        {
            get
            {
                return _neiLocalInterface;
            }
            set
            {
                ReportPropertyChanging("neiLocalInterface");
                _neiLocalInterface = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("neiLocalInterface");
            }
        }
        private global::System.String _neiLocalInterface;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> neiLocalIntID
        {
            get
            {
                return _neiLocalIntID;
            }
            set
            {
                ReportPropertyChanging("neiLocalIntID");
                // Same pattern as neiRemoteIntID. Null is accepted, and every assignment is
                // reported even when the value is unchanged.
                _neiLocalIntID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("neiLocalIntID");
            }
        }
        private Nullable<global::System.Guid> _neiLocalIntID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String neiDiscoveryMethod
        {
            get
            {
                return _neiDiscoveryMethod;
            }
            set
            {
                ReportPropertyChanging("neiDiscoveryMethod");
                // Free text with no allowed-values check in this class. Any string, including
                // null, is stored as given.
                _neiDiscoveryMethod = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("neiDiscoveryMethod");
            }
        }
        private global::System.String _neiDiscoveryMethod;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String neiCapabilities
        {
            get
            {
                return _neiCapabilities;
            }
            set
            {
                ReportPropertyChanging("neiCapabilities");
                _neiCapabilities = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("neiCapabilities");
            }
        }
        private global::System.String _neiCapabilities;

        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Neighbor_Device", "Device")]
        public Device Device
        {
            get
            {
                // The relationship name and role here must match the model exactly
                // ("GhostDBModel.Neighbor_Device", role "Device"), or the RelationshipManager
                // cannot find the association. The result is whatever the reference currently
                // holds, which can be null if nothing is attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Neighbor_Device", "Device").Value;
            }
            // Writing through the reference's Value updates the association in the object context.
            // Assigning null clears the related Device.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Neighbor_Device", "Device").Value = value;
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
                // Returns the EntityReference object itself rather than the Device, which lets
                // callers check or load the related Device explicitly. It is the same reference
                // the Device property reads and writes.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Neighbor_Device", "Device");
            }
            set
            {
                // A null assignment is ignored and leaves the existing reference in place. Only a
                // non-null reference is passed to InitializeRelatedReference.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("GhostDBModel.Neighbor_Device", "Device", value);
                }
            }
        }

        #endregion
    }
}
