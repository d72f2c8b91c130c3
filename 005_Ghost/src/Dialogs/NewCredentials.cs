/*
 * Lets the user create a Credential, or edit one given by the caller, by choosing its
 * CredentialType from a list and typing the password twice. The window is its own DataContext. The
 * type list and selected type are bound, while the two password boxes are filled and read by hand
 * in code. On OK the chosen type is copied onto the credential and the username and
 * matching-password rules are checked. Only then is the password stored and the dialog closed with
 * DialogResult true; a failed rule shows its message and leaves the dialog open.
 */
namespace Ghost.Dialogs
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using Ghost.ViewModels;
    using NetworkManagement;
    using NetworkManagement.Terminal;

    #endregion

    /// <summary>
    /// Dialog for adding a new or editing an existing Credential.
    /// </summary>
    public partial class NewCredentials : Window, INotifyPropertyChanged
    {
        private Credential selectedCredential;

        private ObservableCollection<CredentialType> credentialTypes;
        private CredentialType selectedCredType;

        public CredentialType SelectedCredType
        {
            get { return this.selectedCredType; }
            set { this.selectedCredType = value; this.propertyChanged("SelectedCredType"); }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification, and it is
        /// assigned only in the constructors, before the window is shown.
        /// </summary>
        public ObservableCollection<CredentialType> CredentialTypes
        {
            get
            {
                return this.credentialTypes;
            }
            set
            {
                this.credentialTypes = value;
            }
        }

        public Credential SelectedCredential
        {
            get { return this.selectedCredential; }
            set { this.selectedCredential = value; this.propertyChanged("SelectedCredential"); }
        }

        public NewCredentials(IEnumerable<CredentialType> credTypes)
        {
            this.InitializeComponent();
            this.DataContext = this;

            SelectedCredential = new Credential();
            SelectedCredential.crdID = Guid.NewGuid();
            // A new credential lists the types by crtOrder and preselects the first one; First
            // throws if credTypes is empty.
            this.CredentialTypes = new ObservableCollection<CredentialType>(credTypes.OrderBy(x => x.crtOrder));
            SelectedCredType = credentialTypes.First();
        }

        public NewCredentials(IEnumerable<CredentialType> credTypes, Credential editCred)
        {
            this.InitializeComponent();
            this.DataContext = this;

            SelectedCredential = editCred;
            // Editing sorts the types by crtName instead and preselects the credential's own type,
            // and editCred is the caller's instance, not a copy.
            this.CredentialTypes = new ObservableCollection<CredentialType>(credTypes.OrderBy(x => x.crtName));
            SelectedCredType = editCred.CredentialType;

            // PasswordBox.Password cannot be data-bound, so both boxes are filled here from the
            // stored password.
            pwdPassword.Password = selectedCredential.crdPassword;
            pwdConfirmPassword.Password = selectedCredential.crdPassword;
        }

        private void btnCancel_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                selectedCredential.CredentialType = selectedCredType; // Because we must bind to IDictionary, so we must set the object here.

                // The username rule applies only to the AAA use, so other types may leave the
                // username empty.
                CredentialUse use = selectedCredential.CredentialType.GetCredentialTypeEnum();
                if (use == CredentialUse.AAA && string.IsNullOrEmpty(selectedCredential.crdUsername)) // SSH and Telnet requires a username
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1007"));

                if (pwdConfirmPassword.Password != pwdPassword.Password)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1008"));

                // This is reached only when both checks pass, so a rejected attempt leaves
                // crdPassword unchanged.
                selectedCredential.crdPassword = pwdPassword.Password;

                DialogResult = true;
                Close();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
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
