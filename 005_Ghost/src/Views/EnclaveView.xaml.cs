using System.Windows;
using System.Windows.Controls;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for EnclaveView.xaml
    /// </summary>
    public partial class EnclaveView : UserControl
    {
        /// <summary>
        /// Assigned from DataContextChanged; stays null unless the context is an ApplicationModel.
        /// </summary>
        private ApplicationModel model;

        public EnclaveView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selecting a network makes it the selected one; a selection cleared by reloading or
        /// removing networks leaves the model's choice alone.
        /// </summary>
        private void trvEnclaves_SelectedItemChanged_1(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            NetworkManagement.Enclave network = e.NewValue as NetworkManagement.Enclave;
            if (network != null && network != model.SelectedNetwork)
                model.SelectedNetwork = network;
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            model = this.DataContext as ApplicationModel;
        }

    }
}
