/*
 * What a stored credential is used for: AAA, VTY, enable mode, or SNMP 2 or 3.
 */
namespace NetworkManagement.Terminal
{
    public enum CredentialUse { AAA, VTY, ENABLE, SNMP2, SNMP3 }
}
