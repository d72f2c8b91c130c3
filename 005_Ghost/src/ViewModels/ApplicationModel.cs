using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data.Common;
using System.Data.EntityClient;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using CommonLib;
using CommonLib.Multithreading;
using Ghost.DataModels;
using Ghost.Diagrams;
using Ghost.Dialogs;
using Ghost.Processes;
using Ghost.Security;
using Ghost.Views;
using GhostPluginFramework;
using GhostPluginFramework.WindowsServices;
using Microsoft.Win32;
using NetworkManagement;
using NetworkManagement.Model;
using LogLevel = CommonLib.LogLevel;

namespace Ghost.ViewModels
{
    /// <summary>
    /// The root view model of the main window and the host of the service plug-ins. It owns the
    /// database context, the licence, the selected network with its devices, credentials and
    /// filters, the log and the one background process shown in the loading panel; the sub view
    /// models do the work on them.
    /// </summary>
    public class ApplicationModel : INotifyPropertyChanged, IServicePluginHost
    {
        #region Fields
        private const string ReleaseDate = "13 September 2014";
        private static readonly Guid DiscoveryJobID = Guid.Parse("b72d372a-d5ce-479f-b407-63153fb674c7");
        // Devices per network for each edition, FREE to ENTERPRISE.
        private static readonly int[] deviceLimits = { 25, 100, 250, 1000, int.MaxValue };
        private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
        {
            { "Invalid_IP", "The IP address is not valid." },
            { "nv1001", "Select a credential first." },
            { "nv1002", "The credential is already linked to this device." },
            { "nv1003", "Select a device credential first." },
            { "nv1004", "The credential is not linked to this device." },
            { "nv1005", "The help file can't be found." },
            { "nv1006", "The filter is not valid." },
            { "nv1007", "SSH and Telnet credentials need a username." },
            { "nv1008", "The passwords do not match." },
            { "nv1009", "Select an activity first." },
            { "nv1014", "No vendor is defined." },
            { "nv1015", "Select a network first." },
            { "nv1030", "Select a device to view its collected output." },
            { "nv1031", "Select a device first." },
            { "nv1032", "The device has no vendor." },
            { "nv1033", "plink.exe can't be found in the Utilities folder of the installation." },
            { "nv1034", "Neither SSH nor Telnet is enabled for the device." },
            { "nv1035", "Only addresses starting with http can be opened." },
            { "nv1036", "Select a credential first." },
            { "nv1037", "Select a filter first." },
            { "nv1038", "Select a parsing first." },
            { "nv1039", "Select a report first." },
            { "nv1040", "The activity the report depends on does not exist." },
            { "nv1041", "The activity '{0}' has never run, and {1} selected report(s) depend on it. Run the activity first." },
            { "nv1042", "The activity '{0}' last ran {1} day(s) and {2} hour(s) ago, and {3} selected report(s) depend on it. Press OK to run the reports on this data or Cancel to stop." },
            { "nv1043", "Select a service first." },
            { "nv1044", "The details of this service are already open." },
            { "nv1045", "The service could not be loaded: {0}" },
            { "nv1046", "The service is not recorded on the selected network." },
            { "nv1047", "The help page {0} can't be found." },
            { "nv1048", "The {0} edition allows {1} devices per network." },
            { "nv1049", "The {0} edition allows one network." },
            { "nv1050", "The product key could not be validated, the product stays unregistered." },
            { "nv1051", "The product key is not valid or is a demo key." },
            { "nv1052", "This activity is read only and can't be removed." },
            { "nv1053", "The activity has no output folder." },
            { "nv1054", "The activity has no post parse script." },
            { "nv1055", "A command is required." },
            { "nv1056", "There is no command selected." },
            { "nv1057", "There is no schedule selected." },
            { "nv1058", "There is no device group selected." },
            { "nv1059", "Another process '{0}' is currently running, please wait for this process to end before running an activity" },
            { "nv1060", "The activity '{0}' parses its results and can only run on all of its devices." },
            { "nv1061", "None of the devices to run is in the device list of the activity '{0}'. Add them with Edit Activity." },
            { "nv3002", "{0} rows" },
            { "nv3013", "{0} seconds" }
        };
        private string dbPassword;
        private GhostDBEntities dbmodel;
        private ProductLicenseTier productTier;
        private ObservableCollection<Enclave> networks = new ObservableCollection<Enclave>();
        private Enclave selectedNetwork;
        private ObservableCollection<Credential> credentials = new ObservableCollection<Credential>();
        private Credential selectedCredential;
        private ObservableCollection<EnclaveFilter> filters = new ObservableCollection<EnclaveFilter>();
        private EnclaveFilter selectedFilter;
        private ObservableCollection<Device> devices = new ObservableCollection<Device>();
        private Device selectedDevice;
        private ObservableCollection<NeighborLine> neighborLines = new ObservableCollection<NeighborLine>();
        private ObservableCollection<Report> reports = new ObservableCollection<Report>();
        private Report selectedReport;
        private ObservableCollection<Job> activities = new ObservableCollection<Job>();
        private Job selectedActivity;
        private JobCommand selectedCommand;
        private IServicePlugin selectedService;
        private BackgroundProcess backgroundProcess;
        private bool isBusy;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler CloseApplicationRequested;
        #endregion

