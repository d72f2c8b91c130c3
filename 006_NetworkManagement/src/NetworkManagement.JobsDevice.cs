/*
 * Models the join row that pairs one Job with one Device as an Entity Framework entity, separate
 * from the schedule-level link in JobScheduleDevice. The key and the two Guid columns report their
 * changes to the change tracker. The Device and Job navigation properties resolve the related
 * entities through the relationship manager, under the JobDevice_Device and JobDevice_Job
 * associations, instead of reading the Guid columns.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace NetworkManagement
{
    /// <summary>
    /// Mapped to GhostDBModel's JobsDevice entity. It can be serialized by both the binary and the
    /// data contract serializers, with reference tracking for shared objects.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="JobsDevice")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class JobsDevice : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new JobsDevice object.
        /// </summary>
        /// <param name="jdID">Initial value of the jdID property.</param>
        /// <param name="jdDeviceID">Initial value of the jdDeviceID property.</param>
        /// <param name="jdJobID">Initial value of the jdJobID property.</param>
        public static JobsDevice CreateJobsDevice(global::System.Guid jdID, global::System.Guid jdDeviceID, global::System.Guid jdJobID)
        {
            // Sets the key and both Guid columns. The navigation references stay unset until they
            // are assigned or loaded.
            JobsDevice jobsDevice = new JobsDevice();
            jobsDevice.jdID = jdID;
            jobsDevice.jdDeviceID = jdDeviceID;
            jobsDevice.jdJobID = jdJobID;
            return jobsDevice;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// Entity key. Only a different value raises change events.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jdID
        {
            get
            {
                return this._jdID;
            }
            set
            {
                if (this._jdID != value)
                {
                    this.ReportPropertyChanging("jdID");
                    this._jdID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("jdID");
                }
            }
        }
        private global::System.Guid _jdID;
    
        /// <summary>
        /// Always reports a change, even for the same value. No navigation property here reads this
        /// column directly.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jdDeviceID
        {
            get
            {
                return this._jdDeviceID;
            }
            set
            {
                this.ReportPropertyChanging("jdDeviceID");
                this._jdDeviceID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jdDeviceID");
            }
        }
        private global::System.Guid _jdDeviceID;
    
        /// <summary>
        /// Guid of the paired job, tracked the same way as jdDeviceID.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jdJobID
        {
            get
            {
                return this._jdJobID;
            }
            set
            {
                this.ReportPropertyChanging("jdJobID");
                this._jdJobID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jdJobID");
            }
        }
        private global::System.Guid _jdJobID;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Reads the related Device through the relationship manager. Hidden from XML and SOAP
        /// serializers, but kept as a data member.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobDevice_Device", "Device")]
        public Device Device
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.JobDevice_Device", "Device").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.JobDevice_Device", "Device").Value = value;
            }
        }
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<Device> DeviceReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Device>("GhostDBModel.JobDevice_Device", "Device");
            }
            set
            {
                // Null assignments are skipped, so this setter cannot clear the reference.
                // Clearing goes through the Device setter instead.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Device>("GhostDBModel.JobDevice_Device", "Device", value);
                }
            }
        }
    
        /// <summary>
        /// Same pattern for the Job end, under the JobDevice_Job association.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobDevice_Job", "Job")]
        public Job Job
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.JobDevice_Job", "Job").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.JobDevice_Job", "Job").Value = value;
            }
        }
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<Job> JobReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.JobDevice_Job", "Job");
            }
            set
            {
                // As with DeviceReference, null is ignored.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Job>("GhostDBModel.JobDevice_Job", "Job", value);
                }
            }
        }

        #endregion

        #region Additional Properties
        #endregion
    }
}
