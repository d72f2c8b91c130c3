/*
 * Drives the reports/compliance screen: it checks and runs the selected SQL reports, then the
 * per-device vulnerability summary, and exports results to .xlsx files. The shared
 * ApplicationModel supplies the report list, selection, license tier, activities and
 * background-process slot. This class holds only the device summaries, the STIG references and the
 * bound view. RunReport must finish before any export has results to write, and RunDeviceReports
 * is chained after it only when all reports run. Every public method logs its own failures instead
 * of throwing, so the UI command that calls it never sees an exception.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using CommonLib;
using Ghost.DataModels;
using Ghost.Dialogs;
using Ghost.Processes;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Microsoft.Win32;
using NetworkManagement;
using Reporting.OpenXML;
using GhostPluginFramework;
using Ghost.Compliance;
using Ghost.Views;

namespace Ghost.ViewModels
{
    public class ReportsModel : CommonLib.ViewModels.ISubViewModel, INotifyPropertyChanged
    {
        #region Vars
        private ApplicationModel mainmodel;
        private UserControl view;
        private string name;
        private ReportProcess runningReport;
        private string status;
        private DataView reportResults;
        /// <summary>
        /// STIG reference data, loaded once in the constructor and handed to every report-details
        /// dialog.
        /// </summary>
        private STIGReferences stigs;
        /// <summary>
        /// Filled only by RunDeviceReports on completion; ExportDeviceVulnReport reads it and
        /// refuses to run while it is null or empty.
        /// </summary>
        private ObservableCollection<DeviceReport> deviceReports;
        private DeviceReport selectedDeviceReport;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the selected report.
        /// </summary>
        /// <value>
        /// The selected report.
        /// </value>
        public DeviceReport SelectedDeviceReport
        {
            get { return this.selectedDeviceReport; }
            // Each setter raises PropertyChanged with its own property name so the bound
            // Compliance view refreshes.
            set
            {
                this.selectedDeviceReport = value;
                this.propertyChanged("SelectedDeviceReport");
            }
        }

        /// <summary>
        /// Gets or sets the device reports.
        /// </summary>
        /// <value>
        /// The device reports.
        /// </value>
        public ObservableCollection<DeviceReport> DeviceReports
        {
            get { return this.deviceReports; }
            // Replacing the whole collection, as RunDeviceReports does, is what the view sees; the
            // notification here is what makes the new list show.
            set
            {
                this.deviceReports = value;
                this.propertyChanged("DeviceReports");
            }
        }

        /// <summary>
        /// Gets or sets the report results.
        /// </summary>
        /// <value>
        /// The report results.
        /// </value>
        public DataView ReportResults
        {
            get
            {
                return this.reportResults;
            }

            set
            {
                this.reportResults = value;
                this.propertyChanged("ReportResults");
            }
        }

        public string StatusMessage
        {
            get { return this.status; }
            set
            {
                this.status = value;
                this.propertyChanged("StatusMessage");
            }
        }

        public ApplicationModel MainModel
        {
            get { return this.mainmodel; }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.propertyChanged("Name");
            }
        }

        public UserControl View
        {
            get { return this.view; }
            set
            {
                this.view = value;
                this.propertyChanged("View");
            }
        }
        #endregion

        #region Contructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportsModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public ReportsModel(ApplicationModel model)
        {
            this.mainmodel = model;
            // The view is created before the DataContext is set, and both happen before STIG
            // loading, so a failure in that load still leaves the view built.
            this.view = new Ghost.Views.Compliance(this);
            this.view.DataContext = this;

            // STIG references are read from the Compliance subfolder of the application's data
            // location.
            this.stigs = new STIGReferences(model.DataLocation + @"\Compliance");

            model.Log("Reports model loaded", CommonLib.LogLevel.DEBUG);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Edits the report SQL.
        /// </summary>
        public void EditReportSQL()
        {
            try
            {
                if (this.mainmodel.SelectedReport == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1039"));
                
                // The dialog is seeded with the current query text; the query and the model are
                // saved only when the user confirms.
                InputText editWindow = new InputText("Edit Report Text", "");
                editWindow.TextValue = this.mainmodel.SelectedReport.repQuery;

                if (editWindow.ShowDialog().GetValueOrDefault() == true)
                {
                    this.mainmodel.SelectedReport.repQuery = editWindow.TextValue;
                    this.mainmodel.Save();
                }
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }            
        }

        /// <summary>
        /// Exports the report.
        /// </summary>
        public void ExportReport()
        {
            try
            {
                if (this.mainmodel.SelectedReport == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1039"));
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Runs the device reports.
        /// </summary>
        public void RunDeviceReports()
        {
            try
            {
                // The process is built from the shared device and report lists, so it summarises
                // whatever Results the last report run left.
                DeviceReportProcess process = new DeviceReportProcess(this.mainmodel.Devices, this.mainmodel.Reports);
                this.mainmodel.RegisterBackgroundProcess(process);
                // The handler is attached before Start so a fast completion cannot be missed; it
                // swaps in a new collection so the setter notifies the view.
                process.ProcessComplete += (param0, param1) =>
                {
                    this.DeviceReports = new ObservableCollection<DeviceReport>(process.DeviceReports);
                };
                process.Start();
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Runs the report.
        /// </summary>
        public void RunReport(bool allReports)
        {
            try
            {
                // Only one background process may run at a time; a running one aborts this call,
                // and the catch logs the message.
                if (mainmodel.BackgroundProcess != null && mainmodel.BackgroundProcess.IsRunning)
                    throw new Exception(
                        $"Another process '{mainmodel.BackgroundProcess.ProcessName}' is currently running, please wait for this process to end before runnning reports");

                if (this.mainmodel.SelectedReport == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1039"));

                // A report stays or becomes selected only if it was chosen or allReports is set,
                // and it is free or the tier is PROFESSIONAL or higher. For example, a paid report
                // at a lower tier is deselected even when allReports is true.
                foreach (var report in this.mainmodel.Reports)
                {
                    report.IsSelected =
                        (report.IsSelected || allReports)
                        && (report.repIsFree || this.mainmodel.ProductTier >= ProductLicenseTier.PROFESSIONAL);
                }

                // Each distinct dependency job of the selected reports is checked once, however
                // many reports share it.
                foreach (var job in this.mainmodel.Reports.Where(x => x.IsSelected && x.repDependancyJobID.HasValue)
                    .Select(x => x.repDependancyJobID).Distinct())
                {
                    var dependancyJob = this.mainmodel.Activities.FirstOrDefault(x => x.jobID == job);
                    // A dependency that matches no activity aborts the whole run before anything
                    // starts.
                    if (dependancyJob == null)
                        throw new Exception(ApplicationModel.GetErrorMessage("nv1040"));

                    // For this one job, a full run skips its never-run reports by deselecting them
                    // rather than failing; a run of chosen reports still reaches the error below.
                    if (job == Guid.Parse("b72d372a-d5ce-479f-b407-63153fb674c7") && allReports
                        && !dependancyJob.jobLastRun.HasValue)
                        {
                            foreach (var report in
                                this.mainmodel.Reports.Where(x => x.repDependancyJobID == job))
                            {
                                report.IsSelected = false;
                            }
                            continue;
                        }


                    // The count covers only still-selected reports, so the messages tell the user
                    // how many reports depend on the job.
                    var reportCount = this.mainmodel.Reports.Count(x => x.repDependancyJobID == job && x.IsSelected);

                    // A dependency job that has never run aborts the run with its name and the
                    // affected report count.
                    if (dependancyJob.jobLastRun.HasValue == false)
                    {
                        throw new Exception(ApplicationModel.GetErrorMessage("nv1041", dependancyJob.jobName, reportCount.ToString()));
                    }

                    // Only whole days decide the warning. For example, a job last run 1 day and 5
                    // hours ago gives Days = 1 and Hours = 5, which appear in the prompt, while
                    // anything under 24 hours passes silently.
                    var timeSince = DateTime.Now - dependancyJob.jobLastRun.Value;

                    if (timeSince.Days != 0)
                        if (System.Windows.MessageBox.Show(ApplicationModel.GetErrorMessage("nv1042", dependancyJob.jobName, timeSince.Days.ToString(), timeSince.Hours.ToString(), reportCount.ToString()), "Warning",
                                System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.Cancel)
                            return;
                }

                // The list of selected IDs is taken after every deselection above, so skipped and
                // unlicensed reports are left out.
                var selectedReports =
                    this.mainmodel.Reports.Where(x => x.IsSelected).Select(x => x.repID).ToList();

                var process = new ReportProcess(mainmodel.Reports, selectedReports, mainmodel.DBmodel);
                this.mainmodel.RegisterBackgroundProcess(process);
                // After a full run, the device summary is rebuilt from the new results; a partial
                // run leaves DeviceReports as it was.
                process.ProcessComplete += (param0, param1) =>
                {
                    if (allReports)
                        RunDeviceReports();
                };
                mainmodel.BackgroundProcess.Start();
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }

        }

        /// <summary>
        /// Exports the report results.
        /// </summary>
        public void ExportReportResults()
        {
            try
            {
                // Results stays null until the report has been run, so exporting before a run is
                // refused.
                if (this.mainmodel.SelectedReport == null || this.mainmodel.SelectedReport.Results == null)
                    throw new Exception(
                        "Either no report selected or the selected report has not be ran. Please ensure you run the report prior to export.");

                var ds = new System.Data.DataSet();
                // A copy is added because the DataSet takes ownership of the table it holds, which
                // leaves the report's own Results untouched.
                ds.Tables.Add(this.mainmodel.SelectedReport.Results.Copy());

                var saveLocation = new Microsoft.Win32.SaveFileDialog();
                saveLocation.Filter = "Open XML Spreadsheet | *.xlsx";

                if (saveLocation.ShowDialog().GetValueOrDefault() == true)
                {
                    Spreadsheet.ExportDSToExcel(ds, saveLocation.FileName);
                }                

            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        public void ExportReports(bool allReports)
        {
            try
            {
                // This counts reports that are in scope, licensed and not yet run. These are the
                // reports the loop below will skip, and a No answer cancels the export before any
                // file dialog appears.
                var unAssignedReports =
                    this.mainmodel.Reports.Count(
                        x =>
                            (allReports || x.IsSelected)
                            && x.Results == null
                            && (x.repIsFree || this.mainmodel.ProductTier == ProductLicenseTier.PROFESSIONAL));

                if (unAssignedReports > 0)
                    if (
                        System.Windows.MessageBox.Show(
                            "Some reports have not been ran and will not get exported, do you wish to continue?",
                            "Warning", System.Windows.MessageBoxButton.YesNo)
                        == System.Windows.MessageBoxResult.No)
                        return;

                var saveLocation = new Microsoft.Win32.SaveFileDialog();
                saveLocation.Filter = "Open XML Spreadsheet | *.xlsx";

                if (saveLocation.ShowDialog().GetValueOrDefault() == true)
                {
                    var ds = new System.Data.DataSet();
                    try
                    {
                        foreach (
                            var report in
                                this.mainmodel.Reports.Where(x => (allReports || x.IsSelected) && x.Results != null))
                        {
                            ds.Tables.Add(report.Results);
                        }

                        Spreadsheet.ExportDSToExcel(ds, saveLocation.FileName);
                    }
                    finally
                    {
                        // A DataTable can belong to only one DataSet. Detaching the report tables
                        // here, also after a failed export, lets the same Results be added to a
                        // later export.
                        while (ds.Tables.Count > 0)
                        {
                            ds.Tables.Remove( ds.Tables[0]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        public void ExportDeviceVulnReport()
        {
            try
            {
                // This list is filled only by the device-report pass that follows a full report
                // run.
                if (this.DeviceReports == null || this.DeviceReports.Count == 0)
                    throw new Exception(
                        "No device vulnerability report available. Run all reports on the report tab to populate the Device Vulnerabilities report.");

                var saveDialog = new Microsoft.Win32.SaveFileDialog();
                saveDialog.Filter = "Open XML Spreadsheet | *.xlsx";

                if (saveDialog.ShowDialog().GetValueOrDefault() == true)
                {
                    var ds = new System.Data.DataSet();
                    foreach (var deviceRep in this.DeviceReports)
                    {
                        // Each device becomes one table named after the device, with one row per
                        // vulnerability. Two devices with the same name would make Tables.Add
                        // throw, and the catch would log it.
                        var dataTable = new System.Data.DataTable(deviceRep.Device.Name);
                        dataTable.Columns.Add("Severity");
                        dataTable.Columns.Add("Instances");
                        dataTable.Columns.Add("Vulnerability Name");
                        
                        foreach (var report in deviceRep.Reports)
                        {
                            dataTable.Rows.Add(report.Severity, report.Instances, report.Name);
                        }
                        ds.Tables.Add(dataTable);
                    }

                    Spreadsheet.ExportDSToExcel(ds, saveDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        public void ViewReportDetails()
        {
            try
            {
                if (this.mainmodel.SelectedReport == null)
                    throw new Exception("No report selected.");

                // The dialog gets both the selected report and the STIG references loaded at
                // construction, and opens without blocking.
                var reportDetails = new Ghost.Dialogs.ReportDetails(new ReportDetail(mainmodel.SelectedReport, this.stigs), this);
                reportDetails.Show();
            }
            catch (Exception e)
            {
                this.mainmodel.Log(e);
            }
        }
        #endregion
        #region Events

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is raised only when a handler is attached.
        /// </summary>
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
