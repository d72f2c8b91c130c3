/*
 * Extension helpers that find vendor command definitions by name and vendor, run a set of
 * definitions over text until one yields a result, and record the outcome of a credential attempt.
 * The lookups throw an exception carrying a Global.GetErrorMessage text when the vendor is null or
 * when a required definition is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using System.Net.NetworkInformation;
using System.ServiceModel.Security;
using NetworkManagement.Parsing;

namespace NetworkManagement
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Returns every definition whose vendor ID and name both match. A null vendor throws
        /// before anything else; an empty or null name returns an empty list instead of throwing.
        /// </summary>
        public static List<VendorCommandingParsing> GetCommandDefs(this List<VendorCommandingParsing> commanding, string name, Vendor vendor)
        {
            if (vendor == null)
                throw new Exception(Global.GetErrorMessage("nm1025", new string[0]));

            if (String.IsNullOrEmpty(name))
                return new List<VendorCommandingParsing>();

            return commanding.Where(x => x.vcpVendorID == vendor.venID && x.vcpName == name).ToList();
        }

        /// <summary>
        /// Matches on name and vendor ID. With throwIfNotFound set to false, a missing definition
        /// returns null instead of throwing.
        /// </summary>
        public static VendorCommandingParsing GetCommandDef(this List<VendorCommandingParsing> commanding, string name, Vendor vendor, bool throwIfNotFound = true)
        {
            if (vendor == null)
                throw new Exception(Global.GetErrorMessage("nm1025", new string[0]));

            VendorCommandingParsing def = commanding.FirstOrDefault(x =>
            {
                if (x.vcpName != name)
                    return false;

                if (x.vcpVendorID != vendor.venID)
                    return false;

                return true;
            });

            if (def == null)
            {
                if (throwIfNotFound)
                    throw new Exception(Global.GetErrorMessage("nm1020", new string[] { name, vendor.venName }));
            }

            return def;
        }

        /// <summary>
        /// Returns the first non-empty result, so the order of the sequence decides which
        /// definition wins. Gives "" when the sequence is empty or nothing matches. An exception
        /// from a definition's Parse stops the loop and propagates.
        /// </summary>
        public static string Parse(this IEnumerable<VendorCommandingParsing> commands, string value)
        {
            foreach (VendorCommandingParsing command in commands)
            {
                string returnObj = command.Parse(value);
                if (!String.IsNullOrEmpty(returnObj))
                    return returnObj;
            }
            return "";
        }

        /// <summary>
        /// Only failures increment SessionFailedAttempts; a success does not reset the count. The
        /// attempt time is local time.
        /// </summary>
        public static void UpdateAttempt(this DeviceCredential cred, bool isSuccess)
        {
            if (!isSuccess)
                cred.SessionFailedAttempts++;
            cred.dcSuccessful = isSuccess;
            cred.dcLastAttempt = DateTime.Now;
        }

        /// <summary>
        /// Searches only this vendor's VendorCommandingParsings collection and matches by name
        /// alone. Unlike the list overload, it has no option to return null and throws when nothing
        /// matches.
        /// </summary>
        public static VendorCommandingParsing GetCommandDef(this Vendor vendor, string name)
        {
            VendorCommandingParsing def = vendor.VendorCommandingParsings.FirstOrDefault(x => x.vcpName == name);
            if (def == null)
            {
                throw new Exception(Global.GetErrorMessage("nm1020", new string[] { name, vendor.venName }));
            }
            return def;
        }
    }
}
