using SBSimpleSSH;
using System;
using System.Linq;
using System.Text;
using SBUtils;
using SBSSHCommon;
using SBStringList;
using SBSSHKeyStorage;
using System.Text.RegularExpressions;

namespace NetworkManagement.Terminal
{
    public class SSHTerminal : TerminalBase, ITerminal
    {
        private TElSimpleSSHClient client;

        public SSHTerminal(ITerminalCommander commander): base(commander) 
        {
            terminalCommander = commander;
            // 3000 * 60 = 180,000. This value is the socket timeout and the first wait for output
            // in Send.
            this.Timeout = 3000 * 60;
            __Global.SetLicenseKey("YOUR_SECUREBLACKBOX_LICENSE_KEY");
        }

        /// <summary>
        /// Connects and authenticates the current client up an SSH Server.
        /// </summary>
        public override void Connect(Device device)
        {
            try
            {
                CurrentDevice = device;
                // Status is set before any check, so a failed connect leaves NOTCONNECTED.
                this.Status = TerminalStatus.NOTCONNECTED;
                var credential = device.GetUserLogin();
                
                // verify device is correctly initialized.
                if (string.IsNullOrEmpty(device.dvcIPAddress))
                {
                    throw new Exception(Global.GetErrorMessage("nm1046"));   // Device IP address is missing.                    
                }

                // verify device has a user login credential associated with it.
                if (credential == null)
                {
                    // check if there are any user login credentials.
                    if (device.DeviceCredentials.Any(x => x.Credential.crdTypeID == CredentialType.GetCredentialTypeID(CredentialUse.AAA)))
                    {
                        // Reached when the device has AAA credentials but GetUserLogin returned
                        // none. nm1009 below means no AAA credential exists at all.
                        throw new Exception(Global.GetErrorMessage("nm1038"));  // There are no credentials configured matching the username format for AAA login credentials on the device.                        
                    }
                    else
                    {
                        throw new Exception(Global.GetErrorMessage("nm1009"));  // The device is missing the AAA credentail type.                        
                    }
                }

                this.client = new TElSimpleSSHClient();
                // Defaults must come before the connection fields, since SetDefaults blanks
                // Address, Username and Password.
                this.client.SetDefaults(this.Timeout);
                
                // Connect to the SSH server.
                this.client.Address = device.dvcIPAddress;
                this.client.Username = credential.Credential.crdUsername;
                this.client.Password = credential.Credential.crdPassword;
                // Handlers are attached before Open so that authentication and key events raised
                // during Open are handled.
                this.client.OnAuthenticationFailed += client_OnAuthenticationFailed;
                this.client.OnKeyValidate += client_OnKeyValidate;
                this.client.OnAuthenticationKeyboard += client_OnAuthenticationKeyboard;                
                this.client.OnCloseConnection += client_OnCloseConnection;
                this.client.OnAuthenticationSuccess += client_OnAuthenticationSuccess;
                this.client.OnError += client_OnError;
                this.client.Open();

                // Peform a blank query to reset device status.
                this.Send(null);

                // The blank Send above reads the login banner and first prompt and sets Status.
                // The attempt is recorded as successful only after it returns.
                credential.UpdateAttempt(true);
            }
            catch (Exception ex)
            {
                Disconnect();
                // Disconnect runs first so a half-open client is closed. ErrorCodeMessage swaps
                // known socket error numbers in the message for mapped text.
                throw new Exception(Global.GetErrorMessage("nm1047", ErrorCodeMessage(ex.Message)), ex);
            }
        }

        /// <summary>
        /// Closes the active terminal session.
        /// </summary>
        public override void Disconnect()
        {
            // Handles a client that was never created or is already closed.
            if (this.client != null && this.client.Active)
            {
                this.client.Close();
            }
            this.Status = TerminalStatus.NOTCONNECTED;
        }

