/*
 * Keeps the SimpleMonitor assigned as the control's data context and forwards the two
 * bulk-monitoring button clicks to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Plugins.Services
{
    /// <summary>
    /// Interaction logic for SimpleMonitorView.xaml
    /// </summary>
    public partial class SimpleMonitorView : UserControl
    {
        private SimpleMonitor model;

        /// <summary>
        /// Initializes a new instance of the SimpleMonitorView class.
        /// </summary>
        public SimpleMonitorView()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast leaves model null for any other data context, and both click handlers
            // depend on it being a SimpleMonitor.
            model = this.DataContext as SimpleMonitor;
        }

        private void btnMonitorAll_Click_1(object sender, RoutedEventArgs e)
        {
            model.AddAllToMonitored();
        }

        private void btnUnMonitorAll_Click_1(object sender, RoutedEventArgs e)
        {
            model.RemoveAllMonitored();
        }

    }
}
