/*
 * Runs a syslog listener inside a host plugin framework and exports stored messages to CSV. Start
 * launches a thread that receives UDP datagrams on port 514, drops datagrams from senders outside
 * the configured device addresses when any are set, and buffers each parsed entry in a list that
 * WriteCache appends to the newest log file in the chosen directory or to a fresh one. When the
 * live feed is on, entries are also posted to a bound collection through the WPF dispatcher. A
 * separate report thread, started from the view, scans those log files, applies the filter
 * properties and writes matching lines to a CSV file, checking ReportStatus so that CancelReport
 * can stop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using System.Windows.Threading;

namespace SyslogPlugin
{
    public class SyslogServer : GhostPluginFramework.PlugInBase, GhostPluginFramework.IServicePlugin
    {
        /// <summary>
        /// Upper bound on entries waiting to be written; once it is reached, the listener notifies
        /// the user and stops the service rather than let the list grow further.
        /// </summary>
        const int MAX_CACHE_SIZE = 5000;
        /// <summary>
        /// The listener flushes once the pending list holds more than this many entries, that is at
        /// 51, unless a report is running.
        /// </summary>
        const int WRITE_CACHE_SIZE = 50;
        int delay = 30;

        private Thread runThread;
        private string logdirectory;
        
        private string filterSourceIP;
        private string filterSeverity;
        private string filterMessage;
        private string filterSource;
        private string filterCode;
        /// <summary>
        /// Both dates start at the same instant, so the start-before-end check in RunCSVReport
        /// fails and no date filter applies until the user sets a real range.
        /// </summary>
        private DateTime filterStartDate = DateTime.Now;
        private DateTime filterEndDate = DateTime.Now;
        private bool isLiveFeed;
        /// <summary>
        /// Date filtering in the report needs this flag and also a start date earlier than the end
        /// date.
        /// </summary>
        private bool isFilterDates = false;

        
        /// <summary>
        /// Bound collection for the live feed; the listener adds and removes entries only through
        /// the dispatcher and trims it to about the last hundred entries.
        /// </summary>
        private ObservableCollection<Log> syslogCache;
        /// <summary>
        /// Entries received but not yet written to disk, shared by the listener thread and
        /// WriteCache, which both lock on this list.
        /// </summary>
        private List<Log> syslogFileCache;
        /// <summary>
        /// Tracks the CSV export separately from the service Status; the report loop keeps reading
        /// only while this is Running.
        /// </summary>
        private GhostPluginFramework.ServiceStatus reportStatus = GhostPluginFramework.ServiceStatus.Stopped;
        int percentComplete;

        /// <summary>
        /// Each property setter raises a change notification with its own name so the bound view
        /// refreshes, while the report thread reads most backing fields directly.
        /// </summary>
        public bool IsFilterDates
        {
            get
            {
                return isFilterDates;
            }
            set
            {
                isFilterDates = value;
                propertyChanged("IsFilterDates");
            }
        }

        public GhostPluginFramework.ServiceStatus ReportStatus
        {
            get
            {
                return reportStatus;
            }
            set
            {
                reportStatus = value;
                propertyChanged("ReportStatus");
            }
        }

        public ObservableCollection<Log> SyslogCache
        {
            get
            {
                return syslogCache;
            }
            set
            {
                syslogCache = value;
                propertyChanged("SyslogCache");
            }
        }

        public bool IsLiveFeed
        {
            get
            {
                return isLiveFeed;
            }
            set
            {
                isLiveFeed = value;
                propertyChanged("IsLiveFeed");
            }
        }

        public DateTime FilterEndDate
        {
            get
            {
                return filterEndDate;
            }
            set
            {
                filterEndDate = value;
                propertyChanged("FilterEndDate");
            }
        }

        public DateTime FilterStartDate
        {
            get
            {
                return filterStartDate;
            }
            set
            {
                filterStartDate = value;
                propertyChanged("FilterStartDate");
            }
        }

        public string FilterCode
        {
            get
            {
                return filterCode;
            }
            set
            {
                filterCode = value;
                propertyChanged("FilterCode");
            }
        }


        public string FilterSource
        {
            get
            {
                return filterSource;
            }
            set
            {
                filterSource = value;
                propertyChanged("FilterSource");
            }
        }

        public string FilterMessage
        {
            get
            {
                return filterMessage;
            }
            set
            {
                filterMessage = value;
                propertyChanged("FilterMessage");
            }
        }

        public string FilterSeverity
        {
            get
            {
                return filterSeverity;
            }
            set
            {
                filterSeverity = value;
                propertyChanged("FilterSeverity");
            }
        }

        public string FilterSourceIP
        {
            get
            {
                return filterSourceIP;
            }
            set
            {
                filterSourceIP = value;
                propertyChanged("FilterSourceIP");
            }
        }

        public string LogDirectory
        {
            get
            {
                return logdirectory;
            }
            set
            {
                logdirectory = value;
                propertyChanged("LogDirectory");
            }
        }



        /// <summary>
        /// Set by the report thread as a value from 0 to 100 and reset to 0 when the report ends.
        /// </summary>
        public int PercentComplete
        {
            get
            {
                return percentComplete;
            }
            set
            {
                percentComplete = value;
                propertyChanged("PercentComplete");
            }
        }

        /// <summary>
        /// Sets the plugin's identity, creates an empty settings container and a view bound to this
        /// instance, and leaves both the service and the report stopped until Start or RunReport is
        /// called.
        /// </summary>
        public SyslogServer()
        {
            id = new Guid("EE356607-5FFF-4E44-923B-9CD0AB4A83BC");
            name = "Syslog Server";
            description = "Recieves syslog messages from infrastructure devices and logs them to file.";
            plugInFrameworkVersion = 3; //pluginframework version 3.0+ required        
            requiredTier = 3;
            majorversion = 1;
            minorversion = 1;
            settings = new GhostPluginFramework.WindowsServices.ServiceNetwork();
            view = new PlugInView(this);
            StatusMessage = "";
            Status = GhostPluginFramework.ServiceStatus.Stopped;
            ReportStatus = GhostPluginFramework.ServiceStatus.Stopped;
        }



        //apply the settings that are applicable to this plugin
        public override void ApplySettings(GhostPluginFramework.WindowsServices.ServiceNetwork settings)
        {

            bool restart = false; //set flag

            //if the service is running, stop it before we apply the changes
            if (status == GhostPluginFramework.ServiceStatus.Running)
            {
                restart = true; //service will be restarted after changes are applied
                Stop(); //stop service
            }

            //get new settings
            this.settings = settings;

            //apply settings
            LogDirectory = settings.GetAttributeValue(this.Name + ":" + "LogDirectory");

            // The allow list is rebuilt from every configured device's addresses; if no device has
            // any, the list stays empty and IsAllowedSource then accepts datagrams from any
            // sender.
            allowedIPs = new List<string>();

            foreach (GhostPluginFramework.WindowsServices.ServiceDevice device in settings.Devices)
            {
                foreach (string ip in device.IPAddresses)
                {
                    allowedIPs.Add(ip);
                }
            }

            // Start then picks up the new directory, and the restarted listener checks senders
            // against the new allow list.
            if (restart)
            {
                //restart the service
                Start();
            }
        }

        //return the settings that were configured for this service
        public override GhostPluginFramework.WindowsServices.ServiceNetwork GetSettings()
        {
            // The directory is stored under the plugin name plus ":LogDirectory", the same key
            // ApplySettings reads, so a saved value round-trips.
            settings.SetAttributeValue(this.Name + ":" + "LogDirectory", LogDirectory);
            return settings;
        }

        //start the service
        public override void Start()
        {
            try
            {
                // Both checks throw into the catch below, so a failed start only logs an error and
                // leaves Status unchanged.
                if (string.IsNullOrEmpty(logdirectory) || !Directory.Exists(logdirectory))
                {
                    throw new Exception("Either the destination directory is not set or the location does not exist, edit settings to set the syslog destination.");
                }

                if (Status != GhostPluginFramework.ServiceStatus.Stopped) throw new Exception("Cannot start service, it is not in a stopped state.");

                // Fresh collections on each start discard any live-feed entries from an earlier
                // run.
                SyslogCache = new ObservableCollection<Log>();
                syslogFileCache = new List<Log>();

                // Status stays Starting until RunService binds the socket and sets Running, so a
                // Stop called in between fails its Running check.
                Status = GhostPluginFramework.ServiceStatus.Starting;
    
                //start a thread to run the functionality of our service
                runThread = new Thread(new ThreadStart(RunService));
                runThread.Start();
            }
            catch (Exception ex)
            {
                Host.Log("Syslog Server", ex.Message, GhostPluginFramework.LogLevel.ERROR);
            }
        }

        //stop the service
        public override void Stop()
        {
            try
            {
                // Only a running service can be stopped; otherwise the exception is caught and
                // logged.
                if (Status != GhostPluginFramework.ServiceStatus.Running) throw new Exception("Cannot stop the service, it is either stopped or in the process of stopping.");
                Status = GhostPluginFramework.ServiceStatus.Stopping;
                // Pending entries are written before the listener thread is ended so that buffered
                // messages reach the log file.
                WriteCache();
                if (runThread != null && runThread.IsAlive)
                {
                    runThread.Abort();
                }
                // Closing the socket releases port 514 for the next Start.
                m_Server.Close();
                Status = GhostPluginFramework.ServiceStatus.Stopped;
            }
            catch (Exception ex)
            {
                Host.Log("Syslog Server", ex.Message, GhostPluginFramework.LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Every failure is logged to the host; showUser adds a message box and is true only in the
        /// methods the view calls, while WriteCache passes false because it also runs on the
        /// listener thread.
        /// </summary>
        private void Log(Exception ex, bool showUser)
        {
            Host.Log(Name, ex.Message, GhostPluginFramework.LogLevel.ERROR);
            if (showUser)
            {
                System.Windows.MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public void RunReport()
        {
            try
            {
                // A second report is refused while one is running or stopping.
                if (ReportStatus != GhostPluginFramework.ServiceStatus.Stopped) throw new Exception("Report is currenting running.");

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Filter = "Comma Seperated Values (*.csv)|*.csv;";
                if (dlg.ShowDialog() == true)
                {
                    // Pending entries are flushed first so the report also sees messages received
                    // up to this point.
                    WriteCache();
                    // The export runs on its own thread with the chosen path, so the thread that
                    // showed the dialog is not held while files are scanned.
                    Thread reportThread = new Thread(new ParameterizedThreadStart(RunCSVReport));
                    reportThread.Start(dlg.FileName);
                }
            }
            catch (Exception ex)
            {
                Log(ex, true);
            }
        }

        /// <summary>
        /// Runs on the report thread; RunReport passes the target CSV path as the object argument.
        /// </summary>
        void RunCSVReport(object filename)
        {
            try
            {
                ReportStatus = GhostPluginFramework.ServiceStatus.Running;
                var dInfo = new DirectoryInfo(LogDirectory);
                // Files are taken in the order GetFiles returns them, unsorted, and their combined
                // byte size becomes the denominator for progress.
                var fileInfoOrdered = dInfo.GetFiles().Where(x => x.Name.Contains("NetENV_Syslog_")).ToList();
                long totalSize = fileInfoOrdered.Sum(x => x.Length);
                long totalCount = 0;
                DateTime time;

                using (FileStream oFile = File.Open(filename.ToString(), FileMode.Create))
                using (TextWriter streamWriter = new StreamWriter(oFile))
                {
                    foreach (var fileInfo in fileInfoOrdered)
                    {
                        using (var streamReader = fileInfo.OpenRead())
                        using (var textReader = new StreamReader(streamReader))
                        {
                            string currentChar;
                            while ((currentChar = textReader.ReadLine()) != null && reportStatus == GhostPluginFramework.ServiceStatus.Running)
                            {
                                totalCount += currentChar.Length;
                                // Progress counts the characters of each line without its line
                                // break, so 2,500 characters read out of 10,000 bytes gives 25,
                                // and the figure can end below 100.
                                PercentComplete = (int)((((double)totalCount / (double)totalSize) * 100));
                                // Commas are stripped from each line so that no field can add
                                // extra CSV columns, and the line is then split on '%'.
                                var output = currentChar.Replace(",", "").Split('%');


                                // Only lines with exactly eight fields are considered; lines of
                                // any other shape are skipped silently.
                                if (output.Length == 8)
                                {
                                    // An empty filter passes every line; the message filter
                                    // matches field 7 ignoring case, and the source IP filter
                                    // looks for its text inside field 0 after that field is
                                    // lowercased.
                                    if (String.IsNullOrEmpty(filterMessage) || output[7].ToLower().Contains(FilterMessage.ToLower()))
                                    {
                                        if (String.IsNullOrEmpty(filterSourceIP) || output[0].ToLower().Contains(filterSourceIP))
                                        {
                                            // Severity, source and code must equal fields 4, 5 and
                                            // 6 exactly, case included.
                                            if (String.IsNullOrEmpty(filterSeverity) || output[4].Equals(filterSeverity))
                                            {
                                                if (String.IsNullOrEmpty(filterSource) || output[5].Equals(filterSource))
                                                {
                                                    if (String.IsNullOrEmpty(filterCode) || output[6].Equals(filterCode))
                                                    {
                                                        // The date filter applies only when IsFilterDates is
                                                        // set and start is earlier than end; field 2 must
                                                        // then parse as a date within the inclusive range,
                                                        // and lines whose date does not parse are dropped.
                                                        if (!isFilterDates || !(filterStartDate < filterEndDate) || ((DateTime.TryParse(output[2], out time) && (time >= FilterStartDate && time <= filterEndDate))))
                                                        {
                                                            // The eight-element array fills the eight
                                                            // placeholders, so the fields are written back as
                                                            // one comma-separated row.
                                                            streamWriter.WriteLine("{0},{1},{2},{3},{4},{5},{6},{7}", output);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }

                        
                    }
                }


            }
            catch (Exception ex)
            {
                Host.Log("Syslog Server", ex.Message, GhostPluginFramework.LogLevel.ERROR);
            }
            finally
            {
                // Runs after success, failure or cancel, so RunReport can start again and the
                // progress value resets.
                ReportStatus = GhostPluginFramework.ServiceStatus.Stopped;
                PercentComplete = 0;
            }

        }

        public void SetOutputDirectory()
        {
            try
            {
                // The browser opens at the current directory, and the directory changes only when
                // the user confirms.
                FolderBrowserDialog selectFolder = new FolderBrowserDialog();
                selectFolder.SelectedPath = LogDirectory;
                if (selectFolder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LogDirectory = selectFolder.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                Log(ex, true);
            }
        }

        public void CancelReport()
        {
            try
            {
                // Cancelling only changes the status to Stopping; the report loop sees this before
                // it reads its next line, and the report's finally block then sets Stopped.
                if (ReportStatus != GhostPluginFramework.ServiceStatus.Running) throw new Exception("Report is not running, nothing to stop.");

                ReportStatus = GhostPluginFramework.ServiceStatus.Stopping;
            }
            catch (Exception ex)
            {
                Log(ex, true);
            }
        }

        #region server

        private UdpClient m_Server;
        private List<string> allowedIPs;

        /// <summary>
        /// Body of the listener thread started by Start; if binding port 514 fails, the outer catch
        /// sets Stopped and logs the error.
        /// </summary>
        private void RunService()
        {
            //open our connection to listen on the current port

            try
            {
                m_Server = new UdpClient(514);


                var enc = new System.Text.UTF8Encoding();

                Status = GhostPluginFramework.ServiceStatus.Running;

                // Status is checked once per datagram, because Receive blocks until one arrives.
                while (Status == GhostPluginFramework.ServiceStatus.Running)
                {
                    IPEndPoint remoteEP = null;
                    byte[] message = m_Server.Receive(ref remoteEP);
                    // Datagrams from senders that are not allowed are dropped before decoding or
                    // logging.
                    if (!IsAllowedSource(remoteEP.Address))
                    {
                        continue;
                    }
                    var syslog = enc.GetString(message);
                    {
                        // A message that fails to parse is logged with its text and sender, and
                        // the loop goes on with the next datagram.
                        try
                        {
                            Action notify = null;
                            {
                                Log log = new Log(syslog, remoteEP.Address.ToString());

                                // Below the cap the entry is buffered; at the cap it is discarded,
                                // the user is notified and Status becomes Stopped, which ends the
                                // loop after this datagram.
                                if (syslogFileCache.Count < MAX_CACHE_SIZE)
                                {
                                    // WriteCache, also run on the UI thread, takes the same lock.
                                    lock (syslogFileCache)
                                    {
                                        syslogFileCache.Add(log);
                                    }
                                }
                                else
                                {
                                    Host.NotifyUser("Syslog memory cache exceeded. Service has been stopped.", GhostPluginFramework.LogLevel.ERROR);
                                    Status = GhostPluginFramework.ServiceStatus.Stopped;
                                }

                                // While a report runs, entries stay buffered up to the cap instead
                                // of being appended to the files the report is reading.
                                if (syslogFileCache.Count > WRITE_CACHE_SIZE && ReportStatus == GhostPluginFramework.ServiceStatus.Stopped)
                                {
                                    WriteCache();
                                }

                                // Both the add and the trim are queued on the UI dispatcher
                                // because a bound collection must be changed on the UI thread;
                                // past 100 entries, the oldest is removed for each new one.
                                if (isLiveFeed)
                                {
                                    System.Windows.Application.Current.Dispatcher.BeginInvoke(notify = () => { SyslogCache.Add(log); });
                                    if (SyslogCache.Count > 100)
                                    {
                                        System.Windows.Application.Current.Dispatcher.BeginInvoke(notify = () => { SyslogCache.Remove(SyslogCache.First()); });
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            Host.Log("Syslog Server", string.Format("Invalid syslog message recieved from {2}: '{0}': {1}", syslog, exc.Message, remoteEP.Address.ToString()), GhostPluginFramework.LogLevel.ERROR);
                        }
                    }
                }

                // Reached when Status leaves Running, for example after the cache cap is hit; the
                // socket is closed and the service is marked Stopped.
                m_Server.Close();
                Status = GhostPluginFramework.ServiceStatus.Stopped;
            }

            catch (Exception ex)
            {
                Status = GhostPluginFramework.ServiceStatus.Stopped;
                Host.Log("Syslog Server", ex.Message, GhostPluginFramework.LogLevel.ERROR);
            }

        }

        private bool IsAllowedSource(IPAddress address)
        {
            var ips = allowedIPs;
            if (ips == null || ips.Count == 0) return true;
            foreach (string ip in ips)
            {
                IPAddress allowed;
                if (ip != null && IPAddress.TryParse(ip.Trim(), out allowed) && allowed.Equals(address)) return true;
            }
            return false;
        }

        /// <summary>
        /// Appends pending entries to the current log file and empties the list; it is called by
        /// the listener, by Stop and by RunReport.
        /// </summary>
        private void WriteCache()
        {
            try
            {
                var dInfo = new DirectoryInfo(LogDirectory);
                // File names embed a yyyyMMddHHmmss timestamp, so sorting by name in descending
                // order puts the newest file first.
                var fileInfoOrdered = dInfo.GetFiles().OrderByDescending(x => x.Name).Where(x => x.Name.Contains("NetENV_Syslog_")).ToList();
                var latestFile = fileInfoOrdered.FirstOrDefault();
                // A new timestamped file is started when none exists or when the newest one has
                // grown past 100,000,000 bytes.
                if (latestFile == null || latestFile.Length > 100000000)
                {
                    latestFile = new FileInfo(string.Format("{0}\\NetENV_Syslog_{1}.log", LogDirectory, DateTime.Now.ToString("yyyyMMddHHmmss")));
                }

                // Locked so the listener thread adds no message between the write and the clear.
                lock (syslogFileCache)
                {
                    // Append mode creates the file if it is missing, and disposing the writer also
                    // closes this stream.
                    var currentFile = new FileStream(latestFile.FullName, FileMode.Append);
                    using (TextWriter streamWriter = new StreamWriter(currentFile))
                    {
                        foreach (var log in syslogFileCache)
                        {
                            // Each entry is written as its ToString text, one entry per line.
                            streamWriter.WriteLine(log);
                        }
                    }

                    syslogFileCache.Clear();
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged here, and if writing fails before the list is cleared,
                // its entries stay pending for the next flush.
                Log(ex, false);
            }

        }
        #endregion
    }
}
