/*
 * Builds one DeviceReport for each device against a shared set of reports on the background
 * worker, and collects the results in DeviceReports. StartProcess sets the progress total to the
 * device count, creates a fresh result list and starts the worker. bw_DoWork then walks the
 * devices in order, checking for cancellation before each one and advancing progress after each
 * one.
 */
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
            // The list is created before the worker starts so bw_DoWork can add to it, and a
            // second start replaces any earlier results.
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
                    // Cancellation is seen only between devices, never while a single DeviceReport
                    // is being built.
                    if (bw.CancellationPending)
                        break;

                    // A device whose report fails is noted in Errors, and the next device is built.
                    try
                    {
                        DeviceReports.Add(new DeviceReport(device, reports));
                    }
                    catch (Exception ex)
                    {
                        Errors.Add(ex.Message);
                    }

                    // Status and progress move on even when this device's report failed, so the
                    // iteration count matches devices visited.
                    this.Status = String.Format("Report for {0} finished", device.Name);
                    UpdateIteration();
                }
            }
            catch (Exception ex)
            {
                // Only a failure outside a single device's report ends the loop.
                Errors.Add(ex.Message);
            }
         
        }
    }
}
