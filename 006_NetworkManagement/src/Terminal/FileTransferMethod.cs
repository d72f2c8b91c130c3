/*
 * Ways to move files to and from devices; FTP, valued zero, is the only member.
 */
namespace NetworkManagement.Terminal
{
    public enum FileTransferMethod { FTP = 0}
}
