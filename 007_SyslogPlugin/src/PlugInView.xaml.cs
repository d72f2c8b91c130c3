/*
 * Connects the plugin's WPF view to the syslog server object passed to its constructor, and
 * forwards the browse, run and cancel button clicks to that object's directory, report and cancel
 * methods.
 */
using System.Windows;
using System.Windows.Controls;

namespace SyslogPlugin
{
    /// <summary>
    /// Interaction logic for PlugInView.xaml
    /// </summary>
    public partial class PlugInView : UserControl
    {
        private SyslogServer model;

        public PlugInView(SyslogServer model)
        {
            this.InitializeComponent();
            this.model = model;
            // Bindings in the markup resolve against the server's properties, including its
            // filters.
            this.DataContext = model;
        }

       
        
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            model.SetOutputDirectory();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            model.CancelReport();
        }

        private void btnRun_Click(object sender, RoutedEventArgs e)
        {
            model.RunReport();
        }


    }
}
