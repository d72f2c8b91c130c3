using System.Configuration;

namespace Ghost.Properties
{
    /// <summary>
    /// Application settings; each can be changed in the application's .config file and otherwise
    /// has the default given here.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The help index; {0} is the installation folder.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue(@"{0}\Help\help.xml")]
        public string HelpFilename
        {
            get { return (string)this["HelpFilename"]; }
        }

        /// <summary>
        /// The activation server. The default is a port of this machine where nothing answers, so
        /// online activation is refused.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:9")]
        public string RegistrationSite
        {
            get { return (string)this["RegistrationSite"]; }
        }

        /// <summary>
        /// True: minimising hides the window in the tray and closing exits. False: closing hides it.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("False")]
        public bool MinimizeToSysTray
        {
            get { return (bool)this["MinimizeToSysTray"]; }
        }
    }
}
