/*
 * Maps error codes of the form nm1000 to English message templates and fills the numbered
 * placeholders of a template from the caller's arguments. The table is built once, when the class
 * is first used, and is private, so it is only read afterwards, through GetErrorMessage.
 */
using System;
using System.Collections.Generic;

namespace NetworkManagement
{
    /// <summary>
    /// The error message texts of this library, looked up by code.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// A placeholder is an index into the args given to GetErrorMessage, not a position in the
        /// text: nm1002 shows {1} before {0}, so GetErrorMessage("nm1002", "FTP", "X") gives
        /// "Vendor X has no command to copy a file from the device by FTP.". A caller must pass at
        /// least one more arg than the highest index, or String.Format throws FormatException;
        /// extra args are ignored. Keys must stay unique, because the collection initializer calls
        /// Add, which throws on a duplicate key when the class loads.
        /// </summary>
        private static readonly Dictionary<string, string> messages = new Dictionary<string, string>
        {
            { "nm1000", "The credential type is not recognised." },
            { "nm1001", "The device vendor is unknown." },
            { "nm1002", "Vendor {1} has no command to copy a file from the device by {0}." },
            { "nm1003", "The {0} copy command of vendor {1} must hold three commands separated by commas." },
            { "nm1004", "The copy command of vendor {0} is empty." },
            { "nm1005", "The device asks for a username, but no AAA login credential is left to try." },
            { "nm1006", "Login as {0} failed: invalid credentials." },
            { "nm1007", "The device rejected the VTY password." },
            { "nm1008", "The device asks for an enable password, but no enable credential is left to try." },
            { "nm1009", "The device has no AAA login credential." },
            { "nm1010", "Enable mode was not reached after three attempts." },
            { "nm1011", "The device is not in enable mode after login." },
            { "nm1012", "Interface discovery failed: {0}" },
            { "nm1013", "CDP neighbor discovery failed: {0}" },
            { "nm1015", "Additional neighbor discovery failed: {0}" },
            { "nm1016", "The device vendor has no command to enter enable mode." },
            { "nm1017", "The show version command can't be found: the device vendor is unknown." },
            { "nm1018", "Vendor {0} has no terminal length 0 command." },
            { "nm1019", "The vendor commands can't be found: the device vendor is unknown." },
            { "nm1020", "Vendor {1} has no command definition named {0}." },
            { "nm1021", "The device has no vendor and the Cisco_IOS vendor, used to read prompts, is missing." },
            { "nm1022", "The prompt could not be read with the rules of vendor {0}." },
            { "nm1024", "The write group or pass group is beyond the groups of the regular expression." },
            { "nm1025", "No vendor was given." },
            { "nm1026", "There is no underlying terminal connection." },
            { "nm1027", "The task has no devices." },
            { "nm1028", "No task was given." },
            { "nm1029", "The number of threads must be between 1 and 100." },
            { "nm1030", "The output folder {0} does not exist." },
            { "nm1031", "The task needs an FTP service with a server IP address in this network." },
            { "nm1032", "The task needs the FTP service, but it is not running." },
            { "nm1034", "A duplicate device (same serial number and hostname) was removed." },
            { "nm1035", "The task failed: {0}" },
            { "nm1036", "The discovery worker was not given a device." },
            { "nm1037", "The task was cancelled." },
            { "nm1038", "Every AAA login credential of the device has failed." },
            { "nm1039", "Command '{0}' failed: {1}" },
            { "nm1040", "The device has no FTP Server:DevicePath attribute." },
            { "nm1041", "Vendor {0} does not support image validation." },
            { "nm1042", "The image name or location of the device is unknown." },
            { "nm1043", "The device reports its image name as unknown." },
            { "nm1044", "The image file was not received from the device." },
            { "nm1045", "Device {0} could not be removed: {1}" },
            { "nm1046", "The device has no IP address." },
            { "nm1047", "The SSH connection failed: {0}" },
            { "nm1048", "The terminal is not connected." },
            { "nm1049", "SSH error: {0}" },
            { "nm1050", "SSH authentication error: {0}" },
            { "nm1051", "The connection was shut down." },
            { "nm1052", "The connection was refused." },
            { "nm1053", "The connection timed out." },
            { "nm1054", "Error code {0}." },
            { "nm1055", "The Telnet connection could not be made." },
            { "nm1056", "The connection failed: {0}" },
            { "nm1062", "Rule {1} of vendor {0} could not be applied." },
            { "nm1063", "Table {0} has no GUID primary key." },
            { "nm1064", "Key parsing {0} needs a foreign key column in table {1}." },
            { "nm1065", "Parsing {0}: the current row of table {1} has no primary key." },
            { "nm1066", "Parsing {0}: table {2} has no column {1}." },
            { "nm1067", "The current row has no primary key." },
            { "nm1068", "Table {0} must have a GUID primary key." },
            { "nm1069", "There is no list of devices to place." },
            { "nm1070", "The SNMP request failed: {0}" },
            { "nm1071", "A command is required." },
            { "nm1072", "A name is required." },
        };

        /// <summary>
        /// Returns the text of the code formatted with args; an unknown code returns the code itself.
        /// </summary>
        public static string GetErrorMessage(string code, params string[] args)
        {
            string message;
            // A known code always goes through String.Format, even with no args, and a template
            // without placeholders comes back unchanged. An unknown code comes back as the bare
            // code text and its args are dropped: "nm9999" returns "nm9999". A null code makes
            // TryGetValue throw ArgumentNullException.
            return messages.TryGetValue(code, out message) ? String.Format(message, args) : code;
        }
    }
}
