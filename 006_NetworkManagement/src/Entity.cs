/*
 * Defines two Entity Framework entities: JobCommand, a stored command tied to a job and a vendor,
 * and JobParsing, a tree of parsing rules hung under a command through Parent and Children. Every
 * mapped property setter raises change notifications through the EntityObject base, so the object
 * context sees each assignment. At run time, Initialize must be called on a JobParsing node first;
 * it stores the manager and compiles the pattern for the node and its whole subtree. Parse then
 * reads the parent's PassValue, fills this node's WriteValue and PassValue from a match, runs
 * ApplyOptions, hands the result to the manager, and recurses into the children. The manager's
 * Repository is the only state shared between nodes, through the store and retrieve options.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CommonLib;
using CommonLib.Extensions;
using NetworkManagement.Parsing;

namespace NetworkManagement
{
    #region Command

    /// <summary>
    /// There are no comments for NetworkManagement.JobCommand in the schema.
    /// </summary>
    /// <KeyProperties>
    /// jcID
    /// </KeyProperties>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="JobCommand")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public partial class JobCommand : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new JobCommand object.
        /// </summary>
        /// <param name="jcID">Initial value of the jcID property.</param>
        /// <param name="jcVendorID">Initial value of the jcVendorID property.</param>
        /// <param name="jcCommand">Initial value of the jcCommand property.</param>
        /// <param name="jcJobID">Initial value of the jcJobID property.</param>
        /// <param name="jcSaveOutput">Initial value of the jcSaveOutput property.</param>
        /// <param name="jcOrder">Initial value of the jcOrder property.</param>
        public static JobCommand CreateJobCommand(global::System.Guid jcID, global::System.Guid jcVendorID, global::System.String jcCommand, global::System.Guid jcJobID, global::System.Boolean jcSaveOutput, global::System.Int32 jcOrder)
        {
            // Every scalar property is assigned through its public setter, so the change-tracking
            // notifications fire during construction. The navigation properties Job and Vendor are
            // left unset.
            JobCommand jobCommand = new JobCommand();
            jobCommand.jcID = jcID;
            jobCommand.jcVendorID = jcVendorID;
            jobCommand.jcCommand = jcCommand;
            jobCommand.jcJobID = jcJobID;
            jobCommand.jcSaveOutput = jcSaveOutput;
            jobCommand.jcOrder = jcOrder;
            return jobCommand;
        }

        #endregion

        /// <summary>
        /// This field backs the entity key.
        /// </summary>
        private Guid _jcID;
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public Guid jcID
        {
            get
            {
                return _jcID;
            }
            set
            {
                // Assigning the same key again raises no notifications. The other setters below
                // report a change even when the value is unchanged.
                if (_jcID != value)
                {
                    ReportPropertyChanging("jcID");
                    _jcID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("jcID");
                }
            }
        }
        /// <summary>
        /// Like every setter below it, this one reports Changing and Changed on each assignment,
        /// with no equality check.
        /// </summary>
        private Guid _jcVendorID;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Guid jcVendorID
        {
            get
            {
                return _jcVendorID;
            }
            set
            {
                ReportPropertyChanging("jcVendorID");
                _jcVendorID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jcVendorID");
            }
        }
        private String _jcCommand;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public String jcCommand
        {
            get
            {
                return _jcCommand;
            }
            set
            {
                ReportPropertyChanging("jcCommand");
                // A false second argument marks the column as non-nullable, so SetValidValue
                // rejects a null string here.
                _jcCommand = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("jcCommand");
            }
        }
        private Guid _jcJobID;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Guid jcJobID
        {
            get
            {
                return _jcJobID;
            }
            set
            {
                ReportPropertyChanging("jcJobID");
                _jcJobID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jcJobID");
            }
        }
        private Boolean _jcSaveOutput;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Boolean jcSaveOutput
        {
            get
            {
                return _jcSaveOutput;
            }
            set
            {
                ReportPropertyChanging("jcSaveOutput");
                _jcSaveOutput = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jcSaveOutput");
            }
        }
        private Int32 _jcOrder;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Int32 jcOrder
        {
            get
            {
                return _jcOrder;
            }
            set
            {
                ReportPropertyChanging("jcOrder");
                // The value is stored as given, with no range check. Any ordering among commands
                // has to be applied by the caller.
                _jcOrder = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jcOrder");
            }
        }

        #region Navigation Properties
    
        /// <summary>
        /// There are no comments for Job in the schema.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobCommands_Job", "Job")]
        public Job Job
        {
            get
            {
                // Reads go through the relationship manager each time. Value is null until a
                // related Job is attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.JobCommands_Job", "Job").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.JobCommands_Job", "Job").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Job in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Job> JobReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Job>("GhostDBModel.JobCommands_Job", "Job");
            }
            set
            {
                // Assigning null is ignored, so the existing reference object is kept rather than
                // cleared.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Job>("GhostDBModel.JobCommands_Job", "Job", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for JobParsings in the schema.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobParsing_JobCommand", "JobParsing")]
        public EntityCollection<JobParsing> JobParsings
        {
            get
            {
                // Returns the parsing rules attached to this command through the
                // JobParsing_JobCommand association. Only these rules are tied to the command
                // itself; their descendants hang off each rule's Children.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobParsing>("GhostDBModel.JobParsing_JobCommand", "JobParsing");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobParsing>("GhostDBModel.JobParsing_JobCommand", "JobParsing", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for DeviceCommandCollections in the schema.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "DCC_Command", "DeviceCommandCollection")]
        public EntityCollection<DeviceCommandCollection> DeviceCommandCollections
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<DeviceCommandCollection>("GhostDBModel.DCC_Command", "DeviceCommandCollection");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<DeviceCommandCollection>("GhostDBModel.DCC_Command", "DeviceCommandCollection", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for Vendor in the schema.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobCommand_Vendor", "Vendor")]
        public Vendor Vendor
        {
            get
            {
                // This relationship is resolved the same way as Job, using the JobCommand_Vendor
                // association.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.JobCommand_Vendor", "Vendor").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.JobCommand_Vendor", "Vendor").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Vendor in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<Vendor> VendorReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.JobCommand_Vendor", "Vendor");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Vendor>("GhostDBModel.JobCommand_Vendor", "Vendor", value);
                }
            }
        }

        #endregion
    }

    #endregion

    #region Job Parsing

    /// <summary>
    /// There are no comments for NetworkManagement.JobParsing in the schema.
    /// </summary>
    /// <KeyProperties>
    /// jpID
    /// </KeyProperties>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="JobParsing")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class JobParsing : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new JobParsing object.
        /// </summary>
        /// <param name="jpID">Initial value of the jpID property.</param>
        /// <param name="jpIsIterator">Initial value of the jpIsIterator property.</param>
        /// <param name="jpWriteGroup">Initial value of the jpWriteGroup property.</param>
        /// <param name="jpPassGroup">Initial value of the jpPassGroup property.</param>
        /// <param name="jpIsKey">Initial value of the jpIsKey property.</param>
        /// <param name="jpName">Initial value of the jpName property.</param>
        /// <param name="jpSchemaName">Initial value of the jpSchemaName property.</param>
        public static JobParsing CreateJobParsing(global::System.Guid jpID, global::System.Boolean jpIsIterator, global::System.Int32 jpWriteGroup, global::System.Int32 jpPassGroup, global::System.Boolean jpIsKey, global::System.String jpName, global::System.String jpSchemaName)
        {
            // Only the non-nullable columns are set here. jpCommandID, jpParentID, jpRegex,
            // jpTableName, jpColumnName and jpOptions stay null until they are assigned.
            JobParsing jobParsing = new JobParsing();
            jobParsing.jpID = jpID;
            jobParsing.jpIsIterator = jpIsIterator;
            jobParsing.jpWriteGroup = jpWriteGroup;
            jobParsing.jpPassGroup = jpPassGroup;
            jobParsing.jpIsKey = jpIsKey;
            jobParsing.jpName = jpName;
            jobParsing.jpSchemaName = jpSchemaName;
            return jobParsing;
        }

        #endregion

        /// <summary>
        /// This field is set only by Initialize. Parse and ApplyOptions use it to log, to write
        /// results and to reach the shared Repository, so they fail if Initialize has not run.
        /// </summary>
        private IManageParsing _manager;

        private Guid _jpID;
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public Guid jpID
        {
            get
            {
                return _jpID;
            }
            set
            {
                // As with jcID, the key setter skips notifications when the value is unchanged.
                if (_jpID != value)
                {
                    ReportPropertyChanging("jpID");
                    _jpID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("jpID");
                }
            }
        }
        /// <summary>
        /// This is a nullable foreign-key column, so the SetValidValue overload for Nullable
        /// accepts null without complaint.
        /// </summary>
        private Nullable<Guid> _jpCommandID;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<Guid> jpCommandID
        {
            get
            {
                return _jpCommandID;
            }
            set
            {
                ReportPropertyChanging("jpCommandID");
                _jpCommandID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jpCommandID");
            }
        }
        private Nullable<Guid> _jpParentID;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public Nullable<Guid> jpParentID
        {
            get
            {
                return _jpParentID;
            }
            set
            {
                ReportPropertyChanging("jpParentID");
                _jpParentID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jpParentID");
            }
        }
        /// <summary>
        /// Holds the pattern source. Initialize compiles it into RegExp, and Parse only reads
        /// RegExp, so changing this property later has no effect until Initialize runs again.
        /// </summary>
        private String _jpRegex;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public String jpRegex
        {
            get
            {
                return _jpRegex;
            }
            set
            {
                ReportPropertyChanging("jpRegex");
                // A true second argument allows null for this nullable column.
                _jpRegex = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jpRegex");
            }
        }
        private Boolean _jpIsIterator;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Boolean jpIsIterator
        {
            get
            {
                return _jpIsIterator;
            }
            set
            {
                ReportPropertyChanging("jpIsIterator");
                _jpIsIterator = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jpIsIterator");
            }
        }
        /// <summary>
        /// This is the index of the match group copied into WriteValue. Group 0 is the whole match,
        /// and Parse checks the index against the group count.
        /// </summary>
        private Int32 _jpWriteGroup;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Int32 jpWriteGroup
        {
            get
            {
                return _jpWriteGroup;
            }
            set
            {
                ReportPropertyChanging("jpWriteGroup");
                _jpWriteGroup = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jpWriteGroup");
            }
        }
        /// <summary>
        /// This is the index of the match group copied into PassValue, which becomes the input text
        /// for the children.
        /// </summary>
        private Int32 _jpPassGroup;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Int32 jpPassGroup
        {
            get
            {
                return _jpPassGroup;
            }
            set
            {
                ReportPropertyChanging("jpPassGroup");
                _jpPassGroup = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jpPassGroup");
            }
        }
        private String _jpTableName;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public String jpTableName
        {
            get
            {
                return _jpTableName;
            }
            set
            {
                ReportPropertyChanging("jpTableName");
                _jpTableName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jpTableName");
            }
        }
        private String _jpColumnName;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public String jpColumnName
        {
            get
            {
                return _jpColumnName;
            }
            set
            {
                ReportPropertyChanging("jpColumnName");
                _jpColumnName = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jpColumnName");
            }
        }
        /// <summary>
        /// Holds a sequence of name(args) tokens that ApplyOptions interprets.
        /// </summary>
        private String _jpOptions;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public String jpOptions
        {
            get
            {
                return _jpOptions;
            }
            set
            {
                ReportPropertyChanging("jpOptions");
                _jpOptions = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("jpOptions");
            }
        }
        private Boolean _jpIsKey;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public Boolean jpIsKey
        {
            get
            {
                return _jpIsKey;
            }
            set
            {
                ReportPropertyChanging("jpIsKey");
                _jpIsKey = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("jpIsKey");
            }
        }
        private String _jpName;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public String jpName
        {
            get
            {
                return _jpName;
            }
            set
            {
                ReportPropertyChanging("jpName");
                _jpName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("jpName");
            }
        }
        private String _jpSchemaName;
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=false)]
        [DataMember()]
        public String jpSchemaName
        {
            get
            {
                return _jpSchemaName;
            }
            set
            {
                ReportPropertyChanging("jpSchemaName");
                _jpSchemaName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("jpSchemaName");
            }
        }

        #region Navigation Properties
    
        /// <summary>
        /// There are no comments for JobCommand in the schema.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobParsing_JobCommand", "JobCommand")]
        public JobCommand JobCommand
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobCommand>("GhostDBModel.JobParsing_JobCommand", "JobCommand").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobCommand>("GhostDBModel.JobParsing_JobCommand", "JobCommand").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for JobCommand in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<JobCommand> JobCommandReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobCommand>("GhostDBModel.JobParsing_JobCommand", "JobCommand");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<JobCommand>("GhostDBModel.JobParsing_JobCommand", "JobCommand", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for Children in the schema.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobParsing_JobParsing", "JobParsing1")]
        public EntityCollection<JobParsing> Children
        {
            get
            {
                // Children and Parent are the two ends of the same self-association
                // JobParsing_JobParsing. Children uses the role JobParsing1 and Parent uses the
                // role JobParsing.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobParsing>("GhostDBModel.JobParsing_JobParsing", "JobParsing1");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobParsing>("GhostDBModel.JobParsing_JobParsing", "JobParsing1", value);
                }
            }
        }
        /// <summary>
        /// There are no comments for Parent in the schema.
        /// </summary>
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobParsing_JobParsing", "JobParsing")]
        public JobParsing Parent
        {
            get
            {
                // The reference is resolved like the other navigation properties and is null for a
                // rule with no related parent.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobParsing>("GhostDBModel.JobParsing_JobParsing", "JobParsing").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobParsing>("GhostDBModel.JobParsing_JobParsing", "JobParsing").Value = value;
            }
        }
        /// <summary>
        /// There are no comments for Parent in the schema.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<JobParsing> ParentReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<JobParsing>("GhostDBModel.JobParsing_JobParsing", "JobParsing");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<JobParsing>("GhostDBModel.JobParsing_JobParsing", "JobParsing", value);
                }
            }
        }

        #endregion

        #region Process Methods

        /// <summary>
        /// These are transient results that are not mapped or serialized. WriteValue is what gets
        /// handed to the manager's Write, and PassValue is the text the children match against.
        /// </summary>
        public string WriteValue { get; set; }

        public string PassValue { get; set; }

        /// <summary>
        /// RegExp is compiled by Initialize. It stays null when jpRegex is empty or fails to
        /// compile.
        /// </summary>
        public System.Text.RegularExpressions.Regex RegExp { get; set; }

        /// <summary>
        /// Resets both values to "" so the string operations in ApplyOptions never see null. It
        /// then initializes the subtree depth-first before compiling this node's own pattern.
        /// </summary>
        public void Initialize(IManageParsing manager)
        {
            _manager = manager;
            WriteValue = "";
            PassValue = "";

            // Every descendant receives the same manager, so they all share one Repository and one
            // output sink.
            foreach (var parsing in Children) parsing.Initialize(manager); 

            if (!string.IsNullOrEmpty(jpRegex))
            {
                try
                {
                    // Matching is case-insensitive. An invalid pattern throws inside the
                    // constructor; the error is logged, RegExp stays null, and Parse later skips
                    // this node.
                    RegExp = new System.Text.RegularExpressions.Regex(jpRegex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                catch
                {
                    _manager.Log(this, "The regular expression is invalid.", LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// The input comes from parent.PassValue rather than from this node. Each node's own
        /// failure is caught and logged, so one bad rule does not stop its siblings.
        /// </summary>
        public void Parse(JobParsing parent, Boolean isDebugMode)
        {
            try
            {
                if (!string.IsNullOrEmpty(jpRegex))
                {
                    // A pattern that failed to compile causes this node and its whole subtree to
                    // be skipped silently, with no write.
                    if (RegExp == null) return;

                    WriteValue = "";
                    PassValue = "";

                    var matchValid = false;

                    // Each match is taken from the parent's current PassValue. With an iterator
                    // parent, that value differs on each of the parent's matches.
                    foreach (System.Text.RegularExpressions.Match match in RegExp.Matches(parent.PassValue))
                    {
                        // Groups.Count includes group 0. For example, "(\d+)-(\w+)" gives a count
                        // of 3, so only indexes 0 to 2 are allowed; a value of 3 throws here and
                        // is logged by the catch below.
                        if (jpWriteGroup >= match.Groups.Count || jpPassGroup >= match.Groups.Count) throw new Exception(Global.GetErrorMessage("nm1024"));

                        matchValid = true;

                        WriteValue = match.Groups[jpWriteGroup].Value;
                        PassValue = match.Groups[jpPassGroup].Value;

                        // Options run on the extracted values before the write, so transforms such
                        // as hash or case affect both what is written and what the children
                        // receive.
                        ApplyOptions(parent);

                        // An empty WriteValue is never written. Options like default() are the way
                        // to force a value.
                        if (!string.IsNullOrEmpty(WriteValue)) _manager.Write(this);

                        // The children run once per match, in jpName order, each against this
                        // node's PassValue for that match.
                        foreach (var parsing in Children.OrderBy(x => x.jpName)) parsing.Parse(this, isDebugMode);

                        // A non-iterator stops after its first match, and debug mode limits even
                        // iterators to one match. Otherwise every match writes a value and re-runs
                        // the children.
                        if (!jpIsIterator || isDebugMode) break;
                    }

                    // When nothing matched, both values are still "", so only options such as
                    // default(n/a) or newguid() can produce a write. The children are not parsed
                    // in this case.
                    if (!matchValid)
                    {
                        ApplyOptions(parent);

                        if (!string.IsNullOrEmpty(WriteValue)) _manager.Write(this);
                    }
                }
                else
                {
                    // With no pattern, the node builds its values purely from options starting
                    // from empty text, for example newguid() or retrieve(key).
                    WriteValue = "";
                    PassValue = "";

                    ApplyOptions(parent);

                    if (!string.IsNullOrEmpty(WriteValue)) _manager.Write(this);

                    // The children run only when the options left a non-empty PassValue. They then
                    // match against that value instead of against the parent's.
                    if (!string.IsNullOrEmpty(PassValue))
                    {
                        foreach (var parsing in Children.OrderBy(x => x.jpName)) parsing.Parse(this, isDebugMode);
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches the group-count exception, failures inside ApplyOptions and a null
                // input from the parent. The rest of this node's matches are abandoned.
                _manager.Log(this, ex);
            }
        }

        /// <summary>
        /// Options apply left to right, and each reads the values left by the one before it. The
        /// parent argument is not used here.
        /// </summary>
        public void ApplyOptions(JobParsing parent)
        {
            if (!string.IsNullOrEmpty(jpOptions))
            {
                // Each token is a name of characters other than whitespace and parentheses,
                // followed by "(" and arguments up to ")". A name without "(" is not matched at
                // all, and arguments can never contain ")".
                foreach (System.Text.RegularExpressions.Match match in System.Text.RegularExpressions.Regex.Matches(jpOptions, @"([^\s\(\)]+)\(([^\)]*)\)?"))
                {
                    // Names are compared without regard to case. The arguments are split on commas
                    // and not trimmed, and "x()" still yields one empty argument.
                    var key = match.Groups[1].Value.ToLower();
                    var args = match.Groups[2].Value.Split(new []{','});

                    switch (key)
                    {
                        case "default":
                            // Fills only whichever value is empty. For example, default(0) after a
                            // failed match sets both values to "0".
                            if (string.IsNullOrEmpty(WriteValue)) WriteValue = args[0];
                            if (string.IsNullOrEmpty(PassValue)) PassValue = args[0];
                            break;
                        case "case":
                            // True means the argument count is even, so every argument forms a
                            // pair. An odd count leaves the last argument as a fallback, as in
                            // case(a,1,b,2,x) with end = 4.
                            var oddLength = args.Length % 2 == 0;
                            var end = oddLength ? args.Length : args.Length - 1;
                            var matched = false;

                            // All pairs are checked in sequence, so a later pair can remap an
                            // earlier result. With case(a,b,b,c), "a" becomes "b" and then "c".
                            // Comparisons are exact and untrimmed, so case(a, 1) maps to " 1".
                            for (var z = 0; z < end; z += 2)
                            {
                                if (PassValue == args[z])
                                {
                                    PassValue = args[z + 1];
                                    matched = true;
                                }

                                if (WriteValue == args[z])
                                {
                                    WriteValue = args[z + 1];
                                    matched = true;
                                }
                            }

                            // The fallback is used only when neither value matched any pair. For
                            // example, case(a,1,b,2,x) turns "z" into "x", and case(x) always
                            // yields "x".
                            if (!oddLength && !matched)
                            {
                                PassValue = args.Last();
                                WriteValue = args.Last();
                            }
                            break;
                        case "lower":
                            // The culture-sensitive ToLower is used, so the result follows the
                            // current culture.
                            WriteValue = WriteValue.ToLower();
                            PassValue = PassValue.ToLower();
                            break;
                        case "upper":
                            WriteValue = WriteValue.ToUpper();
                            PassValue = PassValue.ToUpper();
                            break;
                        case "newguid":
                            // Both values receive the same new lowercase GUID, so the written
                            // value and the children's input agree.
                            WriteValue = Guid.NewGuid().ToString().ToLower();
                            PassValue = WriteValue;
                            break;
                        case "hashguid":
                            // The first 32 characters of the hash are regrouped as 8-4-4-4-12 with
                            // dashes, in GUID layout. A hash shorter than 32 characters makes
                            // Substring throw, which Parse catches.
                            WriteValue = WriteValue.MD5Hash();
                            WriteValue = string.Format("{0}-{1}-{2}-{3}-{4}", WriteValue.Substring(0, 8), WriteValue.Substring(8, 4), WriteValue.Substring(12, 4), WriteValue.Substring(16, 4), WriteValue.Substring(20, 12));
                            PassValue = PassValue.MD5Hash();
                            PassValue = string.Format("{0}-{1}-{2}-{3}-{4}", PassValue.Substring(0, 8), PassValue.Substring(8, 4), PassValue.Substring(12, 4), PassValue.Substring(16, 4), PassValue.Substring(20, 12));
                            break;
                        case "hash":
                            // Each value is hashed separately, so equal inputs give equal outputs
                            // across nodes.
                            WriteValue = WriteValue.MD5Hash();
                            PassValue = PassValue.MD5Hash();
                            break;
                        case "store":
                            // Saves PassValue under the raw argument in the manager's Repository,
                            // where a later node can read it with retrieve. A second comma yields
                            // two arguments and only a warning.
                            if (args.Length == 1) _manager.Repository[args[0]] = PassValue;
                            else _manager.Log(this, string.Format("The option {0} requires one argument.", match.Groups[1].Value), LogLevel.WARNING);
                            break;
                        case "retrieve":
                            // The stored text is appended to PassValue rather than replacing it,
                            // and WriteValue is left unchanged. For example, retrieve(id) after a
                            // node stored "42" turns "x" into "x42".
                            if (args.Length == 1) PassValue += _manager.Repository[args[0]];
                            else _manager.Log(this, string.Format("The option {0} requires one argument.", match.Groups[1].Value), LogLevel.WARNING);
                            break;
                        case "replace":
                            // The argument count must be even and at least 2, since arguments are
                            // consumed as search/replacement pairs. Otherwise a warning is logged
                            // and nothing is replaced.
                            if (args.Length < 2 || args.Length % 2 != 0)
                            {
                                _manager.Log(this, string.Format("The option {0} requires at least two arguments and there must always be an even number of arguments.", match.Groups[1].Value), LogLevel.WARNING);
                                break;
                            }
                            // Plain, case-sensitive replacements run in order on trimmed
                            // arguments. For example, replace(a,b,b,c) turns "ab" into "bb" and
                            // then into "cc".
                            for (var i = 0; i < args.Length; i += 2)
                            {
                                WriteValue = WriteValue.Replace(args[i].Trim(), args[i + 1].Trim());
                                PassValue = PassValue.Replace(args[i].Trim(), args[i + 1].Trim());
                            }
                            break;
                        case "regexreplace":
                            if (args.Length < 2 || args.Length%2 != 0)
                            {
                                _manager.Log(this, string.Format("The option {0} requires at least two arguments and there must always be an even number of arguments.", match.Groups[1].Value), LogLevel.WARNING);
                                break;
                            }
                            // The patterns match case-insensitively, and a replacement may use
                            // group references such as $1. Because of the trim and the comma
                            // split, patterns cannot begin or end with spaces or contain commas.
                            for (var i = 0; i < args.Length; i += 2)
                            {
                                WriteValue = System.Text.RegularExpressions.Regex.Replace(WriteValue, args[i].Trim(), args[i + 1].Trim(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                                PassValue = System.Text.RegularExpressions.Regex.Replace(PassValue, args[i].Trim(), args[i + 1].Trim(), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            }
                            break;
                        default:
                            // An unknown name only logs a warning, and the options after it still
                            // run.
                            _manager.Log(this, string.Format("The option {0} is not valid", match.Groups[1].Value), LogLevel.WARNING);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Works depth-first, clearing each child's subtree before clearing this node's collection.
        /// Clear removes the relationships in the context; whether rows are deleted is decided when
        /// the context saves.
        /// </summary>
        public void DeleteDecendants()
        {
            foreach (var parsing in Children) parsing.DeleteDecendants();
            Children.Clear();
        }

        #endregion
    }

    #endregion
} 
