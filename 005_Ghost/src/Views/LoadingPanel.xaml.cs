/*
 * A loading overlay bound to the ApplicationModel it receives. Its close button asks that model to
 * cancel the running background process.
 */
using System.Windows;
using System.Windows.Controls;
using CommonLib;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for LoadingPanel.xaml
    /// </summary>
    public partial class LoadingPanel : UserControl
    {
        ApplicationModel model;
        public LoadingPanel(ApplicationModel model)
        {
            InitializeComponent();
            this.DataContext = model;
            this.model = model;
        }

        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            model.CancelBackgroundProcess();
        }
    }
}
