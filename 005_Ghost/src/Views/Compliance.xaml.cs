/*
 * Code-behind for a compliance reports view. It sends menu clicks and key presses to the
 * ReportsModel passed to the constructor, which is also the view's DataContext. It keeps each
 * report's IsSelected flag in step with the report grid's multi-selection. It shows the results
 * context menu only when the selected report's results have a DeviceID column, hides that column
 * from display, and maps a result row back to a device to connect to it. The device-report
 * handlers copy their nested report into MainModel.SelectedReport and then reuse the shared
 * details handler.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using NetworkManagement;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for Compliance.xaml
    /// </summary>
    public partial class Compliance : UserControl
    {
        /// <summary>
        /// The same object as DataContext; every handler reaches the main model and devices through
        /// it.
        /// </summary>
        private ViewModels.ReportsModel model;

        #region Constructors

        /// <summary>
        /// C'tor.
        /// </summary>
        public Compliance(ViewModels.ReportsModel model)
        {
            InitializeComponent();

            this.model = model;
            // Assigned after InitializeComponent, so the XAML bindings resolve against this model.
            DataContext = model;
        }

        #endregion


        #region Event Handlers

        private void mnuRunReport_Click_1(object sender, RoutedEventArgs e)
        {
            // Passes false, where mnuRullAllReports_Click_1 passes true.
            model.RunReport(false);
        }

        private void mnuRullAllReports_Click_1(object sender, RoutedEventArgs e)
        {
            model.RunReport(true);
        }

        private void mnuExportSelected_Click_1(object sender, RoutedEventArgs e)
        {
            model.ExportReports(false);
        }

        private void mnuExportAll_Click_1(object sender, RoutedEventArgs e)
        {
            model.ExportReports(true);
        }

        private void mnuViewReportDetails_Click_1(object sender, RoutedEventArgs e)
        {
            model.ViewReportDetails();
        }

        private void DataGrid_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            if(model.MainModel.Reports != null)
            {
                // Clearing every flag before setting the grid's current selection makes the flags
                // match SelectedItems exactly; otherwise rows deselected in the grid would stay
                // flagged.
                foreach(Report r in model.MainModel.Reports.Where(x => x.IsSelected))
                {
                    r.IsSelected = false;
                }

                foreach(Object item in dgvReports.SelectedItems)
                {
                    ((Report)item).IsSelected = true;
                }
            }

            // The connect action needs a DeviceID cell, so the menu is shown only when the
            // selected report's results contain that column.
            if(model.MainModel.SelectedReport != null && model.MainModel.SelectedReport.Results != null && model.MainModel.SelectedReport.Results.Columns.Contains("DeviceID"))
            {
                cmReportGridMenu.Visibility = Visibility.Visible;
            }
            else
            {
                cmReportGridMenu.Visibility = Visibility.Hidden;

            }
        }

        private void mnuExportCurrentReport_Click_1(object sender, RoutedEventArgs e)
        {
            model.ExportReportResults();
        }

        private void dgvReports_KeyUp_1(object sender, KeyEventArgs e)
        {
            // F1 opens details and F5 runs the report, by calling the menu handlers directly with
            // a null sender.
            switch(e.Key)
            {
                case Key.F1:
                    mnuViewReportDetails_Click_1(null, new RoutedEventArgs());
                    break;
                case Key.F5:
                    mnuRunReport_Click_1(null, new RoutedEventArgs());
                    break;
            }
        }

        private void mnuConnectDevice_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if(dgvReportResults.SelectedItem != null)
                {
                    // Rows bound from a DataTable arrive as DataRowView; any other item gives null
                    // and nothing happens.
                    DataRowView dr = dgvReportResults.SelectedItem as DataRowView;

                    if(dr != null && dr.Row.Table.Columns.Contains("DeviceID"))
                    {
                        // The cell is cast straight to Guid. A value of another type makes the
                        // cast throw, and the catch below reports it. When no device has a
                        // matching dvcID, nothing happens.
                        NetworkManagement.Device device = model.MainModel.Devices.FirstOrDefault(x => x.dvcID == (Guid)dr.Row["DeviceID"]);

                        if(device != null)
                        {
                            // Connect takes no argument, so the device is handed over through
                            // MainModel.SelectedDevice first.
                            model.MainModel.SelectedDevice = device;
                            model.MainModel.DevicesViewModel.Connect();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void dgvReportResults_AutoGeneratingColumn_1(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            if(e.PropertyName == "DeviceID")
            {
                // Cancelling only stops the column from being displayed; DeviceID stays in the
                // DataTable for mnuConnectDevice_Click_1.
                e.Cancel = true;
            }
        }

        private void mnuVulnConnectDevice_Click_1(object sender, RoutedEventArgs e)
        {
            if(model.SelectedDeviceReport != null)
            {
                model.MainModel.SelectedDevice = model.SelectedDeviceReport.Device;
                model.MainModel.DevicesViewModel.Connect();
            }
        }

        private void lstDeviceReports_KeyUp_1(object sender, KeyEventArgs e)
        {
            switch(e.Key)
            {
                case Key.F1:
                    // Each level may be null. The report is copied into MainModel.SelectedReport
                    // so that the shared details handler acts on it.
                    if(model.SelectedDeviceReport != null && model.SelectedDeviceReport.SelectedReport != null && model.SelectedDeviceReport.SelectedReport.Report != null)
                    {
                        model.MainModel.SelectedReport = model.SelectedDeviceReport.SelectedReport.Report;

                        mnuViewReportDetails_Click_1(null, new RoutedEventArgs());
                    }

                    break;
            }
        }

        private void mnuExportDeviceVulnReport_Click_1(object sender, RoutedEventArgs e)
        {
            model.ExportDeviceVulnReport();
        }

        private void mnuViewDeviceReportDetails_Click_1(object sender, RoutedEventArgs e)
        {
            // Same path as the F1 key in lstDeviceReports_KeyUp_1.
            if(model.SelectedDeviceReport != null && model.SelectedDeviceReport.SelectedReport != null && model.SelectedDeviceReport.SelectedReport.Report != null)
            {
                model.MainModel.SelectedReport = model.SelectedDeviceReport.SelectedReport.Report;

                mnuViewReportDetails_Click_1(null, new RoutedEventArgs());
            }
        }

        private void mnuEditReportSQL_Click_1(object sender, RoutedEventArgs e)
        {
            model.EditReportSQL();
        }

        #endregion        
    }
}
