using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for ServicesListView.xaml
    /// </summary>
    public partial class ServicesListView : UserControl
    {
        /// <summary>
        /// Set from the DataContext; when that is not a ServicesModel every handler throws.
        /// </summary>
        private ViewModels.ServicesModel model;

        public ServicesListView()
        {
            this.InitializeComponent();
        }

        private void menuViewDetails_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.ViewPluginDetails();
        }

        /// <summary>
        /// One menu item both starts and stops the service. A Stopped service is started and a
        /// Running one stopped; no selection, or any other status, does nothing.
        /// </summary>
        private void mnuStartService_Click_1(object sender, RoutedEventArgs e)
        {
            if ((this.model.MainModel.SelectedService != null) && (this.model.MainModel.SelectedService.Status == GhostPluginFramework.ServiceStatus.Stopped))
            {
                this.model.StartPlugin();
            }
            else if ((this.model.MainModel.SelectedService != null) && (this.model.MainModel.SelectedService.Status == GhostPluginFramework.ServiceStatus.Running))
            {
                this.model.StopPlugin();
            }
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.model = this.DataContext as ViewModels.ServicesModel;
        }

        /// <summary>
        /// A double-click on empty space leaves SelectedService null, so no details are opened.
        /// </summary>
        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.model.MainModel.SelectedService != null)
            {
                this.model.ViewPluginDetails();
            }
        }

        private void mnuReloadService_Click(object sender, RoutedEventArgs e)
        {
            this.model.ReloadPlugin();
        }
    }
}
