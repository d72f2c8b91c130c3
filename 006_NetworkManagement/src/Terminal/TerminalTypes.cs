namespace NetworkManagement.Terminal
{
    /// <summary>
    /// The protocol that last connected to a device, stored in Device.dvcLastSuccessfulTerminalType; 0 is none.
    /// </summary>
    public enum TerminalTypes { SSH = 1, Telnet = 2 }
}
