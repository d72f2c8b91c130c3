/*
 * Splits a report's comma-separated repReferenceID into "type:value" references. URL entries go to
 * URLs and all others go to OtherReferences. The first STIGID or VULID entry that resolves against
 * the given STIGReferences sets STIG. ReportReference is just the pair of strings taken from one
 * entry.
 */
using CommonLib.Extensions;
using CommonLib.Security;
using Ghost.Compliance;
using NetworkManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Ghost.DataModels
{
    public class ReportDetail
    {
        public ReportDetail(Report report, STIGReferences references)
        {
            this.Report = report;
            OtherReferences = new List<ReportReference>();
            URLs = new List<string>();

            if (report.repReferenceID != null)
            {
                foreach (string referenceStr in report.repReferenceID.Split(','))
                {
                    // Entries shorter than three characters or without a colon are skipped: "a:"
                    // is dropped, but "ab:" passes with an empty value.
                    if (referenceStr.Length >= 3 && referenceStr.Contains(':'))
                    {
                        string type = referenceStr.Split(':')[0];
                        string value = referenceStr.Substring(type.Length + 1, ((referenceStr.Length - 1) - type.Length));
                        ReportReference rr = new ReportReference() { ReferenceType = type, Value = value };
                        if (rr.ReferenceType.ToLower() == "url")
                            URLs.Add(rr.Value);
                        else
                            OtherReferences.Add(rr);

                        // Only a lookup that finds a STIG stops later entries from trying. A null
                        // result leaves STIG open for the next STIGID or VULID.
                        if (this.STIG == null)
                        {
                            if (rr.ReferenceType.ToUpper() == "STIGID")
                                this.STIG = references.GetStigByRuleVersion(rr.Value);

                            // VULID is matched against STIG.ID ignoring case, while STIGID is
                            // looked up by rule version.
                            if (rr.ReferenceType.ToUpper() == "VULID")
                                this.STIG = references.STIGs.FirstOrDefault(x => x.ID.ToLower() == rr.Value.ToLower());
                        }
                    }
                }
            }            
        }

        public Report Report { get; set; }
        public STIG STIG { get; set; }
        public List<string> URLs { get; set; }
        public List<ReportReference> OtherReferences { get; set; }
    }
}

public struct ReportReference
{
    public string ReferenceType { get; set; }
    public string Value { get; set; }
}
