/*
 * Server members for logging, expanding per-client path tags and authenticating a login,
 * implemented by FtpServer.
 */
using NetworkManagement.Services;
using System;

namespace FTPServerOpen
{
    public interface IFTPServer
    {
        void Log(Exception ex);
        void Log(LogEntry log);
        void Log(string message);
        string ReplacePathTags(string path, string _clientIP);
        FTPUserInfo AuthenticateUser(string _username, string password, string _clientIP, out string c_message);
    }
}
