/*
 * Opens a terminal session to a device by trying SSH and Telnet in turn, then forwards commands
 * and status to whichever connection opened. The protocol that last worked, stored on the device
 * in dvcLastSuccessfulTerminalType, is tried first, and that field is updated whenever a
 * connection opens. Each attempt builds a new SSHTerminal or TelnetTerminal with the same
 * commander. Connect must succeed before Send, or Send throws.
 */
using System;
using System.Text;
namespace NetworkManagement.Terminal
{
    public class AutoTerminal : TerminalBase, ITerminal
    {
        /// <summary>
        /// Null until Connect succeeds, and reset to null at the start of each Connect.
        /// </summary>
        private ITerminal underlyingTerminalConnection;

        public AutoTerminal(ITerminalCommander commander) : base(commander)
        {
            terminalCommander = commander;
        }

        public override void Connect(Device device)
        {
            StringBuilder errorstring = new StringBuilder();

            this.CurrentDevice = device;

            //connect sets this up based on availability, after closing any earlier connection.
            Disconnect();
            // Cleared after Disconnect so that a failed reconnect leaves no earlier session in
            // place and Send reports no connection.
            underlyingTerminalConnection = null;

            // Any stored value other than Telnet, including SSH or one never set, tries SSH first.
            // Example: last type Telnet with both protocols allowed tries Telnet, and tries SSH
            // only if Telnet threw.
            if (device.dvcLastSuccessfulTerminalType != (int)TerminalTypes.Telnet)
            {
                try
                {
                    if (device.dvcConnectSSH)
                    {
                        underlyingTerminalConnection = TrySSH();
                        // Recorded only when TrySSH returns, because a failed connect throws
                        // before this line.
                        device.dvcLastSuccessfulTerminalType = (int)TerminalTypes.SSH;
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine(ex.Message);
                }

                try
                {
                    // Telnet is the fallback only when SSH was disabled or threw.
                    if ((underlyingTerminalConnection == null) && (device.dvcConnectTelnet))
                    {
                        underlyingTerminalConnection = TryTelnet();
                        device.dvcLastSuccessfulTerminalType = (int)TerminalTypes.Telnet;
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine(ex.Message);
                }
            }
            else
            {
                try
                {
                    if (device.dvcConnectTelnet)
                    {
                        underlyingTerminalConnection = TryTelnet();
                        device.dvcLastSuccessfulTerminalType = (int)TerminalTypes.Telnet;
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine(ex.Message);
                }

                try
                {
                    if ((underlyingTerminalConnection == null) && (device.dvcConnectSSH))
                    {
                        underlyingTerminalConnection = TrySSH();
                        device.dvcLastSuccessfulTerminalType = (int)TerminalTypes.SSH;
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine(ex.Message);
                }
            }

            // Both attempts failed or both protocols are disabled; the message holds each
            // attempt's error on its own line.
            if (underlyingTerminalConnection == null)
                throw new Exception(errorstring.ToString());
        }

        public override void Disconnect()
        {
            if (underlyingTerminalConnection != null)
                underlyingTerminalConnection.Disconnect();
        }

        public override string Send(string command)
        {
            if (underlyingTerminalConnection == null)
                throw new Exception(Global.GetErrorMessage("nm1026")); //no underlying terminal connection.

            return underlyingTerminalConnection.Send(command);
        }

        /// <summary>
        /// Connects to currentdevice from the base class; a connect failure propagates to the
        /// matching catch in Connect.
        /// </summary>
        private SSHTerminal TrySSH()
        {
            SSHTerminal sshterm = new SSHTerminal(terminalCommander);
            sshterm.Connect(currentdevice);

            return sshterm;
        }

        private TelnetTerminal TryTelnet()
        {
            TelnetTerminal telterm = new TelnetTerminal(terminalCommander);
            telterm.Connect(currentdevice);

            return telterm;
        }

        #region ITerminal Members

        public TerminalStatus Status
        {
            get
            {
                if (underlyingTerminalConnection != null)
                    return underlyingTerminalConnection.Status;

                return TerminalStatus.NOTCONNECTED;
            }
            set
            {
                // Setting the status with no connection does nothing and raises no change notice.
                if (underlyingTerminalConnection != null)
                {
                    underlyingTerminalConnection.Status = value;
                    propertyChanged("Status");
                }
            }
        }

        #endregion
    }
}
