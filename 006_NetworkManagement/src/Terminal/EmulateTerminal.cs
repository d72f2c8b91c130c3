/*
 * Stands in for a live device session by answering commands from a text file of recorded output.
 * Connect derives a short host name, loads that name's .txt file from the Debug\StandardCommandSet
 * folder under the executing path into commandset, and sets the status to ENABLEMODE. Send
 * searches that text for the command and appends a fake prompt, and Disconnect drops the text.
 * Send reads both commandset and currentdevice, so Connect must have succeeded first.
 */
using CommonLib;
using NetworkManagement.Terminal.Scripting;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using CommonLib.Reflection;

namespace NetworkManagement.Terminal
{
    public class EmulateTerminal : TerminalBase, ITerminal
    {
        private string commandset = null;

        public EmulateTerminal(ITerminalCommander commander): base(commander) 
        {
            terminalCommander = commander;            
        }

        public override void Connect(Device device)
        {
            try
            {
                this.currentdevice = device;

                if (string.IsNullOrEmpty(device.dvcHostname))
                {
                    throw new Exception("Unable to emulate device, hostname not set.");                    
                }

                // Find the device file.
                string path = Assembly.GetExecutingPath() + "\\Debug\\StandardCommandSet\\";
                // The first run of non-dot characters is the short host name, so a hostname of
                // "sw01.lab" opens sw01.txt in the command-set folder.
                string hostname = Regex.Match(device.dvcHostname, @"[^\.]+").Value;
                hostname = string.Format("{0}{1}.txt", path, hostname);

                if (!File.Exists(hostname))
                {
                    throw new Exception(string.Format("Unable to locate file {0} to emulate device {1}", hostname, device.dvcHostname));
                }

                // read commmand set into memory.
                using (TextReader reader = new StreamReader(hostname))
                {
                    this.commandset = reader.ReadToEnd();
                    reader.Close();
                }

                this.Status = TerminalStatus.ENABLEMODE;
            }
            catch (Exception ex)
            {
                // Clearing the text here leaves no half-loaded set behind; the error is rewrapped
                // with message nm1056 and the original kept as the inner exception.
                Disconnect();
                throw new Exception(Global.GetErrorMessage("nm1056", ex.Message), ex);
            }
        }

        public override void Disconnect()
        {
            // With the text gone, a later Send fails inside Regex.Match on the null input until
            // Connect runs again.
            this.commandset = null;
        }

        public override string Send(string command)
        {
            StringBuilder output = new StringBuilder();

            // The Emulator Terminal doesn't handle queries!
            if (command.Contains("|"))
            {
                // Only the text before the first pipe is looked up, so "show run | include vlan"
                // searches for "show run".
                command = command.Split('|')[0].Trim();
            }

            if (!string.IsNullOrEmpty(command))
            {
                // Finds the escaped command case-insensitively, then lazily takes text up to the
                // next line break followed by a word ending in '#' (a recorded prompt) or up to
                // the end of the file; the matched text includes the command and that prompt. No
                // match appends just a line break.
                output.AppendLine(Regex.Match(this.commandset, Regex.Escape(command) + @"([\s\S]+?)([\r\n]\s*\S+#|\z)", RegexOptions.IgnoreCase).Value);
            }

            // The closing prompt is built from the same short host name, as "sw01#" for
            // "sw01.lab".
            output.AppendFormat("{0}#", Regex.Match(this.currentdevice.dvcHostname, @"[^\.]+").Value);
            return output.ToString();                
        }
    }
}
