/*
 * Pings a device's IP address three times per run on a background thread and appends each reply's
 * status and round-trip time to the results text. The window binds to itself, showing the device's
 * primary address as IP and all its addresses as IPs. A run starts as soon as the dialog is built
 * and can be started again from the menu, which refuses while the isrunning flag shows a run is
 * active. Worker threads touch the UI only through the dispatcher captured in the constructor, and
 * errors go to the error text.
 */
namespace Ghost.Dialogs
{
    #region Using Directives

    using System.Collections.ObjectModel;
    using System.Net.NetworkInformation;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;

    using NetworkManagement;
    using System;

    using System.ComponentModel;

    #endregion

    /// <summary>
    /// Dialog for pinging the devices.
    /// </summary>
    public partial class Ping : Window, INotifyPropertyChanged
    {
        #region Data Members

        private string ip;
        private ObservableCollection<string> ips;
        private NetworkManagement.Device device;

        /// <summary>
        /// This is captured on the UI thread that builds the dialog, and worker threads send every
        /// text update through it.
        /// </summary>
        private Dispatcher dispatcher;

        private bool isrunning = false;

        #endregion

        #region Public Properties

        public ObservableCollection<string> IPs
        {
            get { return ips; }
            set { ips = value; propertyChanged("IPs"); }
        }

        public string IP
        {
            get { return ip; }
            set { ip = value; propertyChanged("IP"); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new Ping dialog.
        /// </summary>
        /// <param name="device">The device to ping.</param>
        public Ping(NetworkManagement.Device device)
        {
            this.InitializeComponent();
            this.dispatcher = Dispatcher.CurrentDispatcher;
            this.device = device;
            this.DataContext = this;

            try
            {
                IP = device.dvcIPAddress;
                // GetAllIPAddresses fills the address list, while the first run pings
                // device.dvcIPAddress, the value copied into IP above.
                IPs = new ObservableCollection<string>(device.GetAllIPAddresses());

                Thread ts = new Thread(new ThreadStart(StartPing));
                isrunning = true;
                ts.Start();
            }
            catch (Exception e)
            {
                // This already runs on the UI thread, so Invoke here carries out the update
                // directly.
                dispatcher.Invoke((Action)(() => txtError.Text = e.Message));
            }
        }

        #endregion

        private void StartPing()
        {
            try
            {
                // isrunning is set by the starter before the thread starts, so a second click
                // cannot slip in before this run begins.
                using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
                {
                    for (int x = 0; x < 3; x++)
                    {
                        // IP is read on every send, so changing it during a run affects the
                        // remaining pings. Each Send blocks this worker thread until a reply
                        // arrives or the default timeout passes.
                        PingReply pr = ping.Send(IP);

                        // For example, a reply with Status Success and RoundtripTime 12 gives the
                        // line "Success  12ms" followed by CRLF.
                        string Text = string.Format("{0}  {1}ms\r\n", pr.Status, pr.RoundtripTime);

                        dispatcher.Invoke((Action)(() => txtPingResults.Text += Text));
                    }
                }
            }
            catch (Exception e)
            {
                dispatcher.Invoke((Action)(() => txtError.Text = e.Message));
            }
            finally
            {
                // The flag is cleared in finally so that a failed run still lets the menu start a
                // new one.
                isrunning = false;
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

        //  Events!!

        private void mnuPing_Click(object sender, RoutedEventArgs e)
        {
            // An empty IP or an active run makes the click do nothing.
            if (!string.IsNullOrEmpty(this.IP) && !this.isrunning)
            {
                Thread ts = new Thread(new ThreadStart(StartPing));
                isrunning = true;
                ts.Start();
            }
        }
    }
}
