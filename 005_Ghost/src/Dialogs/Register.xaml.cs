namespace Ghost.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Threading;
    using Ghost.Properties;
    using Ghost.Security;
    using Ghost.ViewModels;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;



    /// <summary>
    /// Represents an activation process to notify of the need to register the product.
    /// </summary>
    public partial class Register : Window, INotifyPropertyChanged
    {
        #region Members
 
        string key1;
        string key2;
        string key3;

        string registerCode;
        string validationCode;
        bool ismanual;

        private string message;

        ViewModels.HelpModel helpmodel;

        /// <summary>
        /// To allow for expanding of the registration dialog by hitting CTRL+M to get manual entry of the validation code.
        /// </summary>
        private int height;

        private bool activationSuccess;
        private bool keyIsExprired;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether the key is a valid but expired key
        /// </summary>
        public bool KeyIsExprired
        {
            get
            {
                return keyIsExprired;
            }
            set
            {
                keyIsExprired = value;
                this.propertyChanged("KeyIsExprired");
            }
        }

        /// <summary>
        /// Gets or sets the default height of the window
        /// </summary>
        public int CustomHeight
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
                this.propertyChanged("CustomHeight");
            }
        }

        /// <summary>
        /// Gets or sets whether the activation can be completed or stopped.
        /// </summary>
        public bool ActivationSuccess
        {
            get
            {
                return activationSuccess;
            }
            set
            {
                activationSuccess = value;
                this.propertyChanged("ActivationSuccess");
            }
        }

        /// <summary>
        /// Gets or sets the log message to display to the user.
        /// </summary>
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                this.propertyChanged("Message");
            }
        }

        /// <summary>
        /// Gets or sets whether the manual-entry controls are visible or hidden.
        /// </summary>
        public bool IsManual
        {
            get
            {
                return ismanual;
            }
            set
            {
                ismanual = value;
                if (value)
                {
                    // Only growing is handled here. Setting IsManual back to false leaves the
                    // height unchanged.
                    this.CustomHeight = 350;
                }
                this.propertyChanged("IsManual");
            }
        }

        /// <summary>
        /// Gets or sets the validation code used to confirm the license key.
        /// </summary>
        public string ValidationCode
        {
            get
            {
                return validationCode;
            }
            set
            {
                validationCode = value;
                this.propertyChanged("ValidationCode");
            }
        }

        /// <summary>
        /// Gets or sets the registration code assigned by encrypting the computer's unique system ids.
        /// </summary>
        public string RegisterCode
        {
            get
            {
                return registerCode;
            }
            set
            {
                registerCode = value;
                this.propertyChanged("RegisterCode");
            }
        }

        /// <summary>
        /// Gets the product key is a combination of each of the 'Key' properties.
        /// </summary>
        public string ProductKey
        {
            // Segments are joined with dashes, so "ABC123", "DEF45" and "GHI789" give
            // "ABC123-DEF45-GHI789". Unset segments format as empty, giving "--".
            get { return string.Format("{0}-{1}-{2}", Key1, Key2, Key3); }
        }

        /// <summary>
        /// Gets or sets the first segment of the product key
        /// </summary>
        public string Key1
        {
            get
            {
                return key1;
            }
            set
            {
                key1 = value;
                this.propertyChanged("Key1");
            }
        }

        /// <summary>
        /// Gets or sets the second segment of the product key
        /// </summary>
        public string Key2
        {
            get
            {
                return key2;
            }
            set
            {
                key2 = value;
                this.propertyChanged("Key2");
            }
        }

        /// <summary>
        /// Gets or sets the third segment of the product key
        /// </summary>
        public string Key3
        {
            get
            {
                return key3;
            }
            set
            {
                key3 = value;
                this.propertyChanged("Key3");
            }
        }
        #endregion

        /// <param name="help">The help model to open the help and support documents from the Help menu.</param>
        public Register(HelpModel help)
        {
            // Binding targets this window itself, so every bound property lives on this class.
            this.InitializeComponent();
			
            this.DataContext = this;
            // Compact height that keeps the manual-entry controls out of view until IsManual is
            // set.
            this.CustomHeight = 167;
            this.ActivationSuccess = false;
            // The fingerprint is shown as the registration code. AutoRegister reads it again for
            // its request.
            this.RegisterCode = Licensing.GetComputerFingerPrint();
            this.Message = "";
            helpmodel = help;
            KeyIsExprired = false;
        }

        void btnValidate_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                int daysRemain = 0;
                int revision = 0;
                int build = 0;
                bool isDemo = false;

                // An invalid key is rejected here only when it is also flagged as a demo key. Any
                // other result goes on to online activation.
                bool valid = Licensing.ValidateKey(ProductKey, ref revision, ref build, ref daysRemain, ref isDemo, "13 September 2014");
                if (isDemo && !valid)
                {
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1051"));
                }

                this.Message = "Activating, please wait...";

                // Start a worker thread to try and register the product automatically.
                Thread th = new Thread(AutoRegister);
                // The web request in AutoRegister blocks, so it runs off the UI thread. It reports
                // back through bound properties and the dispatcher.
                th.Start();

            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        void btnApplyCode_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                int daysRemain = 0;
                int revision = 0;
                int build = 0;
                bool isDemo = false;

                bool valid = Licensing.ValidateKey(ProductKey, ref revision, ref build, ref daysRemain, ref isDemo, "13 September 2014");
                if (isDemo && !valid)
                {
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1051"));
                }

                // Throws if no validation code was entered or received. The catch below shows that
                // as an error and leaves the dialog open.
                this.ValidationCode = ValidationCode.ToUpper();

                // Setting DialogResult closes a window opened with ShowDialog. Callers read
                // ValidationCode and ProductKey after a true result.
                base.DialogResult = true;
                base.Close();
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Process the pasting of keys into the textbox and detect key patterns.
        /// </summary>
        void txtkey1_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Text longer than one segment is treated as a pasted full key. With dashes
                // removed and the text split 6/5/6, "ABC123-DEF45-GHI789" (17 characters) fills
                // all three boxes. A shorter paste fills only the segments it fully covers.
                if (this.txtkey1.Text.Length > 6)
                {
                    string key = this.txtkey1.Text.ToUpper().Replace("-", "");
                    if (key.Length >= 6)
                    {
                        // Setting the text raises this handler again. The six-character result
                        // fails the length check, so it stops there.
                        this.txtkey1.Text = key.Substring(0, 6);
                    }
                    if (key.Length >= 11)
                    {
                        this.txtkey2.Text = key.Substring(6, 5);
                    }
                    if (key.Length >= 17)
                    {
                        this.txtkey3.Text = key.Substring(11, 6);
                    }
                }
            }
            catch (Exception er)
            {
                MessageBox.Show("Error: " + er.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Process key event when the window has keyboard focus.
        /// </summary>
        void TextBlock_KeyUp_1(object sender, KeyEventArgs e)
        {
            // Tab is skipped so that moving back into a full segment does not jump straight
            // forward again.
            if (e.Key != System.Windows.Input.Key.Tab)
            {
                if (this.txtkey1.Text.Length == 6)
                {
                    this.txtkey1.Text = this.txtkey1.Text.ToUpper();
                    Keyboard.Focus(this.txtkey2);

                }
            }
        }

        /// <summary>
        /// Process key event when the key textbox has focus.
        /// </summary>
        void TextBlock_KeyUp_2(object sender, KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Tab)
            {
                if (this.txtkey2.Text.Length == 5)
                {
                    this.txtkey2.Text = this.txtkey2.Text.ToUpper();
                    Keyboard.Focus(this.txtkey3);
                }
            }
            // Unlike the focus move, this trim runs on every key, including Tab.
            if (this.txtkey2.Text.Length > 5)
            {
                this.txtkey2.Text = this.txtkey2.Text.Substring(0, 5);
            }
        }

        /// <summary>
        /// Process key event when the key textbox has focus.
        /// </summary>
        void TextBlock_KeyUp_3(object sender, KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Tab)
            {
                if (this.txtkey3.Text.Length == 6)
                {
                    this.txtkey3.Text = this.txtkey3.Text.ToUpper();
                    Keyboard.Focus(this.btnValidate);

                }
            }
            if (this.txtkey3.Text.Length > 6)
            {
                this.txtkey3.Text = this.txtkey3.Text.Substring(0, 6);
            }
        }

        /// <summary>
        /// Process the key press when the window has the keyboard focus.
        /// </summary>
        void Window_KeyUp_1(object sender, KeyEventArgs e)
        {
            // Needed to expand manual what is needed and not scare off clients.
            // CTRL+M
            if (e.Key == System.Windows.Input.Key.M)
            {
                // Ctrl only has to be among the held modifiers, so Ctrl+Shift+M also opens manual
                // entry.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    this.IsManual = true;
                    this.CustomHeight = 350;
                }
            }
        }

        /// <summary>
        /// Event to handle the cancellation of the activation operation.
        /// </summary>
        void btnCancle_Click_1(object sender, RoutedEventArgs e)
        {
            base.DialogResult = false;
            base.Close();
        }

        /// <summary>
        /// Automatically reads the registration site for a matching product key.  If present, 
        /// will automatically find and assign the activation information to the control.
        /// </summary>
        private void AutoRegister()
        {
            ActivationStatus status;

            try
            {
                status = new ActivationStatus();

                // Set the computer id.
                string computerid = Licensing.GetComputerFingerPrint();
                // The product id sent is the entry assembly's major version, e.g. "3" for version
                // 3.1.0.0.
                string productid = Assembly.GetEntryAssembly().GetName().Version.Major.ToString();

                // http://(siteurl)/api/activation?licensekey=ABC123&computerid=XYZ456&productid=1
                string resource_request = string.Format("{0}/api/activation?licensekey={1}&computerid={2}&productid={3}", Settings.Default.RegistrationSite, ProductKey, computerid, productid);
                // Create the web request
                WebRequest wr = WebRequest.Create(resource_request);
                // Assign the credentials.
                wr.Credentials = CredentialCache.DefaultCredentials;
                // Get the response object.
                WebResponse response = wr.GetResponse();
                // Read in the contents.
                using (Stream rstream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(rstream))
                    {
                        string s = reader.ReadToEnd();
                        // Parse out the status, success, and if it is an expiring key
                        string ssuccess = Regex.Match(s, "success\":(\\w+)").Groups[1].Value;
                        // A missing "success" field yields an empty string here. bool.Parse then
                        // throws, and the catch below reports it as a server failure.
                        status.success = bool.Parse(ssuccess);
                        // The status text is captured up to the next double quote.
                        status.status = Regex.Match(s, "status\":\"([^\"]+)").Groups[1].Value;
                        status.activationCode = Regex.Match(s, "activationCode\":\"([^\"]+)").Groups[1].Value;
                        string sIsValidButExpiring = Regex.Match(s, "isexpired\":(\\w+)").Groups[1].Value;
                        // TryParse writes the backing field directly, so a parsed value raises no
                        // change notification. On failure the field is already false, and the
                        // property set then raises the notification.
                        if (!bool.TryParse(sIsValidButExpiring, out this.keyIsExprired))
                        {
                            this.KeyIsExprired = false;
                        }
                        reader.Close();
                        if (status.success)   // valid
                        {
                            // The code is shown and the manual controls expanded, so the user can
                            // still press Apply if the automatic apply below does not close the
                            // dialog.
                            this.ValidationCode = status.activationCode;
                            this.IsManual = true;
                            this.Message = "Success, press Apply to finish.";
                            // The apply handler touches UI state and may close the window, so it
                            // is queued onto the UI thread. BeginInvoke returns without waiting.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Fire the apply button.
                                this.btnApplyCode_Click_1(this.btnApplyCode, new RoutedEventArgs());
                            }));
                        }
                        else // not valid
                        {
                            // Manual entry is not opened here, since a server-side rejection would
                            // also reject a manually entered code.
                            this.Message = "Activation failed: " + status.status;
                            // can't help a failure by opening manually.
                        }
                    }
                    rstream.Close();
                }
            }
            catch (Exception)
            {
                // Every failure lands here. That covers network errors, a non-success HTTP status
                // (GetResponse throws), a response without a "success" field, and errors in the
                // apply call. They all get this message and the manual-entry controls.
                this.Message = "Could not contact activation server, go to www.activation-vendor.example/activate.aspx to activate manually.";
                this.IsManual = true;
            }
        }

        #region INotify
        public event PropertyChangedEventHandler PropertyChanged;
        // Create the OnPropertyChanged method to raise the event 
        void propertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion

        private void btnHelp_Click_1(object sender, RoutedEventArgs e)
        {
            this.helpmodel.OpenHelp("Activation");
        }
    }
}
