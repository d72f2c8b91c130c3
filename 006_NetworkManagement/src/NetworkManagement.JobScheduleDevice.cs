/*
 * Models the join row that ties one JobSchedule to one Device as an Entity Framework entity. The
 * three Guid scalars are change-tracked through ReportPropertyChanging and ReportPropertyChanged.
 * The two navigation properties resolve the linked Device and JobSchedule through the relationship
 * manager rather than by reading the Guid columns. Its JobSchedule end belongs to the same
 * association as JobSchedule.JobScheduleDevices, so the schedule's collection and this reference
 * describe one link.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace NetworkManagement
{
    /// <summary>
    /// Mapped to GhostDBModel's JobScheduleDevice entity. Reference tracking in the data contract
    /// lets a schedule and its device rows serialize without repeating shared objects.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="JobScheduleDevice")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class JobScheduleDevice : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new JobScheduleDevice object.
        /// </summary>
        /// <param name="jsdID">Initial value of the jsdID property.</param>
        /// <param name="jsDeviceID">Initial value of the jsDeviceID property.</param>
        /// <param name="jsJobScheduleID">Initial value of the jsJobScheduleID property.</param>
        public static JobScheduleDevice CreateJobScheduleDevice(global::System.Guid jsdID, global::System.Guid jsDeviceID, global::System.Guid jsJobScheduleID)
        {
            // Fills the key and both Guid columns. The Device and JobSchedule references start
            // empty until they are assigned or loaded.
            JobScheduleDevice jobScheduleDevice = new JobScheduleDevice();
            jobScheduleDevice.jsdID = jsdID;
            jobScheduleDevice.jsDeviceID = jsDeviceID;
            jobScheduleDevice.jsJobScheduleID = jsJobScheduleID;
            return jobScheduleDevice;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// Entity key. The equality check means assigning the current value raises no change
        /// events.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jsdID
        {
            get
            {
                return this._jsdID;
            }
            set
            {
                if (this._jsdID != value)
                {
                    this.ReportPropertyChanging("jsdID");
                    this._jsdID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("jsdID");
                }
            }
        }
        private global::System.Guid _jsdID;
    
        /// <summary>
        /// The device's Guid. The setter always reports a change, even when the value is the same.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jsDeviceID
        {
            get
            {
                return this._jsDeviceID;
            }
            set
            {
                this.ReportPropertyChanging("jsDeviceID");
                this._jsDeviceID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsDeviceID");
            }
        }
        private global::System.Guid _jsDeviceID;
    
        /// <summary>
        /// The schedule's Guid. The navigation properties below are read from the relationship
        /// manager, not from these columns.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jsJobScheduleID
        {
            get
            {
                return this._jsJobScheduleID;
            }
            set
            {
                this.ReportPropertyChanging("jsJobScheduleID");
                this._jsJobScheduleID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsJobScheduleID");
            }
        }
        private global::System.Guid _jsJobScheduleID;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Resolved through the Devices_JobScheduleDevices association. Excluded from XML and SOAP
        /// serialization, but part of the data contract.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Devices_JobScheduleDevices", "Device")]
        public Device Device
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Devices_JobScheduleDevices", "Device").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Devices_JobScheduleDevices", "Device").Value = value;
            }
        }
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<Device> DeviceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.Devices_JobScheduleDevices", "Device");
            }
            set
            {
                // Null is ignored. Otherwise the given reference becomes this entity's end of the
                // association.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("GhostDBModel.Devices_JobScheduleDevices", "Device", value);
                }
            }
        }
    
        /// <summary>
        /// The other end of JobSchedule.JobScheduleDevices. Setting it through the relationship
        /// manager also updates that collection on the schedule side.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobSchedules_JobScheduleDevices", "JobSchedule")]
        public JobSchedule JobSchedule
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobSchedule>("GhostDBModel.JobSchedules_JobScheduleDevices", "JobSchedule").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobSchedule>("GhostDBModel.JobSchedules_JobScheduleDevices", "JobSchedule").Value = value;
            }
        }
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<JobSchedule> JobScheduleReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobSchedule>("GhostDBModel.JobSchedules_JobScheduleDevices", "JobSchedule");
            }
            set
            {
                // Same rule as DeviceReference: a null value leaves the existing reference
                // untouched.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<JobSchedule>("GhostDBModel.JobSchedules_JobScheduleDevices", "JobSchedule", value);
                }
            }
        }

        #endregion

        #region Additional Properties
        #endregion
    }
}
