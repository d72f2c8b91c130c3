using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NetworkManagement.Terminal
{
    /// <summary>
    /// Telnet Terminal
    /// Takes a device to connect to, and allows you to send commands and rerieve responses
    /// Based on RFC 1123 - http://www.faqs.org/rfcs/rfc1123.html
    /// </summary>
    public class TelnetTerminal : TerminalBase, ITerminal
    {
        #region constructors
        int connectionTimeout;
        Socket socketConnection;

        /// <summary>
        /// Timeout defaults to 30000 ms, and Connect copies it to the socket's send and receive
        /// timeouts.
        /// </summary>
        public TelnetTerminal(ITerminalCommander commander) : base(commander) {
            terminalCommander = commander;
            Timeout = 30000;
        }

        #endregion
        #region public methods
        /// <summary>
        /// connect to the device...
        /// </summary>
        /// <param name="device"></param>
        public override void Connect(Device device) {
            try {
                CurrentDevice = device;
                Status = TerminalStatus.NOTCONNECTED;

                // Port 23 is the standard Telnet port. dvcIPAddress must be a literal IP address,
                // since IPAddress.Parse does no name lookup and throws on a host name.
                EndPoint end = new IPEndPoint(System.Net.IPAddress.Parse(device.dvcIPAddress), 23);
                socketConnection = new Socket(end.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socketConnection.SendTimeout = this.Timeout;
                socketConnection.ReceiveTimeout = this.Timeout;
                socketConnection.Connect(end);

                if (!socketConnection.Connected) {
                    throw new Exception(Global.GetErrorMessage("nm1055"));
                }

                // An empty command sends nothing but still runs the read loop, so the greeting or
                // login prompt is collected and Status is set from it.
                Send(""); // wakes device up and gets a prompt...
            }
            catch (Exception ex) {
                // Any failure closes the socket before rethrowing, so no half-open connection is
                // left behind.
                this.Disconnect();
                throw new Exception(Global.GetErrorMessage("nm1056", ex.Message), ex);
            }
        }
        /// <summary>
        /// disconnet from the device...
        /// </summary>
        public override void Disconnect() {
            // Skips a socket that was never created. Shutdown, for a connected socket, comes before
            // Close so both directions are ended in order; Close also frees one that never connected.
            if (socketConnection != null) {
                if (socketConnection.Connected)
                    socketConnection.Shutdown(SocketShutdown.Both);
                socketConnection.Close();
            }
        }
        /// <summary>
        /// Takes a command, sends it to the device, and returns what the device has to say about it...
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public override string Send(string command) {
            if (!String.IsNullOrEmpty(command)) {
                command = command.TrimEnd(new char[] { '\u000D', '\u000A', '\u00F9' });
                // Telnet ends each line with CR LF.
                command += "\r\n";
                byte[] commandByteArray = Encoding.ASCII.GetBytes(command.Replace("\0xFF", "\0xFF\0xFF"));
                socketConnection.Send(commandByteArray, commandByteArray.Length, SocketFlags.None);
            }

            StringBuilder newOutputReceived = new StringBuilder();
            int received;
            do { // if we get anything back, keep it... Telnet is a bytestream...
                //this has to remain within this loop
                byte[] incomingBytes = new byte[1];
                try {
                    Console.WriteLine(socketConnection.ReceiveBufferSize);
                    received = socketConnection.Receive(incomingBytes, incomingBytes.Length, SocketFlags.None);
                }
                catch {
                    received = 0;
                }

                int op = incomingBytes[0];
                switch (op) {
                    //timeout, does nothing
                    case -1:
                        break;
                    //command sequence
                    case (int)Verbs.IAC:
                        // IAC is always followed by a verb byte. IAC IAC stands for a literal data
                        // byte 255.
                        socketConnection.Receive(incomingBytes, incomingBytes.Length, SocketFlags.None);
                        int verb = incomingBytes[0];
                        switch (verb) {
                            case -1:
                                break;
                            case (int)Verbs.IAC:
                                newOutputReceived.Append((char)verb);
                                break;
                            case (int)Verbs.WILL:
                            case (int)Verbs.WONT:
                            case (int)Verbs.DO:
                            case (int)Verbs.DONT:
                                // WILL, WONT, DO and DONT carry one more byte, the option code.
                                socketConnection.Receive(incomingBytes, incomingBytes.Length, SocketFlags.None);
                                int param = incomingBytes[0];
                                if (param == -1)
                                    break;
                                // The reply is three bytes: IAC, the answering verb, then the
                                // option. They are sent one at a time, reusing the buffer.
                                incomingBytes[0] = (byte)Verbs.IAC;
                                socketConnection.Send(incomingBytes, incomingBytes.Length, SocketFlags.None);
                                // Only Suppress Go Ahead is accepted: DO gets WILL, and any other
                                // verb gets DO.
                                if (param == (int)Options.SGA) {
                                    incomingBytes[0] = verb == (int)Verbs.DO ? (byte)Verbs.WILL : (byte)Verbs.DO;
                                    socketConnection.Send(incomingBytes, incomingBytes.Length, SocketFlags.None);
                                    Thread.Sleep(500);
                                }
                                else {
                                    // Every other option is refused: DO gets WONT, and any other
                                    // verb gets DONT.
                                    incomingBytes[0] = verb == (int)Verbs.DO ? (byte)Verbs.WONT : (byte)Verbs.DONT;
                                    socketConnection.Send(incomingBytes, incomingBytes.Length, SocketFlags.None);
                                    Thread.Sleep(500);
                                }
                                incomingBytes[0] = (byte)param;
                                socketConnection.Send(incomingBytes, incomingBytes.Length, SocketFlags.None);
                                Thread.Sleep(500);
                                break;
                        }
                        break;
                    default:
                        newOutputReceived.Append((char)incomingBytes[0]);
                        break;
                }

                // When nothing is waiting, it pauses before deciding the reply is over. That is 10
                // x 100 ms = 1 s normally, or 300 x 100 ms = 30 s while no known prompt has been
                // seen yet, so slow devices can finish.
                if (socketConnection.Available == 0) {
                    int waitCycles = 10; // gives enough time for timeout to be called.  
                    //PC to PC throws a timeout back in just a few seconds...

                    if ((int)CurrentDevice.GetPrompt(terminalCommander.Commanding, terminalCommander.Vendors, newOutputReceived.ToString()) == (int)TerminalStatus.UNKOWN) {
                        waitCycles = 300;
                    }

                    for (int counter = 0; counter < waitCycles; counter++) {
                        Thread.Sleep(100);
                        if (socketConnection.Available > 0) break; //we got something...  Yea!
                    }
                }
            }
            while (received > 0 && socketConnection.Connected && socketConnection.Available > 0);

            // The prompt is matched on filtered text so screen-control codes don't hide it.
            Status = CurrentDevice.GetPrompt(terminalCommander.Commanding, terminalCommander.Vendors, FilterOutput(newOutputReceived.ToString()));
            // A pager prompt is answered with a space, and the next page is appended by recursion
            // until Status is no longer MORE.
            if (Status == TerminalStatus.MORE) {
                newOutputReceived.AppendLine(Send(" "));
            }

            return FilterOutput(newOutputReceived.ToString());
        }
        #endregion
        #region Helper Functions
        /// <summary>
        /// Removes Ansi escape sequences
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string FilterOutput(string value) {

            //removes all ANSI escape sequences...  only does CSI (\x1B[XXXX) sequences - we can add OSC if needed...
            value = System.Text.RegularExpressions.Regex.Replace(value, @"\[\??\d{1,3}[;KHJlm]{0,1}(\d{1,3}[HKml])?", "");
            // The pattern matches from the '[' onward, so the ESC byte before it stays in the
            // text. For example, "[2J" and "[0;32m" are removed.
            return value;
        }
        #endregion
    }
}
