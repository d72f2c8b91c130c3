/*
 * Code-behind that forwards clicks on the credential buttons and check/uncheck menu items to a
 * NetworksModel, which it takes from the DataContext whenever that changes. The model does the
 * work, and the view only routes events and returns keyboard focus to the device grid dgvDevices.
 */
using System.Windows;
using System.Windows.Controls;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for CredentialsView.xaml
    /// </summary>
    public partial class CredentialsView : UserControl
    {
        NetworksModel model;
        public CredentialsView()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast leaves model null when the DataContext is not a NetworksModel, and the
            // click handlers call through it.
            model = DataContext as NetworksModel;
            dgvDevices.Focus();
        }

        private void credEdit_Click_1(object sender, RoutedEventArgs e)
        {
            model.EditCredential();
        }

        private void credRemove_Click_1(object sender, RoutedEventArgs e)
        {
            model.RemoveCredential();
        }

        private void credAdd_Click_1(object sender, RoutedEventArgs e)
        {
            model.AddCredential(false);
        }

        private void mnuCheckAll_Click_1(object sender, RoutedEventArgs e)
        {
            // The check and uncheck menu items share one model call and differ only in the flag
            // they pass.
            model.MarkAllDevicesApplyCreds(true);
        }

        private void mnuUnCheckAll_Click_1(object sender, RoutedEventArgs e)
        {
            model.MarkAllDevicesApplyCreds(false);
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            dgvDevices.Focus();
        }

        private void btnHelp_Click_1(object sender, RoutedEventArgs e)
        {
            model.MainModel.HelpViewModel.OpenHelp("Adding/Managing Credential Sets");
        }
    }
}
