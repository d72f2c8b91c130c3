/*
 * TFTP packet opcodes with their protocol numbers; OACK is the option acknowledgement.
 */
namespace NetworkManagement.Services
{
    public enum TFTPOpcodes { TFTP_RRQ = 1, TFTP_WRQ = 2, TFTP_DATA = 3, TFTP_ACK = 4, TFTP_ERROR = 5, TFTP_OACK = 6 }
}
