/*
 * Opens an ITerminal for a device and logs per device. It also carries device, vendor and
 * command-parsing lists and a database context, and TelnetTerminal reads the Commanding and
 * Vendors lists to recognise prompts.
 */
using System;
using System.Collections.Generic;
using CommonLib;

namespace NetworkManagement.Terminal {
    public interface ITerminalCommander {
        void Log(Device device, string message);
        void Log(Device device, string message, LogLevel level);
        void Log(Device device, Exception ex);
        ITerminal Connect(Device device);
        List<Device> Devices { get; set; }
        GhostDBEntities DBContainer { get; set; }
        List<Vendor> Vendors { get; set; }
        List<VendorCommandingParsing> Commanding { get; set; }
    }
}
