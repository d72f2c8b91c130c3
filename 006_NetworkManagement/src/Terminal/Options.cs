/*
 * Telnet option numbers; TelnetTerminal accepts only SGA (3) and refuses every other option.
 */
namespace NetworkManagement.Terminal
{
    public enum Options { SGA = 3 }
}
