/*
 * Gives service plugins a shared base. Subclasses fill the protected fields and implement Start,
 * Stop, ApplySettings and GetSettings. The base exposes those fields as mostly read-only
 * properties and raises PropertyChanged when Host, Status or StatusMessage are set. Initialize
 * must run first to attach the plugin to its host. GetDeviceUpdates then pulls the devices with
 * pending changes out of the protected settings field.
 */
namespace GhostPluginFramework {
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using GhostPluginFramework.WindowsServices;
    using System.Linq;

    public abstract class PlugInBase : IServicePlugin, INotifyPropertyChanged
    {
        #region Inherited Members from IServicePlugin
        /// <summary>
        /// Starts at 3 and is only read through PlugInFrameworkVersion; because it is protected, a
        /// subclass may overwrite it.
        /// </summary>
        protected int plugInFrameworkVersion = 3;
        #endregion

        protected string description;
        protected string name;
        protected Guid id;
        protected IServicePluginHost host;
        protected UserControl view;

        protected int majorversion;
        protected int minorversion;
        protected ServiceStatus status;
        protected string statusMessage;
        protected int requiredTier;

        /// <summary>
        /// Stays null until a subclass assigns it, and GetDeviceUpdates treats null as having no
        /// devices.
        /// </summary>
        protected ServiceNetwork settings;


        protected PlugInBase()
        {
        }

        public abstract void Start();

        public abstract void Stop();

        public abstract void ApplySettings(ServiceNetwork settings);

        public abstract ServiceNetwork GetSettings();


        #region Properties
        
        public string Description
        {
            get { return this.description; }
           
        }	
		
		public IServicePluginHost Host
		{
			get {return this.host;}
			set
			{
				this.host = value;
				propertyChanged("Host");
			}
		}
		
		public Guid ID
		{
			get { return this.id; }
			

		}
		
		public int MajorVersion
		{
			get { return this.majorversion; }
		}
		
		public int MinorVersion
		{
			get { return this.minorversion; }
		}
		
		public string Name
		{
			get {return this.name;}

		}
		
		public UserControl View
		{
			get {return this.view;}

		}
        
        public ServiceStatus Status
        {
            get {return this.status;}
            set
            {
                this.status = value;
				this.propertyChanged("Status");
            }
        }
		
		public string StatusMessage
		{
			get { return statusMessage; }
			set
			{
				statusMessage = value;
				this.propertyChanged("StatusMessage");
			}
		}
        
        public int PlugInFrameworkVersion
        {
            get {return this.plugInFrameworkVersion;}
        }
        public int RequiredTier
        {
            get { return this.requiredTier; }
        }
        #endregion
        #region PlugIn Interface methods
        /// <summary>
        /// Goes through the Host setter rather than the field, so listeners get a Host notification
        /// before the plugin registers itself with the host.
        /// </summary>
        public virtual void Initialize(IServicePluginHost host)
        {
            this.Host = host;
            host.Register(this);
        }

        public List<ServiceDevice> GetDeviceUpdates()
        {
            if (settings != null)
            {
                // ToList builds the filtered list before ClearPendingChanges runs, so the result
                // holds the devices that were pending at this moment. For example, with three
                // devices of which one is pending, the result has one entry.
                List<ServiceDevice> updatedDevices = settings.Devices.Where(x => x.ChangesPending == true).ToList();
                settings.ClearPendingChanges();
                return updatedDevices;
            }
            else
                return new List<ServiceDevice>();
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this plugin as the sender, and does nothing when no handler
        /// is subscribed.
        /// </summary>
        protected void propertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged((object)this, new PropertyChangedEventArgs(name));
        }
    }
}