        /// <summary>
        /// Executes a command on the remote device and returns the output.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        public override string Send(string command)
        {
            // Log what was attempted.
            if (this.EnableDeviceLogging && !string.IsNullOrEmpty(command))
            {
                // Only non-empty commands are logged, so the blank Send after Open is silent.
                terminalCommander.Log(currentdevice, string.Format("Executing: {0}", command));
            }

            int bytesRead;
            int extBytes;
            // Each receive takes up to 0xff00 = 65,280 bytes. The buffers are reused for every
            // block.
            var buffer = new byte[0xff00];
            var extendedData = new byte[0xff00];
            if (!string.IsNullOrEmpty(command))
            {
                // Havn't tested with passwords, so if a command doesn't have a /n at the end
                // add one to activate the command.
                if (!command.EndsWith("\n") && !command.EndsWith("\x19"))
                {
                    command += ("\n");
                }
                
                var data = Encoding.UTF8.GetBytes(command);
                this.client.SendData(data, data.Length);
            }

            var results = new StringBuilder();            
            // The first wait uses the full Timeout. If no data arrives in that time, nm1048 is
            // thrown.
            if (this.client.CanReceive(this.Timeout))
            {
                // === SBSimpleSSH BEGIN ===
                // To make the application more responsive, set timeout to small amount, but once the loop starts anticipate longer commands
                // and increase timeout.
                int timeout = 1000;
                while (this.client.CanReceive(timeout))
                {
                    // The counts are reset to full capacity on each pass, since ReceiveData writes
                    // back the counts it filled. Extended data is read but never added to results.
                    bytesRead = buffer.Length;
                    extBytes = extendedData.Length;
                    this.client.ReceiveData(ref buffer, ref bytesRead, ref extendedData, ref extBytes);
                    string response = Encoding.UTF8.GetString(buffer, 0, bytesRead);
                    // Removes control characters except tab, line feed, vertical tab and carriage
                    // return, so line breaks survive.
                    response = Regex.Replace(response, @"[\x00-\x08\x0C\x0E-\x1F]", "");
                    
                    // Once a response is available, anticipate more text and allow more time.
                    TerminalStatus status = currentdevice.GetPrompt(terminalCommander.Commanding, terminalCommander.Vendors, response);

                    //MORE handled by recieving next block.
                    if (status != TerminalStatus.UNKOWN)
                    {
                        // After a recognised prompt the loop waits only 1000 for more output.
                        // Unrecognised text means output may still be coming, so it waits 30000
                        // and leaves Status unchanged.
                        Status = status;
                        timeout = 1000;
                    }
                    else
                    {
                        timeout = 30000;
                    }

                    if (status == TerminalStatus.MORE)
                    {
                        // A space requests the next page, which arrives on a later pass of this
                        // loop.
                        client.SendData(Encoding.UTF8.GetBytes(" "));
                    }

                    results.Append(response);
                }
                // === SBSimpleSSH END ===
            }
            else
            {
                throw new Exception(Global.GetErrorMessage("nm1048"));  //Terminal is not connected.
            }

            return results.ToString();
        }

        private void client_OnAuthenticationSuccess(object Sender)
        {
            Console.WriteLine("Connected");
        }

        void client_OnAuthenticationKeyboard(object Sender, TElStringList Prompts, bool[] Echo, TElStringList Responses)
        {
            // One response, the stored password, is given however many prompts there are.
            Responses.Clear();
            Responses.Add(CurrentDevice.GetUserLogin().Credential.crdPassword);
        }

        void client_OnError(object Sender, int ErrorCode)
        {
            throw new Exception(Global.GetErrorMessage("nm1049", ErrorCodeToString(ErrorCode)));
        }

        void client_OnKeyValidate(object Sender, TElSSHKey ServerKey, ref bool Validate)
        {
            Validate = true;
        }

        void client_OnAuthenticationFailed(object Sender, int AuthenticationType)
        {
            // The failed attempt is recorded before the exception leaves the handler.
            this.currentdevice.GetUserLogin().UpdateAttempt(false);
            throw new Exception(Global.GetErrorMessage("nm1050", ErrorCodeToString(AuthenticationType)));
        }

        void client_OnCloseConnection(object Sender)
        {
            Console.WriteLine("Connection Closed");
        }

        private string ErrorCodeMessage(string message)
        {
            // Takes the first five-digit number starting with 100, so "error 10061" gives "10061".
            // Messages without a mapped code are returned unchanged.
            string code = Regex.Match(message, @"100\d{2}").Value;
            switch (code)
            {
                // Keep these codes and messages in step with ErrorCodeToString.
                case "10058":                    
                    return Global.GetErrorMessage("nm1051");                   
                case "10061":                 
                    return Global.GetErrorMessage("nm1052");                    
                case "10060":                   
                    return Global.GetErrorMessage("nm1053");                    
                default:
                    return message;
            }
        }

        private string ErrorCodeToString(int code)
        {
            switch(code)
            {
                case 10058:
                    return Global.GetErrorMessage("nm1051");                    
                case 10061:
                    return Global.GetErrorMessage("nm1052");                    
                case 10060:
                    return Global.GetErrorMessage("nm1053");                    
                default:
                    // Unmapped codes still surface, with their number, through nm1054.
                    return Global.GetErrorMessage("nm1054", code.ToString());                    
            }
        }
    }    
}
