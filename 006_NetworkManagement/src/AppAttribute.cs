/*
 * Maps one row of the GhostDBModel AppAttribute entity as an Entity Framework EntityObject, with a
 * Guid key and a required name string and value string. CreateAppAttribute fills all three through
 * the property setters. Each setter wraps the field write in ReportPropertyChanging and
 * ReportPropertyChanged, so the change tracker of a context the object is attached to records the
 * edit.
 */
#pragma warning disable 1591

namespace NetworkManagement
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="AppAttribute")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class AppAttribute : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new AppAttribute object.
        /// </summary>
        /// <param name="apaID">Initial value of the apaID property.</param>
        /// <param name="apaName">Initial value of the apaName property.</param>
        /// <param name="apaValue">Initial value of the apaValue property.</param>
        public static AppAttribute CreateAppAttribute(global::System.Guid apaID, global::System.String apaName, global::System.String apaValue)
        {
            // Assigning through the setters rather than the fields means the non-nullable checks
            // in apaName and apaValue also run here, so a null name or value fails at creation
            // instead of at save time.
            AppAttribute appAttribute = new AppAttribute();
            appAttribute.apaID = apaID;
            appAttribute.apaName = apaName;
            appAttribute.apaValue = apaValue;
            return appAttribute;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid apaID
        {
            get
            {
                return _apaID;
            }
            set
            {
                // Only the key setter compares before writing, so assigning the current Guid again
                // raises no change notification, while the string setters below report every
                // assignment, even of an unchanged value.
                if (_apaID != value)
                {
                    ReportPropertyChanging("apaID");
                    _apaID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("apaID");
                }
            }
        }
        private global::System.Guid _apaID;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String apaName
        {
            get
            {
                return _apaName;
            }
            set
            {
                ReportPropertyChanging("apaName");
                // Passing false marks the string as non-nullable, so SetValidValue rejects null
                // instead of storing it; apaValue follows the same rule.
                _apaName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("apaName");
            }
        }
        private global::System.String _apaName;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String apaValue
        {
            get
            {
                return _apaValue;
            }
            set
            {
                ReportPropertyChanging("apaValue");
                _apaValue = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("apaValue");
            }
        }
        private global::System.String _apaValue;
        #endregion
    
    }
}
