using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading;
using System.Windows.Threading;
using System.ComponentModel;
using CommonLib;
using CommonLib.Networking;
using CommonLib.Multithreading;
using CommonLib.Security;
using NetworkManagement.Parsing;
using NetworkManagement.Services;
using NetworkManagement.Images;

namespace NetworkManagement.Terminal
{
    /// <summary>
    /// Discovery Commander, when provided a list of network nodes, copies device running configs to a specified folder
    /// </summary>
    public class DiscoveryCommander:BackgroundProcess, ITerminalCommander, IDisposable
    {
        #region Local Members
        private int maxThreads;
        private Semaphore sem;
        private ManualResetEvent finished;
        private Job runningJob;
        private List<Device> devices;
        private GhostDBEntities dbContainer;
        private Enclave selectedEnclave;
        private List<string> knownIPaddresses;
        private string outputFolder;
        private Dispatcher dispatcher;
        private string ftpServerIP;
        private string ftpRoot;
        private FTPUserInfo ftpUser;
        private FileHashLibrary imageHashLibrary;
        public int MaxDevices { get; set; }
        public List<Vendor> Vendors { get; set; }
        public List<VendorCommandingParsing> Commanding { get; set; }
        private SQLCECachedParser parseManager;
        private string dataLocation;
        private bool useEmulation;
        private static List<SqlCeParameter> deviceCommandCollectionParams; // Only used in this class, no need to waste CPU on creating parameters each time
        private List<Log> logCache;
        private readonly object progressLock = new object();
        #endregion
        #region Properties
        public string OutputFolder
        {
            get { return outputFolder; }
            set
            {
                outputFolder = value;
                propertyChanged("OutputFolder");
            }
        }
        public Enclave SelectedEnclave
        {
            get { return selectedEnclave; }
            set
            {
                selectedEnclave = value;
                propertyChanged("SelectedEnclave");
            }
        }
        /// <summary>
        /// Devices to operate on
        /// </summary>
        public List<Device> Devices
        {
            get { return devices; }
            set
            {
                devices = value;
                propertyChanged("Devices");
            }
        }
        /// <summary>
        /// Database container
        /// </summary>
        public GhostDBEntities DBContainer
        {
            get { return dbContainer; }
            set
            {
                dbContainer = value;
                propertyChanged("DBContainer");
            }
        }
        /// <summary>
        /// Running Job Definition
        /// </summary>
        public Job RunningJob
        {
            get { return runningJob; }
            set
            {
                runningJob = value;
                propertyChanged("RunningJob");
            }
        }
        /// <summary>
        /// Maximum Number of threads this job should operate on
        /// </summary>
        public int MaxThreads
        {
            get { return maxThreads; }
            set
            {
                maxThreads = value;
                propertyChanged("MaxThreads");
            }
        }
        /// <summary>
        /// Flag to use the terminal emulation 
        /// </summary>
        public bool UseEmulation
        {
            get { return useEmulation; }
            set
            {
                useEmulation = value;
                propertyChanged("UseEmulation");
            }
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// An event that triggers when a device has be removed from the device collection due to an error.
        /// </summary>
        public event EventHandler DeviceRemoved;
        /// <summary>
        /// Causes a device removed event to trigger
        /// </summary>
        /// <param name="d"></param>
        private void deviceRemoved(Device d)
        {
            // Raise the event by using the ()operator.
            if (DeviceRemoved != null)
                DeviceRemoved(d, new EventArgs());
        }
        /// <summary>
        /// An event that triggers when a new device is added due to discovery
        /// </summary>
        public event EventHandler DeviceAdded;
        /// <summary>
        /// Causes a device added event to trigger
        /// </summary>
        /// <param name="d"></param>
        private void deviceAdded(Device d)
        {
            // Raise the event by using the ()operator.
            if (DeviceAdded != null)
                DeviceAdded(d, new EventArgs());
        }
        /// <summary>
        /// An event that triggers when a log is sent to the server
        /// </summary>
        public event EventHandler LogOccured;
        /// <summary>
        /// Causes a log occurred event to trigger
        /// </summary>
        /// <param name="log"></param>
        private void logOccurred(Log log)
        {
            // Raise the event by using the ()operator.
            if (LogOccured != null)
                LogOccured(log, new EventArgs());
        }
        /// <summary>
        /// An event that triggers when a device's status is updated
        /// </summary>
        public event EventHandler DeviceUpdated;
        /// <summary>
        /// Causes a device updated event to trigger
        /// </summary>
        /// <param name="d"></param>
        private void deviceUpdated(Device d)
        {
            // Raise the event by using the ()operator.
            if (DeviceUpdated != null)
                DeviceUpdated(d, new EventArgs());
        }
        #endregion
        #region Logging

        /// <summary>
        /// Logs a status message to the local log
        /// </summary>
        /// <param name="device">Device that acted as the P in the PTH</param>
        /// <param name="messsage">Message to log</param>
        public void Log(Device device, string message)
        {
            Log(device, message, LogLevel.NOTICE);
        }
        /// <summary>
        /// Logs a status message to the local log
        /// </summary>
        /// <param name="device">Device that the log record refereces</param>
        /// <param name="messsage">Message to log</param>
        /// <param name="level">state level</param>
        public void Log(Device device, string message, LogLevel level)
        {
            Log log = NetworkManagement.Log.CreateLog(Guid.NewGuid(), message, level.ToString(), DateTime.Now);
            if (device != null)
            {
                device.StatusMessage = message;
                log.logDeviceID = device.dvcID;
                // Devices without a hostname are logged under their IP address.
                log.DeviceName = string.IsNullOrEmpty(device.dvcHostname) ? device.dvcIPAddress : device.dvcHostname;
            }
            // RunningJob must be set before any logging, because its ID is stamped on every log.
            log.logActivityID = RunningJob.jobID;
            logOccurred(log);
        }
        /// <summary>
        /// Logs an error message to the local log
        /// </summary>
        /// <param name="device">Device that the log record refereces</param>
        /// <param name="messsage">Message to log</param>
        public void Log(Device device, Exception ex)
        {
            Log(device, ex.Message, LogLevel.ERROR);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Direct connections are not supported by this commander
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public ITerminal Connect(Device device)
        {
            // This commander only drives its own terminals, so direct connection requests always
            // throw.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Class Constructor
        /// </summary>
        /// <param name="dev"></param>
        public DiscoveryCommander(GhostDBEntities db, Job job, Enclave enclave, int maximumDevices, string dataLocation)
        {
            runningJob = job;
            DBContainer = db;
            selectedEnclave = enclave;
            Devices = new List<Device>();
            maxThreads = 10;
            MaxDevices = maximumDevices;
            // Every dispatcher.Invoke in this class runs on the thread that constructed the
            // commander.
            dispatcher = Dispatcher.CurrentDispatcher;
            logCache = new List<Log>();
            this.dataLocation = dataLocation;
            ProcessName = string.Format("Running task '{0}'", job.jobName);
        }
        #endregion
        /// <summary>
        /// Starts the discover process. This method will set up the background processing thread.
        /// </summary>
        protected override void StartProcess()
        {
            // Validation
            if (Devices.Count == 0)
                throw new Exception(Global.GetErrorMessage("nm1027"));
            if (runningJob == null)
                throw new Exception(Global.GetErrorMessage("nm1028"));
            // Thread counts must be between 1 and 100.
            if (maxThreads < 1 || maxThreads > 100)
                throw new Exception(Global.GetErrorMessage("nm1029"));
            // Check that the output directory exists.
            if (runningJob.JobCommands.Count > 0 && !string.IsNullOrEmpty(runningJob.jobOutputFolder))
            {
                outputFolder = runningJob.jobOutputFolder;
                // Are we dealing with a relative folder path? The default output path is the app data
                if (!System.IO.Path.IsPathRooted(outputFolder))
                {
                    // A relative output folder is resolved under the data location.
                    outputFolder = string.Format(@"{0}\{1}",dataLocation , outputFolder);
                }
                if (!Directory.Exists(outputFolder))
                {
                    throw new Exception(Global.GetErrorMessage("nm1030", runningJob.jobOutputFolder));
                }
                // Create Subfolder?
                if (runningJob.jobGenerateSubFolder)
                {
                    DirectoryInfo newPath = new DirectoryInfo(outputFolder);
                    // The subfolder name is the job name followed by a timestamp, for example
                    // "Nightly_05032024143000".
                    DirectoryInfo _newPath = newPath.CreateSubdirectory(string.Format("{0}_{1}", runningJob.jobName, DateTime.Now.ToString("ddMMyyyHHmmss")));
                    outputFolder = _newPath.FullName;
                }
            }
            // Check that the FTP Service is running
            if (runningJob.jobRequiresFTPService)
            {
                // Either of the two FTP plug-in IDs is accepted, and the first match in the
                // enclave is used.
                Service service = selectedEnclave.Services.FirstOrDefault(x => x.svcPlugInID == Guid.Parse("64DFADCE-C080-42AA-9E8B-E13291670D81") || x.svcPlugInID == Guid.Parse("F2D17357-9D56-4691-B4F8-D1D1CEA7160C"));
                if (service == null)
                {
                    throw new Exception(Global.GetErrorMessage("nm1031"));
                }
                if (!service.svcIsRunning)
                {
                    throw new Exception(Global.GetErrorMessage("nm1032"));
                }
                // Get the FTP Server IP
                ftpServerIP = selectedEnclave.GetAttribute(string.Format("{0}:ServerIP", service.svcName));
                // Get the FTP User
                ftpUser = new FTPUserInfo();
                ftpUser.Name = selectedEnclave.GetAttribute(string.Format("{0}:Username", service.svcName));
                ftpUser.Password = selectedEnclave.GetAttribute(string.Format("{0}:Password", service.svcName));
                bool anonymous;
                // A missing or unparsable AllowAnonymous attribute leaves anonymous as false.
                bool.TryParse(selectedEnclave.GetAttribute(string.Format("{0}:AllowAnonymous", service.svcName)), out anonymous);
                ftpUser.Anonymous = anonymous;
                if (string.IsNullOrEmpty(ftpServerIP))
                {
                    throw new Exception(Global.GetErrorMessage("nm1031"));
                }
                ftpRoot = dataLocation + @"\ftp_root";
                // Make sure we check that we have a hash library
                if (runningJob.jobRunImageHash)
                {
                    DirectoryInfo dir = new DirectoryInfo(dataLocation);
                    // The newest library is picked by descending file name. First() throws when
                    // the data folder holds no file whose name starts with "image_definitions_".
                    string hashLibrary = dir.GetFiles().Where(x => x.Name.StartsWith("image_definitions_")).OrderByDescending(x => x.Name).First().FullName;
                    imageHashLibrary = new FileHashLibrary();
                    imageHashLibrary.Load(hashLibrary);
                }
            }
            // Load the required entity references
            if (!RunningJob.JobCommands.IsLoaded)
                RunningJob.JobCommands.Load();
            foreach (Device device in Devices.Where(x => x.IsCurrentSelectedActivity))
            {
                device.DeviceCredentials.Load();
                foreach (DeviceCredential credential in device.DeviceCredentials)
                {
                    credential.CredentialReference.Load();
                    credential.Credential.CredentialTypeReference.Load();
                }
            }
            // The progress total counts the selected devices that are assigned to the job, the
            // ones bw_DoWork queues.
            TotalIterations = devices.Where(x => x.IsCurrentSelectedActivity && runningJob.JobsDevices.Any(j => j.jdDeviceID == x.dvcID)).Count(); 
            // Start the background processing
            bw.DoWork += bw_DoWork;
            bw.RunWorkerAsync();
        }
        /// <summary>
        /// Starts the discovery process where the device list is processed on separate worker threads.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Preload the connection schemes
                Vendors = dbContainer.Vendors.ToList();
                // Cash the vendor commanding list
                Commanding = dbContainer.VendorCommandingParsings.ToList();
                // Configure the multithreaded workers
                MaxThreads = RunningJob.jobThreads;
                // The semaphore is sized from the job's thread count, which replaces the value
                // checked in StartProcess. Every queued device gets its own thread at once, and
                // RunDiscovery blocks on this semaphore, so at most this many devices run
                // together.
                sem = new Semaphore(maxThreads, maxThreads);
                // With no device to queue, nothing would set the event, so it starts set.
                finished = new ManualResetEvent(TotalIterations == 0);
                // Build a list of known IP addresses
                knownIPaddresses = new List<string>();
                // All devices' addresses are collected, selected or not, so neighbours already in
                // the list are not added again.
                foreach (Device d in Devices)
                {
                    knownIPaddresses.Add(d.dvcIPAddress);
                    knownIPaddresses.AddRange(d.GetAllIPAddresses());
                }
                foreach (Device d in Devices.Where(x=>x.IsCurrentSelectedActivity))
                {
                    foreach (DeviceCredential credential in d.DeviceCredentials)
                    {
                        // Failed-attempt counters are reset so that each run starts with fresh
                        // credential retries.
                        credential.SessionFailedAttempts = 0;
                    }
                    // Only devices assigned to the running job are queued. Other selected devices
                    // are marked idle.
                    if (runningJob.JobsDevices.Any(x => x.jdDeviceID == d.dvcID))
                    {
                        d.DiscoveryStatus = DiscoveryState.QUEUE;
                        Thread t = new Thread(RunDiscovery);
                        t.Start(d);
                    }
                    else
                    {
                        d.DiscoveryStatus = DiscoveryState.IDLE;
                    }
                }
                // Wait for all worker threads to complete
                finished.WaitOne();
                // Check for duplicate devices (i.e. a device that has both a hostname and serial, could potentially be duplicated)
                // Loop through this list to prevent a potential hiccup with the for loops
                for (int i = 0; i < devices.Count - 1; i++)
                {
                    // grab the first device
                    Device d1 = devices[i];
                    foreach (string s in d1.GetAllIPAddresses())
                    {
                        SelectedEnclave.NetworkFilterAllows(s);
                    }
                    for (int k = i + 1; k < devices.Count; k++)
                    {
                        // grab the second
                        Device d2 = devices[k];
                        if (!string.IsNullOrEmpty(d1.dvcSerialNumber) && !string.IsNullOrEmpty(d2.dvcSerialNumber) && d1.dvcSerialNumber.Equals(d2.dvcSerialNumber) && d1.dvcHostname.Equals(d2.dvcHostname))
                        {
                            // Of two devices with the same serial number and hostname, the one
                            // with the later dvcCreated is removed and the older record is kept.
                            // The removal runs on the dispatcher thread.
                            dispatcher.Invoke(new Action(() => RemoveDevice(d1.dvcCreated > d2.dvcCreated ? d1 : d2)));
                            Log(null, Global.GetErrorMessage("nm1034"), LogLevel.NOTICE);
                        }
                    }
                }
                // If we successfully collected one set of commands, then finalize/complete our caching
                
                if (parseManager != null && !bw.CancellationPending)
                {
                    parseManager.Finalize();
                    foreach (string s in parseManager.Logs)
                    {
                        Log(null, s, LogLevel.WARNING);
                    }
                    try
                    {
                        // Do we have a post import script to execute?
                        if (!string.IsNullOrEmpty(runningJob.jobPostParseScript))
                        {
                            dbContainer.ExecuteBatchScript(runningJob.jobPostParseScript);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(null, string.Format("Failure during post parsing script: {0}", ex.Message), LogLevel.ERROR);
                    }
                }
                ProcessNeighbors();

                runningJob.jobLastRun = DateTime.Now;
                dispatcher.Invoke(new Action(() => dbContainer.SaveChanges()));
            }
            catch (Exception ex)
            {
                Log(null, Global.GetErrorMessage("nm1035", ex.Message), LogLevel.ERROR);
            }
        }
        /// <summary>
        /// Handles detecting changes to the device list, and sets the total current complete values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Devices_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            TotalIterations = devices.Count;
        }
        /// <summary>
        /// Performs device discovery
        /// </summary>
        /// <param name="device"></param>
        private void RunDiscovery(object device)
        {
            // A slot is taken before anything else and is released in the finally block, even when
            // the device argument is not a Device.
            sem.WaitOne();
            // Grab the device
            Device d = device as Device;
            if (d == null)
                throw new Exception(Global.GetErrorMessage("nm1036"));
            // Monitor device property changed events and pass this off to the update handler.
            d.PropertyChanged += (object sender, PropertyChangedEventArgs e) =>
            {
                if (e.PropertyName == "StatusMessage" || e.PropertyName == "DiscoveryStatus")
                {
                    deviceUpdated(d);
                }
            };
            d.DiscoveryStatus = DiscoveryState.INPROGRESS;
            Log(d, "Task started.", LogLevel.NOTICE);

            try
            {
                // Are we cancelling?
                if (bw.CancellationPending)
                {
                    throw new Exception(Global.GetErrorMessage("nm1037"));
                }
                // If we are supposed to parse the comments and auxillary commands, we must log in to the device
                ITerminal connection = null;
                int credentialLoginIndex = 0;
                do
                {

                    try
                    {
                        if (!d.dvcConnectSSH && !d.dvcConnectTelnet)
                        {
                            break;
                        }
                        if (!useEmulation)
                        {
                            connection = new AutoTerminal(this);

                        }
                        else
                        {
                            connection = new EmulateTerminal(this);
                        }
                        // Connect and login
                        connection.Connect(d);
                        d.Login(connection, Vendors, Commanding);
                    }
                    catch (Exception ex)
                    {
                        // Special Exception - Authentication error, try the next credential
                        if (ex.Message.ToLower().Contains("invalid credentials") || ex.Message.ToLower().Contains("authentication error"))
                        {
                            Log(d, ex);
                            credentialLoginIndex++;
                            if (credentialLoginIndex >= 3 || d.GetUserLogin() == null)
                            {
                                break;
                            }
                        }
                        else
                        {
                            Log(d, ex);
                            break;
                        }
                    }
                }
                while (credentialLoginIndex<=3 && connection.Status != TerminalStatus.ENABLEMODE);

                // SNMP is used only when no CLI session reached enable mode, the job runs
                // discovery, and the device allows SNMP v2 or v3. Otherwise the CLI branch below
                // runs.
                if ((connection == null || connection.Status != TerminalStatus.ENABLEMODE) && runningJob.jobRunDiscovery && (d.dvcConnectSNMPv2 || d.dvcConnectSNMPv3))
                {
                    d.UpdateSNMP(Vendors, Commanding);
                    // Run through each of the auxilary commands
                    Log(d, "Detecting IP addresses");
                    // Grab the additional interfaces
                    List<Interface> interfaces = d.GetInterfacesSNMP(Vendors, Commanding);
                    d.UpdateProgress();
                    // Harvest the IP addresses
                    foreach (Interface i in interfaces)
                    {
                        foreach (IPAddress ip in i.IPAddresses)
                        {
                            lock (knownIPaddresses)
                                if (!knownIPaddresses.Contains(ip.ipIPAddress))
                                    knownIPaddresses.Add(ip.ipIPAddress);
                        }
                    }
                    // Harvest Neighbor information
                    Log(d, "Detecting CDP neighbors");
                    List<Neighbor> neighbors = d.GetNeighborsSNMP(Vendors, Commanding);
                    d.UpdateProgress();
                    // The lock keeps workers from entering the database update together. Invoke
                    // then runs AddNeighbors on the dispatcher thread that owns the context.
                    lock (dbContainer)
                        dispatcher.Invoke(new Action(() =>
                        {
                            AddNeighbors(d, neighbors, interfaces);
                        }));
                }
                else
                {
                    // Are we cancelling?
                    if (bw.CancellationPending)
                    {
                        throw new Exception(Global.GetErrorMessage("nm1037"));
                    }
                    // We now need to set our total progress iterations, based on the job commands. Subtract the one from the vendor command list if it doesn't match
                    int iterationCap = 2;
                    if (runningJob.jobRunDiscovery)
                        iterationCap += 3;
                    if (runningJob.JobCommands.Any())
                        iterationCap += runningJob.JobCommands.Count(x => x.jcVendorID == d.dvcVendorID);
                    d.SetTotalIterations(iterationCap);
                    d.UpdateProgress();
                    // Run through the job commanding list
                    d.UpdateProgress();
                    // Run the primary discovery commands
                    if (runningJob.jobRunDiscovery)
                    {
                        // Run through each of the auxilary commands
                        Log(d, "Detecting IP addresses");
                        // Grab the additional interfaces
                        List<Interface> interfaces = d.GetInterfaces(connection, Vendors, Commanding);
                        d.UpdateProgress();
                        // Harvest the IP addresses
                        foreach (Interface i in interfaces)
                        {
                            foreach (IPAddress ip in i.IPAddresses)
                            {
                                lock (knownIPaddresses)
                                    if (!knownIPaddresses.Contains(ip.ipIPAddress))
                                        knownIPaddresses.Add(ip.ipIPAddress);
                            }
                        }
                        // Harvest Neighbor information
                        Log(d, "Detecting CDP neighbors");
                        List<Neighbor> neighbors = d.GetNeighbors(connection, Vendors, Commanding);
                        // Before we add in the second list check for any duplicates
                        foreach (Neighbor neighbor in d.GetAuxilaryNeighbors(connection, Vendors, Commanding))
                        {
                            // Auxiliary neighbours are added only when no primary neighbour has
                            // the same remote IP, so primary entries take precedence.
                            if (!neighbors.Any(x => x.neiRemoteIP == neighbor.neiRemoteIP))
                                neighbors.Add(neighbor);
                        }
                        d.UpdateProgress();
                        // Are we cancelling?
                        if (bw.CancellationPending)
                        {
                            throw new Exception(Global.GetErrorMessage("nm1037"));
                        }
                        // Add the neighbor information to the Database. Since this happens on a background thread, we need to lock the DB
                        lock (dbContainer)
                            dispatcher.Invoke(new Action(() =>
                            {
                                AddNeighbors(d, neighbors, interfaces);
                            }));
                    }
                    // Are we cancelling?
                    if (bw.CancellationPending)
                    {
                        throw new Exception(Global.GetErrorMessage("nm1037"));
                    }
                    // Let's do any image hashing validation
                    if (runningJob.jobRunImageHash)
                    {
                        DownloadOSValidation(d,connection);
                    }
                    // Are we storing commands?
                    if (runningJob.jobKeepCollection)
                    {
                        WriteToFile(d, string.Format("Task: {0}, Device: {1}, Date: {2}\n\n", runningJob.jobName, d.dvcHostname, DateTime.Now), false);
                    }
                    // Build the list of commands to execute
                    Log(d, "Collecting Commands");
                    Guid adhocTaskID = Guid.Parse("EFB72FBD-1AC6-4418-B93E-A939EA757108");
                    // Commands under the ad hoc task ID are included whatever their vendor. The
                    // rest must match the device's vendor, and all are run in jcOrder.
                    List<JobCommand> commandList = RunningJob.JobCommands.Where(x => x.jcVendorID == d.dvcVendorID || x.jcJobID == adhocTaskID).OrderBy(z => z.jcOrder).ToList();
                    // Run the command list
                    List<string> results = new List<string>();
                    foreach (JobCommand jCommand in commandList)
                    {
                        // Are we cancelling?
                        if (bw.CancellationPending)
                        {
                            throw new Exception(Global.GetErrorMessage("nm1037"));
                        }
                        try
                        {
                            // Execute the command
                            Log(d, string.Format("Executing command '{0}'", jCommand.jcCommand), LogLevel.VERBOSE);
                            d.UpdateProgress();
                            results.Add(connection.Send(jCommand.jcCommand));
                        }
                        catch (Exception ex)
                        {
                            throw new Exception(Global.GetErrorMessage("nm1039", jCommand.jcCommand, ex.Message), ex);
                        }
                    }
                    // Save the responses and parse them if necessary.
                    lock (dbContainer)
                    {
                        // results[i] lines up with commandList[i] because each command either adds
                        // exactly one result or throws out of the method.
                        for (int i = 0; i < commandList.Count; i++)
                        {
                            Log(d, string.Format("Parsing command '{0}'", commandList[i].jcCommand), LogLevel.VERBOSE);
                            // WriteToDB reuses a static parameter list and a shared parser. The
                            // surrounding lock on dbContainer keeps two workers from writing them
                            // at the same time.
                            WriteToDB(d, results[i], commandList[i]);
                            if (runningJob.jobKeepCollection)
                            {
                                Log(d, string.Format("Writing to file command '{0}'", commandList[i].jcCommand), LogLevel.VERBOSE);
                                WriteToFile(d, results[i], true);
                            }
                        }
                    }
                    Log(d, "Command collection complete.");
                }
                // Update
                d.DiscoveryStatus = DiscoveryState.COMPLETE;
                d.StatusMessage = "";
            }
            catch (Exception ex)
            {
                d.DiscoveryStatus = DiscoveryState.ERROR;
                Log(d, ex);
            }
            finally
            {
                // Free memory
                lock (progressLock)
                {
                    UpdateIteration();
                    RunningJob.PercentComplete = PercentComplete;
                    Status = string.Format("Task completed on {0} of {1} devices", CurrentIteration, TotalIterations);
                }
                sem.Release();
                // End our Job?
                if (TotalIterations <= CurrentIteration)
                {
                    RunningJob.PercentComplete = 0;
                    finished.Set();
                }
            }
        }
        /// <summary>
        /// Processes the neighbor collection to detect and valid neighbors Again that are in the device list. This is necessary since not all neighbors (such as unmanageble devices) are added into the device list
        /// </summary>
        private void ProcessNeighbors()
        {
            foreach (Device d in Devices)
            {
                foreach (Neighbor n in d.Neighbors)
                {
                    // Only neighbours not yet linked to a device, and having a remote IP, are
                    // resolved here.
                    if (!n.neiRemoteDeviceID.HasValue && !string.IsNullOrEmpty(n.neiRemoteIP))
                    {
                        // Does the remote IP match any of the locals?
                        Device neighbor = Devices.FirstOrDefault(x => x.GetAllIPAddresses().Contains(n.neiRemoteIP));
                        if (neighbor != null)
                        {
                            n.neiRemoteDeviceID = neighbor.dvcID;
                            // The remote interface is linked only when its name matches one of the
                            // neighbour device's interfaces exactly.
                            Interface neighborInterface = neighbor.Interfaces.FirstOrDefault(x=>x.intName == n.neiRemoteInterface);
                            if (neighborInterface != null)
                                n.neiRemoteIntID = neighborInterface.intID;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Logs the OS information, hash it, and compare it to local file images
        /// </summary>
        /// <param name="d"></param>
        /// <param name="connection"></param>
        private void DownloadOSValidation(Device d, ITerminal connection)
        {
            // Does the device have an FTP profile on it? 
            string devicePath = d.GetAttribute("FTP Server:DevicePath");
            if (string.IsNullOrEmpty(devicePath))
            {
                throw new Exception(Global.GetErrorMessage("nm1040"));
            }
            // Only certain vendors support image validation
            if (!d.Vendor.venSupportMalImage)
            {
                throw new Exception(Global.GetErrorMessage("nm1041", d.Vendor.venName));
            }
            // Make sure we actually have an image we are going to transfer!
            if (string.IsNullOrEmpty(d.dvcImageName) || string.IsNullOrEmpty(d.dvcImageLocation))
            {
                throw new Exception(Global.GetErrorMessage("nm1042"));
            }
            // The comparison uses the literal "unkown" as written, after trimming and lowering the
            // case.
            if (d.dvcImageName.Trim().ToLower() == "unkown")
            {
                throw new Exception(Global.GetErrorMessage("nm1043"));
            }
            // Make sure we have the vendor list!
            if (d.Vendor == null)
            {
                throw new Exception(Global.GetErrorMessage("nm1001"));
            }
            // copy the file!
            string inputFile = string.Format("{0}{1}", d.dvcImageLocation, d.dvcImageName);
            // The device uploads into ftp_root under its FTP device path. An older copy is deleted
            // first so the existence check below only sees the new transfer.
            string outputPath = string.Format(@"{0}\{1}\{2}", ftpRoot, devicePath, d.dvcImageName);
            if (File.Exists(outputPath))
            {
                File.Delete(outputPath);
            }
            Log(d, "Starting image transfer");
            if (!ftpUser.Anonymous)
                d.CopyFileFromDevice(connection, Commanding, FileTransferMethod.FTP, inputFile, ftpServerIP, string.Format("{{hostpath}}{0}", d.dvcImageName), ftpUser.Name, ftpUser.Password);
            else
                d.CopyFileFromDevice(connection, Commanding, FileTransferMethod.FTP, inputFile, ftpServerIP, string.Format("{{hostpath}}{0}", d.dvcImageName), "", "");
            // Wait a moment for the copy to complete
            Thread.Sleep(1000);
            if (!File.Exists(outputPath))
            {
                throw new Exception(Global.GetErrorMessage("nm1044"));
            }
            // Load it, hash it, and store it!
            MalImageFile mFile = new MalImageFile(outputPath);
            mFile.ComputeHash();
            d.dvcImageHash = mFile.Hash;
            // Check agains the library
            if (d.Vendor.venSupportMalImage)
            {
                // The library's lookup result for the hash is stored on the device as an integer.
                mFile.FileTrustStatus = imageHashLibrary.Find(mFile.Hash);
                d.dvcMalImageState = (int)mFile.FileTrustStatus;
            }
        }
        /// <summary>
        /// Writes back the neighbor information
        /// </summary>
        /// <param name="d"></param>
        /// <param name="neighbors"></param>
        private void AddNeighbors(Device d, List<Neighbor> neighbors, List<Interface> interfaces)
        {
            
            try
            {
                // Delete existing neighbors
                foreach (Neighbor n in d.Neighbors.ToList())
                {
                    // Existing neighbours and interfaces are replaced wholesale by the newly
                    // collected lists.
                    dbContainer.Neighbors.DeleteObject(n);
                }
                // Delete existing interfaces
                foreach (Interface i in d.Interfaces.ToList())
                {
                    dbContainer.Interfaces.DeleteObject(i);
                }
                // Add the new neighbors
                
                foreach (Neighbor n in neighbors)
                {
                    d.Neighbors.Add(n);
                    dbContainer.Neighbors.AddObject(n);
                }
                // Add the new interfaces
                foreach(Interface i in interfaces)
                {
                    d.Interfaces.Add(i);
                    dbContainer.Interfaces.AddObject(i);
                }
                // Build the extended discovery task results
                foreach(Neighbor neighbor in d.Neighbors)
                {
                    // Only neighbours whose remote IP is not yet known can become new devices or
                    // raise a duplicate-hostname warning.
                    bool known;
                    lock (knownIPaddresses)
                        known = knownIPaddresses.Any(x => x == neighbor.neiRemoteIP);
                    if (!known)
                    {
                        // This takes the hostname up to the first dot, so "sw1.lab.local" matches
                        // a known device named "sw1".
                        string hostnameb = Regex.Match(neighbor.neiRemoteName, @"^[^\.]+").Value;
                        Device knownDevice = Devices.FirstOrDefault(x => x.dvcHostname == neighbor.neiRemoteName || x.dvcHostname == hostnameb);
                        if (knownDevice != null)
                        {
                            var knownIp = knownDevice.GetAllIPAddresses();
                            // The warning needs a known device with more than one address, none of
                            // which is the neighbour's IP.
                            if (knownIp != null && knownIp.Count > 1)
                            {
                                if (!knownIp.Any(x => x == neighbor.neiRemoteIP))
                                {
                                    Log(d,string.Format("Two devices with the hostname ,'{0}', detected. One has an IP of {1} and the other {2}.",knownDevice.dvcHostname,knownIp.First(),neighbor.neiRemoteIP),LogLevel.WARNING);
                                }
                            }
                        }
                        else
                        {
                            // New devices are added only while the device list is below
                            // MaxDevices. Any further neighbours are skipped without a log entry.
                            if (Devices.Count < MaxDevices)
                            {
                                // Do we need to filter out the new neighbor?
                                if (!SelectedEnclave.NetworkFilterAllows(neighbor.neiRemoteIP))
                                {
                                    Log(null, string.Format("Device excluded by filter: {0}", neighbor.neiRemoteIP), LogLevel.NOTICE);
                                    // Filtered neighbours are skipped, but they stay in the
                                    // neighbour list.
                                    continue;
                                }
                                Device dev = new Device();
                                dev.dvcID = Guid.NewGuid();
                                dev.dvcHostname = neighbor.neiRemoteName;
                                dev.dvcGroup = "Default";
                                dev.dvcIPAddress = neighbor.neiRemoteIP;
                                dev.dvcCreated = DateTime.Now;
                                selectedEnclave.Devices.Add(dev);
                                // Save to the Database
                                dbContainer.Devices.AddObject(dev);
                                // The new device is saved first, and then its default credentials
                                // are attached.
                                dbContainer.SaveChanges();
                                // Update the credentials
                                Enclave.UpdateDefaultCredentials(dev, dbContainer);
                                // Add to the local list of devices
                                Devices.Add(dev);
                                // Add the device to the running job
                                JobsDevice jd = new JobsDevice()
                                {
                                    jdID = Guid.NewGuid(),
                                    jdJobID = runningJob.jobID,
                                    jdDeviceID = dev.dvcID
                                };
                                dbContainer.JobsDevices.AddObject(jd);
                                // Assume CLI is just basic AAA right now.
                                dev.dvcConnectSSH = dev.DeviceCredentials.Any(x => CredentialType.GetCredentialTypeEnumByID(x.Credential.crdTypeID) == CredentialUse.AAA);
                                // Telnet is enabled exactly when SSH is, based on having an AAA
                                // credential.
                                dev.dvcConnectTelnet = dev.dvcConnectSSH;
                                dev.dvcConnectSNMPv2 = dev.DeviceCredentials.Any(x => CredentialType.GetCredentialTypeEnumByID(x.Credential.crdTypeID) == CredentialUse.SNMP2);
                                dev.dvcConnectSNMPv3 = dev.DeviceCredentials.Any(x => CredentialType.GetCredentialTypeEnumByID(x.Credential.crdTypeID) == CredentialUse.SNMP3);
                                // Log the device add
                                Log(null, string.Format("New Device Added: {0}", dev.dvcIPAddress), LogLevel.NOTICE);
                                // Load the device credential
                                dev.DeviceCredentials.Load();
                                foreach (DeviceCredential cred in dev.DeviceCredentials)
                                {
                                    cred.CredentialReference.Load();
                                    cred.Credential.CredentialTypeReference.Load();
                                }
                                // Add the device to our task tracking
                                deviceAdded(dev);
                                // Increment the total process count
                                TotalIterations += 1;
                                // Start new discovery process for this device
                                ThreadPool.QueueUserWorkItem(RunDiscovery, dev);
                            }
                        }
                    }
                }
                // Save back the new neighbors and devices
                dbContainer.SaveChanges();
                d.UpdateProgress();
            }
            catch (Exception ex)
            {
                Log(null, ex.Message, LogLevel.ERROR);
            }
        }
        /// <summary>
        /// Runs the full parsing script on base the info that was just retreived.
        /// </summary>
        private void RunFullParsing()
        {
            try
            {
                using (SQLCECachedParser parser = new SQLCECachedParser(dbContainer))
                {
                    // Exclude the inventory and route tables from REMOVING data from our database! 
                    parser.DeleteExclusionTables.Add("dbo.Devices");
                    // Run through each device one at a time
                    var commands = dbContainer.DeviceCommandCollections.ToList().Where(x => x.JobCommand.jcJobID == RunningJob.jobID && !string.IsNullOrEmpty(x.dccValue));
                    if (commands.Any())
                    {
                        // The progress counter restarts only when there is something to parse.
                        CurrentIteration = 0;
                        Status = "Starting device data parsing and analysis";
                        ProcessName = "Parsing collected data";
                        UpdateIteration();
                    }
                    foreach (Guid deviceID in commands.Select(x => x.dccDeviceID).Distinct())
                    {
                        // Are we cancelling?
                        if (bw.CancellationPending)
                            return;
                        // Grab the local device
                        Device d = Devices.FirstOrDefault(x => x.dvcID == deviceID && x.IsCurrentSelectedActivity);
                        if (d != null)
                        {
                            // Load them into the parser
                            parser.NextDevice(d);
                            // Load the commands results.
                            foreach (DeviceCommandCollection collect in commands.Where(x => x.dccDeviceID == deviceID))
                            {
                                // Run all of the parsing scripts associated with this command
                                foreach (var parsings in collect.JobCommand.JobParsings)
                                {
                                    // Each parsing gets a new primer record carrying the raw
                                    // command output as its pass value.
                                    JobParsing p = JobParsing.CreateJobParsing(Guid.NewGuid(), false, 0, 0, false, "Primer", "dbo");
                                    p.PassValue = collect.dccValue;
                                    parsings.Initialize(parser);
                                    parsings.Parse(p, false);
                                }
                            }
                            Status = string.Format("Parsing completed on {0} of {1} devices", CurrentIteration, TotalIterations);
                            UpdateIteration();
                        }
                    }
                    parser.Finalize();
                    foreach (string s in parser.Logs)
                    {
                        Log(null, s, LogLevel.WARNING);
                    }
                }
                // Do we have a post import script to execute?
                try
                {
                    if (!string.IsNullOrEmpty(runningJob.jobPostParseScript))
                    {
                        dbContainer.ExecuteBatchScript(runningJob.jobPostParseScript);
                    }
                }
                catch (Exception ex)
                {
                    Log(null, string.Format("Failure during post parsing script: {0}", ex.Message), LogLevel.ERROR);
                }
            }
            catch (Exception ex)
            {
                Log(null, string.Format("Failure during Parsing: {0}", ex.Message), LogLevel.ERROR);
            }
        }
        /// <summary>
        /// Delete a device, generally called by a discovery job that determins a device is invalid or has been removed
        /// </summary>
        /// <param name="d"></param>
        private void RemoveDevice(Device d)
        {
            try
            {
                // Execute stored procedures to quickly delete child information
                d.PreDelete(dbContainer);
                // Delete the connections to this device and device itself
                dbContainer.Devices.DeleteObject(d);
                // Update the UI collections
                deviceRemoved(d);
            }
            catch (Exception ex)
            {
                Log(null,Global.GetErrorMessage("nm1045", d.dvcIPAddress, ex.Message), LogLevel.ERROR);
            }
        }
        /// <summary>
        /// Outputs the string to the database, stored procedure, or CLR functions (if parsing is set). DB operations are not thread safe, so our DB write is thread safe
        /// </summary>
        /// <param name="d">Corresonding Device</param>
        /// <param name="value">The value collected from the device</param>
        /// <param name="jcommand">Job command being exectuted</param>
        private void WriteToDB(Device d, string value, JobCommand jcommand)
        {
            // Are we saving the command? 
            if (jcommand.jcSaveOutput)
            {
                string query = "INSERT INTO DeviceCommandCollection (dccID, dccDeviceID, dccLastUpdated, dccCommandID, dccValue) VALUES (@id, @deviceid, @timestamp, @commandid, @value)";
                if (deviceCommandCollectionParams == null)
                {
                    deviceCommandCollectionParams = new List<SqlCeParameter>();
                    deviceCommandCollectionParams.Add(new SqlCeParameter("@id", SqlDbType.UniqueIdentifier));
                    deviceCommandCollectionParams.Add(new SqlCeParameter("@deviceid", SqlDbType.UniqueIdentifier));
                    deviceCommandCollectionParams.Add(new SqlCeParameter("@timestamp", SqlDbType.DateTime));
                    deviceCommandCollectionParams.Add(new SqlCeParameter("@commandid", SqlDbType.UniqueIdentifier));
                    deviceCommandCollectionParams.Add(new SqlCeParameter("@value", SqlDbType.NText));
                }
                // The parameter objects are static and shared by every call. Only their values
                // change here, under the caller's lock.
                deviceCommandCollectionParams[0].Value = Guid.NewGuid();
                deviceCommandCollectionParams[1].Value = d.dvcID;
                deviceCommandCollectionParams[2].Value = DateTime.Now;
                deviceCommandCollectionParams[3].Value = jcommand.jcID;
                deviceCommandCollectionParams[4].Value = value;
                dbContainer.ExecuteCommand(query, deviceCommandCollectionParams);
            }
            // Process our parsing
            if (jcommand.JobParsings.Any())
            {
                // A single parser is created on first use and shared by every device and command.
                // bw_DoWork finalizes it after all workers finish.
                if (parseManager == null)
                {
                    parseManager = new SQLCECachedParser(dbContainer);
                    parseManager.DeleteExclusionTables.Add("dbo.Devices");
                }
                parseManager.NextDevice(d);
                foreach (JobParsing parsing in jcommand.JobParsings)
                {
                    JobParsing p = JobParsing.CreateJobParsing(Guid.NewGuid(), false, 0, 0, false, "Primer", "dbo");
                    p.PassValue = value;
                    parsing.Initialize(parseManager);
                    parsing.Parse(p, false);
                }
                foreach (string s in parseManager.Logs)
                {
                    Log(null, s, LogLevel.NOTICE);
                }

                // The logs are cleared so the next command does not report them again.
                parseManager.Logs.Clear();
            }
        }
        /// <summary>
        /// Outputs the string to the database, stored procedure, or CLR functions (if parsing is set). DB operations are not thread safe, so our DB write is thread safe
        /// </summary>
        /// <param name="d">Corresonding Device</param>
        /// <param name="value">The value collected from the device</param>
        /// <param name="commandID">Job command being exectuted</param>
        private void WriteToDB(Device d, string value, Guid commandID)
        {
            // Is there an existing entry in the DB?
            DeviceCommandCollection dcc = dbContainer.DeviceCommandCollections.FirstOrDefault(x => x.dccDeviceID == d.dvcID && x.dccCommandID == commandID);
            if (dcc != null)
            {
                dcc.dccValue = value;
                dcc.dccLastUpdated = DateTime.Now;
            }
            else
            {
                dcc = DeviceCommandCollection.CreateDeviceCommandCollection(Guid.NewGuid(), d.dvcID, commandID, DateTime.Now);
                dcc.dccValue = value;
                dbContainer.DeviceCommandCollections.AddObject(dcc);
            }
            // Changes are saved at once for each command value.
            dbContainer.SaveChanges();
            // Detatch the entity, so it does not recursively create duplicate entries.
            dbContainer.Detach(dcc);
        }
        /// <summary>
        /// Writes the string to the file system
        /// </summary>
        /// <param name="d">Device responsible for this data</param>
        /// <param name="value">The string to write</param>
        private void WriteToFile(Device d, string value,bool append)
        {
            try
            {
                string filename;
                if (string.IsNullOrEmpty(d.dvcHostname))
                    filename = d.dvcIPAddress.Replace('.', '_');
                else
                    filename = d.dvcHostname;
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    filename = filename.Replace(c, '_');
                }
                filename += ".txt";
                // The header write opens the file with append false, which overwrites it. Each
                // command result is then appended to that file.
                using (TextWriter writer = new StreamWriter(string.Format("{0}\\{1}", outputFolder, filename), append))
                {
                    writer.WriteLine(value);
                }
            }
            catch (Exception ex)
            {
                Log(d, ex);
            }
        }
        public void Dispose()
        {
            // Command collections loaded during the run are detached so they do not stay tracked
            // by the shared context.
            imageHashLibrary = null;
            // Detach all the generated devices command collections
            foreach (JobCommand command in runningJob.JobCommands)
            {
                foreach (DeviceCommandCollection dcc in command.DeviceCommandCollections.ToList())
                {
                    dbContainer.Detach(dcc);
                }
            }
            devices = null;
        }
    }
}
