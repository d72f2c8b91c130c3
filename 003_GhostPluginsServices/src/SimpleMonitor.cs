/*
 * Pings devices on a background thread and records whether each one is up, down or not monitored,
 * reporting each change through the plugin host. MonitorDevice keeps per-device options as string
 * attributes on the wrapped ServiceDevice. Each key is the plugin name plus a suffix, and a
 * missing or malformed value reads back as a default. ApplySettings builds one MonitorDevice per
 * device, and Start launches RunService once at least one device is monitored. Stop only sets the
 * Stopping status, which the worker loop checks between pings and during its one-second sleeps
 * before it marks every device NOTMONITORING and returns to Stopped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using GhostPluginFramework.WindowsServices;
using System.Collections.ObjectModel;
using GhostPluginFramework;

namespace Ghost.Plugins.Services
{
    /// <summary>
    /// Provides an easier wrapper for monitored devices in the service.
    /// </summary>
    public class MonitorDevice : INotifyPropertyChanged
    {
        /// <summary>
        /// The wrapped device; all the options below live in its attributes rather than in fields
        /// of this class.
        /// </summary>
        private ServiceDevice device;

        public MonitorDevice(ServiceDevice device)
        {
            this.device = device;
        }

        public ServiceDevice Device
        {
            get { return device; }
        }

        public Guid ID
        {
            get { return device.ID; }
        }

        public string Hostname
        {
            get { return device.Name; }
        }

        public List<string> IPAddresses
        {
            get { return device.IPAddresses; }
        }

        public string MonitorIPAddress
        {
            get
            {
                // With no stored monitor address, the device's first IP address is used and
                // written back, so later reads return it even if the address list changes. With no
                // addresses at all it returns null and stores nothing.
                string addr = device.GetAttributeValue(SimpleMonitor.PluginName + ":MonitorIPAddress");
                if (string.IsNullOrEmpty(addr))
                {
                    addr = device.IPAddresses.FirstOrDefault();
                    if (!string.IsNullOrEmpty(addr))
                    {
                        device.SetAttributeValue(SimpleMonitor.PluginName + ":MonitorIPAddress", addr);
                    }
                }

                return addr;
            }
            set
            {
                device.SetAttributeValue(SimpleMonitor.PluginName + ":MonitorIPAddress", value);
                this.propertyChanged("MonitorIPAddress");
            }
        }

        public int AllowedDelay
        {
            get
            {
                string str = device.GetAttributeValue(SimpleMonitor.PluginName + ":AllowedDelay");
                int value;

                // A missing or non-numeric value gives 1000. RunService compares this with the
                // reply round-trip time in milliseconds, so 1000 means a reply must arrive in
                // under one second to count.
                if (string.IsNullOrEmpty(str) || (Int32.TryParse(str, out value) == false))
                {
                    return 1000;
                }

                return value;
            }
            set
            {
                device.SetAttributeValue(SimpleMonitor.PluginName + ":AllowedDelay", value.ToString());
                propertyChanged("AllowedDelay");
            }
        }

        public int Repeat
        {
            get
            {
                string str = device.GetAttributeValue(SimpleMonitor.PluginName + ":Repeat");
                int value;

                // The default of 3 is the most pings sent to this device per pass, and RunService
                // stops at the first good reply. A stored 0 or negative value sends no ping, and
                // the device is reported down.
                if (string.IsNullOrEmpty(str) || (Int32.TryParse(str, out value) == false))
                {
                    return 3;
                }

                return value;
            }
            set
            {
                device.SetAttributeValue(SimpleMonitor.PluginName + ":Repeat", value.ToString());
                propertyChanged("Repeat");
            }
        }

        public bool IsMonitored
        {
            get
            {
                string str = device.GetAttributeValue(SimpleMonitor.PluginName + ":IsMonitored");
                bool value;

                // Anything other than a parsable true or false counts as not monitored, so a
                // device with no stored value starts unmonitored.
                if (string.IsNullOrEmpty(str) || (Boolean.TryParse(str, out value) == false))
                {
                    return false;
                }

                return value;
            }
            set
            {
                device.SetAttributeValue(SimpleMonitor.PluginName + ":IsMonitored", value.ToString());
                propertyChanged("IsMonitored");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Handlers run on whichever thread sets the property, which may be the monitoring thread.
        /// </summary>
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Ping hosts based on schedule settings
    /// </summary>
    public class SimpleMonitor : IServicePlugin, INotifyPropertyChanged
    {
        /// <summary>
        /// Prefix for every attribute key this plugin stores, on devices and on the network
        /// settings; changing it leaves values saved under the old prefix unread.
        /// </summary>
        public static string PluginName = "Simple Monitoring";

        private ObservableCollection<MonitorDevice> monitoringDevices;
        private MonitorDevice selectedDevice;
        /// <summary>
        /// Stays null when constructed with loadUI false, and View then returns null.
        /// </summary>
        private System.Windows.Controls.UserControl view;
        private ServiceStatus status;
        /// <summary>
        /// Network settings holding the devices and the Delay and Repeat attributes; replaced as a
        /// whole by ApplySettings.
        /// </summary>
        private ServiceNetwork settings;
        private string statusMessage;

        /// <summary>
        /// With loadUI false no view is created; the rest of the state is set up the same either
        /// way.
        /// </summary>
        public SimpleMonitor(bool loadUI)
        {
            if (loadUI)
            {
                view = new SimpleMonitorView();
                // Setting the data context hands this instance to the view, which keeps it for its
                // button handlers.
                this.View.DataContext = this;
            }

            StatusMessage = "";
            Status = ServiceStatus.Stopped;
            MonitoringDevices = new ObservableCollection<MonitorDevice>();
            settings = new ServiceNetwork();
        }

        public SimpleMonitor()
            : this(true)
        {
        }

        public List<ServiceDevice> GetDeviceUpdates()
        {
            if (settings != null)
            {
                // ToList copies the matching devices before ClearPendingChanges runs, so the
                // result holds the devices that had pending changes at the time of the call.
                List<ServiceDevice> devices = settings.Devices.Where(x => x.ChangesPending).ToList();
                settings.ClearPendingChanges();
                return devices;
            }

            return new List<ServiceDevice>();
        }

        /// <summary>
        /// Adds all devices to the list of monitoring devices.
        /// </summary>
        public void AddAllToMonitored()
        {
            try
            {
                // Each setter writes the device attribute and raises that device's
                // PropertyChanged. An exception stops the loop partway and is only logged, so
                // earlier devices keep the new value.
                foreach (var entry in MonitoringDevices)
                {
                    entry.IsMonitored = true;
                }
            }
            catch (Exception e)
            {
                Host.Log(Name, e.Message, LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Removes all devices from the list of monitoring devices.
        /// </summary>
        public void RemoveAllMonitored()
        {
            try
            {
                // A running service picks up this change at its next pass, because RunService
                // re-reads IsMonitored each time it copies the list.
                foreach (var entry in MonitoringDevices)
                {
                    entry.IsMonitored = false;
                }
            }
            catch (Exception e)
            {
                Host.Log(Name, e.Message, LogLevel.ERROR);
            }
        }

        public void Initialize(IServicePluginHost host)
        {
            // Host must be set before Start, because RunService and the error paths log and update
            // devices through it.
            Host = host;
            host.Register(this);
        }

        public void Start()
        {
            // Checked before the try, so a refused Start leaves a running or starting service as
            // it is.
            if (Status != ServiceStatus.Stopped)
            {
                throw new Exception("Cannot start service, it is not in a stopped state.");
            }

            try
            {
                // Inside the try, so the catch below sets Status back to Stopped and rethrows,
                // passing this message to the caller.
                if (this.monitoringDevices.Count(x => x.IsMonitored) == 0)
                {
                    throw new Exception("There are no devices selected to monitor. Open details of the Simple Monitor service to select which devices to monitor.");
                }

                 // Starting covers the gap until the worker thread sets Running; Stop refuses
                 // during this gap because it requires Running.
                 Status = ServiceStatus.Starting;
                // A foreground thread, since IsBackground keeps its default of false.
                Thread t = new Thread(new ThreadStart(RunService));
                t.Start();
            }
            catch (Exception e)
            {
                Status = ServiceStatus.Stopped;
                throw e;
            }
        }

        public void Stop()
        {
            try
            {
                // Only requests shutdown: it sets Stopping and returns at once, and RunService
                // notices within about a second and then sets Stopped. Unlike Start, a refusal is
                // logged, not thrown.
                if (Status != ServiceStatus.Running)
                {
                    throw new Exception("Cannot stop the service, it is either stopped or in the process of stopping.");
                }

                Status = ServiceStatus.Stopping;
            }
            catch (Exception e)
            {
                Host.Log(Name, e.Message, LogLevel.ERROR);
            }
        }

        public ServiceNetwork GetSettings()
        {
            return settings;
        }

        public void ApplySettings(ServiceNetwork settings)
        {
            // The settings reference is swapped before the device list is rebuilt, so if building
            // fails the new settings stay in place alongside the old device list.
            this.settings = settings;

            try
            {
                lock (monitoringDevices)
                {
                    // Replaces rather than clears the collection so the view rebinds through the
                    // MonitoringDevices change notification. It is filled before it replaces the
                    // old one, so RunService never sees it half filled.
                    var devices = new ObservableCollection<MonitorDevice>();

                    foreach (ServiceDevice d in settings.Devices)
                    {
                        devices.Add(new MonitorDevice(d));
                    }

                    MonitoringDevices = devices;
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown with the plugin name added; only the inner message is
                // kept.
                throw new Exception(String.Format("There was an error loading the service {0}: {1}", Name, e.Message));
            }
        }

        /// <summary>
        /// Sends one ping with the default timeout and counts only Success as reachable. A
        /// PingException yields false, while other exceptions propagate after the Ping is disposed.
        /// </summary>
        public static bool PingHost(string nameOrAddress)
        {
            bool pingable = false;
            Ping pinger = new Ping();
            try
            {
                PingReply reply = pinger.Send(nameOrAddress);
                pingable = reply.Status == IPStatus.Success;
            }
            catch (PingException)
            {
                // Discard PingExceptions and return false;
            }
            finally
            {
                pinger.Dispose();
            }
            return pingable;
        }

        private void RunService()
        {
            try
            {
                // One Ping instance serves every send for the life of this thread.
                Ping pinger = new Ping();
                // Set on the worker thread, so Stop's check sees Running only once the loop is
                // about to begin.
                Status = ServiceStatus.Running;

                while (status == ServiceStatus.Running)
                {
                    List<MonitorDevice> devicesToPing;
                    // The list is copied under the lock so that pinging, which can take seconds
                    // per device, happens without holding it. Devices switched on or off mid-pass
                    // take effect on the next pass.
                    lock (monitoringDevices)
                    {
                        devicesToPing = monitoringDevices.Where(x => x.IsMonitored).ToList();
                    }

                    foreach (var md in devicesToPing)
                    {
                        // Checked per device, so Stop does not wait for a full pass over a long
                        // list.
                        if (status != ServiceStatus.Running)
                        {
                            break;
                        }

                        if (!String.IsNullOrEmpty(md.MonitorIPAddress))
                        {
                            MonitorStatus current = md.Device.Status;

                            bool pingStatus = false;
                            PingReply reply = null;
                            // Pings until a reply is both Success and faster than AllowedDelay, up
                            // to Repeat tries. Example with Repeat 3 and AllowedDelay 1000:
                            // Success in 1200 ms fails, TimedOut fails, Success in 40 ms passes
                            // and breaks, so the device counts as up. If all three fail, reply
                            // holds the third reply for the log message.
                            for (int i = 0; i < md.Repeat; i++)
                            {
                                reply = pinger.Send(md.MonitorIPAddress);
                                pingStatus = pingStatus || ((reply.Status == IPStatus.Success) && (reply.RoundtripTime < md.AllowedDelay));
                                if (pingStatus) break;
                            }

                            // Only a change of state logs and updates the host, so a device that
                            // stays down gives one log entry rather than one per pass. reply is
                            // still null only when Repeat is zero or less.
                            if (!pingStatus && current != MonitorStatus.DOWN)
                            {
                                md.Device.Status = MonitorStatus.DOWN;
                                Host.Log(Name,
                                            String.Format("Device is down: {0}", reply != null ? reply.Status.ToString() : "Unkown"),
                                            LogLevel.INFORMATIONAL, md.ID);
                                Host.UpdateDevice(md.Device);
                            }
                            else if (pingStatus && current != MonitorStatus.UP)
                            {
                                md.Device.Status = MonitorStatus.UP;
                                Host.Log(Name, "Device is up", LogLevel.INFORMATIONAL, md.ID);
                                Host.UpdateDevice(md.Device);
                            }
                        }
                    }

                    // Waits Delay seconds in one-second steps so that a Stop is seen within about
                    // a second. Delay 30 means up to 30 sleeps, and Delay 0 or less starts the
                    // next pass at once. Delay is re-read at each step, so a new value takes
                    // effect during the wait.
                    for (int i = 0; i < this.Delay; i++)
                    {
                        if (status != ServiceStatus.Running)
                        {
                            break;
                        }

                        Thread.Sleep(1000);
                    }
                }

                // On shutdown every device, monitored or not, goes to NOTMONITORING so no stale
                // up/down status remains.
                foreach (var md in monitoringDevices.ToList())
                {
                    md.Device.Status = MonitorStatus.NOTMONITORING;
                    Host.UpdateDevice(md.Device);
                }

                Status = ServiceStatus.Stopped;
            }
            catch (Exception e)
            {
                // Any exception from a send or a host call ends the worker. Unlike a normal stop,
                // device statuses are left as last set.
                Status = ServiceStatus.Stopped;
                Host.Log(Name, e.Message, LogLevel.ERROR);
            }
        }
        #region Public Properties 

        /// <summary>
        /// Seconds between passes, stored on the network settings rather than per device; a missing
        /// or non-numeric value gives 30.
        /// </summary>
        public int Delay
        {
            get 
            {
                int value;
                if (Int32.TryParse(settings.GetAttributeValue(this.Name + ":Delay"), out value) == false)
                {
                    return 30;
                }

                return value;
            }
            set
            {
                settings.SetAttributeValue(this.Name + ":Delay", value.ToString());
                propertyChanged("Delay");
            }
        }

        /// <summary>
        /// Network-level count with a default of 1. RunService uses each device's own Repeat, not
        /// this value.
        /// </summary>
        public int Repeat
        {
            get
            {
                int value;
                if (Int32.TryParse(settings.GetAttributeValue(this.Name + ":Repeat"), out value) == false)
                {
                    return 1;
                }

                return value;
            }
            set
            {
                settings.SetAttributeValue(this.Name + ":Repeat", value.ToString());
                propertyChanged("Repeat");
            }
        }

        /// <summary>
        /// Written from both the caller's thread and the worker thread, so the Status notification
        /// can arrive on either.
        /// </summary>
        public ServiceStatus Status
        { 
            get 
            {
                return this.status;
            }
            set
            {
                this.status = value;
                propertyChanged("Status");
            }
        }

        public MonitorDevice SelectedDevice
        {
            get
            {
                return this.selectedDevice;
            }
            set
            {
                this.selectedDevice = value;
                propertyChanged("SelectedDevice");
            }
        }

        /// <summary>
        /// Replaced as a whole by ApplySettings; the change notification lets bindings pick up the
        /// new instance.
        /// </summary>
        public ObservableCollection<MonitorDevice> MonitoringDevices
        { 
            get
            {
                return monitoringDevices;
            }
            set
            {
                monitoringDevices = value;
                propertyChanged("MonitoringDevices");
            }
        }

        #endregion

        #region IServicePlugin Members

        public Guid ID
        {
            // A new Guid is built on each read, but always from the same string, so every read
            // compares equal.
            get { return new Guid("1A8F4AE7-0B42-40E6-BB81-BB1E67723A89"); }
        }

        public string Name
        {
            get { return PluginName; }
        }

        public string Description
        {
            get { return "Uses ICMP to track the up/down status of devices and displays the status in the main Device tab."; }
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
            get { return 2; }
        }

        public int MinorVersion
        {
            get { return 0; }
        }

        /// <summary>
        /// Starts empty; nothing in this class changes it after construction.
        /// </summary>
        public string StatusMessage
        {
            get
            {
                return statusMessage; 
            }
            set
            {
                statusMessage = value;
                propertyChanged("StatusMessage");
            }
        }

        /// <summary>
        /// Set by Initialize and null until then.
        /// </summary>
        public IServicePluginHost Host
        {
            get;
            set;
        }

        public System.Windows.Controls.UserControl View
        {
            get { return view; }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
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
