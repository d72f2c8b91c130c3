/*
 * Monitoring states a device or line may show; NOTMONITORING is the zero default.
 */
namespace NetworkManagement.Model
{
    public enum MonitorStatus { NOTMONITORING, UP, DOWN, WARNING, INFORMATION }
}
