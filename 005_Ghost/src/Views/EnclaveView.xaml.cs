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

        private void trvEnclaves_SelectedItemChanged_1(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            model = this.DataContext as ApplicationModel;
        }

    }
}
