/*
 * Forwards the information panel's link and button actions to the HelpModel held in its
 * DataContext, which is cached in a field whenever that changes. The links react to MouseDown
 * rather than Click, and two of them open the same web page. Setting the database password is
 * reached through the help model's MainModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ghost.ViewModels;

namespace Ghost.Views
{
    /// <summary>
    /// Interaction logic for Information.xaml
    /// </summary>
    public partial class Information : UserControl
    {
        private HelpModel model;
        public Information()
        {
            InitializeComponent();
        }

        private void lnkHelp_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            model.OpenHelp();
        }

        private void lnkHelpOnline_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            model.OpenWebpage("https://www.vendor.example/support");
        }

        private void lnkOnlineVideos_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            // Same address as the online help link.
            model.OpenWebpage("https://www.vendor.example/support");
        }

        private void lnkForum_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            model.OpenWebpage("https://forums.vendor.example/");
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Null when the DataContext is not a HelpModel.
            model = this.DataContext as HelpModel;
        }

      
        private void btnRegisterProduct_Click_1(object sender, RoutedEventArgs e)
        {
            model.Register();
        }

        private void btnSetPassword_Click(object sender, RoutedEventArgs e)
        {
            model.MainModel.SetNewDBPassword(null);
        }
    }
}
