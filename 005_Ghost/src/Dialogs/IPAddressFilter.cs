/*
 * Shows a modal editor for one EnclaveFilter, either a new one or one passed in by the caller, and
 * binds to it through the window itself as DataContext. The include or exclude choice is held only
 * in two buttons. The constructors copy efIsInclude into those buttons, and the OK handler copies
 * it back before validating. OK closes with DialogResult true only when IsValid passes; otherwise
 * the error text is shown and the window stays open.
 */
namespace Ghost.Dialogs
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Windows;
    using Ghost.ViewModels;
    using NetworkManagement;

    #endregion

    /// <summary>
    /// Dialog for adding a new or editing an existing IP filter.
    /// </summary>
    public partial class IPAddressFilter : Window, INotifyPropertyChanged
    {
        private EnclaveFilter selectedFilter = null;
        public EnclaveFilter SelectedFilter
        {
            get { return selectedFilter; }
            set { selectedFilter = value; propertyChanged("SelectedFilter"); }
        }

        public IPAddressFilter()
        {
            this.InitializeComponent();
            this.DataContext = this;

            // This runs after DataContext is set, so the setter's PropertyChanged is what makes
            // the bound fields show this new filter. The new Guid gives the filter an identity
            // before the caller sees it, and Exclude is the default mode.
            SelectedFilter = new EnclaveFilter();
            SelectedFilter.efID = Guid.NewGuid();

            btnExclude.IsChecked = true;
        }

        public IPAddressFilter(EnclaveFilter filter)
        {
            this.InitializeComponent();
            this.DataContext = this;

            // The caller's object is used as it is, not copied, so fields bound to it change that
            // same instance.
            SelectedFilter = filter;

            if (filter.efIsInclude)
                btnInclude.IsChecked = true;
            else
                btnExclude.IsChecked = true;

        }

        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // This is written before IsValid so that validation sees the chosen mode, and it
                // stays written even if validation then fails.
                SelectedFilter.efIsInclude = (btnInclude.IsChecked == true);

                if (!SelectedFilter.IsValid())
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1006"));

                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        #region INPC

        /// <summary>
        /// Implements INotifyPropertyChanged.PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <param name="name">The name of the property that changed</param>
        private void propertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

    }
}
