/*
 * Builds a per-device summary of compliance and best-practice report results for display. The
 * constructor scans each qualifying report's result table and counts the rows that belong to the
 * device. It adds those counts to one of five severity totals and keeps an entry for every report
 * with at least one hit. The totals and the entry list are filled in the constructor, and of the
 * properties only SelectedReport raises change notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NetworkManagement;
using NetworkManagement.Model;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;

using GhostPluginFramework;

namespace Ghost.DataModels
{
    public class DeviceReport : INotifyPropertyChanged
    {
        public DeviceReport(Device device, IEnumerable<Report> reports)
        {
            Device = device;
            Reports = new ObservableCollection<DeviceReportEntry>();

            // Only reports whose type is compliance or bestpractice, compared without case, and
            // whose result table has a DeviceID column are scanned. Any other report adds nothing
            // to the totals.
            foreach (var entry in reports.Where(x => (x.repType != null)
                                                && (x.repType.ToLower() == "compliance" || x.repType.ToLower() == "bestpractice")
                                                && (x.Results != null)
                                                && (x.Results.Columns.Contains("DeviceID"))))
            {
                int deviceHits = 0;
                foreach(DataRow row in entry.Results.Rows)
                {
                    // Each DeviceID cell is unboxed to a Guid, so the column must hold Guid
                    // values; a cell of another type, including DBNull, makes the cast throw.
                    if((Guid)row["DeviceID"] == device.dvcID)
                    {
                        deviceHits++;
                    }
                }

                // A report with no matching row adds nothing and gets no entry, so Reports lists
                // only reports that concern this device.
                if (deviceHits != 0)
                {
                    if (!String.IsNullOrEmpty(entry.repSeverity))
                    {
                        // Both cat-style and named severities are accepted, without case. Example:
                        // a report with severity "High" and three matching rows adds 3 to
                        // SeverityHigh. An unrecognised or empty severity counts toward
                        // SeverityBestPractice.
                        switch (entry.repSeverity.ToLower())
                        {
                            case "cat1":
                            case "critical":
                                SeverityCritical += deviceHits;
                                break;
                            case "cat2":
                            case "high":
                                SeverityHigh += deviceHits;
                                break;
                            case "cat3":
                            case "medium":
                                SeverityMedium += deviceHits;
                                break;
                            case "cat4":
                            case "low":
                                SeverityLow += deviceHits;
                                break;
                            default:
                                SeverityBestPractice += deviceHits;
                                break;
                        }
                    }
                    else
                    {
                        SeverityBestPractice += deviceHits;
                    }

                    // The entry is built from the report and this summary.
                    Reports.Add(new DeviceReportEntry(entry, this));
                }
            }
            
        }

        public Device Device { get; set; }
        public DataTable SelectedReportResult { get; set; }

        public int SeverityCritical { get; set; }
        public int SeverityHigh { get; set; }
        public int SeverityMedium { get; set; }
        public int SeverityLow { get; set; }
        public int SeverityBestPractice { get; set; }

        public ObservableCollection<DeviceReportEntry> Reports { get; set; }

        private DeviceReportEntry selectedReport;
        public DeviceReportEntry SelectedReport 
        {
            get { return selectedReport; }
            set { selectedReport = value; propertyChanged("SelectedReport"); }
        
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
