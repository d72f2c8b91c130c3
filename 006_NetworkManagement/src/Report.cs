/*
 * Defines the Report entity for the GhostDBModel "Report" type, with the same
 * field-plus-notification pattern for mapped columns and a block of properties Entity Framework
 * does not map. The mapped part holds the key, a required name and query text, a read-only flag,
 * and optional descriptive strings plus a nullable job Guid. The unmapped part carries runtime
 * state: Results holds a DataTable, ItemCount is derived from it, IsSelected is a flag, and
 * repIsFree is computed from repType. Setting Results raises PropertyChanged for both Results and
 * ItemCount, since ItemCount has no setter of its own to announce changes.
 */
namespace NetworkManagement
{
    using System;
    using System.Data;
    using System.Data.Objects.DataClasses;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Report")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Report : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Report object.
        /// </summary>
        /// <param name="repID">Initial value of the repID property.</param>
        /// <param name="repName">Initial value of the repName property.</param>
        /// <param name="repIsReadOnly">Initial value of the repIsReadOnly property.</param>
        /// <param name="repQuery">Initial value of the repQuery property.</param>
        public static Report CreateReport(global::System.Guid repID, global::System.String repName, global::System.Boolean repIsReadOnly, global::System.String repQuery)
        {
            // repName and repQuery go through setters that reject null. Passing null for either
            // makes CreateReport throw a ConstraintException from SetValidValue before the object
            // is returned.
            Report report = new Report();
            report.repID = repID;
            report.repName = repName;
            report.repIsReadOnly = repIsReadOnly;
            report.repQuery = repQuery;
            return report;
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid repID
        {
            get
            {
                return _repID;
            }
            set
            {
                // Same-value key assignments are skipped entirely. Only a real change reaches the
                // change tracker.
                if (_repID != value)
                {

                    ReportPropertyChanging("repID");
                    _repID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("repID");

                }
            }
        }
        private global::System.Guid _repID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String repName
        {
            get
            {
                return _repName;
            }
            set
            {

                ReportPropertyChanging("repName");
                // The false argument makes this column non-nullable. Assigning null throws a
                // ConstraintException, while an empty string is accepted.
                _repName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("repName");
            }
        }
        private global::System.String _repName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String repDescription
        {
            get
            {
                return _repDescription;
            }
            set
            {

                ReportPropertyChanging("repDescription");
                // Nullable string column. Null passes through, and every assignment is reported
                // even if the text is unchanged.
                _repDescription = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("repDescription");
            }
        }
        private global::System.String _repDescription;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean repIsReadOnly
        {
            get
            {
                return _repIsReadOnly;
            }
            set
            {

                ReportPropertyChanging("repIsReadOnly");
                _repIsReadOnly = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("repIsReadOnly");
            }
        }
        private global::System.Boolean _repIsReadOnly;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String repQuery
        {
            get
            {
                return _repQuery;
            }
            set
            {

                ReportPropertyChanging("repQuery");
                // repQuery is required in the same way as repName. Null throws, while any non-null
                // text, including empty, is stored without further checks.
                _repQuery = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("repQuery");
            }
        }
        private global::System.String _repQuery;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.Guid> repDependancyJobID
        {
            get
            {
                return _repDependancyJobID;
            }
            set
            {

                ReportPropertyChanging("repDependancyJobID");
                _repDependancyJobID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("repDependancyJobID");
            }
        }
        private Nullable<global::System.Guid> _repDependancyJobID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String repReferenceID
        {
            get
            {
                return _repReferenceID;
            }
            set
            {

                ReportPropertyChanging("repReferenceID");
                _repReferenceID = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("repReferenceID");
            }
        }
        private global::System.String _repReferenceID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String repType
        {
            get
            {
                return _repType;
            }
            set
            {

                ReportPropertyChanging("repType");
                _repType = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("repType");
            }
        }
        private global::System.String _repType;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String repSeverity
        {
            get
            {
                return _repSeverity;
            }
            set
            {

                ReportPropertyChanging("repSeverity");
                _repSeverity = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("repSeverity");
            }
        }
        private global::System.String _repSeverity;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String repRule
        {
            get
            {
                return _repRule;
            }
            set
            {

                ReportPropertyChanging("repRule");
                _repRule = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("repRule");
            }
        }
        private global::System.String _repRule;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String repAttention
        {
            get
            {
                return _repAttention;
            }
            set
            {

                ReportPropertyChanging("repAttention");
                _repAttention = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("repAttention");
            }
        }
        private global::System.String _repAttention;

        #endregion

        #region Non-Mapped Data Properties

        /// <summary>
        /// This has no EdmScalarProperty or DataMember attribute. Entity Framework therefore never
        /// loads or saves it, and DataContract serialization of the entity leaves it out.
        /// </summary>
        public System.Data.DataTable Results { get { return results; }
            set
        {
            results = value;
            // Results is not a tracked column, so the plain OnPropertyChanged is used instead of
            // ReportPropertyChanging/ReportPropertyChanged. The change tracker is not involved.
            OnPropertyChanged("Results");
            // ItemCount is computed from results. Without this second notification, bound views
            // would keep showing the old count after Results is replaced.
            OnPropertyChanged("ItemCount");
        }
        }
        /// <summary>
        /// It starts as null, which ItemCount reports as null rather than 0.
        /// </summary>
        private System.Data.DataTable results = null;

        public bool repIsFree {
            get {
                // A missing or empty repType counts as free. For example, both null and "" return
                // true here.
                if (String.IsNullOrEmpty(repType))
                    return true;

                // The comparison lowercases repType with the current culture and matches it
                // against "informational". For example, "Informational" returns true and
                // "Critical" returns false.
                return repType.ToLower().Equals("informational");
            }
        }

        public bool IsSelected {
            get { return isSelected; }
            set
            {
                // Raises PropertyChanged on every assignment, including when the value is
                // unchanged. No change tracking is involved.
                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
        private bool isSelected;

        public int? ItemCount { get {
            // Null here means no result set has been assigned. That is distinct from a table that
            // is present but empty.
            if (results == null)
                return null;

            // With a table present, the value is its row count. For example, a table with 3 rows
            // gives 3 and an empty table gives 0.
            return results.Rows.Count;
        }}

        #endregion
    }
}