        #region Constructor
        public ApplicationModel()
        {
            AppDispatcher = Dispatcher.CurrentDispatcher;
            AppVersion = Assembly.GetName().Version;
            Logs = new ObservableCollection<NetworkManagement.Log>();
            Services = new ObservableCollection<IServicePlugin>();
            SysTray = new System.Windows.Forms.NotifyIcon { Icon = new System.Drawing.Icon(Assembly.GetManifestResourceStream("Ghost.Resources.NetVidi.ico")), Text = "NetVidi", ContextMenu = new System.Windows.Forms.ContextMenu(), Visible = true };
            LoadingView = new LoadingPanel(this);
        }
        #endregion

        #region Life cycle
        /// <summary>
        /// Start-up: the folders, the database and the licence stored in it, the sub view models,
        /// the plug-ins, the networks (selecting the first loads its devices, plug-in settings and
        /// diagram), the update check and the schedule runner. A failure is shown and closes the
        /// application.
        /// </summary>
        public void InitializeApplication()
        {
            try
            {
                AppLocation = RegistryValue("Path");
                DataLocation = RegistryValue("DataPath");
                GhostDBEntities db = OpenDatabase();
                ApplyLicense(db.GetAttribute("ProductKey", ""), db.GetAttribute("ValidationCode", ""), Boolean.Parse(db.GetAttribute("KeyIsExpired", false)));

                HelpViewModel = new HelpModel(this);
                NetworksViewModel = new NetworksModel(this);
                DevicesViewModel = new DevicesModel(this);
                ReportsViewModel = new ReportsModel(this);
                ServicesViewModel = new ServicesModel(this);
                ActivitiesViewModel = new ActivitiesModel(this);
                ParsingEditorViewModel = new ParsingEditorModel(this);
                // Every binding to the view models above is read again.
                propertyChanged(String.Empty);

                foreach (IServicePlugin plugin in new IServicePlugin[] { new FTPServerOpen.FtpServer(), new Ghost.Plugins.Services.SimpleMonitor(), new SyslogPlugin.SyslogServer() })
                {
                    try
                    {
                        plugin.Initialize(this);
                    }
                    catch (Exception e)
                    {
                        Log(plugin.Name, GetErrorMessage("nv1045", e.Message), GhostPluginFramework.LogLevel.ERROR);
                    }
                }

                DBmodel = db;
                LoadData();
                HelpViewModel.StartAutoUpdateBackgroundTimer();
                ActivitiesViewModel.StartScheduler();
            }
            catch (Exception e)
            {
                Log(e, true);
                CloseApplication();
            }
        }

