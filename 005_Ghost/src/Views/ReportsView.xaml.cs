/*
 * Caches a ReportsModel from the DataContext and, through its main model, opens the reports help
 * topic, the one handler here that uses the model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for ReportsView.xaml
    /// </summary>
    public partial class ReportsView : UserControl
    {
        /// <summary>
        /// Null until the DataContext is a ReportsModel; the help handler dereferences it.
        /// </summary>
        private ViewModels.ReportsModel model;

        public ReportsView()
        {
            this.InitializeComponent();
        }

        private void btnNewReport_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void btnRemoveReport_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void btnRunReport_Click_1(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.model = this.DataContext as ViewModels.ReportsModel;
        }

        private void mnuReportHelp_Click(object sender, RoutedEventArgs e)
        {
            this.model.MainModel.HelpViewModel.OpenHelp("Reports Tab");
        }
    }
}
