/*
 * Enumerations for a plugin's service lifecycle, the severity of log entries and a device's
 * monitoring state.
 */
namespace GhostPluginFramework
{
    public enum ServiceStatus
    {
        Stopped = 0,
        Running = 1,
        Stopping = 2,
        Starting = 3
    }

    public enum LogLevel
    {
        INFORMATIONAL,
        WARNING,
        ERROR
    }

    /// <summary>
    /// ServiceDevice converts between this and the network library's MonitorStatus by numeric cast,
    /// so these numbers carry the meaning.
    /// </summary>
    public enum MonitorStatus
    {
        NOTMONITORING = 0,
        UP = 1,
        DOWN = 2,
        WARNING = 3,
        INFORMATION = 4
    }
}
