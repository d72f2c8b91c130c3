/*
 * Code-behind for the server's settings view: it keeps the FtpServer taken from its DataContext
 * and pushes each password typed into the box to that server's user, since WPF's
 * PasswordBox.Password cannot be data bound.
 */
using GhostPluginFramework;
using GhostPluginFramework.WindowsServices;
using System.Windows.Controls;
using System.Windows;

namespace FTPServerOpen
{
    /// <summary>
    /// Interaction logic for TFTPServerView.xaml
    /// </summary>
    public partial class TFTPServerView : UserControl
    {
        FtpServer model;
        public TFTPServerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Password edits are ignored until an FtpServer is the DataContext.
        /// </summary>
        private void PasswordBox_PasswordChanged_1(object sender, RoutedEventArgs e)
        {
            if (model != null)
            {
                model.User.SetPassword(pwdPassword.Password);
            }
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The as cast yields null for any other DataContext, which turns password forwarding
            // off.
            model = this.DataContext as FtpServer;
        }
    }
}
