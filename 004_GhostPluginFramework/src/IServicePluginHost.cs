/*
 * Declares what a host offers a plugin: a device limit, a registration flag, application and data
 * folders, a version, logging, user notices, help, and reporting device or network changes.
 */
using System;
using GhostPluginFramework.WindowsServices;

namespace GhostPluginFramework
{
    public interface IServicePluginHost
    {
        int MaxDevices { get; }
        bool IsRegistered { get; set; }
        string AppLocation { get; set; }
        string DataLocation { get; set; }
        Version AppVersion { get; set; }
        bool Register(IServicePlugin plugin);
        /// <summary>
        /// Callers that call through this interface may omit level and deviceID, which then default
        /// to INFORMATIONAL and null.
        /// </summary>
        void Log(string plugInName, string message, LogLevel level = LogLevel.INFORMATIONAL, Guid? deviceID = null);
        void NotifyUser(string message, LogLevel level);
        void OpenHelp(string HelpTitle);
        bool UpdateDevice(ServiceDevice device);
        bool UpdateNetwork(string name, string value);
    }
}
