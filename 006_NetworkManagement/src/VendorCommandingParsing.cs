/*
 * Entity Framework entity for a named vendor command. It holds the command text, a regular
 * expression, the capture group to return and a value, and it links to a Vendor. Property setters
 * report changing and changed notifications so the object context tracks edits, and vcpID is the
 * entity key. Parse applies the regex case-insensitively and returns the chosen group's text.
 * ModelExtensions.Parse tries one definition after another through this method until one gives a
 * non-empty result.
 */
using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using CommonLib;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

namespace NetworkManagement
{
    [EdmEntityTypeAttribute(NamespaceName = "GhostDBModel", Name = "VendorCommandingParsing")]
    [DataContract(IsReference = true)]
    [Serializable()]
    public class VendorCommandingParsing : EntityObject
    {
        /// <summary>
        /// Sets only the three non-nullable properties; the others start as null, so Parse returns
        /// "" until vcpRegex is set.
        /// </summary>
        public static VendorCommandingParsing CreateVendorCommandingParsing(global::System.Guid vcpID, global::System.String vcpName, global::System.Int32 vcpCaptureGroup)
        {
            VendorCommandingParsing vendorCommandingParsing = new VendorCommandingParsing();
            vendorCommandingParsing.vcpID = vcpID;
            vendorCommandingParsing.vcpName = vcpName;
            vendorCommandingParsing.vcpCaptureGroup = vcpCaptureGroup;
            return vendorCommandingParsing;
        }

        [EdmScalarPropertyAttribute(EntityKeyProperty = true, IsNullable = false)]
        [DataMember()]
        public global::System.Guid vcpID
        {
            get
            {
                return _vcpID;
            }
            set
            {
                // Only this setter skips notifications when the value is unchanged. The others
                // report on every assignment, even when the value stays the same.
                if (_vcpID != value)
                {
                    ReportPropertyChanging("vcpID");
                    _vcpID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("vcpID");
                }
            }
        }
        private global::System.Guid _vcpID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMember()]
        public Nullable<global::System.Guid> vcpVendorID
        {
            get
            {
                return _vcpVendorID;
            }
            set
            {
                ReportPropertyChanging("vcpVendorID");
                _vcpVendorID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("vcpVendorID");
            }
        }
        private Nullable<global::System.Guid> _vcpVendorID;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public global::System.String vcpName
        {
            get
            {
                return _vcpName;
            }
            set
            {
                ReportPropertyChanging("vcpName");
                // Passing false marks the name as non-nullable, so SetValidValue throws when the
                // name is null.
                _vcpName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("vcpName");
            }
        }
        private global::System.String _vcpName;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String vcpRegex
        {
            get
            {
                return _vcpRegex;
            }
            set
            {
                ReportPropertyChanging("vcpRegex");
                // A null or empty regex makes Parse return "" without matching.
                _vcpRegex = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("vcpRegex");
            }
        }
        private global::System.String _vcpRegex;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public global::System.String vcpCommand
        {
            get
            {
                return _vcpCommand;
            }
            set
            {
                ReportPropertyChanging("vcpCommand");
                _vcpCommand = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("vcpCommand");
            }
        }
        private global::System.String _vcpCommand;

        /// <summary>
        /// Index into the match groups, where 0 is the whole match. An index beyond the pattern's
        /// groups makes Parse return "".
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMember()]
        public global::System.Int32 vcpCaptureGroup
        {
            get
            {
                return _vcpCaptureGroup;
            }
            set
            {
                ReportPropertyChanging("vcpCaptureGroup");
                _vcpCaptureGroup = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("vcpCaptureGroup");
            }
        }
        private global::System.Int32 _vcpCaptureGroup;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = true)]
        [DataMemberAttribute()]
        public global::System.String vcpValue
        {
            get
            {
                return _vcpValue;
            }
            set
            {
                ReportPropertyChanging("vcpValue");
                _vcpValue = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("vcpValue");
            }
        }
        private global::System.String _vcpValue;

        [XmlIgnore]
        [SoapIgnore]
        [DataMember()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "CommandParsing_Vendor", "Vendor")]
        public Vendor Vendor
        {
            get
            {
                // Reads the related Vendor through the relationship manager; the result is null
                // when no vendor is attached or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.CommandParsing_Vendor", "Vendor").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.CommandParsing_Vendor", "Vendor").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<Vendor> VendorReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Vendor>("GhostDBModel.CommandParsing_Vendor", "Vendor");
            }
            set
            {
                // Assigning null is ignored, so the existing reference stays.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Vendor>("GhostDBModel.CommandParsing_Vendor", "Vendor", value);
                }
            }
        }

        /// <summary>
        /// Builds a new Regex on every call. A failed match yields "" because an unsuccessful
        /// group's Value is empty. Example: pattern "version (\S+)" with group 1 on "Version 12.2"
        /// returns "12.2".
        /// </summary>
        public string Parse(string value)
        {
            try
            {
                if (!string.IsNullOrEmpty(vcpRegex))
                {
                    Regex matcher = new Regex(vcpRegex, RegexOptions.IgnoreCase);
                    Match match = matcher.Match(value);
                    return match.Groups[vcpCaptureGroup].Value;
                }
                return "";
            }
            catch
            {
                // Any failure, such as an invalid pattern or a null input, is rethrown as error
                // nm1062 with the vendor name, or "N/A" when none is linked. The original
                // exception is not kept as the inner exception.
                throw new Exception(Global.GetErrorMessage("nm1062", new string[] { this.Vendor != null? this.Vendor.venName : "N/A", this.vcpName }));
            }
        }
    }
}
