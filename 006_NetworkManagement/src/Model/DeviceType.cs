/*
 * Kinds of network device that a diagram shape can carry as its DeviceType.
 */
namespace NetworkManagement.Model
{
    public enum DeviceType { SWITCH, ROUTER, FIREWALL, LINUX, WINDOWS, ACCESSPOINT }
}
