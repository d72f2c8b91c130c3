/*
 * Code-behind for the device list, forwarding button and context-menu clicks to a DevicesModel and
 * keeping device selection flags in step with the grid. The DataContextChanged handler caches the
 * model, and every other handler reads that field, so the DataContext must be a DevicesModel
 * before any click. The selection handler copies the grid's selected rows onto each Device's
 * IsSelected, then derives the edit flag and the count text from those flags. Errors in that
 * handler are logged through the main model instead of propagating.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NetworkManagement;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for MainDeviceList.xaml
    /// </summary>
    public partial class MainDeviceList : UserControl
    {
        /// <summary>
        /// Set only by the DataContextChanged handler; the `as` cast leaves it null when the
        /// DataContext is any other type.
        /// </summary>
        private ViewModels.DevicesModel model;

        public MainDeviceList()
        {
            this.InitializeComponent();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.model = this.DataContext as ViewModels.DevicesModel;
        }

        private void btnAddDevice_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.AddDevice(null);
        }

        private void btnRemoveDevice_Click_1(object sender, RoutedEventArgs e)
        {
            // The same RemoveDevice call serves both removals: this button and the delete menu
            // pass false, while the remove-all button passes true.
            this.model.RemoveDevice(false);
        }

        private void mnuConnect_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.Connect();
        }

        private void dgvDevices_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.model.MainModel.Devices != null)
                {
                    // Clears every flag first, so a row the user just deselected in the grid loses
                    // its mark before the current selection is applied.
                    foreach (Device device in from x in this.model.MainModel.Devices
                                              where x.IsSelected
                                              select x)
                    {
                        device.IsSelected = false;
                    }
                    // Each selected item is cast to Device, so a row of another type throws here
                    // and lands in the catch below.
                    foreach (object obj2 in this.dgvDevices.SelectedItems)
                    {
                        ((Device)obj2).IsSelected = true;
                    }
                    // The count comes from the flags, not from SelectedItems: with two rows
                    // selected, num is 2, AllowDeviceEdit becomes false and the text shows "2";
                    // with one row, editing is allowed.
                    int num = (from x in this.model.MainModel.Devices
                               where x.IsSelected
                               select x).Count<Device>();
                    this.model.AllowDeviceEdit = num == 1;
                    this.txtSelectedCnt.Text = num.ToString();
                }
                else
                {
                    // With no device collection the count shows 0, and AllowDeviceEdit keeps
                    // whatever value it had.
                    this.txtSelectedCnt.Text = "0";
                }
            }
            catch (Exception exception)
            {
                // The original exception is wrapped as the inner exception, so the log keeps its
                // detail under a fixed message.
                this.model.MainModel.Log(new Exception("Device list selection changed error.", exception), true);
            }
        }

        private void dgvDevices_CellEditEnding_1(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Saves the whole model once any cell edit has ended, whether the edit was committed
            // or cancelled. The save is queued, so a committed value reaches the device first.
            this.Dispatcher.BeginInvoke(new Action(() => this.model.MainModel.Save(false)));
        }

        private void mnuEditCreds_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.EditDeviceCredentials();
        }

        private void mnuDeleteDevice_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RemoveDevice(false);
        }

        private void mnuViewCollection_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.ViewDeviceCollection();
        }

        private void btnRemoveAll_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RemoveDevice(true);
        }

        private void mnuDeviceHelp_Click(object sender, RoutedEventArgs e)
        {
            this.model.MainModel.HelpViewModel.OpenHelp("Devices Tab");
        }

        private void mnuEditDevice_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.EditDevice();
        }

        private void mnuPing_Click(object sender, RoutedEventArgs e)
        {
            this.model.PingDevice();
        }

        private void mnuAdhocCommands_Click_1(object sender, RoutedEventArgs e)
        {
            // Ad hoc commands go to the activities view model through the main model, not to the
            // DevicesModel.
            this.model.MainModel.ActivitiesViewModel.RunAdhocActivity();
        }
    }
}
