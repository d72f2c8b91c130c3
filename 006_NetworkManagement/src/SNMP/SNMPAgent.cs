/*
 * Reads values from network devices over SNMP, either by walking a subtree or by getting named
 * OIDs, with v2c community strings or v3 user-based security. The overloads that take only a
 * device pick a credential from the device, trying SNMPv3 first and SNMPv2 second. They pass it to
 * the credential overloads, which map it to a version and security level, parse the device address
 * and send to UDP port 161. For v3 a discovery exchange runs before each request to obtain the
 * engine report, and the private helpers build the MD5/SHA and 3DES/AES providers from the
 * credential's passphrases. SNMPWalkAggregate regroups walk results into one text block per row
 * index, and every call uses the shared Timeout property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using System.Net;
using Lextm.SharpSnmpLib.Security;
using NetworkManagement.Terminal;

namespace NetworkManagement.SNMP
{
    public class SNMPAgent
    {
        public SNMPAgent()
        {
            // Every discovery, walk and get in this class receives Timeout unchanged, so this
            // default applies to all of them until a caller sets another value.
            Timeout = 1000;
        }

        public int Timeout { get; set; }

        /// <summary>
        /// Walks the subtree under OID with an explicit credential and returns every variable
        /// found. A non-SNMP credential type, an address string that does not parse or an unknown
        /// v3 level throws before any packet is sent. SNMP2 becomes a v2c GetBulk walk that uses
        /// crdPassword as the community; SNMP3 sends a discovery first and then a bulk walk as
        /// crdUsername.
        /// </summary>
        public List<Variable> SNMPWalk(Device device, Credential credential, string OID)
        {
            // Passed to the library as the bulk size of each GetBulk request, so a large subtree
            // takes more round trips rather than fewer results.
            int bulkCount = 3;
            // WithinSubtree ends the walk once returned OIDs leave the starting OID's subtree, so
            // results hold only descendants of OID.
            WalkMode mode = WalkMode.WithinSubtree;
            StringBuilder errorstring = new StringBuilder(); //hold all of the collected errors if any

            // The credential's type ID, not its fields, decides the protocol version and how
            // crdPassword is read: as a community for v2c, as the auth passphrase for v3.
            CredentialUse credusage = CredentialType.GetCredentialTypeEnumByID(credential.crdTypeID);

            if ((credusage != CredentialUse.SNMP2) && (credusage != CredentialUse.SNMP3))
                throw new Exception("The passed credential is not an SNMP Credential.");

            // An SNMP2 credential is always treated as v2c; only SNMP3 switches to v3.
            VersionCode ver = VersionCode.V2;
            if (credusage == CredentialUse.SNMP3)
                ver = VersionCode.V3;

            // Reportable is set at every level so the agent may answer with a report PDU, and for
            // v2c this value is never read. Example: crdPrivAuth "authPriv" upper-cases to
            // "AUTHPRIV" and gives Authentication | Privacy | Reportable, which later selects both
            // an auth and a privacy provider. The match ignores case but not spaces or hyphens.
            Levels priv = Levels.Reportable;
            if (credusage == CredentialUse.SNMP3)
            {
                switch (credential.crdPrivAuth.ToUpper())
                {
                    case "NOAUTHNOPRIV":
                        priv = Levels.Reportable;
                        break;
                    case "AUTHNOPRIV":
                        priv = Levels.Authentication | Levels.Reportable;
                        break;
                    case "AUTHPRIV":
                        priv = Levels.Authentication | Levels.Privacy | Levels.Reportable;
                        break;
                    default:
                        throw new Exception("Invalid Priv Auth Level Assigned for SNMPv3 Credential.");
                }
            }

            System.Net.IPAddress ipadd;
            // Only dvcIPAddress is used and no host-name lookup happens, so the device needs a
            // literal IPv4 or IPv6 address.
            bool worked = System.Net.IPAddress.TryParse(device.dvcIPAddress, out ipadd);

            if (!worked)
                throw new Exception("Unable to convert string IP address into a valid IPv4 or IPv6 address.");

            try
            {
                ObjectIdentifier start = new ObjectIdentifier(OID);
                // The library appends the walked variables into this list, which is returned as
                // is.
                List<Variable> results = new List<Variable>();
                // 161 is the standard SNMP agent port; an agent listening on another port cannot
                // be reached through this method.
                IPEndPoint e = new IPEndPoint(ipadd, 161);
                if (ver == VersionCode.V1)
                {
                    Messenger.Walk(ver, e, new OctetString(credential.crdPassword), start, results, Timeout, mode);
                }
                else if (ver == VersionCode.V2)
                {
                    // For v2c the two trailing nulls mean no privacy provider and no discovery
                    // report, which v2c does not use.
                    Messenger.BulkWalk(ver, e, new OctetString(credential.crdPassword), start, results, Timeout, bulkCount, mode, null, null);
                }
                else
                {
                    // The v3 user name is sent in place of a community, so an empty one is
                    // rejected before any network traffic.
                    if (string.IsNullOrEmpty(credential.crdUsername))
                    {
                        throw new Exception("User name need to be specified for v3.");
                    }

                    // NOTE: authentication and privacy keys are calculated from provided passphrases

                    // authentication: MD5, SHA, none
                    IAuthenticationProvider auth = ((int)priv & (int)Levels.Authentication) == (int)Levels.Authentication
                                                       ? GetAuthenticationProviderByName(credential.crdHashType, credential.crdPassword)
                                                       : DefaultAuthenticationProvider.Instance; // no authentication

                    // privacy: 3DES, AES, none
                    IPrivacyProvider priv2 = ((int)priv & (int)Levels.Privacy) == (int)Levels.Privacy
                                                       ? GetPrivacyProviderByName(auth, credential.crdEncryption, credential.crdPrivPhrase)
                                                       : new DefaultPrivacyProvider(auth); // no privacy

                    // discovery request must be sent to get the engine id
                    Lextm.SharpSnmpLib.Messaging.Discovery discovery = Messenger.GetNextDiscovery(SnmpType.GetBulkRequestPdu);
                    // The discovery report carries the engine data that BulkWalk needs to build
                    // secured v3 messages, so this exchange has to finish first. With authPriv,
                    // crdPassword keys authentication and crdPrivPhrase keys privacy.
                    ReportMessage report = discovery.GetResponse(Timeout, e);

                    // now do the v3 walk
                    Messenger.BulkWalk(ver, e, new OctetString(credential.crdUsername),
                                       start, results, Timeout,
                                       bulkCount, mode,
                                       priv2, report);
                }

                return results;

            }
            catch (SnmpException ex)
            {
                // SNMP and socket errors go back to the caller; the device-only SNMPWalk catches
                // them and records their message before trying SNMPv2.
                throw ex;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Walks OID with the device's own credentials, groups the variables by the last number of
        /// their OID and returns one multi-line string per group. Example: walking X gives X.1.5
        /// and X.2.5 in the group keyed "5", printed as ".1.5: value" and ".2.5: value", because
        /// every occurrence of the OID text is removed from each id.
        /// </summary>
        public List<string> SNMPWalkAggregate(Device device, string OID)
        {
            List<Variable> allresults = SNMPWalk(device, OID);

            //aggregate on the last portion of object ids are related, this number represent a set of varialbes
            Dictionary<string, List<Variable>> resultsbylastis = new Dictionary<string, List<Variable>>();
            string whoami;
            foreach (Variable result in allresults)
            {
                // Indexes made of several numbers, such as IP addresses, are grouped only by their
                // final number, so rows that share it end up in one block.
                whoami = result.Id.ToString().Split('.').Last(); //last element is the joining identifier in mac address table, etc.
                if (!resultsbylastis.ContainsKey(whoami))
                {
                    resultsbylastis.Add(whoami, new List<Variable>());
                }

                resultsbylastis[whoami].Add(result);
            }

            StringBuilder sb = new StringBuilder();
            List<string> returning = new List<string>();
            foreach (KeyValuePair<string, List<Variable>> entity in resultsbylastis)
            {
                foreach (Variable result in entity.Value)
                {
                    if (result.Data.TypeCode == SnmpType.OctetString)
                    {
                        byte[] bytesin = result.Data.ToBytes();
                        // ToBytes gives the tag and length bytes first, so six bytes are a 4-byte
                        // string, an IPv4 address, printed as a dotted quad.
                        if (bytesin.Length == 6)
                        {
                            sb.AppendFormat("{0}: {1}.{2}.{3}.{4}\n", result.Id.ToString().Replace(OID, ""), bytesin[2], bytesin[3], bytesin[4], bytesin[5]);
                        }
                        else
                        {
                            // Octet strings of any other length print through the library's
                            // ToString text, the same as non-string types below.
                            sb.AppendFormat("{0}: {1}\n", result.Id.ToString().Replace(OID, ""), result.Data.ToString()); 
                        }                               
                    }
                    else
                    {
                        sb.AppendFormat("{0}: {1}\n", result.Id.ToString().Replace(OID, ""), result.Data.ToString()); 
                    }
                }
                // One entry per group; clearing the builder keeps each group's lines out of the
                // next one.
                returning.Add(sb.ToString());
                sb.Clear();
            }

            return returning;
        }

        /// <summary>
        /// Tries SNMPv3 when dvcConnectSNMPv3 is set, then SNMPv2 when dvcConnectSNMPv2 is set, and
        /// returns the first walk that succeeds. Each failure or missing credential adds a line to
        /// errorstring, and when nothing succeeds one Exception carrying those lines is thrown.
        /// With neither flag set, that exception has no collected lines.
        /// </summary>
        public List<Variable> SNMPWalk(Device device, string OID)
        {
            StringBuilder errorstring = new StringBuilder();

            if (device.dvcConnectSNMPv3)
            {
                try
                {
                    DeviceCredential dvccred = device.GetCredential(CredentialUse.SNMP3);

                    if (dvccred == null)
                    {
                        errorstring.AppendLine("SNMPv3 attempted but no credentials assigned to device.");
                    }
                    else
                    {
                        // Any exception from the walk is caught below, so a v3 failure still lets
                        // v2 be tried.
                        return SNMPWalk(device, dvccred.Credential, OID);
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine("SNMPv3 failed: " + ex.Message);
                }
            }

            if (device.dvcConnectSNMPv2)
            {
                try
                {
                    DeviceCredential dvccred = device.GetCredential(CredentialUse.SNMP2);

                    if (dvccred == null)
                    {
                        errorstring.AppendLine("SNMPv2 attempted but no community string assigned to device.");
                    }
                    else
                    {
                        return SNMPWalk(device, dvccred.Credential, OID);
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine("SNMPv2 failed: " + ex.Message);
                }
            }

            // Reached only when no enabled version returned a result.
            throw new Exception(errorstring.ToString());
        }

        /// <summary>
        /// Same v3-then-v2 fallback and error collection as the device-only SNMPWalk, applied to a
        /// get of the listed OIDs.
        /// </summary>
        public string SNMPGet(Device device, params string[] OIDs)
        {
            StringBuilder errorstring = new StringBuilder();

            if (device.dvcConnectSNMPv3)
            {
                try
                {
                    DeviceCredential dvccred = device.GetCredential(CredentialUse.SNMP3);

                    if (dvccred == null)
                    {
                        errorstring.AppendLine("SNMPv3 attempted but no credentials assigned to device.");
                    }
                    else
                    {
                        return SNMPGet(device, dvccred.Credential, OIDs);
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine("SNMPv3 failed: " + ex.Message);
                }
            }

            if (device.dvcConnectSNMPv2)
            {
                try
                {
                    DeviceCredential dvccred = device.GetCredential(CredentialUse.SNMP2);

                    if (dvccred == null)
                    {
                        errorstring.AppendLine("SNMPv2 attempted but no community string assigned to device.");
                    }
                    else
                    {
                        return SNMPGet(device, dvccred.Credential, OIDs);
                    }
                }
                catch (Exception ex)
                {
                    errorstring.AppendLine("SNMPv2 failed: " + ex.Message);
                }
            }

            throw new Exception(errorstring.ToString());
        }

        /// <summary>
        /// Gets all OIDs in one request and returns the answers as text, each variable as "(oid)"
        /// on one line and "[value]" on the next. The version and level mapping match the
        /// credential overload of SNMPWalk. Here errorstring collects the result text, not errors.
        /// </summary>
        public string SNMPGet(Device device, Credential credential, params string[] OIDs)
        {
            StringBuilder errorstring = new StringBuilder(); //hold all of the collected errors if any

            CredentialUse credusage = CredentialType.GetCredentialTypeEnumByID(credential.crdTypeID);

            if ((credusage != CredentialUse.SNMP2) && (credusage != CredentialUse.SNMP3))
                throw new Exception("The passed credential is not an SNMP Credential.");

            VersionCode ver = VersionCode.V2;
            if (credusage == CredentialUse.SNMP3)
                ver = VersionCode.V3;

            Levels priv = Levels.Reportable;
            if (credusage == CredentialUse.SNMP3)
            {
                switch (credential.crdPrivAuth.ToUpper())
                {
                    case "NOAUTHNOPRIV":
                        priv = Levels.Reportable;
                        break;
                    case "AUTHNOPRIV":
                        priv = Levels.Authentication | Levels.Reportable;
                        break;
                    case "AUTHPRIV":
                        priv = Levels.Authentication | Levels.Privacy | Levels.Reportable;
                        break;
                    default:
                        throw new Exception("Invalid Priv Auth Level Assigned for SNMPv3 Credential.");
                }
            }

            System.Net.IPAddress ipadd;
            bool worked = System.Net.IPAddress.TryParse(device.dvcIPAddress, out ipadd);

            if (!worked)
                throw new Exception("Unable to convert string IP address into a valid IPv4 or IPv6 address.");

            try
            {
                // Variables built from an OID alone carry no value, which is the form a get
                // request sends.
                List<Variable> start = new List<Variable>();
                foreach (string OID in OIDs)
                {
                    start.Add(new Variable(new ObjectIdentifier(OID)));
                }

                IPEndPoint e = new IPEndPoint(ipadd, 161);

                if (ver != VersionCode.V3)
                {
                    // The v2c path needs a single request, with crdPassword as the community.
                    foreach (var variable in Messenger.Get(ver, e, new OctetString(credential.crdPassword), start, Timeout))
                    {
                        errorstring.AppendFormat("({0})\n[{1}]\n", variable.Id.ToString(), variable.Data.ToString());
                    }

                    return errorstring.ToString();
                }
                else
                {
                    if (string.IsNullOrEmpty(credential.crdUsername))
                    {
                        throw new Exception("User name need to be specified for v3.");
                    }

                    // NOTE: authentication and privacy keys are calculated from provided passphrases

                    // authentication: MD5, SHA, none
                    IAuthenticationProvider auth = ((int)priv & (int)Levels.Authentication) == (int)Levels.Authentication
                                                       ? GetAuthenticationProviderByName(credential.crdHashType, credential.crdPassword)
                                                       : DefaultAuthenticationProvider.Instance; // no authentication

                    // privacy: 3DES, AES, none
                    IPrivacyProvider priv2 = ((int)priv & (int)Levels.Privacy) == (int)Levels.Privacy
                                                       ? GetPrivacyProviderByName(auth, credential.crdEncryption, credential.crdPrivPhrase)
                                                       : new DefaultPrivacyProvider(auth); // no privacy

                    // discovery request must be sent to get the engine id
                    Lextm.SharpSnmpLib.Messaging.Discovery discovery = Messenger.GetNextDiscovery(SnmpType.GetRequestPdu);
                    // Unlike the walk, discovery is made for a GetRequest PDU.
                    ReportMessage report = discovery.GetResponse(Timeout, e);

                    // now build the v3 request
                    GetRequestMessage m =
                            new GetRequestMessage(VersionCode.V3,
                                                  Messenger.NextMessageId,
                                                  Messenger.NextRequestId,
                                                  new OctetString(credential.crdUsername),
                                                  start,
                                                  priv2,
                                                  Messenger.MaxMessageSize,
                                                  report);

                    // send it
                    ISnmpMessage reply = m.GetResponse(Timeout, e);

                    // v3 need another request, according to RFC
                    if (reply is ReportMessage)
                    {
                        // A report with no variables gives no OID to tell which condition the
                        // agent reported.
                        if (reply.Pdu().Variables.Count == 0)
                        {
                            throw new Exception("wrong report message received");
                        }

                        // check OID in report message
                        ObjectIdentifier id = reply.Pdu().Variables[0].Id;
                        // Only notInTimeWindow is handled: the report holds the agent's current
                        // engine time, so the request is rebuilt with this reply in place of the
                        // discovery report and sent once more. Any other report OID is turned into
                        // the library's error text and thrown.
                        if (!Messenger.NotInTimeWindow.Equals(id))
                        {
                            string error = Messenger.GetErrorMessage(id);
                            throw new Exception(error);
                        }

                        // resend
                        m = new GetRequestMessage(VersionCode.V3,
                                                  Messenger.NextMessageId,
                                                  Messenger.NextRequestId,
                                                  new OctetString(credential.crdUsername),
                                                  start,
                                                  priv2,
                                                  Messenger.MaxMessageSize,
                                                  reply);

                        // send it
                        reply = m.GetResponse(Timeout, e);
                        // After the single retry, another report or a nonzero error-status (for
                        // example 2, noSuchName) ends the call with an ErrorException.
                        if (reply is ReportMessage || reply.Pdu().ErrorStatus.ToInt32() != 0)
                        {
                            throw ErrorException.Create("error in response", e.Address, reply);
                        }
                    }
                    else
                    {
                        // A direct response still counts as a failure when the agent set a nonzero
                        // error-status.
                        if (reply.Pdu().ErrorStatus.ToInt32() != 0)
                        {
                            throw ErrorException.Create(
                                "error in response",
                                e.Address,
                                reply);
                        }
                    }

                    // Uses the same "(oid)" and "[value]" layout as the v2c branch, so callers get
                    // the same text for either version.
                    foreach (Variable result in reply.Pdu().Variables)
                        errorstring.AppendFormat("({0})\n[{1}]\n", result.Id.ToString(), result.Data.ToString());
                    return errorstring.ToString();

                }
            }
            catch (SnmpException ex)
            {
                // SNMP and socket errors go back to the caller; the device-only SNMPGet records
                // their message and falls back.
                throw ex;
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns a privacy provider object.
        /// </summary>
        /// <param name="auth">auth provider</param>
        /// <param name="privacy">name, 3DES or AES</param>
        /// <param name="phrase">password</param>
        /// <returns></returns>
        private IPrivacyProvider GetPrivacyProviderByName(IAuthenticationProvider auth, string privacy, string phrase)
        {
            // Used for the authPriv level only, where the encryption field must name 3DES or AES or
            // the request throws.
            if (privacy.ToUpperInvariant() == "3DES")
            {
                // The privacy key is built from phrase together with auth, so the authentication
                // provider has to be created first, as both callers do.
                return new DESPrivacyProvider(new OctetString(phrase), auth);
            }
            else if (privacy.ToUpperInvariant() == "AES")
            {
                return new AESPrivacyProvider(new OctetString(phrase), auth);
            }
            else
            {
                // In the v3 paths this exception reaches the device-only overloads and becomes an
                // "SNMPv3 failed" line.
                throw new ArgumentException("unknown name", "privacy");
            }
        }

        /// <summary>
        /// Returns an authentication provider object.
        /// </summary>
        /// <param name="authentication">MD5 or SHA</param>
        /// <param name="phrase">passphrase for authentication</param>
        /// <returns></returns>
        private IAuthenticationProvider GetAuthenticationProviderByName(string authentication, string phrase)
        {
            // The name is compared case-insensitively, so "sha" and "SHA" both match; any other
            // name throws.
            if (authentication.ToUpperInvariant() == "MD5")
            {
                return new MD5AuthenticationProvider(new OctetString(phrase));
            }
            else if (authentication.ToUpperInvariant() == "SHA")
            {
                // "SHA" selects SHA-1 only.
                return new SHA1AuthenticationProvider(new OctetString(phrase));
            }
            else
            {
                throw new ArgumentException("unknown name", "authentication");
            }
        }
    }
}
