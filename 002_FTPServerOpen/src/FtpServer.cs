/*
 * Runs an FTP listener as a host plugin: the host calls Initialize, then ApplySettings, then
 * Start, and Stop or Dispose to end. ApplySettings turns the host's device list into a map from
 * each device IP to a folder under the FTP root, creating folders as needed. AuthenticateUser
 * rejects any client IP outside that map, and ReplacePathTags uses the map to point a client at
 * its own folder. Start opens a TcpListener on the chosen address and port 21, and each accepted
 * client becomes a ClientConnection run on the thread pool and tracked in a locked list that Stop
 * disposes. Property setters raise PropertyChanged so the optional view stays bound.
 */
using CommonLib.Networking;
using GhostPluginFramework;
using GhostPluginFramework.WindowsServices;
using NetworkManagement.Services;
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using System.Threading;

namespace FTPServerOpen
{
    public class FtpServer : IDisposable, IFTPServer, IServicePlugin, INotifyPropertyChanged
    {

        /// <summary>
        /// Used as Name and so as the prefix of every settings attribute key, e.g. "FTP
        /// Server:ServerIP".
        /// </summary>
        public static string PluginName = "FTP Server";
        private bool _disposed;
        private bool _listening;
        private string ftproot;

        #region Contructors

        public FtpServer()
            :this(true)
        {

        }

        public FtpServer(bool enableUI)
        {
            // Loopback addresses (IPv4 127.x and IPv6 ::1) are dropped and the rest sorted; the
            // first becomes the default address, or null when no other address exists.
            IPAddresses = new ObservableCollection<string>(LocalHost.GetIPAddresses().Where(x => !x.StartsWith("127.") && x != "::1").OrderBy(x => x));
            HostIPaddress = IPAddresses.FirstOrDefault();
            // With enableUI false no view is built and View returns null.
            if (enableUI)
            {
                view = new TFTPServerView();
                view.DataContext = this;
            }
            this.IsVerboseLogging = true;
        }

        #endregion

        #region Properties
        private string hostIPaddress;
        public string HostIPaddress { 
            get {
                return hostIPaddress; 
            } 
            set {
                hostIPaddress = value;
                this.propertyChanged("HostIPaddress");
            } 
        }

        private ObservableCollection<string> ipAddresses;
        public ObservableCollection<string> IPAddresses { 
            get { 
                return ipAddresses; 
            }
            set {
                ipAddresses = value;
            }
        }
        #endregion

        #region Private Vars
        private TcpListener _listener;
        private List<ClientConnection> _activeConnections;
        private IPEndPoint _localEndPoint;
        private FTPUserInfo m_user;
        /// <summary>
        /// Maps a client IP to its device folder name relative to ftproot; it is built by
        /// ApplySettings and is null until then.
        /// </summary>
        private Dictionary<string, string> allowedIPs;
        /// <summary>
        /// When true, AuthenticateUser skips the client IP check; ApplySettings resets it to false.
        /// </summary>
        private bool allowAllHosts;

        private GhostPluginFramework.WindowsServices.ServiceNetwork settings;
        private string statusMessage;
        private ServiceStatus status;
        private IServicePluginHost host;
        private UserControl view;
        private bool isVerboseLogging;
        #endregion

        #region IServicePlugin Implementation
        /// <summary>
        /// A new Guid object, but the same value on every call.
        /// </summary>
        public Guid ID
        {
            get { return new Guid("F2D17357-9D56-4691-B4F8-D1D1CEA7160C"); }
        }

        public string Name
        {
            get
            {
                return PluginName;
            }
        }
        public string Description { 
            get {
                return "The FTP server can be used to transfer files to and from devices, to include IOS images and configurations. In order for devices to be able to be allowed to communicate with this server they must be a managed device in Vidi. FTP is not a secure protocol, therefore, it is recommended that it only be used for non sensitive data such as IOS images.";
            }
        }
        public int PlugInFrameworkVersion
        {
            get { return 3; }
        }

        public int RequiredTier
        {
            get { return 0; }
        }
        public int MajorVersion
        {
            get { return 1; }
        }

        public int MinorVersion
        {
            get { return 0; }
        }

        public string StatusMessage
        {
            get
            {
                return statusMessage;
            }
            set
            {
                statusMessage = value;
                this.propertyChanged("StatusMessage");
            }
        }

