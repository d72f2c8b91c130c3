/*
 * TFTP error codes whose implicit values run from 0 to 7 in the protocol's order.
 */
namespace NetworkManagement.Services
{
    public enum TFTPErrorCodes { TFTP_ERROR_UNDEFINED, TFTP_ERROR_FILE_NOT_FOUND, TFTP_ERROR_ACCESS_VIOLATION, TFTP_ERROR_ALLOC_ERROR, TFTP_ERROR_ILLEGAL_OP, TFTP_ERROR_UNKNOWN_TID, TFTP_ERROR_FILE_EXISTS, TFTP_ERROR_INVALID_USER }
}
