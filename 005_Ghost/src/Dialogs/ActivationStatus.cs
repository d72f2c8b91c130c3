/*
 * Holds the result of an activation check: a success flag, a status string, the activation code,
 * and whether it has expired.
 */
using System.Net.NetworkInformation;
using System.Windows;
using NetworkManagement;
using System.Management;

namespace Ghost.Dialogs
{
    public class ActivationStatus
    {
        public bool success { get; set; }
        public string status { get; set; }
        public string activationCode { get; set; }
        public bool isExpired { get; set; }
    }
}
