/*
 * Hosts a UserControl supplied by the caller in a modal window with the caller's title, and
 * exposes it through the bindable View property with the window as DataContext. Once loaded, the
 * window removes the system menu from its native style, so the title bar offers no close button
 * and the OK button is the way out. Closing sets View to null, which releases the hosted control
 * from the window.
 */
namespace Ghost.Dialogs
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;

    #endregion

    /// <summary>
    /// A modal dialog to display an object that doesn't need a visible window / cancel button, e.g. Scan Devices.
    /// </summary>
    public partial class NoneCancelDialogWindow : Window, INotifyPropertyChanged
    {
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x00080000;

        private UserControl view;
        public UserControl View
        {
            get { return this.view; }
            set { this.view = value; this.propertyChanged("View"); }
        }

        /// <summary>
        /// Required for interaction with unmanaged code, e.g. Window Styles
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        /// <summary>
        /// Required for interaction with unmanaged code, e.g. Window Styles
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public NoneCancelDialogWindow(UserControl view, string title)
        {
            this.InitializeComponent();

            this.DataContext = this;

            this.Title = title;
            this.View = view;
        }

        /// <summary>
        /// This closes without setting DialogResult, so ShowDialog returns false by default.
        /// </summary>
        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #region INPC

        public event PropertyChangedEventHandler PropertyChanged;
        private void propertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        #region Event Handlers

        private void Window_Loaded_1(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // The native handle exists only once the window has a source, so this runs on Loaded.
            // Clearing WS_SYSMENU in the GWL_STYLE bits removes the system menu and its close box
            // while keeping every other style bit.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        private void Window_Closed_1(object sender, EventArgs e)
        {
            this.View = null;
        }

        #endregion
    }
}
