/*
 * Wraps one Report as seen from a single device: Name and Severity come straight from the report,
 * while Results and Instances narrow the report's shared Results table to rows whose DeviceID
 * matches the parent DeviceReport's device.
 */
using NetworkManagement;
using System;
using System.Data;
using System.Linq;

namespace Ghost.DataModels
{
    public class DeviceReportEntry
    {
        private Report report;
        private DeviceReport parent;
        public DeviceReportEntry(Report report, DeviceReport devicereport)
        {
            this.report = report;
            parent = devicereport;
        }

        public string Name
        {
            get
            {
                return report.repName;
            }
        }
        public string Severity
        {
            get
            {
                return report.repSeverity;
            }
        }
        public Report Report
        {
            get { return report; }
        }
        public DataView Results
        {
            get
            {
                if (report.Results != null)
                {
                    DataView dv = report.Results.AsDataView();
                    // The view still spans the whole shared table and only hides rows; the device
                    // ID is set as a quoted string literal in the filter expression.
                    dv.RowFilter = string.Format("DeviceID = '{0}'", parent.Device.dvcID);
                    return dv;
                }
                return null;
            }
        }

        public int Instances
        {
            get
            {
                if (report.Results!=null)
                {
                    // Uses the same filter expression as Results, so the count equals that view's
                    // row count, and it is 0 when the report has no Results table.
                    return report.Results.Select(string.Format("DeviceID = '{0}'", parent.Device.dvcID)).Count();
                }
                return 0;
            }
        }
    }     
}
