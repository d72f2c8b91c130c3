using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Ghost.Security
{
    /// <summary>
    /// Licence checks of the register dialog: the machine's fingerprint that activation is bound
    /// to, and the offline check of a product key.
    /// </summary>
    public static class Licensing
    {
        /// <summary>
        /// SHA-1 of the processor id, the board and BIOS serial numbers (WMI) and the MAC address of
        /// the first network interface that isn't the loopback, as 40 hex digits in groups of 8.
        /// The same machine always gives the same text.
        /// </summary>
        public static string GetComputerFingerPrint()
        {
            string ids = WmiValue("Win32_Processor", "ProcessorId") + WmiValue("Win32_BaseBoard", "SerialNumber") + WmiValue("Win32_BIOS", "SerialNumber")
                + NetworkInterface.GetAllNetworkInterfaces().Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .OrderBy(x => x.Id).Select(x => x.GetPhysicalAddress().ToString()).FirstOrDefault();
            using (SHA1 sha = SHA1.Create())
                return Regex.Replace(BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(ids))).Replace("-", ""), ".{8}(?!$)", "$0-");
        }

        /// <summary>
        /// The offline check of a product key (revision = the edition, a ProductLicenseTier, the
        /// key is for; build, daysRemain and isDemo as the key states them). The key algorithm is
        /// not part of this source and no key is made for it, so no key passes: every key is
        /// reported as not valid and not a demo key, and the ref values are left as they are.
        /// </summary>
        public static bool ValidateKey(string key, ref int revision, ref int build, ref int daysRemain, ref bool isDemo, string releaseDate)
        {
            return false;
        }

        /// <summary>
        /// The values of one property over every instance of a WMI class, joined.
        /// </summary>
        private static string WmiValue(string wmiClass, string property)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(String.Format("SELECT {0} FROM {1}", property, wmiClass)))
                return String.Join("", searcher.Get().Cast<ManagementObject>().Select(x => Convert.ToString(x[property])));
        }
    }
}
