using System.Windows;
using System.Windows.Controls;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for ActivitiesView.xaml
    /// </summary>
    public partial class ActivitiesView : UserControl
    {
        /// <summary>
        /// Stays null until DataContextChanged supplies an ActivitiesModel, and every click handler
        /// uses it unchecked.
        /// </summary>
        ActivitiesModel model;
        public ActivitiesView()
        {
            InitializeComponent();
        }

        private void btnNewActivity_Click_1(object sender, RoutedEventArgs e)
        {
            model.AddNewActivity();
        }

        private void btnRemoveActivity_Click_1(object sender, RoutedEventArgs e)
        {
            model.RemoveActivity();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The "as" cast leaves model null for any other DataContext type, so later clicks
            // would throw NullReferenceException.
            model = DataContext as ActivitiesModel;
        }

        private void btnRunActivity_Click_1(object sender, RoutedEventArgs e)
        {
            // true runs the activity on all devices and false only on the selected ones.
            model.RunActivity(true); //Run all devices
        }

        private void btnEditActivity_Click_1(object sender, RoutedEventArgs e)
        {
            model.EditActivity();
        }

        private void mnuRunActivitySelected_Click_1(object sender, RoutedEventArgs e)
        {
            model.RunActivity(false); //only selected
        }

        /// <summary>
        /// The list shows the model's selection and hands back only an activity that it lists, so
        /// the hidden ad hoc job that the model selects while it runs is not replaced by none.
        /// </summary>
        private void lstActivities_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstActivities.SelectedItem != null)
                model.MainModel.SelectedActivity = (NetworkManagement.Job)lstActivities.SelectedItem;
        }

        private void mnuOpenOutputDir_Click_1(object sender, RoutedEventArgs e)
        {
            model.OpenActivityOutputFolder();
        }
    }
}
