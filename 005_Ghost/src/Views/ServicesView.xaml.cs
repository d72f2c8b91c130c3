/*
 * Code-behind for the services tab, forwarding save, start, stop and help clicks to a
 * ServicesModel cached from the DataContext. Start and stop are separate items here, calling the
 * model directly with no check of the selected service's status, unlike the single toggle item in
 * the services list.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for ServicesView.xaml
    /// </summary>
    public partial class ServicesView : UserControl
    {
        /// <summary>
        /// Set only by the DataContextChanged handler through an `as` cast.
        /// </summary>
        private ViewModels.ServicesModel model;

        public ServicesView()
        {
            this.InitializeComponent();
        }

        private void btnAdditionalServices_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void mnuSaveService_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.SaveServicePlugin();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.model = this.DataContext as ViewModels.ServicesModel;
        }

        private void mnuStartService_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.StartPlugin();
        }

        private void mnuStopService_Click_1(object sender, RoutedEventArgs e)
        {
            this.model.StopPlugin();
        }

        private void mnuServicesHelp_Click(object sender, RoutedEventArgs e)
        {
            this.model.MainModel.HelpViewModel.OpenHelp("Services Tab");
        }
    }
}
