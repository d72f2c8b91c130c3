/*
 * Telnet command bytes; IAC (255) starts a sequence, and a doubled IAC stands for a literal 255.
 */
namespace NetworkManagement.Terminal
{
    public enum Verbs { WILL = 251, WONT = 252, DO = 253, DONT = 254, IAC = 255 }
}
