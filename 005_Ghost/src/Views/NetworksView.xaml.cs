/*
 * Code-behind for the networks tab, forwarding credential, network and filter actions to a
 * NetworksModel cached from the DataContext. Every handler dereferences that field, so the
 * DataContext must be a NetworksModel before any click. The handlers pass nothing from the event
 * itself, only fixed flags where a method takes one.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for NetworksView.xaml
    /// </summary>
    public partial class NetworksView : UserControl
    {
        /// <summary>
        /// Null until the DataContext is a NetworksModel, because the handler below casts with
        /// `as`.
        /// </summary>
        private Ghost.ViewModels.NetworksModel model;

        public NetworksView()
        {
            this.InitializeComponent();
        }

        private void credEdit_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.EditCredential();
        }

        private void credRemove_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.RemoveCredential();
        }

        private void credAdd_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.AddCredential(false);
        }

        private void mnuCheckAll_Click_1(object sender, RoutedEventArgs e)
        {
            // Check-all and uncheck-all share one method and differ only in the flag: true here,
            // false in the next handler.
            this.model.MarkAllDevicesApplyCreds(true);
        }

        private void mnuUnCheckAll_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.MarkAllDevicesApplyCreds(false);
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.model = this.DataContext as Ghost.ViewModels.NetworksModel;
        }

        private void btnApplyDeviceCredentials_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.ApplyCredentialDeviceList();
        }

        private void mnuAddNetwork_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.AddNetwork();
        }

        private void mnuRemoveNetwork_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DeleteNetwork();
        }

        private void mnuNetworkHelp_Click(object sender, RoutedEventArgs e)
        {
            // Help is reached through the main model's help view model, with this tab's topic
            // name.
            this.model.MainModel.HelpViewModel.OpenHelp("Network Tab");
        }

        private void btnAddFilter_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.AddFilter();
        }

        private void btnRemoveFilter_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.DeleteFilter();
        }

        private void btnMoveFilterUp_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.MoveFilterUp();
        }

        private void btnMoveFilterDown_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.MoveFilterDown();
        }
    }
}
