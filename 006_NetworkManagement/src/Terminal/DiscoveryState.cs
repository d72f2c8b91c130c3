/*
 * Discovery stages: IDLE is the zero default, then queued, in progress, complete or error.
 */
namespace NetworkManagement.Terminal
{
    public enum DiscoveryState { IDLE = 0, QUEUE, INPROGRESS, COMPLETE, ERROR }
}
