/*
 * Lets the user link existing credentials to one device and unlink them, saving each change
 * through the entity context the caller passes in. The constructor fills two bound lists: the
 * credentials already linked to the device, taken from its DeviceCredential join rows, and every
 * credential in the context. Adding builds a join row, saves it, and only then shows the
 * credential in the device list. Removing deletes the join row, saves, then detaches it from both
 * sides. Errors from either path, including validation messages looked up by code, are shown in a
 * message box and are not passed back to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Windows.Interop;

using NetworkManagement;
using System.Data.Objects.DataClasses;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for EditDeviceCredentials.xaml
    /// </summary>
    public partial class EditDeviceCredentials : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// These Win32 constants and imports are used by Window_Loaded_1 to edit the style bits of
        /// this dialog's window handle.
        /// </summary>
        private const int GWL_STYLE = -16;
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private const int WS_SYSMENU = 0x80000;

        private string deviceName;
        /// <summary>
        /// Heading text for the device. The constructor sets it to the hostname, or to the IP
        /// address when the hostname is null or empty.
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; propertyChanged("DeviceName"); }
        }

        private ObservableCollection<Credential> credentials;
        /// <summary>
        /// Every credential in the context. It is the source for SelectedCredential when a link is
        /// added.
        /// </summary>
        public ObservableCollection<Credential> Credentials
        {
            get { return credentials; }
            set { credentials = value; propertyChanged("Credentials"); }
        }

        private Credential selectedCredential;
        public Credential SelectedCredential
        {
            get { return selectedCredential; }
            set { selectedCredential = value; propertyChanged("SelectedCredential"); }
        }

        private ObservableCollection<Credential> deviceCredentials;
        /// <summary>
        /// Credentials already linked to the device. The add and delete handlers change it only
        /// after a successful save, so it stays in step with _device.DeviceCredentials.
        /// </summary>
        public ObservableCollection<Credential> DeviceCredentials
        {
            get { return deviceCredentials; }
            set { deviceCredentials = value; propertyChanged("DeviceCredentials"); }
        }
        private Credential selectedDeviceCredential;
        public Credential SelectedDeviceCredential
        {
            get { return selectedDeviceCredential; }
            set { selectedDeviceCredential = value; propertyChanged("SelectedDeviceCredential"); }
        }

        /// <summary>
        /// The context and the device come from the caller. This dialog saves through the context
        /// but never disposes it.
        /// </summary>
        GhostDBEntities _dbmodel = null;
        Device _device = null;
        public EditDeviceCredentials(Device device, GhostDBEntities dbmodel)
        {
            this.DataContext = this;
            InitializeComponent();
            _device = device;
            _dbmodel = dbmodel;
            // The property is assigned before the loop, and the loop adds through the backing
            // field to that same collection.
            this.DeviceCredentials = new ObservableCollection<Credential>();
            foreach (DeviceCredential dc in device.DeviceCredentials)
            {
                deviceCredentials.Add(dc.Credential);
            }
            // Copies the context's current credentials into a new collection, so the list holds
            // what existed when the dialog opened.
            this.Credentials = new ObservableCollection<Credential>(dbmodel.Credentials);
            if (!String.IsNullOrEmpty(device.dvcHostname))
                this.DeviceName = device.dvcHostname;
            else
                this.DeviceName = device.dvcIPAddress;
        }

        private void btnAddNew_Click_1(object sender, RoutedEventArgs e)
        {
            
        }

        private void btnAddExisting_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // No selection raises nv1001. A credential already linked to this device raises
                // nv1002, so this dialog never creates a second join row for the same pair.
                if (this.SelectedCredential == null)
                    throw new Exception(ViewModels.ApplicationModel.GetErrorMessage("nv1001"));

                if (this._device.DeviceCredentials.Any(x => x.Credential == SelectedCredential))
                    throw new Exception(ViewModels.ApplicationModel.GetErrorMessage("nv1002"));

                // The link gets its key here. It is attached to both the device and the
                // credential, then registered with the context and saved. A link that fails to
                // save is taken out of the context again, and the list shows it only once saved.
                DeviceCredential newCrededntial = new DeviceCredential();
                newCrededntial.dcID = Guid.NewGuid();
                this._device.DeviceCredentials.Add(newCrededntial);
                SelectedCredential.DeviceCredentials.Add(newCrededntial);
                this._dbmodel.DeviceCredentials.AddObject(newCrededntial);
                try
                {
                    this._dbmodel.SaveChanges();
                }
                catch
                {
                    this._dbmodel.DeviceCredentials.DeleteObject(newCrededntial);
                    this._device.DeviceCredentials.Remove(newCrededntial);
                    SelectedCredential.DeviceCredentials.Remove(newCrededntial);
                    // Rethrows to the outer catch, which shows the save error's message.
                    throw;
                }
                this.DeviceCredentials.Add(SelectedCredential);
            }
            catch (Exception ex)
            {
                showError(ex);
            }
        }

        /// <summary>
        /// Finds the join row that links the device to SelectedDeviceCredential, deletes it from
        /// the context and saves. If no such row exists, nv1004 is raised.
        /// </summary>
        private void btnDeleteCred_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.SelectedDeviceCredential == null)
                    throw new Exception(ViewModels.ApplicationModel.GetErrorMessage("nv1003"));

                DeviceCredential credential = this._device.DeviceCredentials.FirstOrDefault(x => x.Credential == this.SelectedDeviceCredential);
                if (credential == null)
                    throw new Exception(ViewModels.ApplicationModel.GetErrorMessage("nv1004"));

                this._dbmodel.DeviceCredentials.DeleteObject(credential);
                // The save comes before the in-memory removals. If SaveChanges throws, the device,
                // the credential and the bound list still hold the link, and only the error is
                // shown.
                this._dbmodel.SaveChanges();
                this._device.DeviceCredentials.Remove(credential);
                this.SelectedDeviceCredential.DeviceCredentials.Remove(credential);
                this.DeviceCredentials.Remove(this.SelectedDeviceCredential);
            }
            catch (Exception ex)
            {
                showError(ex);
            }
        }

        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            // Closing always reports success, because each add or delete was already saved when it
            // happened.
            this.DialogResult = true;
            this.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        void showError(Exception ex)
        {
            MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Clears the WS_SYSMENU bit in the window style, which removes the title bar's system menu
        /// and close button. The window handle exists by the time Loaded fires.
        /// </summary>
        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }
    }

}
