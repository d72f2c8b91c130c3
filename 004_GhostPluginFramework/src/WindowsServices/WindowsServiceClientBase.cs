/*
 * Gives polling service plugins a shared base. Identity and version data come in through the
 * constructor, while subclasses supply Status, StatusMessage, settings and GetDeviceUpdates. Start
 * launches a separate polling thread that, as long as Status reports Running, pushes each updated
 * device to the host and then sleeps refreshInterval milliseconds. Initialize has to be called
 * first so the thread has a host to push to; without a host the loop only sleeps. Each Start
 * begins a new numbered round, which retires any thread left from an earlier round.
 */
namespace GhostPluginFramework.WindowsServices {
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using System.Threading;

    public abstract class WindowsServiceClientBase: IServicePlugin, INotifyPropertyChanged
    {
        protected IServicePluginHost host;
        protected UserControl view;
        protected int refreshInterval;
        protected Guid id;
        protected string name;
        protected string description;
        protected int major;
        protected int minor;
        protected int requiredTier;
        // Counts polling threads started; an older thread ends once a newer one has started.
        private volatile int refreshRound;

        public WindowsServiceClientBase(Guid id, string name, string description, int major,
                                                                int minor, int requiredTier)
        {
            // Waits thirty seconds between polls, which is also the longest a retired thread can
            // keep sleeping before it notices and exits.
            this.refreshInterval = 30000;
            this.id = id;
            this.name = name;
            this.description = description;
            this.major = major;
            this.minor = minor;
            this.requiredTier = requiredTier;

        }

        public Guid ID
        {
            get { return this.id; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public string Description
        {
            get { return this.description; }
        }

        public int PlugInFrameworkVersion
        {
            get { return 3; }
        }

        public int MajorVersion
        {
            get { return this.major; }
        }

        public int MinorVersion
        {
            get { return this.minor; }
        }

        public int RequiredTier
        {
            get { return this.requiredTier; }
        }

        public IServicePluginHost Host
        {
            get { return this.host; }
            set 
            { 
                this.host = value;
                propertyChanged("Host");
            }
        }

        public UserControl View
        {
            get { return view;}
        }


        //Component management / State
        public abstract string StatusMessage
        {
            get;
            set;
        }

        public abstract ServiceStatus Status
        {
            get;
            set;
        }

        //Methods
        public void Initialize(IServicePluginHost host)
        {
            // Writes the field directly, so unlike the Host setter no Host notification is raised
            // here.
            this.host = host;
            host.Register(this);
        }

        public virtual void Start()
        {
            // The new thread checks Status as soon as it runs. If Status is not Running by then,
            // the loop exits at once and only the closing Status notification is raised.
            ContinousRefresh();
            propertyChanged("Status");
        }

        public virtual void Stop()
        {
            // Only raises a notification. The polling thread stops once Status no longer returns
            // Running, which is left to the subclass, and it notices only after its current sleep.
            propertyChanged("Status");
        }

        public abstract ServiceNetwork GetSettings();

        public abstract void ApplySettings(ServiceNetwork networkSettings);

        public abstract List<ServiceDevice> GetDeviceUpdates();
        
        protected void ContinousRefresh()
        {
            // For example, a second Start raises the counter from 1 to 2. The first thread, which
            // captured 1, then fails the round check after its sleep and exits.
            int round = ++this.refreshRound;
            Thread devicePublishingThread = new Thread(() =>
                {
                    while (Status == ServiceStatus.Running && round == this.refreshRound)
                    {
                        if (this.host != null)
                        {
                            List<ServiceDevice> deviceUpdates = GetDeviceUpdates();

                            foreach (ServiceDevice device in deviceUpdates)
                                host.UpdateDevice(device);
                        }

                        Thread.Sleep(refreshInterval);
                    }

                    // Raised when the loop ends, whether Status changed or a newer round started.
                    this.propertyChanged("Status");
                });

            devicePublishingThread.Start();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void propertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
    
}
