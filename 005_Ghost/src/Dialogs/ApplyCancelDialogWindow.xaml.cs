/*
 * Generic OK/Cancel window that shows any UserControl under a given title. The window is its own
 * DataContext, so its content can bind to View. Both buttons only set DialogResult and close, so
 * reading or applying the hosted control's values is left to the caller.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for ApplyCancelDialogWindow.xaml
    /// </summary>
    public partial class ApplyCancelDialogWindow : Window, INotifyPropertyChanged
    {
        UserControl view;
        public UserControl View
        {
            get { return this.view; }
            set
            {
                this.view = value;
                // Lets a content binding pick up a new View after construction.
                this.propertyChanged("View");
            }
        }

        public ApplyCancelDialogWindow(UserControl view, String title)
        {
            this.InitializeComponent();
            this.DataContext = this;
            this.Title = title;
            this.View = view;
        }

        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void propertyChanged(String name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
