/*
 * Models one log entry as an Entity Framework entity. Each entry has a required message, level and
 * timestamp, plus optional device and activity Guids and an optional category. Each mapped setter
 * reports its change to the change tracker, and the string setters enforce nullability through
 * StructuralObject.SetValidValue. DeviceName sits outside the mapping as a plain in-memory
 * property.
 */
using System;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;

namespace NetworkManagement
{
    /// <summary>
    /// Mapped to GhostDBModel's Log entity. It has no navigation properties, so logDeviceID is a
    /// bare Guid rather than a resolved Device.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Log")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Log : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Log object.
        /// </summary>
        /// <param name="logID">Initial value of the logID property.</param>
        /// <param name="logMessage">Initial value of the logMessage property.</param>
        /// <param name="logLevel">Initial value of the logLevel property.</param>
        /// <param name="logDateTime">Initial value of the logDateTime property.</param>
        public static Log CreateLog(global::System.Guid logID, global::System.String logMessage, global::System.String logLevel, global::System.DateTime logDateTime)
        {
            // Covers the four non-nullable columns; logDeviceID, logCategory and logActivityID
            // stay null. A null logMessage or logLevel makes its setter throw here.
            Log log = new Log();
            log.logID = logID;
            log.logMessage = logMessage;
            log.logLevel = logLevel;
            log.logDateTime = logDateTime;
            return log;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// Entity key. An unchanged value raises no events.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid logID
        {
            get
            {
                return this._logID;
            }
            set
            {
                if (this._logID != value)
                {
                    this.ReportPropertyChanging("logID");
                    this._logID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("logID");
                }
            }
        }
        private global::System.Guid _logID;
    
        /// <summary>
        /// Nullable, so an entry need not name a device.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> logDeviceID
        {
            get
            {
                return this._logDeviceID;
            }
            set
            {
                this.ReportPropertyChanging("logDeviceID");
                this._logDeviceID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("logDeviceID");
            }
        }
        private Nullable<global::System.Guid> _logDeviceID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String logMessage
        {
            get
            {
                return this._logMessage;
            }
            set
            {
                this.ReportPropertyChanging("logMessage");
                // Passing false makes a null message throw ConstraintException instead of being
                // stored.
                this._logMessage = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("logMessage");
            }
        }
        private global::System.String _logMessage;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String logLevel
        {
            get
            {
                return this._logLevel;
            }
            set
            {
                this.ReportPropertyChanging("logLevel");
                // Required, like logMessage. The level is free text, with no check against a fixed
                // set of values.
                this._logLevel = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("logLevel");
            }
        }
        private global::System.String _logLevel;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String logCategory
        {
            get
            {
                return this._logCategory;
            }
            set
            {
                this.ReportPropertyChanging("logCategory");
                // Passing true allows null, matching IsNullable=true on the mapping.
                this._logCategory = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("logCategory");
            }
        }
        private global::System.String _logCategory;
    
        /// <summary>
        /// Required and non-nullable. An entry created without the factory keeps DateTime.MinValue
        /// until this is assigned.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.DateTime logDateTime
        {
            get
            {
                return this._logDateTime;
            }
            set
            {
                this.ReportPropertyChanging("logDateTime");
                this._logDateTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("logDateTime");
            }
        }
        private global::System.DateTime _logDateTime;
    
        /// <summary>
        /// Nullable Guid, tracked like logDeviceID.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> logActivityID
        {
            get
            {
                return this._logActivityID;
            }
            set
            {
                this.ReportPropertyChanging("logActivityID");
                this._logActivityID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("logActivityID");
            }
        }
        private Nullable<global::System.Guid> _logActivityID;

        #endregion

        #region Additional Properties
        /// <summary>
        /// Has no EDM or DataMember attribute, so it is neither stored nor sent by the data
        /// contract serializer, and its setter raises no notifications. It holds a value only when
        /// code sets it after loading.
        /// </summary>
        public string DeviceName { get; set; }     
        #endregion
    }
}
