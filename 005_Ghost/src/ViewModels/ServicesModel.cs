/*
 * Drives the service-plugin screen: it starts, stops, reloads and configures the plugins listed in
 * ApplicationModel.Services. Each plugin is tied to a persisted service record in the selected
 * network whose svcPlugInID equals the plugin's ID. That record keeps the plugin's settings and
 * its svcIsRunning flag, and each change is saved with Save(false). LoadServicePlugIns creates any
 * missing record, applies the stored settings and restarts plugins that were running.
 * SaveServicePlugin needs such a record to exist, so it depends on LoadServicePlugIns having run
 * first. StatusMessage shows the number of plugins that are currently Running.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using CommonLib;
using System.Linq;
using GhostPluginFramework;
using GhostPluginFramework.WindowsServices;
using Ghost.Dialogs;
using NetworkManagement;
using System.Windows.Controls;
using Ghost.Views;

namespace Ghost.ViewModels
{
    public class ServicesModel : CommonLib.ViewModels.ISubViewModel, INotifyPropertyChanged
    {
        #region vars
        private UserControl view;
        private string name;
        private ApplicationModel mainmodel;
        private string statusmessage;
        #endregion
        #region Properties
        public ApplicationModel MainModel
        {
            get
            {
                return mainmodel;
            }
        }

        public string StatusMessage
        {
            get { return statusmessage; }
            set
            {
                statusmessage = value;
                propertyChanged("StatusMessage");
            }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                this.name = value;
                this.propertyChanged("Name");
            }
        }

        public UserControl View
        {
            get { return this.view; }
            set
            {
                this.view = value;
                this.propertyChanged("View");
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ServicesModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public ServicesModel(ApplicationModel model)
        {
            this.mainmodel = model;

            this.view = new Ghost.Views.ServicesListView();
            this.view.DataContext = this;

            // This is the starting text before any plugin has been counted; every later value
            // comes from counting Running plugins.
            this.statusmessage = "0 Running";
        }
        #endregion
        #region Methods

        public void ViewPluginDetails()
        {
            try
            {
                if (mainmodel.SelectedService == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1043"));

                // The plugin's own view is hosted in the dialog. A view that already has a parent
                // is still shown elsewhere, and a WPF element cannot sit in two windows.
                if (mainmodel.SelectedService.View.Parent != null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1044"));

                NoneCancelDialogWindow serviceWindow = new NoneCancelDialogWindow(mainmodel.SelectedService.View,
                    mainmodel.SelectedService.Name);

                serviceWindow.Width = 700;
                serviceWindow.Height = 600;

                // The plugin is captured now so the Closed handler saves this plugin even if the
                // selection changes while the window is open.
                var plugin = mainmodel.SelectedService;
                serviceWindow.Closed +=
                    (param0, param1) => { this.SaveServicePlugin(plugin); };

                serviceWindow.Show();
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Starts the plugin.
        /// </summary>
        public void StartPlugin()
        {
            try
            {
                if (this.mainmodel.SelectedService == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1043"));

                this.mainmodel.Log(this.mainmodel.SelectedService.Name, "Starting Service", GhostPluginFramework.LogLevel.INFORMATIONAL);
                // The plugin is started before its record is marked running, so a failed Start
                // throws to the catch and leaves the stored flag unchanged.
                this.mainmodel.SelectedService.Start();

                // The running flag is stored on the network's record so LoadServicePlugIns can
                // restart the plugin later; without a record, the plugin runs but nothing is
                // saved.
                var service =
                    this.mainmodel.SelectedNetwork.Services.FirstOrDefault(
                        x => x.svcPlugInID == mainmodel.SelectedService.ID);

                if (service != null)
                {
                    service.svcIsRunning = true;
                    mainmodel.Save(false);
                }

                // Only plugins whose status is Running count in this total.
                this.StatusMessage = string.Format("{0} Running", this.mainmodel.Services.Count(x => x.Status == ServiceStatus.Running));
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Stops the plugin.
        /// </summary>
        public void StopPlugin()
        {
            try
            {
                if (this.mainmodel.SelectedService == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1043"));

                this.mainmodel.Log(this.mainmodel.SelectedService.Name, "Stopping Service", GhostPluginFramework.LogLevel.INFORMATIONAL);
                // The record is marked stopped only after Stop succeeds, so a later load will not
                // restart the plugin.
                this.mainmodel.SelectedService.Stop();

                var service =
                    this.mainmodel.SelectedNetwork.Services.FirstOrDefault(
                        x => x.svcPlugInID == mainmodel.SelectedService.ID);

                if (service != null)
                {
                    service.svcIsRunning = false;
                    mainmodel.Save(false);
                }
                this.StatusMessage = string.Format("{0} Running", this.mainmodel.Services.Count(x => x.Status == ServiceStatus.Running));
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Reloads the plugin.
        /// </summary>
        public void ReloadPlugin()
        {
            try
            {
                // A network is required here because the settings are rebuilt from it; the same
                // message code is used whichever of the two is missing.
                if (mainmodel.SelectedService == null || this.mainmodel.SelectedNetwork == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1043"));

                this.mainmodel.Log(this.mainmodel.SelectedService.Name, "Reloading Service", GhostPluginFramework.LogLevel.INFORMATIONAL);

                // The plugin's settings are rebuilt by name from the selected network and pushed
                // into the running plugin.
                var network = ServiceNetwork.CreateServiceNetwork(mainmodel.SelectedNetwork,
                    mainmodel.SelectedService.Name);

                this.mainmodel.SelectedService.ApplySettings(network);
                this.StatusMessage = string.Format("{0} Running", this.mainmodel.Services.Count(x => x.Status == ServiceStatus.Running));
            }
            catch (Exception ex)
            {
                this.mainmodel.Log(ex);
            }
        }

        /// <summary>
        /// Loads the service plug ins.
        /// </summary>
        public void LoadServicePlugIns()
        {
            // With no network or plugin list, this returns silently with nothing logged.
            if (this.mainmodel.SelectedNetwork == null || this.mainmodel.Services == null)
                return;

            foreach (var pi in this.mainmodel.Services)
            {
                // Each plugin has its own try, so one failing plugin is logged under its name and
                // the rest still load.
                try
                {
                    var pluginService =
                        this.mainmodel.SelectedNetwork.Services.FirstOrDefault(x => x.svcPlugInID == pi.ID);
                    if (pluginService == null)
                    {
                        // A plugin with no record gets a new one, stored as not running and with
                        // empty settings, which is saved at once so later saves can find it.
                        pluginService = NetworkManagement.Service.CreateService(Guid.NewGuid(), pi.Name,
                            this.mainmodel.SelectedNetwork.encID,
                            pi.ID, false);
                        this.mainmodel.SelectedNetwork.Services.Add(pluginService);
                        pluginService.svcSettings = "";
                        mainmodel.Save(false);

                    }

                    var networkSvc = ServiceNetwork.CreateServiceNetwork(mainmodel.SelectedNetwork, pi.Name);
                    // Stored settings are applied before any restart, so the plugin starts with
                    // its saved configuration.
                    pi.ApplySettings(networkSvc);

                    // Only a plugin marked running and currently Stopped is started; a plugin
                    // already running is left alone.
                    if (pluginService.svcIsRunning && pi.Status == ServiceStatus.Stopped)
                    {
                        pi.Start();
                    }

                }
                catch (Exception ex)
                {
                    this.mainmodel.Log(pi.Name, ApplicationModel.GetErrorMessage("nv1045", ex.Message), GhostPluginFramework.LogLevel.ERROR);
                }
            }
        }

        /// <summary>
        /// Saves the service plugin, the selected one unless another is given.
        /// </summary>
        public void SaveServicePlugin(IServicePlugin plugin = null)
        {
            try
            {
                // When no plugin is passed, as in a command from the UI, the current selection is
                // saved.
                plugin = plugin ?? mainmodel.SelectedService;
                if (plugin == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1043"));

                if (mainmodel.SelectedNetwork == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1015"));

                var pluginService =
                       this.mainmodel.SelectedNetwork.Services.FirstOrDefault(
                           x => x.svcPlugInID == plugin.ID);
                // This method never creates a record; a plugin with no record fails with a logged
                // error.
                if (pluginService == null)
                    throw new Exception(ApplicationModel.GetErrorMessage("nv1046"));

                // The plugin's current settings are copied back into the selected network and then
                // saved.
                var networkSvc = plugin.GetSettings();
                ServiceNetwork.ApplyChanges(networkSvc, mainmodel.SelectedNetwork);
                mainmodel.Save(false);
            }
            catch (Exception ex)
            {
                mainmodel.Log(ex);
            }
        }

        #endregion
        #region Events

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is raised only when a handler is attached.
        /// </summary>
        private void propertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
