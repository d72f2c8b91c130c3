/*
 * Gathers the unicast addresses of every network interface that is currently up and returns them
 * as strings, so callers get the host's own IPv4 and IPv6 addresses in one flat list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace CommonLib.Networking
{
    public class LocalHost
    {
        /// <summary>
        /// Returns a list of local IP Addresses
        /// </summary>
        /// <returns></returns>
        public static List<string> GetIPAddresses()
        {
            List<string> addresslist = new List<string>();
            IPInterfaceProperties properties;

            // Interfaces in any state other than Up are skipped, but an up loopback interface
            // still adds its addresses.
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces().Where(x => x.OperationalStatus == OperationalStatus.Up))
            {
                properties = networkInterface.GetIPProperties();

                foreach (UnicastIPAddressInformation address in properties.UnicastAddresses)
                {
                    addresslist.Add(address.Address.ToString());
                }
            }

            return addresslist;
        }
    }
}
