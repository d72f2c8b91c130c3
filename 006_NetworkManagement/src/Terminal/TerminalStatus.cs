/*
 * Prompt states read from device output; when Send sees MORE, it sends a space to fetch the next
 * page.
 */
namespace NetworkManagement.Terminal
{
    public enum TerminalStatus { UNKOWN, NOTCONNECTED, USERNAME, PASSWORD, USERMODE, ENABLEMODE, SHIFTC, CTRLY, SPACE, MORE, CONFIRM, WAIT }
}
