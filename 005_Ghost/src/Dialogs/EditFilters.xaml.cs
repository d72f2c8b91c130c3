using System.Windows;
using Ghost.ViewModels;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for EditFilters.xaml: the ordered address filters of the selected
    /// network. Every change is saved by the networks model at once.
    /// </summary>
    public partial class EditFilters : Window
    {
        NetworksModel model;
        public EditFilters(NetworksModel model)
        {
            InitializeComponent();
            this.model = model;
            this.DataContext = model;
        }

        private void btnAdd_Click_1(object sender, RoutedEventArgs e)
        {
            model.AddFilter();
        }

        private void btnEdit_Click_1(object sender, RoutedEventArgs e)
        {
            if (model.MainModel.SelectedFilter == null)
                MessageBox.Show(ApplicationModel.GetErrorMessage("nv1037"), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            // The dialog writes the Include/Exclude mode into the filter itself on OK.
            else if (new IPAddressFilter(model.MainModel.SelectedFilter).ShowDialog() == true)
            {
                model.MainModel.Save();
                lstFilters.Items.Refresh();
            }
        }

        private void btnRemove_Click_1(object sender, RoutedEventArgs e)
        {
            model.DeleteFilter();
        }

        private void btnUp_Click_1(object sender, RoutedEventArgs e)
        {
            model.MoveFilterUp();
        }

        private void btnDown_Click_1(object sender, RoutedEventArgs e)
        {
            model.MoveFilterDown();
        }

        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
