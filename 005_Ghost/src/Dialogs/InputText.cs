namespace Ghost.Dialogs
{
    #region Using Directives

    using System.Windows;
    using System.ComponentModel;
    using Ghost.ViewModels;
    using NetworkManagement;
    using System.Net.NetworkInformation;
    using System.Windows.Threading;

    #endregion

    /// <summary>
    /// Interaction logic for InputText.xaml
    /// </summary>
    public partial class InputText : Window, INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// Bindable Text value
        /// </summary>
        private string textValue;
        /// <summary>
        /// Raises change notification on every set; the box binds with
        /// UpdateSourceTrigger=PropertyChanged, so the value follows each keystroke.
        /// </summary>
        public string TextValue
        {
            get { return this.textValue; }
            set { this.textValue = value; this.propertyChanged("TextValue"); }
        }

        /// <summary>
        /// Bindable title property
        /// </summary>
        public string DisplayTitle
        {
            // No change notification, so the value must be in place before DataContext is assigned
            // or the window title won't show it.
            get;
            set;
        }

        /// <summary>
        /// Bindable message property
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Standard constructor
        /// </summary>
        /// <param name="title">Title value</param>
        /// <param name="message">Message value</param>
        public InputText(string title, string message)
        {
            // Both values are set before DataContext so the first binding pass reads them; they
            // never notify later.
            this.DisplayTitle = title;
            this.Message = message;

            this.InitializeComponent();
            this.DataContext = this;
        }

        #endregion

        #region Event Handlers

        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns this value; true means TextValue holds the accepted input.
            this.DialogResult = true;
            this.Close();
        }

        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        #endregion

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