        public ServiceStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                this.propertyChanged("Status");
            }
        }

        public FTPUserInfo User
        {
            get
            {
                return m_user;
            }
            set
            {
                m_user = value;
                this.propertyChanged("User");
            }
        }

        public IServicePluginHost Host
        {
            get
            {
                return host;
            }
            set
            {
                host = value;
                this.propertyChanged("Host");
            }
        }

        public UserControl View
        {
            get { return view; }
        }

        /// <summary>
        /// Must run before ApplySettings and Start, because it sets Host, which logging and locking
        /// use, and creates the User object that ApplySettings writes into. The FTP root is the
        /// host's data location plus "\ftp_root", created if absent.
        /// </summary>
        public void Initialize(IServicePluginHost host)
        {
            this.Host = host;
            host.Register(this);
            User = new FTPUserInfo(){Name="anonymous", Password="anonymous"};
            AllowAnonymous = true;
            FTPRoot = Host.DataLocation + "\\ftp_root";
            if (!Directory.Exists(FTPRoot))
            {
                Directory.CreateDirectory(FTPRoot);
            }
        }

        private bool m_AllowAnonymous = true;
        public bool AllowAnonymous
        {
            get
            {
                return m_AllowAnonymous;
            }
            set
            {
                m_AllowAnonymous = value;
                this.propertyChanged("AllowAnonymous");
            }
        }

        public string FTPRoot{
            get{
                return ftproot;
            }set{
                ftproot =value;
                this.propertyChanged("FTPRoot");
            }
        }

        /// <summary>
        /// Fixed control port; nothing here changes it.
        /// </summary>
        private int port = 21;

        /// <summary>
        /// IPAddress.Parse throws on a null or malformed HostIPaddress, which lands in the catch;
        /// Stop then resets the status and the exception goes back to the host.
        /// </summary>
        public void Start()
        {
            try
            {
                Status = ServiceStatus.Starting;
                _localEndPoint = new IPEndPoint(IPAddress.Parse(HostIPaddress), port);
                _listener = new TcpListener(_localEndPoint);
                this.Host.Log("FTP Server", "Service Started");
                _listening = true;
                _listener.Start();
                // The list must exist before BeginAcceptTcpClient, because the accept callback
                // locks on it.
                _activeConnections = new List<ClientConnection>();
                _listener.BeginAcceptTcpClient(HandleAcceptTcpClient, _listener);
                Status = ServiceStatus.Running;
            }
            catch (Exception ex)
            {
                Stop();
                throw ex;
            }
        }

        /// <summary>
        /// Each tracked connection is disposed under the list lock, and the listener is stopped and
        /// cleared so a later Start builds a new one. Host must already be set, since it is logged
        /// to unconditionally.
        /// </summary>
        public void Stop()
        {
            Status = ServiceStatus.Stopping;
            this.Host.Log("FTP Server", "Service stopped");
            _listening = false;
            if (_activeConnections != null)
            {
                lock (_activeConnections)
                {
                    foreach (var c in _activeConnections)
                    {
                        c.Dispose();
                    }
                }
            }

            if (_listener != null)
            {
                _listener.Stop();
                _listener = null;
            }
            Status = ServiceStatus.Stopped;
        }

        /// <summary>
        /// Writes the current address, credentials and anonymous flag into the settings object
        /// received by ApplySettings, so it needs ApplySettings to have run first.
        /// </summary>
        public GhostPluginFramework.WindowsServices.ServiceNetwork GetSettings()
        {
            this.settings.SetAttributeValue(Name + ":ServerIP", this.HostIPaddress);
            this.settings.SetAttributeValue(Name + ":Username", User.Name);
            this.settings.SetAttributeValue(Name + ":Password", User.Password);
            settings.SetAttributeValue(Name + ":AllowAnonymous", m_AllowAnonymous.ToString());
            return this.settings;
        }

        /// <summary>
        /// Needs User from Initialize, since the stored name and password are written into that
        /// existing object.
        /// </summary>
        public void ApplySettings(GhostPluginFramework.WindowsServices.ServiceNetwork settings)
        {
            this.settings = settings;
            this.HostIPaddress = settings.GetAttributeValue(Name + ":ServerIP");
            this.User.Name = settings.GetAttributeValue(Name + ":Username");
            this.User.Password = settings.GetAttributeValue(Name + ":Password");
            bool allowAnonymous;
            // An absent or unparseable value keeps the current flag; the field is set directly, so
            // no PropertyChanged is raised for it.
            if (bool.TryParse(settings.GetAttributeValue(Name + ":AllowAnonymous"), out allowAnonymous))
            {
                m_AllowAnonymous = allowAnonymous;
            }
            allowAllHosts = false;
            // Locking on host makes AuthenticateUser, which takes the same lock for its IP check,
            // wait until the new map is fully built.
            lock (host)
            {
                allowedIPs = new Dictionary<string, string>();
                foreach (var x in settings.Devices)
                {
                    string devicePath = x.GetAttributeValue(Name + ":DevicePath");
                    // A stored device folder is kept only if it exists; otherwise the device name
                    // becomes the folder and is saved back. Example: ftproot "D:\data\ftp_root"
                    // and device "sw1" with no path give "D:\data\ftp_root\sw1", created if
                    // missing.
                    if (string.IsNullOrEmpty(devicePath) || !Directory.Exists(string.Format("{0}\\{1}", ftproot, devicePath)))
                    {
                        devicePath = x.Name;
                        x.SetAttributeValue(Name + ":DevicePath", devicePath);
                        string fullPath = string.Format("{0}\\{1}", ftproot, devicePath);
                        if (!Directory.Exists(fullPath))
                        {
                            Directory.CreateDirectory(fullPath);
                        }
                    }

                    foreach (var d in x.IPAddresses)
                    {
                        // An IP listed under several devices keeps the folder of the first device.
                        if (!allowedIPs.ContainsKey(d))
                        {
                            allowedIPs.Add(d, devicePath);
                        }
                    }
                }
            }

        
        }

        /// <summary>
        /// LogEntry and string messages reach the host only while verbose logging is on; exceptions
        /// are always logged, at ERROR level with just their message.
        /// </summary>
        public void Log(LogEntry log)
        {
            if (isVerboseLogging)
            {
                this.host.Log("FTP Server", log.ToString());
            }
        }

        public void Log(string message)
        {
            if (isVerboseLogging)
            {
                this.host.Log("FTP Server", message);
            }
        }

        public void Log(Exception ex)
        {
            this.host.Log("FTP Server", ex.Message, LogLevel.ERROR);
        }
        public bool IsVerboseLogging
        {
            get
            {
                return isVerboseLogging;
            }
            set
            {
                isVerboseLogging = value;
                this.propertyChanged("IsVerboseLogging");
            }
        }

        /// <summary>
        /// Returns devices flagged with pending changes and then clears the flags, so each change
        /// is reported once; before ApplySettings the list is empty.
        /// </summary>
        public List<ServiceDevice> GetDeviceUpdates()
        {
            if (settings != null)
            {
                List<ServiceDevice> changed = settings.Devices.Where(x => x.ChangesPending == true).ToList();
                settings.ClearPendingChanges();
                return changed;
            }
            else
            {
                return new List<ServiceDevice>();
            }
        }

        #endregion
        #region Server Operations

        public string ReplacePathTags(string path, string clientIP)
        {
            if (allowedIPs.ContainsKey(clientIP))
            {
                path = path.Replace("{hostpath}", String.Format("{0}/", allowedIPs[clientIP]));
                path = path.Replace("{hostname}", String.Format("{0}", allowedIPs[clientIP]));
            }

            return path;
        }

        /// <summary>
        /// The client IP is checked before any credentials, and an unknown IP gets reply 534. The
        /// configured user matches on a case-insensitive name and an exact password; failing that,
        /// "anonymous" in any case is accepted while AllowAnonymous is true, as a new user object.
        /// A match gets ftproot as its home directory and reply 230, anything else 530.
        /// </summary>
        public FTPUserInfo AuthenticateUser(string username, string password, string clientIP, out string auth_message)
        {
            lock (host)
            {
                if (!allowAllHosts && !allowedIPs.ContainsKey(clientIP))
                {
                    auth_message = String.Format("534 Client {0} is not authorized.", clientIP);
                    return null;
                }
            }
            FTPUserInfo user = null;
            if (User.Name.ToLower() == username.ToLower() && User.Password == password)
            {
                user = User;
            }
            else if (username.ToLower() == "anonymous" && AllowAnonymous)
            {
                user = new FTPUserInfo() { Name = "Anonymous", Password = "anonymous" };
            }

            if (user != null)
            {
                user.HomeDirectory = ftproot;
                if (!Directory.Exists(user.HomeDirectory))
                {
                    Directory.CreateDirectory(user.HomeDirectory);
                }
                auth_message = "230 User logged in";
            }
            else
            {
                auth_message = "530 Not logged in";
            }
            return user;
        }
        #endregion

        /// <summary>
        /// The next accept is armed before EndAcceptTcpClient, so another client can connect while
        /// this one is set up. Once Stop clears _listening, a completing callback neither accepts
        /// nor re-arms.
        /// </summary>
        private void HandleAcceptTcpClient(IAsyncResult result)
        {
            if (_listening)
            {
                _listener.BeginAcceptTcpClient(HandleAcceptTcpClient, _listener);
                TcpClient client = _listener.EndAcceptTcpClient(result);
                ClientConnection connection = new ClientConnection(client, this);
                lock (_activeConnections)
                {
                    _activeConnections.Add(connection);
                }
                // A finished connection leaves the list.
                ThreadPool.QueueUserWorkItem(state =>
                {
                    connection.HandleClient(state);
                    lock (_activeConnections)
                    {
                        _activeConnections.Remove(connection);
                    }
                }, client);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The _disposed flag makes repeat calls do nothing; with disposing true, Stop runs and any
        /// connections still listed are disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Stop();
                    if (_activeConnections != null)
                    {
                        lock (_activeConnections)
                        {
                            foreach (ClientConnection c in _activeConnections)
                            {
                                
                                c.Dispose();
                            }
                        }
                    }
                }
            }
            _disposed = true;
        }

        #region Binding

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies bindings, such as the view whose DataContext is this server, by property name;
        /// without subscribers nothing happens.
        /// </summary>
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

	    #endregion
    }
}
