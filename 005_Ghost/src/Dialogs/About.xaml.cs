/*
 * Shows an About window whose bindings come from a HelpModel, and forwards each link or button
 * click to a method on that model: opening local help, opening web pages, registering the product,
 * or setting a new database password. The model field is set in the constructor and replaced
 * whenever the DataContext changes.
 */
using Ghost.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for about.xaml
    /// </summary>
    public partial class About : Window
    {
        HelpModel model;
        public About(HelpModel model)
        {
            InitializeComponent();
            // The model serves both as binding source and as click-handler target.
            DataContext = model;
            this.model = model;
        }

        private void lnkHelp_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            model.OpenHelp();
        }

        private void lnkHelpOnline_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            model.OpenWebpage("https://www.vendor.example/support");
        }

        private void lnkOnlineVideos_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the same page as the online help link.
            model.OpenWebpage("https://www.vendor.example/support");
        }

        private void lnkForum_MouseDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            model.OpenWebpage("https://forums.vendor.example/");
        }

        private void UserControl_DataContextChanged_1(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // A context that is not a HelpModel leaves model null.
            model = DataContext as HelpModel;
        }

        private void btnRegisterProduct_Click_1(object sender, System.Windows.RoutedEventArgs e)
        {
            model.Register();
        }

        private void btnSetPassword_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Routed through the help model's MainModel rather than the help model itself, passing
            // null as the argument.
            model.MainModel.SetNewDBPassword(null);
        }
    }
}
