/*
 * Reusable modal picker. The caller passes a title and any sequence of items, shows the window,
 * and reads SelectedItem once DialogResult comes back true. The items are copied into an
 * ObservableCollection for the bound list. OK refuses to close while nothing is selected, so a
 * true result always comes with a non-null SelectedItem.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;

namespace Ghost.Dialogs
{
    /// <summary>
    /// Interaction logic for GenericSelectSingleValue.xaml
    /// </summary>
    public partial class GenericSelectSingleValue : Window, INotifyPropertyChanged
    {
        private string selectionTitle;
        public string SelectionTitle
        {
            get { return selectionTitle; }
            set { selectionTitle = value; OnPropertyChanged("SelectionTitle"); }
        }

        private ObservableCollection<object> items;
        public ObservableCollection<object> Items
        {
            get { return items; }
            set { items = value; OnPropertyChanged("Items"); }
        }

        private object selectedItem;
        public object SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; OnPropertyChanged("SelectedItem"); }
        }

        public GenericSelectSingleValue(string title, IEnumerable<object> items)
        {
            InitializeComponent();
            this.DataContext = this;
            this.Items = new ObservableCollection<object>(items);
            this.SelectionTitle = title;
        }

        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            // Cancel returns false, but SelectedItem may still hold whatever was picked, so
            // DialogResult has to be checked first.
            this.DialogResult = false;
            this.Close();
        }


        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            // Checks the backing field that the SelectedItem binding updates. With no selection,
            // an error box is shown and the dialog stays open with no DialogResult set.
            if (selectedItem == null)
            {
                MessageBox.Show("No item selected.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
