/*
 * A start-up wizard that walks the user through first configuration. Each step is handed to the
 * shared application model: adding credentials, adding or importing devices, setting the database
 * password, registering the product and opening help. The window shows how many credentials and
 * devices exist. The counts are read once in the constructor, where a null collection leaves a
 * count at zero, and are read again after each add or import step. Finished closes with a true
 * result and skipping closes with false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CommonLib.Extensions;
using NetworkManagement;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for GettingStartedWizard.xaml
    /// </summary>
    public partial class GettingStartedWizard : Window, INotifyPropertyChanged
    {
        ViewModels.ApplicationModel model;

        /// <summary>
        /// These backing fields feed the two count properties. The properties raise
        /// PropertyChanged, so the bound labels update after each step.
        /// </summary>
        private int configuredDeviceCount;
        public int ConfiguredCredCount
        {
            get { return configuredCredCount; }
            set { configuredCredCount = value; propertyChanged("ConfiguredCredCount"); }
        }
        public int ConfiguredDeviceCount
        {
            get { return configuredDeviceCount; }
            set { configuredDeviceCount = value; propertyChanged("ConfiguredDeviceCount"); }
        }

        private int configuredCredCount;

        public GettingStartedWizard(ViewModels.ApplicationModel model)
        {
            InitializeComponent();
            this.DataContext = this;
            this.model = model;
            if (model.Credentials != null)
                ConfiguredCredCount = model.Credentials.Count;
            if (model.Devices != null)
                ConfiguredDeviceCount = model.Devices.Count;
        }

        private void btnSetCred_Click_1(object sender, RoutedEventArgs e)
        {
            model.NetworksViewModel.AddCredential(true);
            // The count is read after the call returns, so it reflects whatever the call added, or
            // stays the same when nothing was added.
            ConfiguredCredCount = model.Credentials.Count;
        }

        private void btnAddDevice_Click_1(object sender, RoutedEventArgs e)
        {
            model.DevicesViewModel.AddDevice(null);
            ConfiguredDeviceCount = model.Devices.Count;

        }

        private void btnImportDevices_Click_1(object sender, RoutedEventArgs e)
        {
            model.ImportDevices();
            // Importing can add many devices at once, so the whole count is read again rather than
            // incremented.
            ConfiguredDeviceCount = model.Devices.Count;
        }

        private void btnFinished_Click_1(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult throws when the window was not shown with ShowDialog. The catch
            // shows that message instead of letting the exception escape.
            try
            {
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        private void btnActivate_Click(object sender, RoutedEventArgs e)
        {
            model.RegisterProduct();
        }

        public String Password;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            model.HelpViewModel.OpenHelp("Initial Setup");
        }

        private void btnSkipDisc_Click_1(object sender, RoutedEventArgs e)
        {
            // Skipping returns false, which lets the caller tell it apart from Finished.
            this.DialogResult = false;
            this.Close();
        }

        private void btnPassword_Click_1(object sender, RoutedEventArgs e)
        {
            model.SetNewDBPassword(null);
        }

    }
}
