/*
 * Result of checking a device image: NOT_SCANNED, VALIDATED, UNKOWN or KNOWN_BAD.
 */
namespace NetworkManagement.Terminal
{
    public enum MalImageState { NOT_SCANNED, VALIDATED, UNKOWN, KNOWN_BAD }
}
