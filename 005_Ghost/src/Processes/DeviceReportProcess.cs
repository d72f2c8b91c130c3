using CommonLib;
using CommonLib.Multithreading;
using Ghost.DataModels;
using Ghost.Languages;
using Ghost.ViewModels;
using NetworkManagement;
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Windows.Threading;

namespace Ghost.Processes
{
    /// <summary>
    /// Builds one DeviceReport per device, each against the same set of reports.
    /// </summary>
    public class DeviceReportProcess : BackgroundProcess
    {
        private IEnumerable<Device> devices;
        private IEnumerable<Report> reports;
        public List<DeviceReport> DeviceReports { get; set; }

        public DeviceReportProcess(IEnumerable<Device> devices, IEnumerable<Report> reports)
        {
            this.devices = devices;
            this.reports = reports;
            this.ProcessName = "Device Report Generation";
        }

        protected override void StartProcess()
        {
            this.TotalIterations = devices.Count();
            this.DeviceReports = new List<DeviceReport>();
            this.Status = "Working...";
            bw.DoWork += new System.ComponentModel.DoWorkEventHandler(bw_DoWork);            
            bw.RunWorkerAsync();
        }

        void bw_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {

                foreach (var device in devices)
                {
                    // Cancellation is checked before each device; reports already built stay in
                    // DeviceReports.
                    if (bw.CancellationPending)
                        break;

                    DeviceReports.Add(new DeviceReport(device, reports));

                    this.Status = String.Format("Report for {0} finished", device.Name);
                    UpdateIteration();
                }
            }
            catch (Exception ex)
            {
                // One failing device ends the loop, so the devices after it get no report.
                Errors.Add(ex.Message);
            }
         
        }
    }
}
