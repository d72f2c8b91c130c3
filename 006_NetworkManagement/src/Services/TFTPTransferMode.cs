/*
 * TFTP transfer modes numbered from zero, so NETASCII is the default.
 */
namespace NetworkManagement.Services
{
    public enum TFTPTransferMode { NETASCII=0, OCTET, MAIL }
}
