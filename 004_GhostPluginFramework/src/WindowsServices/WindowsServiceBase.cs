/*
 * Base for a Windows service that hosts one plugin: it answers the WCF contract by passing each
 * call to the static plugin field, and acts as that plugin's host. The constructor reads the
 * application and data folders from the registry, and because they are held in static fields this
 * happens only while they are empty. plugin and logger are static and are not assigned here, so a
 * derived class must set them before any contract call or Log. Most host members are fixed answers
 * or do nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using CommonLib.IO;

namespace GhostPluginFramework.WindowsServices
{
    public abstract class WindowsServiceBase : IWindowsService, IServicePluginHost
    {
        /// <summary>
        /// Static, so every instance of a derived service shares one plugin and one logger.
        /// </summary>
        protected static IServicePlugin plugin;
        protected static FileLogger logger;

        private static string appLocation;
        private static string dataLocation;

        public WindowsServiceBase()
        {
            object key = null;
            // Skipped once the static value is set, so normally only the first construction reads
            // the registry.
            if (string.IsNullOrEmpty(dataLocation))
            {
                // Tries the native registry key and then the Wow6432Node copy that 32-bit installs
                // use on 64-bit Windows; if neither holds the value, the constructor throws and no
                // instance is created.
                key = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\QuataVan\NetVidi", "DataPath", null);
                if (key == null)
                    key = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\QuataVan\NetVidi", "DataPath", null);

                if (key == null)
                { throw new Exception("Unable to find required registry key for NetVidi datapath"); }
            
                dataLocation = key.ToString();
                // One trailing backslash is removed so stored paths end in the folder name: a
                // value ending in "Data\" becomes one ending in "Data".
                if (dataLocation.EndsWith("\\"))
                {
                    dataLocation = dataLocation.Substring(0, dataLocation.Length - 1);
                }
            }

            // The same lookup, fallback, exception and trimming as for the data folder, but for
            // the application folder.
            if (string.IsNullOrEmpty(appLocation))
            {
                key = Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\QuataVan\NetVidi", "Path", null);
                if (key == null)
                    key = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\QuataVan\NetVidi", "Path", null);

                if (key == null)
                { throw new Exception("Unable to find required registry key for NetVidi path"); }
            
                appLocation = key.ToString();
                if (appLocation.EndsWith("\\"))
                {
                    appLocation = appLocation.Substring(0, appLocation.Length - 1);
                }
            }

            // IsRegistered is an instance property, so each new instance sets it again, unlike the
            // shared folders.
            IsRegistered = true;
        }

        #region IWindowsService

        /// <summary>
        /// Each contract method from here passes the call to the shared plugin and returns its
        /// result unchanged.
        /// </summary>
        public ServiceStatus GetStatus()
        {
            return plugin.Status;
        }

        public void Start()
        {
            plugin.Start();
        }

        public void Stop()
        {
            plugin.Stop();
        }

        public ServiceNetwork GetSettings()
        {
            return plugin.GetSettings();
        }

        public void ApplySettings(ServiceNetwork networkSettings)
        {
            plugin.ApplySettings(networkSettings);
        }

        public List<ServiceDevice> GetDeviceUpdates()
        {
            return plugin.GetDeviceUpdates();
        }

        #endregion

        #region IServicePluginHost

        public int MaxDevices
        {
            // The host sets no device limit.
            get { return int.MaxValue; }
        }

        public bool IsRegistered
        {
            get;
            set;
        }

        /// <summary>
        /// The setters write the shared static fields, so a change affects every instance.
        /// </summary>
        public string AppLocation
        {
            get { return appLocation; }
            set { appLocation = value; }
        }

        public string DataLocation
        {
            get { return dataLocation; }
            set { dataLocation = value; }
        }

        public Version AppVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Accepts any plugin without storing it; the plugin field is not set here.
        /// </summary>
        public bool Register(IServicePlugin plugin)
        {
            return true;
        }

        /// <summary>
        /// deviceID is ignored, and the level is passed as its enum name, for example "WARNING";
        /// message goes before plugInName in the logger call.
        /// </summary>
        public void Log(string plugInName, string message, LogLevel level, Guid? deviceID = null)
        {
            logger.Log(message, plugInName, level.ToString());
        }

        /// <summary>
        /// NotifyUser and OpenHelp do nothing in this host.
        /// </summary>
        public void NotifyUser(string message, LogLevel level)
        {
        }

        public void OpenHelp(string HelpTitle)
        {
        }

        /// <summary>
        /// UpdateDevice and UpdateNetwork change nothing and always report false.
        /// </summary>
        public bool UpdateDevice(ServiceDevice device)
        {
            return false;
        }

        public bool UpdateNetwork(string name, string value)
        {
            return false;
        }

        #endregion
    }
}
