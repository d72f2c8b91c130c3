/*
 * Defines the Vendor entity for the GhostDBModel "Vendor" type, plus two static lookups that pick
 * a vendor from text. The mapped part is a Guid key, a required name and a boolean flag, each
 * using the same change-notifying setters. Three collection navigation properties expose the
 * related Device, VendorCommandingParsing and JobCommand rows through the RelationshipManager.
 * ParseVendor and ParseVendorSNMP take a caller-supplied list of VendorCommandingParsing rules,
 * keep those with a given vcpName, and return the Vendor of the first rule whose regex matches the
 * input, or null.
 */
namespace NetworkManagement
{
    using System;
    using System.Collections.Generic;
    using System.Data.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="GhostDBModel", Name="Vendor")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class Vendor : EntityObject
    {
        #region Factory Method
        
        /// <summary>
        /// Create a new Vendor object.
        /// </summary>
        /// <param name="venID">Initial value of the venID property.</param>
        /// <param name="venName">Initial value of the venName property.</param>
        /// <param name="venSupportMalImage">Initial value of the venSupportMalImage property.</param>
        public static Vendor CreateVendor(global::System.Guid venID, global::System.String venName, global::System.Boolean venSupportMalImage)
        {
            // venName must be non-null, or the setter throws a ConstraintException. The other
            // values are stored as given.
            Vendor vendor = new Vendor();
            vendor.venID = venID;
            vendor.venName = venName;
            vendor.venSupportMalImage = venSupportMalImage;
            return vendor;
        }

        #endregion
        #region Primitive Properties

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Guid venID
        {
            get
            {
                return _venID;
            }
            set
            {
                // Key writes with the current value are skipped. Only a real change raises
                // notifications.
                if (_venID != value)
                {
                    ReportPropertyChanging("venID");
                    _venID = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("venID");
                }
            }
        }
        private global::System.Guid _venID;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.String venName
        {
            get
            {
                return _venName;
            }
            set
            {
                ReportPropertyChanging("venName");
                // The false argument makes null invalid here. An empty name is still accepted.
                _venName = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("venName");
            }
        }
        private global::System.String _venName;
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=false)]
        [DataMemberAttribute()]
        public global::System.Boolean venSupportMalImage
        {
            get
            {
                return _venSupportMalImage;
            }
            set
            {
                ReportPropertyChanging("venSupportMalImage");
                _venSupportMalImage = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("venSupportMalImage");
            }
        }
        private global::System.Boolean _venSupportMalImage;

        #endregion

        #region Navigation Properties
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "Device_Vendor", "Device")]
        public EntityCollection<Device> Devices
        {
            get
            {
                // Returns the live collection for "GhostDBModel.Device_Vendor". Adding to it or
                // removing from it changes the association in the context.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Device>("GhostDBModel.Device_Vendor", "Device");
            }
            set
            {
                // Assigning null is ignored, and a non-null collection is handed to
                // InitializeRelatedCollection. The same pattern is used for the other two
                // collections below.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Device>("GhostDBModel.Device_Vendor", "Device", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "CommandParsing_Vendor", "VendorCommandingParsing")]
        public EntityCollection<VendorCommandingParsing> VendorCommandingParsings
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<VendorCommandingParsing>("GhostDBModel.CommandParsing_Vendor", "VendorCommandingParsing");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<VendorCommandingParsing>("GhostDBModel.CommandParsing_Vendor", "VendorCommandingParsing", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GhostDBModel", "JobCommand_Vendor", "JobCommand")]
        public EntityCollection<JobCommand> JobCommands
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<JobCommand>("GhostDBModel.JobCommand_Vendor", "JobCommand");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<JobCommand>("GhostDBModel.JobCommand_Vendor", "JobCommand", value);
                }
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Returns the Vendor of the first matching rule, or null when none match. The order of
        /// rules in the list decides the winner when several patterns match the same output.
        /// </summary>
        public static Vendor ParseVendor(string commandoutput, List<VendorCommandingParsing> commanding)
        {
            // Detect the vendor from CLI output using the stored "DetectVendor" regex rules.
            var detects = commanding.Where(x => x.vcpName == "DetectVendor");

            // The Where filter compares vcpName exactly and case-sensitively. A rule named
            // "detectvendor" is therefore never tried. The filtered sequence is evaluated lazily
            // as this loop runs.
            foreach (var detect in detects)
            {
                // Each vcpRegex is compiled from its text at match time. An invalid pattern throws
                // an ArgumentException, and a null input or pattern throws an
                // ArgumentNullException. IgnoreCase applies only to the matching, not to the
                // vcpName filter.
                if (Regex.IsMatch(commandoutput, detect.vcpRegex, RegexOptions.IgnoreCase))
                    return detect.Vendor;
            }

            // Reached when the list has no rule with this name or none of the patterns match.
            return null;
        }

        /// <summary>
        /// Works the same way as ParseVendor, but uses the "DetectVendorSNMP" rule set. CLI rules
        /// and SNMP rules never mix, even when they come from the same list.
        /// </summary>
        public static Vendor ParseVendorSNMP(string snmpOutput, List<VendorCommandingParsing> commanding)
        {
            // Detect the vendor from SNMP sysDescription using the stored "DetectVendorSNMP" regex rules.
            var detects = commanding.Where(x => x.vcpName == "DetectVendorSNMP");

            foreach (var detect in detects)
            {
                // Same matching rules as the CLI lookup. The first case-insensitive match in list
                // order wins.
                if (Regex.IsMatch(snmpOutput, detect.vcpRegex, RegexOptions.IgnoreCase))
                    return detect.Vendor;
            }

            // Null means no SNMP rule matched. Callers must handle this rather than assume a
            // vendor was found.
            return null;
        }

        #endregion
    }
}
