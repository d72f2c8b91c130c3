/*
 * Declares what a service plugin provides: identity, version and tier data, a status and message,
 * its host and view, lifecycle calls, and the exchange of network settings and device updates as
 * ServiceNetwork and ServiceDevice objects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using GhostPluginFramework.WindowsServices;

namespace GhostPluginFramework
{
    public interface IServicePlugin
    {
        Guid ID { get; }
        string Name { get; }
        string Description { get; }
        int PlugInFrameworkVersion { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        int RequiredTier { get; }
        string StatusMessage { get; set; }
        ServiceStatus Status { get; set; }
        IServicePluginHost Host { get; set; }
        UserControl View { get; }

        void Initialize(IServicePluginHost host);
        void Start();
        void Stop();
        /// <summary>
        /// WindowsServiceBase answers its own GetSettings, ApplySettings and GetDeviceUpdates calls
        /// by passing them straight to these members.
        /// </summary>
        ServiceNetwork GetSettings();
        void ApplySettings(ServiceNetwork networkSettings);
        List<ServiceDevice> GetDeviceUpdates();
    }
}