        /// <summary>
        /// Asks before ending a running background process, then asks the window to close.
        /// </summary>
        public void CloseApplication()
        {
            if (BackgroundProcess != null && BackgroundProcess.IsRunning && MessageBox.Show(String.Format("'{0}' is still running. Exit anyway?", BackgroundProcess.ProcessName), "Warning", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                return;
            if (CloseApplicationRequested != null)
                CloseApplicationRequested(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shutdown: the background process and the running plug-ins are stopped (their stored
        /// running state stays, so they start again next time), pending changes are saved and the
        /// database and tray icon are released.
        /// </summary>
        public void Close()
        {
            try
            {
                CancelBackgroundProcess();
                foreach (IServicePlugin plugin in Services.Where(x => x.Status == ServiceStatus.Running))
                    plugin.Stop();
                if (DBmodel != null)
                {
                    DBmodel.SaveChanges();
                    DBmodel.Dispose();
                }
            }
            catch (Exception e)
            {
                Log(e, true);
            }
            finally
            {
                SysTray.Dispose();
            }
        }

        public void RunWizard()
        {
            try
            {
                // Finished goes on to discover the devices entered, which join the discovery job's
                // device list; Skip discovery ends here.
                List<Device> known = Devices.ToList();
                if (new GettingStartedWizard(this).ShowDialog() == true)
                {
                    SelectedActivity = Activities.FirstOrDefault(x => x.jobID == DiscoveryJobID);
                    ActivitiesViewModel.AddActivityDevices(SelectedActivity, Devices.Except(known));
                    ActivitiesViewModel.RunActivity(true);
                }
            }
            catch (Exception e)
            {
                Log(e, true);
            }
        }

        /// <summary>
        /// Adds a device to the selected network for every dotted IPv4 address in a text or CSV file that
        /// the network doesn't hold yet, until the edition's device limit.
        /// </summary>
        public void ImportDevices()
        {
            try
            {
                if (SelectedNetwork == null)
                    throw new Exception(GetErrorMessage("nv1015"));
                OpenFileDialog dialog = new OpenFileDialog { Filter = "Text and CSV (*.txt;*.csv)|*.txt;*.csv|All files (*.*)|*.*" };
                if (dialog.ShowDialog() != true)
                    return;
                System.Net.IPAddress ip;
                foreach (string address in File.ReadAllText(dialog.FileName).Split(new[] { ',', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Where(x => x.Split('.').Length == 4 && System.Net.IPAddress.TryParse(x, out ip) && !Devices.Any(d => d.dvcIPAddress == x)).Distinct().ToList())
                {
                    FeatureAuthorization(Features.ADDDEVICE);
                    DevicesViewModel.AddDevice(address);
                }
            }
            catch (Exception e)
            {
                Log(e, true);
            }
        }

        public void PrintVisualObject(Visual visual, string description)
        {
            try
            {
                PrintDialog dialog = new PrintDialog();
                if (dialog.ShowDialog() == true)
                    dialog.PrintVisual(visual, description);
            }
            catch (Exception e)
            {
                Log(e, true);
            }
        }
        #endregion

        #region Database
        /// <summary>
        /// Saves every pending change; with refresh, the lists shown are sorted and filtered again
        /// (callers inside a grid edit pass false).
        /// </summary>
        public void Save(bool refresh = true)
        {
            DBmodel.SaveChanges();
            if (refresh)
                foreach (IEnumerable list in new IEnumerable[] { Networks, Devices, Credentials, Filters, Reports, Activities })
                    CollectionViewSource.GetDefaultView(list).Refresh();
        }

        /// <summary>
        /// Sets a new database password (null: asks for it). The database is saved, closed,
        /// compacted with the new password and opened again, and the networks are loaded anew.
        /// </summary>
        public void SetNewDBPassword(string password)
        {
            try
            {
                if (password == null)
                {
                    PasswordPrompt prompt = new PasswordPrompt(true, "Enter the new database password.");
                    if (prompt.ShowDialog() != true)
                        return;
                    password = prompt.UserPassword;
                }
                Save(false);
                DBmodel.Dispose();
                try
                {
                    new SqlCeEngine(StoreConnectionString(DataLocation + @"\GhostDB.sdf", dbPassword)).Compact(StoreConnectionString("", password));
                    dbPassword = password;
                }
                finally
                {
                    // The database is opened again whether the compaction worked or not.
                    DBmodel = OpenDatabase();
                    LoadData();
                }
            }
            catch (Exception e)
            {
                Log(e, true);
            }
        }

        /// <summary>
        /// Opens DataLocation\GhostDB.sdf, creating it when missing, asks for the password while
        /// the database refuses to open (Cancel ends the start-up) and brings its schema and data up
        /// to date.
        /// </summary>
        private GhostDBEntities OpenDatabase()
        {
            string file = DataLocation + @"\GhostDB.sdf";
            if (!File.Exists(file))
                new SqlCeEngine(StoreConnectionString(file, dbPassword)).CreateDatabase();
            SqlCeConnection connection = new SqlCeConnection(StoreConnectionString(file, dbPassword));
            while (connection.State != System.Data.ConnectionState.Open)
            {
                try
                {
                    connection.Open();
                }
                catch (DbException e)
                {
                    PasswordPrompt prompt = new PasswordPrompt(false, e.Message);
                    if (prompt.ShowDialog() != true)
                        throw;
                    dbPassword = prompt.UserPassword;
                    connection.ConnectionString = StoreConnectionString(file, dbPassword);
                }
            }
            using (connection)
                DatabaseUpdater.Update(connection);
            return new GhostDBEntities(new EntityConnectionStringBuilder
            {
                Metadata = "res://*/GhostDBModel.csdl|res://*/GhostDBModel.ssdl|res://*/GhostDBModel.msl",
                Provider = "System.Data.SqlServerCe.4.0",
                ProviderConnectionString = StoreConnectionString(file, dbPassword)
            }.ConnectionString);
        }

        private static string StoreConnectionString(string file, string password)
        {
            return new DbConnectionStringBuilder { { "Data Source", file }, { "Password", password } }.ConnectionString;
        }

        /// <summary>
        /// Loads the networks, reports and activities and selects the first network.
        /// </summary>
        private void LoadData()
        {
            Networks = new ObservableCollection<Enclave>(DBmodel.Enclaves.OrderBy(x => x.encName));
            Reports = new ObservableCollection<Report>(DBmodel.Reports);
            Activities = new ObservableCollection<Job>(DBmodel.Jobs.Where(x => !x.jobIsHidden).OrderBy(x => x.JobOrder));
            SelectedNetwork = Networks.FirstOrDefault();
        }

        /// <summary>
        /// A value of HKLM\Software\QuataVan\NetVidi (or its 32-bit node) without a trailing \.
        /// </summary>
        private static string RegistryValue(string name)
        {
            object value = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\QuataVan\NetVidi", name, null)
                ?? Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\QuataVan\NetVidi", name, null);
            if (value == null)
                throw new Exception(String.Format("Unable to find required registry key for NetVidi {0}", name));
            return value.ToString().TrimEnd('\\');
        }
        #endregion

        #region Licence
        /// <summary>
        /// Shows the register dialog. Its OK does not mean a valid key, so the key and activation
        /// code are checked here; only a key that passes is stored and changes the edition.
        /// </summary>
        public void RegisterProduct()
        {
            try
            {
                Dialogs.Register dialog = new Dialogs.Register(HelpViewModel);
                if (dialog.ShowDialog() != true)
                    return;
                if (!ApplyLicense(dialog.ProductKey, dialog.ValidationCode, dialog.KeyIsExprired))
                    throw new Exception(GetErrorMessage("nv1050"));
                DBmodel.SetAttribute("ProductKey", dialog.ProductKey);
                DBmodel.SetAttribute("ValidationCode", dialog.ValidationCode);
                DBmodel.SetAttribute("KeyIsExpired", dialog.KeyIsExprired);
            }
            catch (Exception e)
            {
                Log(e, true);
            }
        }

        /// <summary>
        /// Takes the edition of a key that passes the check and has an activation code; otherwise
        /// nothing changes (an unregistered copy stays FREE).
        /// </summary>
        private bool ApplyLicense(string key, string validationCode, bool keyIsExpired)
        {
            int revision = 0, build = 0, daysRemain = 0;
            bool isDemo = false;
            if (String.IsNullOrEmpty(validationCode) || !Licensing.ValidateKey(key, ref revision, ref build, ref daysRemain, ref isDemo, ReleaseDate))
                return false;
            ProductTier = (ProductLicenseTier)revision;
            IsRegistered = true;
            IsExpired = keyIsExpired;
            return true;
        }

        /// <summary>
        /// Throws when the edition does not allow the feature now: ADDDEVICE beyond the edition's
        /// devices per network, ADDNETWORK beyond one network in the FREE edition.
        /// </summary>
        public void FeatureAuthorization(Features feature)
        {
            if (feature == Features.ADDDEVICE && Devices.Count >= MaxDevices)
                throw new Exception(GetErrorMessage("nv1048", ProductTier.ToString(), MaxDevices.ToString()));
            if (feature == Features.ADDNETWORK && ProductTier == ProductLicenseTier.FREE && Networks.Count >= 1)
                throw new Exception(GetErrorMessage("nv1049", ProductTier.ToString()));
        }

        public ProductLicenseTier ProductTier
        {
            get { return productTier; }
            private set { productTier = value; propertyChanged("ProductTier"); }
        }
        public int MaxDevices { get { return deviceLimits[(int)ProductTier]; } }
        public bool IsRegistered { get; set; }
        public bool IsExpired { get; private set; }
        #endregion

        #region Background process
        /// <summary>
        /// Makes the process the one shown in the loading panel until it completes; the caller
        /// starts it. Its errors are logged on completion.
        /// </summary>
        public void RegisterBackgroundProcess(BackgroundProcess process)
        {
            BackgroundProcess = process;
            IsBusy = true;
            process.ProcessComplete += (sender, e) =>
            {
                if (BackgroundProcess == process)
                    IsBusy = false;
                foreach (string error in process.Errors)
                    Log(error, LogLevel.ERROR);
            };
        }

        public void CancelBackgroundProcess()
        {
            if (BackgroundProcess != null && BackgroundProcess.IsRunning)
                BackgroundProcess.Stop();
        }

        public BackgroundProcess BackgroundProcess
        {
            get { return backgroundProcess; }
            private set { backgroundProcess = value; propertyChanged("BackgroundProcess"); }
        }
        /// <summary>
        /// True from the registration of a background process until it completes: the loading
        /// panel (LoadingView) is shown.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            private set { isBusy = value; propertyChanged("IsBusy"); }
        }
        public LoadingPanel LoadingView { get; private set; }
        #endregion

        #region Log
        public void Log(Exception e, bool notifyUser = false)
        {
            Log(e.Message, LogLevel.ERROR, notifyUser);
        }

        /// <summary>
        /// Adds the message to the log; with notifyUser it is also shown in a message box.
        /// </summary>
        public void Log(string message, LogLevel level, bool notifyUser = false)
        {
            Log(NetworkManagement.Log.CreateLog(Guid.NewGuid(), message, level.ToString(), DateTime.Now));
            if (notifyUser)
                MessageBox.Show(message, level == LogLevel.ERROR ? "Error" : "NetVidi", MessageBoxButton.OK, level == LogLevel.ERROR ? MessageBoxImage.Error : MessageBoxImage.Information);
        }

        /// <summary>
        /// A plug-in's message, under the plug-in's name.
        /// </summary>
        public void Log(string plugInName, string message, GhostPluginFramework.LogLevel level = GhostPluginFramework.LogLevel.INFORMATIONAL, Guid? deviceID = null)
        {
            NetworkManagement.Log entry = NetworkManagement.Log.CreateLog(Guid.NewGuid(), message, level.ToString(), DateTime.Now);
            entry.logCategory = plugInName;
            entry.logDeviceID = deviceID;
            Log(entry);
        }

        /// <summary>
        /// Adds an entry (such as an activity's log) to the log on the UI thread, from any thread.
        /// </summary>
        public void Log(NetworkManagement.Log entry)
        {
            AppDispatcher.BeginInvoke(new Action(() => Logs.Add(entry)));
        }

        /// <summary>
        /// Writes the log as tab-separated lines to a file the user picks.
        /// </summary>
        public void ExportLogs()
        {
            try
            {
                SaveFileDialog dialog = new SaveFileDialog { Filter = "Text (*.txt)|*.txt" };
                if (dialog.ShowDialog() == true)
                    File.WriteAllLines(dialog.FileName, Logs.Select(x => String.Format("{0}\t{1}\t{2}\t{3}\t{4}", x.logDateTime, x.logLevel, x.logCategory, x.DeviceName, x.logMessage)));
            }
            catch (Exception e)
            {
                Log(e, true);
            }
        }

        public void ClearLogs()
        {
            Logs.Clear();
        }

        public ObservableCollection<NetworkManagement.Log> Logs { get; private set; }
        #endregion

        #region Plug-in host
        /// <summary>
        /// Accepts a plug-in into Services when the edition is at least the one it requires.
        /// </summary>
        public bool Register(IServicePlugin plugin)
        {
            if (plugin.RequiredTier > (int)ProductTier)
            {
                Log(plugin.Name, String.Format("Not loaded: the service needs the {0} edition.", (ProductLicenseTier)plugin.RequiredTier));
                return false;
            }
            Services.Add(plugin);
            return true;
        }

        public void NotifyUser(string message, GhostPluginFramework.LogLevel level)
        {
            SysTray.ShowBalloonTip(5000, "NetVidi", message, level == GhostPluginFramework.LogLevel.ERROR ? System.Windows.Forms.ToolTipIcon.Error
                : level == GhostPluginFramework.LogLevel.WARNING ? System.Windows.Forms.ToolTipIcon.Warning : System.Windows.Forms.ToolTipIcon.Info);
        }

        public void OpenHelp(string HelpTitle)
        {
            HelpViewModel.OpenHelp(HelpTitle);
        }

        /// <summary>
        /// Writes a plug-in's device status and attributes to the device of the selected network
        /// with that ID and saves; false when the network has no such device.
        /// </summary>
        public bool UpdateDevice(ServiceDevice device)
        {
            return AppDispatcher.Invoke(() =>
            {
                Device found = Devices.FirstOrDefault(x => x.dvcID == device.ID);
                if (found != null)
                {
                    ServiceDevice.ApplyChanges(device, found);
                    Save(false);
                }
                return found != null;
            });
        }

        public bool UpdateNetwork(string name, string value)
        {
            if (SelectedNetwork == null)
                return false;
            SelectedNetwork.SetAttribute(name, value);
            Save(false);
            return true;
        }

        public ObservableCollection<IServicePlugin> Services { get; private set; }
        public IServicePlugin SelectedService
        {
            get { return selectedService; }
            set { selectedService = value; propertyChanged("SelectedService"); }
        }
        public string AppLocation { get; set; }
        public string DataLocation { get; set; }
        public Version AppVersion { get; set; }
        #endregion

        #region Data
        public GhostDBEntities DBmodel
        {
            get { return dbmodel; }
            private set { dbmodel = value; propertyChanged("DBmodel"); }
        }
        public ObservableCollection<Enclave> Networks
        {
            get { return networks; }
            private set { networks = value; propertyChanged("Networks"); }
        }
        /// <summary>
        /// Selecting a network loads its devices, credentials and filters, applies its plug-in
        /// settings and loads its diagram in the background.
        /// </summary>
        public Enclave SelectedNetwork
        {
            get { return selectedNetwork; }
            set
            {
                selectedNetwork = value;
                propertyChanged("SelectedNetwork");
                Devices = new ObservableCollection<Device>(value == null ? new List<Device>() : value.Devices.ToList());
                Credentials = new ObservableCollection<Credential>(value == null ? new List<Credential>() : value.Credentials.ToList());
                Filters = new ObservableCollection<EnclaveFilter>(value == null ? new List<EnclaveFilter>() : value.EnclaveFilters.OrderBy(x => x.efOrder).ToList());
                SelectedDevice = Devices.FirstOrDefault();
                SelectedCredential = Credentials.FirstOrDefault();
                SelectedFilter = Filters.FirstOrDefault();
                ServicesViewModel.LoadServicePlugIns();

                NeighborLines = new ObservableCollection<NeighborLine>();
                AppLoadProcess process = new AppLoadProcess(this, true);
                RegisterBackgroundProcess(process);
                process.Start();
            }
        }
        public ObservableCollection<Credential> Credentials
        {
            get { return credentials; }
            private set { credentials = value; propertyChanged("Credentials"); }
        }
        /// <summary>
        /// Each device's IsCurrentCredentialApplied follows whether it is linked to this credential.
        /// </summary>
        public Credential SelectedCredential
        {
            get { return selectedCredential; }
            set
            {
                selectedCredential = value;
                foreach (Device device in Devices)
                    device.IsCurrentCredentialApplied = value != null && device.DeviceCredentials.Any(x => x.Credential == value);
                propertyChanged("SelectedCredential");
            }
        }
        public ObservableCollection<EnclaveFilter> Filters
        {
            get { return filters; }
            private set { filters = value; propertyChanged("Filters"); }
        }
        public EnclaveFilter SelectedFilter
        {
            get { return selectedFilter; }
            set { selectedFilter = value; propertyChanged("SelectedFilter"); }
        }
        public ObservableCollection<Device> Devices
        {
            get { return devices; }
            private set { devices = value; propertyChanged("Devices"); }
        }
        public Device SelectedDevice
        {
            get { return selectedDevice; }
            set { selectedDevice = value; propertyChanged("SelectedDevice"); }
        }
        /// <summary>
        /// The neighbours found on the devices of the selected network.
        /// </summary>
        public IEnumerable<Neighbor> Neighbors
        {
            get { return Devices.SelectMany(x => x.Neighbors).ToList(); }
        }
        public ObservableCollection<NeighborLine> NeighborLines
        {
            get { return neighborLines; }
            set { neighborLines = value; propertyChanged("NeighborLines"); }
        }
        public ObservableCollection<Report> Reports
        {
            get { return reports; }
            private set { reports = value; propertyChanged("Reports"); }
        }
        public Report SelectedReport
        {
            get { return selectedReport; }
            set { selectedReport = value; propertyChanged("SelectedReport"); }
        }
        public ObservableCollection<Job> Activities
        {
            get { return activities; }
            private set { activities = value; propertyChanged("Activities"); }
        }
        public Job SelectedActivity
        {
            get { return selectedActivity; }
            set { selectedActivity = value; propertyChanged("SelectedActivity"); }
        }
        public JobCommand SelectedCommand
        {
            get { return selectedCommand; }
            set { selectedCommand = value; propertyChanged("SelectedCommand"); }
        }
        #endregion

        #region View models and shell
        public HelpModel HelpViewModel { get; private set; }
        public NetworksModel NetworksViewModel { get; private set; }
        public DevicesModel DevicesViewModel { get; private set; }
        public ReportsModel ReportsViewModel { get; private set; }
        public ServicesModel ServicesViewModel { get; private set; }
        public ActivitiesModel ActivitiesViewModel { get; private set; }
        public ParsingEditorModel ParsingEditorViewModel { get; private set; }
        public Dispatcher AppDispatcher { get; private set; }
        public System.Windows.Forms.NotifyIcon SysTray { get; private set; }
        public static bool MinimizeToSysTray { get { return Properties.Settings.Default.MinimizeToSysTray; } }
        public static Assembly Assembly { get { return typeof(ApplicationModel).Assembly; } }
        #endregion

        #region Messages
        /// <summary>
        /// The text of the code with the arguments put in; an unknown code is returned as it is.
        /// </summary>
        public static string GetErrorMessage(string code, params string[] args)
        {
            string message;
            return messages.TryGetValue(code, out message) ? String.Format(message, args) : code;
        }

        public static string GetUserMessage(string code, params string[] args)
        {
            return GetErrorMessage(code, args);
        }
        #endregion

        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
