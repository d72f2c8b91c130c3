/*
 * Asks for a password in a modal window, with a second confirm box when IsNewPassword is true. The
 * window binds to itself, and the typed text is read straight from the two password boxes rather
 * than through bindings. OK, from a button click or from Enter, puts the password into
 * UserPassword and closes with DialogResult true. In new-password mode, a mismatch shows a warning
 * and keeps the window open.
 */
namespace Ghost.Dialogs
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using Ghost.ViewModels;

    #endregion

    /// <summary>
    /// Dialog for entering a password.
    /// </summary>
    public partial class PasswordPrompt : Window, INotifyPropertyChanged
    {
        private bool isnewPassword;

        #region Public Properties

        public bool IsNewPassword
        {
            get
            {
                return isnewPassword;
            }
            set
            {
                isnewPassword = value;
                OnPropertyChanged("IsNewPassword");
            }
        }

        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// This stays null unless OK succeeds, so a cancelled prompt leaves it unset.
        /// </summary>
        public string UserPassword
        {
            get;
            set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new PasswordPrompt.
        /// </summary>
        /// <param name="isNewPassword">Determines whether to display the 'Confirm' box.</param>
        /// <param name="message">The text to display.</param>
        public PasswordPrompt(bool isNewPassword, string message)
        {
            this.InitializeComponent();

            this.IsNewPassword = isNewPassword;
            this.Message = message;
            this.DataContext = this;
        }

        #endregion

        #region Event Handlers

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // When not in new-password mode the confirm box is ignored, so any text there is
                // never compared.
                if (IsNewPassword && pwConfirm.Password != pwPassword.Password)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1008"));

                // The password is copied only after the check, so a rejected attempt leaves
                // UserPassword as it was.
                this.UserPassword = pwPassword.Password;
                this.DialogResult = true;
                this.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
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
        public void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        /// <summary>
        /// Enter in the confirm box always submits. The handler is called directly with a null
        /// sender, which it never reads.
        /// </summary>
        private void pwConfirm_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return) // Submit the form.
                btnOk_Click(null, new RoutedEventArgs());
        }

        private void pwPassword_KeyUp(object sender, KeyEventArgs e)
        {
            // In new-password mode Enter here does nothing, so the user fills the confirm box and
            // submits from there.
            if (!IsNewPassword && e.Key == Key.Return) // Submit the form.
                btnOk_Click(null, new RoutedEventArgs());
        }
    }
}
