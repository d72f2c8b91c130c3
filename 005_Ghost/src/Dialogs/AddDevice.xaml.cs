/*
 * Dialog for entering or editing a network device: the window is its own DataContext and exposes
 * the vendor list, the existing group names, the chosen vendor and the device being edited, each
 * raising PropertyChanged so bindings refresh. One constructor builds a fresh device and the other
 * edits a passed-in device. OK checks the IP address, copies the group text and chosen vendor onto
 * SelectedDevice and closes with DialogResult true. Cancel closes with false and leaves those two
 * values uncopied.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for AddDevice.xaml
    /// </summary>
    public partial class AddDevice : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Kept only so the Help button can open the help topic.
        /// </summary>
        private Ghost.ViewModels.HelpModel helpmodel;
 
        private System.Collections.ObjectModel.ObservableCollection<String> groups;
        public System.Collections.ObjectModel.ObservableCollection<String> Groups
        { 
            get { return groups; }
            set
            {
                groups = value;
                this.propertyChanged("Groups");
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<NetworkManagement.Vendor> vendors;
        public System.Collections.ObjectModel.ObservableCollection<NetworkManagement.Vendor> Vendors
        {
            get { return vendors; }
            set
            {
                vendors = value;
                this.propertyChanged("Vendors");
            }
        }

        private NetworkManagement.Vendor selectedVendor;
        public NetworkManagement.Vendor SelectedVendor
        {
            get { return selectedVendor; }
            set
            {
                selectedVendor = value;
                this.propertyChanged("SelectedVendor");
            }
        }


        private NetworkManagement.Device selectedDevice;
        public NetworkManagement.Device SelectedDevice
        {
            get { return selectedDevice; }
            set
            {
                selectedDevice = value;
                this.propertyChanged("SelectedDevice");
            }
        }

        #region Constructors
        /// <summary>
        /// Creates a new device with SSH enabled, the creation time set to now and a fresh Guid as
        /// its ID.
        /// </summary>
        public AddDevice(NetworkManagement.GhostDBEntities dbmodel, Ghost.ViewModels.HelpModel help)
        {
            this.InitializeComponent();
            this.DataContext = this;
            this.Vendors = new System.Collections.ObjectModel.ObservableCollection<NetworkManagement.Vendor>(dbmodel.Vendors.ToList());
            this.SelectedDevice = new NetworkManagement.Device();
            this.SelectedDevice.dvcConnectSSH = true;
            this.SelectedDevice.dvcCreated = DateTime.Now;
            this.SelectedDevice.dvcID = Guid.NewGuid();
            // Group names come from devices already in the database, skipping null or empty ones
            // and removing duplicates, so devices in "Core", "Core" and "" yield one entry.
            this.Groups = new System.Collections.ObjectModel.ObservableCollection<String>(dbmodel.Devices.Where(x => x.dvcGroup != null && x.dvcGroup != String.Empty).Select(z => z.dvcGroup).Distinct());
            // Sets "Default" as the starting text whether or not that name is among Groups.
            this.cbxGroup.Text = "Default";
            this.helpmodel = help;
         }

        public AddDevice(NetworkManagement.GhostDBEntities dbmodel, NetworkManagement.Device device, Ghost.ViewModels.HelpModel help)
        {
            this.InitializeComponent();
            this.DataContext = this;
            this.Vendors = new System.Collections.ObjectModel.ObservableCollection<NetworkManagement.Vendor>(dbmodel.Vendors.ToList());
            // Picks the matching entry from the list just loaded, by dvcVendorID, so the vendor
            // combo box can show it. If the device has no Vendor, SelectedVendor stays null.
            if (device.Vendor != null) this.SelectedVendor = this.Vendors.FirstOrDefault(x => x.venID == device.dvcVendorID);
            this.SelectedDevice = device;
            this.Groups = new System.Collections.ObjectModel.ObservableCollection<String>(dbmodel.Devices.Where(x => x.dvcGroup != null && x.dvcGroup != String.Empty).Select(z => z.dvcGroup).Distinct());
            this.helpmodel = help;
        }
        #endregion

        #region Events
        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Net.IPAddress ip;
                // Reads the same device through the field and the property. A null, empty or
                // unparsable address such as "abc" throws, the catch below shows the message and
                // the window stays open. IPAddress.TryParse accepts both IPv4 and IPv6 text.
                if (String.IsNullOrEmpty(this.selectedDevice.dvcIPAddress) ||
                    !System.Net.IPAddress.TryParse(this.SelectedDevice.dvcIPAddress, out ip))
                    throw new Exception(ViewModels.ApplicationModel.GetErrorMessage("Invalid_IP", new string[0]));
                // Takes the combo box text rather than a list item, so a newly typed group name is
                // stored as is.
                this.SelectedDevice.dvcGroup = this.cbxGroup.Text;
                // With no vendor chosen, the device keeps whatever Vendor it already had.
                if (this.SelectedVendor != null) this.SelectedDevice.Vendor = this.SelectedVendor;
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
        
        #region Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        private void propertyChanged(String name)
        {
            // Raises the event only when a handler is attached.
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        private void cbxGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows txtAutodetect only while the device has no Vendor set.
            if (this.SelectedDevice.Vendor != null) this.txtAutodetect.Visibility = Visibility.Hidden;
            else this.txtAutodetect.Visibility = Visibility.Visible;
        }

        private void btnHelp_Click_1(object sender, RoutedEventArgs e)
        {
            this.helpmodel.OpenHelp("Adding New Devices");
        }
    }
}
