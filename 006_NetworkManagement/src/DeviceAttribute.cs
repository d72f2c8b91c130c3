/*
 * Maps the DeviceAttribute entity: a name with an optional text value tied to a device. It has its
 * own Guid key and a required Guid for the device. Setters follow the same hook-and-report
 * sequence as Device. The Device/DeviceReference pair reaches the owning device through the
 * Device_DeviceAttributes relationship. CreateDeviceAttribute fills the three required columns and
 * leaves daValue null.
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
    
    
    [EdmEntityType(NamespaceName="GhostDBModel", Name="DeviceAttribute")]
    [Serializable()]
    [DataContract(IsReference=true)]
    public partial class DeviceAttribute : EntityObject
    {
        #region Factory Method
        /// <summary>
        /// Create a new DeviceAttribute object.
        /// </summary>
        /// <param name="daID">Initial value of the daID property.</param>
        /// <param name="daDeviceID">Initial value of the daDeviceID property.</param>
        /// <param name="daName">Initial value of the daName property.</param>
        public static DeviceAttribute CreateDeviceAttribute(global::System.Guid daID, global::System.Guid daDeviceID, global::System.String daName)
        {
            // daName's setter passes false to SetValidValue, so calling the factory with a null
            // name throws ConstraintException before any object is returned.
            DeviceAttribute deviceAttribute = new DeviceAttribute();
            deviceAttribute.daID = daID;
            deviceAttribute.daDeviceID = daDeviceID;
            deviceAttribute.daName = daName;
            return deviceAttribute;
        }
        #endregion
        #region Primitive Properties
        /// <summary>
        /// daID is the entity key. Once the entity is attached, reporting a change to a key
        /// property throws InvalidOperationException. The equality check keeps a same-value
        /// assignment from ever reaching ReportPropertyChanging.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Guid daID
        {
            get
            {
                return _daID;
            }
            set
            {
                if (_daID != value)
                {
                    OndaIDChanging(value);
                    ReportPropertyChanging("daID");
                    _daID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("daID");
                    OndaIDChanged();
                }
            }
        }
        private global::System.Guid _daID;
        partial void OndaIDChanging(global::System.Guid value);
        partial void OndaIDChanged();
        /// <summary>
        /// daDeviceID is set independently of the Device navigation property below, and nothing in
        /// this class copies one into the other.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.Guid daDeviceID
        {
            get
            {
                return _daDeviceID;
            }
            set
            {
                OndaDeviceIDChanging(value);
                ReportPropertyChanging("daDeviceID");
                _daDeviceID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("daDeviceID");
                OndaDeviceIDChanged();
            }
        }
        private global::System.Guid _daDeviceID;
        partial void OndaDeviceIDChanging(global::System.Guid value);
        partial void OndaDeviceIDChanged();
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public global::System.String daName
        {
            get
            {
                return _daName;
            }
            set
            {
                OndaNameChanging(value);
                ReportPropertyChanging("daName");
                // false makes SetValidValue throw ConstraintException on null, matching
                // IsNullable=false; an empty string is still accepted.
                _daName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("daName");
                OndaNameChanged();
            }
        }
        private global::System.String _daName;
        partial void OndaNameChanging(global::System.String value);
        partial void OndaNameChanged();
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String daValue
        {
            get
            {
                return _daValue;
            }
            set
            {
                OndaValueChanging(value);
                ReportPropertyChanging("daValue");
                // Optional text value; null and the empty string are both valid and remain
                // different values.
                _daValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("daValue");
                OndaValueChanged();
            }
        }
        private global::System.String _daValue;
        partial void OndaValueChanging(global::System.String value);
        partial void OndaValueChanged();
        #endregion
        #region Navigation Properties
        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationProperty("GhostDBModel", "Device_DeviceAttributes", "Device")]
        public Device Device
        {
            get
            {
                // Returns null when no device is linked or the reference has not been loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Device_DeviceAttributes", "Device").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Device_DeviceAttributes", "Device").Value = value;
            }
        }
        /// <summary>
        /// Browsable(false) keeps the raw reference out of property grids. The setter binds a
        /// non-null reference through InitializeRelatedReference and ignores null.
        /// </summary>
        [DataMember()]
        [Browsable(false)]
        public EntityReference<Device> DeviceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Device_DeviceAttributes", "Device");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("GhostDBModel.Device_DeviceAttributes", "Device", value);
                }
            }
        }
        #endregion
    }
}
