/*
 * Acts as a console terminal commander: it loads devices, vendors and vendor command parsing rows
 * from the database once at construction and writes log messages to standard output prefixed by
 * the device host name. It opens device sessions through AutoTerminal, passing itself as the
 * commander.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;

namespace NetworkManagement.Terminal
{
    public class ConsoleCommander : ITerminalCommander
    {
        public ConsoleCommander(GhostDBEntities db)
        {
            // Each list is filled once here; rows added to the database later are not seen unless
            // a property is reassigned.
            this.Devices = new List<Device>(db.Devices);
            this.DBContainer = db;
            this.Commanding = new List<VendorCommandingParsing>(db.VendorCommandingParsings.ToList());
            this.Vendors = new List<Vendor>(db.Vendors.ToList());
        }

        public void Log(Device device, string message)
        {
            Console.WriteLine("Device {0}: {1}", device.dvcHostname, message); 
        }

        public void Log(Device device, string message, LogLevel level)
        {
            // The level is not used; every level prints the same line.
            Console.WriteLine("Device {0}: {1}", device.dvcHostname, message); 
        }

        public void Log(Device device, Exception ex)
        {
            Console.WriteLine("Device {0}: {1}", device.dvcHostname, ex.Message); 
        }

        public ITerminal Connect(Device device)
        {
            // Connect throws when neither SSH nor Telnet opens, so no terminal is returned in that
            // case.
            AutoTerminal thing = new AutoTerminal(this); 
            thing.Connect(device);

            return thing;
        }

        public List<Device> Devices
        {
            get;
            set;
        }

        public GhostDBEntities DBContainer
        {
            get;
            set;
        }

        public List<Vendor> Vendors
        {
            get;
            set;
        }

        public List<VendorCommandingParsing> Commanding
        {
            get;
            set;
        }
    }
}
