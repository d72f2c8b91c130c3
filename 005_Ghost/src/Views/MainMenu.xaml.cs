/*
 * Code-behind for the main menu, routing each item either to the application model itself or to
 * its devices, networks or help view models. The model is cached from the DataContext through an
 * `as` cast, and every click handler dereferences it, so the DataContext must be an
 * ApplicationModel first. Several items call the same DevicesModel methods as the device list's
 * buttons and context menu, so both places share one behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for MainMenu.xaml
    /// </summary>
    public partial class MainMenu : UserControl
    {
        /// <summary>
        /// Assigned only when the DataContext changes; null if the new DataContext is not an
        /// ApplicationModel.
        /// </summary>
        private ViewModels.ApplicationModel model;

        public MainMenu()
        {
            this.InitializeComponent();
        }

        private void mnuAbout_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.HelpViewModel.About();
        }

        private void mnuHelp_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.HelpViewModel.OpenHelp();
        }

        private void mnuNew_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DevicesViewModel.AddDevice(null);
        }

        private void mnuRemoveDevice_Click_1(object sender, RoutedEventArgs e)
        {
            // Removes with false, while the clear-devices item below passes true to the same
            // method.
            this.model.DevicesViewModel.RemoveDevice(false);
        }

        private void mnuEditCredentials_Click_1(object sender, RoutedEventArgs e)
        {
            // Two credential items differ: this one edits credentials on the networks model, while
            // mnuEditCreds edits device credentials on the devices model.
            this.model.NetworksViewModel.EditCredentials();
        }

        private void mnuClearDevices_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DevicesViewModel.RemoveDevice(true);
        }

        private void mnuImportDevices_Click_1(object sender, RoutedEventArgs e)
        {
            // Import, exit, register and the wizard are handled by the application model directly
            // rather than by a child view model.
            this.model.ImportDevices();
        }

        private void mnuExit_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.CloseApplication();
        }

        private void menuRegister_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RegisterProduct();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.model = this.DataContext as ViewModels.ApplicationModel;
        }

        private void mnuEditCreds_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DevicesViewModel.EditDeviceCredentials();
        }

        private void mnuConnect_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DevicesViewModel.Connect();
        }

        private void mnuCollections_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DevicesViewModel.ViewDeviceCollection();
        }

        private void mnuEditDevice_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DevicesViewModel.EditDevice();
        }

        private void mnuWizard_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RunWizard();
        }

        private void mnuFilters_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.NetworksViewModel.EditFilters();
        }

        private void mnuUpdates_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.HelpViewModel.GetUpdate();
        }
    }
}
