/*
 * Models one scheduled run of a job as an Entity Framework entity. Each mapped property reports
 * its changes to the object context's change tracker. The navigation properties reach the owning
 * Job and the per-device JobScheduleDevice rows through the relationship manager. Hand-written
 * properties give a UI-friendly view: the time of day as five-minute slots with an "HH:MM" label,
 * the interval as a days/hours/minutes label, and the tilde-joined group list as an observable
 * collection that writes itself back to jsDeviceGroups on every change. Reading TimeInterval or
 * TimeLabel while jsDateTime is null stores the current time, which counts as a modification.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CommonLib.Extensions;

namespace NetworkManagement
{
    /// <summary>
    /// Mapped to the JobSchedule entity of the GhostDBModel conceptual model. IsReference=true lets
    /// the data contract serializer keep shared references and cycles, such as a Job pointing to
    /// its schedule and back.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="JobSchedule")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class JobSchedule : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new JobSchedule object.
        /// </summary>
        /// <param name="jsID">Initial value of the jsID property.</param>
        /// <param name="jsIntervalPeriod">Initial value of the jsIntervalPeriod property.</param>
        /// <param name="jsAllDevices">Initial value of the jsAllDevices property.</param>
        /// <param name="jsJobID">Initial value of the jsJobID property.</param>
        /// <param name="jsIsReoccuring">Initial value of the jsIsReoccuring property.</param>
        public static JobSchedule CreateJobSchedule(global::System.Guid jsID, global::System.Int64 jsIntervalPeriod, global::System.Boolean jsAllDevices, global::System.Guid jsJobID, global::System.Boolean jsIsReoccuring)
        {
            // Sets only the non-nullable scalars. jsDateTime, jsLastRan and jsDeviceGroups stay
            // null until assigned, and no relationship is set.
            JobSchedule jobSchedule = new JobSchedule();
            jobSchedule.jsID = jsID;
            jobSchedule.jsIntervalPeriod = jsIntervalPeriod;
            jobSchedule.jsAllDevices = jsAllDevices;
            jobSchedule.jsJobID = jsJobID;
            jobSchedule.jsIsReoccuring = jsIsReoccuring;
            return jobSchedule;
        }

        #endregion

        #region Primitive Properties
    
        /// <summary>
        /// Entity key. Unlike the other setters, this one skips change notification when the value
        /// is unchanged, so reassigning the same key does nothing.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jsID
        {
            get
            {
                return this._jsID;
            }
            set
            {
                if (this._jsID != value)
                {
                    this.ReportPropertyChanging("jsID");
                    this._jsID = StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("jsID");
                }
            }
        }
        private global::System.Guid _jsID;
    
        /// <summary>
        /// Scheduled moment. Only its hour and minute feed TimeInterval, and setting TimeInterval
        /// keeps its date and seconds as they are.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> jsDateTime
        {
            get
            {
                return this._jsDateTime;
            }
            set
            {
                this.ReportPropertyChanging("jsDateTime");
                this._jsDateTime = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsDateTime");
            }
        }
        private Nullable<global::System.DateTime> _jsDateTime;
    
        /// <summary>
        /// IntervalPeriodLabel reads this as milliseconds, at 86400000 per day. Setting it directly
        /// does not raise the IntervalPeriodLabel notification that the IntervalPeriod wrapper
        /// raises.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Int64 jsIntervalPeriod
        {
            get
            {
                return this._jsIntervalPeriod;
            }
            set
            {
                this.ReportPropertyChanging("jsIntervalPeriod");
                this._jsIntervalPeriod = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsIntervalPeriod");
            }
        }
        private global::System.Int64 _jsIntervalPeriod;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean jsAllDevices
        {
            get
            {
                return this._jsAllDevices;
            }
            set
            {
                this.ReportPropertyChanging("jsAllDevices");
                this._jsAllDevices = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsAllDevices");
            }
        }
        private global::System.Boolean _jsAllDevices;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid jsJobID
        {
            get
            {
                return this._jsJobID;
            }
            set
            {
                this.ReportPropertyChanging("jsJobID");
                this._jsJobID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsJobID");
            }
        }
        private global::System.Guid _jsJobID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean jsIsReoccuring
        {
            get
            {
                return this._jsIsReoccuring;
            }
            set
            {
                this.ReportPropertyChanging("jsIsReoccuring");
                this._jsIsReoccuring = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsIsReoccuring");
            }
        }
        private global::System.Boolean _jsIsReoccuring;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> jsLastRan
        {
            get
            {
                return this._jsLastRan;
            }
            set
            {
                this.ReportPropertyChanging("jsLastRan");
                this._jsLastRan = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("jsLastRan");
            }
        }
        private Nullable<global::System.DateTime> _jsLastRan;

        /// <summary>
        /// Tilde delimited list of group names
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string jsDeviceGroups
        {
            get
            {
                return this._jsDeviceGroups;
            }
            set
            {
                this.ReportPropertyChanging("jsDeviceGroups");
                // Passing true lets null through. DeviceGroups parses this string only once, so
                // assigning it after DeviceGroups has been read leaves that collection out of
                // date.
                this._jsDeviceGroups = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("jsDeviceGroups");
            }
        }
        private string _jsDeviceGroups;

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Reads and writes go through the relationship manager under the Jobs_JobSchedule
        /// association. XML and SOAP serializers skip this property, but the data contract
        /// serializer includes it.
        /// </summary>
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Jobs_JobSchedule", "Job")]
        public Job Job
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.Jobs_JobSchedule", "Job").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.Jobs_JobSchedule", "Job").Value = value;
            }
        }
        [DataMemberAttribute()]
        [BrowsableAttribute(false)]
        public EntityReference<Job> JobReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.Jobs_JobSchedule", "Job");
            }
            set
            {
                // A null assignment is ignored. A non-null reference is attached as this entity's
                // end of the association.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Job>("GhostDBModel.Jobs_JobSchedule", "Job", value);
                }
            }
        }
    
        [XmlIgnore]
        [SoapIgnore]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobSchedules_JobScheduleDevices", "JobScheduleDevice")]
        public EntityCollection<JobScheduleDevice> JobScheduleDevices
        {
            get
            {
                // Uses the same association name as JobScheduleDevice.JobSchedule, so the two
                // properties are the two ends of one relationship.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobScheduleDevice>("GhostDBModel.JobSchedules_JobScheduleDevices", "JobScheduleDevice");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobScheduleDevice>("GhostDBModel.JobSchedules_JobScheduleDevices", "JobScheduleDevice", value);
                }
            }
        }
    
        #endregion

        #region Additional Properties

        public string TimeLabel
        {
            get
            {
                // Example: TimeInterval 175 gives 875 minutes, which is 14 hours and 35 minutes,
                // so the label is "14:35". The label always lands on a multiple of five minutes.
                int minuteInterval = TimeInterval;
                minuteInterval *= 5;
                int hours = minuteInterval / 60;
                int minutes = minuteInterval % 60;
                return string.Format("{0}:{1}", hours.ToString().PadLeft(2, '0'), minutes.ToString().PadLeft(2, '0'));
            }
        }
        
        /// <summary>
        /// Time broken up into 5minute intervals
        /// </summary>
        public int TimeInterval
        {
            get
            {
                // Getter side effect: a null time is replaced by the current time, which raises
                // change notifications and marks the entity modified.
                if (jsDateTime == null)
                    jsDateTime = DateTime.Now;
                int result = jsDateTime.Value.Hour * 60;
                result += jsDateTime.Value.Minute;
                // Integer division drops the remainder, so 14:37 gives 877 minutes and slot 175.
                // Any time of day falls in the range 0 to 287.
                result = result / 5;
                return result;
            }
            set
            {
                if (jsDateTime == null)
                    jsDateTime = DateTime.Now;

                int minuteInterval = (value * 5);

                // Shifts by the difference from the current minute of the day, which keeps the
                // date and the seconds. For example, slot 30 set at 14:37 adds 150 - 877 = -727
                // minutes, giving 02:30. Values above 287 or below 0 move the date to another day.
                int currmin = ((jsDateTime.Value.Hour * 60) + jsDateTime.Value.Minute);
                jsDateTime = jsDateTime.Value.AddMinutes(minuteInterval - currmin);

                // These are computed properties with no change tracking, so only PropertyChanged
                // listeners are told. The tracker has already seen jsDateTime change.
                OnPropertyChanged("TimeInterval");
                OnPropertyChanged("TimeLabel");
            }
        }

        public long IntervalPeriod
        {
            get
            {
                return jsIntervalPeriod;
            }
            set
            {
                jsIntervalPeriod = value;
                // Only the label is announced here, because the jsIntervalPeriod setter has
                // already reported its own change.
                OnPropertyChanged("IntervalPeriodLabel");
            }
        }

        public string IntervalPeriodLabel
        {
            get
            {
                // Example: 90061000 gives 1 day. The remainder 3661000 gives 1 hour, and the
                // remainder 61000 gives 1 minute. Seconds are dropped.
                long days = jsIntervalPeriod / 86400000;
                long hours = (jsIntervalPeriod % 86400000) / 3600000;
                long minutes = ((jsIntervalPeriod % 86400000) % 3600000) / 60000;
                // Leading zero units are left out: hours appear only if days or hours are
                // non-zero, so 1800000 reads "30 minutes". Once days are non-zero, "0 hours" is
                // still shown.
                if (days > 0) return string.Format("{0} days, {1} hours, {2} minutes", days, hours, minutes);
                if (hours > 0) return string.Format("{1} hours, {2} minutes", days, hours, minutes);
                return string.Format("{2} minutes", days, hours, minutes);
            }
        }

        public override string ToString()
        {
            // A null jsDateTime formats as an empty string, giving "One time at ".
            if (!jsIsReoccuring)
                return string.Format("One time at {0}", jsDateTime);
            return string.Format("Reoccurs every {0}", IntervalPeriodLabel);
            
        }

        /// <summary>
        /// Lazily built cache of the split jsDeviceGroups string. It stays null until DeviceGroups
        /// is first read.
        /// </summary>
        private ObservableCollection<string> deviceGroups = null;
        public ObservableCollection<string> DeviceGroups
        {
            get
            {
                if (deviceGroups == null)
                {
                    deviceGroups = new ObservableCollection<string>();
                    if (!string.IsNullOrEmpty(jsDeviceGroups))
                    {
                        // Each piece is trimmed, but empty pieces are kept, so "a~~b" yields "a",
                        // "" and "b".
                        foreach (var sp in jsDeviceGroups.Split(new char[] { '~'}))
                            this.deviceGroups.Add(sp.Trim());
                    }
                    // Subscribed only after the initial fill, so parsing does not write the string
                    // back. Every later add, remove or replace does.
                    deviceGroups.CollectionChanged += 
                        new System.Collections.Specialized.NotifyCollectionChangedEventHandler(deviceGroups_CollectionChanged);


                }
                return deviceGroups;
            }
        }

        void deviceGroups_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Writes the distinct entries, joined with "~", back through the tracked setter.
            // Duplicates can therefore remain in the collection while the stored string holds each
            // name once.
            jsDeviceGroups = deviceGroups.Distinct().Join("~");
        }
        #endregion
    }
}
