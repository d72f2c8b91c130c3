/*
 * Forwards the log panel's export and clear menu items to the ApplicationModel held in its
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for LogView.xaml
    /// </summary>
    public partial class LogView : UserControl
    {
        private ApplicationModel model;
        public LogView()
        {
            InitializeComponent();
        }

        private void mnuExport_Click(object sender, RoutedEventArgs e)
        {
            model.ExportLogs();
        }

        private void mnuClear_Click(object sender, RoutedEventArgs e)
        {
            model.ClearLogs();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes the cached model; the menus rely on this having run with an
            // ApplicationModel, since the as cast otherwise gives null.
            model = this.DataContext as ApplicationModel;
        }
    }
}
